using TMPro;
using UnityEngine;

/// <summary>
/// The hint text shown by an input field while it is empty; its colour can be switched to mark
/// it.
/// </summary>
public class Placeholder : MonoBehaviour
{
    public enum ColorIds
    {
        normal,
        sparkingBlue
    }

    [SerializeField] private TextMeshProUGUI _attachedText;

    private static readonly Color32 SPARKING_BLUE = new Color32(0, 174, 239, 255);

    private Color _normalColor;
    private bool _isNormalColorKept;

    public TextMeshProUGUI AttachedText => _attachedText;

    /// <summary>
    /// normal gives back the colour the text had before the first change.
    /// </summary>
    public void ChangeTextColor(ColorIds colorId)
    {
        if (!_isNormalColorKept)
        {
            _normalColor = _attachedText.color;
            _isNormalColorKept = true;
        }

        _attachedText.color = colorId == ColorIds.sparkingBlue ? (Color)SPARKING_BLUE : _normalColor;
    }
}
