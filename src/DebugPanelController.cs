/*
 * Debug-build control panel that lets a tester grant currencies, items, chests, outfits and scene
 * unlocks, flip runtime settings, export save data and drive the hidden-object level, plus a paged
 * on-screen log. Start copies the current Settings flags into the toggles, seeds the add-item
 * input from the first dropdown entry, and deactivates the object unless this is a debug build
 * with Settings.showDebugPanel on. Buttons route through OnButtonClick by a string name, and the
 * "add" case reads the dropdown label to decide how to parse the input text. Log lines collect in
 * a capped StringBuilder that is trimmed from the front and pushed into the TextMeshPro overlay
 * whenever it is visible.
 */
using System;
using System.Text;
using UnityEngine;
using TMPro;
using Lean.Localization;
using Newtonsoft.Json;
using Elvevan.HM4;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DebugPanelController : MonoBehaviour
{
    public PanelController debugPanelPC;
    public PanelController overlayDebugTextPC;
    public TextMeshProUGUI overlayDebugText;
    /// <summary>
    /// Holds every appended log line, including lines that arrive while the overlay is hidden; the
    /// oldest text is cut from the front so it stays near debugTextMaxCharacterCount.
    /// </summary>
    StringBuilder debugText;
    /// <summary>
    /// Character budget for debugText; past it, AppendOverlayDebugText or SetOverlayDebugText
    /// removes text from the start.
    /// </summary>
    int debugTextMaxCharacterCount = 20000;
    public PanelController fpsCounterPC;
    public Toggle tutorialToggle;
    public Toggle unlockFeaturesToggle;
    public Toggle testIapAndAdsToggle;
    public TMP_Dropdown addItemDropdown;
    public TMP_InputField addItemInput;

    void Awake()
    {
        // Created in Awake so AppendOverlayDebugText has a buffer to write to even after Start
        // deactivates the object.
        debugText = new StringBuilder();
    }

    void Start()
    {
        tutorialToggle.isOn = Settings.showTutorials;
        unlockFeaturesToggle.isOn = Settings.unlockAllFeatures;
        testIapAndAdsToggle.isOn = Settings.testIapAndAds;

        // Seeds the input with the default for the first dropdown option, so the field matches the
        // initial selection.
        OnAddItemFilterChanged(0);

        // Hidden unless it is a debug build and Settings.showDebugPanel is true;
        // ShowPanelController can reactivate it later.
        if (!Debug.isDebugBuild || !Settings.showDebugPanel)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// btnName is the string passed by the UI button; a name with no matching case only plays the
    /// click sound.
    /// </summary>
    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                debugPanelPC.TweenOut();
                break;
            case "toggle":
                // Clicks during an animation are ignored, so a toggle never starts a tween while
                // the previous one is still running.
                if (debugPanelPC.isTweening)
                {
                    break;
                }
                if (!debugPanelPC.tweenedIn)
                {
                    debugPanelPC.TweenIn();
                }
                else
                {
                    debugPanelPC.TweenOut();
                }
                break;
            case "fps":
                if (debugPanelPC.isTweening)
                {
                    break;
                }
                // The main panel closes first, then the FPS counter flips between shown and
                // hidden.
                debugPanelPC.TweenOut();

                if (!fpsCounterPC.tweenedIn)
                {
                    fpsCounterPC.TweenIn();
                }
                else
                {
                    fpsCounterPC.TweenOut();
                }
                break;
            case "debug_text":
                // Guards on the overlay's tween state rather than the main panel's, because the
                // overlay is what this case toggles.
                if (overlayDebugTextPC.isTweening)
                {
                    break;
                }
                debugPanelPC.TweenOut();

                if (!overlayDebugTextPC.tweenedIn)
                {
                    overlayDebugTextPC.TweenIn();
                    // Pushes the buffered log into the overlay right after showing it, since lines
                    // appended while it was hidden were only stored.
                    SetOverlayDebugText();
                }
                else
                {
                    overlayDebugTextPC.TweenOut();
                }
                break;
            case "add":
                // The dropdown label picks the resource and addItemInput.text supplies the amount
                // or identifier; OnAddItemFilterChanged preloads a valid default for each label.
                // Non-numeric text makes the Parse calls throw.
                switch (addItemDropdown.options[addItemDropdown.value].text)
                {
                    case "Money":
                        // Money alone is parsed as a double, so fractional amounts are accepted;
                        // the currencies below parse as int and widen to double.
                        double moneyAmount = double.Parse(addItemInput.text);
                        Core.Instance.coinsManager.Add(moneyAmount);
                        break;

                    case "Gem":
                        double gemAmount = int.Parse(addItemInput.text);
                        Core.Instance.gemsManager.Add(gemAmount);
                        break;

                    case "Energy":
                        double energyAmount = int.Parse(addItemInput.text);
                        Core.Instance.energyManager.Add(energyAmount);
                        break;

                    case "Ticket":
                        double ticketAmount = int.Parse(addItemInput.text);
                        Core.Instance.ticketManager.Add(ticketAmount);
                        break;

                    case "Experience":
                        double experienceAmount = int.Parse(addItemInput.text);
                        Core.Instance.expManager.Add(experienceAmount);
                        break;

                    case "Influence":
                        double influenceAmount = int.Parse(addItemInput.text);
                        Core.Instance.influenceManager.Add(influenceAmount);
                        break;

                    case "Materials":
                        int materialsAmount = int.Parse(addItemInput.text);
                        // Builds text such as "25 materials" and runs it through the same reward
                        // parser and adder used for data-driven rewards.
                        Utilities.AddRegular(Utilities.ParseRegular($"{materialsAmount} materials", ParseRegularFormat.NormalWithAmount));
                        break;

                    case "Item Collection":
                        // Spaces and apostrophes are stripped so a display-style name can match an
                        // enum member name.
                        string itemIDStr = Utilities.RemoveSpacesAndAposthropes(addItemInput.text);
                        try
                        {
                            // Tries the input as an ItemID, then as an ItemCollectionID, then as
                            // an EventItemID. Each fallback runs only when the previous parse or
                            // AddItem threw, and a failure in the last one escapes this handler.
                            try
                            {
                                ItemID itemID = Utilities.ParseEnum<ItemID>(itemIDStr);
                                Core.Instance.storageManager.AddItem(itemID);
                            }
                            catch (Exception)
                            {
                                ItemCollectionID itemCollectionID = Utilities.ParseEnum<ItemCollectionID>(itemIDStr);
                                Core.Instance.storageManager.AddItem(itemCollectionID);
                            }
                        }
                        catch (Exception)
                        {
                            EventItemID eventItemID = Utilities.ParseEnum<EventItemID>(itemIDStr);
                            Core.Instance.storageManager.AddItem(eventItemID);
                        }
                        break;

                    case "Chest":
                        // Adds a chest with only its id set; the other ChestData fields keep their
                        // defaults.
                        ChestID chestID = Utilities.ParseEnum<ChestID>(addItemInput.text);

                        Core.Instance.chestManager.Add(new ChestData()
                        {
                            id = chestID
                        });
                        break;

                    case "Unlock Scene":
                        int lowerBound;
                        int upperBound;
                        // "All" walks indexes from 0 up to, but not including,
                        // Settings.totalAvailableScenes; any other text is looked up as one scene
                        // name, giving a one-element range.
                        if (addItemInput.text == "All")
                        {
                            lowerBound = 0;
                            upperBound = Settings.totalAvailableScenes;
                        }
                        else
                        {
                            lowerBound = HOUtilities.GetHOSceneIdxFromName(addItemInput.text);
                            upperBound = lowerBound + 1;
                        }

                        for (int i = lowerBound; i < upperBound; i++)
                        {
                            // A locked scene is unlocked and saved. An already unlocked scene
                            // instead gains one star while it is under 10: a scene at 3 stars goes
                            // to 4 on this click, and nothing changes once it has 10.
                            if (!SaveManager.playerData.sceneUnlocked[i])
                            {
                                SaveManager.playerData.sceneUnlocked[i] = true;
                                SaveManager.SaveGame();
                            }
                            else if (HOUtilities.GetSceneLevelStar(i) < 10)
                            {
                                HOUtilities.IncreaseSceneStar(i);
                            }

                            // When the level select scene is active, its controller is told about
                            // each index so the map reflects the change without reloading.
                            if (SceneManager.GetActiveScene().name == "LevelSelectScene")
                            {
                                LevelSelectSceneController levelSelectSceneController = GameObject.FindWithTag("GameController").GetComponent<LevelSelectSceneController>();
                                levelSelectSceneController.UnlockScene(i);
                            }
                        }
                        break;

                    case "Emma Outfit":
                        EmmaOutfitID emmaOutfitID = Utilities.ParseEnum<EmmaOutfitID>(addItemInput.text);
                        SaveManager.playerData.emmaOutfits.Add(emmaOutfitID);
                        // Clears the field after adding, unlike the other cases, which keep their
                        // text.
                        addItemInput.text = string.Empty;
                        break;

                    case "Toggle Cat Owned":
                        // Flips ownership and saves. In the home scene the cat object is then
                        // created or destroyed to match; the character controller gets the new cat
                        // after it is created, and its reference is cleared before the old cat is
                        // destroyed.
                        SaveManager.playerData.catOwned = !SaveManager.playerData.catOwned;
                        SaveManager.SaveGame();

                        if (SceneManager.GetActiveScene().name == "HomeScene")
                        {
                            HomeSceneController homeSceneController = GameObject.FindWithTag("GameController").GetComponent<HomeSceneController>();
                            if (SaveManager.playerData.catOwned)
                            {
                                homeSceneController.catController = homeSceneController.CreateCat();
                                homeSceneController.emmaController.SetCatDependencies(homeSceneController.catController);
                            }
                            else
                            {
                                homeSceneController.emmaController.SetCatDependencies(null);
                                Destroy(homeSceneController.catController.gameObject);
                                homeSceneController.catController = null;
                            }
                        }
                        break;

                    case "Seasonal Item":
                        int seasonalItemAmt = int.Parse(addItemInput.text);
                        // Seasonal items are always granted as the badge at index 0; only the
                        // amount comes from the input.
                        RegularData seasonalItemData = new RegularData()
                        {
                            idx = 0,
                            name = "badge",
                            texture = "seasonal_item_badge",
                            amount = seasonalItemAmt
                        };
                        Core.Instance.seasonalManager.AddSeasonalItem(seasonalItemData);
                        break;
                }
                break;

            case "save_to_clipboard":
                // Indented JSON of the whole playerData, for copying save state off a device.
                string playerDataStr = JsonConvert.SerializeObject(SaveManager.playerData, Formatting.Indented);

                // On Android the text goes to the system clipboard through the Java
                // ClipboardManager; UniClipboard.SetText below then runs on every platform,
                // Android included.
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject clipboard = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
                    AndroidJavaClass clipData = new AndroidJavaClass("android.content.ClipData");
                    AndroidJavaObject clip = clipData.CallStatic<AndroidJavaObject>("newPlainText", "label", playerDataStr);
                    clipboard.Call("setPrimaryClip", clip);
                }

                UniClipboard.SetText(playerDataStr);
                break;

            case "level_complete":
                // The active Unity scene name is parsed as a SceneID; only the hidden-object scene
                // reacts, by ending the level through its controller.
                SceneID sceneID = Utilities.ParseEnum<SceneID>(SceneManager.GetActiveScene().name);
                if (sceneID == SceneID.HiddenObjectScene)
                {
                    HiddenObjectSceneController hiddenObjectSceneController = GameObject.FindGameObjectWithTag("GameController").GetComponent<HiddenObjectSceneController>();
                    hiddenObjectSceneController.LevelEnded();
                }
                break;

            case "decrease_timer":
                // Same scene check as level_complete, then asks the hidden-object controller to
                // shorten its timer.
                SceneID curSceneId = Utilities.ParseEnum<SceneID>(SceneManager.GetActiveScene().name);
                if (curSceneId == SceneID.HiddenObjectScene)
                {
                    HiddenObjectSceneController hiddenObjectSceneController = GameObject.FindGameObjectWithTag("GameController").GetComponent<HiddenObjectSceneController>();
                    hiddenObjectSceneController.DecreaseTimer();
                }
                break;
        }
    }

    /// <summary>
    /// Runs when the add-item dropdown changes, with idx as the option index. It re-enables the
    /// input and fills it with a sample value for the chosen label, for example "1000" for Money or
    /// "Attic" for Unlock Scene, so pressing add works straight away.
    /// </summary>
    public void OnAddItemFilterChanged(int idx)
    {
        string filterText = addItemDropdown.options[idx].text;
        addItemInput.interactable = true;

        switch (filterText)
        {
            case "Money":
                addItemInput.text = "1000";
                break;

            case "Gem":
            case "Energy":
                addItemInput.text = "100";
                break;

            case "Ticket":
                addItemInput.text = "5";
                break;

            case "Experience":
                addItemInput.text = "50";
                break;

            case "Influence":
                addItemInput.text = "2";
                break;

            case "Materials":
                addItemInput.text = "25";
                break;

            case "Item Collection":
                addItemInput.text = "ActionCam";
                break;

            case "Chest":
                addItemInput.text = "Wood";
                break;

            case "Unlock Scene":
                addItemInput.text = "Attic";
                break;

            case "Emma Outfit":
                addItemInput.text = "Halloween";
                break;

            case "Toggle Cat Owned":
                // This action reads no input, so the field is locked and its old text is left
                // unchanged.
                addItemInput.interactable = false;
                break;

            case "Seasonal Item":
                addItemInput.text = "10";
                break;

            // Unknown labels clear the field.
            default:
                addItemInput.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Adds one line to the buffer. While the overlay is hidden, the buffer is cut back to exactly
    /// the limit by dropping its oldest characters, so 20,500 characters lose the first 500. While
    /// it is visible, SetOverlayDebugText does the trimming and redraws.
    /// </summary>
    public void AppendOverlayDebugText(string text)
    {
        debugText.AppendLine(text);

        int charCount = debugText.Length;
        if (!overlayDebugText.isActiveAndEnabled && charCount > debugTextMaxCharacterCount)
        {
            debugText.Remove(0, charCount - debugTextMaxCharacterCount);
        }

        if (overlayDebugText.isActiveAndEnabled)
        {
            SetOverlayDebugText();
        }
    }

    /// <summary>
    /// Refreshes the overlay from the buffer. When the buffer is over the limit, it removes the
    /// characters of the first rendered page, using the previous layout's lastCharacterIndex, so
    /// trimming happens a whole page at a time.
    /// </summary>
    void SetOverlayDebugText()
    {
        int charCount = debugText.Length;
        if (charCount > debugTextMaxCharacterCount)
        {
            debugText.Remove(0, overlayDebugText.textInfo.pageInfo[0].lastCharacterIndex + 1);
        }

        overlayDebugText.text = debugText.ToString();
        
        // If the reader was on the last page, the mesh is rebuilt so pageCount reflects the new
        // text, and the view follows to the new last page; a reader on an earlier page stays where
        // they are.
        if (overlayDebugText.pageToDisplay == overlayDebugText.textInfo.pageCount)
        {
            overlayDebugText.ForceMeshUpdate();
            overlayDebugText.pageToDisplay = overlayDebugText.textInfo.pageCount;
        }
    }

    /// <summary>
    /// Moves forward one page, stopping at pageCount; TextMeshPro page numbers start at 1.
    /// </summary>
    public void OverlayDebugTextNextPage()
    {
        if (overlayDebugText.pageToDisplay < overlayDebugText.textInfo.pageCount)
        {
            overlayDebugText.pageToDisplay++;
        }
    }

    /// <summary>
    /// Moves back one page, never going below page 1.
    /// </summary>
    public void OverlayDebugTextPrevPage()
    {
        if (overlayDebugText.pageToDisplay > 1)
        {
            overlayDebugText.pageToDisplay--;
        }
    }

    /// <summary>
    /// Closes the panel and stores the flag. Turning tutorials off also ends any dialogue in
    /// progress, which currentDialogueId &gt;= 0 indicates.
    /// </summary>
    public void OnTutorialToggleChanged(bool enable)
    {
        debugPanelPC.TweenOut();
        Settings.showTutorials = enable;

        if (!enable && Core.Instance.dialogueManager.currentDialogueId >= 0)
        {
            Core.Instance.dialogueManager.EndDialogue();
        }
    }

    /// <summary>
    /// Enabling reruns the daily quest manager's initial setup; disabling only stores the flag.
    /// </summary>
    public void OnUnlockFeaturesToggleChanged(bool enable)
    {
        debugPanelPC.TweenOut();
        Settings.unlockAllFeatures = enable;

        if (enable)
        {
            Core.Instance.dailyQuestManager.RunInitialSetup();
        }
    }

    public void OnTestIapAndAdsToggleChanged(bool enable)
    {
        debugPanelPC.TweenOut();
        Settings.testIapAndAds = enable;
    }

    /// <summary>
    /// Reactivates the panel after Start has hidden it.
    /// </summary>
    public void ShowPanelController()
    {
        gameObject.SetActive(true);
    }
}
