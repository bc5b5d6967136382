using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using Contents.Tools;
using Definitions;

namespace OperacionsVerticals
{
    /// <summary>
    /// One square cell of an exercise that takes digits from a SquaredKeyboard; it keeps its text,
    /// placeholder and horizontal offset in step with the decimal layout.
    /// </summary>
    public class SquareKeyboardInput : MonoBehaviour
    {
        /// <summary>
        /// Static, so a listener hears every input created anywhere; it fires from Awake, before
        /// Init has set a keyboard.
        /// </summary>
        public static event UnityAction<SquareKeyboardInput> OnInputIsCreated;
        public event UnityAction<SquaredKeyboard> ChangeCurrentActiveKeyboard;
        public event UnityAction<SquareKeyboardInput> OnInputSelected;

        public event UnityAction OnDraggStart;
        public event UnityAction OnDraggEnds;
        public event UnityAction<SquareKeyboardInput> OnInputSizeUpdated;

        [SerializeField] private TextMeshProUGUI _tmp;
        [SerializeField] private Placeholder _placeholder;
        [SerializeField] private LayoutElement _layoutElement;
        [SerializeField] private RectTransform _rt;
        [SerializeField] private Button _button;
        [SerializeField] private bool _locked;

        // INPUT INT MAX LENGHT = 6 digits
        public int InputIntMaxLenght { get; set; } = 6;
        // INPUT FLOAT MAX LENGHT = 2 first decimals
        public int InputFloatMaxLenght { get; set; } = 2;

        // INITIAL XOFFSET DUE TO IMAGE GRAPHICS
        public readonly float INITIAL_TEXT_OFFSET = -12.5f;
        // SIZE AT START
        public readonly Vector2 INITIAL_SIZE = new Vector2(74.5f, 52);

        // CIPHER WIDTHS
        Dictionary<CiperTypes, float> _cipherWidths = new Dictionary<CiperTypes, float>
        {
            [CiperTypes.Number] = 33.15f,
            [CiperTypes.Colon] = 15.2F,
        };

        // LAYOUT MINIMUM WIDTHS
        public const float MINIMUM_LAYOUT_WIDTH = 70f;
        public const float MINIMUM_LAYOUT_WIDTH_ONE_INTEGER_PLUS_DECIMALS = 35f;

        // WHAT KIND OF CIPHER IS IT? MANAGED FROM CODE
        private enum CiperTypes { Colon, Number }
        public SquaredKeyboard Keyboard { get; private set; }
        public TextMeshProUGUI Tmp => _tmp;
        public Button Button => _button;
        /// <summary>
        /// Swaps the display separator for the culture one so float.TryParse reads "1.5" and "1,5"
        /// alike.
        /// </summary>
        public string FloatText => Tmp.text.Replace(Languages.DECIMAL_SEPARATOR, Languages.CULTURE_DECIMAL_SEPARATOR);
        public float InputValue
        {
            get
            {
                // A failed parse leaves value at 0, so an empty or partial field reads as 0 rather
                // than throwing.
                float.TryParse(FloatText, out float value);
                return value;
            }
            set
            {
                Tmp.text = value.ToString();
            }
        }

        public bool Locked { get => _locked; set => _locked = value; }
        public Placeholder Placeholder => _placeholder;
        public RectTransform Rt => _rt;
        public bool IsInputLines { get; set; }

        void Awake()
        {
            OnInputIsCreated?.Invoke(this);
            if (OperacionsVeticalsGlobal_Controller.Instance != null)
            {
                OperacionsVeticalsGlobal_Controller.Instance.SubscribeInputToEvent(this);
            }
        }

        void Update()
        {
            if (_placeholder != null)
            {
                _placeholder.gameObject.SetActive(ShouldPlaceholderBeActive());
            }
        }

        bool ShouldPlaceholderBeActive()
        {
            // Shows the placeholder only when the cell is empty and either another cell is active
            // or this one is active with its caret hidden; with no keyboard or no active text it
            // stays hidden.
            return Keyboard != null && Keyboard.ActiveText != null &&
                ((_tmp.text == string.Empty && Keyboard.ActiveText != this) || (_tmp.text == string.Empty && Keyboard.ActiveText == this && !Keyboard.Caret.gameObject.activeSelf));
        }

        public void Init(SquaredKeyboard keyboard)
        {
            Keyboard = keyboard;
        }

        public void OnClick()
        {
            // A locked cell is not selected; it clears the keyboard selection instead, and this
            // path needs Keyboard set.
            if (Locked)
            {
                Keyboard.DeselectInputField();
                return;
            }

            // Si el teclat ja existeix actuacivem el camp d'escriptura
            if (Keyboard != null)
            {
                ChangeCurrentActiveKeyboard?.Invoke(Keyboard);
                Keyboard.ActivateInputField(this);
            }
            else
            {
                Debug.LogWarning("L'input no té teclat assignat");
            }

            // Si no existeix el ciutat gestor invoquem l'esdeveniment directament
            if (OperacionsVeticalsGlobal_Controller.Instance == null)
            {
                OnInputSelected?.Invoke(this);
                return;
            }

            // En cas contrari tenim que esperar que el teclat estigui totalment desplegat (termini la seva animació)
            StartCoroutine(WaitForMovementCoroutine());
        }

        #region Scroll View Interaction
        public void OnPressed()
        {
            OnDraggStart?.Invoke();
        }

        public void OnUnPressed()
        {
            OnDraggEnds?.Invoke();
        }
        #endregion

        private IEnumerator WaitForMovementCoroutine()
        {
            while (!OperacionsVeticalsGlobal_Controller.Instance.IsMoveEnabled)
            {
                // Polls once per frame; IsMoveEnabled is always true on the shown controller, so
                // this ends on the first check.
                yield return new WaitForEndOfFrame();
            }
            OnInputSelected?.Invoke(this);
        }

        /// <summary>
        /// Checks if the field is filled with info. Note decimal separator also counts as 1 full field
        /// </summary>
        public bool IsInputFilled()
        {
            bool isFilled = false;
            // A text with no separator splits into one part, so a full integer counts only when no
            // separator is present.
            string[] integersAndDec = Tmp.text.Split(Languages.DECIMAL_SEPARATOR_CHAR);
            if (integersAndDec[0].Length == InputIntMaxLenght && integersAndDec.Length == 1)
            {
                isFilled = true;
            }
            // With a separator, only the decimal part's length decides; "12." with max 2 decimals
            // is not filled, "12.34" is.
            if (integersAndDec.Length > 1 && integersAndDec[1].Length == InputFloatMaxLenght)
            {
                isFilled = true;
            }

            return isFilled;
        }

        public void ActivateInputField()
        {
            if (Keyboard != null)
            {
                Keyboard.ActivateInputField(this);
            }
            else
            {
                // Without a keyboard yet, activation waits in ActiveFiedCoroutine until Init
                // assigns one.
                StartCoroutine(ActiveFiedCoroutine());
            }
        }

        public DecimalProperties GetTextDecimalPartLenght()
        {
            DecimalProperties decimalProperties = new DecimalProperties(false, string.Empty);
            if (Tmp.text.Contains(Languages.DECIMAL_SEPARATOR))
            {
                string[] integerAndDecimal = Tmp.text.Split(Languages.DECIMAL_SEPARATOR_CHAR);
                // Everything after the first separator; "3.25" gives "25", "3." gives "" and
                // NumOfDecimals 0.
                decimalProperties.DecimalPart = integerAndDecimal[1];
                decimalProperties.IsDecimal = true;
            }
            return decimalProperties;
        }

        /// <summary>
        /// Updates layout and field Rt components obey rules setted up
        /// .Decimal part is full (hasn't "1." but "1.12") then apply size diff
        /// .Decimal part isn't full (has "1." and not "1.12" or ".123") then doesn't move but remove the separator
        /// .The layout size. Iw it's full then a minimum layout width is applied
        /// </summary>
        public void UpdateDecimalSetUp()
        {
            // Resets to the base offset first so repeated calls do not accumulate shifts.
            Rt.anchoredPosition = new Vector2(INITIAL_TEXT_OFFSET, Rt.anchoredPosition.y);
            DecimalProperties prop = GetTextDecimalPartLenght();
            float diff = 0f;

            // If a decimal has 100% space then we set a minimum layout width (justifying a bug)
            if (Keyboard.DecimalAttributes.IsDecimal)
            {
                // Reserves room for the separator plus every decimal the keyboard allows; with 2
                // decimals that is 15.2 + 2 × 33.15 = 81.5.
                diff += _cipherWidths[CiperTypes.Colon];
                diff += _cipherWidths[CiperTypes.Number] * Keyboard.DecimalAttributes.NumOfDecimals;

                // A cell holding at least one typed decimal uses the wider minimum, otherwise the
                // narrower one.
                _layoutElement.minWidth = prop.IsDecimal && prop.NumOfDecimals >= 1 ? MINIMUM_LAYOUT_WIDTH : MINIMUM_LAYOUT_WIDTH_ONE_INTEGER_PLUS_DECIMALS;
            }

            // If a decimal hasn't 100% space then it removes separator if it's empty
            if (prop.IsDecimal && !RemoveDecimalSeparatorIfUseless())
            {
                // Takes back the width of the separator and the typed decimals, so only the
                // still-empty decimal slots shift the cell; with 2 allowed and 1 typed the net
                // shift is 33.15.
                diff -= _cipherWidths[CiperTypes.Colon];
                diff -= _cipherWidths[CiperTypes.Number] * prop.NumOfDecimals;
            }

            // A positive diff moves the text left, keeping digits lined up by the separator across
            // cells.
            Rt.anchoredPosition -= new Vector2(diff, 0);
            if (diff != 0f)
            {
                // Listeners hear only when the offset really changed.
                OnInputSizeUpdated?.Invoke(this);
            }
            // The caret is placed after the cell moves so it follows the new position.
            Keyboard.UpdateCaretSetup();
        }
        public float GetWesternmostLocalPosition()
        {
            return Rt.localPosition.x - Rt.sizeDelta.x;
        }

        /// <summary>
        /// If decimal field is empty and field isn't the active text then remove separator
        /// </summary>
        public bool RemoveDecimalSeparatorIfUseless()
        {
            // Keeps a trailing separator while the cell is being edited so the pupil can go on
            // typing decimals.
            if (GetTextDecimalPartLenght().NumOfDecimals == 0 && Keyboard.ActiveText != this)
            {
                Tmp.text = Tmp.text.Replace(Languages.DECIMAL_SEPARATOR, string.Empty);
                return true;
            }
            return false;
        }

        IEnumerator ActiveFiedCoroutine()
        {
            while (Keyboard == null)
            {
                // Checks ten times a second until Init runs; it never stops if no keyboard is ever
                // assigned.
                yield return new WaitForSeconds(0.1f);
            }
            Keyboard.ActivateInputField(this);
        }
    }

    public class DecimalProperties
    {
        public DecimalProperties(bool isDecimal, string decimalPart)
        {
            IsDecimal = isDecimal;
            DecimalPart = decimalPart;
        }
        public bool IsDecimal { get; set; }
        /// <summary>
        /// DecimalPart must not be null or this throws.
        /// </summary>
        public int NumOfDecimals => DecimalPart.Length;
        public string DecimalPart { get; set; }
    }
}
