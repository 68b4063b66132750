/*
 * Runs the home scene's decor shop: picking a category, previewing its options and buying,
 * claiming, building or using one of them. Awake clones one category button per decor category. A
 * category click fills a pooled row of option buttons, slides the options panel in and selects the
 * saved variant. ClickedDecorateOptionsButton looks up the data row, previews the option in the
 * scene and sets the info button's phrase name and sprite. OnButtonClick later branches on exactly
 * that phrase and sprite, so the two methods must stay in step. Both depend on the shared
 * decorSelectionIndex and decorOptionsSelectionIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Google2u;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Reads Core.Instance managers from Awake onward, so Core must exist before this component wakes.
/// </summary>
public class DecorShopManager : MonoBehaviour {

    //-----------------------
    #region Public Vars
    //-----------------------

    //REFERENCES

    public HomeSceneController homeSceneController;

    /// <summary>
    /// Shows, swaps and hides the decor pieces in the scene, addressed by category index and option
    /// index.
    /// </summary>
    public DecorItemsController decorItemsController;

    //PANELS
    public GameObject decorateOptionsPanel;
    public GameObject decorateUIPanel;

    /// <summary>
    /// Template option button; it is entry 0 of the pool, and clones take the following indices.
    /// </summary>
    public GameObject firstDecorOptionsButtonGO;
    //--This is pooled
    public List<GameObject> decorOptionsButtons;
    /// <summary>
    /// Moved onto the world position of whichever option button was clicked last.
    /// </summary>
    public GameObject decorOptionsSelector;

    public TextMeshProUGUI decorOptionsInfoTitle;
    public TextMeshProUGUI decorOptionsInfoDescription;

    public Image infoPanelButtonImage;
    public LeanLocalizedTextMeshPro infoPanelButtonLocalizedText;

    public GameObject firstDecorateButtonGO;
    /// <summary>
    /// Its HorizontalScrollSnap is destroyed and rebuilt each time a category opens.
    /// </summary>
    public ScrollRect chooseDecorOptionsScroller;

    public GameObject decorateOptionsRightButton;
    public GameObject decorateOptionsLeftButton;
    public GameObject decorateCoinsPanel;
    public GameObject decorateGemsPanel;

    /// <summary>
    /// Positions of this panel and infoPanel are captured in Awake and may be swapped per category
    /// by GetDecorOptionsPanelPosition.
    /// </summary>
    public RectTransform decoratePanel;
    public RectTransform infoPanel;

    /// <summary>
    /// One icon image per category button, in category index order, filled in Awake and refreshed
    /// by UpdateDecorateButtonSprites.
    /// </summary>
    [HideInInspector]
    public List<Image> decorateBtnGOImages = null;

    public TextMeshProUGUI priceText;
    public TextMeshProUGUI materialsText;
    public GameObject materialsReqPanel;
    /// <summary>
    /// Indexed by MaterialType order (lumber, nails, brick, iron, paint), so it needs at least five
    /// entries.
    /// </summary>
    public TextMeshProUGUI[] materialsValueTexts;

    public TextMeshProUGUI itemColReqText;
    public GameObject itemColReqPanel;
    /// <summary>
    /// Indexed like the requirement list passed to ShowItemColReqPanel, so it must be at least as
    /// long as any such list; itemColReqImages follows the same rule.
    /// </summary>
    public TextMeshProUGUI[] itemColReqTexts;
    public Image[] itemColReqImages;

    #endregion

    //-----------------------
    #region Private Vars
    //-----------------------

    //REFERENCES
    DecorManager decorManager;

    /// <summary>
    /// Option last shown in the info panel; RefreshInfoPanel redisplays it and OnButtonClick buys
    /// or uses it.
    /// </summary>
    [NonSerialized]
    private int decorOptionsSelectionIndex;

    /// <summary>
    /// Category chosen by ClickedDecorateButton; every option lookup pairs it with an option index.
    /// </summary>
    [NonSerialized]
    private int decorSelectionIndex;

    [NonSerialized]
    private Vector2 originalDecoratePanelPos;

    [NonSerialized]
    private Vector2 originalInfoPanelPos;

    /// <summary>
    /// Data row for the current category and option, set by ClickedDecorateOptionsButton;
    /// ShowMaterialsReqPanel and OnButtonClick read it, so they rely on that method having run
    /// first.
    /// </summary>
    DecorDataRow decorData;

    #endregion

	#region Events

	/// <summary>
	/// Subscribes to coin changes so the info panel's price colouring follows the player's balance.
	/// </summary>
	void OnEnable()
	{
		var coinsManager = Core.Instance.coinsManager;
		// Delegate.Combine returns a plain Delegate, hence the cast back to UnityAction; the
		// effect is the same as +=.
		coinsManager.OnValueUpdated = (UnityEngine.Events.UnityAction)Delegate.Combine(coinsManager.OnValueUpdated, new UnityEngine.Events.UnityAction(OnCoinsUpdated));
	}

	void OnDisable()
	{
		// Returns early during application quit, so Core.Instance is not touched then.
		if (Core.isQuitting)
		{
			return;
		}
		var coinsManager = Core.Instance.coinsManager;
		// Delegate.Remove matches on target and method, so a freshly wrapped OnCoinsUpdated
		// removes the one added in OnEnable.
		coinsManager.OnValueUpdated = (UnityEngine.Events.UnityAction)Delegate.Remove(coinsManager.OnValueUpdated, new UnityEngine.Events.UnityAction(OnCoinsUpdated));

	}
		
    #endregion

    #region Core Methods 


	/// <summary>
	/// Builds the category buttons and the first pooled option button before any click can arrive.
	/// </summary>
	void Awake () {
        decorManager = Core.Instance.decorManager;

        //Decor Options
        decorOptionsButtons = new List<GameObject>();
        // The template itself is option 0; its listeners are cleared first so a click runs only
        // one handler.
        decorOptionsButtons.Add(firstDecorOptionsButtonGO);
        Button firstDecorBtn = firstDecorOptionsButtonGO.GetComponent<Button>();
        firstDecorBtn.onClick.RemoveAllListeners();
        firstDecorBtn.onClick.AddListener(() => { ClickedDecorateOptionsButton(0); });


        //Categories
		//--pooled temp creations
		List<GameObject> decorateButtons = new List<GameObject>();
        decorateBtnGOImages = new List<Image>();
		decorateButtons.Add(firstDecorateButtonGO);
        // Starts at 1 because the template already serves as the first category; with
        // TOTAL_DECOR_COUNT of 3, two clones named "Decor Category Button 2" and "3" are made.
        for (int i = 1; i < DecorManager.TOTAL_DECOR_COUNT; i++)
        {
            GameObject decorShopButtonGO = (GameObject)Instantiate(firstDecorateButtonGO, Vector3.zero, Quaternion.identity, firstDecorateButtonGO.transform.parent);
            decorShopButtonGO.name = "Decor Category Button " + (i + 1);
            decorateButtons.Add(decorShopButtonGO);
        }


		//Add Listeners and Reference Images
		for (int i = 0; i < DecorManager.TOTAL_DECOR_COUNT; i++){
			// Each category button needs a child named "Image"; its Image is what
			// UpdateDecorateButtonSprites repaints.
			Image decorateButtonSprite = decorateButtons [i].transform.Find ("Image").GetComponent<Image>();
			decorateBtnGOImages.Add (decorateButtonSprite);

			Button btn = decorateButtons [i].GetComponent<Button> (); 
			// Copying i gives each lambda its own index; capturing the loop variable directly
			// would hand every listener the value it has after the loop.
			int idx = i;
			btn.onClick.AddListener(() => {ClickedDecorateButton(idx);});
		}

        // Captured before any swap so ResetInfoPanelPosition always returns the panels to their
        // authored places.
        originalDecoratePanelPos = decoratePanel.anchoredPosition;
        originalInfoPanelPos = infoPanel.anchoredPosition;
    }

    /// <summary>
    /// The category is stored before the coroutine starts, so the option selections made inside it
    /// read the new category.
    /// </summary>
    public void ClickedDecorateButton(int index){
		decorSelectionIndex = index;
		StartCoroutine ("ClickedDecorateButtonCor",index);
	}

    IEnumerator ClickedDecorateButtonCor (int index){
		// Input stays blocked until the delayed call below clears it.
		Core.Instance.blockInput = true;
		// Number of options in this category; it sets how many pooled buttons are shown and the
		// scroll range.
		int totalVariant = decorManager.DECOR_OPTIONS_COUNT [index];
		//Do decor options
		//--pooled temp decor options
		for (int i = 0; i < totalVariant; i++) {
			//Get temps
			if (decorOptionsButtons.Count <= i) {
				// The pool only grows; clones made for a large category are reused, hidden or
				// shown, by later ones.
				GameObject tempBtnGO = (GameObject)Instantiate (firstDecorOptionsButtonGO, firstDecorOptionsButtonGO.transform.parent, false);
				tempBtnGO.name = "Options Button " + (i + 1);
				decorOptionsButtons.Add (tempBtnGO);
				Button btn = tempBtnGO.GetComponent<Button> ();
				btn.onClick.RemoveAllListeners ();
				// Per-iteration copy so each new button reports its own option index.
				int tempIdx = i;
				btn.onClick.AddListener (() => {ClickedDecorateOptionsButton(tempIdx);});
			}

			//Set Deco icon
			Image image = decorOptionsButtons[i].transform.Find ("Image").GetComponent<Image> ();
			// Icon key is category name, option index and "_icon"; for option 2 of a category
			// named "x" it is "x_2_icon".
			image.sprite = Core.Instance.iconsAtlas [DecorManager.DECOR_NAMES [index] + "_" + i+"_icon"];
			image.SetNativeSize ();

			//Set image colors
			if (!decorManager.IsUnlocked(index,i) && i==4) {
				// Only option 4 is drawn as a black silhouette while locked; other locked options
				// keep full colour. This matches the index != 4 preview rule in
				// ClickedDecorateOptionsButton.
				image.color = Color.black;
			} else {
				image.color = Color.white;
			}

			//Set active
			decorOptionsButtons[i].SetActive(true);
		}

		// Hides pooled buttons left over from a category with more options.
		for (int i = totalVariant; i < decorOptionsButtons.Count; i++) {
			decorOptionsButtons [i].SetActive (false);
		}
			
        //Wait until after this panel is completely offscreen to show options panel
        //Assuming timing of this panel moving off screen is about same as options panel moving into screen
        decorateOptionsPanel.GetComponent<WindowController>().AnimateShowWindow(GetDecorOptionsPanelPosition(index), () => {
            // Notifies the dialogue system once the options window has finished opening.
            Core.Instance.dialogueManager.DialogueEvent.Invoke("window_opened");
        });
        decorateUIPanel.GetComponent<PanelController>().TweenOut();

        //Wait till tween outs are done before allowing for clicks
        DOVirtual.DelayedCall(0.5f, () =>
        {
            // While dialogue 4 is current, input stays blocked after the delay.
            if (Core.Instance.dialogueManager.currentDialogueId != 4)
            {
                Core.Instance.blockInput = false;
            }
           
        });

        // Selection runs one frame after the buttons are activated.
        yield return null;

        int currentSavedVariant = decorManager.GetVariantInUse(index);

        // During dialogue 4, option 1 is selected instead of the saved variant.
        if (Core.Instance.dialogueManager.currentDialogueId == 4)
        {
            ClickedDecorateOptionsButton(1);
        }
        else
        {
            ClickedDecorateOptionsButton(currentSavedVariant);
		}

        //Setup options scroller and snapping
        var snapper = chooseDecorOptionsScroller.gameObject.GetComponent<HorizontalScrollSnap>();
        // A new snapper is made each time so it is set up for the currently active option buttons.
        if (snapper != null)
            Destroy(snapper);

        snapper = chooseDecorOptionsScroller.gameObject.AddComponent<HorizontalScrollSnap>();
        snapper.NextButton = decorateOptionsRightButton;
        snapper.PrevButton = decorateOptionsLeftButton;
        // pagesOffset also feeds the scroll range computed below.
        snapper.pagesOffset = 3;
        snapper.UseFastSwipe = false;

        // Resuming a frame later means the added component's Start has run before its buttons are
        // updated.
        yield return null;

        //Set current center
        int totalScroll = totalVariant - snapper.pagesOffset; 
        // Centres the saved variant. With 10 options, totalScroll is 7, and 7 / 2 is 3 in integer
        // division. Variant 5 gives clamp(2, 0, 7) / 7 ≈ 0.29, variant 0 gives 0 and variant 9
        // gives 6/7.
        chooseDecorOptionsScroller.horizontalNormalizedPosition = Mathf.Clamp(currentSavedVariant - (totalScroll / 2), 0, totalScroll) / (float)totalScroll;
        snapper.UpdateButtonVisibility();
		homeSceneController.decorateTopPanel.GetComponent<PanelController>().TweenOut();

        // Routes the coin and gem displays to the decorate panels until CloseOptionsPanel returns
        // them.
        Core.Instance.coinsManager.SetPanel(decorateCoinsPanel, true, false);
        Core.Instance.gemsManager.SetPanel(decorateGemsPanel, true, false);

	}

    private void OnCoinsUpdated()
	{
		// Skipped while the options panel is hidden, since then nothing is on screen to refresh.
		if (decorateOptionsPanel.activeSelf)
		{
			RefreshInfoPanel();
		}
	}

	public void RefreshInfoPanel()
	{
		// Re-running the full selection recomputes texts and the button colour for the current
		// option.
		ClickedDecorateOptionsButton(decorOptionsSelectionIndex);;
	}

    /// <summary>
    /// Shows one option of the current category. It moves the selector, fetches the data row and
    /// sets the title. It then hides every optional info widget and takes one path: locked, owned
    /// (in_use or use), item collection (claim), or priced (buy, buy_blueprint or build). Last, it
    /// previews the option and records it as selected.
    /// </summary>
    public void ClickedDecorateOptionsButton (int index) {
        SoundManager.PlaySFX("button_click");
        //Show selector on top of image
        decorOptionsSelector.transform.position = decorOptionsButtons[index].transform.position;

		// Linear search for the row whose category and option indices both match.
		decorData = Google2u.DecorData.Instance.Rows.FirstOrDefault(data => data._CategoryIdx == decorSelectionIndex && data._OptionsIdx == index);

        //Switch info title
        decorOptionsInfoTitle.text = decorManager.GetDecorLocalizedName(decorSelectionIndex, index);

        //Switch Description
        itemColReqPanel.SetActive(false);
        // All optional widgets start hidden; each branch below turns on only the ones it needs.
        itemColReqText.gameObject.SetActive(false);
        priceText.gameObject.SetActive(false);
        materialsReqPanel.gameObject.SetActive(false);
        materialsText.gameObject.SetActive(false);

        if (decorManager.IsUnlocked(decorSelectionIndex, index))
        {
            decorOptionsInfoDescription.gameObject.SetActive(true);
            decorOptionsInfoDescription.text = LeanLocalization.GetTranslationText("decordata_text_" + decorSelectionIndex + "_" + index);

            if (decorManager.IsOwned(decorSelectionIndex, index))
            {
                // Owned options read "in_use" if they are the variant in use, otherwise "use".
                if (decorManager.GetVariantInUse(decorSelectionIndex) == index){
                    infoPanelButtonLocalizedText.PhraseName = "in_use";
                    infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_light_green"];
                }
                else
                {
                    infoPanelButtonLocalizedText.PhraseName = "use";
                    infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_blue"];
                }
            }else{
                //Clickable button that leads to purchases/buys
                if (decorData._Type == "item_collection")
                {
				    // Item-collection options are traded for collected items; the button is blue
				    // only when all requirements are met. OnButtonClick refuses a claim whose
				    // sprite is named "btn_red".
				    itemColReqText.text = LeanLocalization.GetTranslationText("premium_decor_trade_desc");
				    ShowItemColReqPanel(decorData._Requirements);
				    infoPanelButtonLocalizedText.PhraseName = "claim";

                    if (Utilities.CheckRequirements(decorData._Requirements))
                    {
                        infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_blue"];
                    }
                    else
                    {
                        infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_red"];
                    }

                }
                else
                {  
				    priceText.gameObject.SetActive(true);
                    // Price line is a localized label, a line break, the money icon and the
                    // comma-formatted price.
                    priceText.text = LeanLocalization.GetTranslationText("price") + ":\n" + Utilities.GetIcon("money") + Utilities.AddCommas(decorData._Price);

                    if (decorManager.IsRequireMaterial(decorSelectionIndex, index)){

                        // Options that need materials also list each material as owned/required.
                        ShowMaterialsReqPanel();

                        // Once the blueprint is bought the action becomes "build"; before that it
                        // is "buy_blueprint".
                        if (decorManager.IsBlueprintBought(decorSelectionIndex, index))
                        {
                            infoPanelButtonLocalizedText.PhraseName = "build";
                        }
                        else
                        {
                            infoPanelButtonLocalizedText.PhraseName = "buy_blueprint";
                        }
                    }
                    else
                    {
                        infoPanelButtonLocalizedText.PhraseName = "buy";
                    }

                    // Contains("buy") matches both "buy" and "buy_blueprint", which are coloured
                    // by coin balance; "build" is coloured by materials instead.
                    if (infoPanelButtonLocalizedText.PhraseName.Contains("buy")){
                        if (Core.Instance.coinsManager.HasAmount(decorData._Price)){
                            infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_blue"];
                        }
                        else{
                            infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_red"];
                        }
                    }
                    else
                    {
                        if (decorManager.HasEnoughMaterialsFor(decorSelectionIndex, index))
                        {
                            infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_blue"];
                        }
                        else
                        {
                            infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_red"];
                        }
                    }
                }

            }
        }else{
			// Locked options always end with the "locked" phrase and a red button.
			if (decorData._Type == "item_collection")
			{
				itemColReqText.text = LeanLocalization.GetTranslationText("requirement") + ":\n" + LeanLocalization.GetTranslationText("decor_premium_req_desc");
				ShowItemColReqPanel(decorData._Requirements);
			}
			else
			{
                //Not clickable; shows requirement to unlock
                decorOptionsInfoDescription.gameObject.SetActive(true);
                var tempText = LeanLocalization.GetTranslationText("requirement") + ":\n" + LeanLocalization.GetTranslationText("decordata_requirement_" + decorSelectionIndex + "_" + index);

                // Only the first requirement's progress is appended; "-" means there is no
                // progress to show.
                var requirementProgress = Utilities.GetRequirementProgress(decorData._Requirements[0]);

                if (requirementProgress != "-"){
                    tempText += "\n(" + LeanLocalization.GetTranslationText("current") + ": " + requirementProgress + ")";
                }
				decorOptionsInfoDescription.text = tempText;
			}
			infoPanelButtonLocalizedText.PhraseName = "locked";
            infoPanelButtonImage.sprite = Core.Instance.windowAtlas["btn_red"];
        }

        // Unlocked options are always previewed; locked ones are previewed too, except option 4.
        // For example, locked option 2 shows in the scene and locked option 4 does not.
        if (decorManager.IsUnlocked(decorSelectionIndex, index) || index!=4){
            decorItemsController.ChangeDecor(decorSelectionIndex, index);
        }

        // Stored last so RefreshInfoPanel and OnButtonClick act on this option.
        decorOptionsSelectionIndex = index;

    }

	/// <summary>
	/// Needs decorData set for the current option; ShowMaterialsReqPanel is only called from
	/// ClickedDecorateOptionsButton after the lookup.
	/// </summary>
	public void ShowMaterialsReqPanel(){
		materialsText.gameObject.SetActive (true);
		materialsReqPanel.SetActive (true);

		// Order must match the MaterialType values 0–4, since the loop casts the index to
		// MaterialType for names and storage lookups.
		int[] requirements = new int[] {
			decorData._Lumber,
			decorData._Nails,
			decorData._Brick,
			decorData._Iron,
			decorData._Paint,
		};

		for (int i = 0; i < 5; i++) {
			// Materials the row does not require are hidden; for example, 3 lumber needed with 1
			// stored shows the lumber icon and "1/3".
			if (requirements [i] > 0) {
				string materialStr = ((MaterialType)i).ToString ();
				materialsValueTexts [i].text = Utilities.GetIcon (materialStr.ToLower()) +
					Core.Instance.storageManager.GetItemCount (StorageItemType.Material, materialStr) +
					"/" + requirements [i];
				materialsValueTexts [i].gameObject.SetActive (true);
			} else {
				materialsValueTexts [i].gameObject.SetActive (false);
			}
		}
		
	}

	/// <summary>
	/// Each requirement string is parsed for its icon and shown with its progress; the plain
	/// description is hidden in favour of this panel.
	/// </summary>
	public void ShowItemColReqPanel(List<string> data){
		decorOptionsInfoDescription.gameObject.SetActive (false);
		itemColReqText.gameObject.SetActive (true);
		itemColReqPanel.SetActive (true);

		for (int i = 0; i < data.Count; i++) {
			string requirementData = data [i];
			// Keeps the text after the first ':'; with no ':' IndexOf returns -1, so the whole
			// string is kept.
			string strTemp = requirementData.Substring (requirementData.IndexOf (':')+1);
			RegularData regularData = Utilities.ParseRegular (strTemp, ParseRegularFormat.Normal) [0];
			itemColReqImages [i].sprite = Core.Instance.iconsAtlas [regularData.texture];
			itemColReqImages [i].SetNativeSize ();
			// Scales the icon to fit a 65 by 65 box after taking its native size.
			Utilities.FitImageIntoRect (itemColReqImages [i], 65, 65);
			// Progress is read from the full requirement string, prefix included.
			itemColReqTexts [i].text = Utilities.GetRequirementProgress (requirementData);
		}
	}

    /// <summary>
    /// Category buttons show the icon of the variant currently in use in each category.
    /// </summary>
    public void UpdateDecorateButtonSprites()
    {
        for (int i = 0; i < DecorManager.TOTAL_DECOR_COUNT; i++)
        {
            decorateBtnGOImages[i].sprite = Core.Instance.iconsAtlas[DecorManager.DECOR_NAMES[i] + "_" + decorManager.GetVariantInUse(i) + "_icon"];
            decorateBtnGOImages[i].SetNativeSize();
        }
    }

	/// <summary>
	/// Dispatches UI buttons by name. The info panel branch acts on the phrase and sprite left by
	/// ClickedDecorateOptionsButton.
	/// </summary>
	public void OnButtonClick(string btnName)
	{
		SoundManager.PlaySFX("button_click");
		switch (btnName)
		{
		case "close":
			{
				CloseOptionsPanel();
				break;
			}
		case "info_panel":
			{
				// The dialogue event fires before any checks, so it is raised even for "in_use"
				// and "locked".
				Core.Instance.dialogueManager.DialogueEvent.Invoke("clicked_info_panel_btn");

				if (infoPanelButtonLocalizedText.PhraseName == "in_use" || infoPanelButtonLocalizedText.PhraseName == "locked"){
					break;
				}else if (infoPanelButtonLocalizedText.PhraseName.Contains("buy") || infoPanelButtonLocalizedText.PhraseName == "claim"){

					if (infoPanelButtonLocalizedText.PhraseName == "claim")
					{
                        // Relies on the sprite asset being named exactly "btn_red".
                        if (infoPanelButtonImage.sprite.name == "btn_red")
						{
							break;
						}
						// Calls RemoveItem once for each requirement, using the item name parsed
						// from the text after ':'.
						for (int i = 0; i < decorData._Requirements.Count; i++){
							var requirementData = decorData._Requirements[i];
							var strTemp = requirementData.Substring(requirementData.IndexOf(':') + 1);
							var regularData = Utilities.ParseRegular(strTemp, ParseRegularFormat.Normal)[0];
                            Core.Instance.storageManager.RemoveItem(StorageItemType.ItemCollection, regularData.name);
						}
					}
                    else if (infoPanelButtonLocalizedText.PhraseName == "buy_blueprint")
                    {
                        //See if can queue blueprint...
						if (decorManager.GetPendingBlueprints().Count > 2)
						{
							Core.Instance.windowManager.ShowWindow("AllScene/WInfo", LeanLocalization.GetTranslationText("blueprint_not_available") + "|" + LeanLocalization.GetTranslationText("blueprint_not_available_info"), true);
							break;
						}
                    }

					// Every purchase phrase reaching here goes through TrySubtract with the row's
					// price; if it fails, nothing below runs.
					if (Core.Instance.coinsManager.TrySubtract(decorData._Price))
					{
						decorManager.Buy(decorSelectionIndex, decorOptionsSelectionIndex);
                        // If Buy left the option owned it is applied at once; otherwise the panel
                        // is redrawn to show its new state.
                        if (decorManager.IsOwned(decorSelectionIndex, decorOptionsSelectionIndex))
                        {
                            decorManager.Use(decorSelectionIndex, decorOptionsSelectionIndex);
                        }
                        else{
                            RefreshInfoPanel();
                        }

                        // A plain buy keeps input blocked for two seconds before closing and
                        // showing the congratulation.
                        if (infoPanelButtonLocalizedText.PhraseName == "buy")
						{
							Core.Instance.blockInput = true;
							Core.Instance.ClearUnblockableObjects();
							DOVirtual.DelayedCall(2.0f, () =>
							{
								CloseOptionsPanel();
								decorManager.ShowBuyItemCongratulatory(decorSelectionIndex,decorOptionsSelectionIndex);
								Core.Instance.blockInput = false;
							});
						}
						else if (infoPanelButtonLocalizedText.PhraseName == "claim")
						{
							// A claim closes and congratulates immediately.
							CloseOptionsPanel();
							decorManager.ShowBuyItemCongratulatory(decorSelectionIndex, decorOptionsSelectionIndex);
						}

                        SoundManager.PlaySFX("decor_purchase");
                    }

				}
                else if (infoPanelButtonLocalizedText.PhraseName == "use")
                {
                    // Applies the owned option and closes the panel.
                    decorManager.Use(decorSelectionIndex, decorOptionsSelectionIndex);
                    CloseOptionsPanel();
                }else if (infoPanelButtonLocalizedText.PhraseName == "build")
                {
                    // Build reports success; on failure the build window opens with this option's
                    // data row.
                    if (decorManager.Build(decorSelectionIndex, decorOptionsSelectionIndex))
                    {
                        decorManager.Use(decorSelectionIndex, decorOptionsSelectionIndex);
                        CloseOptionsPanel();
                        decorManager.ShowBuyItemCongratulatory(decorSelectionIndex, decorOptionsSelectionIndex);
                    }
                    else{
                        Core.Instance.windowManager.ShowWindow("Home/WBuildDecor", decorData);
                    }
				}
				break;
			}
		default:
			{
				break;
			}
		}
	}

    /// <summary>
    /// Restores the scene to the variant in use, animates the options panel out and brings back the
    /// category UI and currency panels.
    /// </summary>
    public void CloseOptionsPanel()
    {
        int indexInUse = decorManager.GetVariantInUse(decorSelectionIndex);
        //In case the option being clicked was not used before
        if (decorManager.GetOwnedDecorCount(decorSelectionIndex) < 1)
        {
            decorItemsController.HideDecor(decorSelectionIndex);
        }
        decorItemsController.ChangeDecor(decorSelectionIndex, indexInUse);

        if (decorManager.GetOwnedDecorCount(decorSelectionIndex) < 1)
        {
            decorItemsController.HideDecor(decorSelectionIndex);
        }

        // OnOptionsPanelClosed runs once the close animation has finished.
        decorateOptionsPanel.GetComponent<WindowController>().AnimateCloseWindow(OnOptionsPanelClosed);
        decorateUIPanel.GetComponent<PanelController>().TweenIn();
        UpdateDecorateButtonSprites();
        // Releases assets with no remaining references, such as option icons no longer shown.
        Resources.UnloadUnusedAssets();
		homeSceneController.decorateTopPanel.GetComponent<PanelController>().TweenIn();
		// Currency displays go back to the home scene panels.
		Core.Instance.coinsManager.SetPanel(homeSceneController.coinsPanel, true, false);
		Core.Instance.gemsManager.SetPanel(homeSceneController.gemsPanel, true, false);
    }

	/// <summary>
	/// Returns the options window position for a category and sets the panel layout it needs.
	/// Panels are reset first so swaps never pile up across categories; some categories then swap
	/// the decorate and info panels. Unlisted categories get Vector2.zero.
	/// </summary>
	public Vector2 GetDecorOptionsPanelPosition(int idx)
	{
        ResetInfoPanelPosition();
		switch ((DecorID)idx) {
		case DecorID.STAIRS:
            return new Vector2(-1.5f, 0.4f);
		case DecorID.SOFA:
            return new Vector2(-1.9f, -1.0f);
		case DecorID.STAIRS_HANDRAIL:
            return new Vector2(0.6f, -2.6f);
		case DecorID.SMALL_PLANT:
            return new Vector2(-1f, -0.6f); ;
		case DecorID.CAT_BED:
            return new Vector2(0.6f, -0.1f);
		case DecorID.ROCKING_CHAIR:
            return new Vector2(-0.2f, 0.3f);
		case DecorID.WINDOW:
            return new Vector2(-1.4f, -0.6f);
		case DecorID.CURTAIN:
            return new Vector2(-1.4f, -0.6f);
		case DecorID.FIREPLACE:
            return new Vector2(0.5f, 0.6f);
		case DecorID.CARPET:
            return new Vector2(0.6f, -2.7f);
		case DecorID.DOOR:
            return new Vector2(0.6f, -1.5f);
		case DecorID.TV_SET:
            return new Vector2(-2f, -0.7f);
		case DecorID.BOOKSHELF:
            return new Vector2(-1.9f, -1.5f);
		case DecorID.CERAMIC:
			return new Vector2 (0.5f, -0.6f);
		case DecorID.FLOOR:
            return new Vector2(0.6f, 0f);
		case DecorID.LOWER_WALL:
			return new Vector2 (0.6f, -2.6f);
        case DecorID.PILLAR:
			return new Vector2 (-1.4f, -2.5f);
		case DecorID.RUGS:
			return new Vector2 (0.3f, 0f);
		case DecorID.TELEPHONE:
			return new Vector2 (-1.8f, -2f);
		case DecorID.FLOOR_LAMP:
			return new Vector2 (-1.7f, -0.2f);
		case DecorID.AQUARIUM:
            // Swaps the decorate and info panels for this category.
            SwapInfoPanelPosition();
			return new Vector2 (-0.1f, 0.6f);
		case DecorID.SMALL_STATUE:
			return new Vector2 (-1.3f, -2f);
		case DecorID.WALL_LAMP:
			return new Vector2 (0.6f, -0.2f);
		case DecorID.UPPER_WALL:
			return new Vector2 (-0.6f, -1.2f);
		case DecorID.TALL_PLANT:
            SwapInfoPanelPosition();
			return new Vector2 (-2.1f, -0.8f);
		case DecorID.WALL_DECORATION:
			return new Vector2 (0.0f, 0f);
		case DecorID.BIRD_CAGE:
            SwapInfoPanelPosition();
            return new Vector2(0.4f, -1.8f);
		case DecorID.STATUE_BASE:
            SwapInfoPanelPosition();
			return new Vector2 (-0.1f, -2.4f);
		case DecorID.DECO_PLANT:
			return new Vector2 (-1.9f, -2f);
		case DecorID.LOBBY_FLOOR:
			return new Vector2 (0.6f, -1.5f);
		case DecorID.FOUNTAIN:
			return new Vector2 (0.5f, -1f);
		case DecorID.GRANDFATHER_CLOCK:
			return new Vector2 (-1.1f, -2.3f);
		case DecorID.BARTENDER_PLACE:
            SwapInfoPanelPosition();
			return new Vector2 (-1.6f, -2.5f);
		case DecorID.STATUE:
            SwapInfoPanelPosition();
			return new Vector2 (-0.1f, -2.4f);
		case DecorID.MUSIC_INSTRUMENT:
			return new Vector2 (0.6f, -0.8f);
		default:
			return Vector2.zero;;
		}
	}

    public void ResetInfoPanelPosition()
    {
        // Restores both panels to the positions captured in Awake.
        decoratePanel.anchoredPosition = originalDecoratePanelPos;
        infoPanel.anchoredPosition = originalInfoPanelPos;
    }

    public void SwapInfoPanelPosition()
    {
        // Exchanges the two panels' positions; calling it twice restores the original layout.
        Vector2 buyPanelPos = decoratePanel.anchoredPosition;
        decoratePanel.anchoredPosition = infoPanel.anchoredPosition;
        infoPanel.anchoredPosition = buyPanelPos;
    }

    private void OnOptionsPanelClosed()
    {
        // Starts the buy animation only after the options window has finished closing.
        decorItemsController.ShowBuyDecorAnim();
    }

    #endregion

}
