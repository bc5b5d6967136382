/*
 * Premium subscription product: locking and unlocking both log and then load the
 * AppStartLoadingAllera scene, and unlocking first shows a low-priority 2.5-second notification
 * that overwrites the current one.
 */
using Core.IAP.ProductValidators;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.IAP.Products
{
    public class SubscriptionPremiumProduct : AbstractJalleviaProduct
    {
        public SubscriptionPremiumProduct(IProductValidator validator) : base(validator)
        {
        }

        protected override void ManageLock()
        {
            Debug.Log("Locked premium jallevia subscription");
            SceneManager.LoadScene("AppStartLoadingAllera");
        }

        /// <summary>
        /// Called by the base Unlock after a successful validation and before IsUnlocked is set to
        /// true.
        /// </summary>
        protected override void ManageUnlock()
        {
            NotificationsSystem.Instance.ShowNotification(new Notification("Unlocked premium subscription", Notification.PriorityType.low, 2.5f), NotificationsSystem.NotificationShowMethod.overwrite);
            Debug.Log("Unlocked premium jallevia subscription");
            SceneManager.LoadScene("AppStartLoadingAllera");
        }
    }
}
