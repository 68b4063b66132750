/*
 * Runs one hidden-object level scene. Awake resets the level counters, adds tutorial item presets,
 * builds a sprite lookup and fills the hint button counts. Start creates the customer slots and
 * customers, then either shows a mode info window and holds the customers back, or tweens them in,
 * which also starts the timer. During play it sends taps on the customer strip to coin collection,
 * hint buttons to HOSystem.UseHint, and storage and dialogue events to UI updates. LevelEnded runs
 * once per level to build the summary, end amulet effects and save.
 */
using Lean.Localization;
using System;
using System.Collections.Generic;
using TMPro;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Windows.HO;

public class HiddenObjectSceneController : MonoBehaviour
{
    public GameObject customersContainer;
    public GameObject uiCanvas;
    public TimerManager timerManager;
    public TextMeshProUGUI customersText;

    [HideInInspector] public CoinsManager coinsManager;
    public Sprite[] gameSprites;
    /// <summary>
    /// Built in Awake from gameSprites, keyed by sprite name; two sprites with the same name would
    /// make Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, Sprite> gameAtlas;

    public HOSystem hoSystem;
    public GameObject[] hintButtons;
    /// <summary>
    /// Same order as hintButtons, and each index is cast to AmuletID, so button i shows the count
    /// of the amulet with value i.
    /// </summary>
    [HideInInspector] public TextMeshProUGUI[] hintButtonTexts;

    /// <summary>
    /// One entry per HOSystem.customerCount slot; the list index matches custIdx and the slot's
    /// screen position.
    /// </summary>
    public List<HOCustomer> customers;
    public List<CharacterID> customersAvailable;

    public bool gameOver;
    public int customersLeft;
    public int customersServed;
    public double moneyGotFromCoins;

    /// <summary>
    /// Set when a mode info window opens so Start does not tween customers in.
    /// </summary>
    public bool holdCustomers;

    public int pleasingService2Heart;
    public int pleasingService3Heart;

    public float swiftHandsTimer;
    public List<float> swiftHandsTimes;

    public int missClicks;
    public int correctClicks;
    public int itemsFound;

    public bool usedHint;
    private bool helperUsed;

    void Awake()
    {
        // Core is initialized before any of its managers are used below.
        Core.Instance.Init(null);

        if (Debug.isDebugBuild)
            Debug.Log("HO PLAYED COUNT: " + HOUtilities.GetHOPlayedCount());

        coinsManager = GetComponent<CoinsManager>();

        // With tutorials on, only the first two plays get fixed item lists: played count 0 adds
        // five items, count 1 adds seven.
        if (Elvevan.HM4.Settings.showTutorials)
        {
            if (HOUtilities.GetHOPlayedCount() == 0)
            {
                hoSystem.itemsPreset.AddRange(new List<int>() { 1, 7, 11, 16, 20 });
            }
            else if (HOUtilities.GetHOPlayedCount() == 1)
            {
                hoSystem.itemsPreset.AddRange(new List<int>() { 19, 12, 0, 3, 4, 9, 10 });
            }
        }

        pleasingService2Heart = 0;
        pleasingService3Heart = 0;
        swiftHandsTimer = 0;
        missClicks = 0;
        correctClicks = 0;
        itemsFound = 0;
        usedHint = false;
        moneyGotFromCoins = 0;

        // The flag is static, so it is set on every level: VIP customers need at least 25 plays,
        // story mode and Classic mode.
        if (HOUtilities.GetHOPlayedCount() >= 25 && HOGameplayManager.storyMode && HOGameplayManager.HOGameMode == HOGameMode.Classic)
            HOCustomer.vipAvailable = true;
        else
            HOCustomer.vipAvailable = false;

        gameAtlas = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in gameSprites)
            gameAtlas.Add(sprite.name, sprite);
        // Once copied into gameAtlas the array slots are set to null, so later sprite lookups must
        // go through the dictionary.
        Array.Clear(gameSprites, 0, gameSprites.Length);

        hintButtonTexts = new TextMeshProUGUI[hintButtons.Length];
        for (int i = 0; i < hintButtons.Length; i++)
        {
            hintButtonTexts[i] = hintButtons[i].transform.Find("Text").GetComponent<TextMeshProUGUI>();
            var count = Core.Instance.storageManager.GetItemCount((AmuletID)i);
            // A count of zero shows "+", which matches OnButtonClick opening the buy window when
            // no hint is owned.
            if(count > 0)
                hintButtonTexts[i].text = count.ToString();
            else
                hintButtonTexts[i].text = "+";
        }
    }

    private void OnEnable()
    {
        // Both press and update call the handler, so dragging across the strip collects coins from
        // each customer passed over.
        customersContainer.GetComponent<MetaGesture>().PointerPressed += OnCustomersTouched;
        customersContainer.GetComponent<MetaGesture>().PointerUpdated += OnCustomersTouched;

        Core.Instance.storageManager.StorageItemCountChanged += OnStorageItemCountChanged;
        Core.Instance.dialogueManager.DialogueEvent.AddListener(OnDialogueEventTriggered);
        Core.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
    }

    void OnDisable()
    {
        // While the app is quitting, nothing below runs, including the Core.Instance accesses.
        if (Core.isQuitting)
            return;

        // Unity's null check skips the gesture unsubscription if the container is already
        // destroyed.
        if (customersContainer)
        {
            customersContainer.GetComponent<MetaGesture>().PointerPressed -= OnCustomersTouched;
            customersContainer.GetComponent<MetaGesture>().PointerUpdated -= OnCustomersTouched;
        }

        Core.Instance.storageManager.StorageItemCountChanged -= OnStorageItemCountChanged;
        Core.Instance.dialogueManager.DialogueEvent.RemoveListener(OnDialogueEventTriggered);
        Core.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
    }

    void Start()
    {
        // Difference mode always draws five slot backgrounds; other modes draw one per
        // HOSystem.customerCount.
        int customerCount = (HOGameplayManager.HOGameMode == HOGameMode.Difference) ? 5 : HOSystem.customerCount;

        //customer bgs
        for (int i = 0; i < customerCount; i++)
        {
            GameObject custBG = new GameObject("Cust BG " + i);
            Image img = custBG.AddComponent<Image>();
            img.sprite = gameAtlas["coin_bg"];
            img.SetNativeSize();
            custBG.transform.SetParent(customersContainer.transform, false);
            // Slots sit 2.05 units apart from x = -4.1, so slot 0 is at -4.1 and slot 4 at 4.1;
            // customers below use the same positions.
            custBG.transform.position = new Vector3(-4.1f + i * 2.05f, 2f, 0);
        }

        var customerCount2 = 12;
        // Adds the character ID values 1 to 12 inclusive.
        for (int i = 1; i <= customerCount2; i++) //id 1 - 12
        {
            customersAvailable.Add((CharacterID)i);
        }
        GameObject customerPrefab = Resources.Load<GameObject>("HiddenObjectScene/Customer");
        // Customers are created per HOSystem.customerCount, independent of the background count
        // chosen above.
        for (int i = 0; i < HOSystem.customerCount; i++)
        {
            GameObject cust = Instantiate(customerPrefab, new Vector3(-4.1f + i * 2.05f, 2f, 0), Quaternion.identity, customersContainer.transform);
            cust.name = "Customer " + i;
            HOCustomer script = cust.GetComponent<HOCustomer>();
            script.custIdx = i;
            customers.Add(script);
            CharacterID charID = CharacterID.None;

            // On the very first play, slots 0 and 1 get fixed characters; every other slot passes
            // CharacterID.None to SetUpCustomer.
            if(HOUtilities.GetHOPlayedCount() == 0)
            {
                if (i == 0)
                    charID = CharacterID.BusinessMan;
                else if (i == 1)
                    charID = CharacterID.BusinessWoman;
            }
           
            script.SetUpCustomer(false, charID); //first customers are unique
        }

        // The timer is disabled for the first two plays and starts paused in every case.
        if(HOUtilities.GetHOPlayedCount() <= 1)
            timerManager.disabled = true;
        timerManager.paused = true;
        UpdateCustomersLeftText();

        // On the second play, the player is given one Magnifier if they own none.
        if (HOUtilities.GetHOPlayedCount() == 1 && Core.Instance.storageManager.GetItemCount(AmuletID.Magnifier) == 0)
            Core.Instance.storageManager.AddItem(AmuletID.Magnifier, 1);

        // Reports the level about to be played, 1-based: played count plus one.
        Core.Instance.ASCManager.TrackLevelStart(SaveManager.playerData.HOPlayedCount + 1);

        Core.Instance.dialogueManager.CheckForAvailableTutorial(false);
        

        // Mode info shows only when the player has not hidden it and no dialogue is running. Both
        // switches can match, so a game mode window and a search mode window may both open.
        if (!SaveManager.playerData.hideHOInfo)
        {
            if (Core.Instance.dialogueManager.currentDialogueId < 0)
            {
                switch (HOGameplayManager.HOGameMode)
                {
                    case HOGameMode.MemoryFlash:
                    case HOGameMode.Express:
                    case HOGameMode.ClueSearch:
                    case HOGameMode.Difference:
                        holdCustomers = true;
                        var modeName = HOGameplayManager.HOGameMode.ToString();
                        // The title key comes from the mode name through the two case conversions;
                        // the info key is "ho_info_" plus the lowercased name, e.g.
                        // "ho_info_memoryflash".
                        var ti = LeanLocalization.GetTranslationText((modeName.PascalCaseToSnakeCase() + " Mode").TitleCaseToSnakeCase());
                        var info = LeanLocalization.GetTranslationText("ho_info_" + modeName.ToLower());
                        // Only game mode text gets "{0}" replaced with the number of listed items;
                        // search mode text is shown as is.
                        info = info.Replace("{0}", hoSystem.listedCount.ToString());

                        // Title and text are passed as one argument joined by "|".
                        Core.Instance.windowManager.ShowWindow("HO/WGameModeInfo", ti + "|" + info);
                        break;
                }
                switch (HOGameplayManager.HOSearchMode)
                {
                    case HOSearchMode.Anagram:
                    case HOSearchMode.Mystery:
                    case HOSearchMode.HalfBaked:
                        holdCustomers = true;
                        var modeName = HOGameplayManager.HOSearchMode.ToString();
                        var ti = LeanLocalization.GetTranslationText((modeName.PascalCaseToSnakeCase() + " Mode").TitleCaseToSnakeCase());
                        var info = LeanLocalization.GetTranslationText("ho_info_" + modeName.ToLower());

                        Core.Instance.windowManager.ShowWindow("HO/WGameModeInfo", ti + "|" + info);
                        break;
                }
            }
        }
        

        // If customers are held or a dialogue is active, they come in later through the
        // "tween_in_all_customer" dialogue action or another call to TweenInAllCustomers.
        if (!holdCustomers && Core.Instance.dialogueManager.currentDialogueId == -1)
        {
            TweenInAllCustomers();
        }
    }

    /// <summary>
    /// Only Memory mode acts here, opening the memorize window with the items to search for.
    /// </summary>
    public void ItemsReady()
    {
        if (HOGameplayManager.HOGameMode == HOGameMode.Memory)
        {
            Core.Instance.windowManager.ShowWindow("HO/WMemorize", hoSystem.memoryToSearchObjects);
        }
    }
    
    /// <summary>
    /// Starts the timer with a total time derived from the listed item count and TimesUp as its
    /// callback, then staggers the customers by 0.3 s, so customer 3 starts at 0.9 s.
    /// </summary>
    public void TweenInAllCustomers()
    {
        timerManager.Init(HOUtilities.GetTotalTime(hoSystem.listedCount), TimesUp);

        for (int i = 0; i < HOSystem.customerCount; i++)
        {
            customers[i].TweenIn(i * 0.3f);
        }
    }

    void Update()
    {
        // Escape pauses only when input is not blocked and no window is open, so the pause window
        // never opens on top of another window.
        if (!Core.Instance.blockInput)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                if (Core.Instance.windowManager.currentActiveWindow == null)
                    PauseGame();
            }
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        // Any name containing "hint" takes this path. The character at index 4 is the 1-based
        // button number: "hint2" gives 1, which is both the AmuletID value and the hintButtons
        // index.
        if (btnName.Contains("hint"))
        {
            var no = (int)char.GetNumericValue(btnName[4]) - 1;
            AmuletID hintType = (AmuletID)no;

            if (Core.Instance.storageManager.GetItemCount(hintType) > 0)
            {
                // The amulet is consumed only if UseHint reports success, and its effect starts
                // from the pressed button's position.
                var result = hoSystem.UseHint(hintType);
                
                if (result)
                    Core.Instance.amuletsManager.UseInGame(hintType, 1, true, hintButtons[no].transform.position);
            }
            else
            {
                if (Core.Instance.storageManager.GetItemCount(hintType) <= 0)
                    Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", hintType);
            }
            return;
        }

        switch (btnName)
        {
            case "pause":
                PauseGame();
                break;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background pauses only a running level (time scale above zero, not over)
        // with input unblocked.
        if (pauseStatus && Time.timeScale > 0 && !gameOver)
        {
            if (!Core.Instance.blockInput)
                PauseGame();
        }
    }

    public void PauseGame()
    {
        Core.Instance.windowManager.ShowWindow("AllScene/WPauseGame");
    }

    public void LevelEnded()
    {
        // The gameOver guard makes the rest run once; the WHelper check returns before gameOver is
        // set, so a later call can still end the level.
        if (gameOver) return;

        if (Core.Instance.windowManager.IsWindowCurrentlyActive("WHelper"))
            return;

        gameOver = true;
        if (Debug.isDebugBuild)
            Debug.Log("LEVEL ENDED");

        // The first tutorial play counts itself, loads the opening scene and returns, skipping the
        // summary, the amulet cleanup and the save.
        if (Elvevan.HM4.Settings.showTutorials && HOUtilities.GetHOPlayedCount() == 0)
        {
            Core.Instance.analyticsManager.TrackEvent("Complete HM3 Kitchen Tutorial");
            HOUtilities.IncreaseHOPlayedCount();
            Core.Instance.LoadScene(SceneID.OpeningScene);
            return;
        }

        timerManager.disabled = true;
        HOUtilities.SetLastSetPlayed(HOGameplayManager.HOSceneIdx, hoSystem.currentScenePack);
        // If no customers were served the average is 0.
        float averageSatisfaction = customersServed > 0 ? ((float)HOCustomer.totalSatisfaction / (float)customersServed) : 0f;

        if (Debug.isDebugBuild)
            Debug.Log("Average Satisfaction: " + averageSatisfaction);

        // decorOnly is always false here, so the summary branch always runs.
        bool decorOnly = false;
        bool skipLevelComplete2 = decorOnly;

        if (!skipLevelComplete2)
        {
            // The play count rises only in story mode, and before the "== 2" check below, so that
            // check reads the updated count.
            if (HOGameplayManager.storyMode)
                HOUtilities.IncreaseHOPlayedCount();
            // Quest levels get no level-complete window but still go through the cleanup below.
            if(!HOGameplayManager.hoIsQuest)
            {
                bool decorOnly2 = false;
            
                // Coins scaled by the share of time left, floored: 200 coins with 30 of 120 s left
                // gives 50; negative time left gives 0.
                int timeBonus = Mathf.FloorToInt(((float)coinsManager.totalValue * timerManager.timeLeft) / timerManager.totalTime);
                if (timerManager.timeLeft < 0)
                    timeBonus = 0;
                // A reward chest replaces this with 0.8 times the seconds left, truncated: 45 s
                // gives 36.
                if (HOSystem.rewardChest)
                    timeBonus = (int)(0.8f * timerManager.timeLeft);

                // -1 marks "no time bonus" for the second story play, both express modes and
                // one-by-one mode.
                if(HOUtilities.GetHOPlayedCount() == 2 || HOGameplayManager.HOGameMode == HOGameMode.Express || HOGameplayManager.HOGameMode == HOGameMode.MultiExpress || HOSystem.oneByOneMode) //2nd HO
                    timeBonus = -1;

                // specialOffer is half of coins plus any non-negative bonus: 200 coins and a bonus
                // of 50 give 125; a bonus of -1 counts as 0.
                Core.Instance.windowManager.ShowWindow("HO/WLevelComplete", new WLevelCompleteData()
                {
                    bgSprite = hoSystem.backgroundSR.sprite,
                    chestID = hoSystem.rewardedChestID,
                    custServed = customersServed,
                    goalTarget = HOSystem.allItemsTo1Customer ? 1 : hoSystem.listedCount,
                    satisfaction = (int)averageSatisfaction,
                    completionTime = timerManager.timeElapsed,
                    timeBonus = timeBonus,
                    itemsFound = this.itemsFound,
                    totalCoinsScattered = HOSystem.numberOfCoinsShowed,
                    coinsFound = hoSystem.coinScatteredFound,
                    moneyGot = this.coinsManager.totalValue,
                    moneyFromItem = this.moneyGotFromCoins,
                    decorOnly = decorOnly2,
                    specialOffer = ((coinsManager.totalValue + Mathf.Max(timeBonus, 0)) * 0.5f),
                    chainBonusCount = hoSystem.chainBonusCount,
                    usedHint = hoSystem.usedHint,
                    helperUsed = this.helperUsed
                });
            }
            
        }


        // When the played count is a multiple of 5, each NPC's last order row is reset to -1. In a
        // mode that does not raise the count, the reset repeats on every level.
        if (HOUtilities.GetHOPlayedCount() % 5 == 0)
        {
            for (int i = 0; i < NPCManager.NPC_COUNT; i++) //reset NPC order row
                SaveManager.playerData.lastNPCRowID[i] = -1;
        }

        // These effects end in every mode; SuperLoup and NanoBatteries end only in their own
        // modes.
        Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Chronograph);
        Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Hourglass);
        Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.FirstGradeOcha);
        Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.ToyRabbitsFoot);
        Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.BiggerSocks);

        if (HOGameplayManager.HOGameMode == HOGameMode.MagicLens)
            Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.SuperLoup);

        if(HOGameplayManager.HOGameMode == HOGameMode.Night)
            Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.NanoBatteries);

        Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Picturesque);

        // The save runs after the count change and all effect cleanup above.
        SaveManager.SaveGame(true);
    }

    public void CheckToCollectCoins()
    {
        // Coins are auto-collected only when no customer is active and either every customer is
        // served or time is up; customers already tweening a coin are skipped.
        if (HOCustomer.totalActiveCustomers == 0)
        {
            if (customersLeft <= 0 || timerManager.timesUp)
            {
                for (int i = 0; i < HOSystem.customerCount; i++)
                {
                    if (!customers[i].tweeningCoin)
                        customers[i].OnCoinTouch();
                }
            }
        }
    }

    public void CheckForHintPurchaseTutorial()
    {
        // Asks for the hint purchase tutorial when more than two customers are active and no
        // Magnet is owned; the dialogue manager checks its own requirements.
        if(HOCustomer.totalActiveCustomers > 2)
        {
            if(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Magnet) <= 0)
            {
                Core.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Hint_Purchase_Tutorial, false);
            }
        }
    }

    void OnCustomersTouched(object sender, EventArgs e)
    {
        MetaGesture gesture = sender as MetaGesture;
        // The screen width is split into five equal bands: x = 0.45 gives index 2. The clamp
        // handles x = 1.0, which gives 5, and any customer count below five.
        int custIdx = (int)(gesture.NormalizedScreenPosition.x / 0.2f);
        custIdx = Mathf.Clamp(custIdx, 0, HOSystem.customerCount - 1);

        customers[custIdx].OnCoinTouch();
    }

    public void TimesUp()
    {
        // In Express mode the single customer's first wanted item is marked found, the last entry
        // of its list is removed, and the customer leaves; compass expiries are counted up to 4.
        if (HOGameplayManager.HOGameMode == HOGameMode.Express)
        {
            hoSystem.hoItems[customers[0].itemsWanted[0]].items[0].found = true;
            customers[0].itemsWanted.RemoveAt(customers[0].itemsWanted.Count - 1);

            bool expiredCompass = customers[0].compass.activeSelf && hoSystem.compassShowCount < 4;
            if (expiredCompass)
                hoSystem.compassShowCount++;

            customers[0].TweenOut(null, true, expiredCompass);
        }
        else if (HOGameplayManager.HOGameMode == HOGameMode.MultiExpress)
        {
            // In MultiExpress, each active customer does the same and leaves; the timer is not
            // marked as up.
            for (int i = 0; i < HOSystem.customerCount; i++)
            {
                if (customers[i].active)
                {
                    hoSystem.hoItems[customers[i].itemsWanted[0]].items[0].found = true;
                    customers[i].itemsWanted.RemoveAt(customers[i].itemsWanted.Count - 1);
                    customers[i].TweenOut(null, true);
                }
            }
        }
        else
        {
            // In other modes the timer is flagged as up, and coins are collected if no customer is
            // still active.
            timerManager.timesUp = true;
            CheckToCollectCoins();
        }
    }

    public void UpdateCustomersLeftText()
    {
        // "{0}" is customers served; "{1}" is the target: 1 when all items go to one customer,
        // otherwise the listed count.
        customersText.SetText(LeanLocalization.GetTranslationText("customers").Replace("{0}", customersServed.ToString()).Replace("{1}", (HOSystem.allItemsTo1Customer ? 1 : hoSystem.listedCount).ToString()));
    }

    void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
    {
        if (type == StorageItemType.Hint)
        {
            // The item name, with spaces and apostrophes removed, is parsed as an AmuletID whose
            // value picks the hint button; amulets past the last button are ignored, and result is
            // the new count.
            int no = (int)(name.RemoveSpacesAndAposthropes().ParseEnum<AmuletID>());
            if (no < hintButtonTexts.Length)
            {
                if (result > 0)
                    hintButtonTexts[no].text = result.ToString();
                else
                    hintButtonTexts[no].text = "+";
            }
        }
    }

    void OnDialogueEventTriggered(string evt)
    {
        if (evt.Equals("window_opened"))
        {
            // During the hint purchase tutorial, opening the buy window sets its slider to 3 and
            // calls the change handler so the window updates.
            if (Core.Instance.dialogueManager.currentDialogueId == (int)DialogueID.Hint_Purchase_Tutorial)
            {
                if (Core.Instance.windowManager.currentActiveWindow.name == "WBuyAmulet")
                {
                    WBuyAmulet win = Core.Instance.windowManager.GetWindowController<WBuyAmulet>();
                    win.slider.value = 3;
                    win.OnSliderValueChange();
                }
            }
        }
    }

    void OnDialogueActionTriggered(string action)
    {
        // The first action brings in customers 0 and 1 with delays of 0 and 0.3 s; the second
        // brings in all customers unless the memory-flash start text object exists.
        if (action == "tween_in_first2_customer")
        {
            customers[0].TweenIn(0);
            customers[1].TweenIn(0.3f);
        }
        else if (action == "tween_in_all_customer")
        {
            if (hoSystem.memoryFlashStartTextGO == null)
                TweenInAllCustomers();
        }
        else if (action == "give_gems_and_storage")
        {
            // Grants gems worth three Magnets plus one storage expansion, then marks the current
            // dialogue as shown.
            Core.Instance.gemsManager.Add(Core.Instance.amuletsManager.GetPrice(AmuletID.Magnet) * 3);
            Core.Instance.storageManager.ExpandStorage(1, false, true);
            Core.Instance.dialogueManager.SetDialogShowed(Core.Instance.dialogueManager.currentDialogueId);
        }
    }

    public void DecreaseTimer()
    {
        // Sets both the shown and the actual time left to 3 seconds.
        timerManager.actualTimeLeft = timerManager.timeLeft = 3;
    }
}
