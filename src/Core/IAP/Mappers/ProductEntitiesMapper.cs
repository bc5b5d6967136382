/*
 * Converts server catalog entries into ProductEntity records for Unity IAP, copying the store id
 * and server id and parsing the type string.
 */
using System.Collections.Generic;
using Core.IAP.Model;
using Core.IAP.StoreListener.CatalogProviders;
using UnityEngine.Purchasing;
using Utils.Mapper;

namespace Core.IAP.Mappers
{
    public class ProductEntitiesMapper : IMap<List<ServerProduct>, ProductEntity[]>
    {
        public ProductEntity[] Map(List<ServerProduct> products)
        {
            ProductEntity[] productsEntity = new ProductEntity[products.Count];
            for (int i = 0; i < productsEntity.Length; i++)
            {
                productsEntity[i] = new ProductEntity();
                productsEntity[i].id = products[i].storeId;
                // Enum.Parse is case-sensitive and throws on an unknown name, so the server's type
                // string must match a ProductType member exactly, for example Subscription.
                productsEntity[i].type = (ProductType)System.Enum.Parse(typeof(ProductType), products[i].type);
                productsEntity[i].serverProductId = products[i].serverProductId;
            }
            return productsEntity;
        }
    }
}
