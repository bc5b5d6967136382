/*
 * Routes product lookups to the local, develop or production provider according to the
 * configuration's ValidationEnvironment, which is read on every GetProduct call.
 */
using System;
using System.Collections.Generic;
using Core.IAP.Configuration;
using Core.IAP.Products;
using UnityEngine;

namespace Core.IAP.JalleviaProductsProviders
{
    public class JalleviaMainProductsProvider : IJalleviaProductsProvider
    {
        private readonly IAPConfiguration CONFIGURATION;

        /// <summary>
        /// Building ProductionJalleviaProductsProvider here snapshots
        /// IAPCatalogModel.Instance.ServerCatalog, so the catalog must be set before this class is
        /// constructed or production lookups find no products.
        /// </summary>
        private readonly Dictionary<IAPConfiguration.ValidationType, IJalleviaProductsProvider>
            PRODUCT_PROVIDERS = new Dictionary<IAPConfiguration.ValidationType, IJalleviaProductsProvider>
            {
                { IAPConfiguration.ValidationType.local, new LocalJalleviaProductsProvider() },
                { IAPConfiguration.ValidationType.develop, new DevelopJalleviaProductsProvider() },
                { IAPConfiguration.ValidationType.production, new ProductionJalleviaProductsProvider() }
            };

        public JalleviaMainProductsProvider(IAPConfiguration configuration)
        {
            this.CONFIGURATION = configuration ?? throw new Exception("Provided configuration can not be null");
        }

        public AbstractJalleviaProduct GetProduct(string productId)
        {
            var parsedProductId = GetParsedProductId(productId);
            return PRODUCT_PROVIDERS[this.CONFIGURATION.ValidationEnvironment].GetProduct(parsedProductId);
        }

        private string GetParsedProductId(string productId)
        {
            return productId;
        }
    }
}
