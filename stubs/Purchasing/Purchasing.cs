// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that never takes payment.
// Initialize answers OnInitialized on the frame loop with a store holding the products the game
// added (available, priced "$0.99"); every purchase answers OnPurchaseFailed(PaymentDeclined) on
// the loop; Apple's restore answers true with nothing restored. Nothing here calls ProcessPurchase:
// only test code (Game.Tests) may, through the internal constructors below.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has NonConsumable and Subscription product types; this stub declares only
    /// Consumable.
    /// </summary>
    public enum ProductType { Consumable }

    /// <summary>
    /// Unity IAP also has Pending, which holds a purchase until it is confirmed; this stub declares
    /// only Complete.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined = 5 }

    public enum InitializationFailureReason { }   // never raised: the store always initializes

    public class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class GooglePlay { public const string Name = "GooglePlay"; }

    // Store-specific product ids, written as { { id, store }, ... }.
    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public IDs() { }

        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }

        IEnumerator IEnumerable.GetEnumerator() { return byStore.GetEnumerator(); }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored and a bare builder is returned, whereas in Unity IAP the modules
        /// supply the stores the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        // The device is an Android one (Application.platform), so its store id is Google Play's.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs != null && storeIDs.byStore.TryGetValue(GooglePlay.Name, out string s) ? s : id;
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase = true)
        {
            this.definition = definition; this.metadata = metadata; this.availableToPurchase = availableToPurchase;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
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
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public abstract class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new UnpaidStore(listener, builder.products);
            Engine.Post(() => listener.OnInitialized(store, store));
        }
    }

    // The store the game talks to: it lists the products and declines every payment.
    internal sealed class UnpaidStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        internal UnpaidStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d, new ProductMetadata("$0.99"))));
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            Engine.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }

        public T GetExtension<T>() { return this is T t ? t : default(T); }

        public void RestoreTransactions(Action<bool> callback) { Engine.Post(() => callback(true)); }
    }
}
