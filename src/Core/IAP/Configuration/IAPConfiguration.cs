/*
 * Serializable settings bundle holding three environment choices: where product validation
 * happens, where owned products are tracked, and where the catalog comes from. Each provider class
 * reads one of these values to pick an implementation from a dictionary keyed by the same enum.
 */
using System;
using Core.IAP.Model;
using UnityEngine;

namespace Core.IAP.Configuration
{
    [Serializable]
    public class IAPConfiguration
    {
        [SerializeField]
        private ValidationType _validationEnvironment;
        [SerializeField]
        private CatalogProviderType _catalogProviderEnvironment;
        [SerializeField]
        private OwningProductsType _owningProductsEnvironment;

        public ValidationType ValidationEnvironment => _validationEnvironment;

        public OwningProductsType OwningProductsEnvironment => _owningProductsEnvironment;

        public CatalogProviderType CatalogProviderEnvironment => _catalogProviderEnvironment;

        public IAPConfiguration(ValidationType validationEnvironment, OwningProductsType owningProductsEnvironment, CatalogProviderType catalogProviderEnvironment)
        {
            this._validationEnvironment = validationEnvironment;
            this._owningProductsEnvironment = owningProductsEnvironment;
            this._catalogProviderEnvironment = catalogProviderEnvironment;
        }

        /// <summary>
        /// Selects the catalog source used by JalleviaCatalogProvider: a hard-coded local list or
        /// the server catalog.
        /// </summary>
        public enum CatalogProviderType
        {
            local,
            server,
        }

        public enum OwningProductsType
        {
            local,
            account,
        }

        /// <summary>
        /// Selects which products provider JalleviaMainProductsProvider uses, and with it which
        /// validator unlocks purchases.
        /// </summary>
        public enum ValidationType
        {
            local,
            develop,
            production,
        }
    }
}
