/*
 * Forwards catalog requests to the local or server catalog provider chosen by the configuration's
 * CatalogProviderEnvironment. The choice is read on every FetchProducts call, and the callback
 * fires when the chosen provider answers, synchronously for both providers shown; a null callback
 * is ignored.
 */
using System;
using System.Collections.Generic;
using Core.IAP.Configuration;
using UnityEngine.Events;

namespace Core.IAP.StoreListener.CatalogProviders
{
    public class JalleviaCatalogProvider : IJalleviaCatalogProvider
    {
        private readonly IAPConfiguration CONFIGURATION;
        private readonly Dictionary<IAPConfiguration.CatalogProviderType, IJalleviaCatalogProvider> CATALOGS;

        public JalleviaCatalogProvider(IAPConfiguration configuration)
        {
            CATALOGS = new Dictionary<IAPConfiguration.CatalogProviderType, IJalleviaCatalogProvider>
            {
                { IAPConfiguration.CatalogProviderType.local, new LocalCatalogProvider() },
                { IAPConfiguration.CatalogProviderType.server, new ServerCatalogProvider() }
            };

            // A null configuration throws here, after both catalog providers have already been
            // built.
            CONFIGURATION = configuration ?? throw new Exception("Provided configuration can not be null");
        }

        public void FetchProducts(UnityAction<ProductEntity[]> callback)
        {
            this.CATALOGS[CONFIGURATION.CatalogProviderEnvironment].FetchProducts((ProductEntity[] products) =>
            {
                callback?.Invoke(products);
            });
        }
    }
}
