/*
 * Label placed beside one grid of the area-multiplication model, showing its width as a column
 * sign or its height as a row sign. Init must run first: it stores the generator and grid, adds
 * input listeners when input mode is on, positions the sign from the grid's anchor and end
 * elements, and fills in the text. In input mode the learner types the value instead. Each edit,
 * select or deselect recolours the field, broadcasts whether all signs are filled, and, after an
 * edit, asks the generator to recheck the grid. Signs sort by orientation and then by anchor x.
 */
using System;
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMGridSign : MonoBehaviour, IComparable<AMGridSign>
    {
        public enum PositionType
        { 
            Column, Row
        }

        public PositionType ThisPositionType { get; private set; }

        /// <summary>
        /// Gives null for empty or non-integer text. For example, "12" gives 12, "-3" gives -3 and
        /// "1a" gives null.
        /// </summary>
        public int? TextValue {
            get 
            {
                if (string.IsNullOrEmpty(_inputField.Text))
                {
                    return null;
                }
                int val;
                bool success = int.TryParse(_inputField.Text, out val);
                if (success)
                {
                    return val;
                }
                return null;
            }
        }
        public AMFullGrid OriginalGrid { get; private set; }


        [SerializeField] private RectTransform _thisRect;
        [SerializeField] private TMPro.TextMeshProUGUI _signText;
        [SerializeField] private QuavezoInputField _inputField;
        [SerializeField] private UnityEngine.UI.Image _inputFieldBackgroundImage;

        [SerializeField] private CanvasGroup _thisCanvasGroup;

        private AMGridGenerator _gridGenerator;

        private bool _isInputModeOn;
        private bool _isInputfieldSelected;

        public CanvasGroup ThisCanvasGroup { get { return _thisCanvasGroup; } }

        public void Init(AMGridGenerator gridGenerator, AMFullGrid grid, PositionType positionType, bool isInputModeOn = false, bool showCorrectValue = false)
        {
            _gridGenerator = gridGenerator;
            OriginalGrid = grid;
            ThisPositionType = positionType;
            _isInputModeOn = isInputModeOn;

            InitInput(_isInputModeOn);
            SetPosition();
            UpdateText(showCorrectValue);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// A sign describes a grid only if both have the same orientation and the grids share
        /// column space (for a column sign) or row space (for a row sign).
        /// </summary>
        public bool IsSignDescribingGrid(AMFullGrid grid, PositionType position)
        {
            bool isDescribe = false;
            if (this.ThisPositionType != position)
            {
                isDescribe = false;
            }
            else
            {
                switch (position)
                {
                    case PositionType.Column:
                        isDescribe = grid.GridDefinition.HasSharedColumnSpaceWithGrid(OriginalGrid.GridDefinition);
                        break;
                    case PositionType.Row:
                        isDescribe = grid.GridDefinition.HasSharedRowSpaceWithGrid(OriginalGrid.GridDefinition);
                        break;
                    default:
                        Debug.LogError("Unknown position type: " + position);
                        break;
                }
            }

            return isDescribe;
        }

        /// <summary>
        /// Listeners are removed only in input mode, matching InitInput, which adds them only then.
        /// Calling this before a new Init keeps listeners from being registered twice.
        /// </summary>
        public void Reset()
        {
            if (_isInputModeOn)
            {
                _inputField.OnValueIsModifiedEvent.RemoveListener(OnInputFieldValueChanged);
                _inputField.OnSelectEvent.RemoveListener(OnInputFieldSelected);
                _inputField.OnDeselectEvent.RemoveListener(OnInputFieldDeselected);
            }
        }

        /// <summary>
        /// Normal hides the background and shows white text. Incorrect shows a red background.
        /// Unfinished shows a white background with black text while the field is selected, and no
        /// background with white text otherwise.
        /// </summary>
        public void SetViewByCorrectness(AMGridValidator.AbstractModeValidationType validationResult)
        {
            switch (validationResult)
            {
                case AMGridValidator.AbstractModeValidationType.Normal:
                    _inputFieldBackgroundImage.gameObject.SetActive(false);
                    _signText.color = Color.white;
                    break;
                case AMGridValidator.AbstractModeValidationType.Incorrect:
                    _inputFieldBackgroundImage.gameObject.SetActive(true);
                    _inputFieldBackgroundImage.color = Color.red;
                    _signText.color = Color.white;
                    break;
                case AMGridValidator.AbstractModeValidationType.Unfinished:
                    if (_isInputfieldSelected)
                    {
                        _inputFieldBackgroundImage.gameObject.SetActive(true);
                        _signText.color = Color.black;
                    }
                    else
                    {
                        _inputFieldBackgroundImage.gameObject.SetActive(false);
                        _signText.color = Color.white;

                    }
                    _inputFieldBackgroundImage.color = Color.white;
                    break;
            }
        }

        public void DisableInputFieldInteraction()
        {
            if (_isInputModeOn)
            {
                _inputField.interactable = false;
            }
        }

        /// <summary>
        /// Writes the value and then simulates a selection and an edit, so the fill event and the
        /// generator update run as if the learner had typed it. The sign stays marked as selected
        /// until a deselect arrives.
        /// </summary>
        public void SetInputFieldValue(int newValue)
        {
            if (_isInputModeOn)
            {
                _inputField.Text = newValue.ToString();
                FakeInputFieldSelected();
                OnInputFieldValueChanged(null);
            }
        }

        /// <summary>
        /// Passes null because the handlers never read their argument; the selected event is still
        /// raised.
        /// </summary>
        public void FakeInputFieldSelected()
        {
            OnInputFieldSelected(null);
        }
        public void FakeInputFieldDeselected()
        {
            OnInputFieldDeselected(null);
        }
        public void SelectInputField()
        {
            // The focus check keeps an already focused field from being selected again.
            if (_isInputModeOn && _inputField.IsFocused == false)
            {
                _inputField.Select();
            }
        }

        public void DeselectInputField()
        {
            if (_isInputModeOn && _inputField.IsFocused == true)
            {
                _inputField.Deselect();
            }
        }

        private void SetPosition()
        {
            float posX = 0;
            float posY = 0;

            // A column sign is centred horizontally between the anchor and end elements and placed
            // at half its own height; for example, x values of 100 and 300 give 200. A row sign
            // sits 20% of its width to the left and is centred vertically.
            AMGridElement anchorPositionElement = _gridGenerator.GetElement(this.OriginalGrid.GridDefinition.AnchorPosition);
            AMGridElement endPositionElement = _gridGenerator.GetElement(this.OriginalGrid.GridDefinition.EndPosition);

            switch (ThisPositionType)
            {
                case PositionType.Column:
                    posX = (anchorPositionElement.View.ThisRect.anchoredPosition.x + endPositionElement.View.ThisRect.anchoredPosition.x) / 2;
                    posY = _thisRect.sizeDelta.y * 2f / 4;
                    break;
                case PositionType.Row:
                    posX = _thisRect.sizeDelta.x * 0.2f * -1;
                    posY = (anchorPositionElement.View.ThisRect.anchoredPosition.y + endPositionElement.View.ThisRect.anchoredPosition.y) / 2;
                    break;
                default:
                    Debug.LogError("Unknown position type: " + ThisPositionType);
                    break;
            }

            _thisRect.anchoredPosition = new Vector2(posX, posY);
        }

        private void UpdateText(bool showCorrectValue)
        {
            // In input mode the value is hidden unless the caller asks to show the correct value.
            if (_isInputModeOn && showCorrectValue == false)
            {
                _signText.text = "";
            }
            else
            {
                switch (ThisPositionType)
                {
                    case PositionType.Column:
                        // The abstract model shows the grid's stored WidthValue; otherwise the
                        // width is measured from the grid definition.
                        if(_gridGenerator.WidgetController.ThisModelType == Contents.Widgets.AreaMultiplication.AMController.ModelType.Abstract)
                        {
                            _signText.text = OriginalGrid.WidthValue.ToString();
                        }
                        else
                        {
                            _signText.text = OriginalGrid.GridDefinition.GetWidth().ToString();
                        }
                        break;
                    case PositionType.Row:
                        if(_gridGenerator.WidgetController.ThisModelType == Contents.Widgets.AreaMultiplication.AMController.ModelType.Abstract)
                        {
                            _signText.text = OriginalGrid.HeightValue.ToString();
                        }
                        else
                        {
                            _signText.text = OriginalGrid.GridDefinition.GetHeight().ToString();
                        }
                        break;
                }
            }
        }

        #region Input
        private void InitInput(bool isInputModeOn)
        {
            _inputFieldBackgroundImage.gameObject.SetActive(false);
            // The field is enabled only in input mode, and it is not interactable while the
            // generator's addition mode is on.
            _inputField.enabled = isInputModeOn;

            if (isInputModeOn)
            {

                _inputField.interactable = !_gridGenerator.AdditionController.IsInAdditionMode;

                _inputField.OnValueIsModifiedEvent.AddListener(OnInputFieldValueChanged);
                _inputField.OnSelectEvent.AddListener(OnInputFieldSelected);
                _inputField.OnDeselectEvent.AddListener(OnInputFieldDeselected);
            }
        }

        private void OnInputFieldSelected(GameObject arg0)
        {
            _isInputfieldSelected = true;
            RefreshInputSignsFilled();

            // The event carries this sign's orientation so listeners know which kind of field was
            // selected.
            Core.EventManager.EventManager.TriggerEvent(new InputFieldSelectedEvent(this.ThisPositionType));
        }
        private void OnInputFieldDeselected(GameObject arg0)
        {
            _isInputfieldSelected = false;
            RefreshInputSignsFilled();

            Core.EventManager.EventManager.TriggerEvent(new InputFieldDeselectedEvent());
        }
        private void OnInputFieldValueChanged(string arg0)
        {
            RefreshInputSignsFilled();
            // Passes this sign so the generator knows which value changed.
            _gridGenerator.UpdateGridCorrectValues(this);
        }
        
        private void RefreshInputSignsFilled()
        {
            // Any change returns the view to Unfinished, which removes a red error mark.
            SetViewByCorrectness(AMGridValidator.AbstractModeValidationType.Unfinished);

            //Update the fill state
            Core.EventManager.EventManager.TriggerEvent(new SignsFillRefreshedEvent(_gridGenerator.IsSignValidationFilled()));
        }
        #endregion

        /// <summary>
        /// Column sorts before Row by enum order, and ties are broken by the grid's anchor x for
        /// both orientations.
        /// </summary>
        public int CompareTo(AMGridSign other)
        {
            int positionTypeCompareResult = ThisPositionType.CompareTo(other.ThisPositionType);

            if(positionTypeCompareResult == 0)
            {
                positionTypeCompareResult = OriginalGrid.GridDefinition.AnchorPosition.x.CompareTo(other.OriginalGrid.GridDefinition.AnchorPosition.x);
            }

            return positionTypeCompareResult;
        }
    }
}
