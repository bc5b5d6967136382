/*
 * Lists a school's courses as rows of classroom buttons and lets the user open an existing
 * classroom or start a new one within the course's license limit. When enabled, it rebuilds the
 * rows from the school data and enables the submit button only if every classroom button is set.
 * When disabled, it destroys the rows and drops its maps, so each enable starts fresh. The
 * classroom screens are reached through GoToScreen after the chosen classroom is stored in
 * SchoolInformation.EditingClassroom. When the transition panel finishes animating, the classroom
 * remembered in LoginSchoolStudentsRegister.SelectedClassroom is reopened by clicking its button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contents.UI.Others;
using UnityEngine.UI;
using UnityEngine.Events;
using static Definitions.General;
using Core.Game.Entities.UserManagement;
using Contents.UI.UtilsUI;
using Core.Game.Data;
using Core.Game.Login.Others;
using static Core.Others.RequestPaths;
using Core.TranslationModule.Components;
using MyBox;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    public class LoginSchoolStudentsScreen : LoginScreenController
    {
        #region Constants

        /// <summary>
        /// Translator key for the message shown when a course has no free licenses left.
        /// </summary>
        private const string NO_FREE_LICENSES_MESSAGE_ID = "S5240";

        #endregion

        #region Serialized Fields

        [SerializeField] private TextMeshProUGUI _schoolNameField;

        [SerializeField]
        private StudentCourseContainer _courseContainerTemplate;

        [SerializeField]
        private Transform _courseContainer;

        [SerializeField]
        private JalleViaButton _submitButton;

        [SerializeField] private GameObject _errorPopup;
        [SerializeField] private Button _continueButton;


        [SerializeField] private GameObject _confirmationPopup;

        [SerializeField]
        private TransitionPanelController _transitionPanelController;

        #endregion

        #region Private Fields

        /// <summary>
        /// Maps a course id to the row that holds its classroom buttons; it is filled only for
        /// courses that have at least one classroom.
        /// </summary>
        private Dictionary<string, StudentCourseContainer> _courses = new Dictionary<string, StudentCourseContainer>();
        /// <summary>
        /// Every row created on enable; OnDisable destroys each one through this list.
        /// </summary>
        private List<StudentCourseContainer> _classroomRows = new List<StudentCourseContainer>();

        #endregion

        #region Unity Lifecycle

        protected override void Awake()
        {
            base.Awake();
            // Unsubscribed in OnDestroy, so the handler lives as long as the object.
            _transitionPanelController.OnAnimationEndEvent += GotoClassroom;
        }

        #endregion

        #region Public Methods

        public void ShowClasesMessage()
        {
            if (LoginInstance != null)
            {
                LoginInstance.ShowTranslatorMessage("S2209", messageType: Utils.MessagePanelScreen.MessageType.warning);
            }
        }

        public void OnClassroomClick(ClassroomContainer classroomContainer)
        {
            if (LoginInstance != null)
            {
                // The register screen reads the classroom to edit from this shared field, so it
                // must be set before navigating.
                LoginInstance.SchoolInformation.EditingClassroom = classroomContainer;
                GoToScreen(LoginController.LoginScreens.school_classesRegister);
            }
        }

        public void OnAddNewClassroomClick(EmptyClassroomContainer classroom)
        {
            if (LoginInstance != null)
            {
                // A new classroom is offered only while the course still has licenses not taken by
                // existing classrooms.
                if (HasEnoughLicenses(classroom))
                {
                    LoginInstance.SchoolInformation.EditingClassroom = classroom;

                    string currentCourse = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.course;
                    // The new classroom's capacity starts at every remaining license: with 30
                    // licenses and classrooms holding 10 and 12, it gets 8.
                    LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.max_users =
                        FreeLicenses(currentCourse);

                    GoToScreen(LoginController.LoginScreens.school_registerNewClass);
                }
                else
                {
                    ShowNoLicensesErrorMessage();
                }
            }
        }

        #endregion

        #region Private Methods

        private void ShowNoLicensesErrorMessage()
        {
            LoginInstance.MessagePanel.ShowTranslatorMessage(NO_FREE_LICENSES_MESSAGE_ID, null,
                Utils.MessagePanelScreen.MessageType.error, null);
        }
        
        /// <summary>
        /// Returns false for a course missing from LicensesByCourse; the check must come first,
        /// because FreeLicenses indexes the dictionary directly.
        /// </summary>
        private bool HasEnoughLicenses(EmptyClassroomContainer classroom)
        {
            string course = classroom.AttachedClassroom.course;

            if (LoginInstance.SchoolInformation.LicensesByCourse.ContainsKey(course))
            {
                return FreeLicenses(course) > 0 ? true : false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Subtracts the seats already given to the course's classrooms from the course's license
        /// count.
        /// </summary>
        private int FreeLicenses(string course)
        {
            int shoolLicenses = LoginInstance.SchoolInformation.LicensesByCourse[course];
            int usedLicenses = FindFreeLicenses(course);
            return shoolLicenses - usedLicenses;
        }

        /// <summary>
        /// Sums max_users over the school's classrooms of this course, counting a missing value as
        /// 0; the result is the number of licenses in use.
        /// </summary>
        private int FindFreeLicenses(string course)
        {
            int acum = 0;

            foreach (var classroom in LoginInstance.SchoolInformation.Classrooms)
            {
                if (classroom.course == course)
                {
                    acum += classroom.max_users.GetValueOrDefault();
                }
            }

            return acum;
        }
        
        private void OnEnable()
        {
            bool noParse;

            // The header text key depends on whether account data is set.
            _schoolNameField.SetText(TextTranslator.GetCurrentLanguageValue(AccountData.IsSet ? "S5599" : "S5682",
                0, out noParse));

            // Rows must exist before the loop below, because it reads the classroom buttons that
            // UpdateView creates.
            UpdateView();

            _continueButton.onClick.AddListener(ContinueToExit);

            if (LoginInstance != null)
            {
                bool hasClasses = true;

                foreach (var row in _courses.Values)
                {
                    // The step part stores each button's IsSet, so the loop stops right after the
                    // first unset button. With buttons [set, unset], hasClasses ends false at i =
                    // 2 and the outer loop breaks.
                    for (int i = 0; i < row.ClassroomsContainer.Count && hasClasses; hasClasses = row.ClassroomsContainer[i].IsSet, i++)
                    {
                    }
                    if (!hasClasses)
                    {
                        break;
                    }
                }

                _submitButton.Interactable = hasClasses;
            }
            else
            {
                // With no login controller the submit button is hidden rather than disabled.
                _submitButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs when the transition panel's animation ends. It clicks the button of the remembered
        /// classroom so that the normal click path opens it.
        /// </summary>
        private void GotoClassroom()
        {
            // _courses is null while the screen is disabled, and the event can still fire then.
            if (LoginSchoolStudentsRegister.SelectedClassroom != null && _courses != null)
            {
                foreach (var course in _courses.Values)
                {
                    for (int i = 0; i < course.ClassroomsContainer.Count; i++)
                    {
                        if (course.ClassroomsContainer[i].AttachedClassroom.id ==
                            LoginSchoolStudentsRegister.SelectedClassroom.id)
                        {
                            course.ClassroomsContainer[i].GetComponent<Button>().onClick.Invoke();
                            // Clearing the selection makes the reopen happen once per selection.
                            LoginSchoolStudentsRegister.SelectedClassroom = null;
                            return;
                        }
                    }
                }
            }
        }

        private void ContinueToExit()
        {
            _confirmationPopup.SetActive(true);
        }

        private void OnDisable()
        {
            _continueButton.onClick.RemoveListener(ContinueToExit);

            foreach (var row in _classroomRows)
            {
                Destroy(row.gameObject);
            }

            // Nulling both collections makes the IfNeeded helpers build new ones on the next
            // enable.
            _classroomRows = null;
            _courses = null;
        }

        private void UpdateView()
        {
            // The two collections are created first because InstantiateClassrooms and
            // CreateClassButtons write into them.
            CreateCoursesDictionaryIfNeeded();
            CreateRowsListIfNeeded();
            InstantiateClassrooms();
        }

        private void InstantiateClassrooms()
        {
            if (LoginInstance != null)
            {
                // Reads the course list from AccountData.SchoolInformation, while the license and
                // classroom lookups in this class use LoginInstance.SchoolInformation.
                LoginSchoolInformation schoolInformation = AccountData.SchoolInformation;
                StudentCourseContainer createdCourse = null;
                
                // Courses are laid out in ascending intValue order; each row is appended as the
                // last child.
                foreach (Course course in schoolInformation.Courses.OrderBy(course=>course.intValue).ToArray())
                {
                    // Courses without a license entry get no row.
                    if (schoolInformation.LicensesByCourse.ContainsKey(course.id))
                    {
                        int availableLicenses = GetAvailableLicenses(course.id);
                        createdCourse = CreateCourseRow();
                        CreateClassButtons(course.id, schoolInformation.Classrooms, createdCourse);

                        string courseName = GetCourseTranslation(schoolInformation, course.id);
                        // The key is known to exist here, so TryGetValue always finds the total.
                        schoolInformation.LicensesByCourse.TryGetValue(course.id, out int totalLicenses);
                        createdCourse.SetCourseHeader(courseName, availableLicenses, totalLicenses);
                        _classroomRows.Add(createdCourse);
                    }
                }
            }
        }

        /// <summary>
        /// Same sum as FindFreeLicenses: the max_users of the course's classrooms, with a null
        /// value counted as 0. It is passed to the header as the available count.
        /// </summary>
        private int GetAvailableLicenses(string course)
        {
            int acum = 0;

            foreach (var classroom in LoginInstance.SchoolInformation.Classrooms)
            {
                if (classroom.course == course)
                {
                    acum += classroom.max_users.GetValueOrDefault();
                }
            }

            return acum;
        }

        /// <summary>
        /// Linear search by id; returns an empty string when no course matches.
        /// </summary>
        private string GetCourseTranslation(LoginSchoolInformation schoolInformation, string courseId)
        {
            for (int i = 0; i < schoolInformation.Courses.Length; i++)
            {
                if (schoolInformation.Courses[i].id == courseId)
                {
                    return schoolInformation.Courses[i].translation;
                }
            }

            return string.Empty;
        }

        private StudentCourseContainer CreateCourseRow()
        {
            // The template is cloned under the rows parent and activated, which suggests the
            // template itself is kept inactive.
            var createdCourse = Instantiate(_courseContainerTemplate, _courseContainer);
            createdCourse.gameObject.SetActive(true);
            createdCourse.transform.SetAsLastSibling();
            _classroomRows.Add(createdCourse);
            return createdCourse;
        }

        /// <summary>
        /// Adds to the given row every classroom whose course equals courseLicenseKey and registers
        /// that row in _courses under the course id.
        /// </summary>
        private void CreateClassButtons(string courseLicenseKey, Classroom[] classrooms,
            StudentCourseContainer createdCourse)
        {
            var courseThat = courseLicenseKey;
            var sortedClassrooms = classrooms.OrderBy(classroom => classroom.id).ToArray();
            Array.Reverse(sortedClassrooms);

            // Sorting by id, reversing and then walking backward adds classrooms in ascending id
            // order: ids 3, 1, 2 become 1, 2, 3, then 3, 2, 1, and are visited as 1, 2, 3.
            for (int i = sortedClassrooms.Length - 1; i >= 0; i--)
            {
                var course = sortedClassrooms[i].course;
                if (courseThat == course)
                {
                    // Only the first matching classroom registers the row; the rest reuse it.
                    if (!_courses.ContainsKey(course))
                    {
                        _courses.Add(course, createdCourse);
                    }

                    _courses[course].AddClassroom(sortedClassrooms[i]);
                }
            }
        }

        private void CreateCoursesDictionaryIfNeeded()
        {
            if (_courses == null)
            {
                _courses = new Dictionary<string, StudentCourseContainer>();
            }
        }

        private void CreateRowsListIfNeeded()
        {
            if (_classroomRows == null)
            {
                _classroomRows = new List<StudentCourseContainer>();
            }
        }

        private void OnDestroy()
        {
            _transitionPanelController.OnAnimationEndEvent -= GotoClassroom;
        }

        #endregion
    }
}
