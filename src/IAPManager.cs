using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Registers the two coin packs with Unity IAP and credits coins when a purchase is processed.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static, so a later instance of this component finds the store already set up and
    /// skips initialising again.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // IDs para los Productos en la Google Play Store
    public static string kProductIDBuyBasicPackCoins = "com.fenbelor.mouseninja.inapp.basicpackcoins";
    public static string kProductIDBuyProPackCoins = "com.fenbelor.mouseninja.inapp.propackcoins";

    // Precios de los Productos
    [HideInInspector] public string price_basicPackCoins;
    [HideInInspector] public string price_proPackCoins;

    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static IAPManager Instance //Instancia para acceso en otros scripts
    {
        get; set;
    }

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        // This checks only the controller, while IsInitialized also requires the extension
        // provider.
        if (m_StoreController == null) {
            InitializePurchasing ();
        }
    }

    public void InitializePurchasing() {
        if (IsInitialized()) {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Consumable products can be bought again and again. Each purchase goes through
        // ProcessPurchase.
        builder.AddProduct(kProductIDBuyBasicPackCoins, ProductType.Consumable);    // Añade el Producto para poder comprar
        builder.AddProduct(kProductIDBuyProPackCoins, ProductType.Consumable);      // Añade el Producto para poder comprar

        // Initialisation is asynchronous and ends in OnInitialized or OnInitializeFailed. Until
        // then, buy and restore requests only log and return.
        UnityPurchasing.Initialize(this, builder);  // Inicializa Unity Purchasing
    }

    bool IsInitialized() {
        // Comprueba si ya fue inicializado previamente
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyBasicPackCoins() {
        // Compra el producto cuyo producto ID es el mismo que el de Google Play Store
        BuyProductID(kProductIDBuyBasicPackCoins);
    }

    public void BuyProPackCoins() {
        // Compra el producto cuyo producto ID es el mismo que el de Google Play Store
        BuyProductID(kProductIDBuyProPackCoins);
    }

    /// <summary>
    /// Does nothing but log when the store is not ready or the product is unknown or unavailable.
    /// </summary>
    void BuyProductID(string productId) {
        // Si el Plugin Purchasing fue inicializado previamente y se cumple alguna de las condiciones para que funcione.
        if (IsInitialized()) {
            // ... busca el producto y valida si esta disponible para comprar.
            Product product = m_StoreController.products.WithID(productId);

            // Si el producto esta disponible para comprar...
            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);            // ... compra el producto.
            } else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Se vuelve a obtener las compras realizadas en caso borren los datos del juego, esto solo funciona para Apple en este juego, a diferencia de Android 
    public void RestorePurchases() { 
        // Si el Plugin Purchasing no se inicializo previamente por algun problema de conexion, no continua.
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Si la plataforma es Apple...
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");

            // Obtiene un extensión apple.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Solicitud de restauración de las compras realizadas
            apple.RestoreTransactions((result) => { 
                // The result is only logged here. Restored purchases arrive through
                // ProcessPurchase.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // Se llama cuando Unity IAP se inicializa correctamente.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");

        // Asigna las variables generadas por Plugin Purchasing que representan
        // El plugin de compras store-specific y el subsistema de compras.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // The price strings stay null until initialisation succeeds, so any UI reading them before
        // then gets null.
        price_basicPackCoins = m_StoreController.products.WithID(kProductIDBuyBasicPackCoins).metadata.localizedPriceString;
        price_proPackCoins = m_StoreController.products.WithID(kProductIDBuyProPackCoins).metadata.localizedPriceString;
    }

    // Se llama cuando Unity IAP falla la inicialización.
    public void OnInitializeFailed(InitializationFailureReason error) {
        // Imprime el Error.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // Se llama cuando se ha realizado una compra.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // Exact ordinal match on the product id. The basic pack credits 1500 coins and the pro
        // pack 10000.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDBuyBasicPackCoins, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            MyGameManager.Instance.BuyCoins(1500);
        } else if (String.Equals(args.purchasedProduct.definition.id, kProductIDBuyProPackCoins, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            MyGameManager.Instance.BuyCoins(10000);
        } else {
            // An unrecognised product credits nothing, but it still falls through to Complete.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Retorna que la compra se ha realizado.
        return PurchaseProcessingResult.Complete;
    }

    // Se llama cuando la compra de un producto fallo. PurchaseFailureReason define en que problema se genero.
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // This logs the store-specific id, which can differ from the id used in ProcessPurchase.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
