/*
 * Shows one seasonal redeem offer built from a JSON node: the first cost entry and first reward
 * entry, each with its icon and amount, plus a stock count. Init caches the cost, reward,
 * remaining stock and a special-decor exhausted flag, and OnButtonClick reads all four, so Init
 * must run before any click. After a redemption, Refresh runs Init again on the stored node, which
 * updates the stock text and button colour. The button is blue only when the player has enough of
 * the seasonal item, stock is not zero and special decor is not exhausted.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using TMPro;
using DG.Tweening;

public class SeasonalRedeemItemController : MonoBehaviour {

	public Image neededItemImage;
	public TextMeshProUGUI neededItemText;
	public Image rewardItemImage;
	public TextMeshProUGUI rewardItemText;
	public TextMeshProUGUI stockText;
	public Button redeemButton;

	SimpleJSON.JSONNode data;
	RegularData needed;
	RegularData reward;
	/// <summary>
	/// The limit counter key is built from idx, so moving an offer to another position moves its
	/// counter to a different offer.
	/// </summary>
	int idx;
	/// <summary>
	/// A negative value means unlimited and hides the stock text. Zero means nothing left. A
	/// positive value is the count still available.
	/// </summary>
	int currentLimit;

	string limitID;

	/// <summary>
	/// This flag is set only for SpecialDecor rewards and otherwise keeps its earlier value, which
	/// starts as false.
	/// </summary>
	bool specialDecorGotAll;

	public void Init(SimpleJSON.JSONNode data, int idx)
	{
		this.data = data;
		this.idx = idx;
		int limit = data["limit"].AsInt;

		// Only element 0 is used, so any extra cost or reward entries are ignored.
		RegularData neededData = Utilities.ParseRegular(data["cost"], ParseRegularFormat.NormalWithAmount)[0];
		Debug.Log(data["reward"]);
		RegularData rewardData = Utilities.ParseRegular(data["reward"], ParseRegularFormat.NormalWithAmount)[0];
		neededItemImage.sprite = Core.Instance.iconsAtlas[neededData.texture];

		neededItemImage.SetNativeSize();

		// Setting the native size before fitting gives icons of different sprite sizes the same
		// 80x80 bounds.
		Utilities.FitImageIntoRect(neededItemImage, 80, 80);
		neededItemText.text = "x" + Utilities.AddCommas(neededData.amount);

		rewardItemImage.sprite = Core.Instance.iconsAtlas[rewardData.texture];
		rewardItemImage.SetNativeSize();
		Utilities.FitImageIntoRect(rewardItemImage, 80, 80);
		rewardItemText.text = "x" + Utilities.AddCommas(rewardData.amount);

		needed = neededData;
		reward = rewardData;

		if (rewardData.type == RegularType.SpecialDecor)
		{
			if (!string.IsNullOrEmpty(Core.Instance.seasonalManager.specialDecor))
			{
				string specialDecorObject = Core.Instance.seasonalManager.specialDecor;
				// The text is split at its last space, so a category name can itself contain
				// spaces. For example, "Garden Chair 3" gives category "Garden Chair" and index 3.
				string specialDecorCategory = specialDecorObject.Substring(0, specialDecorObject.LastIndexOf(' '));
				int specialDecorCategoryIdx = DecorManager.GetDecorCategoryIdxFromName(specialDecorCategory);
				int specialDecorDecorIdx = int.Parse(specialDecorObject.Substring(specialDecorObject.LastIndexOf(' ') + 1));

				specialDecorGotAll = !Core.Instance.decorManager.IsAnySpecialDecorAvailable(new PairInt(specialDecorCategoryIdx, specialDecorDecorIdx));
			}
			else
			{
				specialDecorGotAll = !Core.Instance.decorManager.IsAnySpecialDecorAvailable();
			}
		}
		else if (rewardData.type == RegularType.Costume)
		{
			// The parent of rewardItemImage must carry a ShowTooltipOnClick. Clearing the image
			// makes the tooltip show the raw title and description instead.
			ShowTooltipOnClick showTooltip = rewardItemImage.transform.parent.gameObject.GetComponent<ShowTooltipOnClick>();
			showTooltip.imageContainingTextureForTooltip = null;
			showTooltip.tooltipTitleText = Utilities.ToTitleCase(rewardData.name);
			showTooltip.tooltipDescriptionText = rewardData.GetDescription();
			showTooltip.isRawText = true;
		}


		limitID = "seasonal_redeem_" + idx;
		// A data limit of zero or below is copied as is, so a limit of 0 makes the offer
		// permanently out of stock.
		if (limit > 0)
		{
			currentLimit = Core.Instance.limitedItemManager.GetAvailableCount(limitID);
		}
		else
		{
			currentLimit = limit;
		}


		if (Core.Instance.seasonalManager.HasSeasonalItem(neededData.amount) && currentLimit != 0 && !specialDecorGotAll)
		{
			redeemButton.image.sprite = Core.Instance.windowAtlas["btn_blue"];

		}
		else
		{
			redeemButton.image.sprite = Core.Instance.windowAtlas["btn_red"];
		}

		if (currentLimit < 0)
		{
			stockText.gameObject.SetActive(false);
		}
		else
		{
			stockText.gameObject.SetActive(true);
			// The localized format receives currentLimit as its first argument.
			stockText.text = string.Format(LeanLocalization.GetTranslationText("available_stock"), currentLimit);
		}
	}

	public void Refresh()
	{
		Init(data, idx);
	}

	public void OnButtonClick(string btn)
	{
		switch(btn)
		{
			case "redeem":
				// The checks run in order (item held, then stock, then decor), and each failure
				// shows its own message.
				if (Core.Instance.seasonalManager.HasSeasonalItem(needed.amount) == false)
				{
					Core.Instance.windowManager.ShowInfo(string.Format(LeanLocalization.GetTranslationText("no_item_to_redeem"), Core.Instance.seasonalManager.seasonalItemNames[0]));
				}
				else
				{
					if (currentLimit != 0)
					{
						if (!specialDecorGotAll)
						{
							// The reward is added before the cost is subtracted.
							Utilities.AddRegular(reward, true);
							Utilities.SubtractRegular(needed);
							// Only limited offers increment their counter; unlimited offers
							// (negative) skip it.
							if (currentLimit > 0)
								Core.Instance.limitedItemManager.TryAddCounter(limitID);
							Refresh();
						}
						else
						{
							Core.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("owned_all_eventdecor"));
						}
					}
					else
					{
						Core.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("no_available_stock"));
					}
				}
				break;
		}
	}
}
