/*
 * Runs the home scene: builds a sprite lookup, spawns the Emma character and, if owned, the cat,
 * routes UI button presses, and switches between the main, decorate and observe panel sets.
 * Visiting another player's home is a fade-driven round trip. TryVisitPlayer darkens the screen,
 * fetches that player's data and calls VisitPlayer to swap in their profile, decor, wishlist and
 * cat. GoHome restores the local player behind another fade. A non-empty visitingPlayersPlayfabId
 * marks a visit. visitingBlackscreen is set only while a fade runs, and shouldBlackBGProceed holds
 * the overlay opaque until the data request finishes. Core manager events are subscribed in
 * OnEnable and released in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using System.Text.RegularExpressions;
using System.Linq;
using DG.Tweening;
using TMPro;
using Lean.Localization;
using Windows.AllScene;

#pragma warning disable 0618

public class HomeSceneController : MonoBehaviour 
{
	/// <summary>
	/// Assigned in the Inspector and copied into homeSceneAtlas in Awake, after which the array
	/// entries are cleared, so sprites must be read through the atlas.
	/// </summary>
	public Sprite[] homeSceneSprites;
	/// <summary>
	/// Keyed by sprite name; Dictionary.Add throws on a repeated key, so every sprite in
	/// homeSceneSprites needs a distinct name.
	/// </summary>
	public Dictionary<string, Sprite> homeSceneAtlas;

	public GameObject mainUITopPanel;
	public GameObject mainUILeftPanel;
	public GameObject mainUIBottomPanel;
	public GameObject visitUIBottomPanel;
	public GameObject decorateTopPanel;
	public GameObject decorateUIPanel;
	public PanelController observePanel;
	public ScrollRect decorListScroller;
	public DecorShopManager decorShopManager;
	public DecorItemsController decorItemsController;
	public TextMeshProUGUI txtPlayerName;
	public TextMeshProUGUI txtFacebookName;
	public Button btnFacebook;
	public Image imgDisplayPic;
	public GameObject socialTopPanel;
	public List<TextMeshProUGUI> blueprintTexts;
	public GameObject blueprintPanel;
	public GameObject topRightButtonPanel;

	public GameObject panelWishlist;
	public GameObject butSendEnergy;
	public GameObject butSendMagnifier;

	public GameObject leaderboardsButton;
	public IAPTreatButtonController iapTreatBtnController;
	
	[HideInInspector]
	public EmmaCharacterController emmaController;

	[HideInInspector]
	public CatCharacterController catController;

	[HideInInspector]
	public GlobalPanelController globalPanelController;

	[HideInInspector]
	public GameObject coinsPanel;

	[HideInInspector]
	public GameObject gemsPanel;

	/// <summary>
	/// Set only while ShowBlackScreen or HideBlackScreen is running; Update ignores Escape while it
	/// is non-null, so a fade can't be interrupted by GoHome or a scene change.
	/// </summary>
	private Image visitingBlackscreen;
	
	public TextMeshProUGUI[] materialTexts;
	
	public TextMeshProUGUI vipButtonText;

	/// <summary>
	/// Counts seconds since the last button press: UpdatePerSec adds one each second and
	/// OnButtonClick resets it to zero.
	/// </summary>
	public float idleTime;

	/// <summary>
	/// Set by the "observe" button and cleared by EndObserving, which uses it to decide whether
	/// there is anything to undo.
	/// </summary>
	private bool observing;

	private WSocial wSocial;

	/// <summary>
	/// Both ids are empty at home, set by VisitPlayer and emptied by GoHome's dark action. Update
	/// and the iap_treat button test the PlayFab id, while GoHome's guard tests the Facebook id.
	/// </summary>
	private string visitingPlayersFbId = string.Empty;
	private string visitingPlayersPlayfabId = string.Empty;
	/// <summary>
	/// The local player's own Facebook name and last non-null picture, kept so GoHome can put them
	/// back after the visited player's values were shown.
	/// </summary>
	private string fbName;
	/// <summary>
	/// The image's sprite as placed in the scene, captured in Awake and shown whenever
	/// FBPictureUpdated receives null.
	/// </summary>
	private Sprite blankDisplayPicture;
	private Sprite displayPicture;

	/// <summary>
	/// Maps a child index of panelWishlist to that child's "item" Image. Children lacking one are
	/// skipped in Start, which leaves a gap in the keys.
	/// </summary>
	private Dictionary<int, Image> visitingPlayersWishlist;

	/// <summary>
	/// Rebuilt on each friend visit by CreateSendSocialHelpAction and run by the send_energy and
	/// send_magnifier buttons; both stay null until the first such visit, hence the null checks.
	/// </summary>
	private UnityAction sendEnergyAction;
	private UnityAction sendMagnifierAction;

	/// <summary>
	/// Handshake between TryVisitPlayer's request callbacks and ShowBlackScreen, which keeps the
	/// overlay opaque until this is true. GoHome doesn't reset it and relies on the true value left
	/// by the finished visit request.
	/// </summary>
	private bool shouldBlackBGProceed;
	
	public static bool showMainMenu = false;

	/// <summary>
	/// Handle for CheckForPopUp so RemovePopUpCor can stop the popup chain before a scene change or
	/// a visit.
	/// </summary>
	private Coroutine popUpCor;

	/// <summary>
	/// Runs before Start: builds the name lookup and finds the coins and gems displays by child
	/// name. A renamed child makes Find return null and the .gameObject access throw.
	/// </summary>
	void Awake ()
	{
		homeSceneAtlas = new Dictionary<string, Sprite>();

		foreach(Sprite sprite in homeSceneSprites)
		{
			homeSceneAtlas.Add(sprite.name, sprite);
		}
		
		// Nulls the array entries while the array keeps its length; the sprites stay reachable
		// through homeSceneAtlas.
		System.Array.Clear(homeSceneSprites, 0, homeSceneSprites.Length);

		coinsPanel = decorateTopPanel.transform.Find("Coins Panel").gameObject;
		gemsPanel = decorateTopPanel.transform.Find("Gems Panel").gameObject;
		
		// Captured here, before Start's FBPictureUpdated call can replace the sprite.
		blankDisplayPicture = imgDisplayPic.sprite;
	}

	/// <summary>
	/// Shows the stored name, then applies the Facebook name and picture already held by the
	/// manager, since the events only report later changes. Then it spawns the characters, starts
	/// the idle timer, renders own decor, and maps the wishlist slots. Popups are started last.
	/// </summary>
	void Start () 
	{
		txtPlayerName.text = SaveManager.playerData.playerName;
		FBNameUpdated(Singleton<Core>.Instance.facebookManager.FbName);
		FBPictureUpdated(Singleton<Core>.Instance.facebookManager.displayPicSprite);
		
		CreateEmma();
		// The cat is spawned only when the save says it is owned, and an existing controller is
		// reused instead of creating a second one.
		if (SaveManager.playerData.catOwned) {
			if (catController == null) {
				catController = CreateCat();
			}
			catController.RenderCostumeWithData(SaveManager.playerData.catCostumeLevel);
		}

		// Calls UpdatePerSec by name, first after one second and then once a second, for the life
		// of this component.
		InvokeRepeating("UpdatePerSec", 1, 1);

		decorItemsController.RenderDecorItemsWithData(Singleton<Core>.Instance.decorManager.GetVariants());
		UpdatePendingBlueprintsDisplay();

		visitingPlayersWishlist = new Dictionary<int, Image>();
		// One entry per panelWishlist child that has an "item" child carrying an Image; anything
		// else is logged and left out of the map.
		for (int i = 0; i < panelWishlist.transform.childCount; i++) {
			Transform child = panelWishlist.transform.GetChild(i);
			Transform itemChild = child.Find("item");
			if (itemChild != null) {
				Image itemImage = itemChild.GetComponent<Image>();
				if (itemImage != null) {
					visitingPlayersWishlist[i] = itemImage;
				} else {
					Debug.LogWarning("Setting Reference to wishlist items images. PanelWishlish child " + i + ".item does not have an Image component");
				}
			} else {
				Debug.LogWarning("Setting Reference to wishlist items images. PanelWishlish child " + i + " does not have a child named 'item'");
			}
		}
		
		UpdateVipLogo();
		UpdateMaterialPanel();
		
		IAPTreatButtonController.CheckReceivedItemsInBackground();

		Singleton<Core>.Instance.dialogueManager.CheckForAvailableTutorial(false);
		popUpCor = StartCoroutine(CheckForPopUp());
	}

	/// <summary>
	/// Shows startup popups one after another: it waits for any dialogue to finish, then offers the
	/// update reward, then the seasonal announcement, then the first-week bonus. Between steps it
	/// waits until no named window is active. Each check may open a window, and the waits keep
	/// those windows from stacking. Each yield waits one frame.
	/// </summary>
	public IEnumerator CheckForPopUp()
    {
		while (Singleton<Core>.Instance.dialogueManager.IsShowing)
        {
			yield return 0;
        }

		Singleton<Core>.Instance.versionManager.CheckForUpdateReward();

        // A current window whose name is empty counts as no window, so the chain can move on.
        while (Singleton<Core>.Instance.windowManager.currentActiveWindow && Singleton<Core>.Instance.windowManager.currentActiveWindow.name != string.Empty)
        {
			yield return 0;
        }

		Singleton<Core>.Instance.seasonalManager.CheckForAnnouncement();

        while (Singleton<Core>.Instance.windowManager.currentActiveWindow && Singleton<Core>.Instance.windowManager.currentActiveWindow.name != string.Empty)
        {
			yield return 0;
        }

		this.CheckForFirstWeekBonus();
    }

	/// <summary>
	/// Offers the first-week bonus window only when server time is known, at least one full day has
	/// passed since the last claim, and fewer than seven days have been claimed. For example, a
	/// claim at 10:00 and a server time of 09:00 the next day give about 0.96 days, so nothing is
	/// shown; at 10:00 the value is 1.0 and the window opens. Once firstWeekBonusClaimedDay reaches
	/// 7 it never opens again.
	/// </summary>
	private void CheckForFirstWeekBonus()
    {
		if (!Singleton<Core>.Instance.timeManager.isServerTimeAvailable)
        {
			return;
        }

		System.DateTime serverTime = Singleton<Core>.Instance.timeManager.serverTime;
		System.DateTime lastClaimedBonus = SaveManager.playerData.lastClaimedFirstWeekBonus;

		double deltaTime = serverTime.Subtract(lastClaimedBonus).TotalDays;
		if (deltaTime >= 1 && SaveManager.playerData.firstWeekBonusClaimedDay < 7)
        {
			Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WFirstWeekBonus", null);
        }
    }

	/// <summary>
	/// Stops the popup chain if it was started; the handle isn't cleared, so repeated calls just
	/// stop it again.
	/// </summary>
	public void RemovePopUpCor()
    {
		if(popUpCor != null)
        {
			StopCoroutine(popUpCor);
        }
    }

	/// <summary>
	/// Loads and instantiates the cat prefab from Resources. Emma's cat link and the cat's
	/// stand-point container are set only when Emma already exists. The after-eat callback empties
	/// the cat food decor item.
	/// </summary>
	public CatCharacterController CreateCat ()
	{
		const string playerName = "Cat Character";
		
		GameObject obj = Instantiate<GameObject>(Resources.Load<GameObject>("HomeScene/" + playerName));

		CatCharacterController controller = obj.GetComponent<CatCharacterController>();
		if (emmaController != null) {
			emmaController.SetCatDependencies(controller);
			controller.standPointContainer = GameObject.FindWithTag("StandPoints");

		}

		controller.homeSceneController = this;
		controller.InitStandPoints();

		controller.afterCatEatAction = () => {
			decorItemsController.EmptyCatFood();
		};
		
		return controller;
	}

	/// <summary>
	/// True only when the cat exists and its component is active and enabled; VisitPlayer hides or
	/// destroys the cat in some paths.
	/// </summary>
	public bool IsCatVisible()
	{
		return catController != null && catController.isActiveAndEnabled;
	}

	public bool IsEmmaVisible()
	{
		return emmaController != null && emmaController.isActiveAndEnabled;
	}

	/// <summary>
	/// Instantiates Emma from Resources and stores her in emmaController as well as returning her.
	/// Stand points must be assigned before InitStandPoints runs, and the saved outfit is applied
	/// last.
	/// </summary>
	public EmmaCharacterController CreateEmma ()
	{
		string playerName = "Emma Character";

		GameObject obj = Instantiate<GameObject>(Resources.Load<GameObject>("HomeScene/" + playerName));

		emmaController = obj.GetComponent<EmmaCharacterController>();
		emmaController.standPointContainer = GameObject.FindWithTag("StandPoints");
		emmaController.decorItemsController = this.decorItemsController;

		emmaController.InitStandPoints();

		emmaController.ChangeCostume(SaveManager.playerData.emmaCurrentOutfit);
		
		return emmaController;
	}

	private void UpdatePerSec ()
	{
		idleTime++;
	}

	/// <summary>
	/// Escape is handled only when input isn't blocked and no window is open. It is ignored during
	/// a fade. Otherwise the first match wins: end a visit, close the decorate options, leave
	/// decorate mode, and with nothing else open, return to the title scene.
	/// </summary>
	void Update() 
	{
		if (!Singleton<Core>.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) && Singleton<Core>.Instance.windowManager.currentActiveWindow == null)
        {
			if (visitingBlackscreen != null) {
				if (Debug.isDebugBuild) {
					Debug.LogWarning("visiting is in progress, Escape key is being ignored");
				}
			} else if (!string.IsNullOrEmpty(visitingPlayersPlayfabId)) {
				GoHome();
			} else if (decorShopManager.decorateOptionsPanel.activeSelf)
            {
				decorShopManager.CloseOptionsPanel();
            }
            else if(decorateUIPanel.activeSelf)
            {
				HideMainUIBottomPanel();
			}
			else
            {
				RemovePopUpCor();
				Singleton<Core>.Instance.LoadScene(SceneID.TitleScene);
			}
		} 
	}

	/// <summary>
	/// Paired one-for-one with OnDisable; any handler added here must also be removed there.
	/// </summary>
	void OnEnable()
	{
		// facebook
		Singleton<Core>.Instance.facebookManager.LoggedOut += FBLoggedOut;
		Singleton<Core>.Instance.facebookManager.PictureUpdated += FBPictureUpdated;
		Singleton<Core>.Instance.facebookManager.FacebookNameUpdated += FBNameUpdated;
		Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
		Singleton<Core>.Instance.decorManager.DecorBlueprintChanged += UpdatePendingBlueprintsDisplay;
		Singleton<Core>.Instance.storageManager.StorageItemCountChanged += OnStorageItemCountChanged;
		Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased += UpdateVipLogo;
		Singleton<Core>.Instance.dialogueManager.OnDialogueStart += OnDialogueStart;
		Singleton<Core>.Instance.dialogueManager.OnDialogueEnd += OnDialogueEnd;
	}

	/// <summary>
	/// Removes the handlers added in OnEnable so the Core managers, which outlive this scene, hold
	/// no reference to a destroyed controller.
	/// </summary>
	void OnDisable()
	{
		// Avoid null-reference exception
		if (Core.isQuitting) {
			return;
		}
		
		// facebook
		Singleton<Core>.Instance.facebookManager.LoggedOut -= FBLoggedOut;
		Singleton<Core>.Instance.facebookManager.PictureUpdated -= FBPictureUpdated;
		Singleton<Core>.Instance.facebookManager.FacebookNameUpdated -= FBNameUpdated;
		Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
		Singleton<Core>.Instance.decorManager.DecorBlueprintChanged -= UpdatePendingBlueprintsDisplay;
		Singleton<Core>.Instance.storageManager.StorageItemCountChanged -= OnStorageItemCountChanged;
		Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased -= UpdateVipLogo;
		Singleton<Core>.Instance.dialogueManager.OnDialogueStart -= OnDialogueStart;
		Singleton<Core>.Instance.dialogueManager.OnDialogueEnd -= OnDialogueEnd;
	}

	/// <summary>
	/// Takes the button's name as a string from the UI. Every press, known or not, plays the click
	/// sound and resets idleTime before the switch.
	/// </summary>
	public void OnButtonClick (string btnName)
	{
		SoundManager.PlaySFX("button_click");
		
		idleTime = 0;

		switch (btnName) {
		case "map":
			RemovePopUpCor();
			Singleton<Core>.Instance.LoadScene(SceneID.LevelSelectScene);
			break;
		// The decorate and back cases mirror each other: this one shows the decorate panels,
		// points the coin and gem displays at the decorate top panel, fades the characters out and
		// hides the main panels.
		case "decorate":
			// Closing MainUIBottomPanel, interactives and opening DecorateUIPanel
			decorateUIPanel.GetComponent<PanelController>().TweenIn();
			decorShopManager.UpdateDecorateButtonSprites();
			decorateTopPanel.GetComponent<PanelController>().TweenIn();

			Singleton<Core>.Instance.coinsManager.SetPanel(coinsPanel, false, true);
			Singleton<Core>.Instance.gemsManager.SetPanel(gemsPanel, false, true);
			Singleton<Core>.Instance.socialEnergyManager.SetPanelToNull();

			mainUIBottomPanel.GetComponent<PanelController>().TweenOut();
			mainUILeftPanel.GetComponent<PanelController>().TweenOut();
			mainUITopPanel.GetComponent<PanelController>().TweenOut();

			if (emmaController) {
				emmaController.FadeSkeletons(0);
			}

			if (IsCatVisible()) {
				catController.FadeSkeletons(0);
			}

			// Tells the dialogue system the decor button was pressed. While the current dialogue
			// id is 4 the decor list can't be scrolled sideways; any other id turns scrolling back
			// on.
			Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("clicked_decor");
			if (Singleton<Core>.Instance.dialogueManager.currentDialogueId == 4) {
				decorListScroller.horizontal = false;
			} else {
				decorListScroller.horizontal = true;
			}
			break;
		case "back":
			HideMainUIBottomPanel();
			break;
		case "settings":
			Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WSettings", null);
			break;
		case "observe":
			// Hides the three main panels and shows the observe panel; EndObserving reverses this.
			mainUILeftPanel.GetComponent<PanelController>().TweenOut();
			mainUIBottomPanel.GetComponent<PanelController>().TweenOut();
			mainUITopPanel.GetComponent<PanelController>().TweenOut();
			observePanel.TweenIn();
			observing = true;
			Singleton<Core>.Instance.decorManager.TriggerObserverUsed();
			break;
		case "costume":
			Singleton<Core>.Instance.windowManager.ShowWindow("Home/WDressUp", null);
			break;
		case "screenshot":
			// check storage write permission for android
			if(Application.platform != RuntimePlatform.Android || AndroidPermissionsManager.IsPermissionGranted("android.permission.WRITE_EXTERNAL_STORAGE"))
			{
				StartCoroutine("TakeScreenshot");
			}
			else
			{
				// If permission is missing it is requested. The result callbacks are queued onto
				// the main-thread dispatcher before touching Unity objects. A grant re-enters this
				// case, so the permission check runs again before the screenshot; a denial shows a
				// localized info message.
				AndroidPermissionsManager.RequestPermission(new string[] { "android.permission.WRITE_EXTERNAL_STORAGE" }, new AndroidPermissionCallback(
					(grantedPermission) => {
						UnityMainThreadDispatcher.Instance().Enqueue(delegate() {
							if (Debug.isDebugBuild) {
								Debug.Log("Permission granted! proceed!");
							}
							OnButtonClick("screenshot");
						});
					}, (deniedPermission) => {
						UnityMainThreadDispatcher.Instance().Enqueue(delegate() {
							Singleton<Core>.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("allow_storage_permission"));
						});
					}));
			}
			break;
		case "achievements":
			Singleton<Core>.Instance.windowManager.ShowWindow("Home/WAchievements", null);
			Singleton<Core>.Instance.decorManager.TriggerAchievementViewed();
			break;
		case "facebook":
			break;
		case "social":
			// Makes sure the PlayFab login exists before opening the social window.
			Singleton<Core>.Instance.playfabManager.EnsureLoggedIn(ShowWSocial, null, true);
			break;
		case "send_energy":
			if (sendEnergyAction != null) {
				sendEnergyAction();
			}
			break;
		case "send_magnifier":
			if (sendMagnifierAction != null) {
				sendMagnifierAction();
			}
			break;
		case "vip":
			Singleton<Core>.Instance.vipRewardManager.ShowWindow();
			break;
		case "iap_treat":
			// While visiting, the treat window opens in purchase layout for the visited player; at
			// home the button shows treats the local player received.
			if (!string.IsNullOrEmpty(visitingPlayersPlayfabId)) {
				Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WIAPTreat", new WIAPTreatData() {
					layoutType = (
						WIAPTreat.LayoutType.Purchase
						),
					visitingPlayfabId = visitingPlayersPlayfabId
				}, true);
			} else {
				iapTreatBtnController.ShowReceivedIAPTreat();
			}
			break;
		}
	}


	/// <summary>
	/// idx is a blueprint slot index, in the same order UpdatePendingBlueprintsDisplay used to fill
	/// the slots. An idx at or past the pending count throws. The matching decor row is looked up
	/// by category and option index; FirstOrDefault yields null when none matches, and that null is
	/// passed to the window as its data.
	/// </summary>
	public void OnBlueprintButtonClick (int idx)
	{
		List<PairInt> blueprints = Singleton<Core>.Instance.decorManager.GetPendingBlueprints();
		PairInt clicked = blueprints[idx];
		Google2u.DecorDataRow data = Google2u.DecorData.Instance.Rows.FirstOrDefault(delegate(Google2u.DecorDataRow row) {
			return row._CategoryIdx == clicked.first && row._OptionsIdx == clicked.second;
		});
		Singleton<Core>.Instance.windowManager.ShowWindow("Home/WBuildDecor", data);
	}

	/// <summary>
	/// After the friends-permission check, creates the social window once under the overlay canvas
	/// and reuses it later. The visit delegate is reassigned on every open.
	/// </summary>
	void ShowWSocial ()
	{
		Singleton<Core>.Instance.facebookManager.CheckFriendsPermission(() => {
			if (wSocial == null) {
				wSocial = Instantiate<WSocial>(Resources.Load<WSocial>("Windows/Home/WSocial"), Singleton<Core>.Instance.overlayCanvas.transform, false);
				wSocial.gameObject.name = "WSocial";
			}
			wSocial.playfabVisitDelegate = this.TryVisitPlayer;
			wSocial.GetComponent<WindowController>().ShowWindow();
		});
	}

	/// <summary>
	/// Blocks input for the whole capture. It hides the observe panel and slides in the watermark
	/// logo from one unit below over one second; From() tweens from the offset position to the
	/// current one. The callback restores the panel, removes the logo, reports the save and
	/// unblocks input.
	/// </summary>
	public IEnumerator TakeScreenshot ()
	{
		// Block input while taking the screenshot
		Singleton<Core>.Instance.blockInput = true;
	
		observePanel.gameObject.SetActive(false);
		// show watermark logo with tween
		GameObject hm4LogoForScreenshot = Instantiate<GameObject>(Resources.Load<GameObject>("HomeScene/HM4LogoForScreenshot"), mainUITopPanel.transform.parent, false);
		hm4LogoForScreenshot.transform.DOMoveY(hm4LogoForScreenshot.transform.position.y - 1, 1).From();
		yield return new WaitForSeconds(1);
		Singleton<Core>.Instance.screenshot.TakeScreenshot(() => {
			observePanel.gameObject.SetActive(true);
			Destroy(hm4LogoForScreenshot);
			Singleton<Core>.Instance.windowManager.ShowWindow("Home/WScreenshotSaved", null);
			Singleton<Core>.Instance.blockInput = false;
		});
	}

	//MaterialUpdate
	public void UpdateMaterialPanel()
	{	
		materialTexts [0].SetText("x" + Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Lumber));
		materialTexts [1].SetText("x" + Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Nails));
		materialTexts [2].SetText("x" + Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Paint));
		materialTexts [3].SetText("x" + Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Brick));
		materialTexts [4].SetText("x" + Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Iron));

	}

	public void UpdateVipLogo()
    {
	}

	/// <summary>
	/// Returns false and changes nothing when not observing, so a second call has no effect;
	/// otherwise it restores the main panels and returns true.
	/// </summary>
	public bool EndObserving ()
	{
		if (!observing) {
			return false;
		}
		mainUILeftPanel.GetComponent<PanelController>().TweenIn();
		mainUIBottomPanel.GetComponent<PanelController>().TweenIn();
		mainUITopPanel.GetComponent<PanelController>().TweenIn();
		observePanel.TweenOut();
		observing = false;
		return true;
	}

	/// <summary>
	/// Undoes the "decorate" case: hides the decorate panels, detaches the coin and gem displays,
	/// shows the main panels and fades the characters back in.
	/// </summary>
	private void HideMainUIBottomPanel ()
	{
		decorateUIPanel.GetComponent<PanelController>().TweenOut();
		decorateTopPanel.GetComponent<PanelController>().TweenOut();

		Singleton<Core>.Instance.coinsManager.SetPanelToNull();
		Singleton<Core>.Instance.gemsManager.SetPanelToNull();
		
		mainUIBottomPanel.GetComponent<PanelController>().TweenIn();
		mainUILeftPanel.GetComponent<PanelController>().TweenIn();
		mainUITopPanel.GetComponent<PanelController>().TweenIn();

		if (emmaController) {
			emmaController.FadeSkeletons(1);
		}
		if (IsCatVisible()) {
			catController.FadeSkeletons(1);
		}
	}

	/// <summary>
	/// Switches the scene to show another player's home. It stops the popups, swaps the panels,
	/// shows the visited profile and decor, and sets up the wishlist and send buttons, treat button
	/// and cat. At the end it reports a render problem. The visit ids are set here and cleared in
	/// GoHome.
	/// </summary>
	void VisitPlayer (string playfabId, string playerName, string fbId, string fbName, Sprite displayPicture, string decorVariants, string wishlistString, string catCostume, bool isFriend)
	{
		RemovePopUpCor();

		//Visit other's game
		mainUIBottomPanel.GetComponent<PanelController>().TweenOut();

		vipButtonText.transform.parent.gameObject.SetActive(false);
		topRightButtonPanel.SetActive(false);
		blueprintPanel.SetActive(false);

		visitUIBottomPanel.GetComponent<PanelController>().TweenIn();
		mainUILeftPanel.GetComponent<PanelController>().TweenIn();

		// Detaches the local Facebook events so an update to the player's own profile can't
		// overwrite the visited profile on screen; GoHome adds them back.
		Singleton<Core>.Instance.facebookManager.LoggedOut -= FBLoggedOut;
		Singleton<Core>.Instance.facebookManager.PictureUpdated -= FBPictureUpdated;
		Singleton<Core>.Instance.facebookManager.FacebookNameUpdated -= FBNameUpdated;

		// Empty string if null
		if (playerName == null) {
			playerName = string.Empty;
		}

		// Strips a trailing parenthesised suffix with an optional leading space and optional
		// digits; for example, "Player (12)" becomes "Player" and "Player()" becomes "Player".
		txtPlayerName.text = Regex.Replace(playerName, @"\s?\((\d+)?\)?$", string.Empty);
		txtFacebookName.text = fbName;
		imgDisplayPic.sprite = displayPicture;

		visitingPlayersPlayfabId = playfabId;
		visitingPlayersFbId = fbId;

		// False here, or a wishlist item without an icon during a friend visit, leads to the
		// cant_render_decorvisit message at the end.
		bool decorRendered = decorItemsController.RenderDecorItemsWithData(decorVariants);

		if (isFriend) {
			// Send Item button per item
			decorRendered &= RenderVisitingPlayersWishlist(wishlistString, isFriend);

			sendEnergyAction = CreateSendSocialHelpAction(isFriend, "energy");
			sendMagnifierAction = CreateSendSocialHelpAction(isFriend, "magnifier");
			butSendEnergy.SetActive(true);
			butSendMagnifier.SetActive(true);
		} else {
			// For non-friends the call only hides the wishlist panel, so its result is ignored and
			// the send buttons are hidden.
			RenderVisitingPlayersWishlist(wishlistString, isFriend);
			butSendEnergy.SetActive(false);
			butSendMagnifier.SetActive(false);
		}

		

		// Emma stays hidden for the whole visit; GoHome reactivates her.
		emmaController.gameObject.SetActive(false);

		if(iapTreatBtnController)
        {
			// The treat button gets the visiting view only for a friend whose wishlist isn't "-".
			iapTreatBtnController.UpdateView(isFriend && wishlistString != "-");
		}

		Singleton<Core>.Instance.notificationsManager.UpdateNotification(NotificationsID.IAPTreat);

		// A non-empty costume string means the visited player owns a cat. It holds comma-separated
		// integers, each raised by one before rendering; for example, "0,2,1" renders as [1,3,2].
		// int.Parse throws on an entry that isn't a number.
		bool isCatOwned = (catCostume != null && catCostume != string.Empty);

		if (isCatOwned) {
			if (catController == null) {
				catController = CreateCat();
			}
			emmaController.SetCatDependencies(catController);

			List<int> costumeLevels = new List<int>();
			foreach (string catItemNumber in catCostume.Split(',')) {
				int itemNum = int.Parse(catItemNumber);
				itemNum += 1;
				
				costumeLevels.Add(itemNum);
			}
			catController.RenderCostumeWithData(costumeLevels);
		} else if (catController != null) {
			emmaController.SetCatDependencies(null);
			Destroy(catController.gameObject);
			catController = null;
		}

		Singleton<Core>.Instance.messageBus.Send("VISIT_PLAYER", playfabId, fbId, isFriend);

		if (!decorRendered) {
			Singleton<Core>.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("cant_render_decorvisit"));
		}
	}
	
	/// <summary>
	/// Starts the fade with no dark action and requests the player's data. The visit is applied
	/// whenever the response arrives, possibly while the fade is still running. Missing keys fall
	/// back to empty strings. Success or failure both open the gate so the overlay fades out; on
	/// failure the scene stays at home and an error dialog is shown.
	/// </summary>
	public void TryVisitPlayer (string playfabId, string playerName, string fbId, string fbName, Sprite displayPicture, bool isFriend)
	{
		shouldBlackBGProceed = false;
		StartCoroutine(ShowBlackScreen());
		Singleton<Core>.Instance.playfabManager.GetVisitingData(playfabId, delegate(GetUserDataResult result) {
			string decorVariants = string.Empty;
			if (result.Data.ContainsKey("decorItemLevel")) {
				decorVariants = result.Data["decorItemLevel"].Value;
			} else if (Debug.isDebugBuild) {
				Debug.LogWarning("HomeSceneController.TryVisitPlayer() with id " + playfabId + ", the player has no decor data, using default");
			}
			string wishlistString = string.Empty;
			if (result.Data.ContainsKey("wishlist")) {
				wishlistString = result.Data["wishlist"].Value;
			}
			string catItem = string.Empty;
			if (result.Data.ContainsKey("catItem"))
			{
				catItem = result.Data["catItem"].Value;
			}

			VisitPlayer(playfabId, playerName, fbId, fbName, displayPicture, decorVariants, wishlistString, catItem, isFriend);
			
			if (wSocial != null) {
				wSocial.GetComponent<WindowController>().CloseWindow();
			}

			shouldBlackBGProceed = true;
		}, delegate(PlayFabError error) {
			Debug.LogWarning("Fail getting decor data");
			string info = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
			Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(info, true, false);

			shouldBlackBGProceed = true;
		});
	}

	/// <summary>
	/// Sends one wishlist item to a friend in three stages, each waiting on the previous one. First
	/// a loading dialog and a server check of can_send, then the Facebook send with removal of one
	/// stored copy unless it is an extra item, then a second loading dialog while PlayFab records
	/// the send. If sending isn't allowed, the first dialog turns into a closable message.
	/// </summary>
	public void TrySendItemToFriend (string playfabId, string fbId, string itemName)
	{
		WInfo myWindow = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);

		Singleton<Core>.Instance.playfabManager.GetCanSendItemTo(playfabId, delegate(ExecuteCloudScriptResult playfabResult) {
			JSONNode jsonNode = JSON.Parse(playfabResult.FunctionResult.ToString());
			bool canSend = jsonNode["can_send"].AsBool;

			if (canSend) {
				// Close the waiting window
				myWindow.GetComponent<WindowController>().CloseWindow(false, true);
				//Do facebook related here
				Singleton<Core>.Instance.facebookManager.SendItem(fbId, itemName, 1, delegate(IDictionary<string, object> result) {
					Debug.Log("Success Send " + itemName + " to " + fbId);
					if (!Singleton<Core>.Instance.itemCollectionManager.IsExtraItem(itemName)) {
						Singleton<Core>.Instance.storageManager.RemoveItem(StorageItemType.WishlistItem, itemName, 1);
					}
					
					WInfo myWindow2 = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
					//Set already send item to player
				  Singleton<Core>.Instance.playfabManager.SetAlreadySendItemTo(playfabId, delegate(ExecuteCloudScriptResult playfabResult2) {
						myWindow2.GetComponent<WindowController>().CloseWindow(false, true);
						if (playfabResult2.Error != null) {
							Debug.LogWarning("HomeSceneControoler.TrySendItemToFriend().SetAlreadySendItemTo() : succedeed with facebook, ran playfab cloudscript with error " + playfabResult2.Error.Error);
						}
					}, delegate(PlayFabError error) {
						myWindow2.GetComponent<WindowController>().CloseWindow(false, true);
						Debug.LogWarning("HomeSceneController.TrySendItemToFriend().SetAlreadySendItemTo() : succedeed with facebook, but fail to tell playfab that we've send item to a friend");						
					});
				}, delegate(string error) {
					Debug.LogWarning("HomeSceneController.TrySendItemToFriend() Error : " + error);
				});
			} else {
				myWindow.SetIsLoading(false);
				myWindow.SetMessage(LeanLocalization.GetTranslationText("cant_send_item_anymore"));
				myWindow.SetCloseable(true);
			}
		}, delegate(PlayFabError error) {
			Debug.LogWarning("HomeSceneController.TrySendEnergy() Error : " + error);
			myWindow.SetIsLoading(false);
			string info = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
			myWindow.SetMessage(info);
			myWindow.SetCloseable(true);
		});
	}

	/// <summary>
	/// Shows a loading dialog until the server replies. On success it charges social energy and
	/// grants influence locally: "magnifier" costs 10 and gives 2, any other type costs 1 and gives
	/// 1. These costs must stay in step with the checks in CreateSendSocialHelpAction. Failure or a
	/// rate limit turns the dialog into a closable message.
	/// </summary>
	public void TrySendSocialHelp (string playfabId, string helpType)
	{
		WInfo myWindow = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
		Singleton<Core>.Instance.playfabManager.SendSocialHelp(playfabId, helpType, delegate(ExecuteCloudScriptResult result) {
			JSONNode jsonResult = JSON.Parse(result.FunctionResult.ToString());
			
			bool isSuccess = jsonResult["success"].AsBool;
			if (isSuccess) {
				int energyAmount, influenceAmount;
				if (helpType == "magnifier") {
					energyAmount = 10;
					influenceAmount = 2;
				} else {
					energyAmount = 1;
					influenceAmount = 1;
				}
				Singleton<Core>.Instance.socialEnergyManager.Subtract(energyAmount);
				Singleton<Core>.Instance.influenceManager.Add(influenceAmount);
				myWindow.SetIsLoading(false);
				string info = LeanLocalization.GetTranslationText("social_send_success");
				myWindow.SetMessage(info);
				myWindow.SetCloseable(true);
			} else {
				myWindow.SetIsLoading(false);
				string info = LeanLocalization.GetTranslationText("social_send_limited");
				myWindow.SetMessage(info);
				myWindow.SetCloseable(true);
			}
		}, delegate(PlayFabError error) {
			Debug.LogWarning("HomeSceneController.TrySendEnergy() Error : " + error);
			myWindow.SetIsLoading(false);
			string info = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
			myWindow.SetMessage(info);
			myWindow.SetCloseable(true);
		});
	}

	/// <summary>
	/// For a friend, the action checks social energy first (10 for "magnifier", 1 otherwise) and
	/// sends to visitingPlayersPlayfabId as it is when clicked. For anyone else it only shows a
	/// not-friend message.
	/// </summary>
	public UnityAction CreateSendSocialHelpAction (bool isFriend, string helpType)
	{
		if (isFriend) {
			return delegate {
				int energyAmount;
				if (helpType == "magnifier") {
					energyAmount = 10;
				} else {
					energyAmount = 1;
				}
				if (Singleton<Core>.Instance.socialEnergyManager.HasAmount(energyAmount)) {
					TrySendSocialHelp(visitingPlayersPlayfabId, helpType);
				} else {
					Singleton<Core>.Instance.socialEnergyManager.HandleNotEnoughAmount(energyAmount);
				}
			};
		} else {
			return delegate {
				Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(LeanLocalization.GetTranslationText("cant_send_not_friend"), true, false);
			};
		}
	}

	/// <summary>
	/// Returns false when any non-empty wishlist entry has no icon, true otherwise. A non-friend or
	/// a "-" wishlist hides the panel and returns true without touching the slots. An empty string
	/// becomes five empty entries, which hide and clear all slots.
	/// </summary>
	public bool RenderVisitingPlayersWishlist (string wishlistString, bool isFriend)
	{
		if (!isFriend || wishlistString == "-") {
			panelWishlist.transform.parent.gameObject.SetActive(false);

			return true;
		} else {
			panelWishlist.transform.parent.gameObject.SetActive(true);
			
			bool isChargerUnavailable = false;
			
			if (string.IsNullOrEmpty(wishlistString)) {
				wishlistString = ",,,,"; //Empty wishlist
			}
			
			string[] wishlist = wishlistString.Split(new char[]{','});
			// visitingPlayersWishlist[i] throws when the list has more entries than mapped slots
			// or hits a slot Start skipped.
			for (int i = 0; i < wishlist.Length; i++) {
				bool itemVisible = false;
				Sprite itemSprite = null;
				float aspect = 1;
				UnityAction itemAction = null;
				string itemName = string.Empty;
				
				if (wishlist[i] != null && wishlist[i] != string.Empty) {
					// Underscores become spaces and the text is lowercased before
					// Utilities.ToTitleCase; for example, "RED_SCARF" becomes "red scarf" for
					// display and is looked up in the icon atlas as "red_scarf".
					itemName = Utilities.ToTitleCase(wishlist[i].Replace('_', ' ').ToLower());
					string textureName = wishlist[i].ToLower();
					
					if (Singleton<Core>.Instance.iconsAtlas.ContainsKey(textureName)) {
						//We have icon for this item
						
						itemVisible = true;
						itemSprite = Singleton<Core>.Instance.iconsAtlas[textureName];
						// Width over height keeps the icon's shape; for example, a 64 by 32 sprite
						// gives an aspect of 2.
						aspect = itemSprite.rect.size.x / itemSprite.rect.size.y;
						
						if (isFriend) {
							// The click checks the player's own stock when pressed. Without a
							// copy, and unless it is an extra item, an info window appears.
							// Otherwise a confirm window opens, with button text depending on
							// whether it is an extra item, and it sends to the visited ids as they
							// are at confirm time.
							itemAction = delegate() {
								bool isExtraItems = Singleton<Core>.Instance.itemCollectionManager.IsExtraItem(itemName);
								bool haveItem = Singleton<Core>.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, itemName) > 0;
								if (!isExtraItems && !haveItem) {
									Debug.LogWarning("HomeSceneController.RenderVisitingPlayersWishlist().action : We dont have enough " + itemName + " to be sent");
									
									WInfo notEnoughItemWindow = UnityEngine.Object.Instantiate<WInfo>(UnityEngine.Resources.Load<WInfo>("Windows/AllScene/WInfo"));
									notEnoughItemWindow.SetTitle(string.Empty);
									notEnoughItemWindow.SetMessage(Lean.Localization.LeanLocalization.GetTranslationText("have_no_item").Replace("{0}", itemName));
									notEnoughItemWindow.GetComponent<WindowController>().ShowWindow();
								} else {
									WConfirmSendItem confirmWindow = UnityEngine.Object.Instantiate<WConfirmSendItem>(UnityEngine.Resources.Load<WConfirmSendItem>("Windows/Home/WConfirmSendItem"));
									confirmWindow.SetItem(textureName);
									string confirmButtonText = "confirm_send_wishlist";
									
									if (isExtraItems) {
										confirmButtonText = "confirm_send_charger";
									}
									confirmWindow.txtConfirm.text = LeanLocalization.GetTranslationText(confirmButtonText);
									confirmWindow.txtMessage.text = LeanLocalization.GetTranslationText("send_once_per_day");
									
									confirmWindow.actionConfirm = () => {
										confirmWindow.GetComponent<WindowController>().CloseWindow();
										
										TrySendItemToFriend(visitingPlayersPlayfabId, visitingPlayersFbId, itemName);
									};
									
									confirmWindow.GetComponent<WindowController>().ShowWindow();
								}
							};
						} else {
							itemAction = delegate() {
								Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(LeanLocalization.GetTranslationText("cant_send_not_friend"), true, false);
							};
						}
					} else {
						isChargerUnavailable = true;
					}
				}
				
				// Rendering icon
				visitingPlayersWishlist[i].gameObject.SetActive(itemVisible);
				visitingPlayersWishlist[i].GetComponent<AspectRatioFitter>().aspectRatio = aspect;
				visitingPlayersWishlist[i].sprite = itemSprite;
				
				// Rendering event
				Button button = visitingPlayersWishlist[i].GetComponent<Button>();
				// Clears old listeners first so re-rendering never stacks handlers; a slot without
				// an icon ends up with no click action.
				button.onClick.RemoveAllListeners();
				if (itemAction != null) {
					button.onClick.AddListener(itemAction);
				}
			}
			
			return !isChargerUnavailable;
		}
	}

	/// <summary>
	/// Returns to the local player's home behind a fade. The dark action restores the profile, ids,
	/// decor, Facebook events, panels, Emma, treat button and cat. The bright action reopens the
	/// social window if one exists. It aborts when no Facebook id is set.
	/// </summary>
	public void GoHome ()
	{
		if (visitingPlayersFbId == string.Empty) {
			Debug.LogWarning("HomeSceneController.GoHome() finds visitingPlayersFbId is empty, you're currently not visiting, you might be at home when calling this, aborting all GoHome() routines");

			return;
		}

		StartCoroutine(ShowBlackScreen(new UnityAction(() => {
			txtPlayerName.text = SaveManager.playerData.playerName;
			txtFacebookName.text = fbName;
			imgDisplayPic.sprite = displayPicture;
			visitingPlayersFbId = string.Empty;
			visitingPlayersPlayfabId = string.Empty;
			
			decorItemsController.RenderDecorItemsWithData(Singleton<Core>.Instance.decorManager.GetVariants());
			// With isFriend false this only hides the wishlist panel.
			RenderVisitingPlayersWishlist(",,,,", false);

			Singleton<Core>.Instance.facebookManager.LoggedOut += FBLoggedOut;
			Singleton<Core>.Instance.facebookManager.PictureUpdated += FBPictureUpdated;
			Singleton<Core>.Instance.facebookManager.FacebookNameUpdated += FBNameUpdated;

			mainUIBottomPanel.GetComponent<PanelController>().TweenIn();

			UpdateVipLogo();
			topRightButtonPanel.SetActive(true);
			blueprintPanel.SetActive(true);
			
			visitUIBottomPanel.GetComponent<PanelController>().TweenOut();

			emmaController.gameObject.SetActive(true);

			if (iapTreatBtnController)
			{
				iapTreatBtnController.UpdateView();
				IAPTreatButtonController.CheckReceivedItemsInBackground();
			}

			bool isCatOwned = SaveManager.playerData.catOwned;

			if (isCatOwned) {
				if (catController == null) {
					catController = CreateCat();
				}
				emmaController.SetCatDependencies(catController);
				// Renders from a copy of the saved costume levels rather than the saved list
				// itself.
				catController.RenderCostumeWithData(Utilities.DeepCopy(SaveManager.playerData.catCostumeLevel));
			} else 	if (!isCatOwned && catController != null) {
				emmaController.SetCatDependencies(null);
				Destroy(catController.gameObject);
				catController = null;
			}

		}), new UnityAction(() => {
			if (wSocial != null) {
				wSocial.GetComponent<WindowController>().ShowWindow();
			}
		})));
	}

	/// <summary>
	/// Adds a full-screen black Image to the top-layer canvas, stretched by 0..1 anchors and zero
	/// offsets, and fades its alpha from 0 to 1 over 0.5 seconds; at 0.25 seconds t is 0.5 and
	/// alpha is 0.5. Lerp clamps t, and the loop stops one frame after t passes 1. It then runs the
	/// dark action, waits for shouldBlackBGProceed, and starts HideBlackScreen as a separate
	/// coroutine.
	/// </summary>
	IEnumerator ShowBlackScreen (UnityAction darkAction = null, UnityAction brightAction = null)
	{
		GameObject go = new GameObject();
		go.name = "temporaryBlackBGforVisiting";
		visitingBlackscreen = go.AddComponent<Image>();
		visitingBlackscreen.transform.SetParent(Singleton<Core>.Instance.topLayerCanvas.transform, false);

		RectTransform rectTransform = go.GetComponent<RectTransform>();

		rectTransform.anchorMin = new Vector2(0.0f, 0.0f);
		rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
		rectTransform.offsetMin = new Vector2(0.0f, 0.0f);
		rectTransform.offsetMax = new Vector2(0.0f, 0.0f);

		Color transparent = new Color(0, 0, 0, 0);
		Color opaque = new Color(0, 0, 0, 1);
		
		float startTime = Time.time;
		bool isRunning = true;
		float fadeDuration = 0.5f;
		
		while (isRunning) {
			float t = (Time.time - startTime) / fadeDuration;
			visitingBlackscreen.color = Color.Lerp(transparent, opaque, t);
			if (t > 1) {
				isRunning = false;
			}
			yield return null;
		}

		if (darkAction != null) {
			darkAction();
		}

		yield return new WaitUntil(() => shouldBlackBGProceed);

		StartCoroutine(HideBlackScreen(brightAction));
	}

	/// <summary>
	/// Fades the overlay from opaque to transparent over 0.5 seconds and destroys it. The field is
	/// cleared before the action runs, so Escape works again by then.
	/// </summary>
	IEnumerator HideBlackScreen (UnityAction action)
	{
		Color transparent = new Color(0, 0, 0, 0);
		Color opaque = new Color(0, 0, 0, 1);

		float startTime = Time.time;
		bool isRunning = true;
		float fadeDuration = 0.5f;
		
		while (isRunning) {
			float t = (Time.time - startTime) / fadeDuration;
			visitingBlackscreen.color = Color.Lerp(opaque, transparent, t);
			if (t > 1) {
				isRunning = false;
			}
			yield return null;
		}
		
		visitingBlackscreen.gameObject.SetActive(false);
		Destroy(visitingBlackscreen.gameObject);
		visitingBlackscreen = null;

		if (action != null) {
			action();
		}
	}

	/// <summary>
	/// Only material changes matter here, because blueprint readiness and the material counts both
	/// depend on them.
	/// </summary>
	void OnStorageItemCountChanged (object sender, StorageItemType type, string name, int count, int result)
	{
		if (type == StorageItemType.Material) {
			UpdatePendingBlueprintsDisplay();
			UpdateMaterialPanel();
		}
	}

	/// <summary>
	/// Fills one slot per pending blueprint in order and hides slots past the pending count.
	/// Pending blueprints beyond the slot count aren't shown. Tweens on each slot are killed first,
	/// without completing, so a repeated refresh doesn't stack punch tweens; a slot punches only
	/// when its materials are sufficient.
	/// </summary>
	public void UpdatePendingBlueprintsDisplay ()
	{
		List<PairInt> blueprints = Singleton<Core>.Instance.decorManager.GetPendingBlueprints();
		
		for (int i = 0; i < blueprintTexts.Count; i++) {
			DOTween.Kill(blueprintTexts[i].transform.parent, false);
			if (blueprints.Count > i) {
				blueprintTexts[i].transform.parent.gameObject.SetActive(true);
				blueprintTexts[i].text = Singleton<Core>.Instance.decorManager.GetDecorLocalizedName(blueprints[i].first, blueprints[i].second);

				if (Singleton<Core>.Instance.decorManager.HasEnoughMaterialsFor(blueprints[i].first, blueprints[i].second)) {
					Utilities.TweenPunchScaleButton(blueprintTexts[i].transform.parent);
				}
				
				// The notification ids for blueprints are consecutive, starting at
				// Blueprint1, one per blueprint slot.
				Singleton<Core>.Instance.notificationsManager.UpdateNotification(NotificationsID.Blueprint1 + i);
			} else {
				blueprintTexts[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Keeps the name so GoHome can restore it after a visit.
	/// </summary>
	void FBNameUpdated (string fbName)
	{
		this.fbName = fbName;
		txtFacebookName.text = fbName;
	}

	/// <summary>
	/// A null picture shows the blank sprite but leaves the stored picture unchanged, so GoHome
	/// restores the last non-null picture received.
	/// </summary>
	void FBPictureUpdated (Sprite displayPicture)
	{
		if (displayPicture != null) {
			this.displayPicture = displayPicture;
			imgDisplayPic.sprite = displayPicture;
		} else {
			imgDisplayPic.sprite = blankDisplayPicture;
		}
	}

	/// <summary>
	/// Shows the localized not-connected text in place of a name and the blank picture.
	/// </summary>
	void FBLoggedOut ()
	{
		string fbNotConnected = LeanLocalization.GetTranslationText("facebook_not_connected");

		FBNameUpdated(fbNotConnected);
		FBPictureUpdated(null);
	}
	
	/// <summary>
	/// Fades Emma out while a dialogue is shown; OnDialogueEnd fades her back in.
	/// </summary>
	void OnDialogueStart ()
	{
		if (emmaController != null) {
			emmaController.FadeSkeletons(0);
		}
	}

	void OnDialogueEnd ()
	{
		if (emmaController != null) {
			emmaController.FadeSkeletons(1);
		}
	}


	/// <summary>
	/// Handles action strings sent by the dialogue system. "play_sound_" is 11 characters, so
	/// "play_sound_door" plays "door" and reports "sound_complete" 0.8 seconds later.
	/// "show_change_name" marks the cat owned, saves and syncs it at once, then one second later,
	/// ignoring time scale, opens the rename window and creates the cat if needed.
	/// </summary>
	void OnDialogueActionTriggered (string action)
	{
		if (action == "give_4_gems") {
			Singleton<Core>.Instance.gemsManager.Add(4);
			// Marks the current dialogue as shown, so the gem grant is tied to that dialogue.
			Singleton<Core>.Instance.dialogueManager.SetDialogShowed(Singleton<Core>.Instance.dialogueManager.currentDialogueId);
		} else if (action == "hide_decor_panel") {
			HideMainUIBottomPanel();
		} else if (action.StartsWith("play_sound_")) {
			string soundName = action.Substring(11);
			SoundManager.PlaySFX(SoundManager.Load(soundName));
			DOVirtual.DelayedCall(0.8f, delegate() {
				Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("sound_complete");
			}, false);
		} else if (action == "show_change_name") {
			DOVirtual.DelayedCall(1, delegate() {
				Singleton<Core>.Instance.windowManager.ShowWindow("Home/WChangePetName", true);
				if (catController == null) {
					catController = CreateCat();
				}
				catController.RenderCostumeWithData(Utilities.DeepCopy(SaveManager.playerData.catCostumeLevel));
			}, true);
			SaveManager.playerData.catOwned = true;
			SaveManager.SaveGame(true, false, false);
			if (PlayfabManager.IsLoggedIn) {
				Singleton<Core>.Instance.playfabManager.UpdateCatData(SaveManager.playerData.catCostumeLevel, null, null);
			}
		}
	}
}
