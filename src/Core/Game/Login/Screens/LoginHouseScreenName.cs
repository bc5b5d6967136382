/*
 * Name step of home registration: it collects a first name, plus a surname when the flow has a
 * school code, writes them into the shared house inputs and picks the next screen from
 * HaveSchoolCode. Update sets the main button's state every frame from the field contents.
 * AreInputsValid reports a warning for short names. OnEnable clears both fields and shows the
 * surname widgets only when there is a school code, which also decides whether Update requires a
 * surname.
 */
using Contents.UI.UtilsUI;
using Core.Game.GameRequests;
using Core.Game.GameRequests.ProfileRequesters;
using Core.Others;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class LoginHouseScreenName : LoginScreenController
    {
        [SerializeField]
        private TMP_InputField _nameField;

        [SerializeField]
        private TMP_InputField _surnameField;
        
        [SerializeField]
        private TextMeshProUGUI _textFieldNoSurname;
        
        
        [SerializeField]
        private TextMeshProUGUI _textFieldSurnameame;

        [SerializeField]
        private GameObject _noSurnameSubText;
        
        [SerializeField]
        private GameObject _surnameSubText;
        
        
        [SerializeField]
        private JalleViaButton _mainButton;


        /// <summary>
        /// Needs at least two characters in the name and doesn't check the surname. Example: "A"
        /// fails with a warning, while "Al" passes and sets the error to None.
        /// </summary>
        public override bool AreInputsValid()
        {
            var inputsAreValids = true;
            var currentError = new ErrorMessageType(ErrorTypeEnum.None, null);
            if (_nameField.text == string.Empty || _nameField.text.Length <= 1)
            {
                currentError._errorType = ErrorTypeEnum.Warning;
                currentError._message = "S1952";
                inputsAreValids = false;
            }
            else
            {
                currentError._errorType = ErrorTypeEnum.None;
            }

            ErrorMessage = currentError;
            
            return inputsAreValids;
        }

        /// <summary>
        /// With a school code, it goes on to the other-child screen. Without one, it goes to
        /// licence generation and then clears all navigation except the last entry; the order
        /// matters, because GoToScreen must push the licence screen before the clear.
        /// </summary>
        public override void SetInputs()
        {
            if (LoginInstance != null)
            {
                LoginInstance.HouseInformation.CurrentInputs.name = _nameField.text;
                LoginInstance.HouseInformation.CurrentInputs.surname = _surnameField.text;

                if (LoginInstance.HaveSchoolCode)
                {
                    GoToScreen(LoginController.LoginScreens.house_otherChild);
                }
                else
                {
                    GoToScreen(LoginController.LoginScreens.house_generatingLicence);
                    LoginInstance.ClearAllNavigationExceptLast();
                }
            }
        }

        private void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// A non-empty name is needed, plus a non-empty surname while the surname label is active.
        /// A one-letter name enables the button, but AreInputsValid still rejects it.
        /// </summary>
        private void Update()
        {
            var canAdvance = _nameField.text != string.Empty 
                             && (!_textFieldSurnameame.gameObject.activeSelf || _textFieldSurnameame.gameObject.activeSelf && _surnameField.text != string.Empty);

            _mainButton.Interactable = canAdvance;
            
            base.Update();
        }

        /// <summary>
        /// The surname field's grandparent is toggled so the whole surname row hides without a
        /// school code; the active state of the surname label is what Update reads.
        /// </summary>
        private void OnEnable()
        {
            _nameField.text = string.Empty;
            _surnameField.text = string.Empty;

            if (LoginInstance != null)
            {
                _textFieldNoSurname.gameObject.SetActive(!LoginInstance.HaveSchoolCode);
                _textFieldSurnameame.gameObject.SetActive(LoginInstance.HaveSchoolCode);
                _surnameField.gameObject.transform.parent.parent.gameObject.SetActive(LoginInstance.HaveSchoolCode);
                _surnameSubText.SetActive(LoginInstance.HaveSchoolCode);
                _noSurnameSubText.SetActive(!LoginInstance.HaveSchoolCode);
            }
        }
    }
}
