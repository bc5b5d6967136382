/*
 * Builds the catalog from IAPCatalogModel's server list at call time and passes it to the callback
 * synchronously, so the model must be filled first.
 */
using Core.IAP.Mappers;
using Core.IAP.Model;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Core.IAP.StoreListener.CatalogProviders
{
    public class ServerCatalogProvider : IJalleviaCatalogProvider
    {
        public void FetchProducts(UnityAction<ProductEntity[]> callback)
        {
            ProductEntity[] productEntities = new ProductEntitiesMapper().Map(IAPCatalogModel.Instance.ServerCatalog);
            callback?.Invoke(productEntities);
        }
    }
}
