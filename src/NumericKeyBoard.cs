/*
 * Routes digits, the decimal separator and erase input, from its own buttons or the PC keys, into
 * the active QuavezoInputField. It keeps the number thousands-grouped and within that field's
 * digit limits. A field hands itself over through ActiveQuavezoInputField, which swaps listeners,
 * opens the pad and places the caret. Each edit then rebuilds the grouping, moves the caret,
 * raises the filling events and plays feedback. Open state is stored in an Animator bool, and
 * Lock/Unlock count users, so only the first lock and the last unlock toggle the buttons.
 * PressKeyboard, LateUpdate and Update together decide when a later mouse release should deselect
 * the field.
 */
using Core.UI;
using Definitions;
using static Definitions.General;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Single on-screen numeric pad shared by all QuavezoInputFields; Instance points at the last one
/// opened or started.
/// </summary>
[RequireComponent(typeof(Animator))]
public class NumericKeyBoard : UIComponent
{
    #region Editor References
    [Header("Component references")]

    [SerializeField] private CaretController _caretBlink;
    /// <summary>
    /// Swaps between the wide and short delete buttons and shows or hides the decimal button,
    /// depending on whether the active field accepts decimals.
    /// </summary>
    [SerializeField] private KeyboardDecimalComponents _keyboardDecimalComponents;
    /// <summary>
    /// Every object here is deactivated whenever the lock state changes.
    /// </summary>
    [SerializeField] private GameObject[] _pressedObjects;
    [SerializeField] private AudioClip _pressSoundEffect;
    [SerializeField] private Animator _animator;

    [Header("Keyboard attributes")]
    [SerializeField] private bool _openAtStart;
    /// <summary>
    /// Copied into IsFixed in Awake; after that IsFixed alone decides whether
    /// CloseAnimatedNumericKeyboard may close the pad.
    /// </summary>
    [SerializeField] private bool _fixedKeyboard;
    /// <summary>
    /// While false, a newly active field still gets listeners attached, but the pad is not opened
    /// and the caret is not shown.
    /// </summary>
    [SerializeField] private bool _enabled = true;
    [SerializeField] private bool _soundEffects = false;

    #endregion

    #region Components
    public delegate void InputFieldDelegate(TextMeshProUGUI input);
    public delegate void CaretDelegate(Transform caret);

    public event InputFieldDelegate OnDecimalFieldFilled;
    public event InputFieldDelegate OnFieldFilled;
    public event InputFieldDelegate OnNumberAdd;
    public event InputFieldDelegate OnNumberErased;
    public event CaretDelegate OnCaretRepositioned;

    public event VoidDelegate OnOpen;
    public event VoidDelegate OnClose;

    public static event VoidDelegate OnLoad;
    #endregion

    #region Variables
    /// <summary>
    /// The field that was active at the last PressKeyboard; HandleDeselection deselects it later.
    /// </summary>
    private QuavezoInputField _lastActiveQuavezoInputFieldOnKeyboardPressed = null;

    /// <summary>
    /// Deselection state: -1 idle, 0 once LateUpdate has seen a key press, and 1 after the next
    /// mouse release. The release after that one lets Update deselect the field.
    /// </summary>
    private int _checkDeselection = -1;

    /// <summary>
    /// Last decimal permission pushed to the buttons, so CheckDecimalState touches objects only
    /// when the permission changes.
    /// </summary>
    private bool _lastDecimalState = false;

    /// <summary>
    /// Cached once in Start; a SoundManager that appears later does not turn on sound feedback.
    /// </summary>
    private bool _isSoundManagerInstanceNotNull = false;

    /// <summary>
    /// Hash of the Animator bool "open", which is the only record of whether the pad is open.
    /// </summary>
    private readonly int _openAnimationString = Animator.StringToHash("open");

    #endregion

    #region Properties

    private bool IsActiveInputFieldNull => ActiveInputField == null;

    public QuavezoInputField ActiveInputField { get; private set; }

    /// <summary>
    /// The setter closes before storing false and opens after storing true, so setting true always
    /// opens the pad, even with no active field.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            if (!value)
            {
                CloseAnimatedNumericKeyboard();
            }

            _enabled = value;

            if (_enabled)
            {
                OpenAnimatedNumericKeyboard();
            }
        }
    }

    /// <summary>
    /// Set in Start and in every OpenAnimatedNumericKeyboard, so with several pads the one opened
    /// or started last wins; input fields talk only to this one.
    /// </summary>
    public static NumericKeyBoard Instance { get; private set; } = null;

    /// <summary>
    /// Set by PressKeyboard and cleared in the next LateUpdate; input fields read it to ignore
    /// select/deselect caused by tapping a key in the same frame.
    /// </summary>
    public bool IsPressedKeyThisFrame { get; private set; } = false;

    private bool AreDecimalValuesPermitted
    {
        get
        {
            if (IsActiveInputFieldNull)
            {
                return false;
            }

            return ActiveInputField.ActiveDecimalValues;
        }
    }

    public bool IsFixed { get; set; }

    public bool IsCaretActive => _caretBlink.IsActive;

    #region CharactersArithmetics
    /// <summary>
    /// The field's Text getter already strips thousands separators, so only the decimal separator
    /// can be found here.
    /// </summary>
    private bool TextContainsDecimalSeparator => ActiveInputField.Text.Contains(Languages.DECIMAL_SEPARATOR);

    private string TextNoDecimalReplacedSeparator => ActiveInputField.Text.Split(Languages.DECIMAL_SEPARATOR_CHAR)[0].Replace(Languages.THOUSANDS_SEPARATOR, string.Empty);

    /// <summary>
    /// Needs a decimal separator in the text; without one Split returns a single element and index
    /// 1 throws, so callers check TextContainsDecimalSeparator first.
    /// </summary>
    private int DecimalValuesInText => ActiveInputField.Text.Split(Languages.DECIMAL_SEPARATOR_CHAR)[1].Length;

    /// <summary>
    /// Counts integer digits without grouping. Example: with MaxCharacters 3 and MaxDecimalValues
    /// 2, "123" blocks a fourth digit. After the separator, "123" plus "4" allows one more digit,
    /// then "45" blocks. Once a separator exists only the decimal count is checked, because new
    /// characters are always appended to the end.
    /// </summary>
    private bool NewCharIsPermitted
    {
        get
        {
            if (IsLocked || IsActiveInputFieldNull || ActiveInputField.AttachedText == null || ActiveInputField.IsLocked)
            {
                return false;
            }

            int lenght = TextNoDecimalReplacedSeparator.Length;

            if (!AreDecimalValuesPermitted)
            {
                if (lenght >= ActiveInputField.MaxCharacters)
                {
                    return false;
                }
            }
            else if (!TextContainsDecimalSeparator)
            {
                if (lenght >= ActiveInputField.MaxCharacters)
                {
                    return false;
                }
            }
            else if (ActiveInputField.Text.Split(Languages.DECIMAL_SEPARATOR_CHAR)[1].Length >= ActiveInputField.MaxDecimalValues)
            {
                return false;
            }

            return true;
        }
    }
    #endregion

    #region Animation
    /// <summary>
    /// Reading or writing this needs _animator; Awake enables the animator before setting it when
    /// the pad opens at start.
    /// </summary>
    private bool KeyboardOpen
    {
        get { return _animator.GetBool(_openAnimationString); }
        set { _animator.SetBool(_openAnimationString, value); }
    }
    #endregion
    #endregion

    #region External events

    /// <summary>
    /// Marks this frame as a key press and remembers which field was active, so the deselection
    /// logic can later act on that field even if the active one changes.
    /// </summary>
    public void PressKeyboard()
    {
        IsPressedKeyThisFrame = true;
        _lastActiveQuavezoInputFieldOnKeyboardPressed = ActiveInputField;
    }
    #endregion

    /// <summary>
    /// Only the first of several nested locks disables the buttons.
    /// </summary>
    public override void Lock()
    {
        LockingUsers++;

        if (LockingUsers == 1)
        {
            SetKeyboardLocked(true);
        }
    }

    /// <summary>
    /// Only the unlock that brings the count back to zero re-enables the buttons.
    /// </summary>
    public override void Unlock()
    {
        LockingUsers--;

        if (LockingUsers == 0)
        {
            SetKeyboardLocked(false);
        }
    }

    /// <summary>
    /// Listeners are moved from the previous field to the new one before anything else, so a
    /// replaced field no longer drives the caret. With the pad disabled, it stops after attaching
    /// listeners, with no opening and no caret.
    /// </summary>
    public void ActiveQuavezoInputField(QuavezoInputField inputField)
    {
        if (!IsActiveInputFieldNull)
        {
            RemoveListenersFromInputField();
        }

        ActiveInputField = inputField;

        if (!_enabled)
        {
            AddListenersToInputField();

            return;
        }

        OpenAnimatedNumericKeyboard();

        AddListenersToInputField();

        ApplyCaretToInputField(inputField);
    }

    /// <summary>
    /// The caret is first re-parented and given its start position, then moved to the end of the
    /// existing text, and only then shown, so it never appears at a stale position.
    /// </summary>
    private void ApplyCaretToInputField(QuavezoInputField inputField)
    {
        _caretBlink.UpdateChildTransform();
        _caretBlink.ConfigureInitialCaretPosition(inputField);

        RepositionCaretWithCurrentInputFieldText();

        _caretBlink.IsActive = true;
    }

    private void RemoveListenersFromInputField()
    {
        if (IsActiveInputFieldNull)
        {
            return;
        }

        ActiveInputField.OnDestroyEvent -= OnActiveQuavezoInputIsDestroyed;
        ActiveInputField.OnValueIsModifiedEvent.RemoveListener(HandleCaret);
    }

    private void AddListenersToInputField()
    {
        ActiveInputField.OnDestroyEvent += OnActiveQuavezoInputIsDestroyed;
        ActiveInputField.OnValueIsModifiedEvent.AddListener(HandleCaret);
    }

    /// <summary>
    /// Clears the active field and hides the caret, giving it back to the keyboard's own transform
    /// before the field's objects go away.
    /// </summary>
    private void OnActiveQuavezoInputIsDestroyed()
    {
        ActiveInputField = null;
        _caretBlink.IsActive = false;
        _caretBlink.Parent = transform;
    }

    #region VirtualKeyboard
    /// <summary>
    /// The decimal-permission check comes first and also covers a null field, since
    /// AreDecimalValuesPermitted returns false when no field is active.
    /// </summary>
    public void AddDecimalToInputField()
    {
        if (!AreDecimalValuesPermitted)
        {
            return;
        }

        if (IsLocked || ActiveInputField.AttachedText == null || ActiveInputField.IsLocked)
        {
            return;
        }

        if (TextContainsDecimalSeparator)
        {
            return;
        }

        AddNewChar(Languages.DECIMAL_SEPARATOR);
    }

    public void AddNumberToTextField(string number)
    {
        if (!NewCharIsPermitted)
        {
            return;
        }

        AddNewChar(number);
    }

    /// <summary>
    /// Each guard returns quietly, so erasing an empty, missing or locked field does nothing.
    /// </summary>
    public void HandleEraseLastNumberForResult()
    {
        if (IsActiveInputFieldNull)
        {
            return;
        }

        if (IsLocked || ActiveInputField.IsLocked)
        {
            return;
        }

        if (ActiveInputField.AttachedText == null)
        {
            return;
        }

        if (ActiveInputField.Text.Length <= 0)
        {
            return;
        }

        RemoveLastDigitFromInputField();
    }

    /// <summary>
    /// Text comes back without thousands separators, so Remove drops the last real digit or decimal
    /// separator. Example: a shown "1,234" reads as "1234" and becomes "123", and HandleSeparators
    /// then regroups it to "123".
    /// </summary>
    private void RemoveLastDigitFromInputField()
    {
        ActiveInputField.Text = ActiveInputField.Text.Remove(ActiveInputField.Text.Length-1);

        RepositionCaretWithCurrentInputFieldText();

        HandleSeparators();

        TriggerFeedback();

        OnNumberErased?.Invoke(ActiveInputField.AttachedText);
    }

    /// <summary>
    /// A fixed pad never closes here, and its caret also stays as it was.
    /// </summary>
    public void CloseAnimatedNumericKeyboard()
    {
        if (IsFixed)
        {
            return;
        }

        KeyboardOpen = false;
        _caretBlink.IsActive = false;

    }

    public void OpenAnimatedNumericKeyboard()
    {
        Instance = this;
        KeyboardOpen = true;
    }

    #region Utilities
    /// <summary>
    /// A lone "0" is erased before a digit is added, so "0" then "5" gives "5"; that erase also
    /// raises OnNumberErased and plays feedback. A separator typed into empty text becomes "0" plus
    /// the separator. The steps then run in order: append, show the caret, regroup, move the caret
    /// to the new text, raise events, play feedback.
    /// </summary>
    private void AddNewChar(string newChar)
    {

        if (ActiveInputField.Text == "0" && newChar != Languages.DECIMAL_SEPARATOR)
        {
            HandleEraseLastNumberForResult();
        }
        
        if (newChar == Languages.DECIMAL_SEPARATOR && string.IsNullOrEmpty(ActiveInputField.Text))
        {
            newChar = "0" + newChar;
        }

        ActiveInputField.Text += newChar;
        _caretBlink.IsActive = true;
        HandleSeparators();
        RepositionCaretWithCurrentInputFieldText();
        CallFillingEvents();
        TriggerFeedback();
    }

    /// <summary>
    /// OnNumberAdd fires on every addition. OnDecimalFieldFilled fires when the decimal digits
    /// reach MaxDecimalValues. OnFieldFilled fires whenever the integer digit count equals
    /// MaxCharacters, which includes every decimal digit added after the integer part is full.
    /// </summary>
    private void CallFillingEvents()
    {
        OnNumberAdd?.Invoke(ActiveInputField.AttachedText);

        string checkString = TextNoDecimalReplacedSeparator;

        if (AreDecimalValuesPermitted && TextContainsDecimalSeparator)
        {
            int decimalValuesLenght = DecimalValuesInText;

            // Decimal-filled fires when the decimal digits reach MaxDecimalValues.
            if (decimalValuesLenght == ActiveInputField.MaxDecimalValues)
            {
                OnDecimalFieldFilled?.Invoke(ActiveInputField.AttachedText);
            }
        }

        if (checkString.Length == ActiveInputField.MaxCharacters)
        {
            OnFieldFilled?.Invoke(ActiveInputField.AttachedText);
        }
    }

    private void TriggerFeedback()
    {
        // Sound plays only when sound effects are on and a SoundManager existed at Start.
        if (_soundEffects && _isSoundManagerInstanceNotNull)
        {
            SoundManager.Instance.PlaySoundEffect(_pressSoundEffect, 1f, true);
        }
    }

    /// <summary>
    /// Rebuilds grouping from scratch, inserting from the right so earlier indexes stay valid.
    /// Example "1234567": i starts at 4, giving "1234", a separator, then "567"; i is then 1,
    /// giving "1", a separator, "234", a separator, "567"; i becomes -2 and the loop stops. The
    /// decimal part, if present, is appended back unchanged.
    /// </summary>
    private void HandleSeparators()
    {
        string[] partialValues = ActiveInputField.Text.Split(Languages.DECIMAL_SEPARATOR_CHAR);

        partialValues[0] = partialValues[0].Replace(Languages.THOUSANDS_SEPARATOR, string.Empty);

        for (int i = partialValues[0].Length - 3; i > 0; i -= 3)
        {
            partialValues[0] = partialValues[0].Insert(i, Languages.THOUSANDS_SEPARATOR);
        }

        ActiveInputField.Text = partialValues[0] +
            (partialValues.Length == 2
            ? $"{Languages.DECIMAL_SEPARATOR_CHAR}{partialValues[1]}"
            : string.Empty);
    }
    #endregion

    #region ImputsFromPC
    /// <summary>
    /// Each physical key goes through the same guarded methods as the on-screen buttons. Zero is
    /// skipped when the text is exactly "0", and comma, period and keypad period all mean the
    /// decimal separator.
    /// </summary>
    private void CheckInputsKeyboardOnPC()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
        {
            if (ActiveInputField.Text != "0")
            {
                AddNumberToTextField("0");
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
        {
            AddNumberToTextField("1");
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
        {
            AddNumberToTextField("2");
        }
        if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
        {
            AddNumberToTextField("3");
        }
        if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
        {
            AddNumberToTextField("4");
        }
        if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
        {
            AddNumberToTextField("5");
        }
        if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
        {
            AddNumberToTextField("6");
        }
        if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
        {
            AddNumberToTextField("7");
        }
        if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
        {
            AddNumberToTextField("8");
        }
        if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
        {
            AddNumberToTextField("9");
        }

        if ((Input.GetKeyDown(KeyCode.Comma)) || Input.GetKeyDown(KeyCode.Period) || (Input.GetKeyDown(KeyCode.KeypadPeriod)))
        {
            AddDecimalToInputField();
        }

        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            HandleEraseLastNumberForResult();
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// Reads the open bool to decide which end state the animation reached, raising OnOpen or
    /// OnClose.
    /// </summary>
    private void OnAnimationEnded()
    {
        if (KeyboardOpen)
        {
            OnOpen?.Invoke();
            return;
        }
        OnClose?.Invoke();
    }

    /// <summary>
    /// Locking hides the caret; unlocking shows it again only if the active field is focused. Every
    /// child Button has its interactable flag toggled, but a child's EventTrigger is toggled only
    /// while the pad is open or fixed. All pressed visuals are reset either way.
    /// </summary>
    private void SetKeyboardLocked(bool isLocked)
    {
        if (isLocked)
        {
            _caretBlink.IsActive = false;
        }
        else if (!IsActiveInputFieldNull && ActiveInputField.IsFocused)
        {
            _caretBlink.IsActive = true;
        }

        foreach (Transform child in Instance.transform)
        {
            Button button = child.gameObject.GetComponent<Button>();

            if (button != null)
            {
                EventTrigger trigger = child.gameObject.GetComponent<EventTrigger>();

                if (trigger != null)
                {
                    if (Instance.KeyboardOpen || Instance.IsFixed)
                    {
                        trigger.enabled = !isLocked;
                    }
                }
                button.interactable = !isLocked;
            }
        }

        for (int i = 0; i < _pressedObjects.Length; i++)
        {
            _pressedObjects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Runs every open frame, so a field whose decimal setting changes at runtime updates the
    /// button layout on the next frame.
    /// </summary>
    private void CheckDecimalState()
    {
        if (_lastDecimalState == AreDecimalValuesPermitted)
        {
            return;
        }

        _lastDecimalState = AreDecimalValuesPermitted;

        _keyboardDecimalComponents.SetDecimalState(AreDecimalValuesPermitted);
    }

    #region Monobehaviours functions

    private void Awake()
    {
        _caretBlink.Initialize();

        if (_openAtStart)
        {
            _animator.enabled = true;
            KeyboardOpen = true;
        }

        IsFixed = _fixedKeyboard;
    }

    /// <summary>
    /// Claims Instance, tells OnLoad listeners that a keyboard exists, writes the current decimal
    /// separator into the decimal labels and sets the initial button layout.
    /// </summary>
    private void Start()
    {
        _isSoundManagerInstanceNotNull = SoundManager.Instance != null;

        Instance = this;

        OnLoad?.Invoke();

        _keyboardDecimalComponents.Init();
        _keyboardDecimalComponents.SetDecimalState(AreDecimalValuesPermitted);
    }

    /// <summary>
    /// Input is handled before deselection, so a key press and a release in the same frame are seen
    /// in that order.
    /// </summary>
    private void Update()
    {
        HandleKeyboardInputs();
        HandleDeselection();
    }
    #endregion

    #region Caret handling
    /// <summary>
    /// Reacts to the field's value changes only while the caret is shown.
    /// </summary>
    private void HandleCaret(string _)
    {
        if (!_caretBlink.IsActive)
        {
            return;
        }

        RepositionCaretWithCurrentInputFieldText();
    }

    /// <summary>
    /// Listeners of OnCaretRepositioned receive the caret's child transform after it has moved.
    /// </summary>
    private void RepositionCaretWithCurrentInputFieldText()
    {
        _caretBlink.PositionCaretWithCurrentText();

        OnCaretRepositioned?.Invoke(_caretBlink.ChildTransform);
    }
    #endregion

    #region Handlers
    /// <summary>
    /// PC keys and the decimal layout are checked only while the pad is open.
    /// </summary>
    private void HandleKeyboardInputs()
    {
        if (!KeyboardOpen)
        {
            return;
        }

        CheckInputsKeyboardOnPC();
        CheckDecimalState();
    }

    /// <summary>
    /// Acts only in state 1 and on a mouse release; it resets to idle and deselects the remembered
    /// field, unless that field received its own pointer-up this frame.
    /// </summary>
    private void HandleDeselection()
    {
        if (_checkDeselection != 1)
        {
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            _checkDeselection = -1;

            if (_lastActiveQuavezoInputFieldOnKeyboardPressed != null
                && !_lastActiveQuavezoInputFieldOnKeyboardPressed.IsPointerUp)
            {
                if (_lastActiveQuavezoInputFieldOnKeyboardPressed.IsFocused)
                {
                    _lastActiveQuavezoInputFieldOnKeyboardPressed.Deselect();
                }

                _lastActiveQuavezoInputFieldOnKeyboardPressed = null;
            }
        }
    }

    /// <summary>
    /// A key press moves the state to 0 and ignores any release in that frame; a later release
    /// moves it from 0 to 1.
    /// </summary>
    private void LateUpdate()
    {
        if (IsPressedKeyThisFrame)
        {
            IsPressedKeyThisFrame = false;
            _checkDeselection = 0;

            return;
        }

        if (_checkDeselection == 0 && Input.GetMouseButtonUp(0))
        {
            _checkDeselection = 1;
        }
    }
    #endregion


    #region Utilities

    /// <summary>
    /// Button objects and labels whose state depends on whether decimals are allowed.
    /// </summary>
    [System.Serializable]
    private struct KeyboardDecimalComponents
    {
        [SerializeField] private GameObject _largeDelete;
        [SerializeField] private GameObject _shortDelete;
        [SerializeField] private GameObject _decimalButton;
        [SerializeField] private TextMeshProUGUI[] _decimalTexts;

        public void SetDecimalState(bool enabledDecimal)
        {
            _largeDelete.SetActive(!enabledDecimal);
            _shortDelete.SetActive(enabledDecimal);
            _decimalButton.SetActive(enabledDecimal);
        }

        public void Init()
        {
            for (int i = 0; i < _decimalTexts.Length; i++)
            {
                _decimalTexts[i].text = Languages.DECIMAL_SEPARATOR;
            }
        }
    }
    #endregion
}
