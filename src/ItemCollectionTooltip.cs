/*
 * Pops up a tooltip for an item in the item collection view. ShowTooltip fills in the title with a
 * localized rarity and the description, and places the panel and its arrow at a screen position.
 * It also decides whether the show and buy buttons appear, then fades the panel in and fades it
 * out again after tooltipDuration. OnButtonClick acts on the itemName and itemUIController stored
 * by the latest ShowTooltip call. It can add the item to a wishlist through the PlayFab manager,
 * point at the scenes listed in the description's last line, or confirm a gem purchase that
 * BuyItem then carries out.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Google2u;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

public class ItemCollectionTooltip : MonoBehaviour {
	public float tooltipDuration = 2f;
	public GameObject tooltipWidget;
	public RectTransform tooltipRectTransform;
	public RectTransform tooltipArrowRectTransform;
	public TextMeshProUGUI tooltipTitle;
	public TextMeshProUGUI tooltipDescription;
	public CanvasGroup tooltipCG;
	public Button showBtn;
	public Button buyBtn;

	/// <summary>
	/// Title from the latest ShowTooltip call. It is the key for the wishlist request, the price
	/// lookup and storage.
	/// </summary>
	string itemName;
	/// <summary>
	/// Read when buy is clicked and kept for BuyItem, which runs later from the confirmation
	/// callback.
	/// </summary>
	int buyPrice;
	/// <summary>
	/// Null unless the caller passes one; ItemCollectionUIController passes itself for extra items,
	/// and BuyItem uses it to refresh the collection.
	/// </summary>
	ItemCollectionUIController itemUIController;

	// Use this for initialization
	void Start () {
		
	}

	public void ShowTooltip (string title, string desc, Vector2 position, bool canBuy = true, ItemCollectionUIController itemUIController = null) {
		// The arrow side is fixed to BOTTOM, so only the BOTTOM branches below run: x = 0.5,
		// xOffset = 0, y = 0, yOffset = size.y*0.005 + 0.5, rotation 0.
		TooltipArrow arrowPosition = TooltipArrow.BOTTOM;
		float arrowOffset = 0.5f;

		tooltipWidget.SetActive(true);

		itemName = title;
		this.itemUIController = itemUIController;
		
		// Kills the earlier fade tweens so a pending delayed fade-out cannot hide this new
		// tooltip.
		tooltipCG.DOKill();
		ItemCollectionManager.ItemCanBeFoundAtData itemAskFriendNPC = Singleton<Core>.Instance.itemCollectionManager.GetCanBeFoundAtDescription(itemName);

        // The show button appears only on LevelSelectScene, and only for items that are not found
        // through ask-friend or NPC sources.
        if (itemAskFriendNPC.fromAskFriend || itemAskFriendNPC.fromNPC || !SceneManager.GetActiveScene().name.Equals("LevelSelectScene"))
			showBtn.gameObject.SetActive(false);
		else
			showBtn.gameObject.SetActive(true);
		
		// The ItemID comes from the title with spaces and apostrophes removed; the buy check below
		// and the price lookup use the same step.
		ItemRarityID itemRarity = Singleton<Core>.Instance.itemCollectionManager.GetItemRarity(Utilities.ParseEnum<ItemID>(itemName.RemoveSpacesAndAposthropes()));
		// rarityColor is indexed by the rarity's integer value and supplies the opening color tag
		// that the appended </color> closes.
		string textRarity = ItemCollectionManager.rarityColor[(int)itemRarity] + "<b>" + 
			Lean.Localization.LeanLocalization.GetTranslationText(itemRarity.ToString().TitleCaseToSnakeCase()) + "</b></color>";
		tooltipTitle.text = Lean.Localization.LeanLocalization.GetTranslationText(title.TitleCaseToSnakeCase().Replace("'", string.Empty)) + " <b>(" + textRarity + ")</b>";
		
		tooltipDescription.text = desc;
		
		// The size is read back unchanged and only feeds the offsets below.
		Vector2 size = new Vector2( tooltipRectTransform.sizeDelta.x,
			tooltipRectTransform.sizeDelta.y);
		tooltipRectTransform.sizeDelta = size;
		
		//------Position X------
		float x, yOffset, xOffset;
		if (arrowPosition == TooltipArrow.LEFT || arrowPosition == TooltipArrow.LEFT_BOTTOM || arrowPosition == TooltipArrow.LEFT_TOP) {
			x = 0f;
			xOffset = ((size.x*0.005f) + arrowOffset);
		} else if (arrowPosition == TooltipArrow.BOTTOM_LEFT || arrowPosition == TooltipArrow.TOP_LEFT) {
			x = 0.1f;
			xOffset = size.x * 0.004f;
		} else if (arrowPosition == TooltipArrow.TOP || arrowPosition == TooltipArrow.BOTTOM) {
			x = 0.5f;
			xOffset = 0;
		} else if (arrowPosition == TooltipArrow.BOTTOM_RIGHT || arrowPosition == TooltipArrow.TOP_RIGHT) {
			x = 0.9f;
			xOffset = -size.x * 0.004f;
		} else {
			x = 1f;
			xOffset = -((size.x*0.005f) + arrowOffset);
		}
		
		//------Position Y------
		float y;
		if (arrowPosition == TooltipArrow.BOTTOM || arrowPosition == TooltipArrow.BOTTOM_LEFT || arrowPosition == TooltipArrow.BOTTOM_RIGHT) {
			y = 0f;
			yOffset = size.y*0.005f + arrowOffset;
		} else if (arrowPosition == TooltipArrow.LEFT_BOTTOM || arrowPosition == TooltipArrow.RIGHT_BOTTOM) {
			y = 0.2f;
			yOffset = size.y * 0.003f;
		} else if (arrowPosition == TooltipArrow.RIGHT || arrowPosition == TooltipArrow.LEFT) {
			y = 0.5f;
			yOffset = 0;
		} else if (arrowPosition == TooltipArrow.LEFT_TOP || arrowPosition == TooltipArrow.RIGHT_TOP) {
			y = 0.8f;
			yOffset = -size.y*0.003f;
		} else {
			y= 1f;
			yOffset = -((size.y*0.005f) + arrowOffset);
		}
		
		//set arrow position
		tooltipArrowRectTransform.anchorMax = tooltipArrowRectTransform.anchorMin = new Vector2(x, y);
		
		//set tooltip position
		tooltipRectTransform.position = position + new Vector2(xOffset, yOffset);
				
		//set rotation based-on arrow position
		if (arrowPosition == TooltipArrow.TOP || arrowPosition == TooltipArrow.TOP_LEFT || 
			arrowPosition == TooltipArrow.TOP_RIGHT) {
			tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
		} else if (arrowPosition == TooltipArrow.BOTTOM || arrowPosition == TooltipArrow.BOTTOM_LEFT || 
			arrowPosition == TooltipArrow.BOTTOM_RIGHT) {
			tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		} else if (arrowPosition == TooltipArrow.LEFT || arrowPosition == TooltipArrow.LEFT_BOTTOM || 
			arrowPosition == TooltipArrow.LEFT_TOP) {
			tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
		} else {
			tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
		}

		// Buying is offered only when the caller allows it and the item is an extra item.
		if (canBuy && !Singleton<Core>.Instance.itemCollectionManager.IsExtraItem(Utilities.ParseEnum<ItemID>(itemName.RemoveSpacesAndAposthropes()))) {
			canBuy = false;
		}
		buyBtn.gameObject.SetActive(canBuy);
		
		//set fading
		tooltipCG.alpha = 0f;
		tooltipCG.DOFade(1f, 0.5f);
		
		tooltipCG.DOFade(0f, 0.5f).SetDelay(tooltipDuration).OnComplete ( OnFadeTooltipComplete );
	}
	
	public void HideTooltipImmediately () {
		// Returns when the widget reference is missing or destroyed, since Unity objects then test
		// false.
		if (!tooltipWidget) return;
		tooltipCG.DOKill();
		tooltipWidget.SetActive(false);
		tooltipCG.alpha = 0f;
	}
	
	void OnFadeTooltipComplete () {
		tooltipWidget.SetActive(false);
	}

	public void OnButtonClick(string msg)
	{
		SoundManager.PlaySFX("button_click");

		switch (msg)
		{
		case "add":
			Singleton<Core>.Instance.playfabManager.EnsureLoggedIn(() => {
				// The wishlist key is the title uppercased with spaces turned into underscores,
				// e.g. Golden Key becomes GOLDEN_KEY; apostrophes are kept.
				TryAddWishlist(itemName.ToUpper().Replace(" ", "_"));
				HideTooltipImmediately();
			});
			break;
		case "show":
			// Takes the description's last line and splits it on comma plus space into scene
			// names. With no newline, LastIndexOf gives -1 and the whole text is used.
			string text = tooltipDescription.text.Substring(tooltipDescription.text.LastIndexOf("\n") + 1);
			string[] sceneNames = text.Split(new string[]{", "}, StringSplitOptions.None);

			for (int i=0; i<sceneNames.Length; i++) {
				string pattern = @"\<.*?\>"; 
				// Removes rich-text tags such as color markup and trims the name before asking for
				// its scene arrow.
				string sceneName = System.Text.RegularExpressions.Regex.Replace(sceneNames[i], pattern, string.Empty).Trim(); 

				// Needs an object tagged GameController that carries LevelSelectSceneController;
				// ShowTooltip only enables this button on LevelSelectScene.
				GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>().ShowSceneArrow(sceneName);
			}

			Singleton<Core>.Instance.windowManager.CloseActiveWindow(true);
			break;
		case "buy":
			// The price row is found with the same space and apostrophe stripped name.
			buyPrice = ExtraItem.Instance.GetRow(Utilities.ParseEnum<ExtraItem.rowIds>(itemName.RemoveSpacesAndAposthropes()))._Price;
			string message = Lean.Localization.LeanLocalization.GetTranslationText("buy_info").Replace("{0}", itemName)
				.Replace("{1}", Utilities.GetIcon("gem") + buyPrice);
					
			Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", 
				new WConfirmationData(Lean.Localization.LeanLocalization.GetTranslationText("confirm"), 
					message, delegate {
						// BuyItem runs only if the player confirms, but the tooltip is hidden
						// right away either way.
						BuyItem();
					}));

			HideTooltipImmediately();
			break;
		}
	}

	void BuyItem () {
		// Storage space is checked before gems are charged, so gems are only spent when the item
		// can be stored.
		if (Singleton<Core>.Instance.storageManager.HaveEnoughSlotsFor(StorageItemType.WishlistItem, itemName, 1)) {
			if (Singleton<Core>.Instance.gemsManager.TrySubtract(buyPrice)) {
				// After a successful charge, one item is added and the owning collection row is
				// rebuilt from storage.
				Singleton<Core>.Instance.storageManager.AddItem(StorageItemType.WishlistItem, itemName, 1);
				//update itemcollection UI
				itemUIController.wItemCollection.Refresh();
			}
		}
	}

	public void TryAddWishlist (string item) {
		// Opens a loading dialog first. Each callback below stops the loading, sets a message and
		// makes the dialog closable.
		WInfo winfo = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(string.Empty, false, true);

		Singleton<Core>.Instance.playfabManager.AddToWishlist(item, result => {
			// Reads a success flag from the cloud function's JSON result; the code treats false as
			// a full wishlist.
			SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(result.FunctionResult.ToString());
			bool success = jsonNode["success"].AsBool;
			if (success) {
				winfo.SetIsLoading(false);
				string message = Lean.Localization.LeanLocalization.GetTranslationText("wishlist_added");
				winfo.SetMessage(message);
				winfo.SetCloseable(true);
			} else {
				winfo.SetIsLoading(false);
				string message = "Your wishlist is currently full!";
				winfo.SetMessage(message);
				winfo.SetCloseable(true);
			}
		}, error => {
			Debug.LogWarning("ItemCollectionTooltip.TryAddWishlist() Error : " + error);
			winfo.SetIsLoading(false);
			string message = Lean.Localization.LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
			winfo.SetMessage(message);
			winfo.SetCloseable(true);
		});
	}
}
