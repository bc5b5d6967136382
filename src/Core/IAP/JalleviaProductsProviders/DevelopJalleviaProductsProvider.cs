/*
 * Maps the single product id Jallevia_subscription to a subscription product validated by
 * DevelopProductValidator; any other id makes GetProduct throw KeyNotFoundException.
 */
using System.Collections.Generic;
using Core.IAP.ProductValidators;
using Core.IAP.Products;
using UnityEngine;

namespace Core.IAP.JalleviaProductsProviders
{
    public class DevelopJalleviaProductsProvider : IJalleviaProductsProvider
    {
        private readonly Dictionary<string, AbstractJalleviaProduct> PRODUCTS = new Dictionary<string, AbstractJalleviaProduct>
        {
            { "Jallevia_subscription", new SubscriptionPremiumProduct(new DevelopProductValidator()) }
        };

        public AbstractJalleviaProduct GetProduct(string productId)
        {
            return PRODUCTS[productId];
        }
    }
}
