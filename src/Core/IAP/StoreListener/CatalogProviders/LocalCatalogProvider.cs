/*
 * Supplies a fixed catalog of one subscription product, Jallevia_subscription, passing it to the
 * callback immediately; this is the id the local and develop product providers know.
 */
using Core.IAP.JalleviaProductsProviders;
using Core.IAP.Configuration;
using Core.IAP.StoreListener.CatalogProviders;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Core.IAP.StoreListener.CatalogProviders
{
    public class LocalCatalogProvider : IJalleviaCatalogProvider
    {
        public void FetchProducts(UnityAction<ProductEntity[]> callback)
        {
            callback?.Invoke(new ProductEntity[]
                {
                    new ProductEntity {id = "Jallevia_subscription", type = ProductType.Subscription }
                });
        }
    }
}
