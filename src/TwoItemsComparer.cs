/*
 * Holds the Inspector-set parts of a two-item comparison view (two images with their transforms
 * and labels, a grid layout and a container) and exposes them read-only, with no logic of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TwoItemsComparer : MonoBehaviour
{
    [SerializeField] private Image _elementA;
    [SerializeField] private Image _elementB;
    [SerializeField] private RectTransform _transformA;
    [SerializeField] private RectTransform _transformB;
    [SerializeField] private GridLayoutGroup _gridLayout;
    [SerializeField] private TextMeshProUGUI _textA;
    [SerializeField] private TextMeshProUGUI _textB;
    [SerializeField] private GameObject _container;

    public Image ElementA => _elementA;
    public Image ElementB => _elementB;
    public RectTransform TransformA => _transformA;
    public RectTransform TransformB => _transformB;
    public GameObject Container => _container;
    public TextMeshProUGUI TextA => _textA;
    public TextMeshProUGUI TextB => _textB;

    public GridLayoutGroup GridLayout => _gridLayout;
}
