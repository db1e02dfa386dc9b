/*
 * Sets up Unity IAP for a single non-consumable product, checks receipts locally, and turns a
 * valid purchase into the NoAds flag kept in PlayerPrefs and StageData. Start restores the saved
 * flag and then starts store initialization. The store answers through OnInitialized, which fills
 * the static fields that IsInitialized checks. BuyProductID only starts a purchase once those are
 * set, and the result comes back in ProcessPurchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;

public class InAppManager : MonoBehaviour, IStoreListener
{
    //최초 생성된 인스턴스 담을 변수
    public static InAppManager instance = null;

    /// <summary>
    /// Static, so every InAppManager shares them: once one instance has initialized,
    /// InitializePurchasing on another returns at once.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;
    public const string productId1 = "no_ads_2000";

    private CrossPlatformValidator validator;

    private void Awake()
    {
        // 확인
        if (instance == null)
        {
            // 내자신을 연결
            instance = this;
        }
    }

    private void Start()
    {
        // Stored as 0 or 1; any nonzero value counts as purchased.
        int num = PlayerPrefs.GetInt("NoAds", 0);

        if(num == 0)
        {
            StageData.instance.NOADS = false;
        }
        else
        {
            StageData.instance.NOADS = true;
        }

        InitializePurchasing();
    }

    private bool IsInitialized() {
        return storeController != null && extensionProvider != null;
    }

    public void InitializePurchasing() {
        if (IsInitialized()) {
            return;
        }

        // The IDs table maps the product only to the Google Play store name.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(productId1, ProductType.NonConsumable, new IDs
        {
            {productId1, GooglePlay.Name },
        });

        // The app identifier goes to the validator so it can be compared with the one named in
        // each receipt.
        string appId = Application.identifier;
        //AppBundleId - 애플 사용 여부
        this.validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
            UnityChannelTangle.Data(), appId);

        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed; until
        // OnInitialized runs, BuyProductID only logs and returns.
        UnityPurchasing.Initialize(this, builder);
    }

    public void InAppBt2000()
    {
        BuyProductID(productId1);
    }

    public void BuyProductID(string productId) {
        // Store errors are caught and logged so that a button press can't throw out of this
        // method.
        try
        {
            if (IsInitialized())
            {
                Product p = storeController.products.WithID(productId);

                // WithID gives null for an id the builder never added.
                if(p != null && p.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", p.definition.id));
                    storeController.InitiatePurchase(p);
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
        catch(Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        storeController = sc;
        extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        //Purchasing set-up has not succeed.
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Starts true, so a receipt with no Google Play entries counts as valid.
        bool validPurchase = true;
        Product purchasedProduct = args.purchasedProduct;
        string productId = purchasedProduct.definition.id;

        //인앱 결제 영수증 체크
        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");

            foreach(IPurchaseReceipt prod in result)
            {
                GooglePlayReceipt google = prod as GooglePlayReceipt;
                if(null != google)
                {
                    // A cancelled or refunded Google order is treated like a failed check and
                    // clears the flag below.
                    if(google.purchaseState == GooglePurchaseState.Cancelled || google.purchaseState == GooglePurchaseState.Refunded)
                    {
                        validPurchase = false;
                    }
                }
            }
        }
        catch (IAPSecurityException)
        {
            validPurchase = false;
        }

        //검증 실패
        if(!validPurchase)
        {
            // Returning Complete even on failure tells the store the purchase is handled, so it is
            // not delivered again.
            PlayerPrefs.SetInt("NoAds", 0);
            StageData.instance.NOADS = false;
            return PurchaseProcessingResult.Complete;
        }

        //검증 성공
        switch (productId)
        {
            // productId1 is const, which is what lets it serve as a case label.
            case productId1:
                StageData.instance.NOADS = true;
                PlayerPrefs.SetInt("NoAds", 1);
                if(GameUI.instance != null)
                {
                    GameUI.instance.UpdateEndPanel();
                }

                // The banner is removed only if PlayManager says one is showing, and bannerOn is
                // cleared so state stays consistent.
                if(PlayManager.instance != null && PlayManager.instance.bannerOn)
                {
                    PlayManager.instance.bannerOn = false;
                    GoogleAdsManager.instance.CleanUpBanner();
                }
                break;
            default:
                break;
        }

        // Unknown product ids are also completed without granting anything.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
