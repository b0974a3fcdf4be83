// Stand-in de Unity IAP (UnityEngine.Purchasing): no es Unity IAP ni ninguna tienda. No tiene precios
// y toda compra queda sin pagar; solo la llamada propia de un test pone la tienda a cobrar.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IPurchasingModule {
    }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.Add(new Product(id));
            return this;
        }
    }

    public class ProductDefinition {
        public string id, storeSpecificId;
    }

    public class ProductMetadata {
        public string localizedPriceString = "";
    }

    public class Product {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;

        public Product(string id) {
            definition = new ProductDefinition { id = id, storeSpecificId = id };
        }
    }

    public class ProductCollection {
        public readonly Product[] all;

        internal ProductCollection(List<Product> products) {
            all = products.ToArray();
        }

        public Product WithID(string id) {
            return Array.Find(all, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product product) {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension {
    }

    public interface IAppleExtensions : IStoreExtension {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            var store = new StandInStore(listener, new ProductCollection(builder.products));
            // OnInitialized is called at once, inside Initialize; in Unity IAP it arrives later,
            // after the store answers.
            listener.OnInitialized(store, store);
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions {
        public static bool paying;      // Sin pagar, salvo que un test lo cambie
        private readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, ProductCollection products) {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product) {
            if (paying) {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            } else {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension {
            return (T)(object)this;
        }

        // No hay compras que restaurar
        public void RestoreTransactions(Action<bool> callback) {
            callback(false);
        }
    }
}
