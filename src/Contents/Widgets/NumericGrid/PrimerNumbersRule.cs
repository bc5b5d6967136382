/*
 * Slider-driven switch for the prime-number rule. TogglePrimes turns slider values 0 and 1 into an
 * on or off call on the layout controller, and ChangeSliderValue sets the slider, either to a
 * given value or to the opposite of the stored state.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Contents.Widgets.NumericGrid
{
    public class PrimerNumbersRule : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        private bool _toggled;
        public static PrimerNumbersRule Instance => _instance;
        private static PrimerNumbersRule _instance;
        private void Awake()
        {
            _instance = this;
        }
        public void TogglePrimes(float value)
        {
            // Exact comparisons: a value between 0 and 1 matches neither branch and leaves the
            // state unchanged.
            if (value == 0f)
            {
                _toggled = false;
                NumericGridLayoutController.Instance.TogglePrimes(_toggled);
            }
            else if (value == 1f)
            {
                _toggled = true;
                NumericGridLayoutController.Instance.TogglePrimes(_toggled);
            }
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless overload below, so this one runs
        /// only when an argument is passed.
        /// </summary>
        public void ChangeSliderValue(int? value = null)
        {
            if (value != null)
            {
                _slider.value = (float)value;
            }
            else
            {
                // Moves the slider to the opposite of the stored state: on gives 0, off gives 1.
                _slider.value = _toggled ? 0 : 1;
            }
        }

        public void ChangeSliderValue()
        {
            _slider.value = _toggled ? 0 : 1;
        }
    }
}
