/*
 * Lets the user type two factors for a new rectangular area multiplication and starts it when both
 * are valid. SetActiveMode toggles the widget menu and this panel together, and it resets the two
 * input fields and rebinds all handlers through Initialize. Each edit of either field re-runs the
 * validity check, which shows or hides the start button. A click re-checks validity and
 * initialises the widget controller with the parsed operation. It then restores the widget's
 * panels and backgrounds.
 */
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMNewOperationPanelController : MonoBehaviour
    {
        /// <summary>
        /// Factor bounds are inclusive: each factor must be between 3 and 30.
        /// </summary>
        private const int FIRST_OPERATOR_MIN_VALUE = 3;
        private const int FIRST_OPERATOR_MAX_VALUE = 30;
        private const int SECOND_OPERATOR_MIN_VALUE = 3;
        private const int SECOND_OPERATOR_MAX_VALUE = 30;

        [SerializeField] private AMController _widgetController;

        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private QuavezoInputField _firstOperatorInputField;
        [SerializeField] private QuavezoInputField _secondOperatorInputField;
        [SerializeField] private Button _newOperationButton;
        [SerializeField] private TextTranslator _maxOperationTextTranslator;

        [SerializeField] private AMWidgetMenuController _widgetMenuController;

        [SerializeField] private NumericKeyBoard _keyboard;
        /// <summary>
        /// Prefers the serialized keyboard and falls back to a lookup by the "Keyboard" tag on each
        /// access.
        /// </summary>
        private NumericKeyBoard Keyboard => _keyboard != null ? _keyboard : GameObject.FindGameObjectWithTag("Keyboard")
            .GetComponent<NumericKeyBoard>();

        public bool IsVisible { get; private set; }

        public void SetActiveMode(bool shouldEnable)
        {
            _widgetMenuController.SetActiveMode(shouldEnable);
            SetVisibility(shouldEnable);
            // Runs on both enable and disable, so the fields are emptied and the button hidden
            // whichever way the mode changes.
            Initialize();
            _widgetController.OperationDisplayController?.SetActiveMode(!shouldEnable);
        }

        public void SetVisibility(bool isVisible)
        {
            IsVisible = isVisible;
            // Hiding keeps the object active and only makes it transparent and stops it taking
            // input or raycasts.
            _canvasGroup.alpha = isVisible ? 1 : 0;
            _canvasGroup.interactable = isVisible;
            _canvasGroup.blocksRaycasts = isVisible;

            if (isVisible)
            {
                _widgetMenuController.DisableInteractableOption();
            }

            _widgetController.OperationDisplayController?.SetActiveMode(!isVisible);
        }

        private void Initialize()
        {
            // Listeners are removed before being added so repeated Initialize calls do not stack
            // handlers.
            _firstOperatorInputField.OnValueIsModifiedEvent.RemoveAllListeners();
            _firstOperatorInputField.OnValueIsModifiedEvent.AddListener(RefreshNewOperationButton);
            // Clearing the text leaves the operation invalid, so the button starts hidden.
            _firstOperatorInputField.Text = "";

            _secondOperatorInputField.OnValueIsModifiedEvent.RemoveAllListeners();
            _secondOperatorInputField.OnValueIsModifiedEvent.AddListener(RefreshNewOperationButton);
            _secondOperatorInputField.Text = "";

            _newOperationButton.onClick.RemoveAllListeners();
            _newOperationButton.onClick.AddListener(OnNewOperationButtonClicked);

            // The translated hint receives both maximums, 30 and 30, as parameters.
            _maxOperationTextTranslator.Parameters = new[]
            {
                TextTranslator.ValueToId(FIRST_OPERATOR_MAX_VALUE), TextTranslator.ValueToId(SECOND_OPERATOR_MAX_VALUE)
            };

            RefreshNewOperationButton();
        }

        /// <summary>
        /// Overload with the string parameter the input fields' modified event passes; the text
        /// argument is ignored and both fields are re-read.
        /// </summary>
        private void RefreshNewOperationButton(string _)
        {
            RefreshNewOperationButton();
        }

        private void RefreshNewOperationButton()
        {
            _newOperationButton.gameObject.SetActive(IsOperationValid());
        }

        private bool IsOperationValid()
        {
            if (string.IsNullOrEmpty(_firstOperatorInputField.Text) ||
                string.IsNullOrEmpty(_secondOperatorInputField.Text))
            {
                return false;
            }

            // Non-numeric text such as "abc" fails parsing and makes the operation invalid.
            bool firstParseSuccess = int.TryParse(_firstOperatorInputField.Text, out var firstParsedValue);
            bool secondParseSuccess = int.TryParse(_secondOperatorInputField.Text, out var secondParsedValue);

            // Example: "3" and "30" pass; "2" or "31" in either field fails.
            return firstParseSuccess && secondParseSuccess &&
                   FIRST_OPERATOR_MIN_VALUE <= firstParsedValue && firstParsedValue <= FIRST_OPERATOR_MAX_VALUE &&
                   SECOND_OPERATOR_MIN_VALUE <= secondParsedValue && secondParsedValue <= SECOND_OPERATOR_MAX_VALUE;
        }

        private void OnNewOperationButtonClicked()
        {
            // The parsed values are used only if the validity check below passes.
            int.TryParse(_firstOperatorInputField.Text, out var firstParsedValue);
            int.TryParse(_secondOperatorInputField.Text, out var secondParsedValue);

            if (IsOperationValid())
            {
                // Starts the widget with the rectangular model and the option currently selected
                // in the widget menu.
                _widgetController.Init(
                    new AreaMultiplication_Applet.Operation
                    {
                        operator1 = firstParsedValue,
                        operator2 = secondParsedValue
                    },
                    AMController.ModelType.Rectangular,
                    resultPanelViewOptionType: _widgetMenuController.CurrentOptionType);
                
                _widgetController.AdditionController.DisableDarkPanel();
                Keyboard.CloseAnimatedNumericKeyboard();
                SetVisibility(false);
                _widgetMenuController.RefreshInteractableOptions(checkDefaultOption: true);
                _widgetController.PartialBackgroundImage.gameObject.SetActive(true);
                _widgetController.GridBackgroundImage.gameObject.SetActive(true);

                // Clears the widget controller's reset flag now that a new operation has begun.
                _widgetController.IsResetFlagOn = false;
            }
        }
    }
}
