/*
 * Drives a two-stage multiplication-table exercise on a numeric grid whose cells stand for the
 * values 1 to 100. In stage 0 the learner marks the first ten multiples of the pack's multiplier,
 * and in stage 1 every multiple up to 100. Grid draw events toggle values in a shared selection
 * list, which CheckResult grades and the result and help coroutines recolour and prune.
 * LoadHyperStep picks the next screen from the current stage, the stage before it and the last
 * result. If stage 1 is already solved on entry, it is submitted at once. A repeating coroutine
 * points a hand at the submit button after idle time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Contents;
using Contents.Widgets.NumericGrid;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI.Others;
using static Definitions.General;

public class A72_1Controller : Applet
{
    /// <summary>
    /// Per-pack settings, indexed by CurrentPack; TutorialNumbers holds 1-based cell values and
    /// needs at least two entries, since entry 1 is the demonstrated wrong pick.
    /// </summary>
    [System.Serializable]
    private struct PackInfo
    {
        [SerializeField] private int _tableMultiplier;
        [SerializeField] private int _helpMaxMultiple;
        [SerializeField] private int[] _tutorialNumbers;

        public int TableMultiplier { get => _tableMultiplier; }
        public int HelpMaxMultiple { get => _helpMaxMultiple; }
        public int[] TutorialNumbers { get => _tutorialNumbers; }
    }

    #region Private Serialized Fields

    /// <summary>
    /// HelpMaxMultiple of 0 turns off the stage-1 help display; any other value must be a multiple
    /// of TableMultiplier for DisplayMultiplesUntil to stop.
    /// </summary>
    [SerializeField] private PackInfo[] _packsInfo;
    [SerializeField] private Transform _tutorialHand;

    #endregion Private Serialized Fields

    #region Private Fields

    private int _currentMultiplier;
    /// <summary>
    /// Holds 1-based cell values, while the grid's cell events and GridCells use 0-based indices,
    /// hence the recurring +1 and -1.
    /// </summary>
    private List<int> _selectedCells = new List<int>();
    private NumericGridLayoutController _numericGridController;

    private Coroutine _lastReminderCoroutine;

    private bool _reminderRunning;
    /// <summary>
    /// Compared with the current stage to detect a return from stage 1 to stage 0.
    /// </summary>
    private int _previousHyperstep;
    /// <summary>
    /// Set when stage 1 is auto-submitted, so the stage-1 result is still shown afterwards.
    /// </summary>
    private bool _secondHyperstepSkipped;

    private readonly Color MARKED_CELLS_COLOR = new Color32(140, 204, 250, 255);
    private readonly Color TUTORIAL_COLOR = new Color32(192, 104, 229, 255);
    private readonly Color ERROR_COLOR = Color.red;
    private readonly Color CORRECT_COLOR = Color.green;

    private System.Collections.IEnumerator[] _hyperStepHelps;

    private const int VALUES_PER_TABLE = 10;
    /// <summary>
    /// Highest value a multiple can take; stage 1 expects floor(100 / multiplier) picks.
    /// </summary>
    private const int MAX_GRID_AMOUNT = 100;
    private const int TUTORIAL_ANIMATION_TIME = 6;
    private const int SUBMIT_REMINDER_TIME = 7;
    private const int CORRECT_INPUT_WAIT_TIME = 2;
    private const int INCORRECT_INPUT_WAIT_TIME = 1;
    private const int CHECK_INPUT_WAIT_TIME = 3;
    private const int SHOW_RESULT_WAIT_TIME = 3;
    private const float CLICK_TIME = .5f;
    private const float HAND_MIN_SIZE = .9f;
    private const int HELP_SELECTED_MULTIPLES = 4;
    private const int REMINDER_POINT_TIMES = 2;

    #endregion Private Fields

    public override void OnSubmitButtonClick()
    {
        // The grade is taken from the selection before coroutines that prune it are stopped.
        LastResult = CheckResult();

        // Ends the tutorial, help and reminder coroutines so none of them keeps changing the grid
        // or the hand after submission.
        StopAllCoroutines();

        _tutorialHand.gameObject.SetActive(false);

        base.OnSubmitButtonClick();
    }

    private void Start()
    {
        OnInit();
        SubmitButton.gameObject.SetActive(false);

        // Must be assigned before ResetCells and LoadHyperStep, which both reach the grid through
        // it.
        _numericGridController = NumericGridLayoutController.Instance;

        ResetCells();
        LoadHyperStep();

        _numericGridController.UseSquareOnClick = true;
        _numericGridController.UpdateCellsCurrentColor(MARKED_CELLS_COLOR);

        UI.OnLockEvent += OnUILocked;
        UI.OnUnlockEvent += OnUIUnlocked;

        // The first and later drawn cells both toggle membership, so drawing over a marked cell
        // unmarks it.
        _numericGridController.OnFirstCellDrawn += ManageCells;
        _numericGridController.OnCellDrawn += ManageCells;
        _numericGridController.OnLastCellDrawn += OnLastCellDrawnSubmit;

        // Each finished stroke restarts the idle countdown for the submit reminder.
        _numericGridController.OnLastCellDrawn += OnLastCellDrawnReminder;

        // Created after LoadHyperStep; HelpAction rebuilds this array before each use.
        _hyperStepHelps = new IEnumerator[] { FirstHyperStepHelp(), SecondHyperStepHelp() };
    }

    protected override void OnDestroy()
    {
        _numericGridController.OnFirstCellDrawn -= ManageCells;
        _numericGridController.OnCellDrawn -= ManageCells;
        _numericGridController.OnLastCellDrawn -= OnLastCellDrawnSubmit;

        _numericGridController.OnLastCellDrawn -= OnLastCellDrawnReminder;

        UI.OnLockEvent -= OnUILocked;
        UI.OnUnlockEvent -= OnUIUnlocked;
    }

    private void OnUILocked() { GridDrawingBlock(true); }

    private void OnUIUnlocked() { GridDrawingBlock(false); }

    private void OnLastCellDrawnSubmit(int a) { SubmitButtonActive(); }

    private void OnLastCellDrawnReminder(int a) { ReminderManager(); }

    protected override void LoadHyperStep()
    {
        base.LoadHyperStep();
        _currentMultiplier = _packsInfo[CurrentPack].TableMultiplier;

        // Stage 0 either follows a failed or skipped stage 1, which first replays that result, or
        // starts a fresh statement.
        if (CurrentHyperStep == 0)
        {
            // Reached when stage 1 was failed or auto-skipped; the result coroutine resets the
            // statement itself, so the early return skips the reset here.
            if (_previousHyperstep == 1)
                if (!LastResult || _secondHyperstepSkipped)
                {
                    _secondHyperstepSkipped = false;
                    StartCoroutine(ShowSecondHyperStepResult());
                    _previousHyperstep = CurrentHyperStep;
                    return;
                }

            ResetStatement();

            SetStatementText("C86", new string[] { TextTranslator.ValueToId(_currentMultiplier) });

            // The tutorial plays only on the first statement.
            if (IsFirstStatement)
                StartCoroutine(TutorialAnimation());
        }
        else if (CurrentHyperStep == 1 && CheckResult())
            SkipSecondHyperStep();
        else if (!LastResult)
            StartCoroutine(ShowFirstHyperStepResult());
        else
        {
            // Locks the first ten multiples' range (values 1 to multiplier*10) so stage 1 only
            // adds cells beyond it.
            BlockCellsUntil(_currentMultiplier * VALUES_PER_TABLE);
            SetStatementText("S667", null);
        }

        _previousHyperstep = CurrentHyperStep;
    }

    protected override void HelpAction(bool calledByHelper)
    {
        // A C# iterator cannot be rerun once finished, so fresh ones are built each time; the
        // index assumes CurrentHyperStep is 0 or 1.
        _hyperStepHelps = new IEnumerator[] { FirstHyperStepHelp(), SecondHyperStepHelp() };
        StartCoroutine(_hyperStepHelps[CurrentHyperStep]);

        base.HelpAction(calledByHelper);
    }

    private void ResetStatement()
    {
        ResetCells();
        SubmitButton.gameObject.SetActive(false);
        _selectedCells.Clear();
    }

    private void ManageCells(int cellValue)
    {
        // cellValue is the 0-based cell index; e.g. index 11 toggles value 12.
        if (_selectedCells.Contains(cellValue + 1))
            _selectedCells.Remove(cellValue + 1);
        else
            _selectedCells.Add(cellValue + 1);
    }

    private bool CheckResult()
    {
        if (CurrentHyperStep == 0)
        {
            int maxValueThreshold = _currentMultiplier * VALUES_PER_TABLE;

            // Find returns 0 when nothing matches, and no selected value is 0, so "== 0" means no
            // selected value is a non-multiple. E.g. multiplier 4, threshold 40: ten picks from
            // 4..40 and no strays pass.
            return (_selectedCells.FindAll((x) => x <= (maxValueThreshold)).Count >= VALUES_PER_TABLE) &&
                    _selectedCells.Find((x) => (x % _currentMultiplier) != 0) == 0;
        }
        else if (CurrentHyperStep == 1)
            return _selectedCells.Find((x) => (x % _currentMultiplier) != 0) == 0 &&
                    _selectedCells.Count == AmountOfMultiples(_currentMultiplier);

        // Any other stage never counts as correct.
        return false;
    }

    private void SubmitButtonActive()
    {
        // Shown only while something is selected.
        SubmitButton.gameObject.SetActive(_selectedCells.Count > 0);
    }

    /// <summary>
    /// Counts multiples of multiplier in 1..100; e.g. 7 gives 14.
    /// </summary>
    private int AmountOfMultiples(int multiplier)
    {
        int amount = 0;

        for (int i = 1; i <= MAX_GRID_AMOUNT; i++)
            if (i % multiplier == 0)
                amount++;

        return amount;
    }

    private void ResetCells()
    {
        for (int i = 0; i < _numericGridController.GridCells.Length; i++)
        {
            _numericGridController.GridCells[i].ChangeState(NumericGridCell.CellState.NoColors);
            _numericGridController.GridCells[i].BlockedCell = false;
        }
    }

    /// <summary>
    /// Stage 1 was already solved during stage 0, so it is submitted immediately and the flag
    /// routes the later stage-0 load into the stage-1 result screen.
    /// </summary>
    private void SkipSecondHyperStep()
    {
        _secondHyperstepSkipped = true;
        _previousHyperstep = CurrentHyperStep;

        OnSubmitButtonClick();
        NextStatement();
    }

    /// <summary>
    /// Rebuilds the selection as multiples of the pack's multiplier up to maxMultiple and locks
    /// those cells. The loop stops only on exact equality, so maxMultiple must be a positive
    /// multiple. E.g. multiplier 3, maxMultiple 30 marks 3, 6, ..., 30 and blocks cells 0 to 29.
    /// </summary>
    private void DisplayMultiplesUntil(int maxMultiple)
    {
        int multiple = 0;

        _selectedCells.Clear();
        ResetCells();

        while (multiple != maxMultiple)
        {
            multiple += _packsInfo[CurrentPack].TableMultiplier;
            _selectedCells.Add(multiple);
            _numericGridController.GridCells[multiple - 1].ChangeState(NumericGridCell.CellState.ForceSquare, null, MARKED_CELLS_COLOR, false);
        }

        BlockCellsUntil(maxMultiple);
    }

    /// <summary>
    /// Blocks the cell indices 0 to maxIndex-1, which are the values 1 to maxIndex.
    /// </summary>
    private void BlockCellsUntil(int maxIndex)
    {
        for (int i = 0; i < maxIndex; i++)
            _numericGridController.GridCells[i].BlockedCell = true;
    }

    private void GridDrawingBlock(bool state)
    {
        _numericGridController.BlockedDrawing = state;
    }

    private IEnumerator FirstHyperStepHelp()
    {
        LockUI();
        StartCoroutine(CheckInputAnimation());
        // The 3 s wait covers the check animation's 2 s green and 1 s red phases, which run in
        // parallel.
        yield return new WaitForSeconds(SHOW_RESULT_WAIT_TIME);

        if (CurrentStep == 1)
        {
            string[] helpParams = { TextTranslator.ValueToId(_currentMultiplier), TextTranslator.ValueToId(_currentMultiplier) };

            HelpComponent.ShowHelpText("C280", helpParams, UIBaffle.BaffleType.vertical);
            StartCoroutine(FirstHyperStepHelpAnimation());
        }

        UnLockUI();
    }

    private IEnumerator SecondHyperStepHelp()
    {
        LockUI();
        StartCoroutine(CheckInputAnimation());
        yield return new WaitForSeconds(SHOW_RESULT_WAIT_TIME);

        // The second condition is nested, so text and markings appear only when the pack sets a
        // help limit.
        if (CurrentStep == 1)
            if (_packsInfo[CurrentPack].HelpMaxMultiple != 0)
            {
                HelpComponent.ShowHelpText("S4192", new string[0], UIBaffle.BaffleType.vertical);
                DisplayMultiplesUntil(_packsInfo[CurrentPack].HelpMaxMultiple);
            }

        UnLockUI();
    }

    private IEnumerator ShowFirstHyperStepResult()
    {
        LockUI();

        SubmitButton.gameObject.SetActive(false);

        StartCoroutine(CheckInputAnimation());
        yield return new WaitForSeconds(SHOW_RESULT_WAIT_TIME);

        // After showing what was right, replaces the selection with the correct stage-0 answer,
        // e.g. 6 up to 60.
        DisplayMultiplesUntil(_packsInfo[CurrentPack].TableMultiplier * VALUES_PER_TABLE);
        yield return new WaitForSeconds(SHOW_RESULT_WAIT_TIME);

        SetStatementText("S4078", null);

        UnLockUI();
    }

    private IEnumerator ShowSecondHyperStepResult()
    {
        SubmitButton.gameObject.SetActive(false);

        StartCoroutine(CheckInputAnimation());
        yield return new WaitForSeconds(SHOW_RESULT_WAIT_TIME);

        // Integer division gives the largest multiple not above 100; e.g. 7 * (100 / 7) = 7 * 14 =
        // 98.
        DisplayMultiplesUntil(_packsInfo[CurrentPack].TableMultiplier * (MAX_GRID_AMOUNT / _packsInfo[CurrentPack].TableMultiplier));
        yield return new WaitForSeconds(SHOW_RESULT_WAIT_TIME);

        // The shown answer is then cleared and stage 0's statement text is restored.
        ResetStatement();
        SetStatementText("C86", new string[] { TextTranslator.ValueToId(_currentMultiplier) });
    }

    private IEnumerator FirstHyperStepHelpAnimation()
    {
        LockUI();

        int initialCell = _currentMultiplier - 1;

        for (int i = 0; i < HELP_SELECTED_MULTIPLES; i++)
        {
            yield return new WaitForSeconds(CLICK_TIME);

            // Cell index (i+1)*multiplier-1; for 6 this flashes values 6, 12, 18 and 24.
            NumericGridCell multiplierCell = _numericGridController.GridCells[initialCell + i * _currentMultiplier];

            multiplierCell.ChangeState(NumericGridCell.CellState.ForceSquare, null, TUTORIAL_COLOR, true);

            yield return new WaitForSeconds(CLICK_TIME);

            multiplierCell.ChangeState(NumericGridCell.CellState.NoColors, null, null, false);

            // After the flash, a cell keeps the marked colour only if the learner had selected it.
            if (_selectedCells.Contains(_currentMultiplier + i * _currentMultiplier))
                multiplierCell.ChangeState(NumericGridCell.CellState.ForceSquare, null, MARKED_CELLS_COLOR, false);
        }

        UnLockUI();
    }

    /// <summary>
    /// After 7 idle seconds, pulses the hand twice over the submit button, hidden while the button
    /// is inactive, then starts itself again. If the UI is locked when the wait ends, it stops and
    /// leaves _reminderRunning true.
    /// </summary>
    private IEnumerator SubmitReminder()
    {
        _reminderRunning = true;

        yield return new WaitForSeconds(SUBMIT_REMINDER_TIME);

        if (!UI.IsLocked)
        {
            _tutorialHand.gameObject.SetActive(SubmitButton.gameObject.activeSelf);
            _tutorialHand.position = SubmitButton.transform.position;

            for (int i = 0; i < REMINDER_POINT_TIMES; i++)
            {
                yield return new WaitForSeconds(CLICK_TIME / 2);
                _tutorialHand.localScale = Vector3.one * HAND_MIN_SIZE;
                yield return new WaitForSeconds(CLICK_TIME / 2);
                _tutorialHand.localScale = Vector3.one;

                _tutorialHand.gameObject.SetActive(SubmitButton.gameObject.activeSelf);
            }

            yield return new WaitForSeconds(CLICK_TIME);
            _tutorialHand.gameObject.SetActive(false);

            _reminderRunning = false;
            // Restarting here makes the reminder repeat every cycle until submission or a restart
            // from ReminderManager.
            _lastReminderCoroutine = StartCoroutine(SubmitReminder());
        }
    }

    private void ReminderManager()
    {
        // A running reminder is only restarted while the UI is unlocked, so the countdown runs
        // again from the latest stroke.
        if (!_reminderRunning)
            _lastReminderCoroutine = StartCoroutine(SubmitReminder());
        else if (!UI.IsLocked)
        {
            StopCoroutine(_lastReminderCoroutine);
            _tutorialHand.gameObject.SetActive(false);

            _reminderRunning = false;
            _lastReminderCoroutine = StartCoroutine(SubmitReminder());
        }
    }

    /// <summary>
    /// Shows the grade on the grid and also removes wrong picks from the selection, which later
    /// checks and help screens depend on.
    /// </summary>
    private IEnumerator CheckInputAnimation()
    {
        /* Mostrar las casillas bien contestadas en verde */
        List<int> cellsIndex = _selectedCells.FindAll((x) => (x % _currentMultiplier) == 0);

        if (cellsIndex.Count > 0)
        {
            foreach (int index in cellsIndex)
                _numericGridController.GridCells[index - 1].ChangeState(NumericGridCell.CellState.ForceSquare, null, CORRECT_COLOR, true);

            yield return new WaitForSeconds(CORRECT_INPUT_WAIT_TIME);

            foreach (int index in cellsIndex)
                _numericGridController.GridCells[index - 1].ChangeState(NumericGridCell.CellState.ForceSquare, null, MARKED_CELLS_COLOR, true);
        }

        /* Mostrar las casillas mal seleccionadas en rojo */
        cellsIndex = _selectedCells.FindAll((x) => (x % _currentMultiplier) != 0);

        if (cellsIndex.Count > 0)
        {
            foreach (int index in cellsIndex)
                _numericGridController.GridCells[index - 1].ChangeState(NumericGridCell.CellState.ForceSquare, null, ERROR_COLOR, true);

            yield return new WaitForSeconds(INCORRECT_INPUT_WAIT_TIME);

            foreach (int index in cellsIndex)
            {
                _numericGridController.GridCells[index - 1].ChangeState(NumericGridCell.CellState.NoColors, null, null, false);
                // Removing inside the loop is fine here, since it iterates the separate FindAll
                // list.
                _selectedCells.Remove(index);
            }
        }
    }

    /// <summary>
    /// Demonstrates marking each tutorial number, skipping entry 1 in the selection, then going
    /// back to unmark entry 1. Drawing and the UI stay locked throughout.
    /// </summary>
    private IEnumerator TutorialAnimation()
    {
        int animationSteps = _packsInfo[CurrentPack].TutorialNumbers.Length + 1;
        int incorrectCellIndex = 1;
        // Each step lasts CLICK_TIME plus timePerStep, so the steps share 6 s; e.g. three numbers
        // give 4 steps: 6/4 - 0.5 = 1 s wait.
        float timePerStep = ((TUTORIAL_ANIMATION_TIME / (float)animationSteps) - (CLICK_TIME));

        LockUI();
        NumericGridLayoutController.Instance.BlockedDrawing = true;
        yield return new WaitForSeconds(CLICK_TIME);

        _tutorialHand.gameObject.SetActive(true);

        int currentResult;

        for (int i = 0; i < animationSteps - 1; i++)
        {
            currentResult = _packsInfo[CurrentPack].TutorialNumbers[i];
            _tutorialHand.position = _numericGridController.GridCells[currentResult - 1].transform.position;
            yield return new WaitForSeconds(CLICK_TIME / 2);

            _numericGridController.GridCells[currentResult - 1].ChangeState(NumericGridCell.CellState.ForceSquare, null, MARKED_CELLS_COLOR, false);

            _tutorialHand.localScale = Vector3.one * HAND_MIN_SIZE;
            yield return new WaitForSeconds(CLICK_TIME / 2);
            _tutorialHand.localScale = Vector3.one;

            // Entry 1 is coloured but not selected, so the final step can show it being cleared.
            if (i != incorrectCellIndex)
                _selectedCells.Add(_packsInfo[CurrentPack].TutorialNumbers[i]);

            SubmitButtonActive();
            yield return new WaitForSeconds(timePerStep);
        }

        // This final step undoes the wrong pick shown earlier.
        currentResult = _packsInfo[CurrentPack].TutorialNumbers[incorrectCellIndex];
        _tutorialHand.position = _numericGridController.GridCells[currentResult - 1].transform.position;
        yield return new WaitForSeconds(CLICK_TIME / 2);

        _numericGridController.GridCells[currentResult - 1].ChangeState(NumericGridCell.CellState.NoColors, null, null, false);

        _tutorialHand.localScale = Vector3.one * HAND_MIN_SIZE;
        yield return new WaitForSeconds(CLICK_TIME / 2);
        _tutorialHand.localScale = Vector3.one;

        yield return new WaitForSeconds(timePerStep);
        _tutorialHand.gameObject.SetActive(false);

        UnLockUI();
        NumericGridLayoutController.Instance.BlockedDrawing = false;

        // The idle reminder begins only once the tutorial ends.
        _lastReminderCoroutine = StartCoroutine(SubmitReminder());
    }
}
