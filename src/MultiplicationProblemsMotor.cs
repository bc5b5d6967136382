using System.Collections;
using Core.Contents;
using Core.TranslationModule.Components;
using static Definitions.General;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class MultiplicationProblemsMotor : Applet
{
    #region Variables

    [SerializeField] [Header("Problems selector variables")]

    //Text to be displayed whenever the applet has loaded
    private TextMeshProUGUI _selectorMainText;
    //The field to hold an image in case there must be one
    [SerializeField]
    private GameObject _imageField;
    //Multiplier image 
    [SerializeField]
    private Image _imageSelector;
    //The box where the required operations are to be displayed
    [SerializeField]
    private SoundTranslator _questionField;
    //Problems selector to be displayed and filled based on operations
    [SerializeField]
    private OptionsSelector _selector;
    //The button to show selector panel
    [SerializeField]
    private Button _selectorPanel;
    //Selector button gameobject to activate it if there is
    //a 0$0 in the answers array at index i
    [SerializeField]
    private GameObject _selectorButton;
    //The textMeshPRo to hold the first option of the selector panel
    [SerializeField]
    private TextMeshProUGUI _selectorText;
    //Close panel, in case a terminal object is below the panel, close it
    [SerializeField]
    private Image _closeSelectorPanel;
    //The gameobject with the input field to be accessed by and by
    [SerializeField]
    private QuavezoInputField _inputField;
    //The text of the input field
    [SerializeField]
    private TextMeshProUGUI _inputFieldText;
    //Input field image
    [SerializeField]
    private Image _inputFieldImage;
    //The textmeshpro with text of the sufix text field
    [SerializeField]
    private TextMeshProUGUI _sufixField;
    //The image component of this gameobject
    [SerializeField]
    private Image _sufixFieldImage;
    //Sufix text field
    [SerializeField]
    private GameObject _sufixBox;
    //Help object
    [SerializeField]
    private GameObject _helpObject;
    //Help text translator
    [SerializeField]
    private TextTranslator _helpObjectTextTranslator;
    //Class to lock input field interaction
    [SerializeField]
    private GameObject _inputLocker;
    
    //0 correct, 1 wrong, 2 default color.
    [SerializeField]
    private Color[] _buttonColors;

    [SerializeField] [Header("Widget help variables")]
    //The widget help button
    private Button _widgetButton;
    /// <summary>
    /// The possible answer methos for each of the statements
    /// Normal: inputfield -> selector
    /// InputOnly: inputfield only
    /// SelectOnly: selector based answer
    /// </summary>
    public enum AnswerMethod
    {
        NormalAnswer,
        InputAnswer,
        SelectOptionAnswer
    }
    

    [SerializeField] [Header("Statements Multiplications - '~' to be replaced with N, '¬' to be replaced with X")]
    private Statement[] _statements;
    /// <summary>
    /// Array to store sufixes per option.
    /// used when the sufix stays the same for all options
    /// </summary>
    private string[] _sufixes;
    private TextTranslator _textTranslator = default;
    /// <summary>
    /// Array of sound Ids at a chunk of an statement
    /// </summary>
    private string[] _helpStrings;
    [SerializeField] 
    private RandomMultiplicationType[] _randomMultiplicationCompositions;

    [System.Serializable]
    public struct RandomMultiplicationType
    {
        public string _mainText;
        public RandomMultiplicationCompositionType[] _compositions;
    }
    
    [System.Serializable]
    public struct RandomMultiplicationCompositionType
    {
        [SerializeField] private string _identifier;

        [Space]
        public string _statementId;
        public string _sufixId;
        public string _containerId;

        [Tooltip("If even is check, multiplies random by two")]
        public bool _even1;
        public NumberRangeType _number1;
        
        [Tooltip("If even is check, multiplies random by two")]
        public bool _even2;
        public NumberRangeType _number2;
        public GameObject _image;

    }
    
    [System.Serializable]
    public struct NumberRangeType
    {
        public int _min;
        public int _max;
    }

    
    private int _numberA;
    private int _numberB;
    private int _result;

    #endregion
    public bool IsReady => _isReady;
    
    private bool _isReady = true;
    private bool _helpAudioIsReady = true;
    
    public void GenerateRandomMultiplicationProblem()
    {
        // Picks one type, then one of its compositions, uniformly; an empty array in either level
        // makes Random.Range return 0 and the index throws.
        var RandomMultiplicationType = _randomMultiplicationCompositions[Random.Range(0, _randomMultiplicationCompositions.Length)];
        var selectedComposition = RandomMultiplicationType._compositions[Random.Range(0, RandomMultiplicationType._compositions.Length)];
        // Random.Range with ints excludes the max, so max+1 makes _max reachable; with even set, a
        // range of 2..5 yields 4, 6, 8 or 10.
        var value1 = Random.Range(selectedComposition._number1._min, selectedComposition._number1._max+1) * (selectedComposition._even1 ? 2 : 1);
        var value2 = Random.Range(selectedComposition._number2._min, selectedComposition._number2._max+1) * (selectedComposition._even2 ? 2 : 1);
         SetStatementtoQuestionField( selectedComposition._statementId , new int[] {value1, value2});
         // Help text takes the sufix and container ids resolved to language strings, not the raw
         // ids.
         SetStickerText(value1.ToString(), value2.ToString(), GetStringFromId(selectedComposition._sufixId), GetStringFromId(selectedComposition._containerId), GetStringFromId(RandomMultiplicationType._mainText));
         // Writes back into the serialized statement so LoadStatement and the selector handler see
         // this composition's image and sufix on later reads.
         _statements[CurrentStatement]._imageComposition = selectedComposition._image;
         _statements[CurrentStatement]._sufixValue = selectedComposition._sufixId;
         // The product is computed from the already doubled values, so the expected answer matches
         // what the statement shows.
         _result = value1 * value2;
    }
    //Manage and update onotion info
    private void Start()
    {
        _selector.OnOptionIsSelected += option =>
        {
            // Per-option sufixes only apply when the statement has no fixed sufix; otherwise
            // selecting an option leaves the sufix text untouched.
            if (string.IsNullOrEmpty(_statements[CurrentStatement]._sufixValue))
            {
                //update sufix
                _sufixField.text = GetStringFromId(_sufixes[option._index]);
                // Only the part before '#' is the option's main text; the part after it is the
                // sufix stored in _sufixes.
                _selectorMainText.text = GetStringFromId(_statements[CurrentStatement]._answers[option._index].Split('#')[0]);
            }
            ChecIfSubmitButtonHasToBeInteractable();
        };
        //Add listener to inputfield to re evaluate the lead of a sustmit
        _inputField.OnValueIsModifiedEvent.AddListener(text => ChecIfSubmitButtonHasToBeInteractable());

        ManipulativeZoneController.CloseStarted += WidgetComponent_OnClose;

        // Base init runs after the listeners are attached, so events raised during init already
        // reach them.
        base.OnInit();
        // LoadStatement needs the numeric keyboard; if it does not exist yet, loading is deferred
        // to its OnLoad event.
        if (NumericKeyBoard.Instance == null)
        {
            NumericKeyBoard.OnLoad += () => { LoadStatement(); };
        }
        else
        {
            LoadStatement();
        }
    }

    private void WidgetComponent_OnClose()
    {
        //only turn visible the inputField if not only the inputfield's functionality is used
        if (_statements[CurrentStatement]._answerMethod != AnswerMethod.SelectOptionAnswer)
        {
            _inputField.ManualSelect();
        }
    }


    private bool IsInputOk()
    {
        // A failed parse leaves value at 0, so a non-numeric entry only counts as correct if the
        // product is 0.
        int.TryParse(_inputFieldText.text, out var value);
        return _result == value;
    }

    private bool IsSelectedOptionOk()
    {
        return _statements[CurrentStatement]._correctAnswerIndex == _selector.SelectedOption._index;
    }

    #region Submit listener

    public override void OnSubmitButtonClick()
    {
        if (!_isReady)
        {
            return;
        }

        // An empty input blocks submission in every answer mode; SelectOptionAnswer fills the
        // input with the result so it is never empty there.
        if (string.IsNullOrEmpty(_inputFieldText.text)) return;

        StartCoroutine(ManageResult());
    }

    private IEnumerator ManageResult()
    {
        //mark as false
        _isReady = false;
        //Lock all the inputs

        LockUI();

        var inputCheck = IsInputOk();
        var selectedOptionCheck = IsSelectedOptionOk();
        // Both parts must match; InputAnswer overrides this below because its selector is preset
        // to the correct index anyway.
        LastResult = inputCheck && selectedOptionCheck;

        switch (_statements[CurrentStatement]._answerMethod)
        {
            case AnswerMethod.NormalAnswer:
                _inputFieldImage.color = inputCheck ? _buttonColors[0] : _buttonColors[1];
                _imageSelector.color =
                    _sufixFieldImage.color = selectedOptionCheck ? _buttonColors[0] : _buttonColors[1];
                break;

            case AnswerMethod.InputAnswer:
                _inputFieldImage.color =
                    IsInputOk() ? _buttonColors[0] : _buttonColors[1];
                LastResult = IsInputOk();
                break;

            case AnswerMethod.SelectOptionAnswer:
                _imageSelector.color =
                    _sufixFieldImage.color = selectedOptionCheck ? _buttonColors[0] : _buttonColors[1];
                break;
            default:
                break;
        }

        yield return new WaitForSeconds(1f);
        // On step 2 a wrong answer is replaced by the correct one and painted as correct before
        // the base handler reports the result.
        if (CurrentStep == 2 && !LastResult)
        {
            switch (_statements[CurrentStatement]._answerMethod)
            {
                case AnswerMethod.NormalAnswer:
                    _inputFieldImage.color = _buttonColors[0];
                    _imageSelector.color =
                        _sufixFieldImage.color = _buttonColors[0];
                    _inputFieldText.text = _result.ToString();
                    _selector.SelectOption(_statements[CurrentStatement]._correctAnswerIndex);
                    break;

                case AnswerMethod.InputAnswer:
                    _inputFieldImage.color = _buttonColors[0];
                    _inputFieldText.text = _result.ToString();
                    break;

                case AnswerMethod.SelectOptionAnswer:
                    _imageSelector.color =
                        _sufixFieldImage.color = _buttonColors[0];
                    _selector.SelectOption(_statements[CurrentStatement]._correctAnswerIndex);
                    break;
                default:
                    break;
            }

            yield return new WaitForSeconds(2.5f);
        }

        // The base handler is called only after the colour feedback and any reveal, and receives
        // LastResult as set above.
        base.OnSubmitButtonClick();
        //we wait 2.5 seconds to let the words finish properly
        yield return new WaitForSeconds(2.5f);
        //If it is incorrect, clear answer
        if (!inputCheck)
        {
            _inputFieldText.text = "";
        }

        ChecIfSubmitButtonHasToBeInteractable();
        //Restore all the elements' color
        _inputFieldImage.color =
            _imageSelector.color =
                _sufixFieldImage.color = _buttonColors[2];

        // Focus returns to the input only for another try on step 1 and only when the input is
        // used.
        if (_statements[CurrentStatement]._answerMethod != AnswerMethod.SelectOptionAnswer && CurrentStep == 1)
        {
            _inputField.ManualSelect();
        }

        UnLockUI();
        _isReady = true;
    }

    #endregion

    #region Sounds


    protected override void OnSoundButtonClick()
    {
        base.OnSoundButtonClick();

        if (_questionField.IsPlaying)
            return;

        _questionField.Play();
    }

    #endregion

    protected override void LoadStatement()
    {
        // Base loading runs first so CurrentStatement refers to the new statement in everything
        // below.
        base.LoadStatement();
        //Update sufix, if given an array empty, we will have one sufix per option
        //otherwise, ignore ans only update general sufix
        if (string.IsNullOrEmpty(_statements[CurrentStatement]._sufixValue) &&
            !_statements[CurrentStatement]._answers[0].Contains("#"))
        {
            _sufixBox.SetActive(false);
        }
        else
        {
            _sufixBox.SetActive(true);
        }
        //Deactivate help object if needed
        if (_helpObject.activeSelf)
        {
            _helpObject.SetActive(false);
        }
        //Reset the selector to its selector state
        _selector.ResetSelector();

        // Random compositions set their own question, help text, product, image and sufix; other
        // statements use the _n and _x ranges.
        if (_statements[CurrentStatement]._randomComposition)
        {
            GenerateRandomMultiplicationProblem();
        }
        else
        {
            GenerateRandomParameters();

            //update question field
            SetStatementtoQuestionField(_statements[CurrentStatement]._question,
                new int[] { _numberA, _numberB });

            //Update help
            SetStickerText();
        }

        //set input text to nothing
        _inputFieldText.text = "";
        ChecIfSubmitButtonHasToBeInteractable();
        //Set the multiplier symbol
        _sufixField.text = _statements[CurrentStatement]._sufixValue;

        //Active image if false, if not, restore it to matemathical symbol
        if (_statements[CurrentStatement]._imageComposition != null)
        {
            //Destroy any element of the image field
            for (var i = 0; i < _imageField.transform.childCount; i++)
            {
                Destroy(_imageField.transform.GetChild(i).gameObject);
            }

            var clone = Instantiate(_statements[CurrentStatement]._imageComposition, _imageField.transform.localPosition,
                Quaternion.identity, _imageField.transform);
            //Its position is corrected based on the image preferences
            clone.transform.localPosition = _statements[CurrentStatement]._imageComposition.transform.localPosition;
            //Make sure to activate the field
            _imageField.gameObject.SetActive(true);
        }
        else
        {
            //Desactivate the field
            _imageField.gameObject.SetActive(false);
        }

        //Set appart options from sufix, only if the item isn't the correct answer
        string sufix = null;
        string mainText = null;
        string[] optionText = null;
        // Without a fixed sufix, each answer may be "text#sufix"; it becomes "text$sufix" for the
        // selector, which renders both parts joined.
        if (string.IsNullOrEmpty(_statements[CurrentStatement]._sufixValue))
        {
            var options = new string[_statements[CurrentStatement]._answers.Length];
            var optionSplit = new string[_statements[CurrentStatement]._answers.Length];
            _sufixes = new string[_statements[CurrentStatement]._answers.Length];

            for (var i = 0; i < options.Length; i++)
            {
                optionSplit = _statements[CurrentStatement]._answers[i].Split('#');

                if (optionSplit.Length > 1)
                {
                    options[i] = optionSplit[0] + _selector.SelectorCodeSeparator.ToString() + optionSplit[1];
                    _sufixes[i] = optionSplit[1];
                }
                else
                    options[i] = optionSplit[0];

                // The main text is the correct answer's part before '#', whether or not that
                // answer has a sufix.
                if (i == _statements[CurrentStatement]._correctAnswerIndex)
                    mainText = optionSplit[0];
            }

            optionText = options;

            //Set sufix to the required one
            sufix = _sufixes[_statements[CurrentStatement]._correctAnswerIndex];
        }
        else
        {
            sufix = _statements[CurrentStatement]._sufixValue;
            optionText = _statements[CurrentStatement]._answers;
            mainText = _statements[CurrentStatement]._answers[_statements[CurrentStatement]._correctAnswerIndex];
        }

        //fill options selector
        _selector.Options = optionText;
        //update selector with selector text
        CheckAnswerOptions(sufix, mainText);

        //set image color
        _inputFieldImage.color =
            _imageSelector.color =
                _sufixFieldImage.color = _buttonColors[2];
    }

    /// <summary>
    /// Check answer type
    /// NormalAnswer = 0: inputfield -> selector
    /// InputAnswer = 1: inputfield only
    /// SelectOptionAnswer = 2: selector based answer
    /// </summary>
    /// <param name="_sufix"></param>
    /// <param name="_correctText"></param>
    private void CheckAnswerOptions(string _sufix, string _correctText)
    {
        switch (_statements[CurrentStatement]._answerMethod)
        {

            case AnswerMethod.NormalAnswer:
                SelectorState(true);
                _inputLocker.SetActive(false);
                _inputField.ManualSelect();
                break;
            case AnswerMethod.InputAnswer:
                SelectorState(false);
                //Set selector to proper value
                _selector.SelectedOption = new OptionsSelector.Option("", _statements[CurrentStatement]._correctAnswerIndex);
                _selectorText.gameObject.GetComponent<TextTranslator>().SetImmediate(_correctText);
                if (!string.IsNullOrEmpty(_sufix))
                {
                    _sufixField.gameObject.GetComponent<TextTranslator>().SetImmediate(_sufix);
                }

                _inputLocker.SetActive(false);
                _inputField.ManualSelect();
                break;
            case AnswerMethod.SelectOptionAnswer:
                SelectorState(true);
                // Select-only statements get the product written into the locked input, so only
                // the option choice is graded.
                _inputFieldText.text = _result.ToString();
                _inputLocker.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the widget sticker text based on the generated values
    /// </summary>
    private void SetStickerText()
    {
        _helpObjectTextTranslator.SetImmediate(_statements[CurrentStatement]._helpDataId,
            new string[] { _numberA.ToString(), _numberB.ToString() });
    }

    /// <summary>
    /// Show the final repuyesta into the sticker
    /// </summary>
    private void SetStickerText(string firstRandomNumber, string secondRandomNumber, string product, string container, string wQuestion)
    {
        _helpObjectTextTranslator.SetImmediate(_statements[CurrentStatement]._helpDataId,
            new string[] { firstRandomNumber, container, secondRandomNumber ,product , container , wQuestion, product});
    }
    private string GetStringFromId(string id)
    {
        // Uses 2 as the lookup mode argument, unlike the selector's own lookup which passes 0.
        return TextTranslator.GetCurrentLanguageValue(id, 2, out var _);
    }
    /// <summary>
    /// Generate a and b valurs for the statement target property
    /// </summary>
    private void GenerateRandomParameters()
    {
        //Set proper values
        _numberA = Random.Range(_statements[CurrentStatement]._n._min, _statements[CurrentStatement]._n._max);
        _numberB = Random.Range(_statements[CurrentStatement]._x._min, _statements[CurrentStatement]._x._max);
        _result = _numberA * _numberB;
    }

    private void SelectorState(params bool[] state)
    {
        // Only the first value is read; at least one must be passed.
        _selectorButton.SetActive(state[0]);
        _selectorPanel.enabled = state[0];
        _closeSelectorPanel.enabled = state[0];
    }

    protected override void HelpAction(bool calledByHelper = true)
    {
        base.HelpAction(calledByHelper);
        //Check the user inputs as a fix
        bool checkInput = IsInputOk();
        bool checkSelector = IsSelectedOptionOk();

        //Help activates only while on step 1
        if (CurrentStep == 1)
        {
            _helpObject.SetActive(true);
            _questionField.Play();
        }
        else
        {
            //if the current statements is a combined one, open up the help box
            //little line to start up help
            _widgetButton.onClick.Invoke();
        }
    }

    /// <summary>
    /// Sets the text placed inside the box with the tutorial text
    /// </summary>
    /// <param name="_statement"></param>
    /// <param name="_values"></param>
    private void SetStatementtoQuestionField(string _statement, int[] _values = null)
    {
        // Without values the statement id is translated as is; each value is turned into a
        // translation id first otherwise.
        if (_values == null || _values.Length == 0)
        {
            _questionField.TargetTextTranslator.SetImmediate(_statement);
        }
        else
        {
            var values = new string[_values.Length];
            for (var i = 0; i < _values.Length; i++)
            {
                values[i] = TextTranslator.ValueToId(_values[i]);
            }

            _questionField.TargetTextTranslator.SetImmediate(_statement, values);
        }
        //Cap the translated text
        _questionField.TargetTextTranslator.AttachedText.text =
            UtilFunctions.FirstCharUpperCase(_questionField.TargetTextTranslator.AttachedText.text);
    }

    /// <summary>
    /// Updates the submit button
    /// </summary>
    private void ChecIfSubmitButtonHasToBeInteractable()
    {
        // The submit button is shown only with text in the input and a selected option; index -1
        // means nothing chosen.
        SubmitButton.gameObject.SetActive(!(string.IsNullOrEmpty(_inputField.Text) || _selector.SelectedOption._index == -1));
    }

    #region OnDestroyMethods

    private void OnDestroy()
    {
        // Unsubscribes the static event so a destroyed applet is not called when the zone closes.
        ManipulativeZoneController.CloseStarted -= WidgetComponent_OnClose;
    }

    #endregion
    
    
    
    /// <summary>
    /// One exercise definition; _question uses '~' for the first number and '¬' for the second.
    /// </summary>
    [System.Serializable]
    private struct Statement
    {
        #region Variables

        public bool _randomComposition;

        public string _question;
        public AnswerMethod _answerMethod;
        public string[] _answers;
        public int _correctAnswerIndex;

        [Header("~")]
        public NumberRangeType _n;

        [Header("¬")]
        public NumberRangeType _x;
        
        public string _sufixValue;
        public GameObject _imageComposition;
        public string _helpDataId;

        #endregion
    }
}
