/*
 * Shows a confirmation dialog before a teacher is removed. SetPopup fills in the teacher's display
 * name and initials. Confirm raises OnDeleteTeacherConfirmed and then hides the popup; Cancel only
 * hides it. Hiding removes the button listeners, drops every event subscriber and blanks both
 * texts, so each showing needs a fresh subscription.
 */
using System;
using Core.Game.Entities.UserManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class ConfirmDeleteTeacherPopup : MonoBehaviour
    {
        [SerializeField] private Button _confirmDeleteButton;
        [SerializeField] private Button _cancelDeleteButton;
        [SerializeField] private TMP_Text _teacherInitialsText;
        [SerializeField] private TMP_Text _teacherName;
        
        public event Action OnDeleteTeacherConfirmed;

        private void OnEnable()
        {
            _confirmDeleteButton.onClick.AddListener(ConfirmDelete);
            _cancelDeleteButton.onClick.AddListener(CancelDelete);
        }

        public void SetPopup(Teacher currentTeacher)
        {
            SetName(currentTeacher);
            SetInitials(currentTeacher);
        }

        private void SetInitials(Teacher currentTeacher)
        {
            string initialNameAndSurname = string.Empty;
            try
            {
                // Takes the first letter of the name and of the surname. If either is null or
                // empty, indexing throws, and the catch builds initials from whichever parts
                // exist. For example, name "Ana" with an empty surname gives "A".
                initialNameAndSurname = currentTeacher.name[0] + "" + currentTeacher.surname[0];
            }
            catch (Exception)
            {
                if (string.IsNullOrEmpty(currentTeacher.name) == false)
                {
                    name = currentTeacher.name[0].ToString();
                    initialNameAndSurname = name;
                }
                if (string.IsNullOrEmpty(currentTeacher.surname) == false)
                {
                    string initialSurname = currentTeacher.surname[0].ToString();
                    initialNameAndSurname += initialSurname;
                }
            }
            

            _teacherInitialsText.SetText(initialNameAndSurname);
        }
        private void SetName(Teacher currentTeacher)
        {
            // Shows "Surname, Name" when a surname exists and the name alone otherwise. For
            // example, "Ruiz, Ana" or "Ana".
            string fullName = string.IsNullOrEmpty(currentTeacher.surname) ? currentTeacher.name : currentTeacher.surname + ", " + currentTeacher.name;
            _teacherName.SetText(fullName);
        }

        private void ConfirmDelete()
        {
            // Invoked before hiding, because OnDisable clears the event and the subscribers would
            // otherwise never run.
            OnDeleteTeacherConfirmed?.Invoke();
            gameObject.SetActive(false);
        }
        private void CancelDelete()
        {
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            _confirmDeleteButton.onClick.RemoveListener(ConfirmDelete);
            _cancelDeleteButton.onClick.RemoveListener(CancelDelete);
            // Drops all subscribers, so a handler from an earlier showing cannot fire for a later
            // teacher.
            OnDeleteTeacherConfirmed = null;
            _teacherInitialsText.SetText(string.Empty);
            _teacherName.SetText(string.Empty);
        }
    }
}
