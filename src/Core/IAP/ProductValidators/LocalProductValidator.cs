/*
 * Validator that reports every product as valid at once, without checking the receipt.
 */
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Core.IAP.ProductValidators
{
    public class LocalProductValidator : IProductValidator
    {
        public void Validate(Product product, UnityAction<bool> callback)
        {
            callback?.Invoke(true);
        }
    }
}
