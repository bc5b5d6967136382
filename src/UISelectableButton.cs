/*
 * Makes a UI Image act as a selectable toggle with hover and press visuals. Start stores the
 * Image's initial sprite and color as the idle look. Hover and exit switch between the hover and
 * idle looks only while unselected; press shows the pressed look and release restores idle. A
 * click flips the selection, shows the pressed look when selected or idle otherwise, and raises
 * OnSelect or OnDeselect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISelectableButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerClickHandler
{
    public delegate void UISelectableDelegate(UISelectableButton g);
    public event UISelectableDelegate OnSelect;
    public event UISelectableDelegate OnDeselect;


    [SerializeField] private Sprite _mouseOverSprite;
    [SerializeField] private Sprite _mouseDownSprite;
    [SerializeField] private Color _mouseOverColor;
    [SerializeField] private Color _mouseDownColor;

    private Image _image;
    private Sprite _iddleSprite;
    private Color _iddleColor;

    /// <summary>
    /// Caller-owned payload; it stays -1 until set.
    /// </summary>
    private int _integerData = -1;

    private bool _selected = false;
    public int IntegerData { get { return _integerData; } set { _integerData = value; } }


    private void Start()
    {
        _image = GetComponent<Image>();
        _iddleSprite = _image.sprite;
        _iddleColor = _image.color;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // A missing sprite keeps the current one, but the color is always applied.
        if(_mouseDownSprite != null)
        {
            _image.sprite = _mouseDownSprite;
        }
        _image.color = _mouseDownColor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_selected)
        {
            if (_mouseOverSprite != null)
            {
                _image.sprite = _mouseOverSprite;
            }
            _image.color = _mouseOverColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!_selected)
        {
            if (_iddleSprite != null)
            {
                _image.sprite = _iddleSprite;
            }
            _image.color = _iddleColor;
        }
    }

    /// <summary>
    /// Release restores idle even when selected; a click, raised after release over the same
    /// button, then reapplies the pressed look.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (_iddleSprite != null)
        {
            _image.sprite = _iddleSprite;
        }
        _image.color = _iddleColor;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("cLICK");
        _selected = !_selected;

        if (_selected)
        {
            if (_mouseDownSprite != null)
            {
                _image.sprite = _mouseDownSprite;
            }
            _image.color = _mouseDownColor;

            // Fires after the visuals change, so handlers see the button already in its selected
            // look.
            if (OnSelect != null) OnSelect(this);
        }
        else
        {
            if (_iddleSprite != null)
            {
                _image.sprite = _iddleSprite;
            }
            _image.color = _iddleColor;

            if (OnDeselect != null) OnDeselect(this);
        }
    }

    /// <summary>
    /// Forces the unselected look and raises OnDeselect even if the button was not selected.
    /// </summary>
    public void Deselect()
    {
        _selected = false;
        if (_iddleSprite != null)
        {
            _image.sprite = _iddleSprite;
        }
        _image.color = _iddleColor;

        if (OnDeselect != null) OnDeselect(this);
    }
}
