/*
 * Purchase window for an amulet, with a slider that chooses how many to buy. InitWithData reads
 * the price and currency type, works out the largest affordable count, fills the labels and pauses
 * the game. A change to either coins or gems re-runs it, so the limit follows the balance. The
 * slider drives OnSliderValueChange for the count and total labels. Buy charges the rounded slider
 * value times the price before adding the items, and OnWindowClosed restores the time scale that
 * InitWithData set to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using TMPro;
using System;

public class WBuyAmulet : MonoBehaviour {

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI ownedText;
    public TextMeshProUGUI buyCountText;
    public TextMeshProUGUI itemPriceText;
    public TextMeshProUGUI currentMoneyText;
    public TextMeshProUGUI minText;
    public TextMeshProUGUI maxText;
    public TextMeshProUGUI buyButtonText;
    public Image buyButtonImage;
    public Slider slider;

    AmuletID amuletId;
    int price;
    /// <summary>
    /// "money" selects coins; any other value selects gems.
    /// </summary>
    string priceType;
    int maxBuy;

    void OnEnable() {
        CoinsManager coinsManager = Core.Instance.coinsManager;
        // Both currencies are subscribed, so a change in either one redoes InitWithData, even when
        // the amulet is priced in the other.
        coinsManager.OnValueUpdated += OnCurrencyUpdated;

        GemsManager gemsManager = Core.Instance.gemsManager;
        gemsManager.OnValueUpdated += OnCurrencyUpdated;
    }

    void OnDisable() {
		if (Core.isQuitting) return;
		
        CoinsManager coinsManager = Core.Instance.coinsManager;
        coinsManager.OnValueUpdated -= OnCurrencyUpdated;

        GemsManager gemsManager = Core.Instance.gemsManager;
        gemsManager.OnValueUpdated -= OnCurrencyUpdated;
    }

    void InitWithData(AmuletID id) {
        amuletId = id;
        priceType = Core.Instance.amuletsManager.GetPriceType(id); 
        price = Core.Instance.amuletsManager.GetPrice(id);

        if (priceType == "money") {
            // Counts whole units affordable, e.g. 250 coins at price 60 gives 4; the next step
            // then caps the result at 99.
            maxBuy = (int)Math.Floor(Core.Instance.coinsManager.GetValue() / price); 
        } else {
            maxBuy = Mathf.FloorToInt(Core.Instance.gemsManager.GetValue() / price);
        }
        maxBuy = Mathf.Min(99, maxBuy);
        
        // Setting maxValue makes Unity clamp the current slider value into the new range, so a
        // re-run after a currency change can lower the chosen count.
        slider.maxValue = maxBuy;
        slider.transform.Find("Handle Slide Area/Handle").gameObject.SetActive(true);
        slider.interactable = true;
        slider.wholeNumbers = true;

        minText.text = string.Format(LeanLocalization.GetTranslationText("min_with_value"), 1);
        // With nothing affordable maxBuy is 0, but this label still shows 1.
        maxText.text = string.Format(LeanLocalization.GetTranslationText("max_with_value"), Mathf.Max(maxBuy, 1));

        titleText.SetText(LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(Core.Instance.amuletsManager.GetName(id)).Replace("'", string.Empty)));
        descText.SetText(Core.Instance.amuletsManager.GetDescription(id));
        ownedText.SetText(LeanLocalization.GetTranslationText("you_own").Replace("{0}", Core.Instance.amuletsManager.GetOwnedCount(id).ToString()));
        itemPriceText.SetText(LeanLocalization.GetTranslationText("item_price").Replace("{0}", Utilities.GetIcon(priceType) + price));

        if (priceType == "money") {
            currentMoneyText.SetText(LeanLocalization.GetTranslationText("current_money").Replace("{0}", Utilities.GetIcon(priceType) + Core.Instance.coinsManager.GetValueText()));
        } else {
            currentMoneyText.SetText(LeanLocalization.GetTranslationText("current_gem").Replace("{0}", Utilities.GetIcon(priceType) + Core.Instance.gemsManager.GetValueText()));
        }

        // Runs before the single-item case below, so the labels use the slider value as it stands
        // at this point.
        OnSliderValueChange();

        // When at most one is affordable, the slider is frozen at 1.4 with its handle hidden. Buy
        // rounds 1.4 to 1, so the locked slider still asks for one item, and the button below
        // turns red when even that is unaffordable.
        if (slider.maxValue <= 1) {
            slider.transform.Find("Handle Slide Area/Handle").gameObject.SetActive(false);
            slider.maxValue = 1.4f;
            slider.wholeNumbers = false;
            slider.value = 1.4f;
            slider.interactable = false;
        }

        buyButtonImage.sprite = Core.Instance.windowAtlas[maxBuy < 1 ? "btn_red" : "btn_blue"];

		// Pauses gameplay while the window is open; OnWindowClosed sets it back to 1.
		Time.timeScale = 0;
    }

    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX("button_click");
        switch (btnName) {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
            case "buy":                
                Buy();
                break;
        }
    }

    public void Buy() {
        // Rounds because the locked slider holds 1.4 rather than a whole number.
        int buyCount = Mathf.RoundToInt(slider.value);
        bool canBuy = false;
        if (priceType == "money") {
            // The whole total is charged at once, e.g. 3 items at price 60 take 180; items are
            // added and the window closed only when TrySubtract succeeds.
            if (Core.Instance.coinsManager.TrySubtract(buyCount * price)) {
                canBuy = true;
            }
        } else {
            if (Core.Instance.gemsManager.TrySubtract(buyCount * price)) {
                canBuy = true;
            }
        }

        if (canBuy) {
            Core.Instance.storageManager.AddItem(this.amuletId, buyCount);
            Core.Instance.windowManager.CloseActiveWindow();
        }
    }

    public void OnSliderValueChange() {
        buyCountText.SetText(LeanLocalization.GetTranslationText("buy_count").Replace("{0}", Mathf.RoundToInt(slider.value).ToString()));
        buyButtonText.SetText(Utilities.GetIcon(priceType) + (Mathf.RoundToInt(slider.value) * price));
    }

    public void OnCurrencyUpdated() {
        InitWithData(this.amuletId);
    }

    void OnWindowClosed() { 
		Time.timeScale = 1;
    }
}
