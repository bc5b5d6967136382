using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

/// <summary>
/// Drop-down that builds one field per option, animates the panel in and out and reports the chosen
/// index.
/// </summary>
public class OptionsSelector : MonoBehaviour
{
    #region Public Delegates
    
    public delegate void OptionDelegate(Option option);
    
    #endregion
    
    #region Public Events

    public event OptionDelegate OnOptionIsSelected;
    
    #endregion

    /// <summary>
    /// All the posible options to select from
    /// </summary>
    [SerializeField] 
    private string[] _options = default;
    /// <summary>
    /// The root panel for the target animation
    /// </summary>
    [SerializeField] 
    private RectTransform _panel = default;

    /// <summary>
    /// Close panel for the selector panel
    /// </summary>
    [SerializeField]
    private GameObject _closeScreenPanel;

    /// <summary>
    /// Panel arrow to be rotated
    /// </summary>
    [SerializeField]
    private GameObject _arrowImage;

    /// <summary>
    /// Main textmesh to the selected move option
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _mainText;
    /// <summary>
    /// Textmesh of the target option
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _sufixText;
    /// <summary>
    /// Textmesh of the target option
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _inputText;
    /// <summary>
    /// Texts of the shown options
    /// </summary>
    private TextMeshProUGUI[] _optionFields;
    /// <summary>
    /// FIeld prefab to be instanced based on options present
    /// </summary>
    [SerializeField]
    private GameObject _optionFieldPrefab = default;

    /// <summary>
    /// The container of all things in the options list
    /// </summary>
    [SerializeField]
    private RectTransform _optionsMask;
    /// <summary>
    /// Possible problems motor, has potencial to be empty
    /// </summary>
    [SerializeField]
    private ProblemsMotor _problemsMotor;
    [SerializeField]
    private MultiplicationProblemsMotor _multiplicationProblemsMotor;
    /// <summary>
    /// If the selector panel is hidden
    /// </summary>
    private bool _isHidden = true;

    /// <summary>
    /// Last selected option
    /// </summary>
    private Option _selectedOption = new Option("", -1);

    /// <summary>
    /// Target cuurent animation coroutine, will be set to null once the animation is over
    /// </summary>
    private IEnumerator _animationCoroutine = null;

    /// <summary>
    /// The default initial position of the panel in case is repositioned
    /// </summary>
    private Vector3 _initialPanelPosition = Vector3.zero;
    /// <summary>
    /// String concated to an option when multiple words
    /// </summary>
    private string _activityTextSeparator = " ...... ";
    #region Getter/ Setter

    //Boolean state to eventuall check for a fital movement
    public bool IsHidden => _isHidden;
    //Getter and setter of the array, when setting, change its solution gameobjects
    public string[] Options
    {
        get => _options;
        set
        {
            _options = value;
            UpdateOptionFields();
        }
    }
    //A getter who returns the separator use for the code related splits
    public char SelectorCodeSeparator => '$';
    //Getter and setter fot the last selected option
    public Option SelectedOption { get => _selectedOption; set => _selectedOption = value; }
    #endregion

    #region Open/ Close Selector Panel

    public void Show()
    {
        //If problems motor is not ready exit
        if(_problemsMotor != null)
        if (!_problemsMotor.IsReady)
            return;
        if (_multiplicationProblemsMotor != null)
            if (!_multiplicationProblemsMotor.IsReady)
                return;
        //If already opened, cancel action
        if (!_isHidden)
            return;
        //Change flag
        _isHidden = false;
        //Stop target animation
        if(_animationCoroutine != null)
            StopCoroutine(_animationCoroutine);
        //Define new coroutine
        _animationCoroutine = PanelAnimation(1);
        StartCoroutine(_animationCoroutine);
        //Activate close screen panel
        _closeScreenPanel.SetActive(true);
    }

    public void Hide()
    {
        //If already closed, cancel action
        if (_isHidden)
            return;
        //Change flag
        _isHidden = true;
        //Stop target animation
        if (_animationCoroutine != null)
            StopCoroutine(_animationCoroutine);
        //Define new coroutine
        _animationCoroutine = PanelAnimation(0);
        StartCoroutine(_animationCoroutine);
        //Deactivate close screen panel
        _closeScreenPanel.SetActive(false);
    }

    /// <summary>
    /// Collect the default position of the panel
    /// </summary>
    private void Awake()
    {
        // The first child of the mask is the sliding panel; its starting position is the open
        // position used by PanelAnimation.
        _initialPanelPosition = _optionsMask.gameObject.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
    }

    #endregion

    /// <summary>
    /// Opens or closes the selector panel
    /// </summary>
    public void Toggle()
    {
        if (_isHidden)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Animates the selector panel
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    private IEnumerator PanelAnimation(int direction, float t = 0.25f)
    {

        var targetTransform = _optionsMask.gameObject.transform.GetChild(0).GetComponent<RectTransform>();
        //Set position
        var initialPosition = targetTransform.anchoredPosition;
        // Direction 0 slides the panel down by the mask height to hide it; 1 returns it to the
        // recorded open position.
        var targetPosition = new Vector2(targetTransform.anchoredPosition.x, _initialPanelPosition.y + ((direction == 0) ? -_optionsMask.sizeDelta.y : 0));

        var initialT = 0f;
        while (initialT <= t)
        {
            //Lerp position
            targetTransform.anchoredPosition = Vector2.Lerp(initialPosition, targetPosition, Mathf.Min(initialT / t, 1f));

            initialT += Time.deltaTime;

            yield return null;
        }

        targetTransform.anchoredPosition = targetPosition;

        //Rotate arrow
        if (direction == 0)
        {
            _arrowImage.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            _arrowImage.transform.localEulerAngles = Vector3.zero;
        }

        // Adds a half turn after setting the angle, so hidden ends at 360 (0) and shown at 180.
        _arrowImage.transform.Rotate(new Vector3(0, 0, 180));

        _animationCoroutine = null;
    }


    /// <summary>
    /// Changes the number of options according to the target amount of options
    /// </summary>
    private void UpdateOptionFields()
    {
        if(_optionFields != null)
        {
            //Destroy pre-existing entities if any
            for (var i = 0; i < _optionFields.Length; i++)
            {
                // Destroys the whole prefab instance, the parent with the RectTransform
                // together with its text child.
                Destroy(_optionFields[i].transform.parent.gameObject);
            }
        }

        //Reset field size with new options lenght
        _optionFields = new TextMeshProUGUI[_options.Length];

        //Create n options moving it a bit on y-axis
        var optionPosition = Vector3.zero;
        RectTransform optionTransform = null;

        // Three extra slots hold the main, sufix and input font sizes filled in by
        // SetSameSizeToAllOptions.
        var smallerOptionSizes = new float[_options.Length + 3];
        //Instantiate n options and set them the same rect transform
        for (var i = _options.Length - 1; i >= 0; i--)
        {
            _optionFields[i] = Instantiate(_optionFieldPrefab, _optionsMask.gameObject.transform.GetChild(0)).GetComponentInChildren<TextMeshProUGUI>();
            optionTransform = _optionFields[i].transform.parent.gameObject.GetComponent<RectTransform>();
            //First set text translator directly
            _optionFields[i].text = SetTextOptions(_options[i]);
            //Pre- update the mesh according to text
            _optionFields[i].ForceMeshUpdate();

            //Set position on y
            optionPosition = optionTransform.anchoredPosition;
            optionPosition.y += (i * optionTransform.sizeDelta.y * 1.1f);
            optionTransform.anchoredPosition = optionPosition;
            //Set it un-hidden
            _optionFields[i].transform.parent.gameObject.SetActive(true);
            //Force update again
            _optionFields[i].ForceMeshUpdate();

            //Set new values to get the smallest text
            smallerOptionSizes[i] = _optionFields[i].fontSize;
        }

        //Get the smaller size
        SetSameSizeToAllOptions(smallerOptionSizes);

        //Correct the mask height, size of option height
        _optionsMask.sizeDelta = new Vector3(_optionsMask.sizeDelta.x, (_optionFields != null && _optionFields.Length != 0) ? (_optionFields.Length * 1.1f * _optionFields[0].transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta.y) : 0);

        //Set the panel opened as false to actually use the change direction method
        _isHidden = true;
        var targetTransform = _optionsMask.gameObject.transform.GetChild(0).GetComponent<RectTransform>();
        // The panel starts hidden by moving it down one mask height, matching the hidden target in
        // PanelAnimation.
        targetTransform.anchoredPosition = new Vector2(targetTransform.anchoredPosition.x, targetTransform.anchoredPosition.y - _optionsMask.sizeDelta.y);
    }

    private void SetSameSizeToAllOptions(float[] values)
    {
        //Get the smallest value from all textmeshpro
        var smallerOption = 100f;
        values[_optionFields.Length    ] = _mainText.fontSize;
        values[_optionFields.Length + 1] = _sufixText.fontSize;
        values[_optionFields.Length + 2] = _inputText.fontSize;

        var counter = 0;
        //Get the smaller one
        foreach (var item in values)
        {
            if (smallerOption > item)
            {
                smallerOption = item;

            }
            counter++;

        }

        //Override options text meshes to be the smallest one
        for (var i = 0; i < _optionFields.Length; i++)
        {
            SetFontSizeToTMPro(_optionFields[i], smallerOption);
        }
        SetFontSizeToTMPro(_mainText, smallerOption);
        // The input and sufix texts are kept 1.5 times the option size, e.g. 20 gives 30.
        SetFontSizeToTMPro(_inputText, smallerOption * 1.5f);
        SetFontSizeToTMPro(_sufixText, smallerOption * 1.5f);
    }

    private void SetFontSizeToTMPro(TextMeshProUGUI text, float size)
    {
        // Auto sizing is turned off so the shared size is not recalculated per text.
        text.enableAutoSizing = false;
        text.fontSize = size;
    }

    private string SetTextOptions(string _options)
    {
        var finalText = "";
        //Split options of type a$b$c
        var subOptions = _options.Split(SelectorCodeSeparator);

        //Create final text
        for (var i = 0; i < subOptions.Length; i++)
        {
            finalText += GetStringFromId(subOptions[i]);
            //If is not last option, add the space id
            if (subOptions.Length > i + 1)
            {
                finalText += _activityTextSeparator;
            }
        }

        return UtilFunctions.FirstCharUpperCase(finalText);
    }

    private string GetStringFromId(string _id)
    {
        return Core.TranslationModule.Components.TextTranslator
            .GetCurrentLanguageValue(_id, 0, out var _);
    }

    public void SelectOption(GameObject g)
    {
        //Search corresponding index
        var index = -1;
        for (var i = 0; i < _optionFields.Length; i++)
        {
            if (_optionFields[i].transform.parent.gameObject == g)
            {
                index = i;
                break;
            }
        }

        // A game object that matches no option yields index -1, which the motor treats as no
        // selection.
        _selectedOption._index = index;
        if(OnOptionIsSelected != null)
            OnOptionIsSelected(_selectedOption);
        Hide();
    }

    
    public void SelectOption(int index)
    {
        _selectedOption._index = index;
        if(OnOptionIsSelected != null)
            OnOptionIsSelected(_selectedOption);
        Hide();
    }

    public void ResetSelector()
    {
        _selectedOption._index = -1;
        _selectedOption._value = "";
        // Resets the displayed label to a fixed translation id.
        _mainText.text = GetStringFromId("S1938");
        Hide();
    }

    /// <summary>
    /// Structure to store the needed information of an option
    /// </summary>
    public struct Option
    {
        public string _value;
        public int _index;

        public Option(string value, int index)
        {
            _value = value;
            _index = index;
        }
    }
}
