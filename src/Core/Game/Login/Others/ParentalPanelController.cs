using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Parental gate: before a grown-up-only step (social sign-in, purchases, settings) it asks a
/// multiplication that a young child can't answer. Submit reports whether the answer is right.
/// </summary>
public class ParentalPanelController : MonoBehaviour
{
    [SerializeField] private GameObject _panel = null;
    [SerializeField] private TextMeshProUGUI _questionText = null;
    [SerializeField] private TMP_InputField _answerInput = null;

    private int _expectedAnswer;

    public event Action<bool> OnSubmitResult;
    public event Action OnBackButtonPressed;

    public bool IsShown => _panel.activeSelf;

    public void Show()
    {
        int first = UnityEngine.Random.Range(12, 20);
        int second = UnityEngine.Random.Range(3, 10);
        _expectedAnswer = first * second;
        _questionText.text = first + " x " + second;
        _answerInput.text = string.Empty;
        _panel.SetActive(true);
    }

    public void Hide()
    {
        _panel.SetActive(false);
    }

    /// <summary>A right answer closes the panel before the result is reported.</summary>
    public void Submit()
    {
        bool isValid = int.TryParse(_answerInput.text.Trim(), out int answer) && answer == _expectedAnswer;
        if (isValid)
        {
            Hide();
        }
        OnSubmitResult?.Invoke(isValid);
    }

    public void Back()
    {
        Hide();
        OnBackButtonPressed?.Invoke();
    }
}
