/*
 * Builds its product table from the server catalog held in IAPCatalogModel, wrapping every store
 * id in a subscription product validated by the server.
 */
using System.Collections.Generic;
using Core.IAP.Model;
using Core.IAP.ProductValidators;
using Core.IAP.Products;
using UnityEngine;

namespace Core.IAP.JalleviaProductsProviders
{
    public class ProductionJalleviaProductsProvider : IJalleviaProductsProvider
    {
        private readonly Dictionary<string, AbstractJalleviaProduct> PRODUCTS;

        public ProductionJalleviaProductsProvider()
        {
            this.PRODUCTS = new Dictionary<string, AbstractJalleviaProduct>();
            foreach (ServerProduct serverProduct in IAPCatalogModel.Instance.ServerCatalog)
            {
                // Catalog entries sharing a storeId keep only the first, since Dictionary.Add
                // would throw on a duplicate key; for example, two entries with the same id give
                // one product.
                if (!this.PRODUCTS.ContainsKey(serverProduct.storeId))
                {
                    this.PRODUCTS.Add(serverProduct.storeId, new SubscriptionPremiumProduct(
                        new ServerProductValidation()));
                }
            }
        }

        public AbstractJalleviaProduct GetProduct(string productId)
        {
            return this.PRODUCTS[productId];
        }
    }
}
