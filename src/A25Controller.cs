/*
 * Runs a grid exercise in which the player taps the cell whose row legend combined with its column
 * legend, by the pack's '*' or '+', equals the current statement's number. Each pack in
 * _packParameters gives the legends and the operation, and the grid is treated as square with
 * _leftLegends.Length rows and columns. SelectCell checks a tapped cell, writes the number into it
 * when correct, and passes the result to ManageResultCoroutine, which calls the base submit.
 * HelpModeCoroutine finds the first free matching cell with FindSolution, walks selectors along
 * its row and then down its column, and runs on its own for the first statement. Numbers written
 * into cells are cleared only on a pack reset, so filled cells stay unavailable to later
 * statements.
 */
using System.Collections;
using Core.Contents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A25Controller : Applet
{
    [SerializeField] private PackParameters[] _packParameters;
    [SerializeField] private Image[] _selectors;
    [SerializeField] private RowCells[] _cells;
    [SerializeField] private TextMeshProUGUI _statementField;
    [SerializeField] private TextMeshProUGUI _operationLegend;
    [SerializeField] private int[] _statements;
    [SerializeField] private TextMeshProUGUI _resultField;
    [SerializeField] private TextMeshProUGUI[] _topLegends;
    [SerializeField] private TextMeshProUGUI[] _leftLegends;
    [SerializeField] private GameObject _handTutorial;

    /// <summary>
    /// Row and column of the cell being checked, with -1 for none; IsInputOk reads it.
    /// </summary>
    private int[] _actualCell = new int[2];
    /// <summary>
    /// Marks cells already answered for the current statement; it is reallocated in each
    /// LoadStatement.
    /// </summary>
    private bool[,] _selectedCells;
    /// <summary>
    /// Column (x) and row (y) of the answer found by the last help run; ManageResultCoroutine
    /// writes the number there after a wrong answer at step 2.
    /// </summary>
    private Vector2 _lastSolution = Vector2.zero;
    private bool _isSelected;
    /// <summary>
    /// Mirrors the UI lock through the events hooked in Start so SelectCell can ignore taps during
    /// animations.
    /// </summary>
    private bool _isLocked;
    private bool _isHelpMode = false;

    [System.Serializable]
    private struct PackParameters
    {
        public int[] _topLegends;
        public int[] _lefLegends;
        /// <summary>
        /// '*' or '+'; for any other character the computed value stays 0 in IsInputOk and -1 in
        /// FindSolution.
        /// </summary>
        public char _operationType;
        public int _statementsLength;
    }

    [System.Serializable]
    private struct RowCells
    {
        public Transform[] _columns;
    }

    private Color _correctCell = new Color(0, 255f, 0f, 0.5f);
    private Color _wrongCell = new Color(255f, 0f, 0f, 0.5f);
    private Color _helpCell = new Color(0f, 0f, 200f, 0.5f);

    private void Start()
    {
        OnInit();
        LoadStatement();
        StatementTextComponent.Translator.SetImmediate("S106");
        UI.OnLockEvent += () =>
        {
            _isLocked = true;
        };
        
        UI.OnUnlockEvent += () =>
        {
            _isLocked = false;
        };
    }

    protected override void OnPackIsReset()
    {
        base.OnPackIsReset();
        // Uses _leftLegends.Length for both dimensions, matching the square array made in
        // LoadStatement.
        for (int i = 0; i < _leftLegends.Length; i++)
        {
            for (int j = 0; j < _leftLegends.Length; j++)
            {
                _selectedCells[i, j] = false;
            }
        }

        for (int i = 0; i < _cells.Length; i++)
        {
            for (int j = 0; j < _cells[i]._columns.Length; j++)
            {
                _cells[i]._columns[j].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "";
            }
        }
    }

    /// <summary>
    /// The first selector shows the result colour for 2 seconds; at step 2 a wrong answer fills the
    /// help solution's cell so the correct place is shown.
    /// </summary>
    private IEnumerator ManageResultCoroutine(bool result)
    {
        LastResult = result;
        _selectors[0].color = result ? _correctCell : _wrongCell;

        // Calls the base submit straight away, before the feedback delay, using the LastResult set
        // above.
        OnSubmitButtonClick();

        yield return new WaitForSeconds(2f);
        if (CurrentStep == 2)
        {
            if (!result)
            {
                _selectedCells[(int)_lastSolution.y, (int)_lastSolution.x] = true;
                _cells[(int)_lastSolution.y]._columns[(int)_lastSolution.x].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _statements[CurrentStatement].ToString();
            }
        }
        _selectors[0].gameObject.SetActive(false);
    }

    protected override void HelpAction(bool calledByHelper)
    {
        // A help request is ignored while a help animation is already running.
        if (_isHelpMode) return;
        base.HelpAction(calledByHelper);
        StartCoroutine(HelpModeCoroutine());
    }

    private IEnumerator HelpModeCoroutine()
    {
        LockUI();
        _isHelpMode = true;
        int iterator = 0;
        
        if (IsFirstStatement)
        {
            // On the first statement the walk waits until the statement's audio clips have played.
            yield return new WaitForSeconds(StatementTextComponent.SoundTranslator.ClipsDuration);
        }

        FindSolution(_statements[CurrentStatement], _packParameters[CurrentPack]._operationType, out var x, out var y);
        _lastSolution = new Vector2(x, y);

        // Places one selector on each cell left of the solution in its row, 0.75 seconds apart;
        // the solution at column 1, row 0 uses one selector here and one below, taking 1.5
        // seconds.
        for (int i = 0; i < x; i++)
        {
            if (!_selectors[iterator].gameObject.activeSelf) _selectors[iterator].gameObject.SetActive(true);
            _selectors[iterator].color = _helpCell;
            _selectors[iterator].transform.position = _cells[y]._columns[i].position;
            iterator++;
            yield return new WaitForSeconds(0.75f);
        }

        // Then walks down the solution's column from row 0 to its row, colouring the last cell as
        // correct, so x + y + 1 selectors are needed.
        for (int i = 0; i <= y; i++)
        {
            if (!_selectors[iterator].gameObject.activeSelf) _selectors[iterator].gameObject.SetActive(true);
            if (i == y)
            {
                _selectors[iterator].color = _correctCell;
                if (IsFirstStatement)
                {
                    _handTutorial.SetActive(true);
                    _handTutorial.transform.position = _cells[i]._columns[x].position;
                }
            }
            else
            {
                _selectors[iterator].color = _helpCell;
            }
            _selectors[iterator].transform.position = _cells[i]._columns[x].position;
            iterator++;
            yield return new WaitForSeconds(0.75f);
        }

        for (int i = 0; i < iterator; i++)
        {
            _selectors[i].gameObject.SetActive(false);
        }

        UnLockUI();
        _isHelpMode = false;
        yield break;
    }

    private void SubmitResult(bool result)
    {
        _isSelected = false;
        StartCoroutine(ManageResultCoroutine(result));
    }

    /// <summary>
    /// Takes "row,column", e.g. "2,1". The hand tutorial hides on any tap during the first
    /// statement, even one ignored by the next check.
    /// </summary>
    public void SelectCell(string cell)
    {
        if (IsFirstStatement)
        {
            _handTutorial.SetActive(false);
        }
        
        if (_isHelpMode || CurrentState == State.completed || _isLocked) return;

        string[] coordenates = cell.Split(',');
        int[] rc = new int[coordenates.Length];

        for (int i = 0; i < coordenates.Length; i++)
        {
            rc[i] = GetIntFromString(coordenates[i]);
        }
        
        Transform cellSelected = GetCell(rc[0], rc[1]);
        var textVal = cellSelected.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        
        // Cells that already show a number cannot be chosen again.
        if (!string.IsNullOrEmpty(textVal.text)) return;

        if (!_selectors[0].gameObject.activeSelf) _selectors[0].gameObject.SetActive(true);

        _selectors[0].transform.position = cellSelected.position;
        if (!_isSelected) _isSelected = true;
        
        _actualCell[0] = rc[0];
        _actualCell[1] = rc[1];
        bool isValid = IsInputOk();
        
        if (isValid)
        {
            _selectedCells[rc[0], rc[1]] = true;
            textVal.text = _statements[CurrentStatement].ToString();
        }
        else
        {
            // A wrong cell clears the current coordinates so nothing is left marked.
            _actualCell[0] = _actualCell[1] = -1;
        }
        SubmitResult(isValid);
    }

    private Transform GetCell(string cell)
    {
        string[] coordenates = cell.Split(',');
        return _cells[GetIntFromString(coordenates[0])]._columns[GetIntFromString(coordenates[1])];
    }

    private Transform GetCell(int row, int column)
    {
        return _cells[row]._columns[column];
    }

    /// <summary>
    /// int.Parse throws FormatException on text that is not an integer.
    /// </summary>
    private int GetIntFromString(string value)
    {
        return int.Parse(value);
    }

    /// <summary>
    /// Scans rows top to bottom and columns left to right for the first cell whose value equals
    /// statementN and is neither marked nor showing text, returning x as column and y as row.
    /// </summary>
    private void FindSolution(int statementN, char operationType, out int x, out int y)
    {
        x = y = 0;
        bool found = false;
        int myStatement = -1;

        while (!found && y < _cells.Length)
        {
            x = 0;
            while (x < _cells[y]._columns.Length)
            {
                switch (operationType)
                {
                    case '*':
                        myStatement = _packParameters[CurrentPack]._lefLegends[y] * _packParameters[CurrentPack]._topLegends[x];
                        break;
                    case '+':
                        myStatement = _packParameters[CurrentPack]._lefLegends[y] + _packParameters[CurrentPack]._topLegends[x];
                        break;
                }

                // With '+', left legends [1,2], top legends [3,4] and target 5, cell (row 0,
                // column 0) gives 4 and (row 0, column 1) gives 5, so x = 1 and y = 0.
                found = myStatement == statementN && !_selectedCells[y, x];

                if (found)
                {
                    if (!string.IsNullOrEmpty(GetCell(y,x).GetChild(0).GetComponent<TextMeshProUGUI>().text))
                    {
                        found = false;
                    }
                }

                if (found)
                {
                    // The break leaves only the column loop; the y++ that follows still runs,
                    // which the y-- below undoes.
                    break;
                }
                x++;
            }
            y++;
        }

        if (found)
        {
            y--;
        }
        else
        {
            // Throws when no free cell holds the target, such as when every matching cell is
            // already filled.
            throw new System.Exception("Solution not found");
        }       
    }

    protected override void LoadStatement()
    {
        base.LoadStatement();
        // Top legends are filled with the same count as the left ones, so both arrays and each
        // pack's legend arrays need at least _leftLegends.Length entries.
        for (int i = 0; i < _leftLegends.Length; i++)
        {
            _leftLegends[i].text = _packParameters[CurrentPack]._lefLegends[i].ToString();
            _topLegends[i].text = _packParameters[CurrentPack]._topLegends[i].ToString();
        }

        _selectedCells = new bool [_leftLegends.Length, _leftLegends.Length];

        for (int i = 0; i < _leftLegends.Length; i++)
        {
            for (int j = 0; j < _leftLegends.Length; j++)
            {
                _selectedCells[i, j] = false;
            }
        }

        _operationLegend.text = _packParameters[CurrentPack]._operationType.ToString();
        _actualCell[0] = _actualCell[1] = -1;
        _statementField.text = _statements[CurrentStatement].ToString();
        
        _handTutorial.SetActive(false);
        
        // The first statement starts help on its own to demonstrate where to tap.
        if (IsFirstStatement)
            StartCoroutine(HelpModeCoroutine());
    }

    /// <summary>
    /// The left legend is indexed by the row in _actualCell[0] and the top legend by the column in
    /// _actualCell[1]; a matching value on a cell already marked still counts as wrong.
    /// </summary>
    private bool IsInputOk()
    {
        var result = 0;
        switch (_packParameters[CurrentPack]._operationType)
        {
            case '*':
                result = _packParameters[CurrentPack]._lefLegends[_actualCell[0]] *
                         _packParameters[CurrentPack]._topLegends[_actualCell[1]];
                break;
            case '+':
                result = _packParameters[CurrentPack]._lefLegends[_actualCell[0]] +
                         _packParameters[CurrentPack]._topLegends[_actualCell[1]];
                break;
        }
        
        return _statements[CurrentStatement] == result && !_selectedCells[_actualCell[0], _actualCell[1]];
    }
}
