/*
 * Lets the user pick teachers for the classroom held in SchoolInformation.EditingClassroom, or
 * create a new teacher, and writes the choice back into that classroom's teacher array. Each
 * enable wires the buttons, hides the shared back button and builds one row per school teacher.
 * Teachers already in the classroom are preselected and locked. Confirming either replaces the
 * classroom's teachers, for a classroom with no teacher array, or merges the selection into the
 * current ones. It then raises OnTeachersAdded and deactivates itself, and OnDisable undoes the
 * enable wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Game.Entities.UserManagement;
using Core.Game.Login.Others;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class LoginSchoolTeachersListScreen : MonoBehaviour
    {
        #region Serielized Fields

        [SerializeField] private SelectTeacherRow _teacherRow;
        [SerializeField] private Transform _listParent;

        [SerializeField] private Button _addTeachersButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _createNewTeacher;
        [SerializeField] private CreateNewTeacherScreen _createNewTeacherScreen;

        #endregion

        #region Private fields

        /// <summary>
        /// Rows currently shown, in the order of SchoolInformation.Teachers.
        /// </summary>
        private List<SelectTeacherRow> _teachers;

        #endregion

        #region Public Fields

        /// <summary>
        /// Raised after the classroom's teacher array has been written; it is not raised when
        /// nothing was selected for an existing classroom.
        /// </summary>
        public event Action OnTeachersAdded;

        #endregion

        #region Unity Lifecycle

        private void OnEnable()
        {
            _addTeachersButton.onClick.AddListener(AddTeachers);
            _cancelButton.onClick.AddListener(CloseScreen);
            _createNewTeacher.onClick.AddListener(CreateNewTeacher);

            // Starts disabled; SetAddTeachersButton turns it on once a row is selected.
            _addTeachersButton.interactable = false;
            LoginController.Instance.BackButton.gameObject.SetActive(false);
            CreateTeachersListIfNeeded();
            CreateTeachers();
            SetAddTeachersButton();
        }

        private void AddTeachers()
        {
            List<Teacher> selectedRows = new List<Teacher>();

            // A non-null teacher array marks a classroom that already has teachers, whose entries
            // must be kept and merged with the selection.
            if (IsExistentClassroom())
            {
                CreateNonCoincidentTeachersList(selectedRows);
            }
            else
            {
                CreateSelectedTeachersList(selectedRows);
            }
        }

        /// <summary>
        /// Replaces the classroom's teachers with the selected ones, adding the classroom id to
        /// each teacher's classroom list if it is missing.
        /// </summary>
        private void CreateSelectedTeachersList(List<Teacher> selectedRows)
        {
            int editingClassroom = LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.id;
            
            foreach (SelectTeacherRow teacherRow in _teachers)
            {
                if (teacherRow.IsSelected)
                {
                    // The classroom list is rebuilt as a new array so that the id is added once
                    // even if the teacher is confirmed again.
                    List<int> intTeacherClassrooms = teacherRow.CurrentTeacher.classrooms.ToList();
                    if(!intTeacherClassrooms.Contains(editingClassroom)){                        
                        intTeacherClassrooms.Add(editingClassroom);
                    }
                    teacherRow.CurrentTeacher.classrooms = intTeacherClassrooms.ToArray();
                    selectedRows.Add(teacherRow.CurrentTeacher);
                }
            }

            LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers =
                selectedRows.ToArray();
            OnTeachersAdded?.Invoke();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Merges the selection into the classroom's current teachers. Each current entry's
        /// classroom list is taken from the matching school teacher plus this classroom's id; an
        /// entry with no match keeps its own list. The selected teachers not already present by id
        /// are then appended.
        /// </summary>
        private void CreateNonCoincidentTeachersList(List<Teacher> selectedRows)
        {
            Teacher[] currentClassroomTeachers =
                LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers;
            int editingClassroom = LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.id;
            List<Teacher> newTeachersList = new List<Teacher>();

            foreach (var teacherRow in _teachers)
            {
                if (teacherRow.IsSelected)
                {
                    List<int> intTeacherClassrooms = teacherRow.CurrentTeacher.classrooms.ToList();
                    if(!intTeacherClassrooms.Contains(editingClassroom)){
                        intTeacherClassrooms.Add(editingClassroom);
                    }                    
                    teacherRow.CurrentTeacher.classrooms = intTeacherClassrooms.ToArray();
                    selectedRows.Add(teacherRow.CurrentTeacher);
                }
            }
            
            // With nothing selected, the screen closes and the classroom's teachers and event stay
            // untouched.
            if(selectedRows.Count <= 0){
                gameObject.SetActive(false);
                return;
            }

            foreach (Teacher teacher in currentClassroomTeachers)
            {
                Teacher newteacher = LoginController.Instance.SchoolInformation.Teachers.FirstOrDefault(myTeacher=> myTeacher.id == teacher.id);
                List<int> intTeacherClassrooms = newteacher?.classrooms.ToList();
                if(intTeacherClassrooms != null){
                    if(!intTeacherClassrooms.Contains(editingClassroom)){
                        intTeacherClassrooms.Add(editingClassroom);
                    }
                    teacher.classrooms = intTeacherClassrooms.ToArray();
                }
                newTeachersList.Add(teacher);
            }

            // Current teachers [A, B] and selection [B, C] give [A, B, C]; B is kept once because
            // matching is by id.
            CreateUnifiedList(selectedRows, newTeachersList);
            LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers =
                newTeachersList.ToArray();
            OnTeachersAdded?.Invoke();
            gameObject.SetActive(false);
        }

        private static bool IsExistentClassroom()
        {
            return LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers != null;
        }

        /// <summary>
        /// Appends to newTeachersList, in place, each selected teacher whose id is not in it yet;
        /// the cost grows with the product of the two list sizes.
        /// </summary>
        private void CreateUnifiedList(List<Teacher> selectedRows, List<Teacher> newTeachersList)
        {
            for (int i = 0; i < selectedRows.Count; i++)
            {
                bool teacherExist = false;

                for (int j = 0; j < newTeachersList.Count; j++)
                {
                    if (selectedRows[i].id == newTeachersList[j].id)
                    {
                        teacherExist = true;
                        break;
                    }
                }

                if (!teacherExist)
                {
                    newTeachersList.Add(selectedRows[i]);
                }
            }
        }

        private void CloseScreen()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Both handlers unsubscribe both events, so each opening of the create screen gets exactly
        /// one outcome.
        /// </summary>
        private void CreateNewTeacher()
        {
            _createNewTeacherScreen.gameObject.SetActive(true);
            _createNewTeacherScreen.OnTeacherCreated += CreatedTeacherOnServer;
            _createNewTeacherScreen.OnCancelAddingteacher += CancelAddTeacher;
        }

        /// <summary>
        /// The school's teacher array is replaced by a copy with the new teacher at the end, and
        /// the rows are then rebuilt so that it shows up.
        /// </summary>
        private void CreatedTeacherOnServer(Teacher createdTeacher)
        {
            _createNewTeacherScreen.OnTeacherCreated -= CreatedTeacherOnServer;
            _createNewTeacherScreen.OnCancelAddingteacher -= CancelAddTeacher;
            List<Teacher> newTeachersList = CreateNewTeachersList(createdTeacher);

            LoginController.Instance.SchoolInformation.Teachers = newTeachersList.ToArray();

            RefreshList();
        }

        private void CancelAddTeacher()
        {
            _createNewTeacherScreen.OnTeacherCreated -= CreatedTeacherOnServer;
            _createNewTeacherScreen.OnCancelAddingteacher -= CancelAddTeacher;
        }

        private List<Teacher> CreateNewTeachersList(Teacher createdTeacher)
        {
            List<Teacher> newTeachersList = new List<Teacher>();

            for (int i = 0; i < LoginController.Instance.SchoolInformation.Teachers.Length; i++)
            {
                newTeachersList.Add(LoginController.Instance.SchoolInformation.Teachers[i]);
            }

            newTeachersList.Add(createdTeacher);
            return newTeachersList;
        }

        private void CreateTeachersListIfNeeded()
        {
            if (_teachers == null)
            {
                _teachers = new List<SelectTeacherRow>();
            }
        }

        /// <summary>
        /// Public, and also attached to each row's delete event, so a deletion rebuilds the list.
        /// The button check runs after ClearList has emptied the rows, so the button is disabled
        /// until a row is selected.
        /// </summary>
        public void CreateTeachers()
        {
            ClearList();
            Teacher[] _currentTeachers = LoginController.Instance.SchoolInformation.Teachers;
            SetAddTeachersButton();

            for (int i = 0; i < _currentTeachers.Length; i++)
            {
                var currenTeacher = _currentTeachers[i];
                SetTeachersList(currenTeacher);
            }

            // Forces a layout pass so the new rows are sized at once.
            Canvas.ForceUpdateCanvases();
        }
        
        /// <summary>
        /// Enabled only while at least one row is selected; each row's select and deselect events
        /// call this again.
        /// </summary>
        private void SetAddTeachersButton()
        {
            if (_teachers.Count > 0 && IsAtleastOneTeacherSelected())
            {
                _addTeachersButton.interactable = true;
            }
            else
            {
                _addTeachersButton.interactable = false;
            }
        }
        
        private bool IsAtleastOneTeacherSelected()
        {
            for (int i = 0; i < _teachers.Count; i++)
            {
                if (_teachers[i].IsSelected)
                {
                    return true;
                }
            }
            return false;
        }

        private void SetTeachersList(Teacher currenTeacher)
        {
            var teacher = Instantiate(_teacherRow, _listParent);
            teacher.gameObject.SetActive(true);
            teacher.SetTeacher(currenTeacher);
            _teachers.Add(teacher);
            SetTeacherAsSelected(teacher, currenTeacher);

            // These subscriptions are made per row; ClearList removes the select and delete ones
            // before destroying the row.
            teacher.OnTeacherDeleted += CreateTeachers;
            teacher.OnTeacherEdited += RefreshList;
            teacher.OnTeacherSelected += SetAddTeachersButton;
            teacher.OnTeacherDeselected += SetAddTeachersButton;
        }

        /// <summary>
        /// A teacher already in the classroom is marked selected and made unselectable, so the
        /// selection can only grow. A classroom with no teacher array preselects nothing.
        /// </summary>
        private void SetTeacherAsSelected(SelectTeacherRow teacherRow, Teacher currentTeacher)
        {
            Teacher[] currentTeachers =
                LoginController.Instance.SchoolInformation.EditingClassroom.AttachedClassroom.teachers;

            if (currentTeachers == null)
            {
                return;
            }

            for (int i = 0; i < currentTeachers.Length; i++)
            {
                if (currentTeachers[i].id == currentTeacher.id)
                {
                    teacherRow.IsSelected = true;
                    teacherRow.SetUnselectable();
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows from SchoolInformation.Teachers; it is used after a teacher is created
        /// or edited.
        /// </summary>
        private void RefreshList()
        {
            ClearList();
            CreateTeachersListIfNeeded();
            CreateTeachers();
        }

        private void ClearList()
        {
            foreach (SelectTeacherRow row in _teachers)
            {
                row.OnTeacherSelected -= SetAddTeachersButton;
                row.OnTeacherDeleted -= CreateTeachers;
                Destroy(row.gameObject);
            }

            // The list is cleared but kept, so it can be reused on the next build.
            _teachers.Clear();
        }

        private void OnDisable()
        {
            ClearList();
            _addTeachersButton.onClick.RemoveListener(AddTeachers);
            _cancelButton.onClick.RemoveListener(CloseScreen);
            _createNewTeacher.onClick.RemoveListener(CreateNewTeacher);

            // Restores the back button hidden in OnEnable.
            LoginController.Instance.BackButton.gameObject.SetActive(true);
        }

        #endregion
    }
}
