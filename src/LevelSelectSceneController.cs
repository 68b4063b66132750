/*
 * Runs the level-select map. Awake initializes the Core singleton and builds a name-to-sprite
 * lookup; OnEnable then attaches the gesture, storage, crafting and dialogue handlers. Start
 * collects the scene transforms, clears the sprite on each unlocked scene, binds the resource
 * panels, sets up NPCs, queues tutorial dialogues and runs the unlock check. Taps are routed by
 * the collider's name to a level info window, a locked tooltip or a coming-soon tooltip, and drags
 * pan the scroll area within fixed limits. Unlock rules come from SceneInfo rows and save data,
 * and are rechecked when a wishlist count changes or an item is crafted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using Google2u;
using Lean.Localization;
using Elvevan.HM4;
using TMPro;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures.Clustered;
using UnityEngine;
using UnityEngine.UI;
using Windows.LevelSelect;

public class LevelSelectSceneController : MonoBehaviour
{
	// Use this for initialization
	private void Awake()
	{
		// Runs in Awake because OnEnable, which follows Awake, already subscribes to Core's
		// managers.
		Singleton<Core>.Instance.Init();
		levelSelectAtlas = new Dictionary<string, Sprite>();
		for (int i = 0; i < levelSelectSprites.Length; i++)
		{
			// Dictionary.Add throws on a repeated key, so every sprite in levelSelectSprites needs
			// a distinct name.
			levelSelectAtlas.Add(levelSelectSprites[i].name, levelSelectSprites[i]);
		}
		// Nulls every slot but keeps the length, so the sprites are reachable afterwards only
		// through levelSelectAtlas.
		Array.Clear(levelSelectSprites, 0, levelSelectSprites.Length);
		isFreeGemsAvailable = true;
	}

	private void Start()
	{
		// Static, so it keeps counting across reloads of this scene within one run.
		mapSession++;
		// Includes inactive objects and every descendant, with the container itself first;
		// RemoveAt(0) drops it so scenesTR[i] lines up with scene index i, which holds only while
		// each scene object has no child transforms.
		scenesTR = new List<Transform>(scenesContainer.GetComponentsInChildren<Transform>(true));
		scenesTR.RemoveAt(0);
		// Needs scenesTR, so it must follow the two lines above.
		UpdateUnlockedScenes();
		Singleton<Core>.Instance.coinsManager.SetPanel(coinsPanel, false, true);
		Singleton<Core>.Instance.gemsManager.SetPanel(gemsPanel, false, true);
		Singleton<Core>.Instance.expManager.SetPanel(expPanel, false, true);
		Singleton<Core>.Instance.energyManager.SetPanel(energyPanel, false, true);
		Singleton<Core>.Instance.ticketManager.SetPanel(ticketPanel, false, true);
		// Pan limits in world units: after a drag the collider's max corner must reach at least
		// (5.12, 3) and its min corner at most (-5.12, -3).
		zoomMax = new Vector2(5.12f, 3f);
		zoomMin = new Vector2(-5.12f, -3f);
		scrollAreaTransform = scrollAreaBound.transform;
		if (Singleton<Core>.Instance.featuresManager.IsUnlocked(FeaturesID.NPC))
		{
			// With quest 21 active, NPC setup gets 1 and the array {1}; otherwise it gets -1 and
			// null.
			if (Singleton<Core>.Instance.questManager.IsActive(21))
			{
				npcManager.Init(1, new[] { 1 });
			}
			else
			{
				npcManager.Init(-1, null);
			}
		}
		Singleton<Core>.Instance.dialogueManager.CheckForAvailableTutorial();
		// Below half energy, the energy purchase tutorial is offered; fewer than 10 magnifiers
		// offers the hint promo.
		if (Singleton<Core>.Instance.energyManager.GetRatio() < 0.5f)
		{
			Singleton<Core>.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Energy_Purchase_Tutorial);
		}
		if (Singleton<Core>.Instance.storageManager.GetItemCount(AmuletID.Magnifier) < 10)
		{
			Singleton<Core>.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Hint_Promo);
		}
		// May open WUnlockedScene windows, which CheckForPopUp then waits behind.
		CheckForSceneUnlock();
		Singleton<Core>.Instance.mailManager.FetchMails();
		if (Singleton<Core>.Instance.seasonalDailyTaskManager.isActive)
		{
			var obj = Singleton<Core>.Instance.seasonalDailyTaskManager.InstantiateButton();
			// Passing false drops the world position, so the button takes its placement from
			// rightPanel.
			obj.transform.SetParent(rightPanel.transform, false);
			var button = obj.GetComponent<Button>();
			button.onClick.AddListener(() =>
			{
				Singleton<Core>.Instance.seasonalDailyTaskManager.ShowWindow();
			});
		}
		StartCoroutine(CheckForPopUp());
	}

	/// <summary>
	/// Polls each frame until no dialogue and no window is showing, then offers the rate window at
	/// most once per mastery-star gain, since the flag is cleared before it opens.
	/// </summary>
	public IEnumerator CheckForPopUp()
	{
		while (Singleton<Core>.Instance.dialogueManager.IsShowing)
		{
			yield return 0;
		}
		// A window whose name is empty counts as no window.
		while (Singleton<Core>.Instance.windowManager.currentActiveWindow && Singleton<Core>.Instance.windowManager.currentActiveWindow.name != string.Empty)
		{
			yield return 0;
		}

		if (HOUtilities.justAddedMasteryStar &&
			!SaveManager.playerData.rateRewardReceived)
		{
			HOUtilities.justAddedMasteryStar = false;
			Singleton<Core>.Instance.ASCManager.ShowRateWindow();
		}
	}

	/// <summary>
	/// Yields each frame while Core is loading a scene, then ends.
	/// </summary>
	private IEnumerator CheckSeedsPromoCor()
	{
		while (Singleton<Core>.Instance.isLoadingScene)
		{
			yield return 0;
		}
	}

	private void OnEnable()
	{
		scenesTG.Tapped += OnSceneTouch;
		scenesMoveGesture.Transformed += OnSceneMove;
		Singleton<Core>.Instance.itemCollectionManager.ItemCrafted += ItemCraftedHandler;
		Singleton<Core>.Instance.storageManager.StorageItemCountChanged += OnStorageItemCountChanged;
		Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
	}

	private void OnDisable()
	{
		// While Core is quitting the handlers are left attached and no Core member is touched.
		if (Core.isQuitting)
		{
			return;
		}
		scenesTG.Tapped -= OnSceneTouch;
		scenesMoveGesture.Transformed -= OnSceneMove;
		Singleton<Core>.Instance.itemCollectionManager.ItemCrafted -= ItemCraftedHandler;
		Singleton<Core>.Instance.storageManager.StorageItemCountChanged -= OnStorageItemCountChanged;
		Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
	}

	private void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
	{
		// Only wishlist counts feed the "Collect" requirement; other item types don't trigger a
		// recheck here.
		if (type == StorageItemType.WishlistItem)
		{
			CheckForSceneUnlock();
		}
	}

	private void ItemCraftedHandler(string name)
	{
		CheckForSceneUnlock();
	}

	private void Update()
	{
		// Escape acts like the decor button only when input isn't blocked and no window is open.
		if (!Singleton<Core>.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) &&
		    Singleton<Core>.Instance.windowManager.currentActiveWindow == null)
		{
			OnButtonClick("decor");
		}
	}

	public void OnButtonClick(string btnName)
	{
		SoundManager.PlaySFX("button_click");

		switch (btnName)
		{
			case "decor":
				// Goes home when tutorials are off, or when HOG tutorial 2 has been seen and more
				// than one hidden-object level was played; e.g. one play with tutorials on sends
				// the player to the title scene.
				if (!Elvevan.HM4.Settings.showTutorials || (Singleton<Core>.Instance.dialogueManager.IsDialogueShown(DialogueID.HOG_Tutorial_2) &&
				                                          HOUtilities.GetHOPlayedCount() > 1))
				{
					Singleton<Core>.Instance.LoadScene(SceneID.HomeScene);
				}
				else
				{
					Singleton<Core>.Instance.LoadScene(SceneID.TitleScene);
				}
				break;
			case "settings":
				Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WSettings");
				break;
			case "item_collection":
				Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WItemCollection");
				break;
			case "mini_games":
				Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WMiniGames");
				break;
			case "storage":
				Singleton<Core>.Instance.storageManager.OpenWindow();
				break;
			case "chest":
				Singleton<Core>.Instance.chestManager.OpenWindow();
				break;
			case "daily_bonus":
				// The daily bonus needs server time; without it a fetch is started and an info
				// window asks for a connection.
				if (Singleton<Core>.Instance.timeManager.isServerTimeAvailable)
				{
					Singleton<Core>.Instance.windowManager.ShowWindow("Home/WDailyBonus");
				}
				else
				{
					Singleton<Core>.Instance.timeManager.TryGetServerTime();
					Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WInfo",
						LeanLocalization.GetTranslationText("internet_connection_needed"));
				}
				break;
			case "shop":
				var data = new WShopData();
				// While dialogue 19 is showing, the shop opens on sub-tab 2 when an event tab sits
				// first, else sub-tab 1, scrolled to 0.25.
				if (Singleton<Core>.Instance.dialogueManager.currentDialogueId == 19)
				{
					if (SeasonalManager.HasEvent && WShop.subTabNames[0].Contains("event"))
					{
						data.subTabIdx = 2;
					}
					else
					{
						data.subTabIdx = 1;
					}
					data.scrollPosition = 0.25f;
				}
				Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WShop", data);
				break;
			case "daily_check_in":
				Singleton<Core>.Instance.checkInRewardManager.OpenWindow();
				break;
			case "mail":
				// The mailbox opens only from the callback once the login succeeds.
				Singleton<Core>.Instance.playfabManager.EnsureLoggedIn(() =>
				{
					Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WMailbox");
				}, null, true);
				break;
			case "daily_quest":
				Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WDailyQuestView");
				break;
			case "main_quest":
				Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WQuestListView");
				break;
			case "seasonal_daily_task":
				Singleton<Core>.Instance.seasonalDailyTaskManager.ShowWindow();
				break;
		}
	}

	/// <summary>
	/// sceneIdx is zero-based and must be valid for both sceneUnlocked and scenesTR. The save
	/// happens before the animation, so the unlock survives even if the scene is left mid-fade.
	/// </summary>
	public void UnlockScene(int sceneIdx)
	{
		SaveManager.playerData.sceneUnlocked[sceneIdx] = true;
		SaveManager.SaveGame();
		var sr = scenesTR[sceneIdx].GetComponent<SpriteRenderer>();
		// Seven 0.5 s yoyo loops blink the scene for 3.5 s; the odd count ends on the faded end,
		// then UpdateUnlockedScenes clears the sprite.
		sr.DOFade(0f, 0.5f).SetLoops(7, LoopType.Yoyo).OnComplete(UpdateUnlockedScenes);
	}

	public void UpdateUnlockedScenes()
	{
		// scenesTR and sceneUnlocked must each hold at least totalAvailableScenes entries.
		for (int i = 0; i < Elvevan.HM4.Settings.totalAvailableScenes; i++)
		{
			if (SaveManager.playerData.sceneUnlocked[i])
			{
				var sr = scenesTR[i].GetComponent<SpriteRenderer>();
				if (sr != null)
				{
					// Stops any running blink tween on this renderer before its sprite is removed.
					DOTween.Kill(sr);
					sr.sprite = null;
				}
			}
		}
	}

	/// <summary>
	/// Collider names carry a one-based scene number after the first underscore; e.g. "Scene_3"
	/// gives i = 3 and row index 2.
	/// </summary>
	public void OnSceneTouch(object sender, EventArgs e)
	{
		var touchInfo = sender as TapGesture;
		var hitData = touchInfo.GetScreenPositionHitData();
		var hitCol = hitData.RaycastHit2D.collider;
		if (hitCol == null)
		{
			return;
		}
		string n = hitCol.name;
		int permitted = n.IndexOf("_");
		if (permitted >= 0)
		{
			// Convert.ToInt32 throws on a suffix that isn't a plain integer, such as "1_b".
			int i = Convert.ToInt32(n.Substring(permitted+1));
			if (Debug.isDebugBuild)
				Debug.Log("Clicked scene number : " + i);
			// Numbers above totalAvailableScenes get a coming-soon tooltip, its arrow side chosen
			// by the collider's x sign.
			if (i > Elvevan.HM4.Settings.totalAvailableScenes)
			{
				var colPos = hitCol.gameObject.transform.position;
				TooltipArrow arrow;
				if (colPos.x < 0)
				{
					arrow = TooltipArrow.LEFT;
				}
				else
				{
					arrow = TooltipArrow.RIGHT;
				}
					Singleton<Core>.Instance.tooltipManager.ShowTooltip(string.Empty, LeanLocalization.GetTranslationText("coming_soon"), colPos, arrow);
			}
			else if (SaveManager.playerData.sceneUnlocked[i - 1])
			{
				// Relies on ShowWindow making the new window currentActiveWindow at once, since
				// the next line reads it.
				Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WLevelInfo");
				(Singleton<Core>.Instance.windowManager.currentActiveWindow.GetComponent<WLevelInfo>()).Init(i - 1);
			}
			else
			{
				string unlockedString = LeanLocalization.GetTranslationText("scene_" + i) + "\n(" +
				                        LeanLocalization.GetTranslationText("locked_caps") + ")";
				Singleton<Core>.Instance.tooltipManager.ShowTooltip(unlockedString, GetLockedDescription(i - 1),
					hitCol.gameObject.transform.position);
			}
			// Raised for every numbered collider hit, whichever branch ran.
			Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("clicked_scene");
		}
	}

	/// <summary>
	/// Overwrites the passed array in place with translations of each entry's snake-case key;
	/// callers pass ToArray copies so the SceneInfo lists stay untouched.
	/// </summary>
	private string[] GetArrayLocalizationText(string[] source)
	{
		for (int i = 0; i < source.Length; i++)
		{
			source[i] = LeanLocalization.GetTranslationText(source[i].TitleCaseToSnakeCase());
		}

		return source;
	}

	/// <summary>
	/// Builds the locked tooltip for zero-based row idx from up to three parts, star count, player
	/// level and special requirement, each present part separated by ".\n\n"; an empty string means
	/// the row has no requirement.
	/// </summary>
	public string GetLockedDescription(int idx)
	{
		int star = SceneInfo.Instance.Rows[idx]._UnlockStar;
		int playerLevel = SceneInfo.Instance.Rows[idx]._PlayerLevel;
		string lockedString = string.Empty;
		if (star > 0)
		{
			lockedString = LeanLocalization.GetTranslationText("achieve") + " ";
			string scene = SceneInfo.Instance.Rows[idx]._UnlockScene;
			// "-" means no named scene, so the text asks for a total star count instead.
			if (scene != "-")
				lockedString += LeanLocalization.GetTranslationText("to_unlock").Replace("{0}", star + " " + LeanLocalization.GetTranslationText("mastery_star") + " " + Utilities.GetIcon("gold_star") + " " + LeanLocalization.GetTranslationText("in") + " " + LeanLocalization.GetTranslationText("scene_" + (HOUtilities.GetHOSceneIdxFromName(scene) + 1)) + " ");
			else
				lockedString += LeanLocalization.GetTranslationText("to_unlock").Replace("{0}", LeanLocalization.GetTranslationText("total")+ " " + star  + " " + LeanLocalization.GetTranslationText("mastery_star") + " " + Utilities.GetIcon("gold_star"));
		}
		if (playerLevel > 0)
		{
			if (lockedString != string.Empty)
			{
				lockedString = lockedString + ".\n\n";
			}
			lockedString = lockedString + LeanLocalization.GetTranslationText("achieve") + " ";
			lockedString += LeanLocalization.GetTranslationText("to_unlock").Replace("{0}", LeanLocalization.GetTranslationText("player_level") + " " + Utilities.GetIcon("experience")+ " " + playerLevel + " ");
		}
		string reqType = SceneInfo.Instance.Rows[idx]._SpecialRequirementsType;
		if (reqType != "-" )
		{
			if (lockedString != string.Empty)
			{
				lockedString = lockedString + ".\n\n";
			}
			if (reqType.Contains("Item Collection"))
			{
				// Both item branches put the localized item names in quotes, joined by commas.
				lockedString += LeanLocalization.GetTranslationText("set_to_unlock").Replace("{0}", LeanLocalization.GetTranslationText("complete") + " " + LeanLocalization.GetTranslationText("item_collection").ToLower() + "  " + Utilities.GetIcon("item_collection") + " '" + string.Join(", ", GetArrayLocalizationText(SceneInfo.Instance.Rows[idx]._SpecialRequirements.ToArray())) + "' ");
			}
			else if (reqType.Contains("Collect"))
			{
				lockedString += LeanLocalization.GetTranslationText("to_unlock").Replace("{0}", LeanLocalization.GetTranslationText("collect") + " " + LeanLocalization.GetTranslationText("item_collection").ToLower() + "  " + Utilities.GetIcon("item_collection") + " '" + string.Join(", ", GetArrayLocalizationText(SceneInfo.Instance.Rows[idx]._SpecialRequirements.ToArray()))  + "' ");
			}
		}				
		return lockedString;
	}

	/// <summary>
	/// Same requirements as GetLockedDescription, but parts are joined with a localized "and", item
	/// names stay untranslated, and the text always ends with ".".
	/// </summary>
	public string GetUnlockedDescription(int idx)
	{
		int star = SceneInfo.Instance.Rows[idx]._UnlockStar;
		int playerLevel = SceneInfo.Instance.Rows[idx]._PlayerLevel;
		string unlockedString = LeanLocalization.GetTranslationText("new_scene_info") + " ";
		bool prev = false;
		if (star > 0)
		{
			string scene = SceneInfo.Instance.Rows[idx]._UnlockScene;
			if (scene != "-")
				unlockedString += LeanLocalization.GetTranslationText("achieve_scene_star").Replace("{0}", star.ToString()).Replace("{1}", 
					LeanLocalization.GetTranslationText("scene_" + (HOUtilities.GetHOSceneIdxFromName(scene) + 1)));
			else
				unlockedString += LeanLocalization.GetTranslationText("achieve_total_star").Replace("{0}", star.ToString());
			prev = true;
		}
		if (playerLevel > 0)
		{
			if (prev)
				unlockedString = unlockedString + " " + LeanLocalization.GetTranslationText("and") + " ";
			unlockedString += LeanLocalization.GetTranslationText("achieve_player_level").Replace("{0}", playerLevel.ToString());
			prev = true;
		}
		string reqType = SceneInfo.Instance.Rows[idx]._SpecialRequirementsType;
		if (reqType != "-" )
		{
			if (prev)
				unlockedString = unlockedString + " " + LeanLocalization.GetTranslationText("and") + " ";
			if (reqType.Contains("Item Collection"))
			{
				unlockedString += LeanLocalization.GetTranslationText("complete_item_collection").Replace("{0}", string.Join(", ", SceneInfo.Instance.Rows[idx]._SpecialRequirements.ToArray()));
			}
			else if (reqType.Contains("Collect"))
			{
				unlockedString += LeanLocalization.GetTranslationText("collect_items").Replace("{0}", string.Join(", ", SceneInfo.Instance.Rows[idx]._SpecialRequirements.ToArray()));
			}
			prev = true;
		}
		return unlockedString + ".";
	}

	/// <summary>
	/// Out-of-range rows give false, already unlocked scenes give true, and scenes at or past
	/// totalAvailableScenes give false; otherwise every listed requirement must hold. E.g. 12 stars
	/// needed with "-" and 10 global stars gives false.
	/// </summary>
	public bool CheckSceneUnlockMetRequirement(int idx)
	{
		if (idx >= SceneInfo.Instance.Rows.Count)
		{
			if (Debug.isDebugBuild)
				Debug.LogWarning("Scene index out of range");
			return false;
		}
		if (SaveManager.playerData.sceneUnlocked[idx])
		{
			return true;
		}
		if (idx >= Elvevan.HM4.Settings.totalAvailableScenes)
		{
			return false;
		}
		bool unlocked = true;
		int star= SceneInfo.Instance.Rows[idx]._UnlockStar;
		int playerLevel = SceneInfo.Instance.Rows[idx]._PlayerLevel;
		string lockedString = string.Empty;
		if (star > 0)
		{
			lockedString = LeanLocalization.GetTranslationText("achieve") + " ";
			string scene = SceneInfo.Instance.Rows[idx]._UnlockScene;
			if (scene != "-")
			{
				// Compares against the stars earned in the named scene, not the global total.
				unlocked &= SaveManager.playerData.sceneCurrentStars[HOUtilities.GetHOSceneIdxFromName(scene)] >= star;
			}
			else
			{
				unlocked &= HOUtilities.GetGlobalLevelStar() >= star;
			}
		}
		if (playerLevel > 0)
		{
			unlocked &= SaveManager.playerData.playerLevel >= playerLevel;
		}
		string reqType = SceneInfo.Instance.Rows[idx]._SpecialRequirementsType;
		if (reqType != "-")
		{
			if (lockedString != string.Empty)
			{
				lockedString = lockedString + "\n";
			}
			if (reqType.Contains("Item Collection"))
			{
				foreach (var req in SceneInfo.Instance.Rows[idx]._SpecialRequirements)
				{
					// Each listed item needs a count above zero; an empty list leaves the
					// requirement met.
					unlocked &= Singleton<Core>.Instance.storageManager.GetItemCount(StorageItemType.ItemCollection, req) > 0;
				}
			}
			else if (reqType.Contains("Collect"))
			{
				foreach (var req in SceneInfo.Instance.Rows[idx]._SpecialRequirements)
				{
					unlocked &= Singleton<Core>.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, req) > 0;
				}
			}
		}
		return unlocked;
	}

	/// <summary>
	/// Every locked scene that now meets its requirements is unlocked, saved and announced, so one
	/// pass can open several windows.
	/// </summary>
	public void CheckForSceneUnlock()
	{
		for (int i = 0; i < Elvevan.HM4.Settings.totalAvailableScenes; i++)
		{
			if (SaveManager.playerData.sceneUnlocked[i])
			{
				continue;
			}
			if (CheckSceneUnlockMetRequirement(i))
			{
				SaveManager.playerData.sceneUnlocked[i] = true;
				SaveManager.SaveGame();
				// The window receives the zero-based scene index.
				Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WUnlockedScene", i);
			}
		}
	}

	private void OnSceneMove(object sender, EventArgs e)
	{
		// The move is applied first and corrected afterwards, so the area may briefly sit past the
		// limits within this call.
		scrollAreaTransform.Translate(scenesMoveGesture.DeltaPosition);
		var bound = scrollAreaBound.bounds;
		// Each edge past its limit is pushed back by the gap; e.g. max.x at 5.0 shifts the area
		// right by 0.12. All four checks use the bounds read once after the move.
		if (bound.max.x < zoomMax.x)
		{
			scrollAreaTransform.position = new Vector3(scrollAreaTransform.position.x + (zoomMax.x - bound.max.x), scrollAreaTransform.position.y, scrollAreaTransform.position.z);
		}
		if (bound.max.y < zoomMax.y)
		{
			scrollAreaTransform.position = new Vector3(scrollAreaTransform.position.x, scrollAreaTransform.position.y + (zoomMax.y - bound.max.y), scrollAreaTransform.position.z);
		}	
		if (bound.min.x > zoomMin.x)
		{
			scrollAreaTransform.position = new Vector3(scrollAreaTransform.position.x - (bound.min.x - zoomMin.x), scrollAreaTransform.position.y, scrollAreaTransform.position.z);
		}
		if (bound.min.y > zoomMin.y)
		{
			scrollAreaTransform.position = new Vector3(scrollAreaTransform.position.x, scrollAreaTransform.position.y - (bound.min.y - zoomMin.y), scrollAreaTransform.position.z);
		}
		// Any pan hides an open tooltip at once.
		Singleton<Core>.Instance.tooltipManager.HideTooltipImmediately();
	}

	public void ShowSceneArrow(string sceneName)
	{
		int sceneIdx = HOUtilities.GetHOSceneIdxFromName(sceneName);
		// A negative index means the name matched no scene, so no arrow is made.
		if (sceneIdx < 0)
			return;
		string sceneType = SceneInfo.Instance.Rows[sceneIdx]._Type;
		// Event scenes point at eventSceneTR instead of their scenesTR entry.
		bool isEventScene = sceneType.Equals("Event");
		GameObject arrow = new GameObject("Scene Arrow");
		arrow.transform.SetParent(scenesContainer.parent);
		SpriteRenderer sr = arrow.AddComponent<SpriteRenderer>();
		sr.sprite = Singleton<Core>.Instance.windowAtlas["arrow_v2"];
		sr.sortingLayerName = "Upper Objects";
		if (!isEventScene)
			arrow.transform.position = scenesTR[sceneIdx].position + Vector3.up * 0.5f ;
		else
			arrow.transform.position = eventSceneTR.position + Vector3.up * 0.5f;
		arrow.transform.Rotate(0, 0, -90);
		// Bobs 0.1 units down and back for six 0.4 s loops (2.4 s); the even count ends where it
		// began, then the arrow object is destroyed.
		arrow.transform.DOLocalMoveY(arrow.transform.localPosition.y - 0.1f, 0.4f).SetLoops(6, LoopType.Yoyo).OnComplete(()=>
		{
			Destroy(arrow);
		});
	}

	private void OnDialogueActionTriggered(string action)
	{
		// After granting 14 gems the current dialogue is marked as shown.
		if (action == "give_14_gems")
		{
			Singleton<Core>.Instance.gemsManager.Add(14, true);
			Singleton<Core>.Instance.dialogueManager.SetDialogShowed(Singleton<Core>.Instance.dialogueManager.currentDialogueId);
		}
		else if (action == "give_7_days_gem")
		{
			// Passes the default DateTime value as the date argument.
			Singleton<Core>.Instance.checkInRewardManager.AddReward(7, "10 gem", new DateTime());
			Singleton<Core>.Instance.checkInRewardManager.OpenWindow();
			Singleton<Core>.Instance.analyticsManager.TrackEvent("Ben's 7 days free gems");
		}
	}

	/// <summary>
	/// Emptied in Awake after its sprites are copied into levelSelectAtlas.
	/// </summary>
	public Sprite[] levelSelectSprites;
	/// <summary>
	/// Keyed by sprite name; built in Awake.
	/// </summary>
	public Dictionary<string,Sprite> levelSelectAtlas;

	public Sprite[] previewBackgroundSprites;

	public Transform scenesContainer;
	public BoxCollider2D scrollAreaBound;

	public Transform eventSceneTR;

	public TapGesture scenesTG;
	public ClusteredTransformGesture scenesMoveGesture;
	[Header("NPC")]
	public NPCManager npcManager;
	public Transform npcContainer;
	[Header("Panels")]
	public GameObject coinsPanel;
	public GameObject gemsPanel;
	public GameObject expPanel;
	public GameObject energyPanel;
	public GameObject ticketPanel;
	public TextMeshProUGUI masteryStarPanelText;
	public GameObject rightPanel;

	/// <summary>
	/// Only incremented in Start; no member here reads it.
	/// </summary>
	private static int mapSession;

	private Transform scrollAreaTransform;
	/// <summary>
	/// Scene transforms in hierarchy order, indexed by zero-based scene index.
	/// </summary>
	private List<Transform> scenesTR;

	private Vector2 zoomMax;
	private Vector2 zoomMin;

	/// <summary>
	/// Reset to true in every Awake as well as by this initializer.
	/// </summary>
	public static bool isFreeGemsAvailable = true;
}
