// Stand-in for Unity In-App Purchasing (the app stores' billing): the store lists the products it
// is given and answers every purchase as not paid. Only a test's own call (FakeStore.Approve) makes
// a purchase go through.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true in this stub; in Unity IAP it reflects whether the store reports the product
        /// as purchasable.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;
        internal ProductCollection(List<Product> products) { _products = products; }
        public Product[] all => _products.ToArray();
        public Product WithID(string id) => _products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored here, while Unity IAP uses them to choose the store
        /// implementation.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new FakeStore(listener, builder.products.Select(d => new Product(d)).ToList());
            FakeStore.Current = store;
            // Called at once and synchronously, and OnInitializeFailed is never called; in Unity
            // IAP initialization finishes asynchronously after the store answers, and can fail.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store behind the stand-in. A purchase the game starts waits for an answer; unless a test
    /// approves it with Approve, it fails at once as declined.
    /// </summary>
    public class FakeStore : IStoreController, IExtensionProvider
    {
        public static FakeStore Current { get; internal set; }
        private readonly IStoreListener _listener;
        private readonly List<Product> _products;
        private readonly HashSet<string> _approved = new HashSet<string>();
        public readonly List<string> ConfirmedPurchases = new List<string>();

        internal FakeStore(IStoreListener listener, List<Product> products)
        {
            _listener = listener;
            _products = products;
        }

        public ProductCollection products => new ProductCollection(_products);

        /// <summary>For tests only: the next purchase of this product is paid, with a receipt of the running platform's store.</summary>
        public void Approve(string productId) => _approved.Add(productId);

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (_approved.Remove(productId))
            {
                product.transactionID = Guid.NewGuid().ToString();
                product.receipt = Receipt(product);
                // The returned PurchaseProcessingResult is ignored here; in Unity IAP, Pending
                // keeps the purchase unfinished until ConfirmPendingPurchase is called.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>
        /// Only records the product id; in Unity IAP this call finishes the pending transaction
        /// with the store.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) => ConfirmedPurchases.Add(product.definition.id);

        /// <summary>Purchase token -> product of every purchase a test had paid: what the store answers a server that validates a receipt.</summary>
        private static readonly Dictionary<string, string> _paidTokens = new Dictionary<string, string>();

        /// <summary>Whether the store recorded a paid purchase of the product under this purchase token.</summary>
        public static bool IsPaid(string productId, string purchaseToken)
        {
            lock (_paidTokens) return purchaseToken != null && _paidTokens.TryGetValue(purchaseToken, out var paid) && paid == productId;
        }

        /// <summary>
        /// The unified receipt (Store, TransactionID, Payload) of a paid purchase, as the running
        /// platform's store gives it: on Android Google Play's purchase data (with its purchase token)
        /// and signature, on iOS the App Store receipt (here the token itself), elsewhere a fake one.
        /// </summary>
        private static string Receipt(Product product)
        {
            var token = Guid.NewGuid().ToString("N");
            lock (_paidTokens) _paidTokens[token] = product.definition.storeSpecificId;
            string store = "fake", payload = product.transactionID;
            if (Application.platform == RuntimePlatform.Android)
            {
                var json = new JObject { ["orderId"] = "GPA." + product.transactionID, ["packageName"] = Application.identifier, ["productId"] = product.definition.storeSpecificId,
                    ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["purchaseState"] = 0, ["purchaseToken"] = token }.ToString(Formatting.None);
                store = "GooglePlay";
                // The signature is an unkeyed SHA-256 hash of the json in base64, not the RSA
                // signature Google Play makes, so a check with the app's Google Play public key
                // does not accept it.
                payload = new JObject { ["json"] = json, ["signature"] = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json))) }.ToString(Formatting.None);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                store = "AppleAppStore";
                payload = token;
            }
            return new JObject { ["Store"] = store, ["TransactionID"] = product.transactionID, ["Payload"] = payload }.ToString(Formatting.None);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class GooglePlayReceipt
    {
        public GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken, DateTime purchaseTime, GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.packageName = packageName;
            this.purchaseToken = purchaseToken;
            purchaseDate = purchaseTime;
            this.purchaseState = purchaseState;
        }

        public GooglePurchaseState purchaseState { get; set; }
        public string productID { get; set; }
        public string transactionID { get; set; }
        public string packageName { get; set; }
        public string purchaseToken { get; set; }
        public DateTime purchaseDate { get; set; }
    }

    public class AppleInAppPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
        public DateTime purchaseDate { get; set; }
        public DateTime subscriptionExpirationDate { get; set; }
    }
}
