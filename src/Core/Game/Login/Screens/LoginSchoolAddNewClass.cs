/*
 * Drives the screen that creates a new classroom. OnEnable reads the classroom being edited from
 * LoginInstance.SchoolInformation.EditingClassroom, fills the license dropdown with the counts its
 * course still has free, shows the course total and starts with both save buttons disabled.
 * Teacher rows are torn down and rebuilt from the classroom's teachers array whenever the
 * add-teacher template or a row reports a change, and saving needs a non-empty name plus at least
 * one row. Saving copies icon, name, teachers and license count into the editing classroom and
 * sends CreateClassroom; the callback appends the returned classroom locally and presses back, and
 * OnDisable clears the fields, the rows and EditingClassroom.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class LoginSchoolAddNewClass : AbstractLoginSchoolClass
    {
        private void Awake()
        {
            base.Awake();
        }

        private void OnEnable()
        {
            // EditingClassroom must be set before the screen is enabled, because every step below
            // dereferences it and OnDisable sets it back to null.
            base.OnEnable();
            SubscribeListeners();
            Classroom editingClassroom = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            SetDropDownOptions(editingClassroom);
            SetNumberOfStudents(editingClassroom);
            EnableSaveButton();
            // Both buttons are forced off right after the check, so they start disabled and turn
            // on only after a later name, dropdown or teacher change passes CanSaveClassroom.
            _submitButton.Interactable = false;
            _sendSchoolCodesButton.interactable = false;
            // Clears any icon left from a previous visit; SetImage supplies the new one.
            _iconImage.sprite = null;
        }

        private void SubscribeListeners()
        {
            _submitButton.AttachedButton.onClick.AddListener(SaveLocalClassroom);
            _editIconButton.onClick.AddListener(ShowEditIconScreen);
            _loginSchoolAddnewTeacher = _addNewProfessorTemplate.GetComponent<LoginSchoolAddNewTeacher>();
            _loginSchoolAddnewTeacher.OnNewTeachersAdded += UpdateForNewTeachers;
            _addNewProfessorTemplate.transform.SetAsLastSibling();
            _className.onValueChanged.AddListener(_ => { EnableSaveButton(); });
            _studentsLicenesDropDown.onValueChanged.AddListener(_ => { EnableSaveButton(); });
        }

        private void EnableSaveButton()
        {
            bool canSave = CanSaveClassroom();
            _submitButton.Interactable = canSave;
            _sendSchoolCodesButton.interactable = canSave;
        }

        private void UpdateForNewTeachers(LoginSchoolAddNewTeacher newTeacher)
        {
            // Every row is rebuilt from the editing classroom's teachers array rather than one
            // being added, so the rows match that array after each change.
            ResetTeachers();
            Classroom editingClassroom = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            SetTeachers(editingClassroom);
            // SetTeachers has just subscribed again, so removing one subscription here keeps the
            // number of subscriptions on the sender from growing with each change.
            newTeacher.OnNewTeachersAdded -= UpdateForNewTeachers;
            EnableSaveButton();
        }

        private void SetTeachers(Classroom editingClassroom)
        {
            // An empty teachers array creates no rows, which leaves CanSaveClassroom false.
            if (editingClassroom.teachers.Length != 0)
            {
                for (int i = 0; i < editingClassroom.teachers.Length; i++)
                {
                    Professor NewTeacher = new Professor();
                    NewTeacher.RowElement =
                        Instantiate(_professorRowTemplate, _professorMainParent);
                    NewTeacher.RowElement.transform.SetAsLastSibling();
                    NewTeacher.RowElement.SetActive(true);
                    SetTeacherData(NewTeacher, editingClassroom.teachers[i]);
                    _professors.Add(NewTeacher);
                }
            }

            _loginSchoolAddnewTeacher = _addNewProfessorTemplate.GetComponent<LoginSchoolAddNewTeacher>();
            _loginSchoolAddnewTeacher.OnNewTeachersAdded += UpdateForNewTeachers;
            _addNewProfessorTemplate.transform.SetAsLastSibling();
            EnableSaveButton();
        }

        private void SetTeacherData(Professor NewTeacher, Teacher CurrentTeacher)
        {
            LoginSchoolAttachedTeacher AttachedTeacher = NewTeacher.RowElement.GetComponent<LoginSchoolAttachedTeacher>();
            AttachedTeacher.OnTeachersUpdated += UpdateTeachers;
            AttachedTeacher.SetTeacher(CurrentTeacher);
            EnableSaveButton();
        }

        private void UpdateTeachers(LoginSchoolAttachedTeacher attachedTeacher)
        {
            ResetTeachers();
            Classroom editingClassroom = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            SetTeachers(editingClassroom);
            // ResetTeachers has already passed the sending row to Destroy, which Unity carries out
            // at the end of the frame, so unsubscribing from it here still works.
            attachedTeacher.OnTeachersUpdated -= UpdateTeachers;
            EnableSaveButton();
        }

        private void ShowEditIconScreen()
        {
            _iconSelectionPrefab.SetActive(true);
        }

        protected override void SetDropDownOptions(Classroom editingClassroom)
        {
            // Option i carries the text i, so an option's index equals its license count. Example:
            // the course has 30 licenses and its classrooms already hold 12 and 8, so 10 remain
            // and options "0" to "10" are added. If more licenses are used than exist, the loop
            // adds nothing.
            int numCourseLicenses = LoginInstance.SchoolInformation.LicensesByCourse[editingClassroom.course];
            int usedLicenses = GetUsedLicenses(editingClassroom);
            int remainingCouseLicenses = numCourseLicenses - usedLicenses;
            for (int i = 0; i < (remainingCouseLicenses + 1); i++)
            {
                TMP_Dropdown.OptionData data = new TMP_Dropdown.OptionData();
                data.text = i.ToString();
                _studentsLicenesDropDown.options.Add(data);
            }
        }

        private int GetUsedLicenses(Classroom editingClassroom)
        {
            int usedLicenses = 0;
            for (int i = 0; i < LoginInstance.SchoolInformation.Classrooms.Length; i++)
            {
                if (LoginInstance.SchoolInformation.Classrooms[i].course == editingClassroom.course)
                {
                    // A classroom with a null max_users counts as zero.
                    usedLicenses += LoginInstance.SchoolInformation.Classrooms[i].max_users.GetValueOrDefault();
                }
            }

            return usedLicenses;
        }

        private void SetNumberOfStudents(Classroom editingClassroom)
        {
            SetMaxLicenses(editingClassroom);
            SetCurrentUsedLicenses();
        }

        private void SetCurrentUsedLicenses()
        {
            // Index 0 is the "0" option, so a new classroom starts with no licenses selected.
            _studentsLicenesDropDown.value = 0;
        }

        protected override void SetMaxLicenses(Classroom editingClassroom)
        {
            int numMaxLicenses = LoginInstance.SchoolInformation.LicensesByCourse[editingClassroom.course];
            _maxLicenseText.SetText(numMaxLicenses.ToString());
        }

        protected override void SaveLocalClassroom()
        {
            base.SaveLocalClassroom();
            // The fields are written straight into the shared editing classroom object, which is
            // the object CreateClassroom sends.
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.icon = GetTargetIcon();
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.name = _className.text;
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers = GetTeachers();
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.max_users = GetNumberOfLicenses();
            SaveCurrentClassroomOnServer();
        }

        protected override void SaveCurrentClassroomOnServer()
        {
            GameRequestsController.ClassroomRequests.CreateClassroom(LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom, CreateClassroomCallback);
        }

        /// <summary>
        /// Copies the existing classrooms and appends the one the server returned, so three
        /// classrooms become four. ToArray is called twice, giving AccountData and ClassroomData
        /// separate arrays that hold the same classrooms.
        /// </summary>
        private void CreateClassroomCallback(Classroom classroom)
        {
            List<Classroom> temporaryClassrooms = new List<Classroom>();
            for (int i = 0; i < AccountData.SchoolInformation.Classrooms.Length; i++)
            {
                temporaryClassrooms.Add(AccountData.SchoolInformation.Classrooms[i]);
            }

            temporaryClassrooms.Add(classroom);
            AccountData.SchoolInformation.Classrooms = temporaryClassrooms.ToArray();
            
            ClassroomData.Instance.Classrooms = temporaryClassrooms.ToArray();
            
            LoginInstance.BackButton.onClick.Invoke();
        }

        public void SetImage(Image image)
        {
            // Shows the chosen sprite and hides _addObject; OnDisable reverses both.
            _iconImage.sprite = image.sprite;
            _iconImage.preserveAspect = true;
            _iconImage.gameObject.SetActive(true);
            _addObject.SetActive(false);
        }

        private void ResetTeachers()
        {
            // Destroys each row's GameObject and then empties the list, so _professors.Count is
            // zero until SetTeachers rebuilds it.
            for (int i = 0; i < _professors.Count; i++)
            {
                Destroy(_professors[i].RowElement);
            }

            _professors.Clear();
        }

        private bool CanSaveClassroom()
        {
            // Unlike LoginSchoolClassRegister, a selected license count of zero does not block
            // saving here.
            return !string.IsNullOrEmpty(_className.text) && _professors.Count > 0;
        }

        private void OnDisable()
        {
            // Resetting here means the next OnEnable begins with empty fields and an empty
            // dropdown, so SetDropDownOptions does not append to leftover options.
            _className.text = string.Empty;
            _classIconText.text = string.Empty;
            _maxLicenseText.SetText(string.Empty);
            _studentsLicenesDropDown.options.Clear();
            _iconImage.gameObject.SetActive(false);
            _addObject.SetActive(true);
            LoginInstance.SchoolInformation.EditingClassroom = null;
            _submitButton.AttachedButton.onClick.RemoveListener(SaveLocalClassroom);
            _editIconButton.onClick.RemoveListener(ShowEditIconScreen);
            ResetTeachers();
        }
    }
} //namespace Core.Game.Login.Screens
