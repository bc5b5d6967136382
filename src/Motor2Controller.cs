/*
 * Runs one math activity screen. For the current Variation it builds a statement, lays out its
 * images or text, checks the learner's answer and plays feedback before the next statement.
 * LoadStatement first asks the variations manager for a Statement and uses the built-in
 * GenerateStatement switch only when that returns null; either way the Statement's Result list is
 * the answer key. The active InputType decides which widget Update watches to show the submit
 * button, how IsInputOk builds the learner's Result, and which feedback coroutine runs. The retry
 * coroutines run before the last step and the result coroutines on it; both subscribe
 * EndOfStatementAnimation to the animation queue, and that handler later removes LoadStatement's
 * UnLockUI subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Contents.Motors.Motor2;
using Core.Contents;
using static Definitions.General;
using Utils;
using Contents.Motors;
using Contents.Motors.Commons;

public class Motor2Controller : Applet
{
    /// <summary>
    /// Maps each InputType to the check that shows or hides the submit button. Start builds it and
    /// Update calls it every frame, so every enum value needs an entry or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<InputType, UnityAction> _submitCheck;

    /// <summary>
    /// Answer key for one statement: optional sprites that LoadStatement lays out in the grid, plus
    /// the list of Result values that count as correct.
    /// </summary>
    [Serializable] public class Statement
    {
        private Sprite[] _images;
        /// <summary>
        /// Null until one of the SetResults overloads runs, so AddResults, IsInputOk and GetResults
        /// users all need a SetResults call first.
        /// </summary>
        private List<Result> _results;

        public void SetResults(Result result)
        {
            // Replaces any earlier key with a one-item list. Case 223 in GenerateStatement relies
            // on this: it sets 100, then the extracted value, then overwrites it again with
            // another slice of the picture text.
            _results = new List<Result>() { result };
        }

        public void SetResults(List<Result> results)
        {
            // Keeps the caller's list object itself, so later changes to that list also change
            // this statement's answer key.
            _results = results;
        }

        public void AddResults(Result result)
        {
            _results.Add(result);
        }

        public void AddResults(List<Result> result)
        {
            // Appends to the existing list, which must already have been created by SetResults.
            _results.AddRange(result);
        }

        public Sprite[] Images { get => _images; set => _images = value; }
        
        /// <summary>
        /// Accepts the input when Compare on any stored Result returns true for it; an empty list
        /// rejects every input.
        /// </summary>
        public bool IsInputOk(Result inputResult)
        {
            foreach (Result result in _results)
            {
                if (result.Compare(inputResult))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the live list. LoadStatement shows a random entry from it, while
        /// ForceSubmitResultClick always uses entry 0.
        /// </summary>
        public List<Result> GetResults { get { return _results; } }
    }

    private bool _firstTime = true;

    //Different inputs types we can use...
    public enum InputType
    {
        /// <summary>
        /// Each value needs an entry in _submitCheck and a branch in IsInputOk, LoadStatement,
        /// OnSubmitButtonClick and ForceSubmitResultClick. Adding a value means adding all of
        /// these.
        /// </summary>
        INPUT_FIELD,
        FRACTION_INPUT_FIELD,
        COORDINATES_INPUT_FIELD,
        CUSTOM_INPUT
    }

    /// <summary>
    /// Cached wait objects that are reused on every answer. The 2.5 s wait keeps a wrong final
    /// answer and its correction on screen. The 1.5 s wait holds the green or red colour before a
    /// retry or before the statement closes.
    /// </summary>
    readonly WaitForSeconds TRUCK_WAIT_TIME = new WaitForSeconds(2.5f);
    readonly WaitForSeconds CORRECTION_ANIMATION = new WaitForSeconds(1.5f);

    [Header("Motor 2 Attributes")]
    [SerializeField] private Image _centerImg = null;   

    [SerializeField] private RectTransform _distanceMeasurer = null;
    
    [SerializeField] private TextMeshProUGUI _resultShowEnd = null;
    [SerializeField] private Image _secondaryImage = null;
    [SerializeField] private Image _secondaryImage_2 = null;
    [SerializeField] private GameObject _imagePrefab = null;
    [SerializeField] private CapacityMeasurer _capacityMeasurer = null;

    [SerializeField] private Image _imageContainerPrefab = null;
    [SerializeField] private GameObject _whiteBackground = null;
    [SerializeField] private Image _inputFieldBackground = null;
    [SerializeField] private Button _widgetsButton = null;

    #region GroupingModule
    /// <summary>
    /// Sprites for grouping variations 236 to 240, one per group size; 240 reuses the tens sprite
    /// with a smaller count range.
    /// </summary>
    [Serializable] struct GroupingImagesType
    {
        public Sprite tensGroup;
        public Sprite hundredGroup;
        public Sprite thosuandGroup;
        public Sprite tenThousandGroup;
    }
    #endregion

    //Props
    public bool IsTextBox { get; set; }

    public GameObject WhiteBackground { get => _whiteBackground; }
    public Image ImageContainerPrefab { get => _imageContainerPrefab; }
    public Image CenterImg { get => _centerImg; }
    public Image SecondaryImage { get => _secondaryImage; }

    /// <summary>
    /// Exposes the inherited InputField to other components under this name.
    /// </summary>
    public QuavezoInputField StatementInputField { get { return InputField; } }

    /// <summary>
    /// White with zero alpha, so an image that stays active draws nothing; cases 169 and 223 to 227
    /// use it on the center image.
    /// </summary>
    public Color TransparentColor { get; } = new Color(1, 1, 1, 0);

    public InteractiveFraction FractionInput { get { return _interactiveFraction; } }
    public MultipleInputFields MultipleInputField { get { return _multipleInputField; } }
    public CustomInputField CustomInput { get { return _customInputField; } }
    public Button WidgetsButton { get => _widgetsButton; }
    public InputType CurrentInputType { get => _currentInputType; }


    //Random
    private bool _isReady = false;
    private bool _resultPlaying = false;

    // Dependencies
    [SerializeField] private Motor2Controller.GroupingImagesType _groupingImages;
    [SerializeField] private M2Dependencies _dependencies;
    [SerializeField] private InteractiveFraction _interactiveFraction;
    [SerializeField] private MultipleInputFields _multipleInputField;
    [SerializeField] private CustomInputField _customInputField;

    // Variations Manager
    private M2VariationsManager _variationManager;
    /// <summary>
    /// Builds the multiplication help text. GenerateStatement resets it for each statement, and
    /// StartHelp queries it with the stored table and multiplier.
    /// </summary>
    [SerializeField] private MultiplicationTablesHelpController _multiplicationTablesHelpController = new MultiplicationTablesHelpController();
    private string _numericResult_variations50_57;

    
    /// <summary>
    /// Statement currently being answered. IsInputOk, the coordinate feedback, LoadStatement's
    /// answer display and ForceSubmitResultClick all read its results.
    /// </summary>
    Statement _targetStatement;
    
    InputType _currentInputType;
    Color[] _colors = new Color[] { new Color32(44, 80, 255, 255), new Color32(255, 150, 97, 255), new Color32(63, 239, 67, 255), new Color32(255, 51, 51, 255), new Color32(75, 230, 234, 255), new Color32(255, 114, 216, 255) };
    /// <summary>
    /// Assigned together with _targetStatement in LoadStatement, so both refer to the same
    /// Statement.
    /// </summary>
    Statement _lastStatement;

    /// <summary>
    /// -1 means no sequence has been shown yet. Cases 414, 415 and 416 all read and write it, so
    /// each draw is compared with the index last shown by any of the three lists.
    /// </summary>
    private int _lastIndex = -1;
    /// <summary>
    /// Set by the multiplication cases in GenerateStatement and read later by StartHelp to choose
    /// the help text for that exact product.
    /// </summary>
    private int _multiplicationTable;
    private int _multiplierNumber;
    private int _statementCounter = 0;
    
    /// <summary>
    /// Builds the variations manager in Awake, so it already exists when Start runs and the first
    /// LoadStatement asks it for a statement.
    /// </summary>
    protected void Awake()
    {
        _variationManager = new M2VariationsManager(_dependencies);
    }

    /// <summary>
    /// Finishes setup and, for auto-managed instances, loads the first statement once the keyboard
    /// and the image asset bundle are both available.
    /// </summary>
    void Start()
    {
        IsMotor = true;
        // Fills the inherited Variations list before OnInit runs.
        GenerateDevToolsVariations();
        Cursor.visible = true;
        _isReady = true;
        IsAutoGeneratedStatements = true;

        OnInit();
        // The submit button starts hidden; the Update check shows it as soon as the active input
        // holds an answer.
        SubmitButton.gameObject.SetActive(false);
       
        _submitCheck = new Dictionary<InputType, UnityAction>()
        {
            { InputType.INPUT_FIELD, ActivateSubmitButton },
            { InputType.FRACTION_INPUT_FIELD, ActivateFractionSubmitButton },
            { InputType.COORDINATES_INPUT_FIELD, ActivateMultipleInputFieldSubmitButton },
            { InputType.CUSTOM_INPUT, ActivateCustomInputFieldSubmitButton },
        };

        
        // When the manipulative zone starts closing, focus returns to the main input field so
        // typing can resume without a tap.
        UI.ManipulativeZoneController.CloseStarted += () => { InputField.ManualSelect(); };

        // With no keyboard yet, loading waits for NumericKeyBoard.OnLoad. Otherwise the same
        // asset-bundle check runs at once.
        if (Keyboard == null)
            NumericKeyBoard.OnLoad += delegate
            {
                if(IsAutoManaged)
                {
                    // Statement images come from the asset bundle, so when it is not loaded yet,
                    // LoadStatement is deferred to OnAssetBundleIsLoaded.
                    if (_dependencies.ImageGenerator.IsAssetBundleLoaded)
                    {
                        LoadStatement();
                    }
                    else
                    {
                        _dependencies.ImageGenerator.OnAssetBundleIsLoaded += delegate
                        {
                            LoadStatement();
                        };
                    }
                }
            };
        else
        {
            if(IsAutoManaged)
            {
                if (_dependencies.ImageGenerator.IsAssetBundleLoaded)
                {
                    LoadStatement();
                }
                else
                {
                    _dependencies.ImageGenerator.OnAssetBundleIsLoaded += delegate
                    {
                        LoadStatement();
                    };
                }
            }
        }
    }

    /// <summary>
    /// Runs the submit-button check for the active input every frame, so the button follows the
    /// field contents without per-field change events. Unity runs Start, which builds the
    /// dictionary, before the first Update.
    /// </summary>
    void Update()
    {
        _submitCheck[_currentInputType]();
    }

    /// <summary>
    /// Runs the base help first, then lets the variations manager add help specific to the current
    /// Variation.
    /// </summary>
    protected override void HelpAction(bool calledByHelper = false)
    {
        base.HelpAction(calledByHelper);
        _variationManager.Help(Variation, calledByHelper);
    }

    /// <summary>
    /// Prepares the screen for a hint. A wrong or empty answer is cleared first, then the kind of
    /// hint depends on the numeric value of Variation.
    /// </summary>
    public void StartHelp(bool calledByHelper)
    {
        var variation = 0;
        // Keeps a correct answer but wipes anything else. int.Parse needs the field to hold only
        // an integer such as "12"; other text makes it throw.
        if (string.IsNullOrEmpty(InputField.Text))
        {
            InputField.Text = String.Empty;
        }
        else if (!_targetStatement.IsInputOk(new SingleIntResult(int.Parse(InputField.Text))))
        {
            InputField.Text = String.Empty;
        }

        // For the multiplication variations the help text is composed from the stored multiplier
        // and table. For example, variation 380 uses table 7 together with whatever multiplier
        // GenerateStatement drew.
        if(int.TryParse(Variation, out variation) && variation >= 373 && variation <= 381 || variation == 430)
        {
            if (_multiplicationTablesHelpController.GetHelpTextIdComposition(_multiplierNumber, _multiplicationTable, out MultiplicationTablesHelpController.HelpTextComposition helpText, MultiplicationTablesHelpController.ActivityType.Motor2))
            {
				HelpComponent.ShowHelpText(helpText.TextId, helpText.Parameters, Core.UI.Others.UIBaffle.BaffleType.vertical, null, 0, true);
            }
        }
        // Variations 301 to 310 open the widgets panel by invoking its button instead of focusing
        // the field.
        if(int.TryParse(Variation, out variation) && variation >= 301 && variation <= 310)
        {
            _widgetsButton.onClick.Invoke();
        }
        // Any other numeric variation just refocuses the single input field.
        if (int.TryParse(Variation, out variation) && (variation < 301 || variation > 310))
        {
            InputField.ManualSelect();
        }
    }

    /// <summary>
    /// Builds a Result in the shape of the active input and asks the statement whether it matches.
    /// Fraction and coordinate answers become ordered pairs, so 3 over 4 is passed as (3, 4).
    /// </summary>
    bool IsInputOk()
    {
        int _resultFractionNumerator = 0;
        int _resultFractionDenominator = 0;
        Result _result;

        switch (_currentInputType)
        {
            case InputType.INPUT_FIELD:
                // int.Parse throws on empty or non-numeric text. The submit button that leads here
                // is shown only once the Update check finds the field filled.
                _result = new SingleIntResult(int.Parse(InputField.Text));  
                break;
            case InputType.FRACTION_INPUT_FIELD:                
                _resultFractionNumerator = int.Parse(FractionInput.Numerator.InputField.Text);
                _resultFractionDenominator = int.Parse(FractionInput.Denominator.InputField.Text);
                _result = new OrderedDoubleIntResult(_resultFractionNumerator, _resultFractionDenominator);
                break;
            case InputType.COORDINATES_INPUT_FIELD:
                
                _result = new OrderedDoubleIntResult(int.Parse(MultipleInputField.Inputs[0].InputField.Text), int.Parse(MultipleInputField.Inputs[1].InputField.Text));
                break;
            case InputType.CUSTOM_INPUT:
                _result = new SingleIntResult(int.Parse(CustomInput.CurrentInputField.Text));
                break;
            // Reached only for a value outside the four handled types; it logs the problem and
            // counts the answer as wrong.
            default:
                Debug.LogError("No input type has been detected");
                return false;
        }
        return _targetStatement.IsInputOk(_result);
    }

    /// <summary>
    /// Appends the variation ids, as strings, to the inherited Variations list. Ids without a case
    /// in GenerateStatement reach its default branch, which returns a statement with neither images
    /// nor results set, so those ids depend on the variations manager.
    /// </summary>
    void GenerateDevToolsVariations()
    {
        for (int i = 20; i <= 23; i++) { Variations.Add(i.ToString()); }
        for (int i = 133; i <= 134; i++) { Variations.Add(i.ToString()); }
        Variations.Add(169.ToString());

        for (int i = 219; i <= 222; i++) {Variations.Add(i.ToString()); }
        Variations.Add(223.ToString());
        Variations.Add(225.ToString());
        Variations.Add(227.ToString());
        for (int i = 228; i <= 229; i++) {Variations.Add(i.ToString()); }
        for (int i = 236; i <= 238; i++) {Variations.Add(i.ToString()); }
        Variations.Add("239");
        Variations.Add("240");
        Variations.Add("242");
        Variations.Add("243");

        Variations.Add(250.ToString());
        Variations.Add(251.ToString());
        Variations.Add(252.ToString());
        Variations.Add("258");

        for (int i = 267; i <= 270; i++) { Variations.Add(i.ToString()); }

        Variations.Add(292.ToString());
        Variations.Add(293.ToString());
        Variations.Add(294.ToString());
        for (int i = 301; i <= 310; i++) {Variations.Add(i.ToString());}

        for (int i = 311; i <= 316; i++) {Variations.Add(i.ToString());}
        Variations.Add(317.ToString());
        Variations.Add(321.ToString());
        for (int i = 326; i <= 329; i++) {Variations.Add(i.ToString());}
        Variations.Add("337");
        Variations.Add("338");
        for (int i = 373; i <= 381; i++) {Variations.Add(i.ToString());}
        for (int i = 391; i <= 399; i++)
        {
            Variations.Add(i.ToString());
        }
        for (int i = 414; i <= 416; i++) { Variations.Add(i.ToString()); }
        Variations.Add(417.ToString());
        Variations.Add(418.ToString());
        Variations.Add(419.ToString());
        Variations.Add(420.ToString());
        Variations.Add(421.ToString());
        Variations.Add(423.ToString());
        Variations.Add(424.ToString());
        Variations.Add(425.ToString());
        Variations.Add(427.ToString());
        Variations.Add(428.ToString());
        Variations.Add(429.ToString());
        Variations.Add(430.ToString());
        Variations.Add(432.ToString());
        Variations.Add(433.ToString());
        Variations.Add(434.ToString());
        Variations.Add(436.ToString());
        Variations.Add(437.ToString());
        Variations.Add(438.ToString());
        for (int i = 465; i <= 469; i++) { Variations.Add(i.ToString()); }
        for (int i = 470; i <= 472; i++) { Variations.Add(i.ToString()); }
        Variations.Add(479.ToString());
        for (int i = 480; i <= 481; i++) { Variations.Add(i.ToString()); }
        Variations.Add("492");
        Variations.Add("499");
        Variations.Add("500");
        Variations.Add("501");
        Variations.Add("597");
        Variations.Add("598");
        for (int i = 618; i <= 622; i++) { Variations.Add(i.ToString()); }
        for (int i = 624; i <= 628; i++) { Variations.Add(i.ToString()); }
        Variations.Add("625");
        Variations.Add("626");
        Variations.Add("627");
        Variations.Add("628");
        Variations.Add("649");
        Variations.Add("650");
        Variations.Add("651");
        Variations.Add("661");
    }

    #region Loadopoulos
    /// <summary>
    /// Removes the previous statement's visuals before a new one is built.
    /// </summary>
    void ClearLastStatement()
    {
        for (int i = 0; i < _dependencies.Resources.GridLayout.transform.childCount; i++)
        {
            // Keeps the grid child named "ImagePrefab" and destroys the rest. Destroy is deferred
            // to the end of the frame, so children keep their indices and counting upward still
            // visits each one.
            if (_dependencies.Resources.GridLayout.transform.GetChild(i).name != "ImagePrefab")
                Destroy(_dependencies.Resources.GridLayout.transform.GetChild(i).gameObject);
        }

        // Empties whatever was created under the image prefab itself; this loop walks backwards
        // from the last child.
        for (int i = _imagePrefab.transform.childCount - 1; i >= 0 ; i--)
        {
            Destroy(_imagePrefab.transform.GetChild(i).gameObject);
        }

        // These images are reactivated only by the cases that use them, so a sprite left from the
        // last statement does not show under the new one.
        _secondaryImage.gameObject.SetActive(false);
        _secondaryImage_2.gameObject.SetActive(false);
        _centerImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates one active copy of the image prefab per sprite under the grid, then sizes the grid
    /// cells by sprite count and variation.
    /// </summary>
    void AddImagesToGridLayout(Sprite[] sprites)
    {
        // The distance variations draw their picture through the secondary image, so they add
        // nothing to the grid.
        if (Variation == "133" || Variation == "134")
            return;

        // Variation 238 tints each copy a warm yellow and uses sliced drawing; other variations
        // keep the prefab's own colour and image type.
        if (Variation == "238")
        {
            foreach (var item in sprites)
            {
                var _newImg = _imagePrefab.InstantiateAndGet<Image>(_dependencies.Resources.GridLayout.transform);
                _newImg.gameObject.SetActive(true);

                _newImg.sprite = item;
                _newImg.color = new Color(255f / 255f, 202f / 255f, 72f / 255f, 255f / 255f);
                _newImg.type = Image.Type.Sliced;
            }
        }
        else
        {
            foreach (var item in sprites)
            {
                var _newImg = _imagePrefab.InstantiateAndGet<Image>(_dependencies.Resources.GridLayout.transform);
                _newImg.gameObject.SetActive(true);

                _newImg.sprite = item;
            }

        }

        // 100 is only a start value; every branch of the chain below sets the size.
        Vector2 _cellSize = Vector2.one * 100;
        int _numberOfSprites = sprites.Length;

        GridLayoutGroup _gridLayoutGroup = _dependencies.Resources.GridLayout;
        float _parentWidth = _dependencies.Resources.GridLayout.transform.GetComponent<RectTransform>().rect.width;
        _gridLayoutGroup.padding.top = 0;

        // Larger sets get smaller cells. For example, 2 sprites get 300, 5 get 175 and 12 get 150.
        // Nineteen or more sprites get 100 in ten fixed columns, and a text box gets a single 700
        // cell.
        if (IsTextBox)
        {
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
            _cellSize = Vector2.one * 700;
        }
        else if (_numberOfSprites <= 3)
        {
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
            _cellSize = Vector2.one * 300;
        }
        else if (_numberOfSprites <= 6)
        {
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
            _cellSize = Vector2.one * 175;
        }
        else if (_numberOfSprites <= 18)
        {
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
            _cellSize = Vector2.one * 150;
        }
        else if (_numberOfSprites <= 25)
        {
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            _gridLayoutGroup.constraintCount = 10;
            _cellSize = Vector2.one * 100;
        }
        else if (_numberOfSprites > 25)
        {
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            _gridLayoutGroup.constraintCount = 10;
            _cellSize = Vector2.one * 100;
        }

        // The grouping variations then force five columns but keep the size picked above; for
        // example, 8 groups in 237 fill two rows of 150 cells. The default branch repeats the same
        // size table.
        switch (Variation)
        {
            case "236":
            case "237":
            case "238":
            case "239":
            case "240":
                _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                _gridLayoutGroup.constraintCount = 5;
                break;
            default:
                if (IsTextBox)
                {
                    _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
                    _cellSize = Vector2.one * 700;
                }
                else if (_numberOfSprites <= 3)
                {
                    _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
                    _cellSize = Vector2.one * 300;
                }
                else if (_numberOfSprites <= 6)
                {
                    _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
                    _cellSize = Vector2.one * 175;
                }
                else if (_numberOfSprites <= 18)
                {
                    _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.Flexible;
                    _cellSize = Vector2.one * 150;
                }
                else if (_numberOfSprites <= 25)
                {
                    _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    _gridLayoutGroup.constraintCount = 10;
                    _cellSize = Vector2.one * 100;
                }
                else if (_numberOfSprites > 25)
                {
                    _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    _gridLayoutGroup.constraintCount = 10;
                    _cellSize = Vector2.one * 100;
                }
                break;
        }

        // Spacing and cell size are written last, after both sizing passes.
        _gridLayoutGroup.spacing = Vector2.one * 5;
        _gridLayoutGroup.cellSize = _cellSize;
    }

    #endregion

    /// <summary>
    /// Built-in generator that LoadStatement uses when the variations manager returns null. It
    /// first resets shared UI to defaults. The Variation's case then draws random values, sets the
    /// statement text, shows the images it needs and stores the accepted answer.
    /// </summary>
    protected Statement GenerateStatement()
    {
        // Help and step compositions default to 0; the sums cases switch them to 1 and the
        // multiplication cases to 2.
        ChangeHelpsComposition(0);
        ChangeStepComposition(0);

        _secondaryImage.gameObject.SetActive(false);
        _dependencies.Resources.VariationText.text = "";
        _dependencies.Resources.VariationText.fontSize = 200;
        InputField.MaxCharacters = 4;
        _capacityMeasurer.gameObject.SetActive(false);
        // All built-in cases answer through the single input field; the other input types are set
        // only through the Set*Input methods.
        _currentInputType = InputType.INPUT_FIELD;

        Statement _statementArguments = new Statement();

        List<int> _resultArguments = new List<int>();
        List<ImageAttributes.Picture> _pictureArguments = new List<ImageAttributes.Picture>();

        _secondaryImage_2.color = Color.white;

        // Cleared for every statement so multiplication help never uses a previous product.
        _multiplicationTablesHelpController.Reset();

        _distanceMeasurer.gameObject.SetActive(false);
        var _result1 = 0;
        InputField.MaxCharacters = 4;
        switch (Variation)
        {
            #region Distance Measuring
            // Distance measuring: a picture is sized against the measurer in steps of 5 units, and
            // the answer is its width in those units.
            case "133":
            case "134":
                StatementTextComponent.Translator.SetImmediate("S859");
                _whiteBackground.SetActive(false);

                IsTextBox = false;
                var _maxImageWidth = 45;
                var _minImageWidth = 10;
                var _unitToMeasure = 5;

                // With 45, 10 and 5, _maxIndex is 9. Random.Range(2, 9) then gives 2 to 8 units,
                // so the answer runs from 10 to 40 in steps of 5.
                var _maxIndex = _maxImageWidth / _unitToMeasure;
                var _cellHeight = 15f;

                _distanceMeasurer.gameObject.SetActive(true);

                int _unitIndex = UnityEngine.Random.Range(_minImageWidth / _unitToMeasure, _maxIndex);
                var _imageWidth = _unitIndex * _unitToMeasure;

                _secondaryImage.sprite = _dependencies.ImageGenerator.GetImagesByCategory(ImageAttributes.Category.PerMesurar,1)[0];
                var _imageRatio = _secondaryImage.sprite.rect.width / _secondaryImage.sprite.rect.height;

                // Height scales with the unit count over the measurer's usable height. If the
                // height minus the 15 cell were 450, 4 units would give 50 × 4 = 200, and the
                // answer would be 20.
                var _imgHeight = (_distanceMeasurer.rect.height - _cellHeight) / _maxIndex * _unitIndex;
                
                _secondaryImage.gameObject.SetActive(true);
                // Automatic aspect is turned off so the rect sets the exact height; the width is
                // computed from the sprite's own ratio instead.
                _secondaryImage.preserveAspect = false;
                _secondaryImage.rectTransform.sizeDelta = new Vector2(_imageRatio * _imgHeight, _imgHeight);

                _statementArguments.SetResults(new SingleIntResult(_imageWidth));
                break;
            #endregion

            #region Image Atribution
            // Picks a random picture from the category, shows it tinted red, and takes its stored
            // integer as the answer.
            case "169":
                IsTextBox = false;
                _whiteBackground.SetActive(false);
                _centerImg.color = TransparentColor;
                StatementTextComponent.Translator.SetImmediate("S884");
                var _randomIman = _dependencies.ImageGenerator.GetPictureByCategory(ImageAttributes.Category.Cordes);

                _secondaryImage_2.gameObject.SetActive(true);
                _secondaryImage_2.sprite = _dependencies.ImageGenerator.LoadAssetSync(_randomIman._imageName);
                _secondaryImage_2.color = Color.red;
                _secondaryImage_2.preserveAspect = true;
                _statementArguments.SetResults(new SingleIntResult(_randomIman._integer));
                break;
            #endregion

            #region High Values Perimeter

            // Draws pictures until the two characters at index 3 of the picture text read 20 or
            // less. A slice that fails to parse returns 0 and also ends the loop. For case 225 the
            // text must be at least 8 characters long.
            case "223":
            case "225":
            case "227":
                IsTextBox = false;
                _whiteBackground.SetActive(false);
                _centerImg.color = TransparentColor;
                _statementArguments.SetResults(new SingleIntResult(100));
                var _randomImagePath = 100;
                ImageAttributes.Picture _randomImage = null;
                // Starts at 100 so the loop body always runs at least once and _randomImage is
                // set.
                while (_randomImagePath > 20)
                {
                    _randomImage = _dependencies.ImageGenerator.GetPictureByCategory(ImageAttributes.Category.Figures_Tridimen);
                    _randomImagePath = ExtractResult(_randomImage._text, 3, 2);
                }

                _statementArguments.SetResults(new SingleIntResult(_randomImagePath));

                // 227 keeps the value read at index 3, while 223 and 225 replace it with the
                // two-character slices at index 0 and index 6.
                if (Variation == "223")
                {
                    StatementTextComponent.Translator.SetImmediate("S960");
                    _statementArguments.SetResults(new SingleIntResult(ExtractResult(_randomImage._text, 0, 2)));
                }
                else if (Variation == "225")
                {
                    StatementTextComponent.Translator.SetImmediate("S961");
                    _statementArguments.SetResults(new SingleIntResult(ExtractResult(_randomImage._text, 6, 2)));
                }
                else
                {
                    StatementTextComponent.Translator.SetImmediate("S959");
                }

                _secondaryImage_2.gameObject.SetActive(true);
                _secondaryImage_2.sprite = _dependencies.ImageGenerator.LoadAssetSync(_randomImage._imageName);
                _secondaryImage_2.preserveAspect = true;
                break;
            #endregion

            #region Grouping Images
            // Grouping: the answer is the group count times the group size, e.g. 237 with 7 groups
            // of 100 gives 700.
            case "236":
            case "237":
            case "238":
            case "239":
            case "240":
                IsTextBox = false;
                Sprite image = null;
                var _quavezoNumber = 0;
                // Random.Range with ints excludes the upper bound, so the default (2, 11) gives 2
                // to 10 groups, and (2, 16) gives 2 to 15.
                var _groupArrangeRange = new Vector2Int(2, 11);

                switch (Variation)
                {
                    case "236":
                        _quavezoNumber = 10;
                        image = _groupingImages.tensGroup;
                        break;
                    case "237":
                        _quavezoNumber = 100;
                        _groupArrangeRange = new Vector2Int(2, 16);
                        image = _groupingImages.hundredGroup;
                        break;
                    case "238":
                        // Longer answers need more characters: 238 reaches 10 × 1000 = 10000, five
                        // digits, and 239 reaches 15 × 10000 = 150000, six digits.
                        InputField.MaxCharacters = 5;
                        _quavezoNumber = 1000;
                        image = _groupingImages.thosuandGroup;
                        break;
                    case "239":
                        _quavezoNumber = 10000;
                        InputField.MaxCharacters = 6;
                        _groupArrangeRange = new Vector2Int(2, 16);
                        image = _groupingImages.tenThousandGroup;
                        break;
                    case "240":
                        _groupArrangeRange = new Vector2Int(2, 6);
                        _quavezoNumber = 10;
                        image = _groupingImages.tensGroup;
                        break;
                }

                var _numOfSprites = UnityEngine.Random.Range(_groupArrangeRange.x, _groupArrangeRange.y);
                _statementArguments.Images = new Sprite[_numOfSprites];

                for (int i = 0; i < _numOfSprites; i++)
                {
                    _statementArguments.Images[i] = image;
                }

                // Both placeholders in the statement text receive the same group size.
                StatementTextComponent.Translator.SetImmediate("C102", new string[] { Core.TranslationModule.Components.TextTranslator.ValueToId(_quavezoNumber), Core.TranslationModule.Components.TextTranslator.ValueToId(_quavezoNumber) });

                _imageContainerPrefab.enabled = false;

                _statementArguments.SetResults(new SingleIntResult(_numOfSprites * _quavezoNumber));
                break;
            #endregion

            #region Capacity Measure
            case "292":
            case "293":
            case "294":
                StatementTextComponent.Translator.SetImmediate("S917");
                var iniialComplexity = 5;
                var maxComplexity = 20 * 5;
                float _scale = 1.5f;
                // 5 × Random.Range(1, 21) gives 5 to 100 in steps of 5, which is both the fill
                // level and the answer.
                var iniialValue = iniialComplexity * UnityEngine.Random.Range(1, maxComplexity / iniialComplexity + 1);
                string[] _sequence;

                // 292 asks only in l, 293 in ml or l, and 294 in ml, cl or l, with each unit
                // equally likely.
                if (Variation == "292")
                {
                    _sequence = new string[] { "l" };
                }
                else if (Variation == "293")
                {
                    _sequence = new string[] { "ml", "l" };
                }
                else
                    _sequence = new string[] { "ml", "cl", "l"};

                string _unit = _sequence[UnityEngine.Random.Range(0,_sequence.Length)];

                float _complexity = 0f;

                CapacityMeasurer.CapacityMeasuringType _currentCapacityType = CapacityMeasurer.CapacityMeasuringType.TEST_TUBE;

                // Litres and centilitres use the beaker with 18.5; millilitres use the test tube
                // with 8.5. The chosen value is passed to SetFill as its last argument.
                if (_unit == "l" || _unit == "cl")
                {
                    _currentCapacityType = CapacityMeasurer.CapacityMeasuringType.BEAKER;
                    _complexity = 18.5f;
                }
                else
                {
                    _currentCapacityType = CapacityMeasurer.CapacityMeasuringType.TEST_TUBE;
                    _complexity = 8.5f;
                }

                _capacityMeasurer.SetFill(iniialValue, iniialComplexity, _currentCapacityType, _unit, _complexity);

                _capacityMeasurer.SetMeasurerSize(_scale);

                _statementArguments.SetResults(new SingleIntResult(iniialValue));
                _capacityMeasurer.gameObject.SetActive(true);                
                break;
            #endregion

            #region Mathz Statement - Sums
            case "301":
            case "302":
            case "303":
            case "304":
            case "305":
            case "306":
            case "307":
            case "308":
            case "309":
            case "310":

                StatementTextComponent.Translator.SetImmediate("S3240");
                ChangeHelpsComposition(1);
                ChangeStepComposition(1);

                _dependencies.Resources.VariationText.fontSize = 120;
                var _amountRange = Vector2Int.one;
                var _hasTransition = true;

                // The odd ids add and the even ids subtract. Each pair shares a range: 1–20, 1–50,
                // 1–100, 100–999 or 1000–9999.
                switch (Variation)
                {
                    case "301":
                        _amountRange = new Vector2Int(1, 20);
                        break;
                    case "302":
                        _amountRange = new Vector2Int(1, 20);
                        _hasTransition = false;
                        break;
                    case "303":
                        _amountRange = new Vector2Int(1, 50);
                        break;
                    case "304":
                        _amountRange = new Vector2Int(1, 50);
                        _hasTransition = false;
                        break;
                    case "305":
                        _amountRange = new Vector2Int(1, 100);
                        break;
                    case "306":
                        _amountRange = new Vector2Int(1, 100);
                        _hasTransition = false;
                        break;
                    case "307":
                        _amountRange = new Vector2Int(100, 999);
                        break;
                    case "308":
                        _amountRange = new Vector2Int(100, 999);
                        _hasTransition = false;
                        break;
                    case "309":
                        _amountRange = new Vector2Int(1000, 9999);
                        break;
                    case "310":
                        _amountRange = new Vector2Int(1000, 9999);
                        _hasTransition = false;
                        break;
                }

                if(_hasTransition)
                {
                    // The first addend stays below 90% of the top of the range, and the second
                    // below the top minus the first. For 301 a first value of 12 allows 1 to 7,
                    // e.g. 12 + 5 = 17, so the sum stays under 20.
                    var _value1 = UnityEngine.Random.Range(_amountRange.x, Mathf.FloorToInt(0.9f * _amountRange.y));
                    var _value2 = UnityEngine.Random.Range(_amountRange.x, _amountRange.y - _value1);

                    _dependencies.Resources.VariationText.text = _value1.NumberToString() + " + " + _value2.NumberToString() + " = ?";
                    _statementArguments.SetResults(new SingleIntResult(_value1 + _value2));
                    break;
                }

                // Negative
                var _firstValue = UnityEngine.Random.Range(Mathf.CeilToInt(0.1f * _amountRange.y), _amountRange.y);
                // The minuend is drawn from about a tenth of the top upward, and the subtrahend
                // from a smaller floor up to below the minuend, e.g. 15 - 6 = 9 for 302.
                var _secondValue = UnityEngine.Random.Range(Mathf.CeilToInt(0.05f * _amountRange.y), _firstValue - 1);

                // Keeps the larger value first so the displayed difference and the stored answer
                // are not negative.
                if(_secondValue > _firstValue)
                {
                    var _auxInt = _firstValue;
                    _firstValue = _secondValue;
                    _secondValue = _auxInt;
                    
                }
                
                _dependencies.Resources.VariationText.text = _firstValue.NumberToString() + " - " + _secondValue.NumberToString() + " = ?";
                _statementArguments.SetResults(new SingleIntResult(_firstValue - _secondValue));
                break;

            #endregion

            #region Mathz Statement - Multiplications
            case "373":
            case "374":
            case "375":
            case "376":
            case "377":
            case "378":
            case "379":
            case "380":
            case "381":
            case "430":
                ChangeHelpsComposition(2);
                ChangeStepComposition(2);
                // Each id fixes one table. 381 picks 3 or 6 with even odds, and 430 picks any
                // table from 2 to 9, since Random.Range excludes 10.
                switch (Variation)
                {
                    case "373":
                        _multiplicationTable = 2;
                        break;
                    case "374":
                        _multiplicationTable = 5;
                        break;
                    case "375":
                        _multiplicationTable = 4;
                        break;
                    case "376":
                        _multiplicationTable = 8;
                        break;
                    case "377":
                        _multiplicationTable = 3;
                        break;
                    case "378":
                        _multiplicationTable = 6;
                        break;
                    case "379":
                        _multiplicationTable = 9;
                        break;
                    case "380":
                        _multiplicationTable = 7;
                        break;
                    case "381":
                        _multiplicationTable = UnityEngine.Random.value > 0.5f ? 3 : 6;
                        break;
                    case "430":
                        _multiplicationTable = UnityEngine.Random.Range(2, 10);
                        break;
                    default:
                        break;
                }
                StatementTextComponent.Translator.SetImmediate("S129");
                // The generator returns the operation text, the multiplier and the product. The
                // multiplier is kept in _multiplierNumber for StartHelp.
                var _multiple = Contents.Motors.MultiplicationVariationGenerator.GetRandomMultiple(_multiplicationTable);
                _dependencies.Resources.VariationText.text = _multiple._operation;
                _multiplierNumber = _multiple._x;
                _statementArguments.SetResults(new SingleIntResult(_multiple._result));
                break;
            #endregion

            #region Sequences
            case "414":
                IsTextBox = true;

                var _answerSequences = new string[] {   "1, 0, 0, 1, 1, 0, 0, 1, 1, 0, –",
                                                    "1, 2, 3, 1, 2, 3, 1, 2, –",
                                                    "6, 5, 7, 4, 6, 5, 7, 4, 6, 5, –",
                                                    "4, 2, 0, 0, 2, 4, 2, 0, 0, 2, –",
                                                    "5, 6, 6, 5, 5, 6, 6, 5, –",
                                                    "15, 0, 5, 10, 15, 0, 5, 10, –"};
                // Answers are matched to the strings above by index, so both arrays must keep the
                // same order and length.
                int[] _resultsSequences = {0, 3, 7, 4, 5, 15};

                var _answer1Index = UnityEngine.Random.Range(0, _answerSequences.Length);
                // Redraws while the index equals the last one shown, so the same row is not shown
                // twice in a row; with six rows the loop ends quickly.
                while(_answer1Index == _lastIndex)
                {
                    _answer1Index = UnityEngine.Random.Range(0, _answerSequences.Length);
                }
                _lastIndex = _answer1Index;

                _statementArguments.SetResults(new SingleIntResult(_resultsSequences[_answer1Index]));
                _dependencies.Resources.VariationText.text = _answerSequences[_answer1Index];
                // Font size shrinks with text length and is 130 at 19 characters, so a
                // 38-character row gets 65.
                _dependencies.Resources.VariationText.fontSize = 130 * (19.0f / _dependencies.Resources.VariationText.text.Length);
                StatementTextComponent.Translator.SetImmediate("S3239");
                break;
            #endregion

            #region Sequences - 415
            case "415":
                IsTextBox = true;
                var _answerSequences1 = new string[] {   "2, 4, 1, 2, 4, 1, 2, 4, –",
                                                    "1, 2, 3, 4, 3, 2, 1, 2, 3, 4, –",
                                                    "0, 9, 7, 5, 3, 1, 0, 9, –",
                                                    "4, 8, 15, 16, 23, 42, 4, 8, 15, –",
                                                    "1, 3, 6, 2, 7, 1, 3, –",
                                                    "3, 1, 4, 5, 9, 2, 3, 1, 4, 5, 9, 2, –"};
                // Same index matching and no-repeat draw as case 414, over its own six rows.
                int[] _resultsSequences1 = {1, 3, 7, 16, 6, 3};

                var _answer2Index = UnityEngine.Random.Range(0, _answerSequences1.Length);
                while (_answer2Index == _lastIndex)
                {
                    _answer2Index = UnityEngine.Random.Range(0, _answerSequences1.Length);
                }
                _lastIndex = _answer2Index;

                _statementArguments.SetResults(new SingleIntResult(_resultsSequences1[_answer2Index]));
                _dependencies.Resources.VariationText.text = _answerSequences1[_answer2Index];
                _dependencies.Resources.VariationText.fontSize = 130 * (19.0f / _dependencies.Resources.VariationText.text.Length);
                StatementTextComponent.Translator.SetImmediate("S3239");
                break;
            #endregion

            #region Sequeces - 416
            case "416":
                IsTextBox = true;
                var _answerSequences2 = new string[] {  "5, 5, 3, 8, 5, 5, 3, 8, 5 ,5, –",
                                                        "1, 3, 6, 10, 15, 21, 1, 3, –",
                                                        "2, 0, 0, 2, 2, 0, 0, 2, 2, 0, –",
                                                        "11, 8, 11, 11, 8, 11, –",
                                                        "1, 2, 1, 2, 2, 1, 3, 1, 2, 1, –",
                                                        "8, 8, 8, 0, 8, 8, 8 –"};
                // Same rule again; the answers line up with the six strings above by position.
                int[] _resultsSequences2 = {3, 6, 0, 11, 2, 0};

                var _answer3Index = UnityEngine.Random.Range(0, _answerSequences2.Length);
                while (_answer3Index == _lastIndex)
                {
                    _answer3Index = UnityEngine.Random.Range(0, _answerSequences2.Length);
                }
                _lastIndex = _answer3Index;
                _statementArguments.SetResults(new SingleIntResult(_resultsSequences2[_answer3Index]));
                _dependencies.Resources.VariationText.text = _answerSequences2[_answer3Index];
                _dependencies.Resources.VariationText.fontSize = 130 * (19.0f / _dependencies.Resources.VariationText.text.Length);
                StatementTextComponent.Translator.SetImmediate("S3239");
                break;
            #endregion

            // Unknown ids leave the Statement without images or results.
            default:
                break;
        }

        return _statementArguments;
    }

    /// <summary>
    /// Reads an integer from a fixed slice of the text; e.g. ("ab12x", 2, 2) gives 12. A
    /// non-numeric slice returns 0, and a slice running past the end makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    int ExtractResult(string allText, int startSubstring, int lenghtSubstring)
    {
        var _resultString = allText;
        var _result = 0;

        if (!int.TryParse(_resultString.Substring(startSubstring, lenghtSubstring), out _result))
            return 0;

        return _result;
    }

    protected override void LoadStatement()
    {
        // Nothing loads while paused, so the current statement and fields stay as they are.
        if (IsPaused)
            return;
        InputField.Text = "";
        ClearLastStatement();

        // The variations manager gets the first chance; a null result means it produced no
        // statement for this Variation, and the built-in switch runs instead.
        _targetStatement = _lastStatement = IsPaused ? _lastStatement : _variationManager.GenerateVariation(Variation);
        if(_targetStatement == null) {
            _targetStatement = _lastStatement = IsPaused ? _lastStatement : GenerateStatement();
        }

        // Base loading runs after the answer key and the statement visuals have been prepared.
        base.LoadStatement();

        // Among the built-in cases only the grouping ones set Images; the center image is shown
        // only when images exist.
        if (_targetStatement.Images != null)
        {
            AddImagesToGridLayout(_targetStatement.Images);
            _centerImg.gameObject.SetActive(true);
        }

        //change input fields color to default
        _inputFieldBackground.color = Color.white;
        //reset interactions
        _interactiveFraction.ResetBackgroundColor();
        _multipleInputField.ResetBackgroundColor();
        _customInputField.ResetBackgroundColor();

        //Display result
        if (_currentInputType == InputType.INPUT_FIELD || _currentInputType == InputType.CUSTOM_INPUT)
        {
            // Shows one accepted answer, chosen at random when several exist. Single-value input
            // types need SingleIntResult entries, because the as cast yields null for any other
            // Result type.
            var _singleResult = _targetStatement.GetResults[UnityEngine.Random.Range(0, _targetStatement.GetResults.Count)] as SingleIntResult;
            _resultShowEnd.text = _singleResult.ResultValue.NumberToString();
        }
        else if (_currentInputType == InputType.FRACTION_INPUT_FIELD)
        {
            // The fraction widget is given the chosen pair as its correct numerator and
            // denominator.
            OrderedDoubleIntResult _fractionResult = _targetStatement.GetResults[UnityEngine.Random.Range(0, _targetStatement.GetResults.Count)] as OrderedDoubleIntResult;
            FractionInput.CorrectNumerator = _fractionResult.FirstResult;
            FractionInput.CorrectDenominator = _fractionResult.SecondResult;
        }
        else if (_currentInputType == InputType.COORDINATES_INPUT_FIELD)
        {

            // Each coordinate input gets its half of the chosen pair as result text.
            OrderedDoubleIntResult _coordinatesResult = _targetStatement.GetResults[UnityEngine.Random.Range(0, _targetStatement.GetResults.Count)] as OrderedDoubleIntResult;

            MultipleInputField.Inputs[0].ResultText.text = _coordinatesResult.FirstResult.NumberToString();
            MultipleInputField.Inputs[1].ResultText.text = _coordinatesResult.SecondResult.NumberToString();
        }

        // The answer panel is reset to white and hidden until a wrong final answer reveals it.
        _resultShowEnd.transform.parent.GetComponent<Image>().color = Color.white;
        _resultShowEnd.transform.parent.parent.gameObject.SetActive(false);

        #region Protocol: New Statement > Wait (1s) > Show Text 
        // Locks the UI until the animation queue finishes. UnLockUI stays subscribed until
        // EndOfStatementAnimation removes it.
        LockUI();        
        AnimationsQueueController.Instance.OnAllAnimationsFinished += UnLockUI;             
        AnimationsQueueController.Instance.StartAnimating();
        #endregion

        // Focus goes to whichever text field is active; the fraction and coordinate inputs get no
        // automatic focus here.
        if (_currentInputType == InputType.INPUT_FIELD)
            InputField.ManualSelect();
        else if (_currentInputType == InputType.CUSTOM_INPUT)
        {
            _customInputField.CurrentInputField.ManualSelect();
        }
    }

    public override void OnSubmitButtonClick()
    {
        // The manager is notified before the readiness check, so it hears even the clicks that are
        // then ignored.
        _variationManager.PreSubmitButtonClick(Variation);

        // While result feedback plays, _isReady is false; clicks then, or on an inactive object,
        // only refocus the field.
        if (!_isReady || !this.gameObject.activeSelf)
        {
            InputField.ManualSelect();
            return;
        }

        // The answer is checked once here, and the coroutines read LastResult afterwards.
        LastResult = IsInputOk();

        switch (_currentInputType)
        {
            case InputType.INPUT_FIELD:
                // Before the last step the help animation runs, which lets a wrong answer be
                // retried; on the last step the result animation runs whether the answer is right
                // or wrong.
                if (CurrentStep == MaxSteps)
                    StartCoroutine(InputFieldResultAnimation(_inputFieldBackground));
                else
                    StartCoroutine(InputFieldHelpAnimation(_inputFieldBackground, InputField));
                break;
            
            case InputType.FRACTION_INPUT_FIELD:
                if (CurrentStep == MaxSteps)
                    StartCoroutine(FractionInputFieldResultAnimation());
                else
                    StartCoroutine(FractionInputFieldHelpAnimation());
                break;
            
            case InputType.COORDINATES_INPUT_FIELD:
                if(CurrentStep == MaxSteps)
                    StartCoroutine(MultipleInputFieldResultAnimation());
                else
                    StartCoroutine(MultipleInputFieldHelpAnimation());
                break;

            case InputType.CUSTOM_INPUT:
                if (CurrentStep == MaxSteps)
                    StartCoroutine(InputFieldResultAnimation(_customInputField.InputBackground));
                else
                    StartCoroutine(InputFieldHelpAnimation(_customInputField.InputBackground, _customInputField.CurrentInputField));
                break;
                
            default:
                break;
        }
    }

    /// <summary>
    /// Submits a chosen outcome without reading the learner's input. For true the fields are filled
    /// with the first accepted answer, and for false with -1. The same step-dependent coroutine as
    /// OnSubmitButtonClick then runs.
    /// </summary>
    public void ForceSubmitResultClick(bool result) 
    {
        if (!_isReady || !this.gameObject.activeSelf)
        {
            InputField.ManualSelect();
            return;
        }

        LastResult = result;

        switch (_currentInputType)
        {
            case InputType.INPUT_FIELD:
                if (result)
                    InputField.Text = ((SingleIntResult)_targetStatement.GetResults[0]).ResultValue.NumberToString();
                else
                    InputField.Text = (-1).NumberToString();


                if(CurrentStep == MaxSteps)
                    StartCoroutine(InputFieldResultAnimation(_inputFieldBackground));
                else
                    StartCoroutine(InputFieldHelpAnimation(_inputFieldBackground, InputField));
                break;
            case InputType.FRACTION_INPUT_FIELD:
                // For false the fraction fields are left as they were typed.
                if (result)
                    FractionInput.ApplyCorrectFractionResults();

                if (CurrentStep == MaxSteps)
                    StartCoroutine(FractionInputFieldResultAnimation());
                else
                    StartCoroutine(FractionInputFieldHelpAnimation());
                break;
            case InputType.COORDINATES_INPUT_FIELD:
                if (result)
                {
                    var _coordinatesResult = _targetStatement.GetResults[0] as OrderedDoubleIntResult;
                    MultipleInputField.Inputs[0].InputField.Text = _coordinatesResult.FirstResult.NumberToString().ToString();
                    MultipleInputField.Inputs[1].InputField.Text = _coordinatesResult.SecondResult.NumberToString().ToString();
                }
                else
                {
                    MultipleInputField.Inputs[0].InputField.Text = (-1).NumberToString();
                    MultipleInputField.Inputs[1].InputField.Text = (-1).NumberToString();
                }

                if (CurrentStep == MaxSteps)
                    StartCoroutine(MultipleInputFieldResultAnimation());
                else
                    StartCoroutine(MultipleInputFieldHelpAnimation());
                break;
            case InputType.CUSTOM_INPUT:
                if (result)
                    CustomInput.CurrentInputField.Text = ((SingleIntResult)_targetStatement.GetResults[0]).ResultValue.NumberToString();
                else
                    CustomInput.CurrentInputField.Text = (-1).NumberToString();


                if (CurrentStep == MaxSteps)
                    StartCoroutine(InputFieldResultAnimation(_customInputField.InputBackground));
                else
                    StartCoroutine(InputFieldHelpAnimation(_customInputField.InputBackground, _customInputField.CurrentInputField));
                break;
            default:
                break;
        }
        // Here the manager is notified after feedback starts. By this point StartCoroutine has
        // already run each coroutine up to its first yield, or to its end when it has none.
        _variationManager.PreSubmitButtonClick(Variation);
    }
    
    #region Protocol: Variation (NoTimers, No Animation, Hinting, Fixed no.4 -Fairness) : CheckResults > Show Results > Check Results > StartNewStatement 
    /// <summary>
    /// Retry feedback. A right answer turns green and then starts the end-of-statement queue. A
    /// wrong answer turns red, then is cleared, refocused and unlocked. In both cases
    /// base.OnSubmitButtonClick runs only after the 1.5 s wait.
    /// </summary>
    IEnumerator InputFieldHelpAnimation(Image inputFieldBackground, QuavezoInputField inputField)
    {
        LockUI();
        if (LastResult)
        {
            inputFieldBackground.color = Color.green;
            yield return CORRECTION_ANIMATION;
            // EndOfStatementAnimation is subscribed here and runs when the queue empties.
            AnimationsQueueController.Instance.OnAllAnimationsFinished += EndOfStatementAnimation;
            AnimationsQueueController.Instance.StartAnimating();
        }
        else
        {
            inputFieldBackground.color = Color.red;
            yield return CORRECTION_ANIMATION;
            inputFieldBackground.color = Color.white;
            // Clearing the text lets the learner retype at once without deleting the wrong answer.
            inputField.Text = String.Empty;
            inputField.ManualSelect();
            UnLockUI();
        }
        base.OnSubmitButtonClick();
    }

    
    /// <summary>
    /// Same flow for the fraction widget, which colours itself from LastResult and is reset to its
    /// default colours on a wrong answer.
    /// </summary>
    IEnumerator FractionInputFieldHelpAnimation()
    {
        LockUI();
        if (LastResult)
        {
            FractionInput.FractionInputCorrectAnimation(LastResult);
            yield return CORRECTION_ANIMATION;
            AnimationsQueueController.Instance.OnAllAnimationsFinished += EndOfStatementAnimation;
            AnimationsQueueController.Instance.StartAnimating();
        }
        else
        {
            FractionInput.FractionInputCorrectAnimation(LastResult);
            yield return CORRECTION_ANIMATION;
            FractionInput.ResetBackgroundColor();
            UnLockUI();
        }        
        base.OnSubmitButtonClick();
    }

    /// <summary>
    /// Same flow for coordinates. The widget is given the accepted pairs to mark its fields, and
    /// ReviewInput runs on a wrong answer before unlocking.
    /// </summary>
    IEnumerator MultipleInputFieldHelpAnimation()
    {
        LockUI();
        if (LastResult)
        {
            MultipleInputField.DoubleInputCorrectAnimation(_targetStatement.GetResults);
            yield return CORRECTION_ANIMATION;
            AnimationsQueueController.Instance.OnAllAnimationsFinished += EndOfStatementAnimation;
            AnimationsQueueController.Instance.StartAnimating();
        }
        else
        {
            MultipleInputField.DoubleInputCorrectAnimation(_targetStatement.GetResults);
            yield return CORRECTION_ANIMATION;
            MultipleInputField.ResetBackgroundColor();
            MultipleInputField.ReviewInput();
            UnLockUI();
        }
        base.OnSubmitButtonClick();
    }
    #endregion

    #region Protocol: Start Show Results > Wait (1.5s) > Show Button > Wait Click > Start New Statement 

    /// <summary>
    /// Final-step feedback. A right answer turns green with no wait. A wrong one turns red and
    /// shows the answer panel for 2.5 s before EndResultAnimation.
    /// </summary>
    IEnumerator InputFieldResultAnimation(Image inputFieldBackground)
    {
        StartResultAnimation();

        if (LastResult)
        {
            inputFieldBackground.color = Color.green;
        }
        else
        {
            inputFieldBackground.color = Color.red;
            // Reveals the panel holding the answer LoadStatement wrote, tinted green.
            _resultShowEnd.transform.parent.parent.gameObject.SetActive(true);
            _resultShowEnd.transform.parent.GetComponent<Image>().color = Color.green;
            yield return TRUCK_WAIT_TIME;
        }

        EndResultAnimation();
    }

    /// <summary>
    /// A wrong fraction also shows ResultFraction and raises OnFractionWrongResult; after the wait
    /// it hides it again and raises OnFractionReset. The ?. calls skip events with no subscribers.
    /// </summary>
    IEnumerator FractionInputFieldResultAnimation()
    {
        StartResultAnimation();

        if (LastResult)
        {
            FractionInput.FractionInputCorrectAnimation(LastResult);
        }
        else
        {
            FractionInput.FractionInputCorrectAnimation(LastResult);
            FractionInput.ResultFraction.SetActive(true);
            OnFractionWrongResult?.Invoke();
            yield return TRUCK_WAIT_TIME;
            FractionInput.ResetBackgroundColor();
            FractionInput.ResultFraction.SetActive(false);
            OnFractionReset?.Invoke();
        }

        EndResultAnimation();
    }

    /// <summary>
    /// A wrong coordinate answer shows ResultValue during the wait, then resets the colours,
    /// reviews the input and hides the value.
    /// </summary>
    IEnumerator MultipleInputFieldResultAnimation()
    {
        StartResultAnimation();
            
        if (LastResult)
        {
            MultipleInputField.DoubleInputCorrectAnimation(_targetStatement.GetResults);
        }
        else
        {
            MultipleInputField.DoubleInputCorrectAnimation(_targetStatement.GetResults);
            MultipleInputField.ResultValue.SetActive(true);
            yield return   TRUCK_WAIT_TIME;
            MultipleInputField.ResetBackgroundColor();
            MultipleInputField.ReviewInput();
            MultipleInputField.ResultValue.SetActive(false);
        }
        EndResultAnimation();
    }

    /// <summary>
    /// Setting _isReady to false makes OnSubmitButtonClick and ForceSubmitResultClick ignore clicks
    /// until EndResultAnimation sets it back.
    /// </summary>
    public void StartResultAnimation()
    {
        _isReady = false;
        _resultPlaying = true;
        LockUI();
    }

    /// <summary>
    /// Queues EndOfStatementAnimation, starts the queue, passes the submit to the base class, then
    /// re-enables clicks.
    /// </summary>
    public void EndResultAnimation()
    {        
        AnimationsQueueController.Instance.OnAllAnimationsFinished += EndOfStatementAnimation;
        AnimationsQueueController.Instance.StartAnimating();

        base.OnSubmitButtonClick();
        _resultPlaying = false;
        _isReady = true;
    }
    #endregion

    /// <summary>
    /// Runs when the queue finishes after an answer. It removes itself and the UnLockUI handler
    /// that LoadStatement added, so neither runs for later queues.
    /// </summary>
    void EndOfStatementAnimation()
    {
        AnimationsQueueController.Instance.OnAllAnimationsFinished -= UnLockUI;
        AnimationsQueueController.Instance.OnAllAnimationsFinished -= EndOfStatementAnimation;
    }

    //Button Activator
    void ActivateSubmitButton()
    {
        // Shown as soon as the single field holds any text.
        SubmitButton.gameObject.SetActive(!String.IsNullOrEmpty(InputField.Text));
    }

    /// <summary>
    /// The other checks rely on each widget's own filled test.
    /// </summary>
    void ActivateFractionSubmitButton()
    {
        SubmitButton.gameObject.SetActive(_interactiveFraction.IsFilled);
    }

    void ActivateMultipleInputFieldSubmitButton()
    {
        SubmitButton.gameObject.SetActive(MultipleInputField.IsFilled());
    }

    void ActivateCustomInputFieldSubmitButton()
    {
        SubmitButton.gameObject.SetActive(CustomInput.IsFilled);
    }

    //Inputfield Value Changed
    public void SetDefaultInput()
    {
        // Switches back to the single field and hides the other widget parents. The reset calls
        // also remove the fraction and coordinate lock handlers.
        _currentInputType = InputType.INPUT_FIELD;
        InputField.gameObject.SetActive(true);
        _dependencies.Resources.MultipleInputFieldsParent.SetActive(false);
        _dependencies.Resources.InteractiveFractionParent.SetActive(false);
        _dependencies.Resources.CustomInputFieldParent.SetActive(false);
        ResetFractionInput();
        ResetMultipleInput();
        ResetCustomInput();
    }

    public void SetCustomInput()
    {
        // Makes the custom field follow UI lock and unlock. ResetCustomInput only clears the
        // field, so these handlers are not removed by it.
        _currentInputType = InputType.CUSTOM_INPUT;
        InputField.gameObject.SetActive(false);
        _dependencies.Resources.MultipleInputFieldsParent.SetActive(false);
        _dependencies.Resources.InteractiveFractionParent.SetActive(false);
        _dependencies.Resources.CustomInputFieldParent.SetActive(true);
        _dependencies.MotorController.UI.OnLockEvent += _customInputField.LockInputField;
        _dependencies.MotorController.UI.OnUnlockEvent += _customInputField.UnlockInputField;
        ResetFractionInput();
        ResetMultipleInput();
        ResetCustomInput();
    }

    public void SetFractionInput()
    {
        // Each call adds the fraction lock handlers again, because C# events keep duplicate
        // subscriptions; ResetFractionInput removes one copy per call.
        _currentInputType = InputType.FRACTION_INPUT_FIELD;
        InputField.gameObject.SetActive(false);
        _dependencies.Resources.MultipleInputFieldsParent.SetActive(false);
        _dependencies.Resources.InteractiveFractionParent.SetActive(true);
        _dependencies.Resources.CustomInputFieldParent.SetActive(false);
        _dependencies.MotorController.UI.OnLockEvent += _interactiveFraction.LockInputFields;
        _dependencies.MotorController.UI.OnUnlockEvent += _interactiveFraction.UnlockInputFields;
        _interactiveFraction.UpdateGridLayout();
        _interactiveFraction.ResetInputFields();
    }

    public void SetMultipleInput()
    {
        // Follows the same subscription rule as the fraction input, and ResetMultipleInput undoes
        // it.
        _currentInputType = InputType.COORDINATES_INPUT_FIELD;
        InputField.gameObject.SetActive(false);
        _dependencies.Resources.InteractiveFractionParent.SetActive(false);
        _dependencies.Resources.MultipleInputFieldsParent.SetActive(true);
        _dependencies.Resources.CustomInputFieldParent.SetActive(false);
        _dependencies.MotorController.UI.OnLockEvent += MultipleInputField.LockInputFields;
        _dependencies.MotorController.UI.OnUnlockEvent += MultipleInputField.UnlockInputFields;
        MultipleInputField.ResetInputFields();
    }

    /// <summary>
    /// Clears the fraction fields and removes its handlers; removing a handler that is not
    /// subscribed leaves the event unchanged.
    /// </summary>
    public void ResetFractionInput()
    {
        FractionInput.ResetInputFields();
        _dependencies.MotorController.UI.OnLockEvent -= FractionInput.LockInputFields;
        _dependencies.MotorController.UI.OnUnlockEvent -= FractionInput.UnlockInputFields;
    }

    public void ResetMultipleInput()
    {
        MultipleInputField.ResetInputFields();
        _dependencies.MotorController.UI.OnLockEvent -= MultipleInputField.LockInputFields;
        _dependencies.MotorController.UI.OnUnlockEvent -= MultipleInputField.UnlockInputFields;
    }

    public void ResetCustomInput()
    {
        CustomInput.ResetInputField();
    }

    /// <summary>
    /// Raised by FractionInputFieldResultAnimation before and after the 2.5 s reveal of a wrong
    /// final fraction.
    /// </summary>
    public event FractionInputFieldResultWrong OnFractionWrongResult;
    public event FractionInputFieldResultWrong OnFractionReset;
    public delegate void FractionInputFieldResultWrong();
}
