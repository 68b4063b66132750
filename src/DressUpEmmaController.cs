/*
 * Dress-up panel that pages through the owned outfits in SaveManager.playerData.emmaOutfits,
 * previews each on a separate character, and equips the chosen one on the scene's Emma, saving
 * right away. optionsSelectionIndex indexes that list and starts at the current outfit. UpdateDesc
 * refreshes the title, arrows, icon and main button, and the button's phrase name doubles as the
 * state that OnButtonClick reads. Index 0 is treated as the normal outfit, so "put_off" equips it.
 */
using Lean.Localization;
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DressUpEmmaController : MonoBehaviour
{
	public Transform displayPanelTr;
	public EmmaCharacterController previewController;
	public Image itemImg;
	public TextMeshProUGUI itemTitleText;
	public GameObject leftButton;
	public GameObject rightButton;
	public Image mainButtonImage;
	public LeanLocalizedTextMeshPro mainButtonLocalizedText;
	private int optionsSelectionIndex;

	private void Start()
	{
		this.optionsSelectionIndex = SaveManager.playerData.emmaOutfits.IndexOf(SaveManager.playerData.emmaCurrentOutfit);
		this.UpdateDesc();
		this.previewController.ChangeCostume(SaveManager.playerData.emmaCurrentOutfit);
	}

	public void UseOutfit(int index)
	{
		// The home scene controller is found through the GameController tag on each call.
		HomeSceneController homeSceneController = GameObject.FindGameObjectWithTag("GameController").GetComponent<HomeSceneController>();
		SaveManager.playerData.emmaCurrentOutfit = SaveManager.playerData.emmaOutfits[index];
		SaveManager.SaveGame(true, false, false);
		homeSceneController.emmaController.ChangeCostume(SaveManager.playerData.emmaCurrentOutfit);
	}

	public void UpdateDesc()
	{
		string outfitName = SaveManager.playerData.emmaOutfits[this.optionsSelectionIndex].ToString();
		// Strips every character except letters, digits, spaces, newlines, tabs and carriage
		// returns, then turns spaces into underscores before the snake-case conversion. For
		// example, "Red Coat!" becomes "Red_Coat".
		Regex regex = new Regex("[^A-Za-z 0-9\\n\\t\\r]+");
		this.itemTitleText.SetText(LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(regex.Replace(outfitName, string.Empty).Replace(" ", "_"))));
		// Arrows are hidden at the ends of the list, so left and right clicks cannot step outside
		// it.
		this.leftButton.SetActive(this.optionsSelectionIndex > 0);
		this.rightButton.SetActive(this.optionsSelectionIndex < SaveManager.playerData.emmaOutfits.Count - 1);
		// Index 0 uses a fixed icon; other outfits use "<lowercase name>_outfit_1".
		string iconName = "emma_normal_outfit";
		if (this.optionsSelectionIndex > 0)
		{
			iconName = outfitName.ToLower() + "_outfit_1";
		}
		this.itemImg.sprite = Singleton<Core>.Instance.iconsAtlas[iconName];
		this.itemImg.SetNativeSize();
		// If the selected outfit is already worn, index 0 shows "in_use" (the normal outfit cannot
		// be removed) and any other shows "put_off", both on green. Otherwise the button shows
		// "use" on blue.
		if (SaveManager.playerData.emmaOutfits[this.optionsSelectionIndex] == SaveManager.playerData.emmaCurrentOutfit)
		{
			if (this.optionsSelectionIndex == 0)
			{
				this.mainButtonLocalizedText.PhraseName = "in_use";
			}
			else
			{
				this.mainButtonLocalizedText.PhraseName = "put_off";
			}
			this.mainButtonImage.sprite = Singleton<Core>.Instance.windowAtlas["btn_light_green"];
			return;
		}
		this.mainButtonLocalizedText.PhraseName = "use";
		this.mainButtonImage.sprite = Singleton<Core>.Instance.windowAtlas["btn_blue"];
	}

	public void OnButtonClick(string btnName)
	{
		SoundManager.PlaySFX("button_click", false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
		string buttonName;
		if ((buttonName = btnName) != null)
		{
			if (!(buttonName == "left"))
			{
				if (!(buttonName == "right"))
				{
					if (!(buttonName == "main_button"))
					{
						return;
					}
					// "in_use" does nothing, "use" equips the selection, and "put_off" reverts to
					// index 0. The preview stays on the selected outfit in every case.
					if (this.mainButtonLocalizedText.PhraseName == "in_use")
					{
						return;
					}
					if (this.mainButtonLocalizedText.PhraseName == "use")
					{
						this.UseOutfit(this.optionsSelectionIndex);
						this.UpdateDesc();
						return;
					}
					if (this.mainButtonLocalizedText.PhraseName == "put_off")
					{
						this.UseOutfit(0);
						this.UpdateDesc();
						return;
					}
				}
				else
				{
					this.optionsSelectionIndex++;
					this.previewController.ChangeCostume(SaveManager.playerData.emmaOutfits[this.optionsSelectionIndex]);
					this.UpdateDesc();
					return;
				}
			}
			else
			{
				this.optionsSelectionIndex--;
				this.previewController.ChangeCostume(SaveManager.playerData.emmaOutfits[this.optionsSelectionIndex]);
				this.UpdateDesc();
				return;
			}
		}
	}
}
