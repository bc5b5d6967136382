/*
 * Base for purchasable products: it tracks an unlocked flag, hands the check to an injected
 * validator, and lets subclasses react in ManageLock and ManageUnlock.
 */
using UnityEngine.Purchasing;
using Core.IAP.ProductValidators;
using UnityEngine.Events;

namespace Core.IAP.Products
{
    public abstract class AbstractJalleviaProduct
    {
        private readonly IProductValidator VALIDATOR;

        public int JalleviaProductId { get; }
        public string StoreProductId { get; }
        private float Price { get; }
        private string Description { get; }
        private bool IsVisible { get; }
        private ProductType UnityIAPType { get; }

        public bool IsUnlocked { get; private set; }

        private bool _isTryingToUnlock;

        /// <summary>
        /// A null validator is rejected here with a SystemException, so Unlock can call VALIDATOR
        /// without a null check.
        /// </summary>
        protected AbstractJalleviaProduct(IProductValidator validator)
        {
            VALIDATOR = validator ?? throw new System.SystemException("JalleviaProductValidator can not be null");
        }
        public void Lock()
        {
            if (!IsUnlocked) return;
            
            ManageLock();
            IsUnlocked = false;
        }
        /// <summary>
        /// Returns without invoking callback when the product is already unlocked or a validation
        /// is pending, so duplicate calls start no second check. On a true result ManageUnlock runs
        /// before IsUnlocked is set, and the pending flag clears on either result.
        /// </summary>
        public void Unlock(Product product, UnityAction<bool> callback)
        {
            if (IsUnlocked || _isTryingToUnlock) return;

            _isTryingToUnlock = true;

            VALIDATOR.Validate(product, (result) =>
            {
                if (result)
                {
                    ManageUnlock();
                    IsUnlocked = true;
                }

                _isTryingToUnlock = false;
                callback?.Invoke(result);
            });
        }

        protected abstract void ManageLock();
        protected abstract void ManageUnlock();
    }
}
