/*
 * Lets the player browse, craft, wear and remove cat outfits, with a preview cat that mirrors the
 * choice. Outfits form 6 categories of 5 options, and a category's saved level is 0 for none or
 * option index plus one. UpdateDesc redraws the panel from the two selection indices, and
 * OnButtonClick moves those indices or acts on the shown option. UseOutfit applies a level to the
 * home-scene cat, saves it and syncs it to PlayFab when logged in.
 */
using Google2u;
using System.Text.RegularExpressions;
using DG.Tweening;
using Lean.Localization;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using TMPro;

public class WDressUp : MonoBehaviour {

	public GameObject catPanel, emmaPanel;
	public Image catTabImg, emmaTabImg;

	public TextMeshProUGUI catNameText;
	public CatCharacterController catPreviewController;

	public TextMeshProUGUI petOutfitInfoText;

	public Image itemImg;
	public TextMeshProUGUI itemTitleText;
	public TextMeshProUGUI itemDescText;

	public GameObject leftButton, rightButton;
	public Image[] categoryBtnImages;

	public Image mainButtonImage;
	public LeanLocalizedTextMeshPro mainButtonLocalizedText;

	/// <summary>
	/// Index of the open category, 0 to 5, used for categoryBtnImages, catCostumeLevel and
	/// catCostumeBought.
	/// </summary>
	int categorySelectionIndex;
	/// <summary>
	/// Option shown within the category, 0 to 4; the matching costume level is this value plus one.
	/// </summary>
	int optionsSelectionIndex;

	/// <summary>
	/// Shows the pet name, or "Default" when it is null or empty, and dresses the preview in every
	/// saved costume. It then opens category 0 on its worn option, or option 0 when nothing is
	/// worn.
	/// </summary>
	private void Start () {
		string catName = "Default";
		if (SaveManager.playerData.petName != null && SaveManager.playerData.petName.Length > 0) {
			catName = SaveManager.playerData.petName;
		}
		catNameText.SetText(catName);

		for (int i = 0; i < 6; i++) {
			catPreviewController.SetItem(i, SaveManager.playerData.catCostumeLevel[i]);
		}

		categorySelectionIndex = 0;
		optionsSelectionIndex = Mathf.Max(0, SaveManager.playerData.catCostumeLevel[categorySelectionIndex] - 1);
		UpdateDesc();
	}

	/// <summary>
	/// Level 0 removes the category's outfit, and level n wears option n-1.
	/// </summary>
	public void UseOutfit(int level) {
		HomeSceneController homeScene = GameObject.FindGameObjectWithTag("GameController").GetComponent<HomeSceneController>();

		homeScene.catController.SetItem(categorySelectionIndex, level);
		if (level > 0) {

			// The short "spoiled_HD" reaction plays only while an idle animation is running, and
			// idle loops again after one second.
			if (catPreviewController.skeletonGraphic.AnimationState.GetCurrent(0).Animation.name.Contains("idle")) {
				catPreviewController.skeletonGraphic.AnimationState.SetAnimation(0, "spoiled_HD", false);
				DOVirtual.DelayedCall(1f, () => {
					catPreviewController.skeletonGraphic.AnimationState.SetAnimation(0, "idle_HD", true);
				});
			}
		}

		SaveManager.playerData.catCostumeLevel[categorySelectionIndex] = level;

		SaveManager.SaveGame();

		if (PlayfabManager.IsLoggedIn) {
			// Syncs all six levels, and its success and error callbacks do nothing.
			Core.Instance.playfabManager.UpdateCatData(SaveManager.playerData.catCostumeLevel, (UpdateUserDataResult result) => {}, (PlayFab.PlayFabError error) => {});
		}
	}
	
	public void UpdateDesc() {

		// Five rows per category: category 2, option 3 reads row 2 * 5 + 3 = 13.
		CatOutfitRow catOutfitRow = CatOutfit.Instance.Rows[categorySelectionIndex * 5 + optionsSelectionIndex];

		// A row with no pieces cannot be crafted, so it gets the event info text and hides the
		// button and description unless already owned.
		bool isLocked = catOutfitRow._Pieces.Count <= 0;

		petOutfitInfoText.text = LeanLocalization.GetTranslationText((isLocked) ? "pet_decor_info_event" : "pet_decor_info");
		
		Regex rgx = new Regex("[^A-Za-z 0-9\n\t\r]+");
		// The title key drops every character that is not a letter, digit, space or whitespace,
		// then turns spaces into underscores before the case conversion.
		itemTitleText.SetText(LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(rgx.Replace(catOutfitRow._Name, string.Empty).Replace(" ", "_"))));

		// The arrows hide at the ends, which keeps the option index within 0 to 4.
		leftButton.SetActive(optionsSelectionIndex > 0);
		rightButton.SetActive(optionsSelectionIndex < 5 - 1);

		itemImg.sprite = Core.Instance.iconsAtlas[CatCharacterController.TEXTURE_NAMES[categorySelectionIndex] + "_" + (optionsSelectionIndex + 1) + "_icon"];
		itemImg.SetNativeSize();

		// Previews the browsed option, not the worn one, so leaving the category has to restore
		// the saved level.
		catPreviewController.SetItem(categorySelectionIndex, optionsSelectionIndex + 1);

		// Owned options offer wear or remove, and the rest offer crafting.
		if (Utilities.TestBinaryIntValue(SaveManager.playerData.catCostumeBought[categorySelectionIndex], optionsSelectionIndex)) {
			mainButtonImage.gameObject.SetActive(true);
			itemDescText.gameObject.SetActive(true);

			// The button becomes "put_off" when this option is already worn, and "use" otherwise.
			if (SaveManager.playerData.catCostumeLevel[categorySelectionIndex] == optionsSelectionIndex + 1) {
				mainButtonLocalizedText.PhraseName = ("put_off");
				mainButtonImage.sprite = Core.Instance.windowAtlas["btn_light_green"];
			} else {
				mainButtonLocalizedText.PhraseName = ("use");
				mainButtonImage.sprite = Core.Instance.windowAtlas["btn_blue"];
			}
			itemDescText.SetText(catOutfitRow._Description.Replace("(cat_name)", SaveManager.playerData.petName));
		} else {
			mainButtonImage.gameObject.SetActive(!isLocked);
			itemDescText.gameObject.SetActive(!isLocked);

			mainButtonLocalizedText.PhraseName = ("craft");
			mainButtonImage.sprite = Core.Instance.windowAtlas["btn_red"];

			// Crafting needs 5 pieces: with 3 the text reads "3/5" in red and the button stays
			// red, and with 5 or more it turns green and blue.
			int itemCount = Core.Instance.storageManager.GetItemCount(StorageItemType.PetItem, catOutfitRow._Name);

			string textColor = "red";
			bool isEnough = itemCount >= 5;
			if (isEnough) {
				textColor = "green";
			}
            itemDescText.SetText("<color=" + textColor + ">" + LeanLocalization.GetTranslationText("current_pieces").Replace("{0}", itemCount + "/5") + "</color>");

			mainButtonImage.sprite = Core.Instance.windowAtlas[(isEnough) ? "btn_blue" : "btn_red"];
		}
	}

	public void OnButtonClick(string btnName) {

		SoundManager.PlaySFX("button_click");

		// Category buttons are named "dress" plus a single digit at index 5, so "dress3" selects
		// category 3.
		if (btnName.StartsWith("dress")) {

			int categoryIndex = (int) char.GetNumericValue(btnName[5]);
			if (categorySelectionIndex == categoryIndex) {
				return;
			}

			categoryBtnImages[categoryIndex].sprite = Core.Instance.windowAtlas["btn_red"];
			categoryBtnImages[categorySelectionIndex].sprite = Core.Instance.windowAtlas["btn_blue"];

			// Puts the old category back on the preview at its worn level before switching.
			catPreviewController.SetItem(categorySelectionIndex, SaveManager.playerData.catCostumeLevel[categorySelectionIndex]);

			categorySelectionIndex = categoryIndex;
			optionsSelectionIndex = Mathf.Max(0, SaveManager.playerData.catCostumeLevel[categorySelectionIndex] - 1);
			UpdateDesc();

		} else {
			switch(btnName) {
			case "close":
				Core.Instance.windowManager.CloseActiveWindow();
				break;
			case "left":
				optionsSelectionIndex--;
				UpdateDesc();
				break;
			case "right":
				optionsSelectionIndex++;
				UpdateDesc();
				break;
			case "main_button": 
					
				// A red button means too few pieces, so the click does nothing.
				if (mainButtonImage.sprite.name == "btn_red") {
					break;
				}
				// The localized phrase stored by UpdateDesc decides the action.
				if (mainButtonLocalizedText.PhraseName == "craft") {
					// Spends the 5 pieces and marks the option as bought, then saves.
					Core.Instance.storageManager.RemoveItem(StorageItemType.PetItem, CatOutfit.Instance.Rows[categorySelectionIndex * 5 + optionsSelectionIndex]._Name, 5);
					SaveManager.playerData.catCostumeBought[categorySelectionIndex] = Utilities.SetBinaryIntValue(SaveManager.playerData.catCostumeBought[categorySelectionIndex], optionsSelectionIndex);
					SaveManager.SaveGame();
					UpdateDesc();
				} else if (mainButtonLocalizedText.PhraseName == "use") {
					UseOutfit(optionsSelectionIndex + 1);
					UpdateDesc();
				} else if (mainButtonLocalizedText.PhraseName == "put_off") {
					UseOutfit(0);
					UpdateDesc();
					// Runs after UpdateDesc, which had previewed the option, so the preview cat
					// ends up bare.
					catPreviewController.SetItem(categorySelectionIndex, 0);
				}
				break;
			case "edit_name":
				Core.Instance.windowManager.ShowWindow("Home/WChangePetName", false);
				break;
			case "cat_tab":
					if (catPanel.activeSelf) {
						break;
					}
					catPanel.SetActive(true);
					emmaPanel.SetActive(false);
					catTabImg.sprite = Core.Instance.windowAtlas["bg_plain"];
					emmaTabImg.sprite = Core.Instance.windowAtlas["bg_brown"];
				break;
			case "emma_tab":
					if (emmaPanel.activeSelf) {
						break;
					}
					emmaPanel.SetActive(true);
					catPanel.SetActive(false);
					emmaTabImg.sprite = Core.Instance.windowAtlas["bg_plain"];
					catTabImg.sprite = Core.Instance.windowAtlas["bg_brown"];
				break;
			}
		}
	}

	/// <summary>
	/// Refreshes the pet name each time the window is activated, for example after the rename
	/// window closes.
	/// </summary>
	void OnWindowActivated() {
		string catName = "Default";
		if (SaveManager.playerData.petName != null && SaveManager.playerData.petName.Length > 0) {
			catName = SaveManager.playerData.petName;
		}
		catNameText.SetText(catName);
	}

}
