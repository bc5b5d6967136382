/*
 * Shows one activity's name and description, tints its background through SetColor, and on a
 * pointer click raises OnClick with itself as the argument.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ActivityPanel : MonoBehaviour, IPointerClickHandler
{
    public delegate void ActivityPanelDelegate(ActivityPanel panel);
    public event ActivityPanelDelegate OnClick;

    private ActivityManagerController.ActivityInformation _activityInformation;

    public ActivityManagerController.ActivityInformation Information
    {
        get
        {
            return _activityInformation;
        }
        // Assigning Information both stores the value and copies its _description and _name into
        // the two text fields.
        set
        {
            _activityInformation = value;
            // All information display
            _descriptionField.text = value._description;
            _nameField.text = value._name;
        }
    }

    [SerializeField]
    TextMeshProUGUI _nameField;
    [SerializeField]
    TextMeshProUGUI _descriptionField;
    [SerializeField]
    Transform _image;
    [SerializeField]
    Image _panelImage;

    public Transform ImageTransform
    {
        get
        {
            return _image;
        }
    }

    public void SetColor(Color32 color)
    {
        _panelImage.color = color;
    }

    /// <summary>
    /// Called by Unity's EventSystem on a pointer click on this object; the click is ignored when
    /// OnClick has no subscribers.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }
}
