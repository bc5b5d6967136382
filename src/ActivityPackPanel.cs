/*
 * A clickable pack tile. It exposes its text, number label and image to whatever fills it in, and
 * holds an integer Data. OnClick passes Data to the referenced ActivityManagerController's
 * SelectPack, and Disable makes the tile's button non-interactive.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class ActivityPackPanel : MonoBehaviour
{
    /// <summary>
    /// Sent to SelectPack on click; it stays 0 until Data is assigned.
    /// </summary>
    private int _data;

    [SerializeField]
    ActivityManagerController _reference;

    [SerializeField]
    TextMeshProUGUI _text;
    [SerializeField]
    TextMeshProUGUI _numberText;
    [SerializeField]
    Image _image;
    [SerializeField]
    Button _button;

    public int Data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
        }
    }

    public TextMeshProUGUI NumberText
    {
        get
        {
            return _numberText;
        }
    }
    public TextMeshProUGUI SuperText
    {
        get
        {
            return _text;
        }
    }

    public string Text
    {
        set
        {
            _text.text = value;
        }
    }

    public Sprite Sprite
    {
        set
        {
            _image.sprite = value;
        }
    }

    public Image ImagePack
    {
        get
        {
            return _image;
        }
    }

    public void OnClick()
    {
        _reference.SelectPack(_data);
    }
    /// <summary>
    /// Only the button's interactable flag changes; the tile stays visible and Data is kept.
    /// </summary>
    public void Disable()
    {
        _button.interactable = false;
    }
}
