// Plain stand-in for Unity IAP (the billing service): products get a fixed price; every purchase answers unpaid unless a test pays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Initialization hands the builder's product list to a store in which every product is
    /// available, and purchases report back synchronously through the listener callbacks.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }
    /// <summary>
    /// Unity's enum also has Pending; this stub has only Complete, and its store ignores the value
    /// that ProcessPurchase returns.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// Both module arguments are ignored here, whereas Unity uses the module to pick the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Any(p => p.id == id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The type argument is dropped, unlike Unity's ProductDefinition, which keeps it in its
        /// type property.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product shows this fixed price, where Unity fills it in from the store.
        /// </summary>
        public string localizedPriceString = "$0.99";
    }

    public class Product
    {
        internal Product(ProductDefinition d, bool available) { definition = d; availableToPurchase = available; metadata = new ProductMetadata(); }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        /// <summary>Test hook: only a test sets this; the next purchase is paid, then it is false again.</summary>
        public static bool payNextPurchase;
        /// <summary>Test hook: the next Initialize fails with this reason, then it is null again.</summary>
        public static InitializationFailureReason? failNextInitialize;

        /// <summary>Completes at once: OnInitialized with every product, or OnInitializeFailed.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var fail = failNextInitialize;
            failNextInitialize = null;
            if (fail.HasValue) listener.OnInitializeFailed(fail.Value);
            else if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        /// <summary>Test hook: no paid purchase pending, initialization succeeds.</summary>
        public static void Reset() { payNextPurchase = false; failNextInitialize = null; }

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public Store(IStoreListener listener, List<ProductDefinition> defs)
            {
                this.listener = listener;
                products = new ProductCollection(defs.Select(d => new Product(d, true)).ToArray());
            }
            public ProductCollection products { get; }
            public void InitiatePurchase(string productId) =>
                InitiatePurchase(products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable), false));
            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                if (!payNextPurchase) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                payNextPurchase = false;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
