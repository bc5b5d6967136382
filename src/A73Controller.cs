/*
 * Runs a grid activity in which the player draws paths of adjacent cells, called snakes, and
 * submits them to be checked against the current statement. Start loads the statement and then
 * subscribes to the grid's first-cell, cell and last-cell events. Those three handlers build a
 * Snake at the end of _snakeStructOnScreen, extend it while its head is -1, and on release colour
 * it, give it tail and head stickers or delete it. Statement setup, help and result checking go to
 * each statement's A73BaseStatement object. The grid's BlockedDrawing flag is shared: submit, help
 * and the tutorial set it, and the tutorial end, non-first statement setup and the highlight
 * coroutine clear it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Core.TranslationModule.Components;
using Contents.Widgets.NumericGrid;

/// <summary>
/// Awake stores the component in the static Instance, so only the most recently awakened controller
/// can be reached that way.
/// </summary>
public class A73Controller : Core.Contents.Applet
{
    [Header("---------------------- A73 Attributes ----------------------")]
    [SerializeField] private Statement[] _statements;
    /// <summary>
    /// Indexed by CurrentPack through PackInfo, and passed to the statement logic when a statement
    /// starts.
    /// </summary>
    [SerializeField] private PackInfos[] _packInfos;
    [SerializeField] private string[] _enunciats;
    /// <summary>
    /// Indexed by the id given to HelpAudio.
    /// </summary>
    [SerializeField] private string[] _helpTexts;
    [SerializeField] private Color _snakeColor;
    [SerializeField] private Color _snakeHighlightColor;
    [Header("Color list for snakes")]
    [SerializeField] private Color[] _snakeColorsToDraw;
    /// <summary>
    /// Kept in drawing order. The last entry is the snake being drawn, whose head stays -1 until
    /// release. Awake replaces whatever the Inspector serialized here with an empty list.
    /// </summary>
    [SerializeField] private List<Snake> _snakeStructOnScreen;

    [SerializeField] private PointerRaycaster _pointerRaycaster;
    [SerializeField] private TextMeshProUGUI _postitText;
    [SerializeField] private TextTranslator _textTranslator;
    [SerializeField] private SnakeSticker _tailSticker;
    [SerializeField] private SnakeSticker _headSticker;
    [SerializeField] private GameObject _tailStickerPrefab;
    [SerializeField] private GameObject _headStickerPrefab;
    [SerializeField] private Transform _tailStickerParent;
    [SerializeField] private Transform _headStickerParent;
    [SerializeField] private Transform _tutorialHand;
    /// <summary>
    /// Indexed by pack number. The tutorial animates along one entry and then adds it as a drawn
    /// snake.
    /// </summary>
    [SerializeField] private Snake[] _tutorialSnake;

    [Header("Debug Only")]
    [SerializeField] private int _snakeTail = -1;
    [SerializeField] private int _snakeHead = -1;

    private static A73Controller _instance;
    public static A73Controller Instance { get { return _instance; } }

    /// <summary>
    /// Slot in _snakeColorsToDraw for the next finished snake. LastSnakeCellDrawn advances it and
    /// steps it back when a tap deletes a snake.
    /// </summary>
    [SerializeField] private int _currentColor;

    private List<Vector3> _snakesOnScreen;
    /// <summary>
    /// Edge cells found by the most recent LookForSnakes call.
    /// </summary>
    private List<int> _snakesEdges;

    /// <summary>
    /// Result of the last pointer scan. It keeps its old value while RaycastPointerActivated is
    /// false.
    /// </summary>
    private PointerRaycaster.RaycastPointerState _raycastPointerState;
    public bool RaycastPointerActivated { get; set; }
    public PointerRaycaster.RaycastPointerState RaycastPointerState { get { return _raycastPointerState; } }
    public PointerRaycaster PointerRaycasterConsultor { get { return _pointerRaycaster; } }

    /// <summary>
    /// Set by the int overload of ComputeHeadTailDifference when the tail index is above the head
    /// index. The orientation methods read it, so that call must come first.
    /// </summary>
    private bool _invertedSnake;

    public Color SnakeColor
    {
        get
        {
            // Falls back to slot 0 when the stored slot is outside the colour array, and keeps the
            // corrected value.
            if (_currentColor < 0 || _currentColor >= _snakeColorsToDraw.Length)
            {
                _currentColor = 0;
            }
            return _snakeColorsToDraw[_currentColor];
        }
    }

    public Color HighlightColor { get { return _snakeHighlightColor; } }

    public Color HelpSnakeColor { get { return _snakeColor; } }

    public string[] Enunciats { get { return _enunciats; } }

    public string[] HelpTexts { get { return _helpTexts; } }

    /// <summary>
    /// Indexes _packInfos with CurrentPack, so the current pack number must lie inside that array.
    /// </summary>
    public PackInfos PackInfo { get { return _packInfos[CurrentPack]; } }
    public Statement[] Statements { get { return _statements; } }

    [System.Serializable]
    public enum StatementType
    {
       Equal,
       Diff
    }

    [System.Serializable]
    public enum HelpType
    {
        Text_TailHead_Result,
        TextPlusHighlight_TailHead_Result,
        Text_Text_Result,
        CustomHelp_Weigth8Length4
    }

    [System.Serializable]
    public enum PackType
    {
        Lenght,
        Weight,
        Dual
    }

    [System.Serializable]
    public struct Statement
    {
        [Header("Logic for statement:")]
        public A73BaseStatement statementLogic;
        public StatementType statementType;
        public HelpType helpType;

        /// <summary>
        /// The submit button shows only when exactly this many snakes are on screen.
        /// LastSnakeCellDrawn also rejects a new snake that would push the count above it.
        /// </summary>
        public int numberOfSnakes;

        [Header("Solutions for help:")]
        public A73Help helpParams;
        /// <summary>
        /// The tutorial can raise numberOfSnakes at run time, and because the coroutine writes to
        /// the array entry, that change stays.
        /// </summary>
        public Snake[] snakesHelp;

        [Header("Results:")]
        public int targetWeight;
        public int targetWeight2;
        public int targetLength;
        public int targetLength2;

        [Header("Statement Text:")]
        public string text;

        public int[] parameters;
    }

    [System.Serializable]
    public struct PackInfos
    {
        public PackType packtype;
        public int min;
        public int max;
    }

    [System.Serializable]
    public struct A73Help
    {
        /// <summary>
        /// Help content for a statement. highlightCells holds grid cell indices of the kind
        /// StartHighlightCells blinks.
        /// </summary>
        public string[] texts;
        public AudioClip[] audios;
        public List<int> highlightCells;
    }

    [System.Serializable]
    public struct Snake
    {
        /// <summary>
        /// Grid cell indices in drawing order. The first is the tail, and the last becomes the head
        /// when the drag ends.
        /// </summary>
        public List<int> snakeCells;
        public Color color;
        /// <summary>
        /// -1 while the snake is still being drawn. SnakeCellDrawn appends cells only while it is
        /// -1.
        /// </summary>
        public int head;
        public int tail;
        /// <summary>
        /// Sticker objects sit outside the struct, so copies of a Snake share them, and destroying
        /// them through one copy affects every copy.
        /// </summary>
        public SnakeSticker tailSticker;
        public SnakeSticker headSticker;
        /// <summary>
        /// Help snakes survive tap deletion and the validity check in LastSnakeCellDrawn.
        /// </summary>
        public bool isHelpSnake;
    }

    public override void OnSubmitButtonClick()
    {
        // Nothing is checked when no snake has been drawn.
        if (_snakeStructOnScreen.Count <= 0) return;

        // Drawing stays blocked after submit until something shown here clears the flag: the next
        // non-first statement, the tutorial end, or the end of a highlight blink.
        NumericGridLayoutController.Instance.BlockedDrawing = true;
        LastResult = IsResultOk();

        if (!LastResult && CurrentStep == 2 && CurrentStatement < _statements.Length) //Verifica se o resultado não está correto para chamar para realizar ajuda dos statements especiais
            _statements[CurrentStatement].statementLogic.HelpAction(ref _statements[CurrentStatement], CurrentStep + 1);

        // The result is stored in LastResult and any step-2 help is triggered before the base
        // submit handling runs.
        base.OnSubmitButtonClick();
    }

    public void ResetSnakes()
    {
        // Each cell is first stripped of colour and then set back to its neutral state.
        for (int i = 0; i < NumericGridLayoutController.Instance.GridCells.Length; i++)
        {
            NumericGridLayoutController.Instance.GridCells[i].ChangeState(NumericGridCell.CellState.NoColors); ;
            NumericGridLayoutController.Instance.GridCells[i].ChangeState(NumericGridCell.CellState.Neutral);
        }

        // Stickers are destroyed only when both exist. A snake still being drawn has none.
        for (int i = 0; i < _snakeStructOnScreen.Count; i++)
        {
            if (_snakeStructOnScreen[i].headSticker != null && _snakeStructOnScreen[i].tailSticker != null)
            {
                Destroy(_snakeStructOnScreen[i].headSticker.gameObject);
                Destroy(_snakeStructOnScreen[i].tailSticker.gameObject);
            }
        }

        _snakeStructOnScreen.Clear();
    }

    /// <summary>
    /// Does the same as ResetSnakes but leaves cells in NoColors without the extra Neutral state
    /// change.
    /// </summary>
    public void ResetSnakesColorOnly()
    {
        for (int i = 0; i < NumericGridLayoutController.Instance.GridCells.Length; i++)
        {
            NumericGridLayoutController.Instance.GridCells[i].ChangeState(NumericGridCell.CellState.NoColors);
        }

        for (int i = 0; i < _snakeStructOnScreen.Count; i++)
        {
            if (_snakeStructOnScreen[i].headSticker != null && _snakeStructOnScreen[i].tailSticker != null)
            {
                Destroy(_snakeStructOnScreen[i].headSticker.gameObject);
                Destroy(_snakeStructOnScreen[i].tailSticker.gameObject);
            }
        }

        _snakeStructOnScreen.Clear();
    }

    public void AddDrawnSnake(Snake snakeDrawn)
    {
        // Instantiated with worldPositionStays true under the sticker parents.
        // PositionTailHeadStickers then moves them onto the end cells.
        snakeDrawn.tailSticker = Instantiate(_tailStickerPrefab, _tailStickerParent, true).GetComponent<SnakeSticker>();
        snakeDrawn.tailSticker.gameObject.SetActive(true);
        snakeDrawn.headSticker = Instantiate(_headStickerPrefab, _headStickerParent, true).GetComponent<SnakeSticker>();
        snakeDrawn.headSticker.gameObject.SetActive(true);

        // Stickers must be assigned before this call, because it moves them and sets their text.
        PositionTailHeadStickers(snakeDrawn);
        _snakeStructOnScreen.Add(snakeDrawn);
    }

    /// <summary>
    /// The list must hold at least two cells, because positioning the stickers reads the second and
    /// second-to-last entries.
    /// </summary>
    public Snake CreateNewSnake(List<int> snakeCells)
    {
        Snake s = new Snake();
        s.snakeCells = snakeCells;
        s.head = s.snakeCells[s.snakeCells.Count - 1];
        s.tail = s.snakeCells[0];
        // AddDrawnSnake gets a copy of the struct, so the value returned here has null sticker
        // fields. The entry stored in _snakeStructOnScreen has the stickers.
        AddDrawnSnake(s);

        return s;
    }

    public void ChangeStatementText(string statementText)
    {
        StatementTextComponent.Translator.SetImmediate(statementText);
    }

    /// <summary>
    /// The help text id goes to the help component as given; HelpAudio instead looks the id up in
    /// _helpTexts.
    /// </summary>
    public void ChangeHelpText(string id, string[] param = null)
    {
        HelpComponent.ShowHelpText(id, param, Core.UI.Others.UIBaffle.BaffleType.vertical);
    }

    public void ChangeStatementText(string statementText, string[] parameters)
    {
        StatementTextComponent.Translator.SetImmediate(statementText, parameters);
    }

    public void ChangeAudioVoice(AudioClip audio)
    {
        SoundManager.Instance.PlayVoice(audio);
    }

    public void StartHighlightCells(List<int> highlightCells)
    {
        // Drawing is re-enabled only when the coroutine has finished all its blinks.
        IEnumerator highlightCoroutine = HighlightCellsCoroutine(highlightCells);
        StartCoroutine(highlightCoroutine);
    }

    /// <summary>
    /// Blinks the cells three times, each time highlighted for 0.5 s and then neutral, for about
    /// 2.5 s in all. Example: two cells blink together, and BlockedDrawing clears once the third
    /// neutral pass is done.
    /// </summary>
    private IEnumerator HighlightCellsCoroutine(List<int> highlightCells)
    {
        for (int i = 0; i < highlightCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[highlightCells[i]].ChangeState(NumericGridCell.CellState.Incorrect, null, HighlightColor);
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < highlightCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[highlightCells[i]].ChangeState(NumericGridCell.CellState.Neutral);
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < highlightCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[highlightCells[i]].ChangeState(NumericGridCell.CellState.Incorrect, null, HighlightColor);
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < highlightCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[highlightCells[i]].ChangeState(NumericGridCell.CellState.Neutral);
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < highlightCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[highlightCells[i]].ChangeState(NumericGridCell.CellState.Incorrect, null, HighlightColor);
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < highlightCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[highlightCells[i]].ChangeState(NumericGridCell.CellState.Neutral);
        }
        NumericGridLayoutController.Instance.BlockedDrawing = false;
    }

    private void Awake()
    {
        // Lists are made here so the grid event handlers and Start always find them allocated.
        _snakesOnScreen = new List<Vector3>();
        _snakeStructOnScreen = new List<Snake>();
        _instance = this;
        _currentColor = 0;
    }

    private void Main()
    {
        // Subscribes after LoadStatement in Start, so the first statement is already set up when
        // the first drawing event arrives.
        NumericGridLayoutController.Instance.OnFirstCellDrawn += FirstSnakeCellDrawn;
        NumericGridLayoutController.Instance.OnCellDrawn += SnakeCellDrawn;
        NumericGridLayoutController.Instance.OnLastCellDrawn += LastSnakeCellDrawn;
    }

    private void Start()
    {
        // Order matters: OnInit runs before LoadStatement, and the grid handlers are hooked only
        // after the statement exists.
        OnInit();
        LoadStatement();
        NumericGridLayoutController.Instance.UseSquareOnClick = true;
        Main();
    }

    private void Update()
    {
        if (RaycastPointerActivated)
        {
            // The raycast is refreshed every frame only while enabled; readers see the last
            // scanned state.
            _raycastPointerState = _pointerRaycaster.ScanPointerRaycaster();
        }
    }

    private void FixedUpdate()
    {
        // Past the last statement, the submit button keeps whatever visibility it last had.
        if (CurrentStatement >= _statements.Length) return;

        // Example: when a statement needs 2 snakes, the button shows at exactly 2 and hides at 1
        // or 3.
        if (_snakeStructOnScreen.Count == _statements[CurrentStatement].numberOfSnakes)
        {
            SubmitButton.gameObject.SetActive(true);
        }
        else
        {
            SubmitButton.gameObject.SetActive(false);
        }
    }

    protected override void LoadStatement()
    {
        // The grid and snakes are cleared before the base loads, and NewStatement runs afterwards,
        // so it reads CurrentStatement, CurrentPack and IsFirstStatement as the base leaves them.
        ResetStatement();

        base.LoadStatement();

        NewStatement();
    }

    private void ResetStatement()
    {
        NumericGridLayoutController.Instance.ResetCellsBlock();
        ResetSnakes();
    }

    private void NewStatement()
    {
        if (CurrentStatement >= _statements.Length) return;

        // Only the first statement plays the tutorial. Every other statement is set up at once and
        // drawing is unblocked.
        if (!IsFirstStatement)
        {
            _statements[CurrentStatement].statementLogic.NewStatement(this, _packInfos[CurrentPack], ref _statements[CurrentStatement]);
            NumericGridLayoutController.Instance.BlockedDrawing = false;
        }
        else
            StartCoroutine(TutorialCoroutine(CurrentPack));
    }

    private IEnumerator TutorialCoroutine(int packNum)
    {
        // Drawing stays blocked while the hand animates, so player input cannot add cells to the
        // tutorial snake.
        NumericGridLayoutController.Instance.BlockedDrawing = true;

        _statements[CurrentStatement].statementLogic.NewStatement(this, _packInfos[CurrentPack], ref _statements[CurrentStatement]);

        float elapsedtime = 0;
        // Pack 0 draws only targetLength cells of the tutorial path; other packs draw the whole
        // path.
        int fullLength = CurrentPack == 0 ? _statements[CurrentStatement].targetLength : _tutorialSnake[CurrentPack].snakeCells.Count;

        for (int i = 0; i < fullLength; i++)
        {
            elapsedtime = 0;
            // Because both axis tests must hold, the loop ends as soon as either axis is within
            // 0.01. The hand is then snapped onto the cell.
            while (Mathf.Abs(_tutorialHand.localPosition.x - NumericGridLayoutController.Instance.GridCells[_tutorialSnake[packNum].snakeCells[i]].transform.localPosition.x) > 0.01f &&
                Mathf.Abs(_tutorialHand.localPosition.y - NumericGridLayoutController.Instance.GridCells[_tutorialSnake[packNum].snakeCells[i]].transform.localPosition.y) > 0.01f)
            {
                // The Lerp factor grows with elapsed time, so the hand closes on the cell faster
                // the longer it travels.
                _tutorialHand.localPosition = Vector3.Lerp(_tutorialHand.localPosition, NumericGridLayoutController.Instance.GridCells[_tutorialSnake[packNum].snakeCells[i]].transform.localPosition, elapsedtime / 25f);
                elapsedtime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            _tutorialHand.localPosition = NumericGridLayoutController.Instance.GridCells[_tutorialSnake[packNum].snakeCells[i]].transform.localPosition;
            // Each visited cell is forced to a red square and flagged as a help cell. That flag
            // later makes CheckValidityOfSnake reject player snakes that use the cell.
            NumericGridLayoutController.Instance.GridCells[_tutorialSnake[packNum].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare, null, Color.red, true);
            NumericGridLayoutController.Instance.GridCells[_tutorialSnake[packNum].snakeCells[i]]._isHelpCell = true;

            yield return new WaitForSeconds(.25f);
        }

        // Tail and head come from the drawn part only. In pack 0 that can be a prefix of the
        // stored path.
        _tutorialSnake[packNum].tail = _tutorialSnake[packNum].snakeCells[0];
        _tutorialSnake[packNum].head = _tutorialSnake[packNum].snakeCells[fullLength - 1];

        _tutorialHand.gameObject.SetActive(false);

        if (CurrentPack == 0) //Destua as cédulas desnecessários no Pack 1
        {
            // Example: with 6 stored cells and targetLength 4, entries 5 and 4 are removed and 4
            // cells remain.
            for (int i = _tutorialSnake[packNum].snakeCells.Count - 1; i >= _statements[CurrentStatement].targetLength; i--)
            {
                _tutorialSnake[packNum].snakeCells.RemoveAt(i);
            }
        }

        // Adds a copy, so the stickers are created on the list entry and not on the _tutorialSnake
        // element.
        AddDrawnSnake(_tutorialSnake[packNum]);
        // The tutorial snake counts toward the required total. A statement set to 0 or 1 snakes is
        // raised by one so the player still has one snake left to draw.
        if (_statements[CurrentStatement].numberOfSnakes < 2) _statements[CurrentStatement].numberOfSnakes++;

        NumericGridLayoutController.Instance.BlockedDrawing = false;
    }

    protected override void HelpAction(bool calledByHelper)
    {
        // Drawing stays blocked while help runs.
        NumericGridLayoutController.Instance.BlockedDrawing = true;

        // The help flag is cleared on every cell of the current snakes so the statement's help can
        // mark cells afresh.
        for (int i = 0; i < _snakeStructOnScreen.Count; i++)
        {
            for (int j = 0; j < _snakeStructOnScreen[i].snakeCells.Count; j++)
            {
                if (NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[i].snakeCells[j]]._isHelpCell)
                    NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[i].snakeCells[j]]._isHelpCell = false;
            }
        }

        if (CurrentStatement < _statements.Length)
            _statements[CurrentStatement].statementLogic.HelpAction(ref _statements[CurrentStatement], CurrentStep);

        base.HelpAction(calledByHelper);
    }

    protected override void OnSoundButtonClick()
    {
        base.OnSoundButtonClick();
    }

    [ContextMenu("RESULT CHECK")]
    private bool IsResultOk()
    {
        // Delegates the whole judgement to the statement logic, using the current Statement and
        // the snakes on screen.
        return _statements[CurrentStatement].statementLogic.IsResultOK(_statements[CurrentStatement], _snakeStructOnScreen);
    }

    /// <summary>
    /// Returns one Vector3 per snake found from the square cells on the grid. Each holds the
    /// smaller end value minus one, the larger end value minus one and the cell count.
    /// </summary>
    public List<Vector3> LookForSnakes()
    {
        List<Vector3> snakeList = new List<Vector3>();
        List<int> snakesEdges = new List<int>();
        int gridCols = NumericGridLayoutController.Instance.GridCollumns;

        //Encontrando as pontas do snake
        for (int i = 0; i < NumericGridLayoutController.Instance.GridCells.Length; i++)
        {
            // Only cells whose aesthetic state is exactly SquareStateHandler count as snake cells.
            if (NumericGridLayoutController.Instance.GridCells[i].AestheticState.GetType() == typeof(SquareStateHandler))
            {
                int proximityTest = 0;
                // Both the row bound and the column bound are tested against gridCols.
                Vector2 coords = Convert1Dto2D(i, gridCols);

                if (coords.y + 1 < gridCols && NumericGridLayoutController.Instance.GridCells[i + gridCols].AestheticState.GetType() == typeof(SquareStateHandler))
                    proximityTest++;
                if (coords.y - 1 >= 0 && NumericGridLayoutController.Instance.GridCells[i - gridCols].AestheticState.GetType() == typeof(SquareStateHandler))
                    proximityTest++;
                if (coords.x + 1 < gridCols && NumericGridLayoutController.Instance.GridCells[i + 1].AestheticState.GetType() == typeof(SquareStateHandler))
                    proximityTest++;
                if (coords.x - 1 >= 0 && NumericGridLayoutController.Instance.GridCells[i - 1].AestheticState.GetType() == typeof(SquareStateHandler))
                    proximityTest++;

                // A square cell with exactly one square neighbour is an end of a snake. A lone
                // square cell, or one in the middle of a run, is not.
                if (proximityTest == 1) snakesEdges.Add(i);
            }
        }

        //Encontrando o tmh de cada snake com as pontas
        List<int> snakeCreated = new List<int>();
        // Each end starts a walk. A straight snake has two ends, so the second end is normally
        // caught by the duplicate check below.
        for (int i = 0; i < snakesEdges.Count; i++) //Lista todos os snakes existentes
        {
            bool stopFlag = true;
            bool duplicateSnakeEdgeOnTailArray = false;
            int currentSearchIndex = snakesEdges[i];
            snakeCreated.Clear();
            snakeCreated.Add(currentSearchIndex);

            //Check if edge already exists before search
            for (int j = 0; j < snakeList.Count; j++)
            {
                if (snakeList.Count > 0)
                {
                    // The match holds when a stored end value minus one equals this cell index,
                    // and then the walk from this end is skipped.
                    if (currentSearchIndex == snakeList[j].x || currentSearchIndex == snakeList[j].y)
                    {
                        duplicateSnakeEdgeOnTailArray = true;
                        Debug.Log("EDGE EXISTED: " + currentSearchIndex + " Tail: " + snakeList[j].x + " Head: " + snakeList[j].y + " Index edge: " + j);
                        break;
                    }
                }
            }

            if (duplicateSnakeEdgeOnTailArray) continue;

            // This walks forward one cell at a time, never stepping back onto a cell already
            // visited. If several square neighbours qualify, the last direction checked wins
            // (left over right over up over down).
            while (stopFlag)
            {
                stopFlag = false;
                int nextIndex = -1;
                Vector2 coords = Convert1Dto2D(currentSearchIndex, gridCols);

                // On the first step the Contains test is skipped, because the start is an end cell
                // with exactly one square neighbour.
                if (coords.y + 1 < gridCols && NumericGridLayoutController.Instance.GridCells[currentSearchIndex + gridCols].AestheticState.GetType() == typeof(SquareStateHandler))
                {
                    if (snakeCreated.Count > 1)
                    {
                        if (!snakeCreated.Contains(currentSearchIndex + gridCols))
                        {
                            stopFlag = true;
                            nextIndex = currentSearchIndex + gridCols;
                        }
                    }
                    else
                    {
                        stopFlag = true;
                        nextIndex = currentSearchIndex + gridCols;
                    }
                }
                if (coords.y - 1 >= 0 && NumericGridLayoutController.Instance.GridCells[currentSearchIndex - gridCols].AestheticState.GetType() == typeof(SquareStateHandler))
                {
                    if (snakeCreated.Count > 1)
                    {
                        if (!snakeCreated.Contains(currentSearchIndex - gridCols))
                        {
                            stopFlag = true;
                            nextIndex = currentSearchIndex - gridCols;
                        }
                    }
                    else
                    {
                        stopFlag = true;
                        nextIndex = currentSearchIndex - gridCols;
                    }
                }
                if (coords.x + 1 < gridCols && NumericGridLayoutController.Instance.GridCells[currentSearchIndex + 1].AestheticState.GetType() == typeof(SquareStateHandler))
                {
                    if (snakeCreated.Count > 1)
                    {
                        if (!snakeCreated.Contains(currentSearchIndex + 1))
                        {
                            stopFlag = true;
                            nextIndex = currentSearchIndex + 1;
                        }
                    }
                    else
                    {
                        stopFlag = true;
                        nextIndex = currentSearchIndex + 1;
                    }
                }
                if (coords.x - 1 >= 0 && NumericGridLayoutController.Instance.GridCells[currentSearchIndex - 1].AestheticState.GetType() == typeof(SquareStateHandler))
                {
                    if (snakeCreated.Count > 1)
                    {
                        if (!snakeCreated.Contains(currentSearchIndex - 1))
                        {
                            stopFlag = true;
                            nextIndex = currentSearchIndex - 1;
                        }
                    }
                    else
                    {
                        stopFlag = true;
                        nextIndex = currentSearchIndex - 1;
                    }
                }

                // When no neighbour qualifies, nextIndex stays -1 and stopFlag stays false. The
                // loop ends without adding -1.
                currentSearchIndex = nextIndex;
                if (stopFlag)
                {
                    snakeCreated.Add(currentSearchIndex);
                    Debug.Log("Snake entry: " + currentSearchIndex);
                }
            }

            // Always true, since the starting edge was added before the walk.
            if (snakeCreated.Count > 0)
            {
                // Called for its side effect on _snakeTail and _snakeHead; its return value is not
                // read here.
                ComputeHeadTailDifference(Convert1Dto2D(snakeCreated[0], gridCols), Convert1Dto2D(snakeCreated[snakeCreated.Count - 1], gridCols), gridCols);
                // Example: end cells with values 7 and 3 give _snakeTail 3 and _snakeHead 7, so
                // the entry is (2, 6, count).
                snakeList.Add(new Vector3(_snakeTail - 1, _snakeHead - 1, snakeCreated.Count));
            }
        }

        _snakesEdges = snakesEdges;
        return snakeList;
    }

    /// <summary>
    /// Compares the _targetValue of the two end cells, stores the smaller as _snakeTail and the
    /// larger as _snakeHead, and returns their difference. Example: values 9 and 4 give tail 4,
    /// head 9 and a return of 5.
    /// </summary>
    private int ComputeHeadTailDifference(Vector2 coordEdge1, Vector2 coordEdge2, int cols)
    {
        int index1D_1 = Convert2Dto1D(coordEdge1, cols);
        int index1D_2 = Convert2Dto1D(coordEdge2, cols);
        int c1 = NumericGridLayoutController.Instance.GridCells[index1D_1]._targetValue;
        int c2 = NumericGridLayoutController.Instance.GridCells[index1D_2]._targetValue;
        if (c1 > c2)
        {
            _snakeTail = c2;
            _snakeHead = c1;
        }
        else
        {
            _snakeTail = c1;
            _snakeHead = c2;
        }

        return _snakeHead - _snakeTail;
    }

    /// <summary>
    /// Works like the two-point overload, but takes the first and last coordinates of a list, which
    /// must not be empty.
    /// </summary>
    private int ComputeHeadTailDifference(List<Vector2> snakeCreated, int cols)
    {
        int index1D_1 = Convert2Dto1D(snakeCreated[0], cols);
        int index1D_2 = Convert2Dto1D(snakeCreated[snakeCreated.Count - 1], cols);
        int c1 = NumericGridLayoutController.Instance.GridCells[index1D_1]._targetValue;
        int c2 = NumericGridLayoutController.Instance.GridCells[index1D_2]._targetValue;
        if (c1 > c2)
        {
            _snakeTail = c2;
            _snakeHead = c1;
        }
        else
        {
            _snakeTail = c1;
            _snakeHead = c2;
        }

        return _snakeHead - _snakeTail;
    }

    private void FirstSnakeCellDrawn(int cellIndex)
    {
        // While drawing is blocked, no snake is started, and the guards in the later handlers stop
        // that stroke from changing an existing snake.
        if (NumericGridLayoutController.Instance.BlockedDrawing) return;

        Snake s = new Snake();
        s.tail = cellIndex;
        // A head of -1 marks this entry as the snake being drawn, which SnakeCellDrawn checks
        // before appending.
        s.head = -1;
        s.snakeCells = new List<int>();
        s.snakeCells.Add(cellIndex);
        _snakeStructOnScreen.Add(s);
    }

    private void SnakeCellDrawn(int cellIndex)
    {
        int lastIndex = _snakeStructOnScreen.Count - 1;
        // Ignores events while blocked, before any snake exists, or once the last snake has a
        // head.
        if (NumericGridLayoutController.Instance.BlockedDrawing || lastIndex < 0 || _snakeStructOnScreen[lastIndex].head != -1) return;
        Snake s = _snakeStructOnScreen[lastIndex];
        // Skips only an immediate repeat of the last cell. A cell visited earlier in the stroke is
        // appended again.
        if (s.snakeCells[s.snakeCells.Count - 1] != cellIndex)
        {
            s.snakeCells.Add(cellIndex);
        }
        // The list indexer returns a copy of the struct, so the copy is written back to keep the
        // entry in step.
        _snakeStructOnScreen[lastIndex] = s;
    }

    /// <summary>
    /// Repaints every remaining snake in its own colour. It is needed after deletions that may have
    /// cleared cells still used by other snakes.
    /// </summary>
    private void RedrawSnakes()
    {
        for (int i = 0; i < _snakeStructOnScreen.Count; i++)
        {
            for (int j = 0; j < _snakeStructOnScreen[i].snakeCells.Count; j++)
            {
                NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[i].snakeCells[j]].ChangeState(NumericGridCell.CellState.ForceSquare, null, _snakeStructOnScreen[i].color, true);
            }
        }
    }

    private void LastSnakeCellDrawn(int cellIndex)
    {
        if (NumericGridLayoutController.Instance.BlockedDrawing)
            return;

        int lastIndex = _snakeStructOnScreen.Count - 1;
        bool addedLast = false;

        // A release with no snake started, for example after a blocked first cell, does nothing.
        if (lastIndex < 0)
            return;

        Snake s = _snakeStructOnScreen[lastIndex];
        // Example: with 3 colours and _currentColor 2, this snake gets colour 2 and the next one
        // gets colour 0.
        s.color = _snakeColorsToDraw[_currentColor % _snakeColorsToDraw.Length];
        _currentColor = ++_currentColor % _snakeColorsToDraw.Length;

        //Terminou de desenhar o snake
        s.head = s.snakeCells[s.snakeCells.Count - 1];
        // Tail equals head either when the stroke is a single tap or when it ended back on its
        // starting cell.
        if (s.tail == s.head) //Remove a célula/estado de snake recém adicionado para o snake atual
        {
            if (s.snakeCells.Count > 1)
            {
                // For a stroke that returned to its start, the repeated last cell is dropped and
                // the cell before it becomes the head.
                s.snakeCells.RemoveAt(s.snakeCells.Count - 1);
                s.head = s.snakeCells[s.snakeCells.Count - 1];
                s.tailSticker = Instantiate(_tailStickerPrefab, _tailStickerParent, true).GetComponent<SnakeSticker>();
                s.tailSticker.gameObject.SetActive(true);
                s.headSticker = Instantiate(_headStickerPrefab, _headStickerParent, true).GetComponent<SnakeSticker>();
                s.headSticker.gameObject.SetActive(true);

                PositionTailHeadStickers(s);
                _snakeStructOnScreen[lastIndex] = s;
            }
            else if (s.snakeCells.Count == 1) //Um snake com 2 casas desmarcadas tem apenas uma casa novamente, logo toca ela para tirar ela de uma vez.
            {
                // Takes back the colour slot just handed out, wrapping 0 to the last slot.
                // Example: 3 colours at 0 gives 2.
                _currentColor = (--_currentColor + _snakeColorsToDraw.Length) % _snakeColorsToDraw.Length;
                // The head is written back first, so LocateSnakesWithCellIsPartOf also finds this
                // tap entry.
                _snakeStructOnScreen[lastIndex] = s;
                List<int> indexes = LocateSnakesWithCellIsPartOf(cellIndex);
                for (int i = 0; i < indexes.Count; i++)
                {
                    // Cells flagged as help cells or help marks keep their state. Every other cell
                    // of the matched snakes goes back to NoColors.
                    if (!NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].head]._isHelpCell && !NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].head]._isHelpMark) //Voltando para branco
                        NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].head].ChangeState(NumericGridCell.CellState.NoColors);

                    if (!NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].tail]._isHelpCell && !NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].tail]._isHelpMark) //Voltando para branco
                        NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].tail].ChangeState(NumericGridCell.CellState.NoColors);

                    for (int j = 0; j < _snakeStructOnScreen[indexes[i]].snakeCells.Count; j++)
                    {
                        if (!NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].snakeCells[j]]._isHelpCell && !NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].snakeCells[j]]._isHelpMark) //Voltando para branco
                            NumericGridLayoutController.Instance.GridCells[_snakeStructOnScreen[indexes[i]].snakeCells[j]].ChangeState(NumericGridCell.CellState.NoColors);
                    }
                }

                // Snakes are copied out first, because removing them from the list would shift the
                // indices held in indexes.
                List<Snake> snakesToDelete = new List<Snake>();
                for (int i = 0; i < indexes.Count; i++)
                {
                    snakesToDelete.Add(_snakeStructOnScreen[indexes[i]]);
                }

                for (int i = 0; i < snakesToDelete.Count; i++)
                {
                    if (!snakesToDelete[i].isHelpSnake)
                    {
                        if (snakesToDelete[i].headSticker != null && snakesToDelete[i].tailSticker != null)
                        {
                            Destroy(snakesToDelete[i].headSticker.gameObject);
                            Destroy(snakesToDelete[i].tailSticker.gameObject);
                        }
                        // List.Remove matches structs by field values and removes the first equal
                        // entry.
                        _snakeStructOnScreen.Remove(snakesToDelete[i]);
                    }
                }

                RedrawSnakes();
                // The tap path has already removed what it had to, so the validity check below is
                // skipped.
                addedLast = true;
            }
        }
        else
        {
            // Stickers are created only for a snake that has none yet; snakes added through
            // AddDrawnSnake already carry them.
            if (s.tailSticker == null && s.headSticker == null)
            {
                s.tailSticker = Instantiate(_tailStickerPrefab, _tailStickerParent, true).GetComponent<SnakeSticker>();
                s.tailSticker.gameObject.SetActive(true);
                s.headSticker = Instantiate(_headStickerPrefab, _headStickerParent, true).GetComponent<SnakeSticker>();
                s.headSticker.gameObject.SetActive(true);

                PositionTailHeadStickers(s);
                _snakeStructOnScreen[lastIndex] = s;
            }
        }

        //Remover snakes com menos de dois elementos
        if (_snakeStructOnScreen.Count > 0 && !addedLast)
        {
            Snake invalidSnake = _snakeStructOnScreen[_snakeStructOnScreen.Count - 1];
            // A help snake is kept even when the validity rules reject it.
            if (!CheckValidityOfSnake(invalidSnake) && !invalidSnake.isHelpSnake)
            {
                for (int i = 0; i < invalidSnake.snakeCells.Count; i++)
                {
                    // Help cells and help marks keep their state while the rejected snake's other
                    // cells are cleared.
                    if (!NumericGridLayoutController.Instance.GridCells[invalidSnake.snakeCells[i]]._isHelpCell && !NumericGridLayoutController.Instance.GridCells[invalidSnake.snakeCells[i]]._isHelpMark)
                        NumericGridLayoutController.Instance.GridCells[invalidSnake.snakeCells[i]].ChangeState(NumericGridCell.CellState.NoColors);
                }

                if (invalidSnake.headSticker != null && invalidSnake.tailSticker != null)
                {
                    Destroy(invalidSnake.headSticker.gameObject);
                    Destroy(invalidSnake.tailSticker.gameObject);
                }

                _snakeStructOnScreen.Remove(invalidSnake);

                RedrawSnakes();
            }
        }
    }

    /// <summary>
    /// Head and tail stickers are placed by grid index and not by drawing order: the head sticker
    /// goes on the higher index and the tail sticker on the lower one. Each sticker shows its
    /// cell's _targetValue.
    /// </summary>
    private void PositionTailHeadStickers(Snake snake)
    {
        // Also sets _invertedSnake, which the two orientation calls below depend on.
        var indexes = ComputeHeadTailDifference(snake.head, snake.tail);
        snake.headSticker.gameObject.transform.position = NumericGridLayoutController.Instance.GridCells[indexes.y].transform.position;
        snake.tailSticker.gameObject.transform.position = NumericGridLayoutController.Instance.GridCells[indexes.x].transform.position;

        snake.headSticker.Text.text = NumericGridLayoutController.Instance.GridCells[indexes.y]._targetValue.ToString();
        snake.tailSticker.Text.text = NumericGridLayoutController.Instance.GridCells[indexes.x]._targetValue.ToString();

        int tailOrientationIndex = ComputeTailOrientation(indexes.x, snake);
        int headOrientationOndex = ComputeHeadOrientation(indexes.y, snake);
    }

    /// <summary>
    /// Turns the tail sticker by comparing its cell with the cell chosen through _invertedSnake.
    /// Horizontal offsets are tested before vertical ones. Returns 0 to 3, or -1 when the two
    /// positions match.
    /// </summary>
    private int ComputeTailOrientation(int indexSnakeTail, Snake snake)
    {
        int tailOrientation = -1;
        Vector3 snakeTailPos = NumericGridLayoutController.Instance.GridCells[indexSnakeTail].gameObject.transform.position;

        // Needs at least two cells in the snake; with fewer the index falls outside the list.
        Vector3 diff = NumericGridLayoutController.Instance.GridCells[_invertedSnake ? snake.snakeCells[1] : snake.snakeCells[snake.snakeCells.Count - 2]].gameObject.transform.position - snakeTailPos;
            
        // Example: when the compared cell lies to the right (diff.x > 0), the sticker is told to
        // look left and 0 is returned.
        if (diff.x > 0)
        {
            tailOrientation = 0;
            snake.tailSticker.LookLeft();
        }
        else if (diff.x < 0)
        {
            tailOrientation = 1;
            snake.tailSticker.LookRight();
        }
        else if (diff.y > 0)
        {
            tailOrientation = 2;
            snake.tailSticker.LookDown();
        }
        else if (diff.y < 0)
        {
            tailOrientation = 3;
            snake.tailSticker.LookUp();
        }
        return tailOrientation;
    }

    /// <summary>
    /// Mirrors ComputeTailOrientation for the head sticker, with the choice of compared cell
    /// swapped by _invertedSnake.
    /// </summary>
    private int ComputeHeadOrientation(int indexSnakeHead, Snake snake)
    {
        int headOrientation = -1;
        Vector3 snakeHeadPos = NumericGridLayoutController.Instance.GridCells[indexSnakeHead].gameObject.transform.position;

        Vector3 diff = NumericGridLayoutController.Instance.GridCells[_invertedSnake ? snake.snakeCells[snake.snakeCells.Count - 2] : snake.snakeCells[1]].gameObject.transform.position - snakeHeadPos;

        if (diff.x > 0)
        {
            headOrientation = 0;
            snake.headSticker.LookLeft();
        }
        else if (diff.x < 0)
        {
            headOrientation = 1;
            snake.headSticker.LookRight();
        }
        else if (diff.y > 0)
        {
            headOrientation = 2;
            snake.headSticker.LookDown();
        }
        else if (diff.y < 0)
        {
            headOrientation = 3;
            snake.headSticker.LookUp();
        }
        return headOrientation;
    }

    /// <summary>
    /// Example: cells 12, 13, 23 pass the adjacency test with steps of 1 and 10, while 12, 14 fail
    /// with a step of 2.
    /// </summary>
    private bool CheckValidityOfSnake(Snake snakeToCheck)
    {
        if (snakeToCheck.snakeCells.Count <= 1) return false;
        // The snake under test is already in the list, so a snake above the statement's allowed
        // count is rejected.
        if (_snakeStructOnScreen.Count > GetNumberOfSnakesPerStatement(CurrentStatement)) return false;

        int lastIndex = snakeToCheck.snakeCells[0];
        for (int i = 1; i < snakeToCheck.snakeCells.Count; i++)
        {
            // Only the absolute index step between consecutive cells is checked, and it must be
            // exactly 1 or 10.
            if (Mathf.Abs(lastIndex - snakeToCheck.snakeCells[i]) != 1 && Mathf.Abs(lastIndex - snakeToCheck.snakeCells[i]) != 10) return false;
            // From the second cell on, each cell must have been unmarked before this stroke unless
            // it is a help mark. The first cell is not tested here.
            if (NumericGridLayoutController.Instance != null && NumericGridLayoutController.Instance.GridCells[snakeToCheck.snakeCells[i]].PreviousAestheticState.GetType() != typeof(UnmarkedStateHandler) &&
                       !NumericGridLayoutController.Instance.GridCells[snakeToCheck.snakeCells[i]]._isHelpMark) return false;
            if (NumericGridLayoutController.Instance.GridCells[snakeToCheck.snakeCells[i]]._isHelpCell) return false;

            lastIndex = snakeToCheck.snakeCells[i];
        }

        // The ends are checked again as help cells, so the tail, which the loop skips, cannot be a
        // help cell either.
        if (NumericGridLayoutController.Instance.GridCells[snakeToCheck.head]._isHelpCell
            || NumericGridLayoutController.Instance.GridCells[snakeToCheck.tail]._isHelpCell) return false;

        return true;
    }

    /// <summary>
    /// Reads the current statement's snake count; the statement argument does not change the
    /// result.
    /// </summary>
    private int GetNumberOfSnakesPerStatement(int statement)
    {
        return _statements[CurrentStatement].numberOfSnakes;
    }

    /// <summary>
    /// Returns (lower index, higher index) and sets _invertedSnake when the tail index is the
    /// larger one. Example: tail 34 and head 12 give (12, 34) and inverted true.
    /// </summary>
    protected Vector2Int ComputeHeadTailDifference(int tail, int head)
    {
        Vector2Int valueDiff = Vector2Int.zero;
        int c1 = tail;
        int c2 = head;

        if (c1 > c2)
        {
            valueDiff = new Vector2Int(c2, c1);
            _invertedSnake = true;
        }
        else
        {
            valueDiff = new Vector2Int(c1, c2);
            _invertedSnake = false;
        }

        return valueDiff;
    }

    private List<int> LocateSnakesWithCellIsPartOf(int cellIndex)
    {
        List<int> snakeIndexes = new List<int>();
        for (int i = 0; i < _snakeStructOnScreen.Count; i++)
        {
            // A snake whose head or tail matches is listed once. Otherwise it is listed once for
            // each occurrence of the cell in its list, so an index can repeat.
            if (_snakeStructOnScreen[i].head == cellIndex || _snakeStructOnScreen[i].tail == cellIndex)
            {
                snakeIndexes.Add(i);
            }
            else
            {
                for (int j = 0; j < _snakeStructOnScreen[i].snakeCells.Count; j++)
                {
                    if (_snakeStructOnScreen[i].snakeCells[j] == cellIndex)
                    {
                        snakeIndexes.Add(i);
                    }
                }
            }
        }

        return snakeIndexes;
    }

    private int Convert2Dto1D(Vector2 coord, int cols)
    {
        // Example: (3, 2) with 10 columns gives 2 * 10 + 3 = 23.
        return (int)(coord.y * cols + coord.x);
    }

    private Vector2 Convert1Dto2D(int index, int cols)
    {
        Vector2 coord = Vector2.zero;
        // Integer division already truncates; with 10 columns, index 23 gives y 2 and x 3.
        coord.y = Mathf.Floor(index / cols);
        coord.x = index - coord.y * cols;
        return coord;
    }

    private void CreateStatementPostitText(int lengthOfSnake, int weightOfSnake)
    {
        // Turns the length and weight values into translation ids and sets them as the post-it
        // translator's parameters, length first.
        string[] enunciatTranslationID = {TextTranslator.ValueToId(lengthOfSnake), TextTranslator.ValueToId(weightOfSnake) };
        _textTranslator.Parameters = enunciatTranslationID;
    }

    public void StartHelpCoroutine(int id, string[] param)
    {
        StartCoroutine(HelpAudio(id, param));
    }

    /// <summary>
    /// Shows help text id from _helpTexts, waits 2 seconds, then may replace and replay the
    /// statement voice.
    /// </summary>
    public IEnumerator HelpAudio(int id, string[] param)
    {
        // AutoPlay stays off after the wait for ids above 5, because only the two branches below
        // switch it back on.
        StatementTextComponent.AutoPlay = false;

        HelpComponent.ShowHelpText(_helpTexts[id], param, Core.UI.Others.UIBaffle.BaffleType.vertical);
        yield return new WaitForSeconds(2f);

        // Ids 3 to 5 and ids below 3 each set a different fixed statement text and play it.
        if (id >= 3 && id <= 5)
        {
            StatementTextComponent.Translator.SetImmediate("S2161");
            StatementTextComponent.AutoPlay = true;
            StatementTextComponent.SoundTranslator.Play();
        } else if (id < 3)
        {
            StatementTextComponent.Translator.SetImmediate("S2045");
            StatementTextComponent.AutoPlay = true;
            StatementTextComponent.SoundTranslator.Play();
        }



    }
}
