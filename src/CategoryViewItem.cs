/*
 * Exposes a UI item's image, text and non-interactable tint. Its Color property reads and writes
 * the image's color when an image is assigned, and the text's color otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CategoryViewItem : MonoBehaviour
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private TextMeshProUGUI _text;
    [SerializeField]
    private Color _nonInteractableColor;

    public Color NonInteractableColor => _nonInteractableColor;

    public Image Image => _image;

    /// <summary>
    /// With _image unset, both get and set go to _text, so at least one of the two must be assigned
    /// in the inspector.
    /// </summary>
    public Color Color
    {
        get
        {
            if (_image != null)
            {
                return _image.color;
            }
            else
            {
                return _text.color;
            }
        }
        set
        {
            if (_image != null)
            {
                _image.color = value;
            }
            else
            {
                _text.color = value;
            }
        }
    }
}
