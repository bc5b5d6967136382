/*
 * Chooses between the local and account owned-products providers according to the configuration's
 * OwningProductsEnvironment, reading that setting on each access to Products.
 */
using System;
using System.Collections.Generic;
using Core.IAP.Configuration;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Core.IAP.JalleviaOwningProductsProvider
{
    public class JalleviaMainOwningProductsProvider : IOwningProductsProvider
    {
        private readonly IAPConfiguration CONFIGURATION;
        /// <summary>
        /// Both implementations are built together with this object, and every enum value needs an
        /// entry here or the Products lookup throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<IAPConfiguration.OwningProductsType, IOwningProductsProvider> OWNING_PRODUCTS_DICTIONARY = new Dictionary<IAPConfiguration.OwningProductsType, IOwningProductsProvider>
            { 
                { IAPConfiguration.OwningProductsType.local, new LocalOwningProductsProvider() },
                { IAPConfiguration.OwningProductsType.account, new AccountProductsProvider() }
            };

        public JalleviaMainOwningProductsProvider(IAPConfiguration configuration)
        {
            this.CONFIGURATION = configuration ?? throw new Exception("Configuration can not be null");
        }

        public List<Product> Products => this.OWNING_PRODUCTS_DICTIONARY[CONFIGURATION.OwningProductsEnvironment].Products;
    }
}
