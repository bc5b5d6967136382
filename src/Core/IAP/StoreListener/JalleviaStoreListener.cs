/*
 * Drives Unity IAP: at construction it fetches the catalog, registers every product with a
 * ConfigurationBuilder and starts UnityPurchasing. Purchases start with InitPurchase; Unity then
 * calls ProcessPurchase, which finds the matching project product and runs its unlock and
 * validation, leaving the transaction pending. Only a successful validation confirms the purchase
 * and records the product as owned. A single instance is kept in a static field.
 */
using System;
using Core.IAP.JalleviaOwningProductsProvider;
using Core.IAP.JalleviaProductsProviders;
using Core.IAP.Configuration;
using Core.IAP.Products;
using Core.IAP.StoreListener.CatalogProviders;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Core.IAP.StoreListener
{
    public class JalleviaStoreListener : IJalleviaStoreListener, IStoreListener
    {
        public event Action OnIAPInitialized;
        public event Action<PurchaseFailureReason> OnPurchaseError;
        private readonly IJalleviaCatalogProvider CATALOG_PROVIDER;
        private readonly IAPConfiguration CONFIGURATION;
        private readonly IJalleviaProductsProvider JALLEVIA_PRODUCTS_PROVIDER;
        private readonly IOwningProductsProvider OWNING_PRODUCTS_PROVIDER;
        private IStoreController _storeController;
        private IExtensionProvider _extensions;
        private StateType _currentState = StateType.disabled;
        private static JalleviaStoreListener _instance;

        /// <summary>
        /// Creates the listener on the first call; later calls return that same instance and ignore
        /// their arguments, so a different configuration passed afterwards has no effect.
        /// </summary>
        public static JalleviaStoreListener CreateInstance(IAPConfiguration configuration,
            IJalleviaProductsProvider jalleviaProductsProvider, IOwningProductsProvider owningProductsProvider)
        {
            return _instance ?? (_instance = new JalleviaStoreListener(configuration, jalleviaProductsProvider, owningProductsProvider));
        }

        private JalleviaStoreListener(IAPConfiguration configuration, IJalleviaProductsProvider jalleviaProductsProvider,
            IOwningProductsProvider owningProductsProvider)
        {
            CONFIGURATION = configuration ?? throw new Exception("Provided configuration can not be null");
            JALLEVIA_PRODUCTS_PROVIDER = jalleviaProductsProvider;
            CATALOG_PROVIDER = new JalleviaCatalogProvider(configuration);
            OWNING_PRODUCTS_PROVIDER = owningProductsProvider;
            // Runs last because it needs CATALOG_PROVIDER; the listener starts initialising as
            // soon as it is created.
            InitializePurchasing();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError(error.ToString());
        }

        /// <summary>
        /// Returning Pending tells Unity IAP to keep the transaction open until
        /// ConfirmPendingPurchase is called, which happens only after the product's validation
        /// reports true; the product id must be known to the products provider or GetProduct
        /// throws.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            AbstractJalleviaProduct jalleviaProduct = this.JALLEVIA_PRODUCTS_PROVIDER.GetProduct(e.purchasedProduct.definition.id);
            jalleviaProduct.Unlock(e.purchasedProduct, (bool result) => OnPurchaseValidation(result, e.purchasedProduct));
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            OnPurchaseError?.Invoke(p);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _extensions = extensions;
        }

        /// <summary>
        /// On false nothing is done, so the purchase stays pending and is not added to the owned
        /// products.
        /// </summary>
        private void OnPurchaseValidation(bool result, Product product)
        {
                if (result)
                {
                    _storeController.ConfirmPendingPurchase(product);
                    OWNING_PRODUCTS_PROVIDER.Products.Add(product);
                }
        }

        public bool IsInitialized { get
        {
            return this._currentState == StateType.initialized;
        }

        }

        /// <summary>
        /// Needs OnInitialized to have stored the controller; before that _storeController is null
        /// and this call throws.
        /// </summary>
        public void InitPurchase(string productId)
        {
            Debug.Log("Purchase product: " + productId);
            _storeController.InitiatePurchase(productId);
        }

        private void InitializePurchasing()
        {
            if (this._currentState == StateType.initializing || this._currentState == StateType.initialized)
            {
                return;
            }
            this._currentState = StateType.initializing;
            // The catalog callback may run synchronously, so the state is set to initializing
            // before the fetch starts.
            this.CATALOG_PROVIDER.FetchProducts(InitUnityIAP);
        }

        private void InitUnityIAP(ProductEntity[] products) {
            var module = StandardPurchasingModule.Instance();
            // Sets the fake store, used where no real store is available, to show its
            // standard-user purchase dialog.
            module.useFakeStoreUIMode=FakeStoreUIMode.StandardUser;
            var builder = ConfigurationBuilder.Instance(module);
            // A null catalog still initialises Unity IAP, just with no products registered.
            if (products != null)
            {
                foreach (var product in  products) {
                    builder.AddProduct(product.id, product.type);
                }
            }
            UnityPurchasing.Initialize(this, builder);
            _currentState = StateType.initialized;
            this.OnIAPInitialized?.Invoke();
        }

        /// <summary>
        /// Initialisation lifecycle: disabled until the constructor starts it, initializing during
        /// the catalog fetch, and initialized once Unity IAP has been started.
        /// </summary>
        private enum StateType
        {
            disabled,
            initializing,
            initialized
        }
    }
}
