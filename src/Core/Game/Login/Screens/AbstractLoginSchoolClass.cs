/*
 * Provides the shared logic behind the screens that create or edit a school classroom; concrete
 * screens supply the dropdown options, the license cap and the server save. OnEnable finds the
 * edited classroom in the account's classroom list, wires the send-school-codes button and shows
 * that button only for classrooms that already have an id. The validation helpers first show a
 * translated error in the message panel and then throw ArgumentException, so a save that calls
 * them stops at the first failed check. The remaining helpers work out the icon index and the
 * license count, and copy the classroom's teachers for a save request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contents.UI.UtilsUI;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using static Core.Game.GameRequests.GameRequestsController;
using Core.Game.Login.Others;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Core.Game.Login.Screens
{
    public abstract class AbstractLoginSchoolClass : LoginScreenController
    {
        /// <summary>
        /// Translation keys shown through the message panel. Each error key is paired with a thrown
        /// ArgumentException below; the two school-code keys only report the result of a send.
        /// </summary>
        private const string INVALID_NUMBER_OF_LINCENSES_ID = "S5249";
        private const string INVALID_CLASS_NAME = "S5624";
        private const string CLASS_NAME_ALREADY_EXISTS = "S5718";
        private const string ERROR_SENDING_SCHOOLCODES = "S5926";
        private const string SCHOOLCODES_SENDED_OK = "S5925";

        [SerializeField] protected TMP_InputField _className;
        [SerializeField] protected TextMeshProUGUI _classNamePlaceHolderText;
        [SerializeField] protected TextMeshProUGUI _classIconText;

        [SerializeField] protected TMP_Dropdown _numberOfStudents;
        [SerializeField] protected TMP_Dropdown _studentsLicenesDropDown;
        [SerializeField] protected Transform _professorMainParent;
        [SerializeField] protected GameObject _professorRowTemplate;
        [SerializeField] protected GameObject _addNewProfessorTemplate;
        [SerializeField] protected LoginSchoolAddNewTeacher _loginSchoolAddnewTeacher;

        [SerializeField] protected TextMeshProUGUI _courseField;
        [SerializeField] protected JalleViaButton _submitButton;
        [SerializeField] protected Image _iconImage;
        [SerializeField] protected GameObject _defaultImage;
        [SerializeField] protected Image _topImage;
        [SerializeField] protected ScrollRect _scroll;
        [SerializeField] protected GameObject _addObject;
        [SerializeField] protected TextMeshProUGUI _maxLicenseText;

        [SerializeField] protected AbstractClassRoomContainer _classroomContainer;
        [SerializeField] protected Button _editIconButton;
        [SerializeField] protected GameObject _iconSelectionPrefab;
        [SerializeField] protected Button _sendSchoolCodesButton;
        [SerializeField]
        private CoroutineManager _coroutineParent;
        /// <summary>
        /// Position of the edited classroom in AccountData.SchoolInformation.Classrooms. OnEnable
        /// sets it. When nothing matches, it keeps its previous value, which is 0 on the first
        /// enable.
        /// </summary>
        private int _classIndex;

        protected List<Professor> _professors = new List<Professor>();
        /// <summary>
        /// Holds the UI pieces of one teacher row: the row object, the attached teacher component
        /// and its three input fields.
        /// </summary>
        protected class Professor
        {
            public GameObject RowElement;
            public LoginSchoolAttachedTeacher AttachedTeacher;
            public TMP_InputField Name;
            public TMP_InputField Surname;
            public TMP_InputField Email;
        }
        
        /// <summary>
        /// Hooks for each concrete screen. The first two receive the classroom being edited; the
        /// third performs the server save.
        /// </summary>
        protected abstract void SetDropDownOptions(Classroom editingClassroom);
        protected abstract void SetMaxLicenses(Classroom editingClassroom);
        protected abstract void SaveCurrentClassroomOnServer();

        protected virtual void OnEnable()
        {
            string targetClassName = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.name;
            string targetClassCourse = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.course;
            // Matches on both name and course, because ValidateCollisionName allows the same name
            // in different courses, so the name alone may not identify one entry.
            for (int i = 0; i < AccountData.SchoolInformation.Classrooms.Length; i++)
            {
                if (AccountData.SchoolInformation.Classrooms[i].name == targetClassName
                    && targetClassCourse == AccountData.SchoolInformation.Classrooms[i].course)
                {
                    _classIndex = i;
                    // The first match wins.
                    break;
                }
            }
            
            // The listener is added on every enable and removed in OnDisable, so it is registered
            // once per enable cycle.
            _sendSchoolCodesButton.onClick.AddListener(SendSchoolCodes);
            SetSchoolCodeButton();
        }
        
        private void SendSchoolCodes()
        {
            // The edited classroom's id is sent as a string, and the reply goes to
            // SchoolcodesSended.
            GameRequestsController.SchoolcodesRequest.SendSchoolcodes(LoginInstance.SchoolInformation.EditingClassroom
                .AttachedClassroom.id.ToString(), SchoolcodesSended);
            // Locks the button for the coroutine manager's timeout, whatever the reply turns out
            // to be.
            _coroutineParent.DisableSchoolCodeButtonsWithTimeout(_sendSchoolCodesButton);
        }
        
        private void SchoolcodesSended(bool schoolcodesSended)
        {
            // The listener is dropped after a successful reply. Another send needs the screen to be
            // re-enabled first.
            if (schoolcodesSended)
            {
                _sendSchoolCodesButton.onClick.RemoveListener(SendSchoolCodes);
                LoginInstance.MessagePanel.ShowTranslatorMessage(SCHOOLCODES_SENDED_OK,
                    null, Utils.MessagePanelScreen.MessageType.valid);
            }
            else
            {
                LoginInstance.MessagePanel.ShowTranslatorMessage(ERROR_SENDING_SCHOOLCODES,
                    null, Utils.MessagePanelScreen.MessageType.error);
                // On failure the timeout coroutine is stopped and the button is re-enabled at
                // once, so the user can retry without waiting for the timeout.
                _coroutineParent.CancelCoroutine();
                _sendSchoolCodesButton.interactable = true;

            }
            
        }

        private void SetSchoolCodeButton()
        {
            // Hidden when account data is not set, or when the classroom still has id 0, because
            // the school-codes request is keyed by classroom id.
            if (AccountData.IsSet == false ||
                IsNewClass())
            {
                _sendSchoolCodesButton.gameObject.SetActive(false);
            }
            else
            {
                _sendSchoolCodesButton.gameObject.SetActive(true);
            }
           
        }

        private bool IsNewClass()
        {
            // An id of 0 is treated as a classroom not yet saved on the server.
            return LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.id == 0;
        }

        /// <summary>
        /// Runs only the name checks. A failure throws, so a subclass override that calls this
        /// first stops before its own save steps.
        /// </summary>
        protected virtual void SaveLocalClassroom()
        {
            ValidateClassName();
        }

        private void ValidateMinimumLicenses()
        {
            // Dropdown index 0 or below is rejected: the message is shown, then the exception is
            // thrown.
            if (_studentsLicenesDropDown.value <= 0)
            {
                LoginInstance.MessagePanel.ShowTranslatorMessage(INVALID_NUMBER_OF_LINCENSES_ID,
                    null, Utils.MessagePanelScreen.MessageType.error);
                throw new ArgumentException("Invalid number of licenses");
            }
        }

        private void ValidateClassName()
        {
            ValidateNameLength();
            ValidateCollisionName();
        }

        private void ValidateCollisionName()
        {
            for (int i = 0; i < AccountData.SchoolInformation.Classrooms.Length; i++)
            {
                if (AccountData.SchoolInformation.Classrooms[i].name == _className.text)
                {
                    // An entry with the edited classroom's own id is that classroom itself, so the
                    // scan returns at once and the current name is accepted. For example, saving
                    // an existing class without renaming it passes.
                    if (AccountData.SchoolInformation.Classrooms[i].id ==
                        LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.id) return;
                    // The same name in another course is allowed; the same name within the same
                    // course is rejected.
                    if (AccountData.SchoolInformation.Classrooms[i].course ==
                        LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.course)
                    {
                        LoginInstance.MessagePanel.ShowTranslatorMessage(CLASS_NAME_ALREADY_EXISTS, null,
                            Utils.MessagePanelScreen.MessageType.error);
                        throw new ArgumentException("Class name already exists");
                    }
                }
            }
        }

        private void ValidateNameLength()
        {
            // Only null or empty text fails here; a name made only of spaces passes.
            if (string.IsNullOrEmpty(_className.text))
            {
                LoginInstance.MessagePanel.ShowTranslatorMessage(INVALID_CLASS_NAME,
                    null, Utils.MessagePanelScreen.MessageType.error);
                throw new ArgumentException("Invalid class name");
            }
        }

        /// <summary>
        /// Returns an index into EditingClassroom.IconSprites. When _iconImage has no sprite, a
        /// random icon is chosen and also shown.
        /// </summary>
        protected int GetTargetIcon()
        {
            // 0 becomes the result when the current sprite is not found in IconSprites.
            int targetIcon = 0;
            if (IsIconSet() == false)
            {
                return SetRandomIcon();
            }

            return SetSelectedIcon(targetIcon);
        }

        private int SetSelectedIcon(int targetIcon)
        {
            for (int i = 0; i < LoginInstance.SchoolInformation.EditingClassroom.IconSprites.Length; i++)
            {
                // The comparison uses Unity object equality, so only the same sprite asset
                // matches; a visually identical copy does not.
                if (_iconImage.sprite == LoginInstance.SchoolInformation.EditingClassroom.IconSprites[i])
                {
                    targetIcon = i;
                    break;
                }
            }

            return targetIcon;
        }

        private int SetRandomIcon()
        {
            int targetIcon = Random.Range(0, LoginInstance.SchoolInformation.EditingClassroom.IconSprites.Length - 1);
            // The chosen sprite is written into the preview so the image and the returned index
            // agree.
            _iconImage.sprite = LoginInstance.SchoolInformation.EditingClassroom.IconSprites[targetIcon];
            return targetIcon;
        }

        private bool IsIconSet()
        {
            return _iconImage.sprite != null;
        }

        protected int GetNumberOfLicenses()
        {
            // The dropdown index is used directly as the license count. When the check fails, the
            // exception propagates to the caller instead of 0 being returned.
            if (IsvalidNumberOfLicenses())
            {
                return _studentsLicenesDropDown.value;
            }

            return 0;
        }

        protected bool IsvalidNumberOfLicenses()
        {
            int numberOfUsers = GetNumberOfUsers();
            // The count must cover the students already in the class. For example, with 12 users a
            // value of 10 shows the error and throws, while 12 or more passes.
            if (_studentsLicenesDropDown.value < +numberOfUsers)
            {
                LoginInstance.MessagePanel.ShowTranslatorMessage(INVALID_NUMBER_OF_LINCENSES_ID,
                    null, Utils.MessagePanelScreen.MessageType.error);
                throw new ArgumentException("Invalid number of licenses");
            }

            return true;
        }

        private int GetNumberOfUsers()
        {
            // A null user array counts as 0, so a new classroom accepts any non-negative value
            // here.
            if (LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.users == null) return 0;
            return LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.users.Length;
        }

        /// <summary>
        /// Builds new Teacher objects carrying email, name, surname and id, so editing the returned
        /// array does not change the classroom's own teachers. Returns an empty array when the
        /// classroom has no teacher array.
        /// </summary>
        protected Teacher[] GetTeachers()
        {
            List<Teacher> teachers = new List<Teacher>();
            if (LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers != null)
            {
                for (int i = 0; i < LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers.Length; i++)
                {
                    Teacher teacher = new Teacher();
                    teacher.email = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].email;
                    teacher.name = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].name;
                    teacher.surname=LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].surname;
                    teacher.id = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers[i].id;
                    teachers.Add(teacher);
                }
            }

            return teachers.ToArray();
        }
        
        /// <summary>
        /// Pairs with the AddListener in OnEnable, so re-enabling the screen does not stack
        /// handlers.
        /// </summary>
        private void OnDisable()
        {
            _sendSchoolCodesButton.onClick.RemoveListener(SendSchoolCodes);
        }
    }
}
