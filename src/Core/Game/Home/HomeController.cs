using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CleanProject.Scripts.Core.Game.Login;
using Contents.UI.Others;
using Core.Game.Data;
using Core.Game.Entities.Others;
using Core.Game.Entities.UserManagement;
using Core.Game.Home.Others;
using Core.Game.Login;
using Core.Game.Login.Entities;
using Core.Game.Login.Others;
using Core.Game.Login.Screens;
using Core.Game.Tour;
using Core.Others;
using static Core.Others.RequestPaths;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;
using Debug = UnityEngine.Debug;

namespace Core.Game.Home
{
    /// <summary>
    /// Initializes the home screen, handles the displaying of the user selection panel and initial setup.
    /// </summary>
    public class HomeController : MonoBehaviour
    {
        #region Data Types
        
        [Serializable]
        private struct MainPanelTriggers
        {
            public MainPanelTriggers(string feed, string classes, string normal)
            {
                Feed = feed;
                Class = classes;
                Normal = normal;
            }

            public string Feed { get; private set; }
            public string Class { get; private set; }
            public string Normal { get; private set; }
        }

        [SerializeField] private GameObject _mainPanel;
        [SerializeField] private GameObject _myAccountButton;
        [SerializeField] private GameObject _manualStudent;
        [SerializeField] private TransitionPanelController _transitionPanel;

        [SerializeField] private Animator _mainPanelAnimator;
        [SerializeField] private Animator _studentPanelAnimator;
        [Serializable]
        private struct CourseButton
        {
            [SerializeField] private Button _button;
            [SerializeField] private Outline _outline;
            [SerializeField] private Image _colorImage;
            [SerializeField] private int _courseIntValue;

            public Button Button { get { return _button;} }
            public int CourseIntValue { get { return _courseIntValue;} }

            public void ActiveOutline(bool state)
            {
                _outline.enabled = state;
            }

            public void SetColor()
            {
                _colorImage.color = Definitions.Colors.GetCourseColor(_courseIntValue);
            }
        }

        [SerializeField] private ClassroomContainer _classroomTemplate;
        [SerializeField] private UserContainer _userTemplate;
        [SerializeField] private CourseButton[] _coursesButtons;
        [SerializeField] private GameObject _loadingPanel;
        [SerializeField] private TextMeshProUGUI _courseField;
        [SerializeField] private TextMeshProUGUI _courseText;
        [SerializeField] private TextMeshProUGUI _classroomText;
        [SerializeField] private ClassroomContainer[] _mainClassrooms;
        [SerializeField] private UserContainer[] _mainUsers;
        [SerializeField] private TextMeshProUGUI _schoolNameField;
        [SerializeField] private PasswordPanel _passwordPanel;

        [Header("Tour variables")]
        [SerializeField] private TourController _tourController;
        [SerializeField] private Button _tourButton;
        private const string PLAYED_TOUR_KEY = "PLAYED_TOUR";

        private readonly MainPanelTriggers MAIN_PANEL_TRIGGERS = new MainPanelTriggers("feed", "class", "normal");

        private Dictionary<int, List<ClassroomContainer>> _coursesClassrooms = new Dictionary<int, List<ClassroomContainer>>();
        private Dictionary<int, List<UserContainer>> _classroomUsers = new Dictionary<int, List<UserContainer>>();
        private int _lastActiveCourse = -1;
        private int _lastActiveClassroom;

        private bool _isAuthenticating;
        private User _selectedUser;
        private Classroom _selectedClassroom;

        #endregion

        #region UI Methods
        
        [Serializable]
        private struct RequestData
        {
            public string email;
        }
        
        public void GoUI() {
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
                SceneLoader.LoadScene("ManipulativeZone");
            });
        }

        public void GoTeacher() {
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
            ActivityManagerController.LastScene = "Home";
            SceneLoader.LoadScene("ActivityManager");
            });
        }

        public void AddStudentsManually(bool newStudent = false)
        {
            Debug.Log("Add students manually");
            if (_selectedClassroom.users == null || _selectedClassroom.users.Length == 0) {
                newStudent = false;
            }
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
                LoginSchoolStudentsRegister.SelectedClassroom = _selectedClassroom;
                LoginSchoolStudentsRegister.SelectedStudent = _selectedUser;
                LoginSchoolStudentsRegister.NewStudent = newStudent;
                LoginSchoolStudentsRegister.FromHome = true;
                LoginManagerParameter.GoLogin(LoginController.LoginScreens.school_students);
            });
        }

        public void GoToSettings()
        {
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
                LoginSchoolClassesScreen.ScreenModeType = LoginSchoolClassesScreen.ScreenMode.editClassrooms;
                LoginController.InitScreen = LoginController.LoginScreens.school_settings;
                LoginScreenSettings.ShowAnimation = true;
                LoginManagerParameter.GoLogin(LoginController.InitScreen);
            });
        }

        public void GoToRememberPassword()
        {
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
                LoginSchoolClassesScreen.ScreenModeType = LoginSchoolClassesScreen.ScreenMode.editClassrooms;
                LoginController.InitScreen = LoginController.LoginScreens.school_loginRecoveryEmail;
                LoginScreenSettings.ShowAnimation = true;
                SceneLoader.LoadScene("Allera_Login");
            });
        }

        private void ActiveCourse(int courseIndex)
        {
            if(_lastActiveCourse != -1)
            {
                for (int i = 0; i < _coursesClassrooms[_lastActiveCourse].Count; i++)
                {
                    _coursesClassrooms[_lastActiveCourse][i].gameObject.SetActive(false);
                }
                int lastCourse = _lastActiveCourse;
                _coursesButtons.FirstOrDefault(button => button.CourseIntValue == lastCourse).ActiveOutline(false);
            }

            _lastActiveCourse = courseIndex;
            for (int i = 0; i < _coursesClassrooms[courseIndex].Count; i++)
            {
                _coursesClassrooms[courseIndex][i].gameObject.SetActive(true);
            }
            _coursesButtons.FirstOrDefault(button => button.CourseIntValue == courseIndex).ActiveOutline(true);

            _courseField.SetText(courseIndex.ToString());

            _courseText.gameObject.SetActive(false);
            _classroomText.gameObject.SetActive(true);
        }

        public void ActiveClassroom(ClassroomContainer classroom)
        {
            int classroomId = classroom.AttachedClassroom.id;

            if(_lastActiveClassroom > 0)
            {
                for (int i = 0; i < _classroomUsers[_lastActiveClassroom].Count; i++)
                {
                    _classroomUsers[_lastActiveClassroom][i].gameObject.SetActive(false);
                }
            }

            _lastActiveClassroom = classroomId;
            for (int i = 0; i < _classroomUsers[classroomId].Count; i++)
            {
                _classroomUsers[classroomId][i].gameObject.SetActive(true);
            }

            for (int i = 0; i < _mainClassrooms.Length; i++)
            {
                _mainClassrooms[i].AttachedClassroom = classroom.AttachedClassroom;
            }

            _selectedClassroom = classroom.AttachedClassroom;
        }

        public void ActiveUser(UserContainer user)
        {
            if(user.AttachedUser != null)
            {
                _mainPanelAnimator.SetTrigger(MAIN_PANEL_TRIGGERS.Class);
                _studentPanelAnimator.SetTrigger("Show");
                _mainUsers[0].Set(user.AttachedUser, user.Course, user.UserNumber);
                _mainUsers[1].Set(user.AttachedUser, user.Course, user.UserNumber);

                _selectedUser = user.AttachedUser;

                if (System.Int16.TryParse(user.AttachedUser.password, out short password))
                {
                    _passwordPanel.ValidPassword = password;
                }
                else
                {
                    _passwordPanel.ValidPassword = 12;
                }

                bool hasShowPasswordHint = false;
                
                if (_selectedUser.birthdayDay != null)
                {
                    System.Int16.TryParse(user.AttachedUser.birthdayDay, out short dayNumber);
                    hasShowPasswordHint = dayNumber == _passwordPanel.ValidPassword;
                }
                
                _passwordPanel.SetShowPasswordHint(hasShowPasswordHint);
            }
            else
            {
                _manualStudent.SetActive(true);
            }
        }

        public void Logout()
        {
            AuthenticationAPIHandler.Logout();
            SceneLoader.LoadScene("Allera_Login");
        }


        #endregion

        private bool _sendingRequest;

        private void SetCourseButtons()
        {
            for (int i = 0; i < _coursesButtons.Length; i++)
            {
                _coursesButtons[i].Button.onClick.AddListener(() =>
                {
                    _mainPanelAnimator.SetTrigger(MAIN_PANEL_TRIGGERS.Feed);
                });
            }
        }

        private void Awake()
        {
            Screen.orientation = ScreenOrientation.Landscape;
            SwitchLanguage(AccountData.AccountEntity.language.id);
        }

        private void Start()
        {
            for (int i = 0; i < _mainClassrooms.Length; i++)
            {
                _mainClassrooms[i].IconSprites = _classroomTemplate.IconSprites;
            }

            _passwordPanel.OnInputIsSubmit += result =>
            {
                if(result == true)
                {
                    AuthenticateUser(_selectedUser);
                }
            };
            _passwordPanel.gameObject.SetActive(true);

            _tourButton.onClick.AddListener(
                () =>
                {
                    if (!_tourController.IsActive) { 
                        EnableHomeTour();
                    }
                }
            );


            UpdateFrontEnd();
            SetCourseButtons();

            if (!SetHomeTourPlayerPrefs())
            {
                EnableHomeTour();
            }
        }
        
        private bool SetHomeTourPlayerPrefs()
        {
            if (!EncryptedPlayerPrefs.GetBool(PLAYED_TOUR_KEY))
            {
                EncryptedPlayerPrefs.SetBool(PLAYED_TOUR_KEY, true);
                return false;
            }
            else return true;
        }

        private void EnableHomeTour()
        {
            _tourController.EnableTour();

            for (int i = 0; i < _coursesButtons.Length; i++)
            {
                _coursesButtons[i].ActiveOutline(false);
            }
            StartCoroutine(MainPanelToDefaultState());
        }

        private IEnumerator MainPanelToDefaultState()
        {
            _mainPanel.SetActive(false);
            _myAccountButton.SetActive(true);
            yield return new WaitForEndOfFrame();
            _mainPanel.SetActive(true);
        }

#if UNITY_EDITOR
        private void DebugMode()
        {
            string data = JsonUtility.ToJson(new LoginSchoolScreenLogin.LoginDataRequest()
            {
                username = "admin",
                password = "admin"
            });

            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data));
            upload.contentType = "application/json";

            RequestsController.SendPostRequest(LoginPaths.ACCOUNT_LOGIN, upload, true, (UnityWebRequest response) =>
                {
                    if (!response.isHttpError && !response.isNetworkError)
                    {
                        LoginSchoolScreenLogin.LoginDataResponse responseData = JsonUtility.FromJson<LoginSchoolScreenLogin.LoginDataResponse>(response.downloadHandler.text);
                        RequestsController.Token = responseData.token;

                        RequestsController.SendGetRequest(LoginPaths.GET_SCHOOL_DATA, null, true, (UnityWebRequest schoolData) =>
                        {
                            if (!schoolData.isHttpError && !schoolData.isNetworkError)
                            {
                                LoginSchoolLoginSuccessfulScreen.ResponseData schoolResponse = JsonUtility.FromJson<LoginSchoolLoginSuccessfulScreen.ResponseData>(schoolData.downloadHandler.text);
                                AccountData.SchoolInformation = new LoginSchoolInformation()
                                {
                                    Classrooms = schoolResponse.classrooms,
                                    School = schoolResponse.school
                                };
                                
                                UpdateFrontEnd();
                            }
                        });
                    }
                });
        }
#endif

        private void UpdateFrontEnd()
        {
            LoginSchoolInformation schoolInformation = AccountData.SchoolInformation;

            if (ClassroomData.Instance.Classrooms != null)
            {
                schoolInformation.Classrooms = ClassroomData.Instance.Classrooms;
            }


            _schoolNameField.text = schoolInformation.School?.name;
            if (schoolInformation.Classrooms != null)
            {

                for (int i = 0; i < schoolInformation.Classrooms.Length; i++)
                {
                    #region ClassroomContainers
                    int currentCourse = schoolInformation.Courses.FirstOrDefault((Course c) => { return c.id == schoolInformation.Classrooms[i].course; }).intValue;
                    if (!_coursesClassrooms.ContainsKey(currentCourse))
                    {
                        _coursesClassrooms.Add(currentCourse, new List<ClassroomContainer>());
                    }

                    ClassroomContainer currentClassroom = Instantiate(_classroomTemplate, _classroomTemplate.transform.parent);
                    currentClassroom.AttachedClassroom = schoolInformation.Classrooms[i];

                    _coursesClassrooms[currentCourse].Add(currentClassroom);
                    #endregion

                    #region UserContainers
                    User[] users = schoolInformation.Classrooms[i].users;

                    if (users != null)
                    {
                        int classroomId = schoolInformation.Classrooms[i].id;

                        _classroomUsers.Add(classroomId, new List<UserContainer>());
                        for (int j = 0; j < schoolInformation.Classrooms[i].max_users; j++)
                        {
                            UserContainer currentUser = Instantiate(_userTemplate, _userTemplate.transform.parent);
                            _classroomUsers[classroomId].Add(currentUser);
                            currentUser.Set(j < users.Length ? users[j] : null, currentCourse, j + 1);
                        }
                    }
                    else
                    {
                        _classroomUsers.Add(schoolInformation.Classrooms[i].id, new List<UserContainer>());
                    }

                    #endregion
                }
            }

            foreach (var key in _coursesClassrooms.Keys)
            {
                CourseButton currentButton = _coursesButtons.FirstOrDefault(button => button.CourseIntValue == key);

                currentButton.SetColor();
                currentButton.Button.gameObject.SetActive(true);
                currentButton.Button.onClick.AddListener(() =>
                {
                    ActiveCourse(key);
                });
            }
        }

        private void AuthenticateUser(User user)
        {
            if (_isAuthenticating) return;
            _isAuthenticating = true;

            _loadingPanel.SetActive(true);
            AuthenticationAPIHandler.AuthenticateUser(user, _passwordPanel.ValidPassword.ToString(), (bool isValid, LoginB2BUserDataResponse data, UnityWebRequest webResponse) =>
            {
                if (isValid)
                {
                    _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
                    {
                        SwitchLanguage(user.language.id);
                        ChangeUserLanguageRequest(user);
                        SceneLoader.LoadScene(SessionController.GetSessionSceneToLoadForCurrentUser());
                    });
                }
                else
                {
                    ErrorManager.OnError(webResponse.isHttpError ? ErrorManager.ErrorType.httpError : ErrorManager.ErrorType.connectionError, webResponse.downloadHandler.text);
                }
            });
        }

        private void SwitchLanguage(int languageId)
        { 
            SystemLanguage language = LanguageManager.CurrentLanguage;
            Language newLanguage = new Language();
            switch (languageId)
            {
                case 1:
                    language = SystemLanguage.Spanish;
                    newLanguage.id = 1;
                    break;
                case 2:
                    language = SystemLanguage.Catalan;
                    newLanguage.id = 2;
                    break;
                case 3:
                    language = SystemLanguage.English;
                    newLanguage.id = 3;
                    break;
                case 4:
                    language = SystemLanguage.Basque;
                    newLanguage.id = 4;
                    break;
            }
            LanguageManager.CurrentLanguage = language;
        }

        private void ChangeUserLanguageRequest(User user)
        {
            RequestsController.SendPutRequest(SettingsPath.MANAGE_USER + "/" + user.id.ToString(), user, true, (r) => {
                if (r.isHttpError)
                {
                    ErrorManager.OnError(ErrorManager.ErrorType.httpError, "There was a problem on trying to switch the language in server");
                }
            });
        }
    }
}
