/*
 * Runs a two-part numeric answer activity on top of Applet. Each entry in _statements holds a
 * general image, two prompts with images and two integer answers, and CurrentHyperStep (0 or 1)
 * selects which prompt and answer are in use. Start shuffles the current pack, records the panels'
 * starting positions, then calls LoadHyperStep. LoadHyperStep resets per-step state and starts a
 * coroutine that reveals the question and unlocks input. Submitting compares the typed text with
 * the answer, shows coloured feedback in ShowCorrectAnswer and only then calls the base submit
 * handler.
 */
using Core.Contents;
using Core.TranslationModule.Components;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class A10Controller : Applet
{
    [SerializeField]
    private TextTranslator _enunciatTextBoxPreguntes;
    [SerializeField]
    private Image _imatgeEnunciatEspai;
    [SerializeField]
    private GameObject _preguntesRespostesTextEspai;
    [SerializeField]
    private Image _preguntesRespostesImatgeEspai;
    [SerializeField]
    private QuavezoInputField _inputResult;
    /// <summary>
    /// General statement text, shown at hyper step 0 and again on every HelpAction.
    /// </summary>
    [SerializeField]
    private string _enunciatGeneral;
    [SerializeField]
    private SoundTextTranslator _soundTextTranslator;
    [SerializeField]
    private statement[] _statements;
    [SerializeField]
    private Image _inputBackground;

    /// <summary>
    /// Filled once by SetInitialPosition; LoadHyperStep, the step 1 coroutine branch and HelpAction
    /// move the panels back to these recorded positions.
    /// </summary>
    private Vector3 _posicioImageInicial = Vector3.zero;
    private Vector3 _posicioPreguntesInicial = Vector3.zero;

    /// <summary>
    /// False while a feedback or reveal coroutine runs; OnSubmitButtonClick ignores clicks while it
    /// is false.
    /// </summary>
    private bool _isReady;
    /// <summary>
    /// Counts HelpAction calls since the last LoadHyperStep; only the value 2 changes what help
    /// shows.
    /// </summary>
    private int _comptadorHelps;
    /// <summary>
    /// Kept within 0..2 by ComptadorTextbox, and reset to 0 on load, help and submit.
    /// </summary>
    private int _comptadorTextbox;

    void Start()
    {
        OnInit();
        _isReady = true;
        Cursor.visible = true;

        // The shuffle must come before LoadHyperStep, which reads GetCurrentStatement.
        // SetInitialPosition must also come first: reversed, LoadHyperStep would move the panels
        // to Vector3.zero, and that would then be recorded as the start.
        ReorderStatements();
        SetInitialPosition();
        LoadHyperStep();
    }

    private void SetInitialPosition()
    {
        _posicioImageInicial = _imatgeEnunciatEspai.transform.localPosition;
        _posicioPreguntesInicial = _preguntesRespostesTextEspai.transform.localPosition;
    }

    private void ReorderStatements()
    {
        // Reshuffle treats its upper bound as exclusive, so the entry at index MaxPackStatement
        // keeps its place.
        int index0FirstPack = MinPackStatement;
        int index0LastPack = MaxPackStatement;
        Reshuffle(index0FirstPack, index0LastPack);

        // Narration in this class is started explicitly through _soundTextTranslator.Play rather
        // than by the statement component.
        StatementTextComponent.AutoPlay = false;
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame, so any enabled value set elsewhere lasts only until the next
        // Update; submit is usable only while the input holds text.
        SubmitButton.enabled = _inputResult.AttachedText.text.Length > 0;
    }

    /// <summary>
    /// Fisher–Yates shuffle over [min, max): each slot t swaps with a random slot r from [t, max).
    /// For min 0 and max 3, t=0 picks r from {0,1,2}, t=1 from {1,2}, and t=2 swaps with itself.
    /// Nothing happens when min &gt;= max.
    /// </summary>
    private void Reshuffle(int min, int max)
    {
        for (int t = min; t < max; t++)
        {
            statement tmp = _statements[t];
            int r = UnityEngine.Random.Range(t, max);
            _statements[t] = _statements[r];
            _statements[r] = tmp;
        }
    }

    protected override void OnSoundButtonClick()
    {
        // A click while either narration is playing is ignored, so audio is not restarted or
        // overlapped.
        if (_soundTextTranslator.SoundTranslator.IsPlaying || StatementTextComponent.SoundTranslator.IsPlaying) return;

        _soundTextTranslator.Play();
    }

    protected override void LoadHyperStep()
    {
        base.LoadHyperStep();
        _comptadorTextbox = 0;
        _inputResult.AttachedText.text = "";
        _comptadorHelps = 0;

        _imatgeEnunciatEspai.transform.localPosition = _posicioImageInicial;
        _preguntesRespostesTextEspai.transform.localPosition = _posicioPreguntesInicial;

        _inputResult.enabled = true;

        // Step 0 shows the general text and image, hides the question panel and preloads the first
        // prompt. Step 1 hides the general image and loads the second prompt. Any other value
        // leaves the content unchanged.
        switch (CurrentHyperStep)
        {
            case 0:

                StatementTextComponent.Translator.SetImmediate(_enunciatGeneral);
                _soundTextTranslator.TextTranslator.SetImmediate(_enunciatGeneral);
                _soundTextTranslator.Play();
                _preguntesRespostesTextEspai.SetActive(false);
                _imatgeEnunciatEspai.sprite = GetCurrentStatement().ImatgeGeneral;
                _imatgeEnunciatEspai.gameObject.SetActive(true);
                _enunciatTextBoxPreguntes.SetImmediate(GetCurrentStatement().EnunciatPrimerStatement);
                _preguntesRespostesImatgeEspai.sprite = GetCurrentStatement().ImatgePrimerStatement;
                
                break;
                
            case 1:
               
                _imatgeEnunciatEspai.gameObject.SetActive(false);
                _enunciatTextBoxPreguntes.SetImmediate(GetCurrentStatement().EnunciatSegonStatement);
                _preguntesRespostesImatgeEspai.sprite = GetCurrentStatement().ImatgeSegonStatement;
                break;
        }

        StartCoroutine(DelayedNextStatementSoEnunciats());
    }

    /// <summary>
    /// One cached 5.5 second wait, reused on each run of the coroutine below.
    /// </summary>
    private readonly WaitForSeconds _delayedNextStatementSound = new WaitForSeconds(5.5f);
    IEnumerator DelayedNextStatementSoEnunciats()
    {
        _isReady = false;
        LockUI();
        
        if (CurrentHyperStep == 0)
        {
            if(CurrentStatement != MinPackStatement)
            {
                _imatgeEnunciatEspai.gameObject.SetActive(true);
            }

            // At step 0 the general image stays up for 5.5 seconds before the first prompt is
            // shown, narrated and focused.
            yield return _delayedNextStatementSound;

            _imatgeEnunciatEspai.gameObject.SetActive(false);
            _preguntesRespostesTextEspai.SetActive(true);

            _soundTextTranslator.TextTranslator.SetImmediate(GetCurrentStatement().EnunciatPrimerStatement);
            _soundTextTranslator.Play();
            _inputResult.ManualSelect();
            SubmitButton.enabled = true;
        }
        else if (CurrentHyperStep == 1)
        {
            _imatgeEnunciatEspai.gameObject.SetActive(false);
            _imatgeEnunciatEspai.transform.localPosition = _posicioImageInicial;
            _preguntesRespostesTextEspai.transform.localPosition = _posicioPreguntesInicial;

            _enunciatTextBoxPreguntes.SetImmediate(_statements[CurrentStatement].EnunciatSegonStatement);
            _preguntesRespostesImatgeEspai.sprite = _statements[CurrentStatement].ImatgeSegonStatement;

            // At step 1 the narration text is set but not played; OnSoundButtonClick plays it.
            _soundTextTranslator.TextTranslator.SetImmediate(GetCurrentStatement().EnunciatSegonStatement);

            _inputResult.ManualSelect();
            SubmitButton.enabled = true;
        }
        // Uppercases the prompt's first character, turning "abc" into "Abc". The text must be
        // non-empty here, because indexing [0] on an empty string throws.
        _enunciatTextBoxPreguntes.AttachedText.text = _enunciatTextBoxPreguntes.AttachedText.text[0].ToString().ToUpper() + _enunciatTextBoxPreguntes.AttachedText.text.Remove(0, 1);
        UnLockUI();
        _isReady = true;
    }

    /// <summary>
    /// Shared 2 second wait, used by ShowImageAnimation and twice by ShowCorrectAnswer.
    /// </summary>
    private readonly WaitForSeconds _showDefaultTime = new WaitForSeconds(2);
    IEnumerator ShowImageAnimation()
    {
        LockUI();
        _isReady = false;

        // Put Image in initial position
        _imatgeEnunciatEspai.transform.localPosition = _posicioImageInicial;

        yield return _showDefaultTime; // Espera show Image

        SubmitButton.enabled = true;
        _soundTextTranslator.Play();
        _preguntesRespostesTextEspai.SetActive(true);
        _imatgeEnunciatEspai.gameObject.SetActive(false);
        _inputResult.ManualSelect();
        _isReady = true;
        UnLockUI();
    }

    /// <summary>
    /// Each call clears the input and shows the general image and text again. When the call count
    /// reaches exactly 2, image and questions are shown together at once, the image at y 250 and
    /// the questions at y -200. Every other count (1, 3, 4…) hides the questions and replays the 2
    /// second image reveal.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        _comptadorHelps++;
        _imatgeEnunciatEspai.sprite = _statements[CurrentStatement].ImatgeGeneral;
        _imatgeEnunciatEspai.gameObject.SetActive(true);
        StatementTextComponent.Translator.SetImmediate(_enunciatGeneral);
        _inputResult.AttachedText.text = "";
        _comptadorTextbox = 0;
        SubmitButton.enabled = false;

        if (_comptadorHelps == 2)
        {
            _imatgeEnunciatEspai.transform.localPosition = new Vector3(0, 250, 0);
            _preguntesRespostesTextEspai.transform.localPosition = new Vector3(0, -200, 0);
            _preguntesRespostesTextEspai.gameObject.SetActive(true);
            SubmitButton.enabled = true;
            _inputResult.ManualSelect();
        }
        else
        {
            _preguntesRespostesTextEspai.SetActive(false);
            _imatgeEnunciatEspai.transform.localPosition = _posicioImageInicial;
            _preguntesRespostesTextEspai.transform.localPosition = _posicioPreguntesInicial;
            StartCoroutine(ShowImageAnimation());
        }
    }

    /// <summary>
    /// Colours the input green or red for 2 seconds. On a wrong answer when CurrentStep equals
    /// MaxSteps, it also shows the expected number in green for 2 more seconds. Only after this
    /// does it call the base submit handler, so that handler runs after the feedback ends.
    /// </summary>
    IEnumerator ShowCorrectAnswer()
    {
        LockUI();
        _isReady = false;

        _inputBackground.color = LastResult ? Color.green : Color.red;
        yield return _showDefaultTime;

        if (!LastResult && CurrentStep == MaxSteps)
        {
            _inputBackground.color = Color.green;
            _inputResult.AttachedText.text = ((CurrentHyperStep == 0) ? _statements[CurrentStatement].NumeroPrimerStatement : _statements[CurrentStatement].NumeroSegonStatement).ToString();
            yield return _showDefaultTime;
        }
        _inputBackground.color = Color.white;
        UnLockUI();
        _isReady = true;

        base.OnSubmitButtonClick();
    }

    public override void OnSubmitButtonClick()
    {
        // Rejects a submit while a coroutine runs, after completion, or with empty input.
        if (!_isReady || CurrentState == State.completed || _inputResult.AttachedText.text == string.Empty) return;
        _comptadorTextbox = 0;

        
        // Must be set before the coroutine starts, since ShowCorrectAnswer reads LastResult.
        LastResult = IsInputOk();

        StartCoroutine(ShowCorrectAnswer());
    }

    private bool IsInputOk()
    {
        // Compares exact text with int.ToString(). For the answer 12, the input "12" passes, while
        // "012" and " 12" fail.
        return CurrentHyperStep == 0 ? _inputResult.AttachedText.text == _statements[CurrentStatement].NumeroPrimerStatement.ToString() : _inputResult.AttachedText.text == _statements[CurrentStatement].NumeroSegonStatement.ToString();
    }

    /// <summary>
    /// Increments stop at 2 and decrements at 0; submit is enabled on any increment and disabled
    /// when the count drops back to 0. For example, true, true, true leaves 2, then false, false
    /// reaches 0 and disables submit.
    /// </summary>
    public void ComptadorTextbox(bool escriu)
    {
        if (escriu && _comptadorTextbox < 2)
        {
            _comptadorTextbox++;
            SubmitButton.enabled = true;
        }
        else if (!escriu && _comptadorTextbox > 0)
        {
            _comptadorTextbox--;
            if (_comptadorTextbox == 0) SubmitButton.enabled = false;
        }
    }

    /// <summary>
    /// Value type, so Reshuffle swaps whole copies of each entry.
    /// </summary>
    [System.Serializable]
    private struct statement
    {
        [SerializeField]
        private Sprite _imatgeGeneral;
        [SerializeField]
        private string _enunciatPrimerStatement;
        [SerializeField]
        private string _enunciatSegonStatement;
        [SerializeField]
        private Sprite _imatgePrimerStatement;
        [SerializeField]
        private Sprite _imatgeSegonStatement;
        [SerializeField]
        private int _numeroPrimerStatement;
        [SerializeField]
        private int _numeroSegonStatement;


        public string EnunciatPrimerStatement => _enunciatPrimerStatement;
        public string EnunciatSegonStatement => _enunciatSegonStatement;
        public Sprite ImatgePrimerStatement => _imatgePrimerStatement;
        public Sprite ImatgeSegonStatement => _imatgeSegonStatement;
        public int NumeroPrimerStatement => _numeroPrimerStatement;
        public int NumeroSegonStatement => _numeroSegonStatement;
        public Sprite ImatgeGeneral => _imatgeGeneral;

    }

    /// <summary>
    /// CurrentStatement must be a valid index into _statements.
    /// </summary>
    private statement GetCurrentStatement()
    {
        return _statements[CurrentStatement];
    }
}
