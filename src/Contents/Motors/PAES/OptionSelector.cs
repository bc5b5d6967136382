/*
 * Answer control for a PAES statement, working in one of three modes taken from the statement's
 * AnswerMethod. NormalAnswer and SelectOptionAnswer build a collapsible list of Option entries.
 * SelectOptionAnswer also writes the operation result into the input field and disables it.
 * InputAnswer hides the list button and shows the correct option's texts directly.
 * ButtonOptionSelected toggles _buttonPressed and starts two coroutines that fade the background
 * and spread or stack the options, with the buttons locked while they run. Picking an option
 * copies its texts into the two display fields and sets SelectedOptionId.
 */
using System.Collections;
using System.Collections.Generic;
using MyBox;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Core.TranslationModule.Components;
using Utils;
using static Utils.UtilFunctions;

namespace Contents.Motors.PAES
{
    public class OptionSelector : MonoBehaviour
    {
        /// <summary>
        /// This is invoked directly when an option is picked, so a listener must be assigned before
        /// the list is used.
        /// </summary>
        public UnityAction OnOptionSelected;
        
        private const string FEEDBACK_PRESS_ID = "S5166";
        private const float ANIMATION_TIME = 0.15f;
        private const float OPTIONS_SEPARATION = 25f;

        [SerializeField] private GameObject _buttonObject;
        [SerializeField] private Button _buttonSelector;
        [SerializeField] private Button _buttonSelectorWithText;
        [SerializeField] private GameObject _noOptionSelectedObject;
        [SerializeField] private TextMeshProUGUI _feedbackPressText;
        [SerializeField] private Image _optionsBackground;

        [Separator("Input")]
        [SerializeField] private GameObject _optionSelectedOjbect;
        [SerializeField] private TextMeshProUGUI _firstInputText;
        [SerializeField] private TextMeshProUGUI _secondInputText;
        [SerializeField] private QuavezoInputField _inputField;
        
        [Separator("Options container")]
        [SerializeField] private GameObject _optionsObject;
        [SerializeField] private RectTransform _optionsContainer;
        [SerializeField] private VerticalLayoutGroup _verticalLayoutOptions;
        [SerializeField] private GameObject _optionTemplatePrefab;
        [SerializeField] private Button _optionsBackgroundButton;

        /// <summary>
        /// A value of -1 means nothing is chosen. Otherwise it is the option's index in
        /// statement.Options.
        /// </summary>
        public int SelectedOptionId { get; private set; } = -1;
        private Dictionary<int, Option> _optionsCollection;
        private ProblemsMotor.AnswerMethod _actualAnswerMethod;
        public bool ButtonPressed => _buttonPressed;
        /// <summary>
        /// This is true while the list is open. Both animation coroutines read it to pick their
        /// direction.
        /// </summary>
        private bool _buttonPressed;
        
        /// <summary>
        /// Height of one option row, used as negative spacing so the collapsed rows overlap.
        /// </summary>
        private float _buttonHeight;

        private void Start()
        {
            _buttonSelectorWithText.onClick.AddListener(ButtonOptionSelected);
            _buttonSelector.onClick.AddListener(ButtonOptionSelected);
            _optionsBackgroundButton.onClick.AddListener(ButtonOptionSelected);

            _feedbackPressText.text = TextTranslator.GetCurrentLanguageValue(FEEDBACK_PRESS_ID, 0, out _, false);
        }

        
        public void InitOptionSelector(SerializedStatement statement, Operation operation)
        {
            // ResetObjects runs first because it caches the answer method that the switch reads.
            ResetObjects(statement);
            CleanInputTexts();
            _inputField.enabled = true;
            
            switch (_actualAnswerMethod)
            {
                case ProblemsMotor.AnswerMethod.NormalAnswer:
                    InstantiateSelectableOptions(statement);
                    break;
                case ProblemsMotor.AnswerMethod.InputAnswer:
                    _buttonObject.SetActive(false);
                    _optionSelectedOjbect.SetActive(true);
                    // In this mode no list is built; the correct option's texts are shown and its
                    // index is selected.
                    SelectedOption(statement.Options[statement.CorrectOption], statement.CorrectOption);
                    break;
                case ProblemsMotor.AnswerMethod.SelectOptionAnswer:
                    InstantiateSelectableOptions(statement);
                    _inputField.Text = operation.Result.NumberToString();
                    _inputField.enabled = false;
                    break;
            }
        }

        public bool CheckCorrectOption(float optionAnswer)
        {
            // The expected index arrives as a float and is compared with the selected id. With no
            // selection (-1), the check fails for any valid index.
            return Mathf.Approximately(optionAnswer, SelectedOptionId);
        }

        public bool CheckCorrectAnswer(float resultOperation)
        {
            // An empty field counts as wrong. Otherwise the text is parsed and compared
            // approximately with the result.
            return !_inputField.Text.IsNullOrEmpty() && Mathf.Approximately(resultOperation, _inputField.Text.StringToFloat());
        }

        public void Lock()
        {
            // In input mode the list buttons are left untouched. In the other modes
            // _optionsCollection must already exist, since it is iterated.
            if (_actualAnswerMethod == ProblemsMotor.AnswerMethod.InputAnswer)
            {
                return;
            }
            _buttonSelectorWithText.interactable = false;
            _optionsBackgroundButton.interactable = false;
            _buttonSelector.interactable = false;

            foreach (var keyValuePair in _optionsCollection)
            {
                keyValuePair.Value.Lock();
            }
        }

        public void Unlock()
        {
            if (_actualAnswerMethod == ProblemsMotor.AnswerMethod.InputAnswer)
            {
                return;
            }
            _buttonSelectorWithText.interactable = true;
            _optionsBackgroundButton.interactable = true;
            _buttonSelector.interactable = true;
            
            foreach (var keyValuePair in _optionsCollection)
            {
                keyValuePair.Value.Unlock();
            }
        }

        public void SetOptionsFeedback(Color color)
        {
            _firstInputText.color = color;
            _secondInputText.color = color;
        }

        public void ButtonOptionSelected()
        {
            // Opening hides both the selected and the empty display so only the list shows. On
            // closing, OptionsAnimation restores one of them.
            if (!_buttonPressed)
            {
                _optionsObject.SetActive(true);
                _optionSelectedOjbect.SetActive(false);
                _noOptionSelectedObject.SetActive(false);
            }

            // The value is set before the toggle, so the background button, which also calls this
            // method, responds only while the list is open.
            _optionsBackgroundButton.enabled = !_buttonPressed;
            _buttonPressed = !_buttonPressed;
            // Both coroutines start after the toggle, so they animate towards the new state.
            StartCoroutine(BackgroundColorAnimation());
            StartCoroutine(OptionsAnimation());
        }

        private void ResetObjects(SerializedStatement statement)
        {
            _buttonPressed = false;
            _buttonObject.SetActive(true);
            _optionsObject.SetActive(false);
            _noOptionSelectedObject.SetActive(true);
            _optionSelectedOjbect.SetActive(false);
            // A fully transparent background matches the closed state that the fade starts from.
            _optionsBackground.color = new Color(0f, 0f, 0f, 0);
            _buttonSelectorWithText.interactable = true;
            _buttonSelector.interactable = true;
            _inputField.interactable = true;
            _inputField.Text = "";
            SelectedOptionId = -1;
            _actualAnswerMethod = statement.AnswerMethod;
        }

        private void CleanInputTexts()
        {
            _firstInputText.text = "";
            _secondInputText.text = "";
        }

        private void InstantiateSelectableOptions(SerializedStatement statement)
        {
            _verticalLayoutOptions.enabled = true;
            
            if (_optionsCollection != null)
            {
                foreach (var keyValuePair in _optionsCollection)
                {
                    Destroy(keyValuePair.Value.OptionObject);
                }

                _optionsCollection.Clear();
            }
            else
            {
                _optionsCollection = new Dictionary<int, Option>();
            }
            
            // The list starts after a random index and wraps round, so the order is rotated rather
            // than shuffled. With 4 options and a draw of 2, the ids are 3, 0, 1, 2, and each id
            // stays the option's original index.
            var optionId = Random.Range(0, statement.Options.Length);
            for (var i = 0; i < statement.Options.Length; i++)
            {
                optionId = (optionId + 1) % statement.Options.Length;
                var newOptionObject = Instantiate(_optionTemplatePrefab, _optionsContainer);
                var newOption = newOptionObject.GetComponent<Option>();
                newOption.InitFields(newOptionObject, optionId, statement.Options[optionId]);
                _optionsCollection.Add(optionId, newOption);
                newOption.Selected.AddListener(SelectedOption);
                // The option's own click listener, added in InitFields, runs before this one. A
                // click therefore selects first and then closes the list, which then shows the
                // selected display.
                newOption.Button.onClick.AddListener(ButtonOptionSelected);
            }

            // Key 0 exists whenever there is at least one option, since the ids cover 0 to Length
            // − 1.
            _buttonHeight = _optionsCollection[0].GetComponent<RectTransform>().sizeDelta.y;
            // Negative spacing of one row height stacks the options on top of each other while
            // collapsed.
            _verticalLayoutOptions.spacing = -_buttonHeight;
            StartCoroutine(SetOptionsTextsSizes());
        }

        IEnumerator SetOptionsTextsSizes()
        {
            _optionsObject.SetActive(true);
            // Waiting for the frame end lets auto-sizing set each text's size before it is read.
            // All options then get the smallest size, with auto-sizing off so they keep it.
            yield return new WaitForEndOfFrame();
            var minFontSize = float.PositiveInfinity;
            
            foreach (var optionsPair in _optionsCollection)
            {
                if (optionsPair.Value.OptionTextMesh.fontSize < minFontSize)
                {
                    minFontSize = optionsPair.Value.OptionTextMesh.fontSize;
                }

                optionsPair.Value.OptionTextMesh.enableAutoSizing = false;
            }
                
            foreach (var optionsPair in _optionsCollection)
            {
                optionsPair.Value.OptionTextMesh.fontSize = minFontSize;
            }
            // The list was shown only for measuring, so it is hidden again.
            _optionsObject.SetActive(false);
        }

        private void SelectedOption(int id)
        {
            // Called through an option's Selected event, so id is always a key of
            // _optionsCollection.
            OnOptionSelected.Invoke();
            _firstInputText.text = _optionsCollection[id].FirstText;
            _secondInputText.text = _optionsCollection[id].SecondText;
            SelectedOptionId = id;
        }

        /// <summary>
        /// Input-mode variant: it translates the composed id's parts itself and does not invoke
        /// OnOptionSelected.
        /// </summary>
        private void SelectedOption(string composedId, int optionId)
        {
            var parameters = new Dictionary<int, string>();
            Utils.ExtractSimpleIds(Utils.CleanComposedId(composedId), parameters);

            if (parameters.ContainsKey(0))
            {
                _firstInputText.text = TextTranslator.GetCurrentLanguageValue(parameters[0], 0, out _, false);
            }

            if (parameters.ContainsKey(1))
            {
                _secondInputText.text = TextTranslator.GetCurrentLanguageValue(parameters[1], 0, out _, false);
            }

            SelectedOptionId = optionId;
        }
        
        IEnumerator BackgroundColorAnimation()
        {
            var time = 0f;
            
            while (time < ANIMATION_TIME)
            {
                var deltaTime = Time.deltaTime;
                // Each step waits about one frame and adds that frame's delta, so time can pass
                // ANIMATION_TIME slightly. The line after the loop sets the exact end alpha: 0.2
                // when open, 0 when closed.
                yield return new WaitForSeconds(deltaTime);
                time += deltaTime;
                _optionsBackground.color = new Color(0f, 0f, 0f, Remap(time, 0f, ANIMATION_TIME,  _buttonPressed ? 0f : 0.2f, _buttonPressed ? 0.2f : 0f));
            }
            _optionsBackground.color = new Color(0f, 0f, 0f, _buttonPressed ? 0.2f : 0f);
        }

        IEnumerator OptionsAnimation()
        {
            _verticalLayoutOptions.enabled = true;
            // Buttons stay locked for the whole animation and are unlocked at its end.
            Lock();

            if (_buttonPressed)
            {
                _optionsObject.SetActive(true);
            }
            var time = 0f;

            while (time < ANIMATION_TIME)
            {
                var deltaTime = Time.deltaTime;
                yield return new WaitForSeconds(deltaTime);
                time += deltaTime;
                // Spacing goes from -_buttonHeight (stacked) to OPTIONS_SEPARATION when opening,
                // and back when closing.
                _verticalLayoutOptions.spacing = Remap(time, 0f, ANIMATION_TIME, _buttonPressed ? -_buttonHeight : OPTIONS_SEPARATION, _buttonPressed ? OPTIONS_SEPARATION : -_buttonHeight);
            }
            _verticalLayoutOptions.spacing = _buttonPressed ? OPTIONS_SEPARATION : -_buttonHeight;
            // The forced rebuild applies the final spacing before the layout group is disabled
            // below.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_optionsContainer);

            if (!_buttonPressed)
            {
                _optionsObject.SetActive(false);

                // On closing, the display returns to the empty placeholder or to the chosen
                // option's texts, depending on SelectedOptionId.
                if (SelectedOptionId == -1)
                {
                    _noOptionSelectedObject.SetActive(true);
                }
                else
                {
                    _optionSelectedOjbect.SetActive(true);
                }
            }
            Unlock();
            // The layout group is disabled at rest so it stops rearranging the options.
            _verticalLayoutOptions.enabled = false;
        }
    }
}
