/*
 * Popup asking for the product of two operands. Show writes "a x b =", clears the result field and
 * limits its length, optionally focuses it, and makes the content visible; Hide reverses that. The
 * tail tip is placed at a given anchor point and the body panel slides sideways. MarkResultAsError
 * colours the result, and any edit restores the normal colour through the listener added in Awake.
 */
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMMultiplicationPopupView : MonoBehaviour
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private RectTransform _tailTipRectTransform;
        [SerializeField] private RectTransform _bodyPanelRectTransform;

        [SerializeField] private TMPro.TextMeshProUGUI _operationText;
        [SerializeField] private QuavezoInputField _resultInputField;

        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _errorColor;

        [SerializeField] private float _bodyPanelPositionMaxRightOffset;
        [SerializeField] private float _bodyPanelPositionMaxLeftOffset;


        /// <summary>
        /// Gives -1 when the text is empty or does not parse; for example, "12" gives 12 and ""
        /// gives -1. A typed "-1" looks the same as a failed parse.
        /// </summary>
        public float ResultValue
        {
            get
            {
                float resultValue;
                bool isSuccess = float.TryParse(_resultInputField.Text, out resultValue);
                if(isSuccess == true)
                {
                    return resultValue;
                }

                return -1;
            }
            set
            {
                _resultInputField.Text = value.ToString();
            }
        }

        public bool IsVisible { get; private set; }

        public void Show(float operandA, float operandB, int resultLength, bool shouldSelectInputField)
        {
            _operationText.text = operandA.ToString() + " x " + operandB.ToString() + " =";

            // Allows two characters beyond the expected result length; for example, 3 gives a
            // limit of 5.
            _resultInputField.MaxCharacters = resultLength + 2;
            _resultInputField.Text = "";


            if(shouldSelectInputField == true)
            {
                // Deselecting first makes ManualSelect start a fresh selection even when the field
                // already has focus.
                if(_resultInputField.IsFocused == true)
                {
                    _resultInputField.Deselect();
                }

                _resultInputField.ManualSelect();
            }

            _content.SetActive(true);
            IsVisible = true;
        }

        public void Hide()
        {
            _content.SetActive(false);
            IsVisible = false;
        }

        public void SetAnchorPosition(Vector2 newAnchorPosition)
        {
            _tailTipRectTransform.anchoredPosition = newAnchorPosition;
        }

        public void SetHorizontalOffset(float locationRelativeToBase)
        {
            // A positive value uses the left limit and a negative value the right limit. The
            // magnitude is the Lerp factor, which Unity clamps to 0..1. For example, -0.5 with a
            // right limit of 200 gives 100, and 1.5 gives the full left limit.
            float boundaryBasedOnDirection = locationRelativeToBase > 0 ? _bodyPanelPositionMaxLeftOffset : _bodyPanelPositionMaxRightOffset;


            locationRelativeToBase = Mathf.Abs(locationRelativeToBase);

            float x = Mathf.Lerp(0, boundaryBasedOnDirection, locationRelativeToBase);
            _bodyPanelRectTransform.anchoredPosition = new Vector2(x, _bodyPanelRectTransform.anchoredPosition.y);
        }

        public void ResetHorizontalOffset()
        {
            _bodyPanelRectTransform.anchoredPosition = new Vector2(0, _bodyPanelRectTransform.anchoredPosition.y);
        }

        public void MarkResultAsError()
        {
            _resultInputField.AttachedText.color = _errorColor;
        }

        public void MarkResultAsNormal()
        {
            _resultInputField.AttachedText.color = _normalColor;
        }

        private void Awake()
        {
            _resultInputField.OnValueIsModifiedEvent.AddListener(OnValueModified);
        }

        private void OnValueModified(string newValue)
        {
            MarkResultAsNormal();
        }
    }
}
