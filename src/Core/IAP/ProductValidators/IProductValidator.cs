/*
 * Validates a Unity IAP product and reports the verdict through a bool callback.
 */
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Core.IAP.ProductValidators
{
    public interface IProductValidator
    {
        void Validate(Product product, UnityAction<bool> callback);
    }
}
