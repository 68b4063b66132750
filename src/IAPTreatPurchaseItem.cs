/*
 * Shows one IAP treat product from an IAPDataRow and handles buying it as a gift. RenderView fills
 * the image, the title, the price and a description with the bonus added, and stores the row that
 * BuyItem reads later. BuyItem bumps limited-item counters, shows the purchase-success window with
 * the bonus rewards and adds to VIP spending. SendPurchase then sends the treat through PlayFab to
 * WIAPTreat.visitingPlayfabId. ProductPurchaseSuccessHandler runs BuyItem only for the stored
 * product.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Google2u;
using Lean.Localization;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Windows.AllScene;
using System;

public class IAPTreatPurchaseItem : MonoBehaviour
{
    public Image itemImage;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI btnText;
    public Button actionBtn;

    /// <summary>
    /// Set by RenderView; BuyItem and the handler depend on it.
    /// </summary>
    private IAPDataRow iapData;

    void Awake()
    {
    }

    void OnDestroy()
    {
        if (Core.isQuitting)
            return;
    }
	
	public void RenderView(IAPDataRow iapData)
    {
        // set item image
        itemImage.sprite = Core.Instance.windowAtlas[iapData._ProductID];
        // Scales the sprite to fit a 100 by 100 area.
        Utilities.FitImageIntoRect(itemImage, 100, 100);

        // set texts
        titleText.text = iapData._Name;

        descText.text = string.Empty;


        // desc text
        string[] infos = iapData._Info.ToArray();
        int[] baseAmounts = new int[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            // An entry such as "Type +100" splits into "Type" and "100". The lowercased type picks
            // the icon.
            string[] typeAndAmount = infos[i].Split(new string[] { " +" }, StringSplitOptions.None);
            int amount = int.Parse(typeAndAmount[1]);
            baseAmounts[i] = amount;
            amount = Mathf.FloorToInt(amount);
            // The bonus is a fraction of the amount, cut toward zero: 100 with a bonus of 0.25
            // shows +125.
            infos[i] = Utilities.GetIcon(typeAndAmount[0].ToLower()) + "+" + Utilities.AddCommas(amount + (int)(amount * iapData._Bonus));
        }  
        descText.text = string.Join(",", infos);


        // button text
        actionBtn.GetComponentInChildren<TextMeshProUGUI>().text = "$ " + iapData._Price;

        // Stored last, after every field is filled.
        this.iapData = iapData;
    }

    public void OnButtonClicked(string btnName)
    {
        switch (btnName)
        {
            case "buy":
                BuyItem();
                break;
        }
    }

    public void BuyItem()
    {
        for (int i = 0; i < iapData._Requirement.Count; i++)
        {
            string requirement = iapData._Requirement[i];
            // A requirement like "limited:Name" adds 1 to the counter of the name after the colon.
            if (requirement.Contains("limited"))
            {
                string[] splited = requirement.Split(':');
                string limitedItemName = splited[1];
                Core.Instance.limitedItemManager.TryAddCounter(limitedItemName, 1);
            }
        }

        // show api
        List<RegularData> regularDataList = new List<RegularData>();

        // collect those datas
        for (int i = 0; i < iapData._Info.Count; i++)
            regularDataList.AddRange(Utilities.ParseRegular(iapData._Info[i], ParseRegularFormat.NormalWithAmountPlus));

        // bonus
        if (iapData._Bonus > 0)
            for (int i = 0; i < regularDataList.Count; i++)
                regularDataList[i] = new RegularData { type = regularDataList[i].type, amount = Mathf.FloorToInt(regularDataList[i].amount + (regularDataList[i].amount) * iapData._Bonus), name = regularDataList[i].name, texture = regularDataList[i].texture };

        // The success window and the spending total are handled before SendPurchase starts its
        // request, so they do not wait on the PlayFab result.
        Core.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData
        {
            imgTextureName = iapData._ProductID,
            itemName = iapData._Name,
            rewards = regularDataList
        });
        Core.Instance.vipRewardManager.AddTotalSpending(iapData._Price);

        SendPurchase();
    }

    void SendPurchase()
    {
        WInfo winfo = Core.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);

        // The loading dialog turns into a closeable message whether the send succeeds or fails.
        Core.Instance.playfabManager.SendIAPTreat(WIAPTreat.visitingPlayfabId, iapData._ProductID, result =>
        {
            winfo.SetIsLoading(false);
            string message = LeanLocalization.GetTranslationText("social_send_success");
            winfo.SetMessage(message);
            winfo.SetCloseable(true);
        }, 
        error =>
        {
            Debug.LogWarning("IAPTreatPurchaseItem.SendIAPTreat() Error : " + error);
            winfo.SetIsLoading(false);
            string message = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
            winfo.SetMessage(message);
            winfo.SetCloseable(true);
        });
    }

    void ProductPurchaseSuccessHandler(string productID)
    {
        // The ID must match the stored product, so a purchase of another product does not grant
        // this item.
        if (iapData != null && productID == iapData._ProductID)
        {
            BuyItem();
            Core.Instance.analyticsManager.TrackEvent("Buy IAPTreat", new Dictionary<string, object> { { "PurchaseID", productID } });
        }
    }
}
