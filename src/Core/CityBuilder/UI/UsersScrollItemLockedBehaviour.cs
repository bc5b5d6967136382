/*
 * Makes a locked user entry in the city list open the premium popup, and from that popup's accept
 * callback a parental password panel. A click locks camera and pickable input until the flow ends.
 * Each exit (cancel, back or submit) removes the panel handlers that were added and unlocks input.
 * Only a valid password moves on to the payment scene.
 */
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder.UI
{
	public class UsersScrollItemLockedBehaviour : MonoBehaviour
	{
		private Button _button;
		private PremiumPopupController _premiumPopupController;
		private ParentalPanelController _parentalPanelController;
		
		public void SetButtonBehaviour(Button button, PremiumPopupController premiumPopupController, ParentalPanelController parentalPanelController)
		{
			_button = button;
			_premiumPopupController = premiumPopupController;
			_parentalPanelController = parentalPanelController;
			
			// Removed again in OnDestroy.
			_button.onClick.AddListener(ButtonClicked);
		}

		private void ButtonClicked()
		{
			LockInteraction();
			_premiumPopupController.Show(PremiumPopupController.OriginalCallerType.CITY, OpenStudentPassword, CancelPremiumPopUpCallback);
		}

		private void OpenStudentPassword()
		{
			_premiumPopupController.Hide();
			// Handlers are added on each open and removed on both exit paths, so they do not pile
			// up across repeated opens.
			_parentalPanelController.OnSubmitResult += PasswordIsValidCallback;
			_parentalPanelController.OnBackButtonPressed += BackButtonPressed;
			_parentalPanelController.Show();
		}
		
		private void BackButtonPressed()
		{
			_parentalPanelController.OnSubmitResult -= PasswordIsValidCallback;
			_parentalPanelController.OnBackButtonPressed -= BackButtonPressed;
			UnlockInteraction();
		}
		
		private void CancelPremiumPopUpCallback()
		{
			_premiumPopupController.Hide();
			UnlockInteraction();
		}
		
		private void PasswordIsValidCallback(bool isValid)
		{
			_parentalPanelController.OnSubmitResult -= PasswordIsValidCallback;
			_parentalPanelController.OnBackButtonPressed -= BackButtonPressed;
			_parentalPanelController.Hide();
			// Input is unlocked before the validity check, so a failed password also hands control
			// back to the player.
			UnlockInteraction();
			if(!isValid) return;
			_premiumPopupController.GoToPaymentScene();
		}

		private void UnlockInteraction()
		{
			GameController.Instance.PickableSystem.Locked = false;
			GameController.Instance.CameraController.UnlockCamera();
		}
		
		private void LockInteraction()
		{
			GameController.Instance.PickableSystem.Locked = true;
			GameController.Instance.CameraController.LockCamera();
		}

		private void OnDestroy()
		{
			_button.onClick.RemoveListener(ButtonClicked);
		}
	}
}
