/*
 * Builds a four-digit year from digit strings typed on a keypad, showing each digit in its own
 * text slot and letting the last one be deleted. When the fourth digit arrives the year is
 * checked. A failure clears the entry and presses the back button. A pass locks input, plays the
 * Load trigger and, after an upward transition, runs the stored callback or loads the settings
 * scene.
 */
using Contents.UI.Others;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultipleTextController : MonoBehaviour
{
    [SerializeField] [Space(10)] private TextMeshProUGUI[] _texts = null;
    [SerializeField] private Animator _passwordPanel = null;
    [SerializeField] private TransitionPanelController _transitionPanel = null;
    [SerializeField] private Button _backButton = null;

    private int _actualText = 0;
    private string _year = null;

    private bool _checkedValue = false;

    private int _loadAnimationHash = default;
    private int _hideAnimationHash = default;


    private System.Action _passwordValidCallback = null;

    public string Year { get => _year; set => _year = value; }

    private void Start()
    {
        ResetYear();

        _loadAnimationHash = Animator.StringToHash("Load");
        _hideAnimationHash = Animator.StringToHash("Hide");
    }

    public void Hide()
    {
        _passwordPanel.SetTrigger(_hideAnimationHash);
    }

    public void SetNumber(string number)
    {
        // Input is ignored once a year has passed the check or once all four slots are full.
        if (_checkedValue || _actualText > 3)
            return;

        _texts[_actualText].text = number;
        _year += number;
        _actualText++;

        if (_actualText == 4)
            CheckValue();
    }

    public void DeleteNumber()
    {
        if (_checkedValue || _actualText == 0)
            return;

        _texts[_actualText - 1].text = string.Empty;

        // Drops the last character of the year, matching the slot just cleared above.
        _year = _year.Remove(_year.Length - 1, 1);
        _actualText--;
    }

    public void SetCallback(System.Action passwordValidCallback)
    {
        _passwordValidCallback = passwordValidCallback;
    }

    private void CheckValue()
    {
        if (_checkedValue)
            return;

        int yearValue = int.Parse(_year);
        if (!YearIsValid(yearValue))
        {
            ResetYear();
            _backButton.onClick.Invoke();
            return;
        }

        // Set before the transition starts so later key presses and repeated checks are ignored;
        // ResetYear does not clear it.
        _checkedValue = true;
        _passwordPanel.SetTrigger(_loadAnimationHash);
        _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
        {
            if (_passwordValidCallback != null)
                _passwordValidCallback();
            else
                SceneLoader.LoadScene("UI_AppletSelector_SettingsMenu");
        });
    }

    private bool YearIsValid(int yearVelue)
    {
        // Accepts 1921 to 1999 only: 1985 passes, while 1920 and 2000 fail.
        return yearVelue < 2000 && yearVelue > 1920;
    }

    public void ResetYear()
    {
        _actualText = 0;
        _year = string.Empty;
        for (int i = 0; i < _texts.Length; i++)
        {
            _texts[i].text = string.Empty;
        }
    }
}
