/*
 * Catalog entry handed to Unity IAP: store id, product type and server id.
 */
using UnityEngine.Purchasing;

namespace Core.IAP.StoreListener.CatalogProviders
{
    public class ProductEntity
    {
        public string id;
        public ProductType type;
        public int serverProductId;
    }
}
