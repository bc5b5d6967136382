/*
 * One row in a teacher list: it shows the teacher's initials and name, toggles selection on click,
 * and opens edit or delete popups for its teacher. Selection changes recolour the row and raise
 * OnTeacherSelected or OnTeacherDeselected. Edits update the row, and deletes update the shared
 * teacher array in LoginController; both raise their own events for the owning list. Button
 * listeners are added in OnEnable and removed, together with the popup subscriptions, in
 * OnDisable; the handlers read CurrentTeacher, so SetTeacher should run before the buttons are
 * used.
 */
using System;
using System.Linq;
using Core.Game.Entities.UserManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class SelectTeacherRow : MonoBehaviour
    {
        [SerializeField] private TMP_Text _initialsText;
        [SerializeField] private TMP_Text _teacherNameText;
        [SerializeField] private Button _editButton;
        [SerializeField] private Button _deleteButton;
        [SerializeField] private Button _selectedButton;
        [SerializeField] private ConfirmDeleteTeacherPopup _confirmDeleteTeacherPopup;
        [SerializeField] private LoginSchoolEditTeacherPopup _loginSchoolEditTeacherPopup;
        [SerializeField] private Image _initialsCercle;
        public Teacher CurrentTeacher;
        private bool _isSelected;
        private Color _textSelectedColor = Color.black;
        private Color _textUnselectedColor = Color.gray;
        /// <summary>
        /// Colours of the initials circle for the selected and unselected states.
        /// </summary>
        private Color32 _initialsSelectedColor = new Color32(24, 198, 172,255);
        private Color32 _initialsUnSelectedColor = new Color32(197, 214, 213,255);
        public event Action OnTeacherDeleted;
        public event Action OnTeacherEdited;
        public event Action OnTeacherSelected;
        public event Action OnTeacherDeselected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The events fire on every assignment, even when the value does not change.
                _isSelected = value;
                if (_isSelected)
                {
                    SetSelectedVisuals();
                    OnTeacherSelected?.Invoke();
                }
                else
                {
                    SetUnselectedVisuals();
                    OnTeacherDeselected?.Invoke();
                }
            }
        }

        private void SetSelectedVisuals()
        {
            _teacherNameText.color = _textSelectedColor;
            _initialsCercle.color = _initialsSelectedColor;
        }

        private void SetUnselectedVisuals()
        {
            _teacherNameText.color = _textUnselectedColor;
            _initialsCercle.color = _initialsUnSelectedColor;
        }

        private void OnEnable()
        {
            _editButton.onClick.AddListener(ShowEditTeacherPopup);
            _deleteButton.onClick.AddListener(ValidateDeleteTeacher);
            _selectedButton.onClick.AddListener(SelectedToggle);
            // Each enable resets the name text to the unselected colour; the initials circle
            // colour is not reset here.
            _teacherNameText.color = _textUnselectedColor;
        }

        private void SelectedToggle()
        {
            IsSelected = !IsSelected;
        }

        private void TeacherEdited(Teacher teacher)
        {
            SetTeacher(teacher);
            // Redraws the row with the teacher returned by the popup before notifying the list.
            OnTeacherEdited?.Invoke();
        }

        private void ShowEditTeacherPopup()
        {
            // Subscribed when the popup opens; OnDisable removes it.
            _loginSchoolEditTeacherPopup.OnTeacherEdited += TeacherEdited;
            _loginSchoolEditTeacherPopup.SetTeacher(CurrentTeacher);
            _loginSchoolEditTeacherPopup.gameObject.SetActive(true);
        }

        public void SetTeacher(Teacher teacher)
        {
            CurrentTeacher = teacher;
            SetTeacherRowValues();
        }

        private void SetTeacherRowValues()
        {
            SetInitials();
            SetName();
        }

        private void SetInitials()
        {
            string initials = String.Empty;

            try
            {
                // The fast path takes the first letter of each part; a null or empty name or
                // surname throws and falls through to the catch.
                initials = CurrentTeacher.name[0].ToString() + CurrentTeacher.surname[0];
            }
            catch (Exception)
            {
                // Builds initials from whichever parts are non-empty. Example: name Ana with an
                // empty surname gives A, a null name with surname Ruiz gives R, and both empty
                // gives an empty string.
                if (!string.IsNullOrEmpty(CurrentTeacher.name))
                {
                    var nameInitial = CurrentTeacher.name[0].ToString();
                    initials = nameInitial;
                }
                if (!string.IsNullOrEmpty(CurrentTeacher.surname))
                {
                    var surnameInitial = CurrentTeacher.surname[0].ToString();
                    initials += surnameInitial;
                }
            }
           
            _initialsText.SetText(initials);
        }

        private void SetName()
        {
            // Example: surname Ruiz and name Ana show "Ruiz, Ana"; with no surname only "Ana" is
            // shown.
            var name = string.IsNullOrEmpty(CurrentTeacher.surname)? CurrentTeacher.name : CurrentTeacher.surname + ", " + CurrentTeacher.name;
            _teacherNameText.SetText(name);
        }

        private void ValidateDeleteTeacher()
        {
            // Only teachers with no classrooms may be deleted; for any other teacher an error
            // message is shown instead.
            if (CurrentTeacher.classrooms.Length == 0)
            {
                ShowConfirmDeleteTeacherPopup();
            }
            else
            {
                ShowUnableToDeleteTeacherPoup();
            }
        }

        private void ShowConfirmDeleteTeacherPopup()
        {
            _confirmDeleteTeacherPopup.SetPopup(CurrentTeacher);
            _confirmDeleteTeacherPopup.gameObject.SetActive(true);
            // Removing the handler before adding it keeps a single subscription when the popup is
            // opened repeatedly.
            _confirmDeleteTeacherPopup.OnDeleteTeacherConfirmed -= DeleteTeacher;
            _confirmDeleteTeacherPopup.OnDeleteTeacherConfirmed += DeleteTeacher;
        }

        private void DeleteTeacher()
        {
            // Removes the teacher from a local copy first, then sends the delete request with
            // ForceDelete false and raises OnTeacherDeleted without waiting for a response.
            var teachers = LoginController.Instance.SchoolInformation.Teachers.ToList();
            for (int i = 0; i < teachers.Count; i++)
            {
                if (CurrentTeacher.id == teachers[i].id)
                {
                    teachers.RemoveAt(i);
                }
            }
            // Replaces the shared array with the filtered copy.
            LoginController.Instance.SchoolInformation.Teachers = teachers.ToArray();
            GameRequests.GameRequestsController.TeacherRequests.DeleteTeacher(new GameRequests.GameRequestsController.TeacherRequests.DeleteTeacherRequestData(){Teacher = CurrentTeacher, ForceDelete = false });
            OnTeacherDeleted?.Invoke();
        }

        private void ShowUnableToDeleteTeacherPoup()
        {
            LoginController.Instance.MessagePanel.ShowTranslatorMessage("S5627",
                null, Utils.MessagePanelScreen.MessageType.error);
        }

        private void OnDisable()
        {
            _editButton.onClick.RemoveListener(ShowEditTeacherPopup);
            _deleteButton.onClick.RemoveListener(ValidateDeleteTeacher);
            _selectedButton.onClick.RemoveListener(SelectedToggle);
            _confirmDeleteTeacherPopup.OnDeleteTeacherConfirmed -= DeleteTeacher;
            _loginSchoolEditTeacherPopup.OnTeacherEdited -= TeacherEdited;
        }

        public void SetUnselectable()
        {
            // Only selection is disabled; the edit and delete buttons stay usable.
            _selectedButton.interactable = false;
        }
    }
}
