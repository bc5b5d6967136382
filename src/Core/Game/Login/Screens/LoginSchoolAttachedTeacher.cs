/*
 * Shows one teacher attached to a classroom as a row and handles detaching that teacher.
 * SetTeacher stores the teacher and fills in the name and initials, and the edit popup refreshes
 * the row when it reports the same teacher id. Detaching goes through a confirmation popup. It
 * then removes the teacher from the classroom's teachers array and the classroom id from the
 * teacher's classrooms, sends UpdateTeacher, and raises OnTeachersUpdated when the server answers
 * so the owning screen rebuilds its rows. Button and popup subscriptions are made in Start and
 * removed in OnDestroy.
 */
using System;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class LoginSchoolAttachedTeacher : MonoBehaviour
    {
        public event Action<LoginSchoolAttachedTeacher> OnTeachersUpdated;

        [SerializeField] private TMP_Text _teacherName;
        private TMP_Text TeacherName
        {
            get => _teacherName;
            set => _teacherName = value;
        }

        [SerializeField] private TMP_Text _teacherInitials;
        private TMP_Text TeacherInitials
        {
            get => _teacherInitials;
            set => _teacherInitials = value;
        }

        [SerializeField] private Button _teacherButton;
        [SerializeField] private Button _deAttachTeacher;

        [SerializeField] private LoginSchoolEditTeacherPopup _editTeacherPopup;
        [SerializeField] private LoginSchoolConfirmDeAttachTeacherPopup _confirmDeAttachTeacherPopup;
        [SerializeField] private GameObject _teachersListPopup;
        private Teacher _teacher;

        public Teacher Teacher
        {
            get => _teacher;
            set => _teacher = value;
        }

        private void Start()
        {
            _teacherButton.onClick.AddListener(ShowTeachersListPopup);
            _deAttachTeacher.onClick.AddListener(ValidateDeAttachTeacher);
            _editTeacherPopup.OnTeacherEdited += SetEditedTeacher;
            _confirmDeAttachTeacherPopup.OnConfirm += DeAttachTeacher;
        }

        private void ShowTeachersListPopup()
        {
            _teachersListPopup.SetActive(true);
        }

        public void SetTeacher(Teacher teacher)
        {
            _teacher = teacher;
            SetTeacherButton(teacher);
        }

        private void SetEditedTeacher(Teacher teacher)
        {
            // The popup can report edits for any teacher, so the row updates only when the id
            // matches.
            if (_teacher.id == teacher.id)
            {
                _teacher = teacher;
                SetTeacherButton(teacher);
            }
        }

        private void SetTeacherButton(Teacher teacher)
        {
            TeacherName.text = $"{teacher.surname}, {teacher.name}";
            // Example: name "ana" with surname "lopez" gives "AL". With an empty surname, only the
            // first letter of the name is used, in its own case. The name must have at least one
            // character.
            string initials = string.IsNullOrEmpty(teacher.surname)
                ? teacher.name[0].ToString()
                : (teacher.name[0].ToString() + teacher.surname[0].ToString()).ToUpper();
            TeacherInitials.text = initials;
        }

        private void ValidateDeAttachTeacher()
        {
            _confirmDeAttachTeacherPopup.ShowPopup(_teacher);
        }

        private void DeAttachTeacher(Teacher teacherToDetach)
        {
            // Confirmations meant for other teachers are ignored.
            if (_teacher.id != teacherToDetach.id)
                return;

            // With no classrooms list the detach stops here: nothing local changes and no request
            // is sent.
            if (_teacher.classrooms == null)
                return;

            List<int> classrooms = new List<int>();
            // Keeps every classroom id except the one being edited; for example, [3, 5, 3] while
            // editing 3 leaves [5].
            for (int i = 0; i < _teacher.classrooms.Length; i++)
            {
                if (_teacher.classrooms[i] != LoginController.Instance.SchoolInformation.EditingClassroom
                    .AttachedClassroom.id)
                {
                    classrooms.Add(_teacher.classrooms[i]);
                }
            }

            // The classroom's teachers array is trimmed before the request, so the rebuild
            // triggered by the callback no longer shows this teacher.
            UpdateClassroomTeacherList();
            _teacher.classrooms = classrooms.ToArray();

            GameRequestsController.TeacherRequests.UpdateTeacher(_teacher, UpdateTeacherCallback);
        }

        private void UpdateClassroomTeacherList()
        {
            // A saved classroom is looked up by id in the school's list, while a classroom with id
            // 0 uses the editing object itself.
            Classroom currentClassroom = LoginController.Instance.SchoolInformation.Classrooms.FirstOrDefault(classroom =>
                classroom.id == LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.id);
            if (IsNewClassroom())
            {
                currentClassroom = LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom;
            }

            Teacher[] teachersListForClassroom = currentClassroom == null ? null : currentClassroom.teachers
                .Where(teacher => teacher.id != _teacher.id).ToArray();
            currentClassroom!.teachers = teachersListForClassroom;
        }

        private static bool IsNewClassroom()
        {
            return LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.id == 0;
        }

        private void UpdateTeacherCallback(Teacher updatedTeacher)
        {
            // Raised after UpdateTeacher answers; the listener destroys and rebuilds the rows,
            // this one included.
            OnTeachersUpdated?.Invoke(this);
        }

        private void OnDestroy()
        {
            TeacherName.text = string.Empty;
            TeacherInitials.text = string.Empty;
            _deAttachTeacher.onClick.RemoveListener(ValidateDeAttachTeacher);
            _teacherButton.onClick.RemoveListener(ShowTeachersListPopup);
            _editTeacherPopup.OnTeacherEdited -= SetEditedTeacher;
            _confirmDeAttachTeacherPopup.OnConfirm -= DeAttachTeacher;
        }
    }
} //namespace Core.Game.Login.Screens
