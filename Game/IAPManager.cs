/*
 * Wraps Unity IAP. InitializePurchasing registers product IDs, and the store's OnInitialized
 * callback stores the controller and extensions that BuyProductID and RestorePurchases require, so
 * both do nothing until that callback arrives. Outcomes go to the MainMenuManager on the object
 * tagged "GM": a success passes it the receipt, and a failure makes the menu touchable again.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using SimpleJSON;


public class IAPManager : ISingleton<IAPManager>, IStoreListener
{
    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private bool _enable = false;
    private static Action<bool> jp;

    private void Awake()
    {
        _enable = true;
    }

    public void InitializePurchasing(List<string> iapitems)
    {
        // The early return applies only while _enable is false, that is before Awake has run;
        // after that, every call rebuilds the configuration and initializes again.
        if (!_enable)
        {
            if (IsInitialized())
            {
                return;
            }
        }

        // 구입하기 초기화
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // 구글용, 애플용
        foreach (string temp in iapitems)
        {
            // The same ID is used for both stores, so each product needs an identical identifier
            // in Google Play and the App Store.
            IDs ids = new IDs
            {
                { temp, GooglePlay.Name},
                { temp, AppleAppStore.Name}
            };

            builder.AddProduct(temp, ProductType.Consumable, ids);
        }

        // Initialization is asynchronous, and its result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    //스토어에서 구매한다 
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // Unknown or unavailable IDs are dropped silently, with no callback.
            Product product = m_StoreController.products.WithID(productId);

            // 구매 가능 확인
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
            }
        }
        else
        {
        }
    }


    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restoring is only attempted on iOS and macOS players, and the restore result is not
        // used.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {

            });
        }
        else
        {
        }
    }


    //
    //  --- IStoreListener 콜백 메소드 ---
    //


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>().SetTouchable(true);
    }

    // 반환값이 PurchaseProcessingResult인 이유는, 만일 불완전한 결제가 있을 경우 스토어가 또 다시 결제를 시도하기  때문입니다. 
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>().CallbackIAP(args.purchasedProduct.receipt);

        // Complete tells the store the purchase is finished as soon as the receipt has been handed
        // over.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>().SetTouchable(true);
    }
}
