/*
 * Family panel button behaviour: Init stores the button, the disconnect panel and the password and
 * parental panel controllers, then subscribes FamilyPanelButtonClicked to the button's click, and
 * OnDestroy removes it. The default click hides the disconnect panel and opens the student
 * password panel with no callback. Subclasses can override the click and reuse the protected
 * helpers, which lock or unlock picking and the camera without checking whether a GameController
 * instance exists.
 */
using Contents.AppletSelector;
using Contents.UI.Others;
using MyBox;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder
{
    public class FamilyPanelButtonBehaviour : MonoBehaviour
    {
        private Button _familyPanelButton;
        protected GameObject _disconnectPanelContent;
        private StudentPasswordMediator _studentPasswordMediator;
        protected ParentalPanelController _parentalPanelController;

        public void Init(Button familyPanelButton, GameObject disconnectPanelContent, StudentPasswordMediator studentPasswordMediator, ParentalPanelController parentalPanelController)
        {
            _familyPanelButton = familyPanelButton;
            _disconnectPanelContent = disconnectPanelContent;
            _studentPasswordMediator = studentPasswordMediator;
            _parentalPanelController = parentalPanelController;
            RegisterButtonListener();
        }

        private void RegisterButtonListener()
        {
            _familyPanelButton.onClick.AddListener(FamilyPanelButtonClicked);
        }

        protected virtual void FamilyPanelButtonClicked()
        {
            // CloseDisconnectPanel unlocks interaction and OpenStudentPassword locks it again
            // straight away, so the password panel opens with interaction locked.
            CloseDisconnectPanel();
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

        protected void UnlockInteraction()
        {
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
        }

        protected void LockInteraction()
        {
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();
        }

        private void OnDestroy()
        {
            RemoveButtonListener();
        }

        private void RemoveButtonListener()
        {
            // _familyPanelButton is assigned only in Init, so Init must have run before this
            // object is destroyed.
            _familyPanelButton.onClick.RemoveListener(FamilyPanelButtonClicked);
        }
    }
}
