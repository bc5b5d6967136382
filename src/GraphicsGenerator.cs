/*
 * Builds a point chart inside a UI grid from one of several serialized statements.
 * GenerateStatement clears the previous chart and picks the statement by index. It then sizes the
 * grid cells, generates the Y axis values and one value per column, fills the title and axis tags,
 * and instantiates the Y labels, grid lines and X labels. A coroutine waits for the end of the
 * frame so the GridLayoutGroup has placed those cells, then turns the layout off and places one
 * dot per column between the recorded bottom and top lines, linking each dot to the previous one.
 * The chart state lives in the _grid struct field, whose methods change it in place.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Core.TranslationModule.Components;
public class GraphicsGenerator : MonoBehaviour
{
    private const string SIMPLE_ID = "S";
    private const string COMPOST_ID = "C";
    private const string NUMBER_ID = "N";
    private const  float TITTLE_OFFSET = 50f;
    private const float TAG_X_OFFSET = 50f;
    [Header("Grid")]
    [SerializeField] private GridLayoutGroup _gridLayout;
    [SerializeField] private RectTransform _rectTransformGridLayout;
    [SerializeField] private GameObject _gameobjectGridContainer;

    [Header("Prefabs graphics")]
    [SerializeField] private GameObject _prefabLine;
    [SerializeField] private GameObject _prefabValueX;
    [SerializeField] private GameObject _prefabValueY;
    [SerializeField] private TextMeshProUGUI _tmproPrefabValue;
    [SerializeField] private GameObject _dot;

    [Header("TagContainers")]
    [SerializeField] private TextMeshProUGUI _tmproTittle;
    [SerializeField] private RectTransform _rectTransformTagTittle;
    [SerializeField] private TextMeshProUGUI _tmproTagX;
    [SerializeField] private RectTransform _rectTransformTagX;
    [SerializeField] private TextMeshProUGUI _tmproTagY;
    [SerializeField] private RectTransform _rectTransformTagY;
    [Header("Statements")]
    [SerializeField] private Statement[] _statements;

    private Grid _grid;
    private Statement _actualStatement;

    public Statement ActualStatement { get => _actualStatement;}
    public Grid GeneratedGrid { get => _grid; }

    /// <summary>
    /// True when the content contains any of the three identifier letters, matched
    /// case-sensitively. Only such strings go through the translation lookup, so plain numbers are
    /// shown as they are.
    /// </summary>
    private bool NeedsTranslation(string content) { return content.Contains(SIMPLE_ID) || content.Contains(COMPOST_ID) || content.Contains(NUMBER_ID); }

    /// <summary>
    /// Configuration of one exercise, set in the Inspector: question texts, grid size in rows
    /// (NumeroFiles) and columns (NumeroColumnes), value range and step (ModuleValues), X labels
    /// and tag keys. ValorsX needs at least NumeroColumnes entries, since column generation indexes
    /// it by column.
    /// </summary>
    [System.Serializable]
    public struct Statement
    {
        [Header("Questions")]
        [SerializeField] private string _firstQuestion;
        [SerializeField] private string _secondQuestion;
        [SerializeField] private string _thirdQuestion;

        [Header("Size of grid")]
        [SerializeField] private int _numeroFiles;
        [SerializeField] private int _numeroColumnes;

        [Header("Values of grid")]
        [SerializeField] private int _valorMinim;
        [SerializeField] private int _valorMaxim;
        [SerializeField] private int _moduleValues;
        [SerializeField]  private string[] _valorsX;

        [Header("Tags")]       
        [SerializeField] private string _tittle;       
        [SerializeField] private string _tagX;      
        [SerializeField] private string _tagY;
        public string FirstQuestion { get => _firstQuestion;}
        public string SecondQuestion { get => _secondQuestion;}
        public string ThirdQuestion { get => _thirdQuestion;}
        public int NumeroFiles { get => _numeroFiles;}
        public int NumeroColumnes { get => _numeroColumnes;}
        public int ValorMinim { get => _valorMinim;  }
        public int ValorMaxim { get => _valorMaxim;}
        public string[] ValorsX { get => _valorsX;}
        public int ModuleValues { get => _moduleValues; }
        public string Tittle { get => _tittle; }
        public string TagX { get => _tagX; }
        public string TagY { get => _tagY; }
    }

    /// <summary>
    /// One chart column: its X label, its generated value, and the line transforms from the top and
    /// bottom rows, which InstanciateDots uses as the ends of the value scale.
    /// </summary>
    public struct Column
    {
        private string _identifier;
        private int _value;
        private Transform _topPosition;
        private Transform _bottomPosition;

        public string Identifier { get => _identifier; set => _identifier = value; }
        public int Value { get => _value; set => _value = value; }
        public Transform TopPosition { get => _topPosition; set => _topPosition = value; }
        public Transform BottomPosition { get => _bottomPosition; set => _bottomPosition = value; }
    }

    /// <summary>
    /// Grid is a struct, so its mutating methods only affect the stored chart because they are
    /// called directly on the _grid field; a local copy would be changed instead. Column writes go
    /// through the array, which the copy would share.
    /// </summary>
    public struct Grid
    {
        private int _statementGrid;
        private int[] _valuesY;
        private Column[] _columns;

        /// <summary>
        /// Indexes into Columns of the current highest and lowest value; SetupGridValues resets
        /// both to 0 before columns are generated.
        /// </summary>
        private int _idColumnHighestValue;
        private int _idColumnLowestValue;

        public int StatementGrid { get => _statementGrid; }
        public int[] ValuesY { get => _valuesY; set => _valuesY = value; }
        public Column[] Columns { get => _columns; set => _columns = value; }
        public int IdColumnHighestValue { get => _idColumnHighestValue; set => _idColumnHighestValue = value; }
        public int IdColumnLowestValue { get => _idColumnLowestValue; set => _idColumnLowestValue= value; }

        public Column GetColumnValue(int columnNumber)
        {
            return _columns[columnNumber];
        }
        public string[] GetColumnsIdentifiers()
        {
            string[] identifiers = new string[_columns.Length];
            for(int i = 0; i  < _columns.Length; i++)
            {
                identifiers[i] = _columns[i].Identifier;
            }
            return identifiers;
        }

        /// <summary>
        /// Called once per new column to keep one column the strict maximum. A higher value moves
        /// the index and returns true. On a tie at ValorMaxim the new column drops one step; if
        /// that would equal the lowest column, the lowest drops one step too. On a tie below the
        /// maximum, the existing highest rises one step, e.g. step 10, highest 60, new column 60:
        /// highest becomes 70. Ties return false.
        /// </summary>
        public bool CheckIsHighest(int valueToCheck, int positionOnArray, Statement _actualStatement)
        {
            if (_columns[IdColumnHighestValue].Value < _columns[positionOnArray].Value)
            {
                IdColumnHighestValue = positionOnArray;
                return true;
            }
            else if(_columns[IdColumnHighestValue].Value == _columns[positionOnArray].Value)
            {
                if(_columns[positionOnArray].Value== _actualStatement.ValorMaxim)
                {
                    if (_columns[positionOnArray].Value - _actualStatement.ModuleValues == _columns[IdColumnLowestValue].Value)
                    {
                        _columns[IdColumnLowestValue].Value -= _actualStatement.ModuleValues;
                        _columns[positionOnArray].Value -= _actualStatement.ModuleValues;
                    }
                    else
                    {
                        _columns[positionOnArray].Value -= _actualStatement.ModuleValues;
                    }
                }
                else
                { 
                    _columns[IdColumnHighestValue].Value += _actualStatement.ModuleValues; 
                }
            }
            return false;
        }
        /// <summary>
        /// Mirror of CheckIsHighest for the minimum. A lower value moves IdColumnLowestValue and
        /// returns true. On a tie at ValorMinim the new column rises one step, and the highest
        /// column rises too if the raised value would equal it. Otherwise the existing lowest drops
        /// one step.
        /// </summary>
        public bool CheckIsLowest(int valueToCheck, int positionOnArray, Statement _actualStatement)
        {
            if (_columns[IdColumnLowestValue].Value > _columns[positionOnArray].Value)
            {
                IdColumnLowestValue = positionOnArray;
                return true;
            }
            else if (_columns[IdColumnLowestValue].Value == _columns[positionOnArray].Value)
            {
                if (_columns[positionOnArray].Value == _actualStatement.ValorMinim)
                {
                    if (_columns[positionOnArray].Value + _actualStatement.ModuleValues == _columns[IdColumnHighestValue].Value)
                    {
                        _columns[IdColumnHighestValue].Value += _actualStatement.ModuleValues;
                        _columns[positionOnArray].Value += _actualStatement.ModuleValues;
                    }
                    else
                    {
                        _columns[positionOnArray].Value += _actualStatement.ModuleValues;
                    }
                }
                else
                {
                    _columns[IdColumnLowestValue].Value -= _actualStatement.ModuleValues;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Order matters: CleanGrid re-enables the layout before new cells are added, SetupGridValues
    /// fills ValuesY and Columns that GenerateGraphics reads, and GenerateGraphics records the top
    /// and bottom line transforms the dot coroutine needs. statement indexes _statements directly.
    /// </summary>
    public void GenerateStatement(int statement)
    {       
        CleanGrid();
        _actualStatement = _statements[statement];      
        SetupGridSize();
        SetupGridValues(statement);
        SetTagsToFields();
        GenerateGraphics();

        StartCoroutine(InstanciateDots());       
    }
    private void SetupGridSize()
    {
        // One extra cell width is reserved for the Y label column, e.g. a 600 wide rect with 5
        // columns gives cells 100 wide.
        float desiredWidth = _rectTransformGridLayout.rect.width/(_actualStatement.NumeroColumnes+1);
        _gridLayout.cellSize = new Vector2(desiredWidth, _gridLayout.cellSize.y);

        // Height gives 50 per row plus one extra row for the X labels.
        _rectTransformGridLayout.sizeDelta = new Vector2(_rectTransformGridLayout.sizeDelta.x, (_actualStatement.NumeroFiles+1) * 50);

        // The title sits above the grid's top edge and the X tag below its bottom edge, each
        // TITTLE_OFFSET away.
        _rectTransformTagTittle.localPosition = _rectTransformGridLayout.localPosition + Vector3.up * (_rectTransformGridLayout.sizeDelta.y/2f + TITTLE_OFFSET);
        _rectTransformTagX.localPosition = _rectTransformGridLayout.localPosition-Vector3.up * (_rectTransformGridLayout.sizeDelta.y / 2f + TITTLE_OFFSET);
    }
    private void SetupGridValues(int statement)
    {
        _grid.IdColumnHighestValue = 0;
        _grid.IdColumnLowestValue = 0;

        _grid.ValuesY = GenerateYValues(_actualStatement.ValorMinim, _actualStatement.ValorMaxim, _actualStatement.NumeroFiles);
        // Statement index 1 uses the shaped generator; every other index uses uniform random
        // values.
        if (statement != 1)
        {
            GenerateRandomNumbers();
        }
        else
        {
            GenerateRandomNumbersControled();
        }
    }
    private void GenerateRandomNumbers()
    {
        _grid.Columns = new Column[_actualStatement.NumeroColumnes];
        for (int i = 0; i < _actualStatement.NumeroColumnes; i++)
        {
            _grid.Columns[i].Identifier = _actualStatement.ValorsX[i];
            // A random float between min/step and max/step is truncated and multiplied back, so
            // values are multiples of ModuleValues; e.g. min 0, max 100, step 10: a draw of 7.3
            // becomes 70.
            _grid.Columns[i].Value = (int)UnityEngine.Random.Range((float)_actualStatement.ValorMinim / (float)_actualStatement.ModuleValues, (float)_actualStatement.ValorMaxim / (float)_actualStatement.ModuleValues) * _actualStatement.ModuleValues;

            // The lowest check only runs when the column did not become the new highest. For the
            // first column both indexes are 0, so the column is compared with itself and takes the
            // tie branches.
            if (!_grid.CheckIsHighest(_grid.Columns[i].Value, i, _actualStatement))
            {
                _grid.CheckIsLowest(_grid.Columns[i].Value, i, _actualStatement);
            }
        }
    }
    private void GenerateRandomNumbersControled()
    {
        _grid.Columns = new Column[_actualStatement.NumeroColumnes];
        for (int i = 0; i < _actualStatement.NumeroColumnes; i++)
        {
            _grid.Columns[i].Identifier = _actualStatement.ValorsX[i];
            // The value is the distance to the nearer end times the step, giving a rise and fall:
            // 5 columns with step 10 give 0, 10, 20, 10, 0 before the random extra step.
            _grid.Columns[i].Value = (i < (_actualStatement.NumeroColumnes-1)-i ? i : (_actualStatement.NumeroColumnes - 1) -i) * _actualStatement.ModuleValues;
            if (UnityEngine.Random.value > 0.5f)
            {
                _grid.Columns[i].Value += _actualStatement.ModuleValues;
            }
            if (!_grid.CheckIsHighest(_grid.Columns[i].Value, i, _actualStatement))
            {
                _grid.CheckIsLowest(_grid.Columns[i].Value, i, _actualStatement);
            }
        }
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so old children still exist during the rest of
    /// this call. The layout group is re-enabled because InstanciateDots turns it off.
    /// </summary>
    private void CleanGrid()
    {
        foreach (Transform child in _gameobjectGridContainer.transform)
        {
            Destroy(child.gameObject);
        }
        _gridLayout.enabled = true;
    }
    private void SetTagsToFields()
    {
        // Each tag is looked up as a translation key and falls back to the raw text when no entry
        // is found.
        string currentLanguageValue=TextTranslator.GetCurrentLanguageValue(_actualStatement.Tittle,0,out bool wasFound);
        _tmproTittle.text= wasFound ? currentLanguageValue : _actualStatement.Tittle;
        currentLanguageValue = TextTranslator.GetCurrentLanguageValue(_actualStatement.TagX, 0, out wasFound);
        _tmproTagX.text = wasFound ? currentLanguageValue : _actualStatement.TagX;
        currentLanguageValue = TextTranslator.GetCurrentLanguageValue(_actualStatement.TagY, 0, out wasFound);
        _tmproTagY.text = wasFound ? currentLanguageValue : _actualStatement.TagY;
    }
    /// <summary>
    /// Spreads rows values evenly from minValue to maxValue inclusive; e.g. 0 to 100 with 5 rows
    /// gives 0, 25, 50, 75, 100. rows is a float, so the division is not integer division.
    /// </summary>
    private int[] GenerateYValues(int minValue, int maxValue, float rows)
    {
        int[] valuesToReturn = new int[(int)rows];
        for (int row = 0; row < rows; row++)
        {
            valuesToReturn[row]=(int)(row/(rows-1) * (maxValue -minValue))+minValue ;
        }
        return valuesToReturn;
    }
    private void GenerateGraphics()
    {
        // The layout fills cells from the top, so rows are built from the highest Y index down to
        // 0.
        for (int i = 0; i < _actualStatement.NumeroFiles; i++)
        {
            InstantiateRow(_actualStatement.NumeroColumnes, _actualStatement.NumeroFiles-1-i);
        }
        // The corner cell under the Y labels; an empty string, unlike null, still gets a text
        // child. The X labels follow on the bottom row.
        InstantiatePrefabOnGrid(_prefabValueY, "");
        for(int i = 0; i< _actualStatement.NumeroColumnes; i++)
        {
            InstantiatePrefabOnGrid(_prefabValueX, _grid.Columns[i].Identifier);
        }
    }

    private IEnumerator InstanciateDots()
    {
        // Waits until the layout group has positioned the newly created cells, then disables it so
        // the dots added to the same container are not laid out as cells.
        yield return new WaitForEndOfFrame();
        _gridLayout.enabled = false;

        GameObject dotToConect = null; 
        for(int i = 0; i< _grid.Columns.Length; i++)
        {
            // The vector runs from the column's bottom row line to its top row line. The dot sits
            // at the fraction (Value - ValorMinim)/(ValorMaxim - ValorMinim) along it, e.g. value
            // 70 in 0..100 puts it 70% up.
            Vector3 gridHeight = _grid.Columns[i].TopPosition.position - _grid.Columns[i].BottomPosition.position;
            GameObject dot = InstantiatePrefabOnGrid(_dot);
            dot.SetActive(true);
            dot.transform.position = _grid.Columns[i].BottomPosition.position + gridHeight * ((float)(_grid.Columns[i].Value-_actualStatement.ValorMinim)/(float)(_actualStatement.ValorMaxim - _actualStatement.ValorMinim));

            // Each dot after the first gets the previous dot's transform through DotsConexion,
            // chaining the dots in column order.
            if(dotToConect!=null)
            {               
                dot.GetComponent<DotsConexion>().TransformDot = dotToConect.transform;
            }
            dotToConect = dot;
        }
    }
    /// <summary>
    /// Adds one row: its Y label, then one line cell per column. Lines in the top row (idValuesY ==
    /// NumeroFiles - 1) and the bottom row (0) are stored on each column as the ends of the scale.
    /// </summary>
    private void InstantiateRow(int columns, int idValuesY)
    {       
        InstantiatePrefabOnGrid(_prefabValueY, _grid.ValuesY[idValuesY].ToString());
        for (int i = 0; i < columns; i++)
        {
           GameObject line = InstantiatePrefabOnGrid(_prefabLine);
            if(idValuesY== _actualStatement.NumeroFiles -1)
            {
                _grid.Columns[i].TopPosition = line.transform;
            }
            else if(idValuesY==0)
            {
                _grid.Columns[i].BottomPosition = line.transform;
            }
        }
    }
    /// <summary>
    /// Instantiates a prefab as a child of the grid container. When content is non-null, a text
    /// child shows it, translated only if NeedsTranslation matches and an entry is found.
    /// </summary>
    private GameObject InstantiatePrefabOnGrid(GameObject prefab, string content=null)
    {
        GameObject prefabGenerated= Instantiate(prefab, _gameobjectGridContainer.transform);
        if (content != null)
        {
            TextMeshProUGUI textPrefab=null;
            textPrefab = Instantiate(_tmproPrefabValue,  prefabGenerated.transform);
            if (NeedsTranslation(content))
            {                
                string currentLanguageValue = TextTranslator.GetCurrentLanguageValue(content, 0, out bool wasFound);
                textPrefab.text = wasFound ? currentLanguageValue : content;
            }
            else
            {
                textPrefab.text = content;
            }
            textPrefab.enabled= true;
        }
        return prefabGenerated;
    }
}
