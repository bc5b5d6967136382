/*
 * Places a text caret after the text of the numeric keyboard's active input field. It estimates
 * the text width by adding a fraction of the font size per character. Initialize must run first to
 * cache the transform, and UpdateChildTransform must run before anything that touches
 * ChildTransform. ConfigureInitialCaretPosition parents and sizes the caret.
 * PositionCaretWithCurrentText then resets it and shifts the child right by the estimated width.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CaretController : MonoBehaviour
{
    /// <summary>
    /// Fractions of the font size for narrow glyphs, including the non-breaking space; any other
    /// character uses DEFAULT_CHAR_SPACING.
    /// </summary>
    private readonly Dictionary<char, float> _charSpacing = new Dictionary<char, float> {
        { '1', 0.21f}, {'.', 0.12f}, {'7', 0.315f },
        { ',', 0.12f },{' ', 0.15f }, { '\u00A0', 0.15f }
    };
    private readonly Vector2 _startingVector = new Vector2(0, 4);

    private const float DEFAULT_CHAR_SPACING = 0.32f;
    private Transform _transform;
    public bool IsActive
    {
        get
        {
            return gameObject.activeSelf;
        }
        // Turning on happens only when the keyboard has an active field with attached text;
        // otherwise setting true leaves the object as it was.
        set
        {
            if (value && NumericKeyBoard.Instance != null && NumericKeyBoard.Instance.ActiveInputField != null &&
               NumericKeyBoard.Instance.ActiveInputField.AttachedText != null)
            {
                gameObject.SetActive(true);
            }
            else if (value == false)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public RectTransform ChildTransform { get; private set; }

    public Transform Parent
    {
        get
        {
            return _transform.parent;
        }
        set
        {
            _transform.parent = value;
        }
    }

    public void Initialize()
    {
        _transform = transform;
    }

    public void ResetCaretPosition()
    {
        _transform.localPosition = Vector3.zero;
        ChildTransform.anchoredPosition = _startingVector;
    }

    public void UpdateChildTransform()
    {
        ChildTransform = _transform.GetChild(0).GetComponent<RectTransform>();
    }

    public void PositionCaretWithCurrentText()
    {
        ResetCaretPosition();
        string textValue = NumericKeyBoard.Instance.ActiveInputField.AttachedText.text;
        float textSize = NumericKeyBoard.Instance.ActiveInputField.AttachedText.fontSize;
        Vector2 totalSpacing = Vector2.zero;
        // Example: "1.7" at font size 40 gives 8.4 + 4.8 + 12.6 = 25.8 units of x offset; a '5'
        // alone would add 12.8.
        for (int i = 0; i < textValue.Length; i++)
        {
            totalSpacing += CharSpacing(textValue[i], textSize);
        }
        ChildTransform.anchoredPosition += totalSpacing;
    }

    public void ConfigureInitialCaretPosition(QuavezoInputField inputField)
    {
        _transform.position = inputField.transform.position;
        // The caret is 8 units wide and as tall as the font size.
        ChildTransform.sizeDelta = new Vector2(8, inputField.AttachedText.fontSize);
        _transform.SetParent(inputField.AttachedText.transform);
        _transform.localScale = ChildTransform.localScale = Vector3.one;
    }

    private Vector2 CharSpacing(char charValue, float fontSize)
    {
        if (_charSpacing.ContainsKey(charValue))
        {
            return new Vector2(fontSize * _charSpacing[charValue], 0f);
        }
        return new Vector2(fontSize * DEFAULT_CHAR_SPACING, 0f);
    }
}
