// Stand-in for Unity IAP (UnityEngine.Purchasing) and the app store behind it: a small price
// catalogue in yen, and purchases that answer unpaid unless a test's own call sets `paying`.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    /// <summary>
    /// Unity's PurchaseProcessingResult also has Pending; this stub has only Complete.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString, isoCurrencyCode = "JPY";
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt, transactionID;
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public T Configure<T>() { return (T)(object)this; }
        public void SetPublicKey(string key) { } // the stand-in store signs nothing
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public class UnityPurchasing : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // The store's catalogue: product id and price in yen.
        public static Dictionary<string, int> catalogue = new Dictionary<string, int>
        {
            { "item1.diamond1", 360 }, { "item1.diamond2", 610 }, { "item1.diamond3", 1220 },
            { "item1.diamond4", 3680 }, { "item1.diamond5", 6100 }, { "item1.diamond6", 9800 },
            { "item1.diamond7", 120 }, { "item1.diamond8", 240 }, { "item1.diamond9", 370 }
        };
        public static bool paying;
        IStoreListener listener;
        int transactions;
        public ProductCollection products { get; private set; }

        /// <summary>
        /// This stub initializes and calls OnInitialized synchronously inside Initialize, whereas
        /// Unity IAP initializes asynchronously and calls back later.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            UnityPurchasing store = new UnityPurchasing { listener = listener, products = new ProductCollection() };
            store.products.all = builder.products.Select(d => new Product
            {
                definition = d,
                availableToPurchase = catalogue.ContainsKey(d.id),
                metadata = catalogue.ContainsKey(d.id) ? new ProductMetadata { localizedPrice = catalogue[d.id], localizedPriceString = "¥" + catalogue[d.id] } : new ProductMetadata()
            }).ToArray();
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// The stub settles a purchase at once inside this call and ignores ProcessPurchase's
        /// result, whereas Unity IAP reports asynchronously and keeps a Pending transaction until
        /// it is confirmed.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (!paying)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = "T" + (++transactions);
            product.receipt = product.definition.storeSpecificId + "|" + product.transactionID;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() { return (T)(object)this; }
        /// <summary>
        /// Answers success at once without asking any store, unlike Unity's Apple restore.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(true); }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception { }

    // Placeholder bytes: no key, nothing to decode.
    public class GooglePlayTangle { public static byte[] Data() { return new byte[16]; } }
    public class AppleTangle { public static byte[] Data() { return new byte[16]; } }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The stub ignores the key, certificate and bundle id, whereas Unity's validator uses them
        /// to check receipt signatures.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        // Reads the product and transaction ids back out of the stand-in store's receipt.
        public IPurchaseReceipt[] Validate(string receipt)
        {
            string[] ids = (receipt ?? "").Split('|');
            if (ids.Length != 2) throw new IAPSecurityException();
            return new IPurchaseReceipt[] { new Receipt { productID = ids[0], transactionID = ids[1] } };
        }

        class Receipt : IPurchaseReceipt
        {
            public string productID { get; set; }
            public string transactionID { get; set; }
        }
    }
}
