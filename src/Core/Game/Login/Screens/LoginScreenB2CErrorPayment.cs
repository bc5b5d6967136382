/*
 * Retries a failed in-app purchase once, then falls back to the timers screen. The retry count
 * resets on each enable. The first failure calls PurchaseProduct again, and the second (count 2)
 * navigates to house_b2c_timers. Cancel goes there directly.
 */
using Core.IAP.Components.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class LoginScreenB2CErrorPayment : LoginScreenController
    {
        [SerializeField] private JalleviaIAPButton _iapButton;
        [SerializeField] private Button _cancelButton;

        /// <summary>
        /// Failures since this screen was last enabled.
        /// </summary>
        private int _retries;

        protected override void Awake()
        {
            base.Awake();
            _iapButton.OnPurchaseFailed += PurchaseFail;
            _cancelButton.onClick.AddListener(CancelPayment);
        }

        private void OnEnable()
        {
            _retries = 0;
        }

        private void PurchaseFail(PurchaseFailureReason purchaseFailureReason)
        {
            Retry();
        }

        private void Retry()
        {
            _retries++;
            if (_retries >= 2)
            {
                GoToScreen(LoginController.LoginScreens.house_b2c_timers);
            }
            else
            {
                _iapButton.PurchaseProduct();
            }
        }

        private void CancelPayment()
        {
            GoToScreen(LoginController.LoginScreens.house_b2c_timers);
        }
    }
}
