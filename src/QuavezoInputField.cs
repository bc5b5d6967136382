/*
 * A Selectable that shows a number in a TextMeshPro text and hands editing to
 * NumericKeyBoard.Instance when selected. Focus is tracked with IsFocused and a static count of
 * focused fields; the pad is closed when that count drops to zero. Deselect events from the event
 * system are deferred to LateUpdate, where a keyboard key pressed in the same frame turns them
 * into a re-select. Update watches the raw text to raise OnValueIsModifiedEvent and keeps the
 * placeholder in step with the keyboard's active field and caret.
 */
using Contents.Tools;
using Definitions;
using static Definitions.General;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class QuavezoInputField : Selectable
{
    [Header("Text and placeholder")]
    [Space(5)]
    [SerializeField] private TextMeshProUGUI _attachedText;
    [SerializeField] private Placeholder _placeholder;
    [Header("Characters")]
    [Space(5)]
    [SerializeField] private int _maxCharacters = -1;
    [Header("Decimal components")]
    [Space(10)]
    [SerializeField] private bool _decimalValues = false;
    [SerializeField] private int _maxDecimals = 2;
    [Header("Others")]
    [Space(5)]
    [SerializeField] private bool _keepsTextOnSelect = false;

    /// <summary>
    /// Shared by all fields: incremented on each accepted select and decremented on each deselect
    /// of a focused field.
    /// </summary>
    private static int _selectedInputs = 0;

    private string _textBeforeSelection = string.Empty;
    /// <summary>
    /// Last raw text seen by Update; a change to it while focused raises the modified event.
    /// </summary>
    private string _lastTextValue = string.Empty;

    /// <summary>
    /// Reused by ManualSelect to send synthetic pointer down/up events.
    /// </summary>
    private PointerEventData _lastPointerData = new PointerEventData(EventSystem.current);
    /// <summary>
    /// Event data from the last OnDeselect; stays null until the first one, and Deselect passes it
    /// on.
    /// </summary>
    private BaseEventData _lastEventData = null;

    /// <summary>
    /// Set by OnDeselect so the decision is made in LateUpdate, after the keyboard has had a chance
    /// to mark a key press.
    /// </summary>
    private bool _checkDeselectEvent = false;
    private bool _isPlaceHolderNull;
    private bool _lastPlaceholderState;

    /// <summary>
    /// Cached once from the first field's Start and shared by all fields for ManualSelect.
    /// </summary>
    private static Camera _mainCamera;

    public OnChangeEvent OnValueIsModifiedEvent;
    public SelectionEvent OnSelectEvent;
    public static event UnityAction OnSelectStaticEvent;
    public SelectionEvent OnDeselectEvent;

    public VoidDelegate OnDestroyEvent;

    public event InputFieldDelegate OnMaxCharsUpdates;
    public event QuavezoInputFieldDelegate OnDisabled;
    public event QuavezoInputFieldDelegate OnEnabled;
    public event QuavezoInputFieldDelegate OnDestroyed;

    #region Properties
    public bool IsPointerDown { get; private set; }

    public bool IsPointerUp { get; private set; }

    /// <summary>
    /// Reading strips thousands separators; writing stores the value as given, separators included.
    /// </summary>
    public string Text
    {
        get
        {
            return _attachedText.text.Replace(Languages.THOUSANDS_SEPARATOR, string.Empty);
        }
        set
        {
            _attachedText.text = value;
        }
    }
    /// <summary>
    /// Swaps the display decimal separator for the culture one, for numeric parsing.
    /// </summary>
    public string FloatText => Text.Replace(Languages.DECIMAL_SEPARATOR, 
        Languages.CULTURE_DECIMAL_SEPARATOR);

    public bool IsLocked { get; set; }

    public int MaxCharacters
    {
        get { return _maxCharacters; }
        set
        {
            _maxCharacters = value;
            OnMaxCharsUpdates?.Invoke(AttachedText);
        }
    }

    public bool IsNullOrEmpty => string.IsNullOrEmpty(_attachedText.text);

    public TextMeshProUGUI AttachedText => _attachedText;

    public Placeholder Placeholder => _placeholder;

    public bool IsFocused { get; private set; }

    /// <summary>
    /// Any nonzero count, including a negative one, blocks selection.
    /// </summary>
    public bool LockingUsersDifferentThanZero => LockingUsers != 0;

    public static QuavezoInputField LastSelectedInputField { get; private set; } = null;

    public int LockingUsers { get; set; } = 0;

    public bool ActiveDecimalValues
    {
        get
        {
            return _decimalValues;
        }
        set
        {
            _decimalValues = value;
        }
    }

    public int MaxDecimalValues
    {
        get { return _maxDecimals; }
        set
        {
            _maxDecimals = value;
        }
    }

    public bool KeepTextOnSelect
    {
        get
        {
            return _keepsTextOnSelect;
        }
        set
        {
            _keepsTextOnSelect = value;
        }
    }
    #endregion

    /// <summary>
    /// Deselects first so the focus count and the keyboard stay consistent, then clears the static
    /// last-selected reference before notifying listeners.
    /// </summary>
    private void OnDestroy()
    {
        base.OnDestroy();

        Deselect();

        if (LastSelectedInputField == this)
        {
            LastSelectedInputField = null;
        }

        OnDestroyEvent?.Invoke();
        OnDestroyed?.Invoke(this);
    }

    /// <summary>
    /// Throws if no text is assigned, because every other member reads _attachedText.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (_attachedText == null)
        {
            throw new Exception("Input field must have an attached text mesh pro");
        }
    }

    protected override void Start()
    {
        base.Start();

        _lastTextValue = _attachedText.text;

        _isPlaceHolderNull = _placeholder == null;

        if (_mainCamera != null)
        {
            return;
        }

        _mainCamera = Camera.main;
    }

    /// <summary>
    /// The modified event fires only while focused; SetWithoutModifiedCallback updates both values,
    /// so it raises nothing.
    /// </summary>
    private void Update()
    {
        if (IsFocused && _lastTextValue != _attachedText.text)
        {
            _lastTextValue = _attachedText.text;
            OnValueIsModified(_lastTextValue);
        }

        if (_isPlaceHolderNull)
        {
            return;
        }

        SetPlaceHolderActiveState();
    }

    /// <summary>
    /// If the same frame had a keyboard key press, the field is re-selected instead of deselected,
    /// keeping focus while keys are tapped. IsPointerUp lasts only until the end of the frame.
    /// </summary>
    private void LateUpdate()
    {
        if (_checkDeselectEvent)
        {
            _checkDeselectEvent = false;

            if (NumericKeyBoard.Instance != null && !NumericKeyBoard.Instance.IsPressedKeyThisFrame)
            {
                Deselect();
            }
            else if (NumericKeyBoard.Instance != null)
            {
                ManualSelect();
            }
        }

        if (IsPointerUp)
        {
            IsPointerUp = false;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _lastTextValue = Text;

        OnDisabled?.Invoke(this);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        OnEnabled?.Invoke(this);
    }

    #region OnMonoBehaviourTriggerEvents
    /// <summary>
    /// A selection in the same frame as a keyboard key press is ignored, as is any selection while
    /// locked. Otherwise the field becomes the static last selection, counts itself as focused and
    /// hands itself to the keyboard before the select events fire.
    /// </summary>
    public override void OnSelect(BaseEventData eventData)
    {
        if (NumericKeyBoard.Instance != null && NumericKeyBoard.Instance.IsPressedKeyThisFrame)
        {
            return;
        }
        if (IsLocked || LockingUsersDifferentThanZero)
        {
            return;
        }

        _textBeforeSelection = _attachedText.text;

        LastSelectedInputField = this;

        _selectedInputs++;

        base.OnSelect(eventData);

        if (KeepTextOnSelect)
        {
            _attachedText.text = _textBeforeSelection;
        }
        if (NumericKeyBoard.Instance != null)
        {
            NumericKeyBoard.Instance.ActiveQuavezoInputField(this);
        }

        OnSelectEvent?.Invoke(gameObject);
        OnSelectStaticEvent?.Invoke();

        IsFocused = true;
    }

    /// <summary>
    /// The placeholder shows only for empty text, when another field is active on the keyboard or
    /// this field is active with its caret hidden. It is hidden when there is no keyboard or no
    /// active field, and SetActive runs only when the result changes.
    /// </summary>
    private void SetPlaceHolderActiveState()
    {
        bool value = NumericKeyBoard.Instance != null
            && NumericKeyBoard.Instance.ActiveInputField != null
            && ((_attachedText.text == string.Empty
                && NumericKeyBoard.Instance.ActiveInputField.AttachedText != AttachedText)
            || (_attachedText.text == string.Empty
                && NumericKeyBoard.Instance.ActiveInputField.AttachedText == AttachedText
                && !NumericKeyBoard.Instance.IsCaretActive));

        if (_lastPlaceholderState == value)
        {
            return;
        }

        _lastPlaceholderState = value;

        _placeholder.gameObject.SetActive(value);
    }

    /// <summary>
    /// Only stores the event and flags it; the actual deselect happens in LateUpdate.
    /// </summary>
    public override void OnDeselect(BaseEventData eventData)
    {
        if (!IsFocused)
        {
            return;
        }

        _lastEventData = eventData;
        _checkDeselectEvent = true;
    }

    private void OnValueIsModified(string text)
    {
        OnValueIsModifiedEvent?.Invoke(text);
    }

    public void Deselect()
    {
        Deselect(_lastEventData);
    }

    /// <summary>
    /// Sends pointer down and up at the field's screen position, then selects it only if it is not
    /// already focused.
    /// </summary>
    public void ManualSelect()
    {
        _lastPointerData.pressPosition = _mainCamera.WorldToScreenPoint(transform.position);

        ExecuteEvents.Execute(gameObject, _lastPointerData, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(gameObject, _lastPointerData, ExecuteEvents.pointerUpHandler);

        if (IsFocused)
        {
            return;
        }
        OnSelect(_lastEventData);
    }

    /// <summary>
    /// The base deselect transition runs only when event data exists. The keyboard is closed once
    /// no field remains focused.
    /// </summary>
    private void Deselect(BaseEventData eventData)
    {
        if (!IsFocused)
        {
            return;
        }

        _selectedInputs--;

        if (eventData != null)
        {
            base.OnDeselect(eventData);

        }

        OnDeselectEvent?.Invoke(gameObject);

        if (NumericKeyBoard.Instance != null && _selectedInputs == 0)
        {
            NumericKeyBoard.Instance.CloseAnimatedNumericKeyboard();
        }

        if (LastSelectedInputField == this)
        {
            LastSelectedInputField = null;
        }

        IsFocused = false;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        IsPointerDown = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        IsPointerUp = true;
    }

    #endregion

    [Serializable]
    public class SubmitEvent : UnityEvent<string>
    {
    }

    [Serializable]
    public class OnChangeEvent : UnityEvent<string>
    {
    }

    [Serializable]
    public class SelectionEvent : UnityEvent<GameObject>
    {
    }

    /// <summary>
    /// Updates the cached value together with the text, so Update sees no change and raises no
    /// modified event.
    /// </summary>
    public void SetWithoutModifiedCallback(string str)
    {
        Text = _lastTextValue = str;
    }

    public void Lock()
    {
        LockingUsers++;
    }

    /// <summary>
    /// Passing force resets the count to zero, however many locks are outstanding.
    /// </summary>
    public void Unlock(bool force = false)
    {
        if (force)
        {
            LockingUsers = 0;
            return;
        }

        LockingUsers--;
    }

    /// <summary>
    /// Moves the shown value into the placeholder's text and empties the field.
    /// </summary>
    public void CurrentValueToPlaceholder()
    {
        Placeholder.AttachedText.text = AttachedText.text;
        AttachedText.text = string.Empty;
    }

    public delegate void InputFieldDelegate(TextMeshProUGUI input);

    public delegate void QuavezoInputFieldDelegate(QuavezoInputField input);
}
