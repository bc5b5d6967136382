/*
 * Builds a horizontal row of input fields separated by plus signs where the user writes a sum that
 * decomposes a dividend, and controls which fields may be filled and in what order. InitBox
 * rebuilds the row from prefabs, and then the field events drive it. A LockedNoContent field
 * unlocks on selection only when every earlier field has text. Each content change starts a
 * coroutine that reveals only the field right after the edited one and hides the later ones. Help1
 * and Help2 fill fields from a decomposition string, and once Help2 has run, selection and content
 * updates no longer change field states.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using MyBox;
using UnityEngine.EventSystems;

namespace Contents.AppletControllers.A103.A104
{
    /// <summary>
    /// Box que contiene varios campos de input, ofciales o inútiles. Creada como diferente a la del algoritmo cuadrado luego el diseño de esta es distinto a el resto
    /// </summary>
    public class FlyBoxWithInputs : FlyBox
    {
        #region Serialized
        /// <summary>
        /// Prefab cloned under _inputsGrid for every field added by AddNewField.
        /// </summary>
        [SerializeField]
        FlyBoxInputField _inputBoxPrefab = null;
        [SerializeField]
        TextMeshProUGUI _plusSignPrefab = null;
        [SerializeField]
        Transform _inputsGrid = null;
        /// <summary>
        /// Its text is also the left side of the string built by GetDecomposition.
        /// </summary>
        [SerializeField]
        TextMeshProUGUI _dividendField = null;
        #endregion

        #region Logic
        /// <summary>
        /// AddNewField stops adding fields once this many exist.
        /// </summary>
        const int MAX_INPUTS = 4;
        const int MIN_INPUTS = 2;

        public int OriginInputs { get; set; }
        public int Dividend { get; private set; }
        public BoxHelpStatus HelpStatus { get; private set; }
        public bool TooLittleDecomposedValue { get; internal set; }
        public bool TooMuchQuotientsWithReminder { get; internal set; }

        /// <summary>
        /// Plus sign i sits before input i + 1, since the first input gets no sign, so there is
        /// always one sign fewer than inputs.
        /// </summary>
        List<FlyBoxInputField> _inputs = new List<FlyBoxInputField>();
        List<TextMeshProUGUI> _plusSigns = new List<TextMeshProUGUI>();

        /// <summary>
        /// Used only to give each field a distinct GameObject name. ResetBox does not reset it, so
        /// names keep growing across InitBox calls.
        /// </summary>
        int _inputCounter = 0;
        int _divisor = 0;

        public List<FlyBoxInputField> Inputs => _inputs;

        public enum BoxHelpStatus { Ready, UsedHelp1, UsedHelp2 }

        public void InitBox(int dividend, int divisor, int originInputs = 2)
        {
            // Destroys the fields and signs of any earlier initialisation before new ones are
            // created.
            ResetBox();

            Dividend = dividend;
            OriginInputs = Mathf.Clamp(originInputs, MAX_INPUTS, MAX_INPUTS);
            HelpStatus = BoxHelpStatus.Ready;

            _dividendField.text = dividend.ToString();

            AddNewField(false);
            for (int i = 0; i < OriginInputs - 1; i++)
                AddNewField();

            // Starts at 1, so the first field keeps the state it was instantiated with. The second
            // waits locked and empty, and the rest stay hidden.
            for (int i = 1; i < Inputs.Count; i++)
            {
                if (i == 1)
                    Inputs[i].SwitchState(FlyBoxInputField.Status.LockedNoContent);
                else
                    Inputs[i].SwitchState(FlyBoxInputField.Status.Hidden);
            }
        }

        /// <summary>
        /// Añade las instancias gráficas a la caja
        /// </summary>
        void AddNewField(bool addPlusSign = true)
        {
            if (_inputs.Count == MAX_INPUTS)
                return;

            if (addPlusSign)
            {
                // The sign is instantiated before its input, so in the grid's child order it
                // appears to the left of that field.
                _plusSigns.Add(Instantiate(_plusSignPrefab, _inputsGrid));
            }

            NewInput(addPlusSign);
        }

        void NewInput(bool addPlusSign)
        {
            _inputs.Add(Instantiate(_inputBoxPrefab, _inputsGrid));
            _inputs.Last().gameObject.name = "Input_"+ _inputCounter++;
            // These handlers are how the box reacts to the field's selection, deselection and
            // edits. Each instantiated field is wired once here.
            _inputs.Last().OnBoxSelected += OnInputSelected;
            _inputs.Last().OnBoxDeselected += OnInputDeselected;
            _inputs.Last().OnContentModified += FlyBoxWithInputs_OnContentModified;

            if (addPlusSign)
                _inputs.Last().TextSign = _plusSigns.Last();
        }

        /// <summary>
        /// Resetea la caja
        /// </summary>
        public void ResetBox()
        {
            // Destroy only takes effect at the end of the frame, so each entry is also removed
            // from the list right away to keep the loops finite.
            while (_plusSigns.Count > 0)
            {
                Destroy(_plusSigns.Last().gameObject);
                _plusSigns.Remove(_plusSigns.Last());
            }
            while (_inputs.Count > 0)
            {
                Destroy(_inputs.Last().gameObject);
                _inputs.Remove(_inputs.Last());
            }
        }

        /// <summary>
        /// Selecciona el primer campo disponible
        /// </summary>
        public void SelectEmptyInputField()
        {
            // With no argument AreFieldsFull ignores the last field, so nothing is selected when
            // every field except the last has text.
            if (!AreFieldsFull())
            {
                for (int i = 0; i < _inputs.Count; i++)
                {
                    // Picks the first field that is both unlocked and empty.
                    if (!_inputs[i].InputField.IsLocked && _inputs[i].Text.text == string.Empty)
                    {
                        _inputs[i].InputField.ManualSelect();
                        break;
                    }
                }
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {

        }
        /// <summary>
        /// Example: dividend 12 with fields 5, 4 and 3 gives "12 =5 + 4 + 3". Empty fields still
        /// add their " + " separator.
        /// </summary>
        public override string GetDecomposition()
        {
            string composition = string.Empty;
            composition += _dividendField.text + " =";
            for (int i = 0; i < _inputs.Count; i++)
            {
                composition += _inputs[i].Text.text;
                if (i < _inputs.Count-1)
                {
                    composition += " + ";
                }
            }

            return composition;
        }
        private void OnInputDeselected(FlyBoxInputField input)
        {
            // Only the last field gets this check. Text that does not parse as an integer is
            // cleared and the field goes back to locked.
            if (input == _inputs.Last() && !int.TryParse(input.Text.text, out int value))
            {
                input.Text.text = string.Empty;
                input.SwitchState(FlyBoxInputField.Status.LockedNoContent);
            }

            // An emptied field is locked and a content update is run for the field before it.
            // Example: emptying index 2 updates index 1, which shows index 2 as LockedNoContent
            // and hides index 3. Index 0 is clamped to 0.
            if (input.Text.text == string.Empty)
            {
                input.SwitchState(FlyBoxInputField.Status.LockedNoContent);
                FlyBoxWithInputs_OnContentModified(Inputs[Mathf.Clamp(FindInputId(input) - 1, 0, Inputs.Count()-1)]);
            }
        }

        IEnumerator OnContentUpdated(FlyBoxInputField input)
        {
            if (HelpStatus == BoxHelpStatus.UsedHelp2)
                yield break;
                
            // Fields at or before the edited one are left as they are. Example: with four fields
            // and index 1 edited, index 2 becomes LockedNoContent and index 3 Hidden.
            bool prevVisible = false;
            int prevID = -1;
            for (int i = 0; i < Inputs.Count; i++)
            {
                if (prevVisible)
                {
                    if (i == prevID+1)
                        Inputs[i].SwitchState(FlyBoxInputField.Status.LockedNoContent);
                    else
                        Inputs[i].SwitchState(FlyBoxInputField.Status.Hidden);
                }


                if (Inputs[i] == input)
                {
                    prevVisible = true;
                    prevID = i;
                }
            }

            yield return null; //Wait for the next frame
            
            // Turning the grid off and on one frame after the state changes makes Unity re-enable
            // its layout components, so the row is laid out again for the new visibility.
            _inputsGrid.gameObject.SetActive(false);
            _inputsGrid.gameObject.SetActive(true);
        }

        private void FlyBoxWithInputs_OnContentModified(FlyBoxInputField input)
        {
            // Each modification starts its own coroutine, and two of them can overlap.
            StartCoroutine(OnContentUpdated(input));
        }

        private int FindInputId(FlyBoxInputField input)
        {
            // The loop does not stop at a match, so it returns the last matching index, or -1 if
            // the field is not in the list.
            int selectedId = -1;

            for (int i = 0; i < Inputs.Count; i++)
            {
                if (Inputs[i] == input)
                {
                    selectedId = i;
                }
            }

            return selectedId;
        }

        private void OnInputSelected(FlyBoxInputField input)
        {
            if (HelpStatus == BoxHelpStatus.UsedHelp2)
                return;

            // This is the only place a locked empty field is unlocked, and only when all fields
            // before it have text.
            if (input.BoxStatus == FlyBoxInputField.Status.LockedNoContent)
            {
                if (ArePreviousInputsFull(input))
                    input.SwitchState(FlyBoxInputField.Status.Unlocked);
            }
        }

        private bool ArePreviousInputsFull(FlyBoxInputField input)
        {
            // Scans up to the given field. The first field always counts as having full
            // predecessors.
            bool full = true;
            for (int i = 0; i < _inputs.Count; i++)
            {
                if (input == _inputs[i]) break;
                else if (_inputs[i].Text.text == string.Empty) { full = false; break; }
            }
            return full;
        }

        public void LockAllInputsInputField()
        {
            for (int i = 0; i < _inputs.Count; i++)
                _inputs[i].InputField.IsLocked = true;
        }
        /// <summary>
        /// Empty fields are skipped, so their placeholders stay as they are.
        /// </summary>
        public void InputValuesToPlaceholder()
        {
            foreach (FlyBoxInputField input in _inputs)
            {
                if (input.Text.text != string.Empty)
                    input.InputField.CurrentValueToPlaceholder();
            }
        }

        /// <summary>
        /// Clears all texts, then fills and locks leading fields with the first decomposition value
        /// for as long as consecutive values are equal. Example: values 3, 3, 6 fill fields 0 and 1
        /// with 3, then stop at index 2 because 6 differs from 3.
        /// </summary>
        public void Help1(string decomposition)
        {
            foreach (FlyBoxInputField input in Inputs)
                input.Text.text = string.Empty;

            var decompVect = A103Utils.GetValuesFromString(decomposition);

            int i = 0;
            do
            {
                _inputs[i].SwitchState(FlyBoxInputField.Status.Unlocked);
                _inputs[i].Text.text = decompVect[0].ToString();
                _inputs[i].InputField.interactable = false;
                _inputs[i].InputField.IsLocked = true;
                i++;
            } while (i < _inputs.Count && i < decompVect.Count && decompVect[i] == decompVect[i - 1]);

            // The first field not filled is unlocked and selected for the user. The content update
            // then reveals the field after it.
            _inputs[i].SwitchState(FlyBoxInputField.Status.Unlocked);
            _inputs[i].InputField.ManualSelect();
            FlyBoxWithInputs_OnContentModified(_inputs[i]);

            HelpStatus = BoxHelpStatus.UsedHelp1;
        }

        public void Help2(string decompositon)
        {
            StartCoroutine(Help2Coroutine(decompositon));
        }
        IEnumerator Help2Coroutine(string decomposition)
        {
            var decompVect = A103Utils.GetValuesFromString(decomposition);
            // Rebuilds the row from the stored Dividend, discarding the fields and their texts.
            InitBox(Dividend, _divisor, decompVect.Count);
            // Waiting one frame lets the destruction queued by ResetBox finish before the new
            // fields are written.
            yield return null;
            // Each decomposition value goes into the field at the same index, and that field is
            // made non-interactable and locked.
            for (int i = 0; i < decompVect.Count; i++)
            {
                _inputs[i].SwitchState(FlyBoxInputField.Status.Unlocked);
                _inputs[i].Text.text = decompVect[i].ToString();
                _inputs[i].InputField.interactable = false;
                _inputs[i].InputField.IsLocked = true;
            }
            // From now on OnInputSelected and OnContentUpdated return without changing any field
            // state.
            HelpStatus = BoxHelpStatus.UsedHelp2;
        }

        private bool AreFieldsFull(bool checkAllInputs = false)
        {
            bool full = true;

            // By default the last field is left out of the check.
            int length = checkAllInputs ? _inputs.Count : _inputs.Count - 1;
            for (int i = 0; i < length; i++)
            {
                if (_inputs[i].Text.text == string.Empty)
                {
                    full = false;
                    break;
                }
            }
            return full;
        }

        #endregion
    }
}
