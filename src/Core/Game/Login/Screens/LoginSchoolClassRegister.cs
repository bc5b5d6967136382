/*
 * Drives the screen that edits an existing classroom. OnEnable fills in the name, a license
 * dropdown sized to what the course has free plus this classroom's own share, the current license
 * count, the icon with its course color and one row per teacher, and then sets the save buttons.
 * Rows are rebuilt from the editing classroom's teachers array whenever a row or the add-teacher
 * template reports a change. Saving writes icon, name, teachers and license count into the editing
 * classroom, replaces the matching entry in AccountData, sends UpdateClassroom and presses back
 * when the server answers; OnDisable clears the fields, the rows and EditingClassroom.
 */
using System;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class LoginSchoolClassRegister : AbstractLoginSchoolClass
    {
        /// <summary>
        /// Placeholder shown in place of the icon when the classroom is not set.
        /// </summary>
        [SerializeField] private GameObject _nonSetObject;
        /// <summary>
        /// Tinted with the course color in SetIconImage.
        /// </summary>
        [SerializeField] private Image _iconColor;
        private bool _isSendingRequest;
        private string _defaultTeacherName;

        private void Awake()
        {
            base.Awake();
        }

        private void ShowEditIconScreen()
        {
            _iconSelectionPrefab.SetActive(true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SubscribeListeners();
            Classroom editingClassroom = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            SetClassroomName(editingClassroom);
            // Options are added before SetNumberOfStudents picks an index, so the chosen index
            // refers to an existing option.
            SetDropDownOptions(editingClassroom);
            SetNumberOfStudents(editingClassroom);
            SetIconImage(editingClassroom);
            SetTeachers(editingClassroom);
            EnableSaveButton();
        }

        private void SubscribeListeners()
        {
            _submitButton.AttachedButton.onClick.AddListener(SaveLocalClassroom);
            _editIconButton.onClick.AddListener(ShowEditIconScreen);
        }

        private void SetClassroomName(Classroom editingClassroom)
        {
            _className.text = editingClassroom.name;
            // The name is already filled in, so the placeholder text is blanked.
            _classNamePlaceHolderText.SetText(string.Empty);
            _classIconText.SetText(editingClassroom.name);
        }

        private void SetNumberOfStudents(Classroom editingClassroom)
        {
            SetCurrentUsedLicenses(editingClassroom);
            SetMaxLicenses(editingClassroom);
        }

        private void SetCurrentUsedLicenses(Classroom editingClassroom)
        {
            // Option i carries the text i, so selecting index max_users shows that count; for
            // example, 5 selects "5", and a null max_users selects "0".
            _studentsLicenesDropDown.value = editingClassroom.max_users.GetValueOrDefault();
        }

        protected override void SetMaxLicenses(Classroom editingClassroom)
        {
            int numMaxLicenses = LoginInstance.SchoolInformation.LicensesByCourse[editingClassroom.course];
            _maxLicenseText.SetText(numMaxLicenses.ToString());
        }

        protected override void SetDropDownOptions(Classroom editingClassroom)
        {
            int remainingCourses = GetRemainingLicenses(editingClassroom);
            for (int i = 0; i < (remainingCourses + 1); i++)
            {
                TMP_Dropdown.OptionData data = new TMP_Dropdown.OptionData();
                data.text = i.ToString();
                _studentsLicenesDropDown.options.Add(data);
            }
        }

        private int GetRemainingLicenses(Classroom editingClassroom)
        {
            int numMaxLicenses = LoginInstance.SchoolInformation.LicensesByCourse[editingClassroom.course];
            int usedLicenses = GetUsedLicenses(editingClassroom);
            // This classroom's own licenses are already counted in usedLicenses, so they are added
            // back to keep its current count selectable.
            int currentClassroomLicenses = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.max_users
                .GetValueOrDefault();
            // Example: the course has 30 licenses and its classrooms hold 25, of which this one
            // holds 5, so 30 - 25 + 5 = 10 and the options run from "0" to "10".
            int remainingLicenses = numMaxLicenses - usedLicenses + currentClassroomLicenses;
            // A negative result becomes 0, which leaves only the "0" option; CanSaveClassroom then
            // stays false because it needs a nonzero choice.
            if (remainingLicenses < 0)
            {
                remainingLicenses = 0;
            }
            return remainingLicenses;
        }

        private int GetUsedLicenses(Classroom editingClassroom)
        {
            int usedLicenses = 0;
            for (int i = 0; i < LoginInstance.SchoolInformation.Classrooms.Length; i++)
            {
                if (LoginInstance.SchoolInformation.Classrooms[i].course == editingClassroom.course)
                {
                    usedLicenses += LoginInstance.SchoolInformation.Classrooms[i].max_users.GetValueOrDefault();
                }
            }

            return usedLicenses;
        }

        private void SetIconImage(Classroom editingClassroom)
        {
            // An unset classroom shows the placeholder and skips the icon and color lookups.
            if (!editingClassroom.IsSet)
            {
                _iconImage.gameObject.SetActive(false);
                _nonSetObject.gameObject.SetActive(true);
                return;
            }
            // A null icon selects sprite index 0.
            int iconIndex = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.icon.GetValueOrDefault();
            _iconImage.sprite = _classroomContainer.IconSprites[iconIndex];
            // The course is found by id, and its intValue picks the color.
            int colorIndex = LoginInstance.SchoolInformation.Courses.FirstOrDefault(course => course.id == editingClassroom.course).intValue;
            _iconColor.color = Definitions.Colors.GetCourseColor(colorIndex);
            _nonSetObject.gameObject.SetActive(false);
            _iconImage.preserveAspect = true;
            _iconImage.gameObject.SetActive(true);
        }

        private void SetTeachers(Classroom editingClassroom)
        {
            if (editingClassroom.teachers.Length != 0)
            {
                for (int i = 0; i < editingClassroom.teachers.Length; i++)
                {
                    Professor NewTeacher = new Professor();
                    NewTeacher.RowElement =
                        Instantiate(_professorRowTemplate, _professorMainParent);
                    NewTeacher.RowElement.transform.SetAsLastSibling();
                    NewTeacher.RowElement.SetActive(true);
                    // The row is filled from the school's Teachers entry rather than the copy held
                    // in the classroom.
                    Teacher currentTeacher = GetCurrentTeacher(editingClassroom.teachers[i].id, i);
                    SetTeacherData(NewTeacher, currentTeacher);
                    _professors.Add(NewTeacher);
                }
            }

            // SetTeachers runs from OnEnable and from both rebuild handlers, and each handler
            // unsubscribes once afterwards, so subscriptions on the sender do not pile up with
            // each rebuild.
            _loginSchoolAddnewTeacher = _addNewProfessorTemplate.GetComponent<LoginSchoolAddNewTeacher>();
            _loginSchoolAddnewTeacher.OnNewTeachersAdded += UpdateForNewTeachers;
            _addNewProfessorTemplate.transform.SetAsLastSibling();
        }

        private Teacher GetCurrentTeacher(int editingClassroomTeacherID, int originalIndex)
        {
            foreach (Teacher teacher in LoginInstance.SchoolInformation.Teachers)
            {
                if (editingClassroomTeacherID == teacher.id)
                {
                    return teacher;
                }
            }

            // When no id matches, falls back to the school's teacher at the same position. For
            // example, the second classroom teacher with an unknown id gets Teachers[1], which
            // needs Teachers to have at least originalIndex + 1 entries.
            return LoginInstance.SchoolInformation.Teachers[originalIndex];
        }

        private void SetTeacherData(Professor NewTeacher, Teacher CurrentTeacher)
        {
            LoginSchoolAttachedTeacher AttachedTeacher = NewTeacher.RowElement.GetComponent<LoginSchoolAttachedTeacher>();
            AttachedTeacher.OnTeachersUpdated += UpdateTeachers;
            AttachedTeacher.SetTeacher(CurrentTeacher);
        }

        private void UpdateTeachers(LoginSchoolAttachedTeacher attachedTeacher)
        {
            // Rebuilds all rows after a detach; ResetTeachers has already queued the sending row
            // for destruction.
            ResetTeachers();
            Classroom editingClassroom = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            SetTeachers(editingClassroom);
            attachedTeacher.OnTeachersUpdated -= UpdateTeachers;
            EnableSaveButton();
        }

        private void UpdateForNewTeachers(LoginSchoolAddNewTeacher newTeacher)
        {
            ResetTeachers();
            Classroom editingClassroom = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            SetTeachers(editingClassroom);
            newTeacher.OnNewTeachersAdded -= UpdateForNewTeachers;
            EnableSaveButton();
        }

        public void SetImage(Image image)
        {
            _iconImage.sprite = image.sprite;
            _iconImage.preserveAspect = true;
            _iconImage.gameObject.SetActive(true);
            _addObject.SetActive(false);
        }

        protected override void SaveLocalClassroom()
        {
            // The fields go straight into the shared editing classroom, which is the object sent
            // to the server.
            base.SaveLocalClassroom();
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.icon = GetTargetIcon();
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.name = _className.text;
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers = GetTeachers();
            LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.max_users = GetNumberOfLicenses();
            SaveCurrentClassroomOnServer();
        }

        protected override void SaveCurrentClassroomOnServer()
        {
            Classroom attachedClassroom = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom;
            // Every local entry with the same id is replaced before the request, so AccountData
            // shows the edit without waiting for the server's answer.
            for (int i = 0; i < AccountData.SchoolInformation.Classrooms.Length; i++)
            {
                if (AccountData.SchoolInformation.Classrooms[i].id == attachedClassroom.id)
                {
                    AccountData.SchoolInformation.Classrooms[i] = attachedClassroom;
                }
            }

            GameRequestsController.ClassroomRequests.UpdateClassroom(attachedClassroom, ClassroomUpdatedCallback);
        }

        private void ClassroomUpdatedCallback(Classroom classroom)
        {
            // The classroom the server returns is not used; the screen just navigates back.
            LoginInstance.BackButton.onClick.Invoke();
        }

        private void OnDisable()
        {
            _className.text = string.Empty;
            _classIconText.text = string.Empty;
            // Clearing the options keeps the next SetDropDownOptions from appending to old ones.
            _studentsLicenesDropDown.options.Clear();
            _iconImage.sprite = null;
            _maxLicenseText.SetText(string.Empty);
            LoginInstance.SchoolInformation.EditingClassroom = null;
            ResetTeachers();
            // Removing the listener keeps the next OnEnable from adding SaveLocalClassroom a
            // second time.
            _submitButton.AttachedButton.onClick.RemoveListener(SaveLocalClassroom);
        }

        private void ResetTeachers()
        {
            for (int i = 0; i < _professors.Count; i++)
            {
                Destroy(_professors[i].RowElement);
            }

            _professors.Clear();
        }

        [Serializable]
        private struct RequestData
        {
            public int classroom;
            public string name;
            public int icon;
            public Teacher[] teachers;
        }

        private void EnableSaveButton()
        {
            bool canSave = CanSaveClassroom();
            _submitButton.Interactable = canSave;
            _sendSchoolCodesButton.interactable = canSave;
        }

        private bool CanSaveClassroom()
        {
            // Saving needs a name, a license count other than 0 and at least one teacher row; for
            // example, a named class with two teachers but "0" selected cannot be saved.
            return !string.IsNullOrEmpty(_className.text) && _studentsLicenesDropDown.value != 0 &&
                   _professors.Count > 0;
        }
    }
} //namespace Core.Game.Login.Screens
