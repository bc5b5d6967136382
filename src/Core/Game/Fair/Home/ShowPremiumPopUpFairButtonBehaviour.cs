/*
 * Turns a Button into an entry point for buying premium. A click shows the premium popup, the
 * popup's OK callback opens the parental panel, and a valid submission there moves to the payment
 * scene. The parental panel's events are subscribed only while the panel is open, and both are
 * removed on either submit or back. This means each popup confirmation handles at most one panel
 * outcome.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Fair.Home
{
    public class ShowPremiumPopUpFairButtonBehaviour : MonoBehaviour
    {
        private Button _button;
        private Premium.Popup.PremiumPopupController _premiumPopupController;
        private ParentalPanelController _parentalPanelController;

        public void Init(Button button, Premium.Popup.PremiumPopupController premiumPopupController, ParentalPanelController parentalPanelController)
        {
            _button = button;
            // Clears every listener on the button, so this behaviour fully replaces any earlier
            // click action.
            _button.onClick.RemoveAllListeners();
            _premiumPopupController = premiumPopupController;
            _parentalPanelController = parentalPanelController;
            
            _button.onClick.AddListener(ButtonClicked);
        }
        
        private void ButtonClicked()
        {
            _premiumPopupController.Show(Premium.Popup.PremiumPopupController.OriginalCallerType.FAIR, PremiumPopUpOkCustomCallback, PremiumPopUpCloseCustomCallback);
        }
        
        private void PremiumPopUpCloseCustomCallback()
        {
            _premiumPopupController.Hide();
        }

        private void PremiumPopUpOkCustomCallback()
        {
            _premiumPopupController.Hide();
            // Subscribing on each confirmation, instead of in Init, means only the button that
            // opened the panel reacts to its result.
            _parentalPanelController.OnSubmitResult += ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed += ParentalPanelControllerOnBackButtonPressed;
            _parentalPanelController.Show();
        }

        private void ParentalPanelControllerOnBackButtonPressed()
        {
            // Back only detaches the handlers; the panel is not hidden here.
            _parentalPanelController.OnSubmitResult -= ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= ParentalPanelControllerOnBackButtonPressed;
        }

        private void ParentalPanelControllerOnSubmitResult(bool isValid)
        {
            // Both handlers are detached before acting, so later uses of the panel do not call
            // back into this button.
            _parentalPanelController.OnSubmitResult -= ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= ParentalPanelControllerOnBackButtonPressed;
            _parentalPanelController.Hide();
            if (!isValid)
            {
                return;
            }
            _premiumPopupController.GoToPaymentScene();
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonClicked);            
        }
    }
}
