/*
 * Collects a four-digit PIN, showing one dot per digit, and compares it with ValidPassword on
 * submit. AddDigit and RemoveDigit move a cursor through the digit array. Submit builds an integer
 * from the entered digits and starts ResultAnimation. That animation colors the dots and button
 * for a second, clears the digits on a wrong entry, and then raises OnInputIsSubmit with the
 * result. Input is ignored while the animation runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Home.Others
{
    public class PasswordPanel : MonoBehaviour
    {
        [SerializeField] private Image[] _dots;
        [SerializeField] private Color _validColor;
        [SerializeField] private Color _errorColor;
        [SerializeField] private Button _submitButton;
        [SerializeField] private GameObject _forgotPasswordText;
        [SerializeField] private Image _buttonImage;
        [SerializeField] private GameObject _passwordHintGO;
        
        private bool _shouldShowPasswordHint;

        /// <summary>
        /// -1 marks an empty slot.
        /// </summary>
        int[] _password = new int[4] { -1, -1, -1, -1 };
        int _validPassword = -1;
        /// <summary>
        /// Both the count of entered digits and the index of the next slot to fill.
        /// </summary>
        int _currentElement = 0;

        bool _isSendingRequest = false;
        bool _isAnimating = false;

        public delegate void BoolDelegate(bool result);

        public event BoolDelegate OnInputIsSubmit;

        public int ValidPassword { get => _validPassword; set => _validPassword = value; }

        public void RemoveAllDigits()
        {
            // Each call goes through the animation guard, so nothing is removed while the result
            // animation runs.
            for (int i = 0; i < 4; i++)
            {
                RemoveDigit();
            }
        }

        public void RemoveDigit(bool waitForAnimation = true)
        {
            if (waitForAnimation && _isAnimating) return;

            // The clamp keeps the index at 0 when nothing is entered, so removing from an empty
            // entry just hides the first dot again.
            _currentElement = Mathf.Clamp(_currentElement - 1, 0, _password.Length - 1);
            _dots[_currentElement].gameObject.SetActive(false);
            _password[_currentElement] = -1;

            // Once the entry is empty, the hint comes back if SetShowPasswordHint enabled it.
            if (_currentElement == 0) _passwordHintGO.SetActive(_shouldShowPasswordHint);
        }

        public void AddDigit(int number)
        {
            if (_isAnimating || _currentElement >= _dots.Length) return;

            _dots[_currentElement].gameObject.SetActive(true);
            _password[_currentElement] = number;

            // Can reach 4, which blocks further digits through the length check above.
            _currentElement = Mathf.Clamp(_currentElement + 1, 0, _password.Length);
            
            _passwordHintGO.SetActive(false);
        }

        public void Submit()
        {
            if (_isAnimating) return;

            int result = 0;
            for (int i = 0; i < _currentElement; i++)
            {
                // Digits form a base-10 number in entry order, so 1, 2, 3 gives 1*100 + 2*10 + 3 =
                // 123. A leading 0 drops out, so 0, 4, 5, 6 gives 456.
                result += _password[i] * (int)Mathf.Pow(10, _currentElement - i - 1);
            }

            bool passwordIsValid = result == _validPassword;

            StartCoroutine(ResultAnimation(passwordIsValid));
        }

        private System.Collections.IEnumerator ResultAnimation(bool result)
        {
            _isAnimating = true;
            _submitButton.interactable = false;
            var color = result ? _validColor : _errorColor;
            _buttonImage.color = color;
            for (int i = 0; i < _dots.Length; i++)
            {
                _dots[i].color = color;
            }

            yield return new WaitForSeconds(1);

            for (int i = 0; i < _dots.Length; i++)
            {
                _dots[i].color = Color.white;
            }
            _buttonImage.color = _validColor;
            _isAnimating = false;
            _submitButton.interactable = true;

            if (!result)
            {
                _forgotPasswordText.SetActive(true);
                var count = _currentElement;
                for (int i = 0; i < count; i++)
                {
                    // Runs after the guard is cleared, so each call removes a digit. The count is
                    // copied first because RemoveDigit lowers _currentElement.
                    RemoveDigit();
                }
            }
            else
            {
                _forgotPasswordText.SetActive(false);
            }

            // Raised after the colors reset and any clearing, so handlers see the final state.
            OnInputIsSubmit?.Invoke(result);
        }

        public void SetShowPasswordHint(bool shouldShowPasswordHint)
        {
            _shouldShowPasswordHint = shouldShowPasswordHint;
            _passwordHintGO.SetActive(_shouldShowPasswordHint);
        }
    }
}
