/*
 * Abstract base for one editable square of the table, wrapping an input field and a CellBox frame.
 * InitializeCell stores the owning scheme, subscribes to the field's select, deselect and modify
 * events, clears leftover text, and sets the colours. Each event is forwarded to the scheme with
 * the cell or its coordinate, and subclasses override these handlers to add validation and button
 * placement. WasModified is cleared on select and set on modify.
 */
using Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public abstract class Cell : MonoBehaviour, ICell, ISelectable, IModifiable
    {
        [SerializeField]
        protected QuavezoInputField _inputField;

        [SerializeField]
        private Type _type;

        public bool WasModified { get; protected set; }

        [SerializeField]
        protected Color _normalNumberColor;
        [SerializeField]
        protected Color _inputFieldColorInteractable;
        [SerializeField]
        protected Color _inputFieldColorNonInteractable;

        [SerializeField]
        protected CellBox _cellBox;

        public GameObject GameObject { get; set; }

        private Vector2Int _coordinate;
        public Vector2Int Coordinate
        {
            get => _coordinate;
            set => _coordinate = value;
        }

        /// <summary>
        /// Write-only setters that change one component of the coordinate.
        /// </summary>
        public int Column
        {
            set => _coordinate.x = value;
        }

        public int Row
        {
            set => _coordinate.y = value;
        }

        /// <summary>
        /// Uses Unity's object check, so a missing or destroyed field counts as empty instead of
        /// throwing.
        /// </summary>
        public bool IsFilled => _inputField && _inputField.Text != string.Empty;
        public Type CellType => _type;

        public bool Correct { get; set; }

        public CellBox CellBox => _cellBox;
        public string FloatText => _inputField.FloatText;

        protected RectangularMultiplicationModelScheme _rectangularMultiplicationModel;


        public Color IncorrectBackgroundColor => _cellBox.IncorrectBackgroundColor;

        /// <summary>
        /// Text colour that CorrectTextColor uses for a wrong value.
        /// </summary>
        private readonly Color INCORRECT_COLOR = Color.red;

        public enum Type
        {
            DECOMPOSITION,
            INTERIOR,
            PARTIAL,
            FINAL,
            INVISIBLE
        }

        public virtual void InitializeCell(RectangularMultiplicationModelScheme rectangularMultiplicationModel)
        {
            _rectangularMultiplicationModel = rectangularMultiplicationModel;

            GameObject = gameObject;

            AddListeners();

            // Runs after the scheme is stored, because clearing existing text reports a
            // modification to it.
            InitializeInputField();

            SetInputFieldColorStatus(false);

            _cellBox.SetFullSquared(true);
        }

        /// <summary>
        /// The requested state is adjusted to the content. Asking for the interactable colour on a
        /// filled cell gives the non-interactable colour, and asking for the non-interactable
        /// colour on an empty interactable field gives the interactable one. Each redirect lands in
        /// the other branch, where its condition fails, so the recursion stops after one step.
        /// </summary>
        public virtual void SetInputFieldColorStatus(bool status)
        {
            if (status)
            {
                if (IsFilled)
                {
                    SetInputFieldColorStatus(false);
                    return;
                }

                _inputField.targetGraphic.color = _inputFieldColorInteractable;
            }
            else
            {
                if(!IsFilled && _inputField.interactable)
                {
                    SetInputFieldColorStatus(true);
                    return;
                }

                _inputField.targetGraphic.color = _inputFieldColorNonInteractable;
            }
        }

        public virtual void SetInteractable(bool active)
        {
            _inputField.interactable = active;
            SetInputFieldColorStatus(active);
        }

        public void InitializeInputField()
        {
            _inputField.AttachedText.color = _normalNumberColor;

            if (!IsFilled)
                return;

            _inputField.Text = string.Empty;
            _rectangularMultiplicationModel.CellModifiedCallback(this);
        }

        /// <summary>
        /// Reads the displayed text rather than the field's Text, and returns 0 for an empty
        /// string.
        /// </summary>
        public float GetNumber()
        {
            return string.IsNullOrEmpty(_inputField.AttachedText.text) ?
                0f : UtilFunctions.StringToFloat(_inputField.AttachedText.text);
        }

        public void SetNumber(float number)
        {
            _inputField.Text = UtilFunctions.NumberToString(number);
        }

        public void SetTextColor(Color color)
        {
            _inputField.AttachedText.color = color;
        }

        public void CorrectTextColor(bool correction)
        {
            SetTextColor(correction ? _normalNumberColor : INCORRECT_COLOR);
        }

        public virtual void ManualSelect()
        {
            // A field that is not interactable cannot take focus, so it is enabled first.
            if (!_inputField.IsInteractable())
                _inputField.interactable = true;

            _inputField.ManualSelect();
        }

        public void ManualDeselect()
        {
            if (_inputField.IsFocused)
                _inputField.Deselect();
        }

        private void AddListeners()
        {
            _inputField.OnSelectEvent.AddListener(OnSelect);
            _inputField.OnDeselectEvent.AddListener(OnDeSelect);
            _inputField.OnValueIsModifiedEvent.AddListener(OnModify);
        }

        public virtual void SelectFeedback(bool status)
        {
            _cellBox.SelectFeedback(status);
        }

        public virtual void SetBackgroundColor(Color color, bool goBack = false)
        {
            _cellBox.SetBackgroundColor(color, goBack);
        }

        public void SetOriginalColor()
        {
            _cellBox.SetOriginalColors();
        }

        public virtual void OnSelect(GameObject a)
        {
            _inputField.targetGraphic.color = _inputFieldColorInteractable;

            // The text colour is reset only when the cell is not marked correct, so a correct
            // value keeps its current colour.
            if (!Correct)
                _inputField.AttachedText.color = _normalNumberColor;

            _rectangularMultiplicationModel.CellSelectedCallback(_coordinate);
            _rectangularMultiplicationModel.RebuildLayout();

            // Cleared here and set in OnModify, so it is true only if the value changed after the
            // last selection.
            WasModified = false;
        }

        public virtual void OnDeSelect(GameObject a)
        {
            SetInputFieldColorStatus(false);

            _rectangularMultiplicationModel.CellDeselectedCallback(this);
        }

        public virtual void OnModify(string a)
        {
            _rectangularMultiplicationModel.CellModifiedCallback(this);
            WasModified = true;
        }
    }
}
