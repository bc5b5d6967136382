using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Core.IAP.ProductValidators
{
    public class ServerProductValidation : IProductValidator
    {
        public void Validate(Product product, UnityAction<bool> callback) { }
    }
}
