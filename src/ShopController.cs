using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
/**
 * {@link http://docs.unity3d.com/Manual/UnityIAPSettingUp_Android.html}
 */
public class ShopController : MonoBehaviour, IStoreListener {

    public static ShopController instance;
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;
    private bool loaded;
    private int tries;
    private ConfigurationBuilder builder;

    private string kProductID_25Credits = "250_credits";
    private string kProductID_100Credits = "1000_credits";
    private string kProductID_500Credits = "5000_credits";
    private string kProductID_999Credits = "999_credits";
    private string kProductID_1000Credits = "10000_credits";
    private string kProductID_20000Coins = "20000_coins";
    private string kProductID_300000Coins = "300000_coins";
    private string kProductID_Galaxy = "15000_credits1000000_coins";

    private string kProductIDNonConsumable = "nonconsumable";
    private string kProductIDSubscription = "subscription";

    private string kProductNameApple_25Credits = "spacelife_250_credits";
    private string kProductNameApple_100Credits = "spacelife_1000_credits";
    private string kProductNameApple_500Credits = "spacelife_5000_credits";
    private string kProductNameApple_999Credits = "spacelife_999_credits";
    private string kProductNameApple_1000Credits = "spacelife_10000_credits";
    private string kProductNameApple_20000Coins = "spacelife_20000_coins";
    private string kProductNameApple_300000Coins = "spacelife_300000_coins";
    private string kProductNameApple_Galaxy = "spacelife_galaxy_pack";

    private string kProductNameAppleNonConsumable = "com.unity3d.test.services.purchasing.nonconsumable";
    private string kProductNameAppleSubscription = "com.unity3d.test.services.purchasing.subscription";


    private string kProductNameGooglePlay_25Credits = "250_credits";
    private string kProductNameGooglePlay_100Credits = "1000_credits";
    private string kProductNameGooglePlay_500Credits = "5000_credits";
    private string kProductNameGooglePlay_999Credits = "999_credits";
    private string kProductNameGooglePlay_1000Credits = "10000_credits";
    private string kProductNameGooglePlay_20000Coins = "20000_coins";
    private string kProductNameGooglePlay_300000Coins = "300000_coins";
    private string kProductNameGooglePlay_Galaxy = "galaxy_pack";

    private string kProductNameGooglePlayNonConsumable = "com.unity3d.test.services.purchasing.nonconsumable";
    private string kProductNameGooglePlaySubscription = "com.unity3d.test.services.purchasing.subscription";

    // Use this for initialization
    void Start() {

        if (!ShopController.instance) {
            ShopController.instance = this;
        }

        Debug.Log("Starting Shop");

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null) {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }
    public void InitializePurchasing() {
        // If we have already connected to Purchasing ...
        if (IsInitialized()) {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kProductID_25Credits, ProductType.Consumable, new IDs(){
                { kProductNameApple_25Credits, AppleAppStore.Name },
                { kProductNameGooglePlay_25Credits, GooglePlay.Name },
            });
        builder.AddProduct(kProductID_100Credits, ProductType.Consumable, new IDs(){
				{ kProductNameApple_100Credits, AppleAppStore.Name },
                { kProductNameGooglePlay_100Credits, GooglePlay.Name },
		});
        builder.AddProduct(kProductID_500Credits, ProductType.Consumable, new IDs(){
				{ kProductNameApple_500Credits, AppleAppStore.Name },
                { kProductNameGooglePlay_500Credits, GooglePlay.Name },
		});
        builder.AddProduct(kProductID_999Credits, ProductType.Consumable, new IDs(){
				{ kProductNameApple_999Credits, AppleAppStore.Name },
                { kProductNameGooglePlay_999Credits, GooglePlay.Name },
		});
        builder.AddProduct(kProductID_1000Credits, ProductType.Consumable, new IDs(){
				{ kProductNameApple_1000Credits, AppleAppStore.Name },
                { kProductNameGooglePlay_1000Credits, GooglePlay.Name },
		});
        builder.AddProduct(kProductID_20000Coins, ProductType.Consumable, new IDs(){
				{ kProductNameApple_20000Coins, AppleAppStore.Name },
                { kProductNameGooglePlay_20000Coins, GooglePlay.Name },
		});
        builder.AddProduct(kProductID_300000Coins, ProductType.Consumable, new IDs(){
				{ kProductNameApple_300000Coins, AppleAppStore.Name },
                { kProductNameGooglePlay_300000Coins, GooglePlay.Name },
		});
        builder.AddProduct(kProductID_Galaxy, ProductType.Consumable, new IDs(){
				{ kProductNameApple_Galaxy, AppleAppStore.Name },
                { kProductNameGooglePlay_Galaxy, GooglePlay.Name },
		});

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized() {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    //  
    // --- IStoreListener
    //
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        loaded = true;
    }
    public void OnInitializeFailed(InitializationFailureReason error) {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        Analytics.LogException("OnInitializeFailed InitializationFailureReason:" + error, false);

        tries++;
        if (tries >= 3) {
            loaded = true;
        } else {
            InitializePurchasing();
        }
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // A consumable product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, kProductID_25Credits, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCredits(250);
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductID_100Credits, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCredits(1000);
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductID_500Credits, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCredits(5000);
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductID_999Credits, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCredits(999);
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductID_1000Credits, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCredits(10000);
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductID_20000Coins, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCoins(20000);
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductID_300000Coins, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCoins(300000);
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductID_Galaxy, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseGalaxy();
        // Or ... a non-consumable product has been purchased by this user.
		}else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... a subscription product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}else {
            // Or ... an unknown product has been purchased by this user.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            MsgManager.showError(TextLang.get("purchase_failed_try_again"));
            Analytics.LogException(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id), false);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }
    private void OnPurchaseCredits(int credits) {
        RewardAttr rewards = RewardAttr.build("credits=" + credits);
        RewardScreen.show(rewards, true);
        Analytics.LogEvent("IAp_buy_package", "Credits",  1);
    }
    private void OnPurchaseCoins(int money) {
        RewardAttr rewards = RewardAttr.build("coins=" + money);
        RewardScreen.show(rewards, true);
        Analytics.LogEvent("IAp_buy_package", "Coins",  1);
    }
    private void OnPurchaseGalaxy() {

        RewardAttr rewards = RewardAttr.build("coins=" + (1000000));
        RewardScreen.show(rewards, true);

        rewards = RewardAttr.build("credits=" + (15000));
        RewardScreen.show(rewards, true);

        Analytics.LogEvent("IAp_buy_package", "GalaxyPack", 1);
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId,
            failureReason)
            );
        MsgManager.showError(TextLang.get("purchase_failed") + ", " + failureReason.ToString());
        Analytics.LogException(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId,
            failureReason), false);
    }
    public string getPrice(string productId) {
        if (IsInitialized()) {
            Product p = m_StoreController.products.WithID(productId);
            if (p != null && p.availableToPurchase) {
                return p.metadata.localizedPriceString;
            }
        }
        return TextLang.get("not_initialized");
    }
    public bool RestorePurchases() {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            Analytics.LogException("RestorePurchases FAIL. Not initialized.", false);
            return false;
        }
        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            Analytics.LogException("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, false);
            return false;
        }
        return true;
    }
    public void BuyProductID(string productId) {
        // If Purchasing has been initialized ...

        try {
            if (IsInitialized()) {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase) {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else {
                    MsgManager.showError(TextLang.get("purchase_failed_not_available"));
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    Analytics.LogException("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase " + productId, false);
                }
            }
            // Otherwise ...
            else {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
                MsgManager.showError(TextLang.get("purchase_failed_system"));
                Debug.Log("BuyProductID FAIL. Not initialized.");
                Analytics.LogException("BuyProductID FAIL. System Not initialized, product " + productId, false);
            }
        } catch (Exception e) {
            MsgManager.showError(TextLang.get("purchase_failed_exception"));
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            Analytics.LogException("BuyProductID: FAIL. Exception during purchase " + productId, false);
        }
    }
    public bool SystemLoaded() {
        return loaded;
    }
}
