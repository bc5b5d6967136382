/*
 * Holds Inspector-assigned references to one line's GameObject, RectTransform and Image and
 * exposes them read-only, with no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class DivisionLine : MonoBehaviour
{
    [SerializeField] private GameObject _lineGameObject;
    [SerializeField] private RectTransform _lineRectTransform;
    [SerializeField] private Image _lineImage;

    public GameObject LineObject => _lineGameObject;
    public RectTransform LineRectTransform => _lineRectTransform;
    public Image LineImage => _lineImage;
}
