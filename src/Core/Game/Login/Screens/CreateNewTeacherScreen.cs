/*
 * Handles the form for creating a new teacher. Enabling clears the fields, hides the shared back
 * button, hooks the buttons and inputs, and locks Accept. Every edit re-checks the form, and
 * Accept only becomes usable once name, surname and an email containing "@" and "." are all
 * filled. Accept sends a create request; its callback raises OnTeacherCreated with the server's
 * teacher and closes the form. Cancel clears the fields, raises OnCancelAddingteacher and closes
 * the form. Disabling undoes every hook and shows the back button again.
 */
using System;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using static Core.Game.GameRequests.GameRequestsController;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class CreateNewTeacherScreen : MonoBehaviour
    {
        [SerializeField] private TMP_InputField _nameInput;
        [SerializeField] private TMP_Text _nameText;
        [SerializeField] private TMP_InputField _surnameInput;
        [SerializeField] private TMP_Text _surnameText;
        [SerializeField] private TMP_InputField _emailInput;
        [SerializeField] private TMP_Text _emailText;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _acceptButton;

        public event Action<Teacher> OnTeacherCreated;
        public event Action OnCancelAddingteacher;

        private void OnEnable()
        {
            // Fields are cleared before the value-change listeners are added, so the clearing does
            // not run the check. Accept is then locked explicitly.
            ClearFields();
            _cancelButton.onClick.AddListener(Cancel);
            _acceptButton.onClick.AddListener(TeacherCreated);
            LoginController.Instance.BackButton.gameObject.SetActive(false);
            _nameInput.onValueChanged.AddListener(CheckToActivateButton);
            _surnameInput.onValueChanged.AddListener(CheckToActivateButton);
            _emailInput.onValueChanged.AddListener(CheckToActivateButton);
            _acceptButton.interactable = false;
        }

        private void Cancel()
        {
            ClearFields();
            OnCancelAddingteacher?.Invoke();
            gameObject.SetActive(false);
        }

        private void CheckToActivateButton(string changedText)
        {
            if (FormIsCompleted())
            {
                _acceptButton.interactable = true;
            }
            else
            {
                _acceptButton.interactable = false;
            }
        }
        private bool FormIsCompleted()
        {
            return !string.IsNullOrEmpty(_nameInput.text)
                   && !string.IsNullOrEmpty(_surnameInput.text)
                   && !string.IsNullOrEmpty(_emailInput.text)
                   && _emailInput.text.Contains("@")
                   && _emailInput.text.Contains(".");
        }

        private void ClearFields()
        {
            _nameInput.text = string.Empty;
            _surnameInput.text = string.Empty;
            _emailInput.text = string.Empty;
        }

        private void TeacherCreated()
        {
            // Locked while the request is pending so repeated clicks cannot send duplicate
            // creations; the callback unlocks it again.
            _acceptButton.interactable = false;
            var teacherData = new TeacherRequests.CreateTeacherRequestData() 
                {name = _nameInput.text, surname = _surnameInput.text, email = _emailInput.text, account = 0, active = true};
            GameRequestsController.TeacherRequests.CreateTeacher(teacherData, CreateTeacherCallback);
        }

        private void CreateTeacherCallback(Teacher createdTeacher)
        {
            _acceptButton.interactable = true;
            // Subscribers receive the teacher returned by the request, not the typed values.
            OnTeacherCreated?.Invoke(createdTeacher);
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            _cancelButton.onClick.RemoveListener(Cancel);
            _acceptButton.onClick.RemoveListener(TeacherCreated);
            _nameInput.onValueChanged.RemoveListener(CheckToActivateButton);
            _surnameInput.onValueChanged.RemoveListener(CheckToActivateButton);
            _emailInput.onValueChanged.RemoveListener(CheckToActivateButton);
            LoginController.Instance.BackButton.gameObject.SetActive(true);
        }
    }
}
