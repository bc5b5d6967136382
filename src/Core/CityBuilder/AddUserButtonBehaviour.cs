/*
 * Base add-user button behaviour: Init stores the button, the disconnect panel and two
 * collaborators, then subscribes AddUserButtonClicked to the button's click, and OnDestroy removes
 * that subscription. The default click hides the disconnect panel, sets
 * AccountSettingsMenuController.GoAddUser and opens the student password panel. Subclasses
 * override the click and reuse the protected helpers, which pair showing a panel with locking
 * picking and the camera, and hiding one with unlocking them.
 */
using Contents.AppletSelector;
using Contents.UI.Others;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.CityBuilder
{
    public class AddUserButtonBehaviour : MonoBehaviour
    {
        private Button _addUserButton;
        private GameObject _disconnectPanelContent;

        protected StudentPasswordMediator _studentPasswordMediator;
        protected TransitionPanelController _transitionPanelController;

        public void Init(Button addUserButton, GameObject disconnectPanelContent, StudentPasswordMediator studentPasswordMediator, TransitionPanelController transitionPanelController)
        {
            _addUserButton = addUserButton;
            _disconnectPanelContent = disconnectPanelContent;
            _studentPasswordMediator = studentPasswordMediator;
            _transitionPanelController = transitionPanelController;
            // Init must run before the object is destroyed, because RemoveButtonListeners uses
            // _addUserButton; calling Init twice subscribes the handler twice, so one click would
            // run it twice.
            RegisterButtonsListeners();
        }

        private void RegisterButtonsListeners()
        {
            _addUserButton.onClick.AddListener(AddUserButtonClicked);
        }

        protected virtual void AddUserButtonClicked()
        {
            // Order matters: CloseDisconnectPanel unlocks interaction and OpenStudentPassword
            // locks it again, so the password panel ends up open with picking and the camera
            // locked.
            CloseDisconnectPanel();
            AccountSettingsMenuController.GoAddUser = true;
            OpenStudentPassword();
        }

        protected void CloseDisconnectPanel()
        {
            _disconnectPanelContent.SetActive(false);
            UnlockInteraction();
        }

        protected void OpenStudentPassword(Action passwordIsValidCallback = null)
        {
            LockInteraction();
            _studentPasswordMediator.OpenPasswordPanel(passwordIsValidCallback);
        }

        protected void OpenDisconnectPanel()
        {
            _disconnectPanelContent.SetActive(true);
            LockInteraction();
        }

        protected void UnlockInteraction()
        {
            // Both lock helpers do nothing when no GameController instance exists.
            if (GameController.Instance != null)
            {
                GameController.Instance.PickableSystem.Locked = false;
                GameController.Instance.CameraController.UnlockCamera();
            }
        }

        protected void LockInteraction()
        {
            if (GameController.Instance != null)
            {
                GameController.Instance.PickableSystem.Locked = true;
                GameController.Instance.CameraController.LockCamera();
            }
        }

        private void OnDestroy()
        {
            RemoveButtonListeners();
        }

        private void RemoveButtonListeners()
        {
            // Removes only the handler that Init added.
            _addUserButton.onClick.RemoveListener(AddUserButtonClicked);
        }
    }
}
