/*
 * Shows a classroom tile with its name, course colour and icon, or a placeholder look when the
 * classroom is not set, and opens the add-user screen for it. The tile redraws both when a
 * classroom is assigned and when it is enabled. The button path re-fetches the classroom from
 * LoginController by id, turns its users into StudentInfo entries and hands them to the students
 * page before switching screens.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Definitions;
using UnityEngine;

namespace Core.Game.Login.Others
{
    public class ClassroomContainer : AbstractClassRoomContainer
    {
        [SerializeField] private StudentsPageController _studentsPageController;

        protected override void UpdateFrontEnd()
        {
            // A tile enabled before any classroom is assigned (CourseContainer activates it first)
            // returns here; the later assignment redraws it.
            if (_attachedClassroom == null) return;

            _course.text = _attachedClassroom.name;
            if (IsSet)
            {
                SetColor();
                // Only an in-range index picks a sprite; a null icon fails this test, so the image
                // keeps whatever sprite it already had.
                if (_attachedClassroom.icon >= 0 && _attachedClassroom.icon < _iconSprites.Length)
                {
                    _classroomImage.sprite = _iconSprites[_attachedClassroom.icon.GetValueOrDefault()];
                }

                _classroomImage.gameObject.SetActive(true);
                _nonSetGameObject.SetActive(false);
            }
            else
            {
                _classroomImage.gameObject.SetActive(false);
                _topPanel.color = Colors.COURSE_NON_SET_COLOR;
                _nonSetGameObject.SetActive(true);
            }
        }

        private void SetColor()
        {
            // The colour index is the intValue of the school course whose id equals the
            // classroom's course.
            int colorIndex = AccountData.SchoolInformation.Courses.FirstOrDefault(course => course.id == _attachedClassroom.course).intValue;
            _topPanel.color = Colors.GetCourseColor(colorIndex);
        }

        /// <summary>
        /// Redraws on each enable so a re-shown tile reflects the current classroom.
        /// </summary>
        private void OnEnable()
        {
            UpdateFrontEnd();
        }

        public void GoToAddUser()
        {
            // Re-reads the classroom from LoginController so the student list reflects the latest
            // data; nothing happens if the id is gone.
            var latestClassroom = LoginController.Instance.SchoolInformation.Classrooms.FirstOrDefault(classrooms => _attachedClassroom.id == classrooms.id);
            if (latestClassroom == null) return;
            _attachedClassroom = latestClassroom;
            var studentsInfo = CreateStudentsInfo();
            // Both branches open the same screen; an empty list takes the empty-class
            // initialisation instead.
            if (studentsInfo.Count > 0)
            {
                _studentsPageController.Init(studentsInfo, _attachedClassroom);
                LoginController.Instance.GoToScreen(LoginController.LoginScreens.school_add_user);
            }
            else
            {
                _studentsPageController.InitEmptyClass(_attachedClassroom);
                LoginController.Instance.GoToScreen(LoginController.LoginScreens.school_add_user);
            }
        }

        private List<StudentInfo> CreateStudentsInfo()
        {
            List<StudentInfo> studentInfos = new List<StudentInfo>();
            if (_attachedClassroom.users == null) return studentInfos;
            for (int i = 0; i < _attachedClassroom.users.Length; i++)
            {
                var studentInfo = _attachedClassroom.users[i];
                // Puts a blank SchoolCode in place of a null one so that reading schoolCode.code
                // below does not throw.
                studentInfo.schoolCode = GetSchoolCode(studentInfo.schoolCode);
                StudentInfo newStudentInfo = new StudentInfo(
                    studentInfo.name,
                    studentInfo.surname,
                    studentInfo.schoolCode.code,
                    studentInfo.educationalPlan.course.id,
                    studentInfo.language.acronym,
                    _attachedClassroom,
                    studentInfo.password,
                    _attachedClassroom.name,
                    studentInfo
                );
                studentInfos.Add(newStudentInfo);
            }
            return studentInfos;
        }

        private SchoolCode GetSchoolCode(SchoolCode currentSchoolCode)
        {
            return currentSchoolCode ?? new SchoolCode();
        }
    }
}
