/*
 * Lock overlay for a premium-only map zone. CheckVisibility hides it for premium accounts, when
 * the unlocked zone is below _unlocksAtZone, or when any listed zone cell already holds a
 * building; otherwise it stays shown. Clicking it locks interaction and shows the premium popup.
 * Accepting the popup opens the parental panel, whose submit or back handler unsubscribes both
 * events and unlocks interaction, and only a valid submit continues to the payment scene.
 */
using Core.CityBuilder;
using Core.Game.Data;
using Core.Premium.Popup;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBPremiumZoneLock : MonoBehaviour
    {
        [SerializeField] private int _unlocksAtZone;
        [SerializeField] private CBElementDefinition[] _zoneElements;

        [SerializeField] private ParentalPanelController _parentalPanelController;
        [SerializeField] private PremiumPopupController _premiumPopupController;

        public void CheckVisibility(int unlockedZone, PickableSystem pickableSystem)
        {
            // Activates first so that each check only needs to deactivate. Example: a non-premium
            // account with unlockedZone 3, _unlocksAtZone 2 and empty zone cells stays visible.
            gameObject.SetActive(true);
            if (IsPremiumAccount())
            {
                gameObject.SetActive(false);
                return;
            }

            if (!ZoneVisibilityCheck(unlockedZone))
            {
                gameObject.SetActive(false);
                return;
            }

            if (IsBuildingInZone(pickableSystem))
            {
                gameObject.SetActive(false);
                return;
            }
        }

        private bool IsBuildingInZone(PickableSystem pickableSystem)
        {
            // A null or empty element list counts as having no building.
            if (_zoneElements is null || _zoneElements.Length == 0) return false;

            for(int i = 0; i < _zoneElements.Length; i++)
            {
                if(IsOccupiedByBuilding(_zoneElements[i], pickableSystem))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsOccupiedByBuilding(CBElementDefinition elementDefinition, PickableSystem pickableSystem)
        {
            // Each element is tested as a single 1x1 cell at (Column, Row).
            return pickableSystem.CheckMapCollision(new Vector2(elementDefinition.Column, elementDefinition.Row), Vector2.one);
        }

        public void OnClick()
        {
            LockInteraction();
            _premiumPopupController.Show(PremiumPopupController.OriginalCallerType.CITY, ShowPasswordPanel, CancelPremiumPopUpCallback);
        }

        private void ShowPasswordPanel()
        {
            _premiumPopupController.Hide();
            _parentalPanelController.OnSubmitResult += PasswordIsValidCallback;
            _parentalPanelController.OnBackButtonPressed += BackButtonPressed;
            _parentalPanelController.Show();
        }

        /// <summary>
        /// Removes both parental panel handlers before unlocking interaction.
        /// </summary>
        private void BackButtonPressed()
        {
            _parentalPanelController.OnSubmitResult -= PasswordIsValidCallback;
            _parentalPanelController.OnBackButtonPressed -= BackButtonPressed;
            UnlockInteraction();
        }

        private void CancelPremiumPopUpCallback()
        {
            // Cancelling from the popup also removes the parental handlers; removing a delegate
            // that was never added leaves the event unchanged.
            _parentalPanelController.OnSubmitResult -= PasswordIsValidCallback;
            _parentalPanelController.OnBackButtonPressed -= BackButtonPressed;
            _premiumPopupController.Hide();
            UnlockInteraction();
        }

        private void PasswordIsValidCallback(bool isValid)
        {
            _parentalPanelController.OnSubmitResult -= PasswordIsValidCallback;
            _parentalPanelController.OnBackButtonPressed -= BackButtonPressed;
            // Unlike BackButtonPressed, this handler also hides the parental panel itself.
            _parentalPanelController.Hide();
            UnlockInteraction();
            if (!isValid) return;
            _premiumPopupController.GoToPaymentScene();
        }

        private bool IsPremiumAccount()
        {
            return AccountData.Subscription.IsPremium;
        }

        private bool ZoneVisibilityCheck(int unlockedZone)
        {
            // Example: with _unlocksAtZone 2, zones 2 and higher pass, and zone 1 hides the lock.
            return unlockedZone >= _unlocksAtZone;
        }

        private void UnlockInteraction()
        {
            // Unlike the add-user helpers, these helpers do not check whether
            // GameController.Instance exists.
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
        }

        private void LockInteraction()
        {
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();
        }
    }
}
