/*
 * Base for every login screen. LoginController asks it to validate through AreInputsValid and
 * ErrorMessage, and notifies it through OnBackClicked, OnBack and OnTransitionEnd; the screen
 * calls GoToScreen to move on. Awake binds it to the controller and makes the controller and
 * AccountData share one LoginSchoolInformation object. Start gathers the child input fields and
 * picks a main button, after which Update lets Tab cycle the fields and Return press that button.
 * LerpColor flashes an Image color to one value and back.
 */
using Contents.UI.UtilsUI;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login
{
    public class LoginScreenController : MonoBehaviour
    {
        public enum ErrorTypeEnum
        {
            None,
            Warning,
            Error,
            Visible
        }

        /// <summary>
        /// LoginController reads both fields when AreInputsValid returns false, using the type for
        /// the panel style and the message as a translator id.
        /// </summary>
        public class ErrorMessageType
        {
            public ErrorTypeEnum _errorType;
            public string _message;

            public ErrorMessageType(
                ErrorTypeEnum errorType = ErrorTypeEnum.None,
                string message  = null)
            {
                _errorType = errorType;
                _message = message;
            }
        }

        /// <summary>
        /// Used when a subclass fails validation without setting its own message. The initializer
        /// restates the constructor's Error type and adds the text.
        /// </summary>
        private ErrorMessageType _errorMessage = new ErrorMessageType(ErrorTypeEnum.Error)
        {
            _errorType = ErrorTypeEnum.Error, 
            _message = "Default error"
        };

        private TMP_InputField[] _inputFields;
        private JalleViaButton _jalleviaMainButton;
        /// <summary>
        /// Index into _inputFields of the last selected field, -1 until one is selected. Tab
        /// navigation starts from it.
        /// </summary>
        private int _selectedInput = -1;

        public Color32 WrongColor { get; private set; } = new Color32(255, 151, 151, 255);
        public Color32 StdColor { get; private set; } = new Color32(03, 89, 77, 100);
        protected LoginController _login;
    
        private RectTransform _rectTransform;
        /// <summary>
        /// The lazy lookup returns the component even if Awake has not cached it yet.
        /// </summary>
        public RectTransform ScreenRectTransform
        {
            get
            {
                if(_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
            
                return _rectTransform; 
            }
        }
        
        private Canvas _canvas;
        public Canvas ScreenCanvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = GetComponent<Canvas>();
                }

                return _canvas;
            }
        }

        /// <summary>
        /// Binds on first use if Awake has not. It copies AccountData.SchoolInformation into the
        /// controller, unlike Awake, which first fills AccountData from the controller when
        /// AccountData's value is null.
        /// </summary>
        protected LoginController LoginInstance
        {
            get
            {
                if (_login == null)
                {
                    LoginController.Instance.SchoolInformation = Data.AccountData.SchoolInformation;
                    _login = LoginController.Instance;
                }
            
                return _login;
            }
        }

        /// <summary>
        /// Removes the onSelect listeners added by an earlier call before rescanning, inactive
        /// children included, so repeated calls do not stack listeners.
        /// </summary>
        protected void UpdateInputFields()
        {
            if (_inputFields != null)
            {
                for (int i = 0; i < _inputFields.Length; i++)
                {
                    _inputFields[i].onSelect.RemoveAllListeners();
                }
            }

            _inputFields = GetComponentsInChildren<TMP_InputField>(true);
            if (_inputFields != null)
            {
                for (int i = 0; i < _inputFields.Length; i++)
                {
                    // Per-iteration copy. A lambda capturing the shared for-loop variable i would
                    // record the final count for every field.
                    int aux = i;
                    _inputFields[i].onSelect.AddListener((message) =>
                    {
                        _selectedInput = aux;
                    });
                }
            }
        }

        public virtual void OnTransitionEnd()
        {
        }

        public virtual void OnBackClicked()
        {
        }

        public virtual void OnBack()
        {
        }

        /// <summary>
        /// The default accepts everything. When an override returns false, LoginController shows
        /// ErrorMessage, which falls back to the 'Default error' entry.
        /// </summary>
        public virtual bool AreInputsValid()
        {
            return true;
        }

        public ErrorMessageType ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        /// <summary>
        /// The integer overload checks the id against LoginScreens first: 11 throws, while 15 moves
        /// to birthday. Both overloads use the controller bound in Awake or LoginInstance.
        /// </summary>
        public void GoToScreen(int screenId)
        {
            if (!System.Enum.IsDefined(typeof(LoginController.LoginScreens), screenId))
            {
                throw new System.Exception("Trying to go to an screen that do not contains the id: " + screenId);
            }

            _login.GoToScreen((LoginController.LoginScreens)screenId);
        }

        public void GoToScreen(LoginController.LoginScreens screenId)
        {
            _login.GoToScreen(screenId);
        }
        
        public virtual void SetInputs()
        {
        }

        protected void GoToLogin()
        {
            SceneLoader.LoadScene("AppStartLoadingAllera");
        }

        // Unity methods
        protected virtual void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _canvas = GetComponent<Canvas>();

            if (_login == null)
            {
                // When AccountData has no value, ??= stores the controller's object there, and
                // both then hold the same object. Otherwise AccountData's object replaces the
                // controller's.
                LoginController.Instance.SchoolInformation = Data.AccountData.SchoolInformation ??= LoginController.Instance.SchoolInformation;
                _login = LoginController.Instance;
            }
        }

        protected void Start()
        {
            UpdateInputFields();
            var comps = GetComponentsInChildren<JalleViaButton>();
            if (comps != null && comps.Length > 0)
            {
                // The last JalleViaButton in hierarchy order is treated as the main button that
                // Return presses.
                _jalleviaMainButton = comps[comps.Length - 1];
            }
        }

        protected void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab) &&
                _inputFields != null && _inputFields.Length > 0)
            {
                int lenght = _inputFields.Length;
                int startIndex = _selectedInput < 0 ? lenght - 1 : _selectedInput;
                // Steps to the next active, interactable field and wraps around. With nothing
                // selected (-1) it starts at 0. If no field qualifies, it stops after a full cycle
                // back on the start field, or on the last field when starting from -1.
                do
                {
                    _selectedInput = (_selectedInput + 1) % lenght;
                } while (_selectedInput != startIndex &&
                        (!_inputFields[_selectedInput].gameObject.activeSelf ||
                         !_inputFields[_selectedInput].gameObject.activeInHierarchy ||
                         !_inputFields[_selectedInput].interactable)
                        );

                _inputFields[_selectedInput].Select();
            }

            // Return clicks the main button only when it and its Button are interactable, its
            // loading effect exists and is not running, and no screen slide is under way.
            if (Input.GetKeyDown(KeyCode.Return) &&
                _jalleviaMainButton != null && _jalleviaMainButton.Interactable &&
                _jalleviaMainButton.AttachedButton != null && _jalleviaMainButton.AttachedButton.interactable &&
                _jalleviaMainButton.LoadingEffect != null && !_jalleviaMainButton.LoadingEffect.IsRunning
                && _login != null && !_login.IsTransitioning)
            {
                _jalleviaMainButton.AttachedButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// A null Image is ignored. Otherwise the color moves from origin to end over about one
        /// second, then back over another.
        /// </summary>
        public void LerpColor(Color32 origin, Color32 end, Image target)
        {
            if (target == null)
            {
                return;
            }

            StartCoroutine(LerpColorCoroutine(origin, end, target));
        }
    
        private System.Collections.IEnumerator LerpColorCoroutine(Color32 origin, Color32 end, Image target)
        {
            // t grows after each frame's yield, so each phase starts exactly on its first color.
            // Example: at 60 fps t rises about 0.0167 per frame, about 60 frames per phase. The
            // loop exits once t reaches 1 without a final assignment, so the Image ends very near
            // origin rather than exactly on it.
            float duration = 1;
            float t = 0;
            while (t < 1)
            {
                target.color = Color.LerpUnclamped(origin, end, t);
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime / duration;
            }

            t = 0;
            while (t < 1)
            {
                target.color = Color.LerpUnclamped(end, origin, t);
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime / duration;
            }
        }
    }
}
