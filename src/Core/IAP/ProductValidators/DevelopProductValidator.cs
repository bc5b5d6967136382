/*
 * Provides an IProductValidator whose Validate method has an empty body.
 */
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Core.IAP.ProductValidators
{
    public class DevelopProductValidator : IProductValidator
    {
        public void Validate(Product product, UnityAction<bool> callback)
        {
        }
    }
}
