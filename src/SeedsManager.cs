/*
 * A MonoBehaviour that keeps an in-app message load flag and a pending IAP data row, and logs each
 * in-app message callback with its campaign name. When a purchase succeeds for the product in
 * purchasingData, it adds the row's limited-item counters, shows a purchase success window with
 * the rewards parsed from the row, and adds the row's price to VIP spending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;
using Elvevan.HM4;

public class SeedsManager : MonoBehaviour
{
    public const string CAMPAIGN_NAME = "example-interstitial";

    public bool isLoadedSuccess = false;

    public IAPDataRow purchasingData = null;

    void Start()
    {
        isLoadedSuccess = false;
    }

    void OnDisable()
    {
        if (Core.isQuitting) return;
    }

    void OnInAppMessageClickedWithDynamicPrice(string campaignName, decimal price)
    {
        Debug.Log("OnInAppMessageClickedWithDynamicPrice:" + campaignName + ",price:" + price);
    }

    void OnInAppMessageDismissed(string campaignName)
    {
        Debug.Log("OnInAppMessageDismissed:" + campaignName);

        // Dismissing the message drops the pending row, so a later purchase callback no longer
        // matches it.
        purchasingData = null;
    }

    void OnInAppMessageClicked(string campaignName)
    {
        Debug.Log("OnInAppMessageClicked:" + campaignName);
    }

    void OnInAppMessageShownInsuccessfully(string campaignName)
    {
        Debug.Log("OnInAppMessageShownInsuccessfully:" + campaignName);
    }

    void OnInAppMessageShownSuccessfully(string campaignName)
    {
        Debug.Log("OnInAppMessageShownSuccessfully:" + campaignName);
    }

    void OnNoInAppMessageFound(string campaignName)
    {
        Debug.Log("OnNoInAppMessageFound:" + campaignName);
    }

    void OnInAppMessageLoadSucceeded(String campaignName)
    {
        isLoadedSuccess = true;

        Debug.Log("OnInAppMessageLoadSucceeded:" + campaignName);
    }

    public bool ShowInApp(string campaignName, IAPDataRow iapData)
    {
        return false;
    }

    public void ProductPurchaseSuccessHandler(string productID)
    {
        // Grants the items only when a row is pending and its product ID matches the purchased
        // one.
        if (purchasingData != null && productID == purchasingData._ProductID)
        {
            BuyItem();
        }
    }

    /// <summary>
    /// Uses purchasingData, which must not be null; ProductPurchaseSuccessHandler checks this
    /// before calling.
    /// </summary>
    void BuyItem()
    {
        for (int i = 0; i < purchasingData._Requirement.Count; i++)
        {
            string currentRequirement = purchasingData._Requirement[i];
            // A requirement such as "limited:lantern" adds one to the counter named by the text
            // after the first colon, here "lantern".
            if (currentRequirement.Contains("limited"))
            {
                string itemName = currentRequirement.Split(':')[1];
                Core.Instance.limitedItemManager.TryAddCounter(itemName, 1);
            }
        }
        List<RegularData> finalRewards = new List<RegularData>();
        for (int i = 0; i < purchasingData._Info.Count; i++)
        {
            string currentInfo = purchasingData._Info[i];

            // Every info string can produce several rewards, and all of them are gathered into one
            // list for the success window.
            List<RegularData> regularDatas = Utilities.ParseRegular(currentInfo, ParseRegularFormat.NormalWithAmountPlus);
            finalRewards.AddRange(regularDatas);
        }

        Core.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData()
        {
            imgTextureName = purchasingData._ProductID,
            itemName = purchasingData._Name,
            rewards = finalRewards
        });

        Core.Instance.vipRewardManager.AddTotalSpending(purchasingData._Price);
    }
}
