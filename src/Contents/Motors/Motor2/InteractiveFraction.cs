/*
 * Drives a numerator-over-denominator input pair: it parses the typed text, compares it with the
 * stored correct values and colours the field backgrounds as feedback. The two hard-lock flags
 * mark fields that the caller filled in itself. Such fields keep their text on reset, stay
 * disabled on unlock and are left uncoloured by the feedback methods. Setting a correct value also
 * writes it into that half's result text, which is shown through ResultFraction.
 */
using NaughtyAttributes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.Motors.Motor2
{
    public class InteractiveFraction : MonoBehaviour
    {
        // Attributes
        #region Serialized Fields
           [SerializeField] private GridLayoutGroup _parentGridLayout;
           [SerializeField] private GameObject _resultFraction;
           [SerializeField] private FractionProperties _denominator;
           [SerializeField] private FractionProperties _numerator;
        #endregion

        private int _correctNumerator;
        private int _correctDenominator;
        /// <summary>
        /// Width per allowed character; UpdateGridLayout multiplies it by the larger MaxCharacters
        /// of the two fields.
        /// </summary>
        private readonly int DEFAULT_GRID_CELL_WIDTH = 85;

        // Properties
        public FractionProperties Numerator { get { return _numerator; } }
        public FractionProperties Denominator { get { return _denominator; } }
        public GameObject ResultFraction
        {
            // Reading this property has a side effect: it paints the result backgrounds of the
            // halves that are not hard-locked green before returning the object.
            get
            {
                if (!NumeratorHardLock)
                {
                    _numerator.ResultBackground.color = Color.green;
                }

                if (!DenominatorHardLock)
                {
                    _denominator.ResultBackground.color = Color.green;
                }
                return _resultFraction;
            }
        }
        /// <summary>
        /// True only when both fields hold text; it does not check that the text is a number.
        /// </summary>
        public bool IsFilled { get { return !string.IsNullOrEmpty(_numerator.InputField.Text)
                                            && !string.IsNullOrEmpty(_denominator.InputField.Text); } }
        public int IntNumerator
        {
            get
            {
                // Empty or non-integer text reads as 0.
                if (Int32.TryParse(_numerator.InputField.Text, out int result))
                {
                    return result;
                }
                return 0;
            }
        }
        public int IntDenominator
        {
            get
            {
                if (Int32.TryParse(_denominator.InputField.Text, out int result))
                {
                    return result;
                }
                return 0;
            }
        }
        public int CorrectNumerator
        {
            get { return _correctNumerator; }
            // Keeps the stored value and the displayed result text in step; the text uses plain
            // ToString, not UtilFunctions.NumberToString.
            set
            {
                _correctNumerator = value;
                _numerator.ResultText.text = value.ToString();
            }
        }
        public int CorrectDenominator
        {
            get { return _correctDenominator; }
            set
            {
                _correctDenominator = value;
                _denominator.ResultText.text = value.ToString();
            }
        }
        /// <summary>
        /// Nothing in this class clears these flags, so whoever sets them must also reset them.
        /// </summary>
        public bool NumeratorHardLock { get; set; }
        public bool DenominatorHardLock { get; set; }

        // Public methods
        public void ResetInputFields()
        {
            // The cell width is recomputed first, so any MaxCharacters change made before this
            // call shows in the layout.
            UpdateGridLayout();

            if (!NumeratorHardLock)
            {
                _numerator.InputField.Text = string.Empty;
            }

            if (!DenominatorHardLock)
            {
                _denominator.InputField.Text = string.Empty;
            }

            // Both result backgrounds return to white, hard-locked or not, which undoes the green
            // set by reading ResultFraction.
            _numerator.ResultBackground.color = Color.white;
            _denominator.ResultBackground.color = Color.white;
        }

        public bool CorrectInputs()
        {
            // Because unparseable text reads as 0, an empty field matches a correct value of 0.
            return IntNumerator == CorrectNumerator && IntDenominator == CorrectDenominator;
        }
        
        public void UpdateGridLayout()
        {
            // Example: MaxCharacters of 2 and 1 gives 2, so the cell becomes 2 * 85 = 170 wide and
            // keeps its height.
            int maxCharactersAmount = (_denominator.InputField.MaxCharacters > _numerator.InputField.MaxCharacters) ?
                _denominator.InputField.MaxCharacters :
                _numerator.InputField.MaxCharacters;

            _parentGridLayout.cellSize = new Vector2(maxCharactersAmount * DEFAULT_GRID_CELL_WIDTH, _parentGridLayout.cellSize.y);
        }

        public void LockInputFields()
        {
            _denominator.InputField.IsLocked = true;
            _numerator.InputField.IsLocked = true;
            // The components are disabled as well as flagged, so they stop taking input.
            _denominator.InputField.enabled = false;
            _numerator.InputField.enabled = false;
        }

        public void UnlockInputFields()
        {
            _denominator.InputField.IsLocked = false;
            _numerator.InputField.IsLocked = false;
            // IsLocked is always cleared, but a hard-locked field stays disabled so its pre-filled
            // value cannot be edited.
            if (!DenominatorHardLock)
            {
                _denominator.InputField.enabled = true;
            }

            if (!NumeratorHardLock)
            {
                _numerator.InputField.enabled = true;
            }
        }

        public void FractionInputCorrectAnimation(bool result)
        {
            // Every editable half starts green. When result is false, only the halves whose parsed
            // value differs turn red, so a right numerator stays green beside a wrong denominator.
            if (!DenominatorHardLock)
            {
                _denominator.BackgroundImage.color = Color.green;
            }

            if (!NumeratorHardLock)
            {
                _numerator.BackgroundImage.color = Color.green;
            }

            if (!result)
            {
                bool wrongDenominator = !(CorrectDenominator == IntDenominator);
                bool wrongNumerator = !(CorrectNumerator == IntNumerator);

                if (!DenominatorHardLock && wrongDenominator)
                {
                    _denominator.BackgroundImage.color = Color.red;
                }

                if (!NumeratorHardLock && wrongNumerator)
                {
                    _numerator.BackgroundImage.color = Color.red;
                }
            }
        }

        public void ApplyCorrectFractionResults()
        {
            // Overwrites both fields with the correct values, hard-locked or not.
            _denominator.InputField.Text = UtilFunctions.NumberToString(CorrectDenominator);
            _numerator.InputField.Text = UtilFunctions.NumberToString(CorrectNumerator);
        }

        public void ResetBackgroundColor()
        {
            _denominator.BackgroundImage.color = Color.white;
            _numerator.BackgroundImage.color = Color.white;
        }

        [Serializable]
        public struct FractionProperties
        {
            // Attributes
            [SerializeField] private QuavezoInputField _inputField;
            [SerializeField] private Image _backgroundImage;
            [SerializeField] private TextMeshProUGUI _resultText;
            [SerializeField] private Image _resultBackground;

            // Properties
            public QuavezoInputField InputField { get { return _inputField; } }
            public Image BackgroundImage { get { return _backgroundImage; } }
            public TextMeshProUGUI ResultText { get { return _resultText; } set { _resultText = value; } }
            public Image ResultBackground { get { return _resultBackground; } }
        }
    }
}
