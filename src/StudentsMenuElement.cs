/*
 * Represents one student in a selectable roster strip. Init stores the StudentInfo and shows its
 * initials. ItemSelected and ItemDeselected swap between the image and text colours set in the
 * inspector, and UpdateScale resizes the element.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StudentsMenuElement : MonoBehaviour
{
    [SerializeField] private Image _targetImage;
    [SerializeField] private TextMeshProUGUI _targetText;

    [Header("SELECTED COLORS")]
    [Space(25)]
    [SerializeField] private Color32 _imageColorSelected;
    [SerializeField] private Color32 _textColorSeleced;

    [Header("UNSELECTED COLORS")]
    [Space(25)]
    [SerializeField] private Color32 _imageColorDeselected;
    [SerializeField] private Color32 _textColorDeselected;

    public StudentInfo StudentInfo { get; set; }

    /// <summary>
    /// Can be called again on the same element to switch it to another student.
    /// </summary>
    public void Init(StudentInfo studentInfo)
    {
        
        this.StudentInfo = studentInfo;
        SetElementText(this.StudentInfo);
    }

    public void ItemSelected()
    {
        this._targetImage.color = this._imageColorSelected;
        this._targetText.color = this._textColorSeleced;
    }

    public void ItemDeselected()
    {
        this._targetImage.color = this._imageColorDeselected;
        this._targetText.color = this._textColorDeselected;
    }

    /// <summary>
    /// Shows up to two characters. For example, Name "Anna" with an empty Surname shows "A".
    /// </summary>
    public void SetElementText(StudentInfo studentInfo)
    {
        var initials = FindInitials(studentInfo);
        _targetText.text = initials;
    }

    /// <summary>
    /// The Vector2 converts to a Vector3 with z set to 0, so the element's z scale becomes 0.
    /// </summary>
    public void UpdateScale(Vector2 newScale)
    {
        transform.localScale = newScale;
    }

    /// <summary>
    /// Takes the first character of name and surname. An empty name or surname contributes
    /// no character, which covers blank students built from a classroom.
    /// </summary>
    private string FindInitials(StudentInfo studentInfo)
    {
        return (studentInfo.Name.Length > 0 ? studentInfo.Name[0].ToString() : "")
            + (studentInfo.Surname.Length > 0 ? studentInfo.Surname[0].ToString() : "");
    }
}
