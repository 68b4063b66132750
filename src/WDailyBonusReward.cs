/*
 * Lists the items just claimed from the daily bonus, shows when the next bonus comes, and grants
 * the items on OK or close. When it closes at day 30, it opens itself once more for the extra
 * bonus row, flagged so that the second window does not chain again.
 */
using Google2u;
using System.Collections.Generic;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WDailyBonusReward : MonoBehaviour {
    public TextMeshProUGUI descText;
    public GameObject firstItem;

    WDailyBonusRewardData data;

    void InitWithData(WDailyBonusRewardData data) {

        // desc text
        string txt = LeanLocalization.GetTranslationText("daily_bonus_claimed_desc");
        // The {0} in the localised text becomes the daily bonus cooldown string.
        txt = txt.Replace("{0}", Core.Instance.cooldownManager.GetCooldownString(CooldownID.DailyBonus));
        descText.SetText(txt);

        // item list
        for (int i = 0; i < data.itemData.Count; i++) {
            GameObject go;

            if (i == 0) {
                go = firstItem;
            } else {
                // Clones are parented under the template's parent so they join the same list.
                go = Instantiate(firstItem, Vector3.zero, Quaternion.identity, firstItem.transform.parent);
            }

            Image icon = go.transform.Find("Image").GetComponent<Image>();
            TextMeshProUGUI text = go.transform.Find("Count Text").GetComponent<TextMeshProUGUI>();

            icon.sprite = Core.Instance.iconsAtlas[data.itemData[i].texture];
            icon.SetNativeSize();
            icon.FitImageIntoRect(70, 70);

            text.SetText("x" + data.itemData[i].amount);
        }

        this.data = data;

        Core.Instance.SetUnblockableObject(gameObject);
    }

    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX("button_click");

        switch (btnName) {
            case "close":
            case "ok":
                // give out the loot!
                Utilities.AddRegular(data.itemData);
                Core.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }

    void OnWindowClosed() {
        Core.Instance.RemoveUnblockableObject(gameObject);

        // alert day 30 bonus!
        if (!data.gotBonusReward && SaveManager.playerData.dailyBonusCurrentDay == 30) {
            // Row 30 lies past rows 0 to 29, which WDailyBonus uses for the 30 days, so it holds
            // the extra reward.
            string rewardType = DailyBonus.Instance.Rows[30]._Reward;
            int amount = DailyBonus.Instance.Rows[30]._Amount;

            List<RegularData> items = Utilities.ParseRegular(amount + " " + rewardType, ParseRegularFormat.NormalWithAmount);

            // Setting gotBonusReward to true keeps this new window's own close from opening yet
            // another one.
            Core.Instance.windowManager.ShowWindow("Home/WDailyBonusReward", new WDailyBonusRewardData() {
                itemData = items,
                gotBonusReward = true
            });
        }
    }
}
