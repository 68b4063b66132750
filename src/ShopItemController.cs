/*
 * Fills one shop tile from a booster row or an in-app purchase row and handles quantity, discounts
 * and buying. wShop, discountPercentage and stickerText must be set before Init is called.
 * OnButtonClick turns a button action into a quantity change, a confirmation, a store purchase or
 * a tooltip. BuyItem charges, grants rewards and calls Init again so maxBuyCount and stock text
 * stay current. The static handlers grant in-app rewards from a product id alone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using Google2u;
using System;
using System.Collections.Generic;

public class ShopItemController : MonoBehaviour
{
    public TextMeshProUGUI itemNameText;

    public GameObject boosterInfoPanel;
    public TextMeshProUGUI boosterPriceText;
    public TextMeshProUGUI boosterCountText;
    public GameObject boosterLeftButton;
    public GameObject boosterRightButton;

    public Image itemImageBG;
    public Image itemImage;
    public GameObject infoButton;

    public Button buyButton;
    public TextMeshProUGUI buyButtonText;

    public GameObject descPanel;
    public TextMeshProUGUI descText;

    public Transform tagDummyTr;

    public GameObject valueBG;
    public TextMeshProUGUI valueText;
    public Image purchaseDouble;

    [HideInInspector] public WShop wShop;

    public float multiplier;

    public GameObject coret;
    public TextMeshProUGUI discountPrice;
    public GameObject discountSticker;
    public TextMeshProUGUI discountText;
    [HideInInspector] public float discountPercentage;
    [HideInInspector] public string stickerText;

    /// <summary>
    /// Quantity picked for a booster purchase. Init overwrites it, and BuyItem multiplies the unit
    /// price by it.
    /// </summary>
    public int buyCount = 1;
    /// <summary>
    /// Recomputed on every booster Init from the balance, limited stock and crate rule. BuyItem
    /// reads the value from the last Init to refuse a purchase when it is below 1.
    /// </summary>
    int maxBuyCount = 1;

    public enum ShopItemType { Amulet, IAP }
    /// <summary>
    /// Selects which of boosterData or iapData the click and buy paths read.
    /// </summary>
    ShopItemType shopItemType;
    BoosterDataRow boosterData;
    IAPDataRow iapData;

    void Awake()
    {

    }

    void OnDestroy()
    {
        if (Core.isQuitting)
            return;
    }

    public void Init(BoosterDataRow data, int buyCount = 1)
    {
        this.boosterData = data;

        if (Core.Instance.dialogueManager.currentDialogueId == 19 && data._Name == "Rory's Sandwich")
            buyButton.name = "Buy Button (Rory's Sandwich)";

        // Undiscounted total shown in boosterPriceText. For example, 3 units at 150 gives 450.
        int totalPrice = buyCount * data._Price;
        if (data._PriceType == "money")
        {
            itemImageBG.sprite = Core.Instance.windowAtlas["slot1"];
            // Number of units affordable at the discounted unit price. For example, 1000 coins,
            // price 150 and 20% discount give 1000 / 120 = 8.33, floored to 8.
            maxBuyCount = (int)Math.Floor(Core.Instance.coinsManager.GetValue() / (data._Price * ((100 - discountPercentage) / 100)));
        }
        else
        {
            maxBuyCount = Mathf.FloorToInt(Core.Instance.gemsManager.GetValue() / (data._Price * ((100 - discountPercentage) / 100f)));
            itemImageBG.sprite = Core.Instance.windowAtlas["slot6"];
        }


        // A requirement of the form "limited:<name>" caps the quantity at the item's remaining
        // stock. Split(':')[1] is the text between the first and second colon.
        for (int i = 0; i < boosterData._ShopRequirement.Count; i++)
        {
            string req = boosterData._ShopRequirement[i];
            
            if (req.Contains("limited"))
            {
                string itemName = req.Split(':')[1];
                int availableCount = Core.Instance.limitedItemManager.GetAvailableCount(itemName);

                maxBuyCount = Mathf.Min(maxBuyCount, availableCount);
            }
        }

        // Crates can be bought only one at a time, so the right arrow never appears for them.
        if (boosterData._Type == "crate")
        {
            maxBuyCount = Mathf.Min(maxBuyCount, 1);
        }

        shopItemType = ShopItemType.Amulet;
        // The localization key is the name in snake case with apostrophes removed.
        itemNameText.text = Lean.Localization.LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(data._Name).Replace("'", string.Empty));
        boosterInfoPanel.SetActive(true);
        infoButton.SetActive(true);
        boosterPriceText.text = Utilities.GetIcon(data._PriceType) + Utilities.AddCommas(totalPrice);
        boosterCountText.text = buyCount.ToString();
        // The arrows appear only when the quantity can still go down (above 1) or up (below
        // maxBuyCount).
        boosterLeftButton.SetActive(buyCount > 1);
        boosterRightButton.SetActive(buyCount < maxBuyCount);
        if (data._Type == "event")
        {
            itemImage.sprite = Core.Instance.windowAtlas[Utilities.TitleCaseToSnakeCase(data._Name)];
        }
        else
        {
            itemImage.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(data._Name)];
        }
        itemImage.SetNativeSize();
        Vector2 temp = itemImage.rectTransform.sizeDelta;
        // Enlarged by 1.2 from native size before being fitted into a 130 by 130 box.
        itemImage.rectTransform.sizeDelta = new Vector2(temp.x * 1.2f, temp.y * 1.2f);
        Utilities.FitImageIntoRect(itemImage, 130, 130);
        descPanel.SetActive(false);
        purchaseDouble.gameObject.SetActive(false);
        valueBG.SetActive(false);

        // Stored after the labels were built from the parameter, so OnButtonClick steps from this
        // value.
        this.buyCount = buyCount;

        // Init runs again after every quantity change and purchase. Without this, each run would
        // add one more handler.
        buyButton.onClick.RemoveAllListeners();

        if (Utilities.CheckRequirements(boosterData._ShopRequirement))
        {
            // An unaffordable item still gets the buy handler, but with a red button. BuyItem then
            // shows the not-enough notice instead of charging.
            buyButton.image.sprite = Core.Instance.windowAtlas[maxBuyCount < 1 ? "btn_red" : "btn_blue"];

            buyButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("buy");
            buyButton.onClick.AddListener(() =>
            {
                OnButtonClick("buy");
            });
        }
        else
        {
            string requirement = Utilities.GetNotPassedRequirement(boosterData._ShopRequirement);
            // When the failing requirement is a limited item and its stock is gone, the button
            // reads "purchased". Any other failing requirement reads "locked" and opens a tooltip
            // with the unmet requirement.
            if (requirement.Contains("limited"))
            {
                var limitedType = Core.Instance.limitedItemManager.GetLimitedType(requirement.Substring(requirement.IndexOf(':') + 1));
                var isAvailableStock = Core.Instance.limitedItemManager.IsStockAvailable(requirement.Substring(requirement.IndexOf(':') + 1));

                if (!isAvailableStock)
                {
                    buyButton.onClick.AddListener(() =>
                    {
                        OnButtonClick("purchased");
                    });
                    buyButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("purchased");
                }
            }
            else
            {
                buyButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("locked");
                buyButton.onClick.AddListener(() =>
                {
                    OnButtonClick("locked");
                });
            }

            buyButton.image.sprite = Core.Instance.windowAtlas["btn_red"];
        }

        if (WShop.HasDiscount())
        {
            coret.SetActive(discountPercentage > 0f);
            discountPrice.gameObject.SetActive(discountPercentage > 0f);
            // The discounted total is rounded up. For example, 3 units at 125 with 15% off gives
            // 318.75, shown as 319.
            if (discountPercentage > 0f)
                discountPrice.text = Utilities.GetIcon(data._PriceType) + Math.Ceiling(buyCount * data._Price * ((100 - discountPercentage) / 100f)) + string.Empty;
            discountText.gameObject.SetActive(!string.IsNullOrEmpty(stickerText));
            discountSticker.SetActive(!string.IsNullOrEmpty(stickerText));
            if (!string.IsNullOrEmpty(stickerText))
            {
                discountText.text = stickerText;
                // The sticker template may hold {discount}, replaced by the percentage, and
                // {limited}, replaced by the remaining and total stock.
                discountText.text = discountText.text.Replace("{discount}", discountPercentage + string.Empty);

                string requirement = null;
                // If several limited requirements exist, the last one in the list supplies the
                // stock numbers.
                for (int i = 0; i < boosterData._ShopRequirement.Count; i++)
                {
                    if (boosterData._ShopRequirement[i].Contains("limited"))
                    {
                        requirement = boosterData._ShopRequirement[i];
                    }
                }

                if (!string.IsNullOrEmpty(requirement))
                {
                    var itemName = requirement.Substring(requirement.IndexOf(':') + 1);
                    var totalCount = Core.Instance.limitedItemManager.GetLimitedTotalCount(itemName);
                    var currentCount = Core.Instance.limitedItemManager.GetCurrentCount(itemName);
                    // Shows the remaining stock over the total. For example, a total of 10 with 3
                    // counted shows "7/10".
                    discountText.text = discountText.text.Replace("{limited}", totalCount - currentCount + "/" + totalCount);
                }
            }
        }

        // Rows flagged hidden are still laid out but their tile is switched off.
        gameObject.SetActive(!boosterData._HideInShop);
    }



    public void Init(IAPDataRow data, float multiplier = 1f)
    {
        this.iapData = data;
        this.multiplier = multiplier;

        // The first purchase of a product is the one with no record under its product id. The
        // double badge is shown only then.
        bool firstTime = SaveManager.playerData.purchasedIAPs.Find(x => x.id == data._ProductID) == null;
        itemImageBG.sprite = Core.Instance.windowAtlas["slot6"];
        shopItemType = ShopItemType.IAP;
        itemNameText.text = Lean.Localization.LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(data._Name).Replace("'", string.Empty));
        boosterInfoPanel.SetActive(false);
        infoButton.SetActive(false);
        itemImage.sprite = Core.Instance.windowAtlas[data._ProductID];
        itemImage.SetNativeSize();
        Utilities.FitImageIntoRect(itemImage, 150, 150);
        descPanel.SetActive(true);
        coret.SetActive(false);
        discountText.gameObject.SetActive(false);
        discountPrice.gameObject.SetActive(false);
        discountSticker.SetActive(false);
        purchaseDouble.gameObject.SetActive(firstTime);

        string description;
        if (data._Type == "event" && !string.IsNullOrEmpty(data._Description))
        {
            description = data._Description;
        }
        else
        {
            // Each info entry is "<reward name> +<amount>". Text before " +" picks the icon and
            // int.Parse reads the number after it.
            string[] output = data._Info.ToArray();
            int[] values = new int[output.Length];

            for (int i = 0; i < output.Length; i++)
            {
                string[] temp = output[i].Split(new string[] { " +" }, StringSplitOptions.None);
                int amount = int.Parse(temp[1]);

                values[i] = amount;

                // The multiplier is applied first and the bonus is added on top, each floored. For
                // example, 100 with multiplier 1.5 and bonus 0.1 gives 150 + 15 = 165.
                amount = Mathf.FloorToInt(amount * multiplier);
                if (iapData._Bonus > 0f)
                {
                    amount += Mathf.FloorToInt(amount * iapData._Bonus);
                }

                output[i] = Utilities.GetIcon(temp[0].ToLower().Replace(' ', '_')) + "+" + Utilities.AddCommas(amount);

            }
            description = string.Join("  ", output);
        }

        descText.text = description;

        // btnRed stays true, so an IAP whose requirements pass always gets the btn_blue sprite.
        bool btnRed = true;
        buyButton.onClick.RemoveAllListeners();
        if (Utilities.CheckRequirements(iapData._Requirement))
        {
            buyButton.onClick.AddListener(() =>
            {
                OnButtonClick("buy");
            });
            // The label is the row's price with a dollar sign, not a localized store price.
            buyButtonText.text = "$" + data._Price;
            buyButton.image.sprite = Core.Instance.windowAtlas[btnRed ? "btn_blue" : "btn_red"];
        }
        else
        {
            string requirement = Utilities.GetNotPassedRequirement(iapData._Requirement);
            if (requirement.Contains("limited"))
            {
                var limitedType = Core.Instance.limitedItemManager.GetLimitedType(requirement.Substring(requirement.IndexOf(':') + 1));
                var isAvailableStock = Core.Instance.limitedItemManager.IsStockAvailable(requirement.Substring(requirement.IndexOf(':') + 1));

                if (!isAvailableStock)
                {
                    buyButton.onClick.AddListener(() =>
                    {
                        OnButtonClick("purchased");
                    });
                    buyButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("purchased");
                }
            }
            else
            {
                buyButton.onClick.AddListener(() =>
                {
                    OnButtonClick("locked");
                });
                buyButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("locked");
            }
            buyButton.image.sprite = Core.Instance.windowAtlas["btn_red"];
        }


        // The popular and best value tags are single objects owned by WShop, moved under this
        // tile's tagDummyTr. A tile with that sticker initialized later takes the tag away. The
        // tag is hidden while the first purchase double badge is showing.
        if (!string.IsNullOrEmpty(data._Sticker))
        {
            switch (data._Sticker)
            {
                case "Most Popular!":
                    wShop.mostPopularTag.SetActive(!purchaseDouble.gameObject.activeSelf);
                    wShop.mostPopularTag.transform.SetParent(tagDummyTr, false);
                    wShop.mostPopularTag.transform.localPosition = Vector3.zero;
                    break;
                case "Best Value!":
                    wShop.bestValueTag.SetActive(!purchaseDouble.gameObject.activeSelf);
                    wShop.bestValueTag.transform.SetParent(tagDummyTr, false);
                    wShop.bestValueTag.transform.localPosition = Vector3.zero;
                    break;
            }
        }

        if (multiplier > 1f)
        {
            valueBG.SetActive(true);
            // Rounded to one decimal place, so a multiplier of 1.5 shows "x1.5" and 2 shows "x2".
            valueText.text = "x" + Math.Round(multiplier, 1);
        }
        else
            valueBG.SetActive(false);

        // IAP discount display depends on a seasonal event being active, while booster discounts
        // depend on WShop.HasDiscount.
        if (SeasonalManager.HasEvent)
        {
            coret.SetActive(discountPercentage > 0f);
            discountPrice.gameObject.SetActive(discountPercentage > 0f);
            if (discountPercentage > 0f)
                discountPrice.text = "$" + Math.Ceiling(buyCount * data._Price * ((100 - discountPercentage) / 100f)) + string.Empty;
            discountSticker.SetActive(!string.IsNullOrEmpty(stickerText));
            discountText.gameObject.SetActive(!string.IsNullOrEmpty(stickerText));
            if (!string.IsNullOrEmpty(stickerText))
            {
                discountText.text = stickerText;
                discountText.text = discountText.text.Replace("{discount}", discountPercentage + string.Empty);

                string requirement = null;
                for (int i = 0; i < data._Requirement.Count; i++)
                {
                    if (data._Requirement[i].Contains("limited"))
                    {
                        requirement = data._Requirement[i];
                    }
                }

                if (!string.IsNullOrEmpty(requirement))
                {
                    var itemName = requirement.Substring(requirement.IndexOf(':') + 1);
                    var totalCount = Core.Instance.limitedItemManager.GetLimitedTotalCount(itemName);
                    var currentCount = Core.Instance.limitedItemManager.GetCurrentCount(itemName);
                    discountText.text = discountText.text.Replace("{limited}", totalCount - currentCount + "/" + totalCount);
                }
            }
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "right":
                // The prefix operator changes buyCount before Init reads it, and Init stores the
                // same value again.
                Init(boosterData, ++buyCount);
                break;

            case "left":
                Init(boosterData, --buyCount);
                break;

            case "buy":
                string message = string.Empty;
                if (shopItemType == ShopItemType.Amulet)
                {
                    // The confirmation message quotes the discounted total whenever a discount is
                    // set, otherwise the regular total. BuyItem runs only when the player
                    // confirms.
                    message = Lean.Localization.LeanLocalization.GetTranslationText("buy_info")
                                .Replace("{0}", buyCount + " " + itemNameText.text)
                                .Replace("{1}", discountPercentage > 0f ? discountPrice.text : boosterPriceText.text);
                    Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(Lean.Localization.LeanLocalization.GetTranslationText("confirm"), message, BuyItem, null));
                }
                else // IsIAP
                {
                    // In test mode the reward is granted at once. The purchase record is added
                    // after BuyItem, so BuyItem still treats this as a first purchase and doubles
                    // it.
                    if (Elvevan.HM4.Settings.testIapAndAds)
                    {
                        BuyItem();
                        SaveManager.playerData.purchasedIAPs.Add(new IAPPurchaseData { id = iapData._ProductID, purchaseDate = Core.Instance.timeManager.serverTime });
                        SaveManager.SaveGame();
                    }
                    else
                    {
                        // In normal mode the purchase goes to the store, and nothing is granted
                        // here.
                        Core.Instance.ASCManager.BuyProduct(iapData._ProductID);
                    }
                }
                break;

            case "locked":
                string requirement = string.Empty;

                if (shopItemType == ShopItemType.Amulet)
                {
                    requirement = Lean.Localization.LeanLocalization.GetTranslationText("requirement") + ": " + Utilities.GetRequirementNeededDescription(boosterData._ShopRequirement);
                }
                else
                {
                    requirement = Lean.Localization.LeanLocalization.GetTranslationText("requirement") + ": " + Utilities.GetRequirementNeededDescription(iapData._Requirement);
                }
                // The tooltip is anchored at the buy button and lists the requirement that is
                // still unmet.
                Core.Instance.tooltipManager.ShowTooltip(Lean.Localization.LeanLocalization.GetTranslationText("locked"), requirement, buyButton.transform.position, width: 200);
                break;

            case "purchased":

                Core.Instance.tooltipManager.ShowTooltip(Lean.Localization.LeanLocalization.GetTranslationText("purchased"), string.Empty, buyButton.transform.position, width: 200);
                break;
        }
    }

    public void BuyItem()
    {
        if (shopItemType == ShopItemType.Amulet)
        {
            int price = boosterData._Price;
            if (WShop.HasDiscount())
            {
                // The discount is rounded up per unit before multiplying by the quantity. For
                // example, 125 with 15% off becomes 106.25, charged as 107 per unit.
                price = (int)Math.Ceiling(price * ((100 - discountPercentage) / 100f));
            }

            if (boosterData._PriceType == "money")
            {
                // Uses maxBuyCount from the last Init and does not read the balance again at this
                // point.
                if (maxBuyCount < 1)
                {
                    Core.Instance.coinsManager.ShowNotEnoughInfo(false);
                    return;
                }
                Core.Instance.coinsManager.Subtract(buyCount * price);
            }
            else
            {
                if (maxBuyCount < 1)
                {
                    Core.Instance.gemsManager.ShowNotEnoughInfo();
                    return;
                }
                Core.Instance.gemsManager.Subtract(buyCount * price);
            }

            for (int i = 0; i < boosterData._ShopRequirement.Count; i++)
            {
                string req = boosterData._ShopRequirement[i];

                if (req.Contains("limited"))
                {
                    string itemName = req.Split(':')[1];

                    // Each unit bought counts against the limited stock.
                    Core.Instance.limitedItemManager.TryAddCounter(itemName, buyCount);
                }
            }

            if (boosterData._Type == "crate")
            {
                // A crate grants exactly one crate by name, matching the crate cap of one set in
                // Init.
                Utilities.AddRegular(Utilities.ParseRegular("1 " + boosterData._Name.ToLower(), ParseRegularFormat.NormalWithAmount,null));

                Init(boosterData);
            }
            else if (boosterData._Type == "event")
            {
                List<RegularData> items = new List<RegularData>();
                // An event item's description holds a comma separated list of rewards, each parsed
                // with the plus amount format.
                string[] elements = boosterData._Description.Split(',');
                for (int i = 0; i < elements.Length; i++)
                {
                    items.AddRange(Utilities.ParseRegular(elements[i], ParseRegularFormat.NormalWithAmountPlus, null));
                }

                Utilities.AddRegular(items);

                Init(boosterData);
            }
            else
            {
                // For other boosters, the row index is used directly as the amulet id.
                AmuletID amuletId = (AmuletID)boosterData._Idx;
                Core.Instance.storageManager.AddItem(amuletId, buyCount);

                // Calling Init without a count resets the quantity to 1 and recomputes maxBuyCount
                // from the new balance and stock.
                Init(boosterData);

                Core.Instance.messageBus.Send("SHOP_BUY", boosterData._Name.ToLower(), buyCount);
            }
        }
        else if (shopItemType == ShopItemType.IAP)
        {
            for (int i = 0; i < iapData._Requirement.Count; i++)
            {
                string req = iapData._Requirement[i];

                if (req.Contains("limited"))
                {
                    string itemName = req.Split(':')[1];

                    // Each IAP purchase adds one to every limited counter in its requirements.
                    Core.Instance.limitedItemManager.TryAddCounter(itemName, 1);
                }
            }

            bool firstTime = SaveManager.playerData.purchasedIAPs.Find(x => x.id == iapData._ProductID) == null;

            List<RegularData> items = new List<RegularData>();
            for (int i = 0; i < iapData._Info.Count; i++)
            {
                items.AddRange(Utilities.ParseRegular(iapData._Info[i], ParseRegularFormat.NormalWithAmountPlus,null));


            }
            // Rewards are changed in a fixed order, each step floored: first purchase doubling,
            // then bonus, then multiplier. For example, 100 with bonus 0.1 and multiplier 1.5
            // gives 200, then 220, then 330.
            if (firstTime)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i] = new RegularData { type = items[i].type, amount = Mathf.FloorToInt(items[i].amount * 2), name = items[i].name, texture = items[i].texture };
                }
            }
            if (iapData._Bonus > 0f)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i] = new RegularData { type = items[i].type, amount = Mathf.FloorToInt(items[i].amount + items[i].amount * iapData._Bonus), name = items[i].name, texture = items[i].texture };
                }
            }
            if (multiplier > 1f)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i] = new RegularData { type = items[i].type, amount = Mathf.FloorToInt(items[i].amount * multiplier), name = items[i].name, texture = items[i].texture };
                }
            }

            Core.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData
            {
                imgTextureName = iapData._ProductID,
                itemName = iapData._Name,
                rewards = items
            });

            // The row's price is added to total spending once per purchase, whatever the quantity
            // or multiplier.
            Core.Instance.vipRewardManager.AddTotalSpending(iapData._Price);

        }
    }

    public static void ProductPurchaseSuccessHandler(int productID)
    {
        BuyIAPItem(productID);
    }

    public static void ProductPurchaseFailedHandler(int productID)
    {
        Core.Instance.windowManager.ShowInfo(Lean.Localization.LeanLocalization.GetTranslationText("purchase_failed"),null, true);
    }

    public static void BuyIAPItem(int productID)
    {
        // The product id is used directly as an index into the IAP rows.
        IAPDataRow data = IAPData.Instance.Rows[productID];

        for (int i = 0; i < data._Requirement.Count; i++)
        {
            string req = data._Requirement[i];

            if (req.Contains("limited"))
            {
                string itemName = req.Split(':')[1];

                Core.Instance.limitedItemManager.TryAddCounter(itemName, 1);
            }
        }

        // Rows of type "hidden" never get the first purchase doubling. This static path has no
        // tile, so no multiplier is applied.
        bool firstTime = SaveManager.playerData.purchasedIAPs.Find(x => x.id == data._ProductID) == null && data._Type != "hidden";

        List<RegularData> items = new List<RegularData>();
        for (int i = 0; i < data._Info.Count; i++)
        {
            items.AddRange(Utilities.ParseRegular(data._Info[i], ParseRegularFormat.NormalWithAmountPlus,null));
        }

        if (firstTime)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = new RegularData { type = items[i].type, amount = Mathf.FloorToInt(items[i].amount * 2), name = items[i].name, texture = items[i].texture };
            }
        }
        if (data._Bonus > 0f)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = new RegularData { type = items[i].type, amount = Mathf.FloorToInt(items[i].amount + items[i].amount * data._Bonus), name = items[i].name, texture = items[i].texture };
            }
        }

        Core.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData
        {
            imgTextureName = data._ProductID,
            itemName = data._Name,
            rewards = items
        });

        Core.Instance.vipRewardManager.AddTotalSpending(data._Price);
    }
}
