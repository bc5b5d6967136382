/*
 * Fetches the product catalog and passes the array of product entities to a callback.
 */
using Core.IAP.Products;
using UnityEngine.Events;

namespace Core.IAP.StoreListener.CatalogProviders
{
    public interface IJalleviaCatalogProvider
    {
        void FetchProducts(UnityAction<ProductEntity[]> callback);
    }
}
