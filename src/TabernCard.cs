/*
 * Drives a card in the UI: it swaps the back face and the input box, colors the input after an
 * answer, and builds a grid of sprites whose cell size depends on how many there are.
 * _inputFieldActivated is set only by SetHelpTextStartup with non-null text. DeactivateCardBack
 * uses it to decide whether the input box comes back. Start moves the canvas into the
 * "HelpComponent" sorting layer and turns off dragging.
 */
using Contents.Tools;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TabernCard : MonoBehaviour
{
    /// <summary>
    /// Cell size in units keyed by sprite count. Example: 3 gives 75×75, while 6 is not listed and
    /// falls back to MAX_CELL_SIZE, 50×50.
    /// </summary>
    private readonly Dictionary<int, int> _cellSizesGridLayout = new Dictionary<int, int> {
        {1, 125},
        {2, 80},
        {3, 75},
        {4, 70}
    };
    [SerializeField] private GameObject _cardBack;
    [SerializeField] private GameObject _inputBox;
    [SerializeField] private TextMeshProUGUI _cardText;
    [SerializeField] private Image _inputImage;
    [SerializeField] private TextMeshProUGUI _inputText;
    [SerializeField] private QuavezoInputField _inputField;
    [SerializeField] private GridLayoutGroup _gridLayout;
    [SerializeField] private ProDraggable _proDraggable;
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private Animator _animator;
    [SerializeField] private Image _backgroundCardResult;
    [SerializeField] private Canvas _canvas;

    private bool _inputFieldActivated;

    public RectTransform RectTransform
    {
        get => _rectTransform;
    }
    public TextMeshProUGUI CardTextMesh { get { return _cardText; } }
    public ProDraggable ProDraggable { get { return _proDraggable; } }
    public GridLayoutGroup GridLayoutGroup { get { return _gridLayout; } }
    public string InputText { get { return _inputText.text; } }
    public string CardText { get { return _cardText.text; } set { _cardText.text = value; } }
    public QuavezoInputField InputField { get { return _inputField; } }
    public Animator Animator
    {
        get => _animator;
    }
    private const int MAX_CELL_SIZE = 50;

    public int IndexCard { get; set; }

    public void ActivateInputBox(bool active)
    {
        _inputBox.gameObject.SetActive(active);
    }

    public void AnswerAnimation(bool correct)
    {
        StartCoroutine(ResultAnimation(correct));
    }

    /// <summary>
    /// A correct answer shows green for 1 s and then destroys the input field component. A wrong
    /// answer shows red for 1 s and then returns to white.
    /// </summary>
    private IEnumerator ResultAnimation(bool correct)
    {
        if (correct)
        {
            _inputImage.color = Color.green;
            yield return new WaitForSeconds(1f);
            Destroy(_inputField);

        }
        else
        {
            _inputImage.color = Color.red;
            yield return new WaitForSeconds(1f);
            _inputImage.color = Color.white;
        }
    }

    public void ActivateCardBack()
    {
        _cardBack.SetActive(true);
        ActivateInputBox(false);
    }

    public void DeactivateCardBack()
    {
        _cardBack.SetActive(false);
        ActivateInputBox(_inputFieldActivated);
    }

    /// <summary>
    /// Null text changes nothing. Any other text, including empty, fills the field, sets its
    /// interactability and lets DeactivateCardBack show the input box.
    /// </summary>
    public void SetHelpTextStartup(string helpText, bool isInteractable = false)
    {
        if (helpText == null)
        {
            return;
        }

        _inputFieldActivated = true;
        InputField.Text = helpText;
        InputField.interactable = isInteractable;
    }

    public void SetGridLayoutCellSize(int lengthCells)
    {
        if (_cellSizesGridLayout.ContainsKey(lengthCells))
        {
            _gridLayout.cellSize = Vector2.one * _cellSizesGridLayout[lengthCells];
        }
        else
        {
            _gridLayout.cellSize = Vector2.one * MAX_CELL_SIZE;
        }
    }

    /// <summary>
    /// Each sprite gets its own Image under the grid, which does the layout. The images keep their
    /// aspect ratio and are not raycast targets, so they do not catch pointer input.
    /// </summary>
    public void SetImagesGridLayout(Sprite[] sprites)
    {
        foreach (var sprite in sprites)
        {
            GameObject newImageGo = new GameObject("InstantiatedImage")
            {
                transform = { parent = _gridLayout.transform, localScale = Vector3.one }
            };
            Image newImage = newImageGo.AddComponent<Image>();
            newImage.sprite = sprite;
            newImage.preserveAspect = true;
            newImage.raycastTarget = false;
            newImageGo.GetComponent<RectTransform>().localPosition = Vector3.zero;
        }
    }

    public void SetBackgroundColor(Color color)
    {
        _backgroundCardResult.color = color;
    }

    private void SetCanvasParameters()
    {
        _canvas.sortingLayerName = "HelpComponent";
        // A negative order draws this canvas below canvases with higher orders in the same layer.
        _canvas.sortingOrder = -5;
        _proDraggable.IsDraggable = false;
    }

    private void Start()
    {
        SetCanvasParameters();
    }
}
