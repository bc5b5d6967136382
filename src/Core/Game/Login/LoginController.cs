/*
 * Drives the login scene as a stack of screens. Each screen id maps to a LoginScreenController
 * through the serialized _screensData table, and _navigation records the visited screens with the
 * current one last. GoToScreen validates the current screen, pushes the target and slides it in
 * from the right. Back pops the top entry and slides it out to reveal the one beneath. A single
 * coroutine handle marks a running slide, and both forward and backward moves are refused while it
 * is set. The controller also holds the house and school form data shared by all screens and
 * routes messages to one message panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Game.Data;
using Core.Game.Login.Screens;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;

namespace Core.Game.Login
{
    /// <summary>
    /// Screen controllers reach this object through the static Instance, which Awake sets. It must
    /// therefore wake before any LoginScreenController, whose Awake dereferences Instance.
    /// </summary>
    public class LoginController : MonoBehaviour
    {
        // Structures
        [System.Serializable]
        public struct ScreenData
        {
            /// <summary>
            /// The same pair serves as a row of the inspector lookup table and as one entry of the
            /// navigation history.
            /// </summary>
            public LoginScreens screenId;
            public LoginScreenController screenController;
        }

        // Subsystems
        protected List<ScreenData> _navigation = new List<ScreenData>();

        private LoginHouseInformation _houseInformation = new LoginHouseInformation();
        private LoginSchoolInformation _schoolInformation = new LoginSchoolInformation();

        /// <summary>
        /// Lerp factor per second. Each frame moves the sliding screen by PAGE_ANIMATION_SPEED *
        /// deltaTime of the remaining gap, so at 60 fps it covers 20% of what is left per frame.
        /// </summary>
        private const float PAGE_ANIMATION_SPEED = 12f;

        /// <summary>
        /// Lookup table from screen id to controller; GetScreenController returns the first row
        /// with a matching id.
        /// </summary>
        [SerializeField]
        [NaughtyAttributes.ReorderableList]
        private ScreenData[] _screensData;

        [SerializeField]
        private AudioClip _loginMusic;

        [SerializeField]
        private MessagePanelScreen _messagePanelScreen;

        [SerializeField]
        private Button _backButton;

        [SerializeField]
        protected GameObject _helpButton;

        /// <summary>
        /// Screen whose inputs ValidateCurrentScreen checks. It is set on each push and, on Back,
        /// to the screen being revealed.
        /// </summary>
        protected LoginScreenController _currentScreenController;
        /// <summary>
        /// RectTransform the running slide moves: the incoming screen on forward moves, the leaving
        /// screen on Back.
        /// </summary>
        protected RectTransform _targetRectTransform;
        /// <summary>
        /// Non-null only while a slide runs. Both animations clear it when they finish, and
        /// GoToScreen and Back refuse to start a new move while it is set.
        /// </summary>
        protected Coroutine _screenNavigationAnimation;

        private bool _haveSchoolCode;
        private LoginBranch _currentBranch;

        /// <summary>
        /// Exposes the live history list itself, whose last entry is the screen being shown.
        /// Removing entries changes where Back returns to.
        /// </summary>
        public List<ScreenData> Navigation
        {
            get { return _navigation; }
        }

        /// <summary>
        /// Static, so a value set before this scene loads carries over. Start pushes this screen as
        /// the first navigation entry.
        /// </summary>
        public static LoginScreens InitScreen
        {
            get { return _currentScreen; }
            set { _currentScreen = value; }
        }

        public int NavigationCount => _navigation.Count;

        private static LoginController _instance = null;
        protected static LoginScreens _currentScreen = LoginScreens.menu;

        public static LoginController Instance
        {
            get { return _instance; }
        }

        public Button BackButton
        {
            get { return _backButton; }
        }

        public LoginHouseInformation HouseInformation
        {
            get { return _houseInformation; }
        }

        public LoginSchoolInformation SchoolInformation
        {
            get { return _schoolInformation; }
            set { _schoolInformation = value; }
        }

        public MessagePanelScreen MessagePanel
        {
            get { return _messagePanelScreen; }
        }

        public bool HaveSchoolCode
        {
            get { return _haveSchoolCode; }
            set { _haveSchoolCode = value; }
        }

        public LoginBranch CurrentBranch
        {
            get { return _currentBranch; }
            set { _currentBranch = value; }
        }

        public enum LoginBranch
        {
            none,
            house,
            school
        }

        public GameObject HelpButton => _helpButton;

        /// <summary>
        /// Holds the text copied from the label passed to SetStudentsTypeHelp.
        /// </summary>
        public string WrongStudentsClassroom { get; private set; }

        /// <summary>
        /// The numeric values matter. CanGoToScreen treats every id up to birthday (15) as one
        /// group, and LoginScreenController.GoToScreen(int) casts raw integers, rejecting undefined
        /// ones such as 11 or 16 through 19.
        /// </summary>
        public enum LoginScreens
        {
            menu = -1,
            house_country = 0,
            house_jalleviaUse = 1,
            house_haveCode = 2,
            house_schoolCode = 3,
            house_course = 4,
            house_gender = 5,
            house_name = 6,
            house_otherChild = 7,
            house_generatingLicence = 8,
            house_comments = 9,
            house_register = 10,

            house_name2 = 12,
            house_loading2 = 13,
            house_register2 = 14,
            birthday = 15,

            school_country = 20,
            school_jalleviaUse = 21,
            school_course = 22,
            school_name = 23,
            school_generatingLicence = 24,
            school_account_login = 25,
            school_loginRecoveryEmail = 26,
            school_contactAlleraSchool = 27,
            school_contactAlleraPersonal = 28,
            school_classConfirmed = 29,
            school_settings = 30,
            school_loginSuccesfull = 31,
            school_classes = 32,
            school_classesRegister = 33,
            school_editInfo = 34,
            school_studentRegister = 35,
            school_editUser = 36,
            school_account_edit = 37,

            house_home = 38,
            house_account_login = 39,
            house_account_login_password = 40,

            house_b2c_free_try = 41,
            house_b2c_timers = 42,

            allera_schoolCode = 43,
            allera_assign_schoolCode_to_email = 44,
            allera_recovery_schoolCode = 45,
            allera_home = 46,
            allera_verify_user = 47,
            allera_add_other_school_code = 48,
            house_b2c_payment_error = 49,
            school_registerNewClass = 50,
            allera_school_confirmation = 51,
            school_students = 52,
            school_add_user = 53,
        }

        /// <summary>
        /// Stored in SchoolInformation.CurrentInputs.currentHelpType by the Set*Help methods below.
        /// </summary>
        public enum HelpTypes
        {
            none = 0,
            generic = 1,
            wrongClassrooms = 2,
            wrongStudents = 3,
            schoolWithoutCredentials = 4
        }

        /// <summary>
        /// Repeatedly drops index 0, so only the newest entry (the screen shown now) remains. An
        /// empty list is left unchanged.
        /// </summary>
        public void ClearAllNavigationExceptLast()
        {
            int i = 0;
            while (_navigation.Count > 1)
            {
                _navigation.RemoveAt(i);
            }
        }


        /// <summary>
        /// Out-of-range indices, including negative ones, are ignored without error.
        /// </summary>
        public void ClearNavigationIndex(int index)
        {
            if (index >= 0 && index < _navigation.Count)
            {
                _navigation.RemoveAt(index);
            }
        }

        public void ShowMessagePanel(string text, MessagePanelScreen.MessageType messageType)
        {
            _messagePanelScreen.ShowMessage(text, messageType, null);
        }

        /// <summary>
        /// textId goes to the panel's translator variant as an id, not as literal text; parameters
        /// may be null.
        /// </summary>
        public void ShowTranslatorMessage(string textId, string[] parameters = null,
            MessagePanelScreen.MessageType messageType = MessagePanelScreen.MessageType.standard)
        {
            _messagePanelScreen.ShowTranslatorMessage(textId, parameters, messageType, null);
        }

        public void ShowMessageWithoutBackgroundButton(string message, MessagePanelScreen.MessageType messageType,
            UnityAction callback = null)
        {
            _messagePanelScreen.ShowMessageWithoutBackgroundButton(message, messageType, callback);
        }

        public bool IsTransitioning
        {
            get { return _screenNavigationAnimation != null; }
        }

        /// <summary>
        /// Order matters here. SetCurrentScreen pushes the target first, so the entry at Count - 2
        /// is the screen being left, which the animation sends behind the new one and hides at the
        /// end. Example: history [menu] plus GoToScreen(house_country) gives [menu, house_country],
        /// and otherScreen is the menu controller.
        /// </summary>
        public void GoToScreen(LoginScreens screen)
        {
            if (CanGoToScreen(screen))
            {
                SetCurrentScreen(screen);
                if (_screenNavigationAnimation != null)
                {
                    StopCoroutine(_screenNavigationAnimation);
                }

                LoginScreenController otherScreen = _navigation.Count > 1
                    ? _navigation[_navigation.Count - 2].screenController
                    : null;
                _screenNavigationAnimation = StartCoroutine(NextScreenAnimation(otherScreen));
            }
        }

        /// <summary>
        /// This function checks if all the checks to go to a login screen are going correctly
        /// </summary>
        /// <param name="screen">Screen to go to</param>
        /// <returns>True if we can go to that screen</returns>
        protected bool CanGoToScreen(LoginScreens screen)
        {
            // A slide in progress blocks the move before any validation or help button change.
            if (_screenNavigationAnimation != null)
            {
                return false;
            }

            // Validation runs first and may show an error message. The help button below is still
            // updated whatever the result.
            var result = ValidateCurrentScreen();

            // Ids -1 (menu) through 15 fall under the <= birthday test. These and the listed
            // account and contact screens hide the help button; every other target shows it.
            if (screen <= LoginScreens.birthday ||
                screen == LoginScreens.school_account_login ||
                screen == LoginScreens.school_contactAlleraSchool ||
                screen == LoginScreens.school_contactAlleraPersonal ||
                screen == LoginScreens.school_loginRecoveryEmail ||
                screen == LoginScreens.house_generatingLicence ||
                screen == LoginScreens.house_home ||
                screen == LoginScreens.house_account_login ||
                screen == LoginScreens.house_account_login_password)
            {
                if (_helpButton != null)
                {
                    _helpButton.SetActive(false);
                }
            }
            else
            {
                if (_helpButton != null)
                {
                    _helpButton.SetActive(true);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when no screen is current. On a failed check, the screen's ErrorMessage
        /// picks the panel style: None shows as valid, Warning as warning, Error as error, and
        /// Visible keeps standard. The message is passed as a translator id.
        /// </summary>
        public bool ValidateCurrentScreen()
        {
            bool result = true;

            if (_currentScreenController != null)
            {
                result = _currentScreenController.AreInputsValid();
                if (!result)
                {
                    MessagePanelScreen.MessageType type = MessagePanelScreen.MessageType.standard;

                    switch (_currentScreenController.ErrorMessage._errorType)
                    {
                        case LoginScreenController.ErrorTypeEnum.None:
                            type = MessagePanelScreen.MessageType.valid;
                            break;
                        case LoginScreenController.ErrorTypeEnum.Warning:
                            type = MessagePanelScreen.MessageType.warning;
                            break;
                        case LoginScreenController.ErrorTypeEnum.Error:
                            type = MessagePanelScreen.MessageType.error;
                            break;
                        default:
                            break;
                    }

                    _messagePanelScreen.ShowTranslatorMessage(_currentScreenController.ErrorMessage._message, null,
                        type, null);
                }
            }

            return result;
        }

        /// <summary>
        /// Undoes the last GoToScreen. The entry below the top is reset to the origin and activated
        /// underneath, then becomes the current screen; the top screen slides out to the right and
        /// is popped.
        /// </summary>
        public void Back()
        {
            // A students register opened from the Home scene returns there directly. The flag is
            // cleared so the next Back navigates normally.
            if (LoginSchoolStudentsRegister.FromHome)
            {
                LoginSchoolStudentsRegister.FromHome = false;
                SceneLoader.LoadScene("Home");
                return;
            }

            // Needs a screen to return to. With one entry or fewer, or during a slide, nothing
            // happens.
            if (_screenNavigationAnimation != null || _navigation.Count < 2)
            {
                return;
            }

            _navigation[_navigation.Count - 2].screenController.ScreenRectTransform.anchoredPosition = Vector2.zero;
            _navigation[_navigation.Count - 2].screenController.gameObject.SetActive(true);
            _currentScreenController = _navigation[_navigation.Count - 2].screenController;
            _targetRectTransform = _navigation[_navigation.Count - 1].screenController.ScreenRectTransform;
            if (_screenNavigationAnimation != null)
            {
                StopCoroutine(_screenNavigationAnimation);
            }

            var otherScreen = _navigation[_navigation.Count - 1].screenController;
            // The leaving screen receives OnBackClicked before its slide starts; the revealed
            // screen receives OnBack only after the slide ends.
            otherScreen.OnBackClicked();
            _screenNavigationAnimation = StartCoroutine(PreviousScreenAnimation(otherScreen));
            _navigation.RemoveAt(_navigation.Count - 1);
        }

        public void SetStdHelp()
        {
            SchoolInformation.CurrentInputs.currentHelpType = HelpTypes.generic;
        }

        public void SetNoneHelpType()
        {
            SchoolInformation.CurrentInputs.currentHelpType = HelpTypes.none;
        }

        public void SetClassroomHelpType()
        {
            SchoolInformation.CurrentInputs.currentHelpType = HelpTypes.wrongClassrooms;
        }

        /// <summary>
        /// Copies the label's current text, so later edits to the label do not change
        /// WrongStudentsClassroom.
        /// </summary>
        public void SetStudentsTypeHelp(TextMeshProUGUI tmp)
        {
            SchoolInformation.CurrentInputs.currentHelpType = HelpTypes.wrongStudents;
            WrongStudentsClassroom = tmp.text;
        }

        /// <summary>
        /// A logged-in account leaves the login flow for the Home scene. Otherwise this is an
        /// ordinary Back, including its FromHome shortcut.
        /// </summary>
        public void GoToLastScene()
        {
            if (AccountData.IsLogged)
            {
                SceneLoader.LoadScene("Home");
            }
            else
            {
                Back();
            }
        }

        // Unity methods
        protected virtual void Awake()
        {
            // Forces portrait orientation each time this controller wakes.
            Screen.orientation = ScreenOrientation.Portrait;
            
            _instance = this;

            // Music is skipped when no SoundManager instance exists.
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayMusic(_loginMusic, true, 0.65f);
            }
        }

        private void Start()
        {
            // Initializes EncryptedPlayerPrefs only if no earlier code has done so.
            if (!EncryptedPlayerPrefs.IsInitialized())
            {
                EncryptedPlayerPrefs.Init();
            }

            // Subscribed here and removed in OnDestroy, so network failures reach ErrorManager
            // only while this controller lives.
            RequestsController.OnNetWorkError += OnNetworkError;
            // Pushes the initial screen as the first history entry; the static InitScreen decides
            // which one.
            SetCurrentScreen(_currentScreen);
        }

        protected virtual void OnDestroy()
        {
            RequestsController.OnNetWorkError -= OnNetworkError;

            _instance = null;
        }

        private void OnNetworkError(UnityWebRequest request)
        {
            ErrorManager.OnError(ErrorManager.ErrorType.networkError);
        }

        // Subsystems
        protected IEnumerator NextScreenAnimation(LoginScreenController otherScreen)
        {
            // The back button stays hidden for the whole slide, so it cannot be pressed mid-move.
            _backButton.gameObject.SetActive(false);
            if (otherScreen != null)
            {
                // The screen being left drops to sort order 0 and the incoming one rises to 1, so
                // the new screen draws over the old one as it slides.
                otherScreen.ScreenCanvas.sortingOrder = 0;
            }

            var targetPosition = Vector2.zero;
            _currentScreenController.ScreenCanvas.sortingOrder = 1;
            // The incoming screen starts one full width to the right and eases toward the origin.
            // Example: at width 1080 and 60 fps the gap is 1080 * 0.8^n, which falls under the
            // 0.05 squared threshold (about 0.22 units) after roughly 38 frames.
            _targetRectTransform.anchoredPosition = new Vector2(_targetRectTransform.rect.width, 0f);
            while ((_targetRectTransform.anchoredPosition - targetPosition).sqrMagnitude > 0.05f)
            {
                _targetRectTransform.anchoredPosition = Vector2.Lerp(_targetRectTransform.anchoredPosition,
                    targetPosition, PAGE_ANIMATION_SPEED * Time.deltaTime);
                yield return null;
            }

            // Snaps exactly to the origin, since the lerp only approaches it.
            _targetRectTransform.anchoredPosition = targetPosition;
            if (otherScreen != null)
            {
                otherScreen.gameObject.SetActive(false);
            }

            // Cleared before the callbacks, so OnTransitionEnd can start another navigation.
            _screenNavigationAnimation = null;

            // The back button returns only when there is an earlier screen to go back to.
            if (_navigation.Count > 1)
            {
                _backButton.gameObject.SetActive(true);
            }
            else
            {
                _backButton.gameObject.SetActive(false);
            }

            _backButton.interactable = true;

            _currentScreenController.OnTransitionEnd();
        }

        private IEnumerator PreviousScreenAnimation(LoginScreenController otherScreen)
        {
            _backButton.gameObject.SetActive(false);

            // Slides the leaving screen out to one full width right, the reverse of
            // NextScreenAnimation. The revealed screen sits at the origin beneath it.
            var targetPosition = new Vector2(_targetRectTransform.rect.width, 0f);
            while ((_targetRectTransform.anchoredPosition - targetPosition).sqrMagnitude > 0.05f)
            {
                _targetRectTransform.anchoredPosition = Vector2.Lerp(_targetRectTransform.anchoredPosition,
                    targetPosition, PAGE_ANIMATION_SPEED * Time.deltaTime);
                yield return null;
            }

            _targetRectTransform.anchoredPosition = targetPosition;

            if (otherScreen != null)
            {
                otherScreen.gameObject.SetActive(false);
            }

            // After the leaving screen is hidden, the revealed screen gets sort order 1 so it
            // draws above any screen left at 0.
            _currentScreenController.ScreenCanvas.sortingOrder = 1;
            _screenNavigationAnimation = null;
            // OnBack runs before OnTransitionEnd, and both run after IsTransitioning has turned
            // false.
            _currentScreenController.OnBack();

            if (_navigation.Count > 1)
            {
                _backButton.gameObject.SetActive(true);
            }
            else
            {
                _backButton.gameObject.SetActive(false);
            }

            _backButton.interactable = true;

            _currentScreenController.OnTransitionEnd();
        }

        /// <summary>
        /// Linear search returning the first row with a matching id, or null when the table has
        /// none.
        /// </summary>
        protected LoginScreenController GetScreenController(LoginScreens screenId)
        {
            LoginScreenController screenController = null;
            for (int i = 0; i < _screensData.Length; i++)
            {
                if (_screensData[i].screenId == screenId)
                {
                    screenController = _screensData[i].screenController;
                    break;
                }
            }

            return screenController;
        }

        /// <summary>
        /// Makes the screen current and pushes it onto the history. screenId needs a row in
        /// _screensData, since the found controller is dereferenced at once. The screen is
        /// activated but not positioned; the caller's animation places it.
        /// </summary>
        protected void SetCurrentScreen(LoginScreens screenId)
        {
            LoginScreenController screenController = GetScreenController(screenId);
            _currentScreenController = screenController;
            _navigation.Add(new ScreenData() { screenController = screenController, screenId = screenId });
            screenController.gameObject.SetActive(true);
            _targetRectTransform = screenController.ScreenRectTransform;
        }
    }
}
