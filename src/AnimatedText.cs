/*
 * Captures the text currently shown by the sibling TextMeshProUGUI, and its line count, on Awake
 * and on every enable. The TypeText coroutine rebuilds that captured message one character per
 * step. It waits one frame plus _letterPaused seconds between characters and sets AllTextTyped
 * once the last character is shown.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class AnimatedText : MonoBehaviour
{
    private string _message;

    [SerializeField]
    private TextMeshProUGUI _textComp;
    public float _letterPaused = 0.015f;

    private int _lineCount;
    public int LineCount { get { return _lineCount; } set { _lineCount = value; } }

    private bool _allTextTyped;
    public bool AllTextTyped { get { return _allTextTyped; } set { _allTextTyped = value; } }

    private void Awake()
    {
        // Replaces any reference assigned in the inspector with the TextMeshProUGUI on this same
        // object, so the component must live there.
        _textComp = GetComponent<TextMeshProUGUI>();
        RegisterText();
    }

    private void OnEnable()
    {
        RegisterText();
        WriteAnnouncedText();
    }

    public void RegisterText()
    {
        _message = _textComp.text;
        _lineCount = _textComp.textInfo.lineCount;
    }

    public void WriteAnnouncedText()
    {
    }

    private IEnumerator TypeText()
    {
        AllTextTyped = false;
        string tmpText = "";
        foreach (char letter in _message.ToCharArray())
        {
            tmpText += letter;
            _textComp.SetText(tmpText);
            // Waiting a frame lets TextMeshPro regenerate its text info, so the lineCount read
            // below matches the text just set.
            yield return 0;
            yield return new WaitForSeconds(_letterPaused);
            _lineCount = _textComp.textInfo.lineCount;
        }
        AllTextTyped = true;
    }
}
