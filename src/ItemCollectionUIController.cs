/*
 * Renders one item collection row: five wishlist items and four extra items with counts from
 * storage, the collection's own icon and a reward line. Items the player does not own are dimmed.
 * Crafting is enabled only when every one of the nine slots holds at least one item. OnButtonClick
 * decodes button messages: wishlist_2 or extra_0 opens the shared tooltip at that slot, and create
 * closes the window and shows a congratulations window with the parsed rewards. Refresh re-runs
 * Init with the stored row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemCollectionUIController : MonoBehaviour {
	public TextMeshProUGUI itemColNameText;
	public TextMeshProUGUI[] wishlistItemNameTexts;
	public TextMeshProUGUI[] wishlistItemCountTexts;
	public Image[] wishlistItemImages;
	public TextMeshProUGUI[] extrasItemCountTexts;
	public Image[] extrasItemImages;
	public TextMeshProUGUI itemCollectionNameText;
	public Image itemCollectionImage;
	public TextMeshProUGUI rewardText;
	public Button createBtn;
	public WItemCollection wItemCollection;

	/// <summary>
	/// Row from the latest Init call; Refresh and the button handlers read it, so Init must run
	/// before either.
	/// </summary>
	Google2u.ItemCollectionDataRow data;
	bool canCraft;

	public void Init (Google2u.ItemCollectionDataRow data) {
		this.data = data;

		gameObject.SetActive(true);

		itemColNameText.SetText(Lean.Localization.LeanLocalization.GetTranslationText(data._Name.TitleCaseToSnakeCase().Replace("'", string.Empty)));

		int itemFoundCount = 0;
		
		// Expects at least five entries in _Items and in each wishlist UI array.
		for (int i=0; i<5; i++) {
			wishlistItemNameTexts[i].SetText(Lean.Localization.LeanLocalization.GetTranslationText(data._Items[i].TitleCaseToSnakeCase().Replace ("'", string.Empty)));
			int collected = Singleton<Core>.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, data._Items[i]);
			wishlistItemCountTexts[i].SetText("x" + collected);
			wishlistItemImages[i].sprite = Singleton<Core>.Instance.iconsAtlas[data._Items[i].TitleCaseToSnakeCase()];
			wishlistItemImages[i].SetNativeSize();
			wishlistItemImages[i].FitImageIntoRect(60, 60);

			// Unowned items are drawn at 30% alpha; each owned item adds one to itemFoundCount.
			if (collected <= 0) {
				wishlistItemImages[i].color = new Color(1f, 1f, 1f, 0.3f);
			} else {
				wishlistItemImages[i].color = Color.white;
				itemFoundCount++;
			}
		}

		// Expects at least four entries in _ExtraItems and in each extras UI array.
		for (int i=0; i<4; i++) {
			int collected = Singleton<Core>.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, data._ExtraItems[i]);
			extrasItemCountTexts[i].SetText("x" + collected);
			extrasItemImages[i].sprite = Singleton<Core>.Instance.iconsAtlas[data._ExtraItems[i].TitleCaseToSnakeCase()];
			extrasItemImages[i].SetNativeSize();
			extrasItemImages[i].FitImageIntoRect(35, 35);

			if (collected <= 0) {
				extrasItemImages[i].color = new Color(1f, 1f, 1f, 0.3f);
			} else {
				extrasItemImages[i].color = Color.white;
				itemFoundCount++;
			}
		}

		itemCollectionNameText.SetText(Lean.Localization.LeanLocalization.GetTranslationText(data._Name.TitleCaseToSnakeCase().Replace("'", string.Empty)));
		itemCollectionImage.sprite = Singleton<Core>.Instance.iconsAtlas[data._Name.TitleCaseToSnakeCase()];
		itemCollectionImage.SetNativeSize();
		itemCollectionImage.FitImageIntoRect(60, 60);

		// The count is 5 wishlist items plus 4 extras, 9 in all, so crafting needs every slot
		// owned; with 8 found the button is red and canCraft is false.
		if (itemFoundCount < 9) {
			createBtn.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_red"];
			canCraft = false;
		} else {
			createBtn.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_blue"];
			canCraft = true;
		}

		// The collection icon turns fully opaque once a crafted collection is in storage.
		if (Singleton<Core>.Instance.storageManager.GetItemCount(StorageItemType.ItemCollection, data._Name) > 0) {
			itemCollectionImage.color = Color.white;
		} else {
			itemCollectionImage.color = new Color(1f, 1f, 1f, 0.3f);
		}

		string[] rewardTexts = data._Reward.ToArray();

		for (int i=0; i<rewardTexts.Length; i++) {
			string rewardText = rewardTexts[i];
			// Expects each reward entry to be a name, a space, then an amount. The name before the
			// last space is replaced by its icon, so "Gold Coin 100" becomes the coin icon
			// followed by " 100".
			rewardText = rewardText.Substring(0, rewardText.LastIndexOf(" "));
			rewardTexts[i] = rewardTexts[i].Replace(rewardText, rewardText.TitleCaseToSnakeCase().GetIcon());
		}
		rewardText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("Reward") + " " + string.Join(", ",rewardTexts));
	}

	public void Refresh () {
		Init(data);
	}

	public void AddHideTooltipOnDeselect (ItemCollectionTooltip tooltip) {
		// Each call adds a new HideTooltipOnDeselect to every slot's parent, and each one points
		// at the given tooltip.
		for (int i=0; i<5; i++) {
			HideTooltipOnDeselect hideTooltipOnDeselect = wishlistItemImages[i].transform.parent.gameObject.AddComponent<HideTooltipOnDeselect>();
			hideTooltipOnDeselect.itemColTooltip = tooltip;
		}

		for (int i=0; i<4; i++) {
			HideTooltipOnDeselect hideTooltipOnDeselect = extrasItemImages[i].transform.parent.gameObject.AddComponent<HideTooltipOnDeselect>();
			hideTooltipOnDeselect.itemColTooltip = tooltip;
		}
	}

	public void OnButtonClick(string msg)
	{
		// play clicking sound
		SoundManager.PlaySFX("button_click");

		// Messages use the form name_index: extra_3 gives buttonName extra and id 3, while create
		// has no underscore and keeps id 0.
		int idxIDPlacement = msg.LastIndexOf('_');
		string buttonName = msg;
		if (idxIDPlacement >= 0) {
			buttonName = msg.Substring(0, idxIDPlacement);
		}
		
		int id = 0;
		if (idxIDPlacement >= 0) {
			// The index is parsed after the first underscore while the name ends at the last, so
			// this expects a single underscore.
			id = System.Int32.Parse(msg.Substring(msg.IndexOf('_') + 1));
		}

		switch (buttonName)
		{
		case "wishlist":
			// Wishlist items open the tooltip without buying. Extras allow buying and pass this
			// controller so that a purchase can refresh the row.
			wItemCollection.tooltipItemCol.ShowTooltip (data._Items[id], string.Empty, wishlistItemImages[id].transform.position, false);
			break;
		case "extra":
			wItemCollection.tooltipItemCol.ShowTooltip (data._ExtraItems[id], string.Empty, extrasItemImages[id].transform.position, true, this );
			break;
		case "create":
			// Clicks are ignored until all nine items are owned.
			if (!canCraft) return;

			List<RegularData> rewards = new List<RegularData>();
			foreach (string str in data._Reward) {
				// One reward string can expand into several RegularData entries.
				rewards.AddRange(Utilities.ParseRegular(str, ParseRegularFormat.NormalWithAmountPlus));
			}

			// Closes the collection window before opening the congratulations window.
			Singleton<Core>.Instance.windowManager.CloseActiveWindow();
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WCongratulatory", new WCongratulatoryData
            {
                description = Lean.Localization.LeanLocalization.GetTranslationText("complete_collection_info"), 
				itemSprite = Singleton<Core>.Instance.iconsAtlas[data._Name.TitleCaseToSnakeCase()], 
                itemDesc = data._Name, 
                additionalText = Lean.Localization.LeanLocalization.GetTranslationText("reward_withvalue").Replace("{0}", ""), 
                rewards = rewards,
				itemCollectionRowData = data
            });
			break;
		}
	}
}
