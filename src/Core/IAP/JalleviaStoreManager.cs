/*
 * Builds one shared store manager on first use and exposes its three collaborators.
 * ConfigureInstance reads the IAP configuration from a
 * ScriptableGameObjectIAPConfigurationProvider and passes it to the owning-products and products
 * providers. It then creates the store listener from the configuration and both providers. The
 * listener's initialization and purchase-error events are forwarded through static events, so
 * callers can subscribe before any instance exists.
 */
using System;
using UnityEngine.Purchasing;
using Core.IAP.JalleviaOwningProductsProvider;
using Core.IAP.JalleviaProductsProviders;
using Core.IAP.Configuration;
using Core.IAP.Configuration.Providers;
using Core.IAP.StoreListener;

namespace Core.IAP {
    public class JalleviaStoreManager
    {

        private static JalleviaStoreManager _instance;

        public readonly IOwningProductsProvider OWINING_PRODUCTS;
        public readonly IJalleviaProductsProvider JALLEVIA_PRODUCTS;
        public readonly IJalleviaStoreListener STORE_LISTENER;

        public bool IsInitialized => STORE_LISTENER.IsInitialized;

        public static event Action OnInitialized;
        public static event Action<PurchaseFailureReason> OnPurchaseError;

        /// <summary>
        /// Lazy accessor: the first read runs ConfigureInstance and every later read returns the
        /// stored object, so the first Instance read is what starts store setup.
        /// </summary>
        public static JalleviaStoreManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    ConfigureInstance(); // Si no, ponemos la principal
                }

                return _instance;
            }
        }
        public void Initialize()
        {
            if (_instance == null)
            {
                ConfigureInstance();
            }
        }

        private static void ConfigureInstance()
        {
            IAPConfiguration currentConfiguration;
            var provider = new ScriptableGameObjectIAPConfigurationProvider();
            currentConfiguration = provider.Configuration;

            var ownerProvider = new JalleviaMainOwningProductsProvider(currentConfiguration);
            var productProvider = new JalleviaMainProductsProvider(currentConfiguration);
            var storeListener = JalleviaStoreListener.CreateInstance(currentConfiguration, productProvider, ownerProvider);
            // The listener's events are hooked before the manager is built, and the static relays
            // below only re-raise them, so OnPurchaseError subscribers get the
            // PurchaseFailureReason unchanged.
            storeListener.OnIAPInitialized += IAPInitialized;
            storeListener.OnPurchaseError += IAPError;

            _instance = new JalleviaStoreManager(ownerProvider, productProvider, storeListener);
        }

        private static void IAPError(PurchaseFailureReason purchaseFailureReason)
        {
            OnPurchaseError?.Invoke(purchaseFailureReason);
        }

        private static void IAPInitialized()
        {
            OnInitialized?.Invoke();
        }

        private JalleviaStoreManager(IOwningProductsProvider owningProducts, IJalleviaProductsProvider jalleviaProducts, IJalleviaStoreListener storeListener)
        {
            OWINING_PRODUCTS = owningProducts;
            JALLEVIA_PRODUCTS = jalleviaProducts;
            STORE_LISTENER = storeListener;
        }
    }
}
