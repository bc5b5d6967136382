/*
 * Holds six serialized arrow entries, each pairing a parent object with its text label. Read-only
 * properties expose those objects and labels so callers can show and caption individual arrows,
 * and ResetArrows hides all six in one call.
 */
using UnityEngine;
using TMPro;

public class GridCellJumpArrowsManager : MonoBehaviour
{
    /// <summary>
    /// Pairs an arrow's root object, whose active state shows or hides the arrow, with the label
    /// drawn on it.
    /// </summary>
    [System.Serializable]
    public struct ArrowsValues {
        public GameObject arrowParent;
        public TextMeshProUGUI text;
    }

    [SerializeField] private ArrowsValues _upArrow;
    [SerializeField] private ArrowsValues _downArrow;
    [SerializeField] private ArrowsValues _upInvertedArrow;
    [SerializeField] private ArrowsValues _downInvertedArrow;
    [SerializeField] private ArrowsValues _rightArrow;
    [SerializeField] private ArrowsValues _leftArrow;

    public GameObject UpArrow => _upArrow.arrowParent;
    public GameObject DownArrow => _downArrow.arrowParent;
    public GameObject UpInvertedArrow => _upInvertedArrow.arrowParent;
    public GameObject DownInvertedArrow => _downInvertedArrow.arrowParent;
    public GameObject RightArrow => _rightArrow.arrowParent;
    public GameObject LeftArrow => _leftArrow.arrowParent;


    public TextMeshProUGUI UpArrowText => _upArrow.text;
    public TextMeshProUGUI DownArrowText => _downArrow.text;
    public TextMeshProUGUI UpInvertedArrowText => _upInvertedArrow.text;
    public TextMeshProUGUI DownInvertedArrowText => _downInvertedArrow.text;
    public TextMeshProUGUI RightArrowText => _rightArrow.text;
    public TextMeshProUGUI LeftArrowText => _leftArrow.text;

    /// <summary>
    /// Hides every arrow parent but leaves the label texts untouched, so each label keeps its
    /// previous caption until a caller sets a new one.
    /// </summary>
    public void ResetArrows()
    {
        _upArrow.arrowParent.SetActive(false);
        _downArrow.arrowParent.SetActive(false);
        _upInvertedArrow.arrowParent.SetActive(false);
        _downInvertedArrow.arrowParent.SetActive(false);
        _rightArrow.arrowParent.SetActive(false);
        _leftArrow.arrowParent.SetActive(false);
    }
}
