/*
 * Edits the student list of one classroom. The classroom is either the static `SelectedClassroom`
 * or, when that is null, the login controller's editing classroom. `OnEnable` builds one row per
 * existing user from a template. `AddNewStudent` appends empty rows while the classroom's
 * `max_users` allows, and `RemoveStudent` destroys rows. `SendRequest` validates every row, posts
 * all rows as JSON to the register-licences path, and on success replaces the classroom's users
 * with the server's list. It then leaves either by loading the "Home" scene or by stepping back in
 * login navigation, depending on whether a classroom was selected. `OnDisable` clears every row,
 * and `OnDestroy` resets the static classroom.
 */
using Contents.UI.Others;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using System.Text;
using Gilzoide.DataDrivenUI;
using Contents.UI.UtilsUI;
using Core.Others;
using Core.Game.Data;
using System.Collections.Generic;
using Core.TranslationModule.Components;
using Core.Game.Entities.UserManagement;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// Most methods here pick the classroom the same way: `_selectedClassroom` if set, otherwise
    /// `LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom`.
    /// </summary>
    public class LoginSchoolStudentsRegister : LoginScreenController
    {
        /// <summary>
        /// Binds one instantiated row to its input fields and number label. `_user` holds the
        /// stored user the row was built from and is null for rows added with the button.
        /// </summary>
        private class Student
        {
            public GameObject _rowElement = null;

            public TMP_InputField _name = null;
            public TMP_InputField _surname = null;
            public TMP_InputField _code = null;

            public TextMeshProUGUI _elementNumber = null;

            public User _user = null;
        }
        [SerializeField] TransitionPanelController _transitionPanel;

        [SerializeField] private TextMeshProUGUI _courseField;
        [SerializeField] private TextTranslator _registerCountField;

        [SerializeField] private Transform _studentMainParent;
        [SerializeField] private GameObject _studentRowTemplate;
        [SerializeField] private TextTranslator _licenses;
        [SerializeField] private TextTranslator _registeredStudents;

        [SerializeField] private Button _addButton;

        [SerializeField] private JalleViaButton _registerButton;

        private bool _sendingRequest = false;
        /// <summary>
        /// `_currentRegisteredStudents` is incremented for each row created and used for that row's
        /// first label. `UpdateFrontEnd` then renumbers every row by list position.
        /// </summary>
        private int _serverRegisteredStudents = 0;
        private int _currentRegisteredStudents = 0;
        private int _serverLicensesAvailable = 0;

        private List<Student> _students = null;

        /// <summary>
        /// Static, so it must be assigned before the screen opens. It also decides whether the
        /// transition panel is active in `Awake` and which exit `OnCompleteEdition` takes.
        /// </summary>
        private static Classroom _selectedClassroom = null;
        public static Classroom SelectedClassroom { get { return _selectedClassroom; } set { _selectedClassroom = value; } }
        public static User SelectedStudent { get; set; }
        public static bool NewStudent { get; set; }
        public static bool FromHome { get; set; }

        [ContextMenu("AreInputsValid")]
        public override bool AreInputsValid()
        {
            // Always true. Per-row validation happens in `SendRequest` through `ValidateStudent`.
            return true;
        }

        //////////////////////////INNERCLASSES///////////////////////////////
        [System.Serializable]
        private struct RequestData
        {
            /// <summary>
            /// `JsonUtility` serializes the public field names as JSON keys, so these names become
            /// the request's "classroom" and "user" keys.
            /// </summary>
            public int classroom;
            public User[] user;
        }

        [System.Serializable]
        private struct ResponseData
        {
            /// <summary>
            /// This array replaces the classroom's `users` after a successful request.
            /// </summary>
            public User[] users;
        }

        ////////////////////////////////////////////////////////////////////

        private bool _isGoingBack = false;

        public void SendRequest()
        {
            if (_sendingRequest)
            {
                return;
            }
            bool allCorrect = true;

            // Uses `&=` rather than short-circuit logic, so every row is validated and each bad
            // field is marked even after the first failure.
            for (int i = 0; i < _students.Count; ++i)
            {
                allCorrect &= ValidateStudent(_students[i]);
            }

            // Locked before the branch. The failure branch below restores both at once, since it
            // sends nothing.
            LoginInstance.BackButton.interactable = false;
            _sendingRequest = true;

            Classroom classroom = _selectedClassroom != null ? _selectedClassroom : LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;

            if (allCorrect)
            {
                _registerButton.LoadingEffect.StartLoadingAnimation();

                User[] users = new User[_students.Count];
                for (int i = 0; i < _students.Count; ++i)
                {
                    // Each row keeps the id of the stored user it was built from; rows added by
                    // the button get -1.
                    users[i] = new User()
                    {
                        id = _students[i]._user != null ? _students[i]._user.id : -1,
                        name = _students[i]._name.text,
                        password = _students[i]._code.text,
                        surname = _students[i]._surname.text
                    };
                }
                var dataToSend = new RequestData()
                {
                    classroom = classroom.id,
                    user = users
                };
                string jsonToSend = JsonUtility.ToJson(dataToSend);
                // The body is UTF-8 JSON sent with the `application/json` content type.
                UploadHandlerRaw uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonToSend));
                uploadHandler.contentType = "application/json";

                RequestsController.SendPostRequest(RequestPaths.LoginPaths.REGISTER_LICENCES, uploadHandler, true, (resp) =>
                {

                    // The back button, the flag and the loading animation are restored before the
                    // result is checked, so they come back on both success and failure.
                    LoginInstance.BackButton.interactable = true;
                    _sendingRequest = false;
                    _registerButton.LoadingEffect.FinishLoadingAnimation();

                    if (!resp.isHttpError && !resp.isNetworkError)
                    {
                        ResponseData responseData = JsonUtility.FromJson<ResponseData>(resp.downloadHandler.text);
                        // Swaps `_selectedClassroom` for the entry in
                        // `AccountData.SchoolInformation.Classrooms` with the same id, so the
                        // users written below land on that entry. Example: selected id 7 and an
                        // account entry with id 7 means that entry is updated. With no match, the
                        // previous reference is kept.
                        foreach (var item in AccountData.SchoolInformation.Classrooms)
                        {
                            if (_selectedClassroom != null && item.id == _selectedClassroom.id)
                            {
                                _selectedClassroom = item;
                                break;
                            }
                        }
                        if (_selectedClassroom != null)
                        {
                            _selectedClassroom.users = responseData.users;
                        }
                        else
                        {
                            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.users = responseData.users;
                        }

                        // Disabled while the success message is shown. It is re-enabled only in
                        // the message callback, after `OnCompleteEdition` has run.
                        LoginInstance.MessagePanel.BackgroundButton.enabled = false;
                        LoginInstance.MessagePanel.ShowTranslatorMessage("S3182", null, Utils.MessagePanelScreen.MessageType.valid, () =>
                        {
                            OnCompleteEdition();
                            LoginInstance.MessagePanel.BackgroundButton.enabled = true;
                        });
                    }
                    else
                    {
                        LoginInstance.MessagePanel.ShowTranslatorMessage("S2020", null, Utils.MessagePanelScreen.MessageType.error);
                    }
                });
            }
            else
            {
                // No request is sent. `ValidateStudent` has already tinted and cleared each
                // invalid field.
                LoginInstance.MessagePanel.ShowTranslatorMessage("S3169", null, Utils.MessagePanelScreen.MessageType.error);
                LoginInstance.BackButton.interactable = true;
                _sendingRequest = false;
            }
        }
        public override void SetInputs()
        {
            if (LoginInstance != null)
            {
            }
        }

        /// <summary>
        /// After `Instantiate` the new row is the last child. Setting its index to `childCount - 3`
        /// moves it before the parent's last two existing children, so those stay after all rows.
        /// </summary>
        public void AddNewStudent()
        {
            Student newStudent = new Student();

            newStudent._rowElement = Instantiate(_studentRowTemplate, _studentMainParent);
            newStudent._rowElement.SetActive(true);
            newStudent._rowElement.transform.SetSiblingIndex(_studentMainParent.childCount - 3);

            // These child paths must match the row template's hierarchy. Name is 1/0/0, surname is
            // 2/0/0, code is 3/1/0/0, and child 0 is the number label.
            newStudent._name = newStudent._rowElement.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<TMP_InputField>();
            newStudent._name.text = string.Empty;
            newStudent._surname = newStudent._rowElement.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<TMP_InputField>();
            newStudent._surname.text = string.Empty;
            newStudent._code = newStudent._rowElement.transform.GetChild(3).GetChild(1).GetChild(0).GetChild(0).GetComponent<TMP_InputField>();
            newStudent._code.text = "";

            newStudent._elementNumber = newStudent._rowElement.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            // Pre-incremented, so the label shows the new count. `UpdateFrontEnd` right after
            // rewrites it from the row's list position.
            newStudent._elementNumber.text = ++_currentRegisteredStudents + ".";

            _students.Add(newStudent);

            UpdateFrontEnd();

            UpdateInputFields();
        }
        /// <summary>
        /// Same construction as `AddNewStudent`, but fields are filled from `user` when given, the
        /// row is linked to it, and the row's child 5 is hidden.
        /// </summary>
        private void CreateStudentRow(User user = null)
        {
            Student newStudent = new Student();

            newStudent._rowElement = Instantiate(_studentRowTemplate, _studentMainParent);
            newStudent._rowElement.SetActive(true);
            newStudent._rowElement.transform.SetSiblingIndex(_studentMainParent.childCount - 3);

            newStudent._name = newStudent._rowElement.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<TMP_InputField>();
            newStudent._user = user;
            newStudent._name.text = user == null ? string.Empty : user.name;
            newStudent._surname = newStudent._rowElement.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<TMP_InputField>();
            newStudent._surname.text = user == null ? string.Empty : user.surname;
            newStudent._code = newStudent._rowElement.transform.GetChild(3).GetChild(1).GetChild(0).GetChild(0).GetComponent<TMP_InputField>();
            newStudent._rowElement.transform.GetChild(5).gameObject.SetActive(false);
            newStudent._code.text = user == null ? string.Empty : user.password;

            newStudent._elementNumber = newStudent._rowElement.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            newStudent._elementNumber.text = ++_currentRegisteredStudents + ".";

            _students.Add(newStudent);

            UpdateFrontEnd();

            UpdateInputFields();
        }
        /// <summary>
        /// Destroys the first row whose `GameObject` matches and stops looking. With no match, only
        /// the display refresh runs.
        /// </summary>
        public void RemoveStudent(GameObject studentToDelete)
        {
            bool finished = false;
            for (int i = 0; i < _students.Count && !finished; ++i)
            {
                if (_students[i]._rowElement == studentToDelete)
                {
                    Destroy(studentToDelete);
                    _students.RemoveAt(i);
                    finished = true;
                }
            }

            UpdateFrontEnd();

            UpdateInputFields();
        }
        /// <summary>
        /// Resets the running counter to the server value. Example: 12 makes the next created row's
        /// first label "13." until `UpdateFrontEnd` renumbers it.
        /// </summary>
        public void SetRegisteredStudents(int registeredStudents)
        {
            _serverRegisteredStudents = registeredStudents;
            _currentRegisteredStudents = _serverRegisteredStudents;
        }
        public void SetAvailableLicenses(int availableLicenses)
        {
            _serverLicensesAvailable = availableLicenses;
            _licenses.Parameters = new string[] { _serverLicensesAvailable.ToString() };
        }

        /// <summary>
        /// The list must exist before `OnEnable` builds rows into it.
        /// </summary>
        private void Awake()
        {
            _students = new List<Student>();

            _transitionPanel.gameObject.SetActive(_selectedClassroom != null);

            base.Awake();
        }

        private void OnEnable()
        {
            // Without a login controller no rows are built.
            if (LoginInstance == null) return;
            
            Classroom classroom = _selectedClassroom != null ? _selectedClassroom : LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            _courseField.text = classroom.course;
            // A null `max_users` counts as 0.
            int maxUsers = classroom.max_users ?? 0;
            _registerCountField.Parameters = new string[] {
                TextTranslator.ValueToId(classroom.users.Length),
                TextTranslator.ValueToId(maxUsers)};

            // Each `CreateStudentRow` call also runs `UpdateFrontEnd`, so the display is refreshed
            // once per row and once more after the loop.
            for (int i = 0; i < classroom.users.Length; ++i)
            {
                CreateStudentRow(classroom.users[i]);
            }
            UpdateFrontEnd();
        }
        private void OnDisable()
        {
            // No increment: each `RemoveStudent` removes the first entry, so index 0 always points
            // at the next remaining row until the list is empty.
            for (int i = 0; i < _students.Count;)
            {
                RemoveStudent(_students[i]._rowElement);
            }
        }
        /// <summary>
        /// Clears the static classroom so a later instance falls back to the editing classroom, and
        /// makes the menu the initial login screen.
        /// </summary>
        private void OnDestroy()
        {
            _selectedClassroom = null;
            LoginController.InitScreen = LoginController.LoginScreens.menu;
        }
        /// <summary>
        /// Each check is independent. Example: name "Ana", empty surname, code "7" marks and clears
        /// the surname and code fields, then returns false. The code needs at least two characters.
        /// </summary>
        private bool ValidateStudent(Student student)
        {
            bool nameCorrect = !string.IsNullOrEmpty(student._name.text);
            bool surnameCorrect = !string.IsNullOrEmpty(student._surname.text);
            bool codeCorrect = student._code.text.Length >= 2;
            if (!nameCorrect)
            {
                FieldWrong(student._rowElement.transform.GetChild(1).GetChild(0).GetComponent<Image>(), student._name);
            }
            if (!surnameCorrect)
            {
                FieldWrong(student._rowElement.transform.GetChild(2).GetChild(0).GetComponent<Image>(), student._surname);
            }
            if (!codeCorrect)
            {
                FieldWrong(student._rowElement.transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<Image>(), student._code);
            }
            return surnameCorrect && nameCorrect && codeCorrect;
        }
        /// <summary>
        /// Clearing the text reveals the placeholder, which was just recolored to `WrongColor`.
        /// </summary>
        private void FieldWrong(Image inputBgImage, TMP_InputField field)
        {
            LerpColor(Color.white, WrongColor, inputBgImage);

            field.placeholder.GetComponentInChildren<TextMeshProUGUI>().color = WrongColor;

            field.text = string.Empty;
        }
        /// <summary>
        /// Rows are renumbered from 1 by list position after any add or remove.
        /// </summary>
        private void UpdateFrontEnd()
        {
            Classroom classroom = _selectedClassroom != null ? _selectedClassroom : LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            for (int i = 0; i < _students.Count; ++i)
            {
                _students[i]._elementNumber.text = (i + 1) + ".";
            }

            // The count of rows beyond the classroom's stored users. Example: 3 stored users and 5
            // rows gives 2. It goes negative when rows are removed, as with 3 users and 1 row
            // giving -2.
            int amount = _students.Count - classroom.users.Length;

            _registeredStudents.Parameters = new string[] { amount.ToString() };

            ManageAddButtonVisibility();

            // Registering needs at least one row.
            _registerButton.Interactable = _students.Count > 0;
        }
        private void ManageAddButtonVisibility()
        {
            if (LoginInstance != null)
            {
                Classroom classroom = _selectedClassroom != null ? _selectedClassroom : LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
                // Example: `max_users` 25 with 25 rows hides the add button. A null `max_users`
                // becomes 0, which hides it whatever the row count.
                int maxUsersPossible = (classroom.max_users ?? 0) - _students.Count;
                _addButton.gameObject.SetActive(maxUsersPossible > 0);
            }
        }
        public void Back()
        {
            // `_isGoingBack` is never cleared in this class, so only the first call starts the
            // transition to the "Home" scene.
            if (_isGoingBack) return;
            _isGoingBack = true;

            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
                SceneLoader.LoadScene("Home");
            });
        }
        /// <summary>
        /// With a selected classroom the screen leaves by loading the "Home" scene. Otherwise it
        /// steps back in the login controller's navigation.
        /// </summary>
        private void OnCompleteEdition()
        {
            if (_selectedClassroom != null)
            {
                Back();
            }
            else
            {
                LoginInstance.Back();
            }
        }
    }
}
