using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Scripts.Utils
{
    /// <summary>
    /// A tutorial driven by one button: the current step is the action the button runs. The
    /// button is shown when the tutorial is ready for the player, and a click hides it and runs the
    /// step.
    /// </summary>
    public class TutorialController
    {
        private readonly Button _button;
        private UnityAction _currentStep;

        public TutorialController(Button button)
        {
            _button = button;
            _button.onClick.AddListener(OnButtonClick);
        }

        public void SetCurrentStep(UnityAction step)
        {
            _currentStep = step;
        }

        public void ShowButton()
        {
            _button.gameObject.SetActive(true);
        }

        private void OnButtonClick()
        {
            _button.gameObject.SetActive(false);
            _currentStep?.Invoke();
        }
    }
}
