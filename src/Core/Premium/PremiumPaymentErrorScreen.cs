using Core.IAP.Components.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Core.Premium
{
    public class PremiumPaymentErrorScreen : MonoBehaviour
    {
        [SerializeField] Button _backButton;
        [SerializeField] JalleviaIAPButton _purchaseButton;
        [SerializeField] Button _cancelButton;
        [SerializeField] PremiumPaymentScreen _premiumPaymentScreen;

        /// <summary>
        /// The count lives on the component and is never reset here, so it keeps growing across
        /// failures for as long as this instance exists.
        /// </summary>
        int retries;

        private void Awake()
        {
            _backButton.onClick.AddListener(ReturnToPayment);
            _purchaseButton.OnPurchaseFailed += PurchaseFailed;
            _cancelButton.onClick.AddListener(Cancel);
        }

        private void ReturnToPayment()
        {
            _premiumPaymentScreen.gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        }

        private void PurchaseFailed(PurchaseFailureReason purchaseFailureReason)
        {
            Retry();
        }

        private void Retry()
        {
            retries++;
            // The first failure triggers one automatic purchase retry; on the second failure the
            // screen returns to the calling scene.
            if (retries >= 2)
            {
                _premiumPaymentScreen.Return();
                return;
            }

            _purchaseButton.PurchaseProduct();
        }

        private void Cancel()
        {
            _premiumPaymentScreen.Return();
        }

        private void OnEnable()
        {
            // Remove first so the listeners added in Awake are not registered twice.
            OnDisable();
            Awake();
        }

        /// <summary>
        /// Listeners added in Awake are removed here and added again in OnEnable, so after a
        /// disable and re-enable these buttons stay wired.
        /// </summary>
        private void OnDisable()
        {
            _backButton.onClick.RemoveListener(ReturnToPayment);
            _purchaseButton.OnPurchaseFailed -= PurchaseFailed;
            _cancelButton.onClick.RemoveListener(Cancel);
        }
    }
}
