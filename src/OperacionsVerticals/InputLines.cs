using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System.Linq;
using Definitions;
using static OperacionsVerticals.OperacionsVeticalsGlobal_Controller;

namespace OperacionsVerticals
{
    /// <summary>
    /// Gestiona la logica juntament amb les caselles que apareixen a algorismes verticals
    /// Com les tapes, el residu o les subestaments
    /// </summary>
    public class InputLines : MonoBehaviour
    {
        [SerializeField] private SquareKeyboardInput _input;
        [SerializeField] private GameObject _cross;
        [SerializeField] private Image _background;
        [SerializeField] private CrossedCipher _crossedCipherAttached;

        // Valor màxim que pot tenir la caixa de text per no deixar-lo ser més gran que 20
        private const int MAX_INPUT_VALUE = 19;

        // Camps influeits per aquesta caixa de text
        public List<InputLines> InfluencedFields { get; private set; } = new List<InputLines>();

        // Inputs per sobre, per sota, a la dreta i a l'esquerra
        public InputLines AboveInput { get; set; }
        public InputLines BelowInput { get; set; }
        public InputLines LeftInput { get; set; }
        public InputLines RightInput { get; set; }

        // Planta del camp. Utilitzat per identificar el primer input horitzontalment. Ex: 3 --> Dividendo - 3 --> Floor 4
        public int Floor { get; set; }

        #region Gets i Sets
        public bool IsCrossed
        {
            get => _cross.activeSelf;
            set => _cross.SetActive(value);
        }
        public string Text => _input.Tmp.text;
        public bool IsLocked
        {
            get => InputField.Locked;
            set
            {
                InputField.Locked = value;
                InputField.Button.interactable = !value;
            }
        }
        public event UnityAction<InputLines> OnInputModifiedEvent;
        public bool IsValueSetFromDeduction { get; set; }
        public SquareKeyboardInput InputField => _input;
        public CrossedCipher AttachedCipher
        {
            get
            {
                return _crossedCipherAttached;
            }
            set
            {
                _crossedCipherAttached = value;
            }
        }
        public bool IsExpectedValueSet { get; set; } // Diu si el valor de la caixa es valor esperat tal qual, per si de cas es posa al que s'espera
        #endregion

        /// <summary>
        /// Subscriu la caixa als canvis del teclat
        /// </summary>
        private void Start()
        {
            // Handlers are lambdas and are never removed; Keyboard must be set before Start.
            InputField.Keyboard.OnNumberAdd += (input) => { OnInputModified(input); };
            InputField.Keyboard.OnNumberEreased += (input) => { OnInputModified(input); };
            InputField.IsInputLines = true;
        }

        private void OnInputModified(SquareKeyboardInput input)
        {
            // A pupil edit replaces any deduced value, so the flag is cleared before processing.
            IsValueSetFromDeduction = false;
            InputModified(input, checkDeductibles: true);
        }

        /// <summary>
        /// L'usuari modifica una caixa de text
        /// </summary>
        /// <param name="input">Input que ha canviat de valor</param>
        /// <param name="checkDeductibles">Marca si aquesta caixa ha de deduir les posteriors. Per costos de performacen es desabilita
        /// durant la resolucio de l'algorisme per pas o automatica</param>
        private void InputModified(SquareKeyboardInput input, bool checkDeductibles)
        {
            if (input == InputField) // Tot i que estem subscrits només a la instancia en concret, es borda be tenir mes d'una comprovacio
            {
                bool success = int.TryParse(Text, out int result);

                if (AttachedCipher != null)
                {
                    // A valid number crosses out the attached digit; an empty or invalid one
                    // clears it.
                    AttachedCipher.IsCrossed = success;
                }

                if (!success)
                {
                    ResetInput();
                }

                if (AboveInput != null)
                {
                    // Any change clears the cell above, and unlocks it only when this cell holds a
                    // valid number.
                    AboveInput.ResetInput();
                    if (success)
                    {
                        AboveInput.IsLocked = false;
                    }
                }

                if (BelowInput != null)
                {
                    BelowInput.IsCrossed = success;
                }

                // A separator is not allowed in these cells; a lone "0." is cleared, any other
                // separator is removed.
                if (Text == "0" + Languages.DECIMAL_SEPARATOR_CHAR.ToString())
                {
                    InputField.Tmp.text = string.Empty;
                }
                else if (Text.Contains(Languages.DECIMAL_SEPARATOR))
                {
                    InputField.Tmp.text = Text.Replace(Languages.DECIMAL_SEPARATOR, string.Empty);
                }

                // result is from the text before the separator was stripped; a failed parse left
                // it at 0.
                if (result > MAX_INPUT_VALUE)
                {
                    input.Tmp.text = (result / 10).ToString();
                }

                if (checkDeductibles)
                {
                    OnInputModifiedEvent?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Reinicia l'estat de la caixa de text i de les relacionades
        /// </summary>
        internal void ResetInput()
        {
            IsCrossed = false;

            InputField.Tmp.text = string.Empty;
            IsExpectedValueSet = false;
            IsValueSetFromDeduction = false;

            if (Floor == 0) // Floor 0 --> Inputs verticals de la part esquerra, és a dir, tens per vetllar la seva habilitació o no
            {
                // Needs _crossedCipherAttached to be set on Floor 0 cells.
                _crossedCipherAttached.IsCrossed = false;
                IsLocked = false;
            }

            if (AboveInput != null)
            {
                // Resets recurse upward and lock each cell above until an empty, valid entry below
                // unlocks it again.
                AboveInput.ResetInput();
                AboveInput.IsLocked = true;
            }
            if (BelowInput != null)
            {
                BelowInput.IsCrossed = false;
            }

            foreach (InputLines input in InfluencedFields)
            {
                input.ResetInput(); // Es reinicien les que va influir
            }
            // Cleared after the loop, since the list is walked above.
            InfluencedFields.Clear(); // Es borren les que va influir
        }

        /// <summary>
        /// Estableix un valor esperat al input
        /// </summary>
        /// <param name="overridingValue">Valor que apareixeria</param>
        /// <param name="extendDeduction">Es desitja si s'ha d'influir en els inputs posteriros</param>
        public void SetDeductibleField(string overridingValue, bool extendDeduction = false)
        {
            // Writes only once; later calls are ignored until ResetInput clears
            // IsExpectedValueSet.
            if (!IsExpectedValueSet)
            {
                InputField.Tmp.text = overridingValue;
                IsExpectedValueSet = true;
                IsValueSetFromDeduction = true;
                // By default downstream deduction is not triggered, so filling many cells does not
                // cascade.
                InputModified(InputField, extendDeduction);
            }
        }
    }
}
