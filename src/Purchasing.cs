/*
 * Singleton wrapper around Unity IAP that registers every id in Items as a non-consumable product,
 * starts purchases and restores, and raises OnPurchased when the store reports a purchase of a
 * listed id. Init must run first. The controller and extension provider arrive asynchronously in
 * OnInitialized, and until both are set, buy and restore calls only log a failure.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchasing : CrossSceneSingelton<Purchasing>, IStoreListener
{

    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Starts as a no-op delegate so ProcessPurchase can invoke it before anyone subscribes.
    /// </summary>
    public System.Action<string> OnPurchased = id => { return; };

    public string kProductIDNonConsumable = string.Empty;

    public List<string> Items = new List<string>() { "09922" };

    public void Init()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    private void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var item in Items)
        {
            builder.AddProduct(item, ProductType.NonConsumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNonConsumable(string id)
    {
        kProductIDNonConsumable = id;
        BuyProductID(kProductIDNonConsumable);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // Unknown ids and products the store marks unavailable only produce a log message;
            // OnPurchased is not raised for them, nor for failures reported to OnPurchaseFailed.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore runs only on iPhone and macOS players, through the Apple extension. Restored
        // transactions come back through ProcessPurchase, while the callback here only logs
        // whether the request succeeded.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log(result.ToString());
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        foreach (var item in Items)
        {
            // The comparison is ordinal and the loop stops at the first match, so a duplicate
            // entry in Items still raises OnPurchased only once.
            if (string.Equals(args.purchasedProduct.definition.id, item, System.StringComparison.Ordinal))
            {
                OnPurchased(item);
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                break;
            }
        }

        // Complete is returned for every product, listed or not, so the store finalizes the
        // transaction and will not redeliver it.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
