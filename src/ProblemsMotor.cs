/*
 * Runs a series of word problems in which the learner types a number, picks an option from a
 * selector, or both, as each statement's AnswerMethod says. Start subscribes to selector, input
 * and audio events, creates help overlays under the numeric line and base-ten widgets, then loads
 * the first statement. LoadStatement fills the question, image, post-it help and selector options
 * from `_statements[CurrentStatement]`. A submission starts ManageResult, which locks the UI,
 * colours the fields, reveals the right answer after a wrong step-2 attempt and then hands control
 * to the base Applet. HelpAction opens the post-it help and its audio, and ResultAnimation, which
 * acts only on step 2, prefills a widget help.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Core.Contents;
using System.Collections;
using Core.TranslationModule.Components;
using Utils;
using MyBox;
using System;
using Core.ManipulativeZone;
using Contents.Widgets.Base10;
using Contents.Widgets.NumericLine;

public class ProblemsMotor : Applet
{
    #region Variables

    #region Statement structs

    /// <summary>
    /// One problem as set in the inspector. An `_answers` entry may hold "text#suffix". When
    /// `_sufixValue` is empty, the part after '#' becomes the suffix shown beside the selector.
    /// `_correctAnswerValue` has its dots stripped before parsing, so "1.250" is checked as 1250.
    /// </summary>
    [Serializable]
    private struct Statement
    {
        public string _question;
        public AnswerMethod _answerMethod;
        public string[] _answers;
        public int _correctAnswerIndex;
        public string _correctAnswerValue;
        public string _sufixValue;
        public GameObject _image;
        public string _helpId;
        public string[] _helpData;
        public string[] _helpQuestion;
        [Header("Widget helps")]
        public NumericLineHelper _numericLineHelp;
        public Base10Helper _base10Help;
    }

    /// <summary>
    /// Values for the numeric line help. When `_active` is set, LoadStatement clears the line, and
    /// on step 2 ResultAnimation passes `_a`, `_b`, `_c` and `_sum` to NumericLineHelp.
    /// </summary>
    [Serializable]
    private struct NumericLineHelper
    {
        public bool _active;
        public bool _sum;
        public int _a;
        public int _b;
        public int _c;
    }

    /// <summary>
    /// Values for the base-ten help. When `_active` is set, ResultAnimation passes the three texts,
    /// `_combination`, `_a` and `_b` to Base10Help.
    /// </summary>
    [Serializable]
    private struct Base10Helper
    {
        public bool _active;
        public bool _combination;
        public int _a;
        public int _b;
        public int _c;
        public string _aText;
        public string _bText;
        public string _cText;
    }

    /// <summary>
    /// NormalAnswer needs both the typed number and the chosen option to be right. InputAnswer
    /// hides the selector and fixes it on the correct index. SelectOptionAnswer prefills the input
    /// with the correct value and disables it, so the option alone decides the result.
    /// </summary>
    public enum AnswerMethod
    {
        NormalAnswer, InputAnswer, SelectOptionAnswer
    }
    #endregion

    /// <summary>
    /// Cleared while ManageResult runs, so OnSubmitButtonClick ignores clicks until the result
    /// sequence ends.
    /// </summary>
    private bool _isReady = true;

    [Header(" - Problems selector variables - ")]
    [SerializeField] private TextMeshProUGUI _selectorMainText = default;
    [SerializeField] private GameObject _imageField = default;
    [SerializeField] private Image _imageSelector = default;
    [SerializeField] private SoundTranslator _questionField = default;
    [SerializeField] private OptionsSelector _selector = default;
    [SerializeField] private Button _selectorPanel = default;
    [SerializeField] private GameObject _selectorButton = default;
    [SerializeField] private TextMeshProUGUI _selectorText = default;
    [SerializeField] private Image _closeSelectorPanel = default;
    [SerializeField] private TextMeshProUGUI _inputField = default;
    [SerializeField] private Image _inputFieldImage = default;
    [SerializeField] private TextMeshProUGUI _sufixField = default;
    [SerializeField] private Image _sufixFieldImage = default;
    [SerializeField] private GameObject _sufixBox = default;
    [SerializeField] private GameObject _helpObject = default;
    /// <summary>
    /// Indexed as 0 for a right field, 1 for a wrong field and 2 for the neutral state, so it needs
    /// at least three entries.
    /// </summary>
    [SerializeField] private Color[] _buttonColors = default;

    [Header(" - Widget help variables - ")]
    [SerializeField] private Button _widgetButton = default;
    [SerializeField] private GameObject _numericLineHelpContainer = default;
    [SerializeField] private GameObject _base10HelpContainer = default;

    [Header(" - Others - ")]
    [SerializeField] private TextMeshProUGUI _questionText = default;
    [SerializeField] private GameObject _helpAudioButton = default;
    [SerializeField] private TextMeshProUGUI _postItHelpText = default;
    [SerializeField] private SoundTranslator _soundTranslator = default;
    [SerializeField] private QuavezoInputField _inputFieldQuavezo = default;
    /// <summary>
    /// The help audio button, and the help audio that plays on step 1, are enabled only while
    /// CurrentPack is at or below this value.
    /// </summary>
    [SerializeField] private int _lastSecondPack = default; //Last enabled problem pack.

    [Header(" - Statements (Problems) - ")]
    [SerializeField] private Statement[] _statements = default;

    /// <summary>
    /// Rebuilt by LoadStatement only when the statement has no fixed suffix, with one slot per
    /// answer. The option-selected handler reads it by option index. A slot stays null when its
    /// answer has no '#'.
    /// </summary>
    private string[] _sufixes = default;
    /// <summary>
    /// Reference to text in the selector, which is the actual one in the quavezo input field
    /// </summary>
    private TextMeshProUGUI _textMesh = default;
    /// <summary>
    /// Flag used to disable other audios when the post it audio is playing
    /// </summary>
    private bool _postPlaying = default;
    /// <summary>
    /// Clip array with the remaining help audio clips
    /// </summary>
    private string[] _helpAudiosToPlay = default;
    /// <summary>
    /// Used with helpAudio button
    /// </summary>
    private bool _audioClipsUpdated = default;
    /// <summary>
    /// Used with helpAudio button
    /// </summary>
    private bool _helpAudioIsReady = true;
    /// <summary>
    /// Button used to launch widgetNumericLine
    /// </summary>
    private Button _base10Button = default;

    /// <summary>
    /// Fetched once in Start from the manipulative zone. The help containers are instantiated as
    /// children of these widgets.
    /// </summary>
    private NumericLineController _numericLine = default;
    private NumericLineHelp _numericLineHelp = default;
    private Base10Gadget _base10 = default;
    private Base10Help _base10Help = default;

    public bool IsReady => _isReady;
    #endregion


    #region Flow
    /// <summary>
    /// The event handlers are subscribed before LoadStatement runs, so the first statement already
    /// reacts to input and selection. The clips-updated handler sets the flag that HelpAudios waits
    /// on.
    /// </summary>
    private void Start()
    {
        // Events
        _soundTranslator.OnClipsAreUpdated += () => _audioClipsUpdated = true;
        // When no fixed suffix exists, the selected option's suffix and the text before its '#'
        // are pushed into the suffix and selector fields. For example, "12#apples" shows "12" with
        // the suffix "apples".
        _selector.OnOptionIsSelected += (OptionsSelector.Option option) =>
        {
            if (string.IsNullOrEmpty(_statements[CurrentStatement]._sufixValue))
            {
                _sufixField.gameObject.GetComponent<TextTranslator>().
                   SetImmediate(_sufixes[option._index], null);

                _selectorMainText.gameObject.GetComponent<TextTranslator>()
                    .SetImmediate(_statements[CurrentStatement]._answers[option._index].Split('#')[0],null);
            }
            ChecIfSubmitButtonHasToBeInteractable();
        };
        // Any edit to the typed answer re-evaluates whether the submit button is shown.
        _inputFieldQuavezo.OnValueIsModifiedEvent.AddListener(t =>
        {

            ChecIfSubmitButtonHasToBeInteractable();
        });

        base.OnInit();


        // NumericLine parent components instantiate and init
        InstantiateNumericLineAndHelpComponents();

        // Base10 parent components instantiate and init
        InstantiateBase10AndHelpComponents();

        // Load the first question
        LoadStatement();
    }

    /// <summary>
    /// Replaces the serialized prefab reference with an instance parented under the Base10 widget
    /// and links the help to that widget. From here on, `_base10HelpContainer` refers to the
    /// instance that LoadStatement and ResultAnimation toggle.
    /// </summary>
    private void InstantiateBase10AndHelpComponents()
    {
        _base10 = ManipulativeZoneController.GetWidget<Base10Gadget>(ManipulativeZoneController.WidgetTypes.Base10);

        _base10HelpContainer = Instantiate(_base10HelpContainer, _base10.transform);
        _base10Help = _base10HelpContainer.GetComponent<Base10Help>();
        _base10Help.Base10 = _base10;
    }

    /// <summary>
    /// Works like the Base10 setup. It also sets the static flag that turns off decimal number
    /// nodes on the numeric line.
    /// </summary>
    private void InstantiateNumericLineAndHelpComponents()
    {
        _numericLine = ManipulativeZoneController.GetWidget<NumericLineController>(ManipulativeZoneController.WidgetTypes.NumericLine);
        NumericLineController.NumberNodesActiveDecimals = false;
        _numericLineHelpContainer = Instantiate(_numericLineHelpContainer, _numericLine.gameObject.transform);
        _numericLineHelp = _numericLineHelpContainer.GetComponent<NumericLineHelp>();
    }

    private bool IsResultOk(bool input, bool optionSelected) => input && optionSelected;

    private bool IsInputOk()
    {
        // If parsing fails, trueResult stays 0. The learner's text goes through
        // `UtilFunctions.StringToInt` and must equal the dot-stripped value; for example, "1.000"
        // expects 1000.
        int.TryParse(_statements[CurrentStatement]._correctAnswerValue.Replace(".", string.Empty), out int trueResult);
        var userInput = UtilFunctions.StringToInt(_inputField.text);
        return trueResult == userInput;
    }

    /// <summary>
    /// An index of -1 means no option is chosen, and that never matches a configured correct index
    /// that is 0 or greater.
    /// </summary>
    private bool IsSelectedOptionOk() => _statements[CurrentStatement]._correctAnswerIndex == _selector.SelectedOption._index;

    /// <summary>
    /// Ignores the submission while a result is in progress or the input is empty.
    /// SelectOptionAnswer passes the empty check because LoadStatement prefills the input.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        if (!_isReady || (string.IsNullOrEmpty(_inputField.text)))
        {
            return;
        }

        // UI Manage
        bool resultInput = false;
        bool resultOptionSelector = false;
        switch (_statements[CurrentStatement]._answerMethod)
        {
            case AnswerMethod.NormalAnswer:
                resultInput = IsInputOk();
                resultOptionSelector = IsSelectedOptionOk();
                LastResult = IsResultOk(resultInput, resultOptionSelector);
                break;
            case AnswerMethod.InputAnswer:
                LastResult = IsInputOk();
                break;
            case AnswerMethod.SelectOptionAnswer:
                resultInput = true;
                resultOptionSelector = IsSelectedOptionOk();
                LastResult = resultOptionSelector;
                break;
        }

        // ManageResult recomputes LastResult as input AND option for every method. Prefilling the
        // input for SelectOptionAnswer and forcing the correct index for InputAnswer keep the
        // unchecked half true.
        StartCoroutine(ManageResult());
    }



    /// <summary>
    /// Replays the question audio unless the question or the post-it help audio is already playing.
    /// </summary>
    protected override void OnSoundButtonClick()
    {
        base.OnSoundButtonClick();
        
        if (_questionField.IsPlaying || _postPlaying)
        {
            return;
        }

        _questionField.Play();
    }

    /// <summary>
    /// Entry point for the help audio button, with the same guard as the question sound, so the two
    /// audios never overlap.
    /// </summary>
    public void PlayHelpManualVoice()
    {
        if (_postPlaying || _questionField.IsPlaying)
        {
            return;
        }

        StartCoroutine(HelpAudios());
    }

    /// <summary>
    /// Sets `_postPlaying` so the other audio stays blocked. For each help id, it loads the text,
    /// waits until OnClipsAreUpdated flips `_audioClipsUpdated`, resets the flag, plays, and waits
    /// the clip duration plus one second. Three two-second clips take at least nine seconds. If the
    /// translator is already playing, the loop is skipped but the flag is still cleared.
    /// </summary>
    private IEnumerator HelpAudios()
    {
        _postPlaying = true;
        if (!_soundTranslator.IsPlaying)
        {
            for (int i = 0; i < _helpAudiosToPlay.Length; i++)
            {
                _soundTranslator.TargetTextTranslator.SetImmediate(_helpAudiosToPlay[i], null);
                yield return new WaitUntil(() => _audioClipsUpdated);
                _audioClipsUpdated = false;
                _soundTranslator.Play();
                yield return new WaitForSeconds(_soundTranslator.ClipsDuration + 1);
            }
        }
        _postPlaying = false;
    }

    // - Statement Manipulation - //
    protected override void LoadStatement()
    {
        // Resets the selector and buttons, then sets up the suffix box, question text, image and
        // post-it help. It builds the selector options, prepares the widgets, hides both help
        // containers and applies the per-method answer setup.
        base.LoadStatement();

        _selector.ResetSelector();
        ChecIfSubmitButtonHasToBeInteractable();
        CheckHelpAudioButtonEnabled();
        // Only the first answer is checked for '#', so the suffix box is hidden only when there is
        // no fixed suffix and that first answer has none.
        if (string.IsNullOrEmpty(_statements[CurrentStatement]._sufixValue) && !_statements[CurrentStatement]._answers[0].Contains("#"))
        {
            _sufixBox.SetActive(false);
        }
        else
        {
            _sufixBox.SetActive(true);
        }

        if (_helpObject.activeSelf)
        {
            _helpObject.SetActive(false);
        }

        _questionField.TargetTextTranslator.SetImmediate(_statements[CurrentStatement]._question,null);

        // Capitalises the first character of whatever `_questionText` currently shows.
        _questionText.text = _questionText.text.FirstCharUpperCase();

        _inputField.text = "";
        _sufixField.text = _statements[CurrentStatement]._sufixValue;

        if (_statements[CurrentStatement]._image != null)
        {
            // Unity defers Destroy to the end of the frame, so child indices stay valid while this
            // loop walks them.
            for (int i = 0; i < _imageField.transform.childCount; i++)
            {
                Destroy(_imageField.transform.GetChild(i).gameObject);
            }

            // The new image keeps the prefab's own local position under the image field.
            GameObject image = Instantiate(_statements[CurrentStatement]._image, _imageField.transform.localPosition, Quaternion.identity, _imageField.transform);
            image.transform.localPosition = _statements[CurrentStatement]._image.transform.localPosition;
            _imageField.gameObject.SetActive(true);
        }
        else
        {
            _imageField.gameObject.SetActive(false);
        }

        SetPostItInfo();

        string correctTextInSelector = default;
        string correctText = default;
        string[] options = default;
        // With no fixed suffix, each answer is split on '#'. For example, answers {"5#cm","7#m"}
        // give options "5<sep>cm" and "7<sep>m" and `_sufixes` {"cm","m"}. With correct index 1,
        // correctText is "7" and correctTextInSelector is "m".
        if (string.IsNullOrEmpty(_statements[CurrentStatement]._sufixValue))
        {
            string[] sufixText = new string[_statements[CurrentStatement]._answers.Length];
            string[] answerText = new string[_statements[CurrentStatement]._answers.Length];
            _sufixes = new string[_statements[CurrentStatement]._answers.Length];

            for (int i = 0; i < sufixText.Length; i++)
            {
                // Get the final string for the selector
                answerText = _statements[CurrentStatement]._answers[i].Split('#');
                if (answerText.Length > 1)
                {
                    sufixText[i] = $"{answerText[0]}{_selector.SelectorCodeSeparator}{answerText[1]}";
                    _sufixes[i] = answerText[1];
                }
                else
                {
                    sufixText[i] = $"{answerText[0]}";
                }

                // Get the code of the correct answer to compare during the result check
                if (i == _statements[CurrentStatement]._correctAnswerIndex)
                {
                    correctText = answerText[0];
                }
            }

            options = sufixText;
            // If the correct answer has no '#', this value is null.
            correctTextInSelector = _sufixes[_statements[CurrentStatement]._correctAnswerIndex];
        }
        else
        {
            // A fixed suffix is used for every option, and the answers go to the selector
            // unchanged.
            correctTextInSelector = _statements[CurrentStatement]._sufixValue;
            options = _statements[CurrentStatement]._answers;
            correctText = _statements[CurrentStatement]._answers[_statements[CurrentStatement]._correctAnswerIndex];
        }
        _selector.Options = options;

        // Helps prepare
        if (_statements[CurrentStatement]._numericLineHelp._active)
        {
            // The static hand-animation flag is written only when the help is active, so other
            // statements leave the earlier value in place.
            NumericLineController.DisabledHandAnimation = _statements[CurrentStatement]._numericLineHelp._active;
            _numericLine.ClearLines();
        }
        if (_statements[CurrentStatement]._base10Help._active)
        {
            _base10.DestroyAllRegletsImmediate();
            _base10.DeselectAll();
        }

        // Both help containers start hidden for each statement. ResultAnimation and HelpAction
        // show them again.
        _base10HelpContainer.SetActive(false);
        _numericLineHelpContainer.SetActive(false);

        // Scroll & Divide Manage
        CheckAnswerOptions(correctTextInSelector, correctText);

        // UI Colors
        _inputFieldImage.color = _imageSelector.color = _sufixFieldImage.color = _buttonColors[2];
    }

    /// <summary>
    /// Builds the post-it: the bold S1056 heading, one "- " line per translated help id, the bold
    /// S1057 heading, and the first help question. The same ids, in order, fill
    /// `_helpAudiosToPlay`, whose length is the help-data count plus one. For example, {"A","B"}
    /// plus q0 gives {"A","B",q0}. `_helpQuestion` must hold at least one entry.
    /// </summary>
    private void SetPostItInfo()
    {
        string[] helpText = new string[_statements[CurrentStatement]._helpData.Length + 1];
        int auxIndex = 0;
        _postItHelpText.text = "";
        _postItHelpText.text += "<b>" + GetStringFromId("S1056") + "</b>\n";

        int i;
        for (i = 0; i < _statements[CurrentStatement]._helpData.Length; i++)
        {
            _postItHelpText.text += "- " + GetStringFromId(_statements[CurrentStatement]._helpData[i]).FirstCharUpperCase() + "\n";
            helpText[auxIndex] = _statements[CurrentStatement]._helpData[i];
            auxIndex++;
        }

        _postItHelpText.text += "\n<b>" + GetStringFromId("S1057") + "</b>\n- " + GetStringFromId(_statements[CurrentStatement]._helpQuestion[0]).FirstCharUpperCase();
        helpText[auxIndex] = _statements[CurrentStatement]._helpQuestion[0];
        _helpAudiosToPlay = helpText;
    }

    private string GetStringFromId(string _id)
    {
        // The success flag is discarded. The returned string is used as it is.
        return TextTranslator.GetCurrentLanguageValue(_id, 0, out bool success);
    }

    /// <summary>
    /// Checks the enabled answer option depending on the method and builds the answer options
    /// </summary>
    /// <param name="_sufix"></param>
    private void CheckAnswerOptions(string _sufix, string _correctText)
    {
        // NormalAnswer enables both inputs. InputAnswer hides the selector and sets SelectedOption
        // to the correct index, so the submit check and IsSelectedOptionOk both pass; it also
        // shows the correct text and suffix and focuses the input. SelectOptionAnswer fills the
        // input with the correct value and disables it.
        switch (_statements[CurrentStatement]._answerMethod)
        {
            case AnswerMethod.NormalAnswer:
                {
                    SelectorState(true);
                    _inputFieldQuavezo.enabled = true;
                }
                break;
            case AnswerMethod.InputAnswer:
                {
                    SelectorState(false);
                    _selector.SelectedOption = new OptionsSelector.Option("", _statements[CurrentStatement]._correctAnswerIndex);
                    _selectorText.gameObject.GetComponent<TextTranslator>().SetImmediate(_correctText,null);
                    if (!string.IsNullOrEmpty(_sufix))
                    {
                        _sufixField.gameObject.GetComponent<TextTranslator>().SetImmediate(_sufix,null);
                    }
                    _inputFieldQuavezo.enabled = true;
                    _inputFieldQuavezo.ManualSelect();
                }
                break;
            case AnswerMethod.SelectOptionAnswer:
                {
                    SelectorState(true);
                    _inputField.text = _statements[CurrentStatement]._correctAnswerValue;
                    _inputFieldQuavezo.enabled = false;
                }
                break;
        }
    }

    #endregion

    #region State & UI Manage

    /// <summary>
    /// The selector stays locked for InputAnswer. Otherwise this toggles it and re-checks the
    /// submit button.
    /// </summary>
    public void ToggleOptionsSelector()
    {
        if (_statements[CurrentStatement]._answerMethod != AnswerMethod.InputAnswer)
        {
            if (_selector.IsHidden)
            {
                _selector.Show();
            }
            else
            {
                _selector.Hide();
            }
            ChecIfSubmitButtonHasToBeInteractable();
        }
    }

    private void ChecIfSubmitButtonHasToBeInteractable()
    {
        // The button shows only when some text is typed and an option other than -1 is selected.
        SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(_inputField.text) && _selector.SelectedOption._index != -1);
    }

    /// <summary>
    /// Locks the UI and colours each checked field as right or wrong, then waits one second. After
    /// a wrong step-2 attempt, it shows the correct answer for 2.5 seconds. It then runs the base
    /// submit flow and waits another 2.5 seconds. Finally it clears only a wrong input, resets the
    /// colours, unlocks, and refocuses the input for InputAnswer.
    /// </summary>
    private IEnumerator ManageResult()
    {
        _isReady = false;

        LockUI();

        bool resultInput = IsInputOk();
        bool resultOptionSelector = IsSelectedOptionOk();
        LastResult = IsResultOk(resultInput, resultOptionSelector);

        // Set status colors
        switch (_statements[CurrentStatement]._answerMethod)
        {
            case AnswerMethod.NormalAnswer:
                {
                    _inputFieldImage.color = resultInput ? _buttonColors[0] : _buttonColors[1];
                    _imageSelector.color = _sufixFieldImage.color = resultOptionSelector ? _buttonColors[0] : _buttonColors[1];
                }
                break;
            case AnswerMethod.InputAnswer:
                {
                    _inputFieldImage.color = resultInput ? _buttonColors[0] : _buttonColors[1];
                    // For InputAnswer, the result depends only on the typed value.
                    LastResult = IsInputOk();
                }
                break;
            case AnswerMethod.SelectOptionAnswer:
                {
                    _imageSelector.color = _sufixFieldImage.color = resultOptionSelector ? _buttonColors[0] : _buttonColors[1];
                }
                break;
        }

        // Waits for one second for the final animation
        yield return new WaitForSeconds(1);

        //Show the correct result
        switch (_statements[CurrentStatement]._answerMethod)
        {
            case AnswerMethod.NormalAnswer:
                {
                    // After a wrong answer on step 2, the correct value and option are filled in
                    // and shown as right before moving on.
                    if (CurrentStep == 2 && !LastResult)
                    {
                        _inputFieldImage.color = _buttonColors[0];
                        _imageSelector.color = _sufixFieldImage.color = _buttonColors[0];
                        _inputField.text = _statements[CurrentStatement]._correctAnswerValue;
                        _selector.SelectOption(_statements[CurrentStatement]._correctAnswerIndex);
                        yield return new WaitForSeconds(2.5f);
                    }
                }
                break;
            case AnswerMethod.InputAnswer:
                {
                    if (CurrentStep == 2 && !LastResult)
                    {
                        _inputFieldImage.color = _buttonColors[0];
                        _inputField.text = _statements[CurrentStatement]._correctAnswerValue;
                        yield return new WaitForSeconds(2.5f);
                    }
                }
                break;
            case AnswerMethod.SelectOptionAnswer:
                {
                    if (CurrentStep == 2 && !LastResult)
                    {
                        _imageSelector.color = _sufixFieldImage.color = _buttonColors[0];
                        _selector.SelectOption(_statements[CurrentStatement]._correctAnswerIndex);
                        yield return new WaitForSeconds(2.5f);
                    }
                }
                break;
        }
        // Manage UI
        base.OnSubmitButtonClick();

        yield return new WaitForSeconds(2.5f);

        if (!resultInput)
        {
            // A correct typed number survives, so only the wrong part needs re-entering.
            _inputField.text = "";
        }
        _inputFieldImage.color = _imageSelector.color = _sufixFieldImage.color = _buttonColors[2];

        UnLockUI();
        _isReady = true;
        ChecIfSubmitButtonHasToBeInteractable();

        if (_statements[CurrentStatement]._answerMethod == AnswerMethod.InputAnswer)
        {
            _inputFieldQuavezo.ManualSelect();
        }

    }

    /// <summary>
    /// Acts only on step 2. For each active widget help, it presses the widget button and waits one
    /// second. It selects the widget if it is not showing, then feeds the preset numbers and the
    /// post-it text to the help. The Base10 widget is cleared of reglets and its selection before
    /// the values are set.
    /// </summary>
    private IEnumerator ResultAnimation()
    {
        if (CurrentStep == 2)
        {
            if (_statements[CurrentStatement]._numericLineHelp._active)
            {
                var help = _statements[CurrentStatement]._numericLineHelp;

                _widgetButton.onClick.Invoke();

                yield return new WaitForSeconds(1);

                if (!_numericLine.gameObject.activeInHierarchy)
                {
                    ManipulativeZoneController.SelectWidget(ManipulativeZoneController.WidgetTypes.NumericLine);
                }
                _numericLineHelp.SetHelpVariables(help._a, help._b, help._c, help._sum, _postItHelpText.text);
                _numericLine.ClearLines();
            }

            if (_statements[CurrentStatement]._base10Help._active)
            {
                _widgetButton.onClick.Invoke();

                yield return new WaitForSeconds(1);

                _base10HelpContainer.SetActive(true);
               
                if (!_base10.transform.GetChild(3).gameObject.activeInHierarchy)
                {
                    ManipulativeZoneController.SelectWidget(ManipulativeZoneController.WidgetTypes.Base10);
                }

                _base10.DestroyAllRegletsImmediate();
                _base10.DeselectAll();

                _base10Help.SetHelpVariables(_postItHelpText.text, _statements[CurrentStatement]._base10Help._aText,
                    _statements[CurrentStatement]._base10Help._bText,
                    _statements[CurrentStatement]._base10Help._cText,
                    _statements[CurrentStatement]._base10Help._combination,
                    _statements[CurrentStatement]._base10Help._a,
                    _statements[CurrentStatement]._base10Help._b
                );
            }
        }
    }

    /// <summary>
    /// Checks if any help audio button has to be able to interact
    /// </summary>
    private void CheckHelpAudioButtonEnabled()
    {
        // Shown only for packs up to `_lastSecondPack`.
        _helpAudioButton.SetActive((CurrentPack <= _lastSecondPack));
    }

    /// <summary>
    /// Only the first value is read, so callers must pass at least one. It drives the selector
    /// button, panel and close image together.
    /// </summary>
    private void SelectorState(params bool[] state)
    {
        _selectorButton.SetActive(state[0]);
        _selectorPanel.enabled = state[0];
        _closeSelectorPanel.enabled = state[0];
    }
    #endregion

    /// <summary>
    /// Runs the base help and then ResultAnimation, which acts only on step 2. On step 1, each of
    /// the three branches opens the post-it and, for packs up to `_lastSecondPack`, plays the help
    /// audio. On the last step, the Base10 help container shows only if this statement uses it and
    /// the reglets parent is active.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        StartCoroutine(ResultAnimation());
        #region Audios

        if (CurrentStep == 1)
        {
            if (_statements[CurrentStatement]._numericLineHelp._active)
            {
                _helpObject.SetActive(true);

                if (CurrentPack <= _lastSecondPack)
                {
                    StartCoroutine(HelpAudios());
                }
            }
            else if (_statements[CurrentStatement]._base10Help._active)
            {
                _helpObject.SetActive(true);

                if (CurrentPack <= _lastSecondPack)
                {
                    StartCoroutine(HelpAudios());
                }
            }
            else
            {
                _helpObject.SetActive(true);

                if (CurrentPack <= _lastSecondPack)
                {
                    StartCoroutine(HelpAudios());
                }
            }
        }
        if (CurrentStep == MaxSteps)
        {
            _base10HelpContainer.SetActive(_statements[CurrentStatement]._base10Help._active && _base10.RegletsParent.gameObject.activeInHierarchy);
        }
        #endregion
    }
}
