using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the non-consumable No-Ads product. A purchase's result goes to GameUICtrl.
/// </summary>
public class IAPManagerCtrl : IStoreListener
{
    private static IAPManagerCtrl Instance = null;

    private const string NoAdsProductId = "noads";

    private IStoreController StoreController = null;

    public IAPManagerCtrl GetInstance()
    {
        // As in ADManagerCtrl, the first instance this is called on is kept, and it connects to
        // the store once.
        if (Instance == null)
        {
            Instance = this;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(NoAdsProductId, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        return Instance;
    }

    public void BuyNoAds()
    {
        // Without a store connection the purchase fails at once.
        if (StoreController == null)
        {
            BuyFailed();
            return;
        }

        StoreController.InitiatePurchase(NoAdsProductId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        StoreController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // No store connection: BuyNoAds fails at once.
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        GameObject.Find("GameUI").GetComponent<GameUICtrl>().NoAdsItemBuySuccess();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        BuyFailed();
    }

    private void BuyFailed()
    {
        GameObject.Find("GameUI").GetComponent<GameUICtrl>().BuyFailed();
    }
}
