/*
 * Add-user behaviour for home accounts without premium: a click locks interaction and shows the
 * premium popup instead of the password panel. Accepting the popup hides it and opens the parental
 * panel, subscribing to its submit and back events. Both handlers unsubscribe from both events and
 * unlock interaction, and only a true submit result continues to the payment scene. Closing the
 * popup instead unlocks interaction and hides the popup.
 */
using Contents.UI.Others;
using UnityEngine;
using UnityEngine.UI;
using Core.Premium.Popup;

namespace Core.CityBuilder
{
    public class AddUserButtonNotPremiumBehaviour : AddUserButtonBehaviour
    {
        private PremiumPopupController _premiumPopupController;
        private ParentalPanelController _parentalPanelController;

        public void Init(Button addUserButton, GameObject disconnectPanelContent, StudentPasswordMediator studentPasswordMediator, PremiumPopupController premiumPopupController, TransitionPanelController transitionPanelController, ParentalPanelController parentalPanelController)
        {
            // Calls the base four-argument Init first, which registers the overridden click
            // handler; the two extra controllers are stored right afterwards, in the same call, so
            // they are set before any click is handled.
            Init(addUserButton, disconnectPanelContent, studentPasswordMediator, transitionPanelController);
            _premiumPopupController = premiumPopupController;
            _parentalPanelController = parentalPanelController;
        }

        protected override void AddUserButtonClicked()
        {
            LockInteraction();
            _premiumPopupController.Show(PremiumPopupController.OriginalCallerType.CITY, PremiumPopUpOkCallback, ClickCloseCustomCallback);
        }

        private void ClickCloseCustomCallback()
        {
            UnlockInteraction();
            _premiumPopupController.Hide();
        }

        private void PremiumPopUpOkCallback()
        {
            _premiumPopupController.Hide();
            _parentalPanelController.OnSubmitResult += OnSubmitResult;
            _parentalPanelController.OnBackButtonPressed += OnBackButtonPressed;
            _parentalPanelController.Show();
        }

        private void OnSubmitResult(bool result)
        {
            // Both events are removed on either outcome, so a later Show does not stack duplicate
            // handlers.
            _parentalPanelController.OnSubmitResult -= OnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= OnBackButtonPressed;
            UnlockInteraction();
            if (!result) return;
            _premiumPopupController.GoToPaymentScene();
        }

        private void OnBackButtonPressed()
        {
            _parentalPanelController.OnSubmitResult -= OnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= OnBackButtonPressed;
            UnlockInteraction();
        }
    }

}
