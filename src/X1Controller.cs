/*
 * Runs a timed recall exercise: after an explanation and a 3-2-1 countdown, a statement is shown
 * for a set time and then swapped for a question that the learner answers through SubmitResult.
 * CounterManager holds the UI lock during each countdown and clears `_isReady` and `_counterReady`
 * until the question appears. LoadStatement starts that counter for every statement after the
 * first: 30 seconds when the entry's question number is 0, otherwise 4. The first statement waits
 * for StartCountdown. HelpAction lets the learner view the statement again once per statement.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Core.Contents;
using TMPro;


public class X1Controller : Applet
{
    #region Structs

    /// <summary>
    /// Each entry names a statement object, the question block to use, and the index of its
    /// question inside that block's `_questions`.
    /// </summary>
    [Serializable]
    private struct Statements
    {
        public GameObject _statement;
        public QuestionBlock _questionBlock;
        public int _numQuestion;
    }

    [Serializable]
    private struct Questions
    {
        public GameObject _questionsContainer;
        public GameObject[] _questions;

        public void HideQuestions()
        {
            _questionsContainer.SetActive(false);

            foreach (GameObject question in _questions)
            {
                question.SetActive(false);
            }
        }
    }
    #endregion

    #region Variables

    /// <summary>
    /// Seconds of viewing before a block's first question, and before later questions or a help
    /// replay.
    /// </summary>
    private const int TIME_START_QUESTIONS = 30;
    private const int TIME_BETWEEN_QUESTIONS = 4;
    /// <summary>
    /// The tick interval in seconds, and also the amount subtracted from the remaining time per
    /// tick.
    /// </summary>
    private const float COUNTER_FILL_AMOUNT = 0.1f;

    [SerializeField] private Questions[] _questionBlocks = default;
    [SerializeField] private Statements[] _statements = default;
    [SerializeField] private GameObject _explanation = default;
    [SerializeField] private TextMeshProUGUI _explanationText = default;
    [SerializeField] private GameObject _counterStart = default;
    [SerializeField] private TextMeshProUGUI _counterTextStart = default;
    [SerializeField] private GameObject _counterStatement = default;
    [SerializeField] private TextMeshProUGUI _counterTextStatement = default;
    [SerializeField] private GameObject _lupa = default;
    [SerializeField] private Image _counterFilled = default;
    private bool _counterReady = default;
    private bool _isReady = default;
    private bool _helpUsed = default;
    private IEnumerator _counterCoroutine;

    public enum QuestionBlock
    {
        FirstBlock, SecondBlock
    }
    #endregion


    #region Getters
    public int CurrentQuestionNumber => _statements[CurrentStatement]._numQuestion;
    public GameObject CurrentStatementContainer => _statements[CurrentStatement]._statement;
    public GameObject CurrentQuestionsContainer => _questionBlocks[(int)CurrentQuestionBlock]._questionsContainer;
    public GameObject CurrentQuestion => _questionBlocks[(int)CurrentQuestionBlock]._questions[CurrentQuestionNumber];
    public QuestionBlock CurrentQuestionBlock => _statements[CurrentStatement]._questionBlock;
    #endregion


    #region Flow
    /// <summary>
    /// `_isReady` starts false, so submissions are ignored until the first counter ends. The help
    /// stays hidden until CounterManager enables it.
    /// </summary>
    private void Start()
    {
        base.OnInit();
        _counterReady = true;
        _counterCoroutine = null;
        _helpUsed = false;
        _counterStatement.SetActive(false);
        _explanation.SetActive(true);
        _isReady = false;
        LoadStatement();
        HelpComponent.gameObject.SetActive(false);
    }

    protected override void LoadStatement()
    {
        HideAllQuestions();

        // The first statement is not shown here. ManageCountdownStart shows it after the
        // countdown.
        if (!IsFirstStatement)
        {
            if (CurrentQuestionNumber != 0)
            {
                StartCoroutine(CounterManager(TIME_BETWEEN_QUESTIONS));
            }
            else
            {
                StartCoroutine(CounterManager(TIME_START_QUESTIONS));
            }
            CurrentStatementContainer.SetActive(true);
        }
        _helpUsed = false;
        StatementTextComponent.Translator.SetImmediate("S801", null);
        base.LoadStatement();
    }

    private void HideAllQuestions()
    {
        foreach (Questions block in _questionBlocks)
        {
            block.HideQuestions();
        }
    }

    protected override void HelpAction(bool calledByHelper)
    {
        // Allowed once per statement and never after completion. It hides the question and shows
        // the statement again. If a counter is still running, it returns without marking help as
        // used. Otherwise it stops any stored counter and starts a new 4-second one.
        if (!_helpUsed && CurrentState != State.completed)
        {
            base.HelpAction(calledByHelper);
            CurrentQuestion.SetActive(false);
            CurrentStatementContainer.SetActive(true);

            if (!_counterReady)
                return;

            if (_counterCoroutine != null)
            {
                StopCoroutine(_counterCoroutine);
            }

            _counterCoroutine = CounterManager(TIME_BETWEEN_QUESTIONS);
            StartCoroutine(_counterCoroutine);
            _helpUsed = true;
        }       
    }

    public override void OnSubmitButtonClick()
    {
        if (!_isReady || CurrentState == State.completed || UI.IsLocked)
        {
            return;
        }
        base.OnSubmitButtonClick();
    }
    #endregion


    #region Public Methods
    public void StartCountdown()
    {
        StartCoroutine(ManageCountdownStart());
    }

    /// <summary>
    /// The caller supplies the result directly, and the same guards as submit are applied before
    /// LastResult is set.
    /// </summary>
    public void SubmitResult(bool answer)
    {
        if (!_isReady || CurrentState == State.completed || UI.IsLocked)
        {
            return;
        }
        LastResult = answer;
        OnSubmitButtonClick();
    }
    #endregion


    #region Coroutines
    private IEnumerator ManageCountdownStart()
    {
        _explanationText.enabled = false;
        _counterStart.SetActive(true);

        // Shows 3, 2 and 1 for one second each, then "0" for half a second.
        for (int i = 3; i > 0; i--)
        {
            _counterTextStart.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        _counterTextStart.text = "0";
        yield return new WaitForSeconds(0.5f);

        CurrentStatementContainer.SetActive(true);
        _lupa.SetActive(true);
        _explanation.SetActive(false);

        StartCoroutine(CounterManager(TIME_START_QUESTIONS));
    }

    /// <summary>
    /// With 4 seconds, the label first reads 5, since (int)4+1 is 5, then 4 once 3.9 remains. The
    /// fill drops 0.1/4 = 0.025 per tick. Afterwards it swaps the statement for the question,
    /// resets the fill (Image.fillAmount clamps to 1), and releases the lock.
    /// </summary>
    private IEnumerator CounterManager(float seconds)
    {
        LockUI();
        _isReady = false;
        _counterReady = false;

        float time = seconds;
        _counterStatement.SetActive(true);

        while (seconds >= 0)
        {
            _counterTextStatement.text = ((int)seconds + 1).ToString();
            yield return new WaitForSeconds(COUNTER_FILL_AMOUNT);
            seconds -= COUNTER_FILL_AMOUNT;
            _counterFilled.fillAmount -= COUNTER_FILL_AMOUNT / time;
        }

        _lupa.SetActive(false);
        _counterStatement.SetActive(false);
        CurrentStatementContainer.SetActive(false);

        CurrentQuestionsContainer.SetActive(true);
        CurrentQuestion.SetActive(true);

        _counterFilled.fillAmount = 100;
        _counterReady = true;
        _isReady = true;
        HelpComponent.gameObject.SetActive(true);
        _counterCoroutine = null;
        UnLockUI();
    }
    #endregion
}
