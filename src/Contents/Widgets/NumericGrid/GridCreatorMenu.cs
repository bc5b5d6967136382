/*
 * Holds the four numeric settings of a grid to be built: rows, columns, first number and offset
 * per cell. It reads them from four input fields and marks rejected entries by tinting each
 * field's image. Awake registers one handler per field. Each handler parses the new text, passes a
 * positive value to NumericGridLayoutController.Instance and stores every successfully parsed
 * value in the Current* properties. WrongInputManager rechecks all four fields against limits that
 * its caller supplies, and ResetMenu restores a 10 by 10 grid starting at 1 with step 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.NumericGrid
{
    public class GridCreatorMenu : MonoBehaviour
    {
        [SerializeField] private QuavezoInputField _rowNumberInput;
        [SerializeField] private QuavezoInputField _colNumberInput;
        [SerializeField] private QuavezoInputField _firstNumberInput;
        [SerializeField] private QuavezoInputField _offsetPerCellInput;
        [SerializeField] private Image _rowNumberImage;
        [SerializeField] private Image _colNumberImage;
        [SerializeField] private Image _firstNumberImage;
        [SerializeField] private Image _offsetPerCellImage;
        /// <summary>
        /// Tint given to a field's image when its value is rejected; white marks an accepted value.
        /// </summary>
        [SerializeField] private Color _wrongInputColor;
        [SerializeField] private Button _closeKeyboardButton;

        /// <summary>
        /// Set in Awake, so Instance is null until this object has woken; a second instance
        /// replaces the first.
        /// </summary>
        private static GridCreatorMenu _instance;
        public static GridCreatorMenu Instance => _instance;

        /// <summary>
        /// Last successfully parsed values, starting at the same defaults ResetMenu writes back.
        /// Every successful parse is stored, so these can hold zero or negatives: typing "0" leaves
        /// CurrentRow at 0.
        /// </summary>
        private int _currentRowNumber = 10;
        private int _currentColNumber = 10;
        private int _currentFirstNumber = 1;
        private int _currentOffsetNumber = 1;
        public int CurrentRow => _currentRowNumber;
        public int CurrentCol => _currentColNumber;
        public int CurrentFirst => _currentFirstNumber;
        public int CurrentOffset => _currentOffsetNumber;

        /// <summary>
        /// Writes the default texts and clears every tint, then sets the stored values directly, so
        /// they end at 10, 10, 1, 1 whatever the field handlers did.
        /// </summary>
        public void ResetMenu()
        {
            _rowNumberInput.Text = "10";
            _rowNumberImage.color = Color.white;

            _colNumberInput.Text = "10";
            _colNumberImage.color = Color.white;

            _firstNumberInput.Text = "1";
            _firstNumberImage.color = Color.white;

            _offsetPerCellInput.Text = "1";
            _offsetPerCellImage.color = Color.white;

            _currentRowNumber = 10;
            _currentColNumber = 10;
            _currentFirstNumber = 1;
            _currentOffsetNumber = 1;
        }

        /// <summary>
        /// Rows and columns pass only with non-empty text and a count inside 1..max inclusive. With
        /// maxRows 10, a rowCount of 12 or 0 gets the wrong-input tint and 10 stays white. First
        /// number and offset share one flag, so both images are always tinted together.
        /// </summary>
        public void WrongInputManager(int colCount, int maxCols, int rowCount, int maxRows, bool isValidOffsetAndFirstNumber)
        {
            if(_rowNumberInput.Text == string.Empty || rowCount > maxRows || rowCount <= 0)
            {
                _rowNumberImage.color = _wrongInputColor;
            }
            else
            {
                _rowNumberImage.color = Color.white;
            }

            if (_colNumberInput.Text == string.Empty || colCount > maxCols || colCount <= 0)
            {
                _colNumberImage.color = _wrongInputColor;
            }
            else
            {
                _colNumberImage.color = Color.white;
            }

            if(!isValidOffsetAndFirstNumber)
            {
                _firstNumberImage.color = _wrongInputColor;
                _offsetPerCellImage.color = _wrongInputColor;
            }
            else
            {
                _firstNumberImage.color = Color.white;
                _offsetPerCellImage.color = Color.white;
            }
        }

        /// <summary>
        /// Listeners are added here and never removed. The close button binds
        /// NumericKeyBoard.Instance's method at this moment, so that instance must already exist,
        /// because creating a delegate from a null instance throws.
        /// </summary>
        public void Awake()
        {
            _instance = this;
            _rowNumberInput.OnValueIsModifiedEvent.AddListener(RowIsModified);
            _colNumberInput.OnValueIsModifiedEvent.AddListener(ColIsModified);
            _firstNumberInput.OnValueIsModifiedEvent.AddListener(FirstNumIsModified);
            _offsetPerCellInput.OnValueIsModifiedEvent.AddListener(OffsetIsModified);

            _closeKeyboardButton.onClick.AddListener(NumericKeyBoard.Instance.CloseAnimatedNumericKeyboard);
        }

        /// <summary>
        /// All four handlers follow the same pattern. A positive parse goes to the controller,
        /// while "0", "-3" or empty text tints the image. Text that does not parse, such as "abc"
        /// or a number beyond int range, changes nothing. A positive value does not turn the tint
        /// back to white; only WrongInputManager or ResetMenu does that.
        /// </summary>
        private void RowIsModified(string text)
        {
            int number = -1;

            // Text with a comma returns here and changes nothing: "1,5" splits into two parts, so
            // TryParse never sees it.
            if(text.Split(',').Length > 1)
            {
                return;
            }

            bool isValidParse = int.TryParse(text, out number);
            if (isValidParse && number > 0)
            {
                NumericGridLayoutController.Instance.RowModified(number);
            }
            else if ((isValidParse && number <= 0) || text == string.Empty)
            {
                _rowNumberImage.color = _wrongInputColor;
            }

            // Stored even when zero or negative, so CurrentRow may hold a value the controller
            // never received.
            if(isValidParse)
            {
                _currentRowNumber = number;
            }

        }
        /// <summary>
        /// Same steps as RowIsModified, applied to the column field and ColModified.
        /// </summary>
        private void ColIsModified(string text)
        {
            int number = -1;

            if (text.Split(',').Length > 1)
            {
                return;
            }

            bool isValidParse = int.TryParse(text, out number);
            if (isValidParse && number > 0)
            {
                NumericGridLayoutController.Instance.ColModified(number);
            }
            else if ((isValidParse && number <= 0) || text == string.Empty)
            {
                _colNumberImage.color = _wrongInputColor;
            }

            if (isValidParse)
            {
                _currentColNumber = number;
            }
        }
        /// <summary>
        /// Same steps as RowIsModified, applied to the first-number field and FirstNumModified.
        /// </summary>
        private void FirstNumIsModified(string text)
        {
            int number = -1;

            if (text.Split(',').Length > 1)
            {
                return;
            }

            bool isValidParse = int.TryParse(text, out number);
            if (isValidParse && number > 0)
            {
                NumericGridLayoutController.Instance.FirstNumModified(number);
            }
            else if ((isValidParse && number <= 0) || text == string.Empty)
            {
                _firstNumberImage.color = _wrongInputColor;
            }

            if (isValidParse)
            {
                _currentFirstNumber = number;
            }
        }
        /// <summary>
        /// Same steps as RowIsModified, applied to the offset field and OffsetModified.
        /// </summary>
        private void OffsetIsModified(string text)
        {
            int number = -1;

            if (text.Split(',').Length > 1)
            {
                return;
            }

            bool isValidParse = int.TryParse(text, out number);
            if (isValidParse && number > 0)
            {
                NumericGridLayoutController.Instance.OffsetModified(number);
            }
            else if ((isValidParse && number <= 0) || text == string.Empty)
            {
                _offsetPerCellImage.color = _wrongInputColor;
            }
            if (isValidParse)
            {
                _currentOffsetNumber = number;
            }
        }
    }
}
