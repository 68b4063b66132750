/*
 * Bootstraps and hosts the game's long-lived services. Core builds persistent canvases, a loading
 * screen, sprite lookup tables and its managers in a fixed order, then swaps scenes behind a
 * progress bar. Init does its work once per alreadyInit cycle: ReInit clears that flag after
 * loading the init scene, so Init rebuilds the per-session managers while isReInit keeps one-time
 * services alive. Input blocking works through layers: each object moved to the Unblockable layer
 * has its previous layer recorded in unblockableObjects so that layer can be restored.
 * GlobalLogHandler queues Unity log callbacks from any thread and replays them into the debug
 * panel on the main thread, MessageBus maps string labels to multicast handlers, and RegularData
 * turns a reward entry into localized description text.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lean.Localization;
using DG.Tweening;

public struct PairInt
{
    public int first;
    public int second;

    public PairInt(int first, int second)
    {
        this.first = first;
        this.second = second;
    }
};

/// <summary>
/// Holds values whose defaults come from field initializers: rarity chances from
/// ItemCollectionManager.defaultRarityChance, a money-priced booster cap and five material kinds,
/// while chestData and boosterMaxPrice start at null and zero.
/// </summary>
public class ParseRegularParams
{
    public ChestData chestData;
    public int[] itemRarityChance = ItemCollectionManager.defaultRarityChance;
    public int boosterMaxPrice;
    public string boosterMaxPriceType = "money";
    public int materialKinds = 5;
}

/// <summary>
/// One reward or inventory entry; type decides which other fields GetDescription reads, with name
/// used for items, amulets and crates and idx used for amulets.
/// </summary>
public struct RegularData
{
	public RegularType type;
	public int amount;
	public string name;
    public string texture;
    public int idx;
    public string additionalData;

    /// <summary>
    /// Returns localized description text chosen by type; a type without a case yields an empty
    /// string rather than throwing.
    /// </summary>
    public string GetDescription()
    {
        switch (type)
        {
            case RegularType.Material:
                return LeanLocalization.GetTranslationText("material");
            case RegularType.Item:
                // The display name becomes an ItemID by stripping spaces and apostrophes before
                // enum parsing, so name must match an ItemID member once those are removed; the
                // rarity found selects both a color tag and a translation key.
                ItemRarityID rarity = Core.Instance.itemCollectionManager.GetItemRarity(Utilities.ParseEnum<ItemID>(Utilities.RemoveSpacesAndAposthropes(name)));
                // rarityColor is indexed by the rarity's integer value, so its entries must follow
                // ItemRarityID order; the color tag opened by that entry is closed here.
                string data = (ItemCollectionManager.rarityColor[(int)rarity] + LeanLocalization.GetTranslationText(rarity.ToString().ToLower()) + "</color>");
                // The empty line at 50% line height inserts a half-height gap before the
                // where-to-find text, then normal spacing is restored.
                return data + " " + LeanLocalization.GetTranslationText("item_collection") + "\n<line-height=50%>\n<line-height=100%>" + Core.Instance.itemCollectionManager.GetCanBeFoundAtDescription(name).desc;
            case RegularType.ItemCollection:
                return LeanLocalization.GetTranslationText("item_collection");
            case RegularType.Amulet:
                // The generic name "amulet" stands for a random booster and ignores idx; any other
                // name reads idx as an AmuletID.
                if (name == "amulet")
                    return LeanLocalization.GetTranslationText("random_booster");
                return Core.Instance.amuletsManager.GetDescription((AmuletID)idx);
            case RegularType.EventItem:
                return LeanLocalization.GetTranslationText("event_item") + "\n<color=red>(" + LeanLocalization.GetTranslationText("event_item_warning") + ")</color>";
            case RegularType.PetItem:
                return LeanLocalization.GetTranslationText("pet_item_piece");
            case RegularType.Chest:
                return LeanLocalization.GetTranslationText("chest");
            case RegularType.Crate:
                // The translation key is built from name: converted to snake case, apostrophes
                // removed, then "_description" appended.
                return LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(name).Replace("\'", string.Empty) + "_description");
            case RegularType.DecorItem:
                return LeanLocalization.GetTranslationText("decor_item");
            case RegularType.SeasonalItem:
                return LeanLocalization.GetTranslationText("event_item");
            case RegularType.ExtraItemPreview:
                return LeanLocalization.GetTranslationText("extraitem_preview_info");
            case RegularType.SpecialDecor:
                return LeanLocalization.GetTranslationText("past_special_decor_info");
            case RegularType.Costume:
                return LeanLocalization.GetTranslationText("emma_special_costume");
            case RegularType.BackupsToken:
                return LeanLocalization.GetTranslationText("backup_token_info");
            default:
                return string.Empty;
        }
    }
}

/// <summary>
/// Singleton root that holds references to the game's managers; most are added as components on
/// this same GameObject, so the deletion pass in Init can clear them before a rebuild, while
/// plain-class managers are simply replaced.
/// </summary>
public class Core : Singleton<Core>
{
    public MessageBus messageBus;
    public PlayfabManager playfabManager;
    public FacebookManager facebookManager;
    public TooltipManager tooltipManager;
    public WindowManager windowManager;
    public CoinsManager coinsManager;
    public GemsManager gemsManager;
    public ExperienceManager expManager;
    public EnergyManager energyManager;
    public TicketManager ticketManager;
    public SocialEnergyManager socialEnergyManager;
    public InfluenceManager influenceManager;
    public CooldownManager cooldownManager;
    public TimeManager timeManager;
    public StorageManager storageManager;
    public ChestManager chestManager;
    public TipsAndFactsManager tipsAndFactsManager;
    public Screenshot screenshot;
    public HOGameplayManager hoGameplayManager;
    public DecorManager decorManager;
    public MainQuestManager questManager;
    public DailyQuestManager dailyQuestManager;
    public SeasonalDailyTaskManager seasonalDailyTaskManager;
    public DialogueManager dialogueManager;
    public AchievementsManager achievementsManager;
	public FeaturesManager featuresManager;
    public AmuletsManager amuletsManager;
    public ItemCollectionManager itemCollectionManager;
    public LimitedItemManager limitedItemManager;
    public CheckInRewardManager checkInRewardManager;
    public VIPRewardManager vipRewardManager;
    public TradeManager tradeManager;
    public NotificationsManager notificationsManager;
    public CustomBoosterManager customBoosterManager;
    public MailManager mailManager;
    public LocalNotificationManager localNotificationManager;
    public VersionManager versionManager;
    public SeasonalManager seasonalManager;
    public SeasonalHODropManager seasonalHODropManager;
    public AnalyticsManager analyticsManager;
    public ASCManager ASCManager;
    
    /// <summary>
    /// Static flags outlive rebuilds: alreadyInit makes Init a no-op until ReInit clears it,
    /// isReInit is set by the first Init and stops one-time services being created again,
    /// reInitializing spans ReInit's start until its load callback runs, and isQuitting is set on
    /// application quit.
    /// </summary>
    public static bool alreadyInit;
    public static bool isReInit;
    public static bool reInitializing;
    public static bool isQuitting = false;
    public static Match3Mode M3GameMode;
    public GlobalLogHandler globalLogHandler;
    public DebugPanelController debugPanelController;
    public GameObject overlayCanvas;
    public GameObject topLayerCanvas;
    public Transform templatesContainer;
    /// <summary>
    /// Maps each object moved to the Unblockable layer to the layer it had before, so it can be put
    /// back; recreated empty on every Init.
    /// </summary>
    public Dictionary<GameObject, int>unblockableObjects;

	/// <summary>
	/// Sprite lookups keyed by sprite name, filled in Init from Resources folders.
	/// </summary>
	public Dictionary<string, Sprite> windowAtlas;
	public Dictionary<string, Sprite> iconsAtlas;
    public Dictionary<string, Sprite> customerAtlas;
    
    private GameObject loadingScreen;
    private Image loadingBar;
	/// <summary>
	/// Ids excluded when LoadScene kills tweens, so tweens tagged "global" survive scene changes.
	/// </summary>
	public List<object> globalTweens;

	/// <summary>
	/// True while a scene load runs; LoadScene ignores calls while it is set.
	/// </summary>
	public bool isLoadingScene;

    /// <summary>
    /// Stored by LoadScene and read by the coroutine once loading finishes, so only one pending
    /// callback exists at a time.
    /// </summary>
    private Action<object> onLoadCompleteAction;
    private object onLoadCompleteActionParam;

    protected Core()
	{

	}

	/// <summary>
	/// Loads saved player data through SaveManager and hands it to Init.
	/// </summary>
	void OnSingletonCreated()
	{
        Init(SaveManager.LoadGame());
    }

    /// <summary>
    /// Builds or rebuilds the service graph. SaveManager is initialized first so later steps, such
    /// as the mute settings at the end, read its player data; components are added before their
    /// Init calls; and the flags are set before the seasonal, login and quest steps, so an
    /// exception in those steps leaves alreadyInit true and Init will not run again until ReInit.
    /// </summary>
    public void Init(PlayerData playerData = null)
	{
        if (alreadyInit) {
            return;
        }

        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;

        //init savemanager
        SaveManager.Init(playerData);

        //init overlay canvas
        if (overlayCanvas != null) {
            // On a rebuild the canvas from the previous Init still exists; destroying it first
            // avoids two persistent overlay canvases.
            Destroy(overlayCanvas);
        }
        overlayCanvas = Instantiate(Resources.Load<GameObject>("AllScene/Overlay Canvas")) as GameObject;
        DontDestroyOnLoad(overlayCanvas);
        overlayCanvas.name = "Overlay Canvas";

        //init top layer canvas
        if (topLayerCanvas != null) {
            Destroy(topLayerCanvas);
        }
        // The top layer canvas is a second instance of the same overlay prefab, told apart only by
        // its name and a sorting layer that must exist in the project settings.
        topLayerCanvas = Instantiate(Resources.Load<GameObject>("AllScene/Overlay Canvas")) as GameObject;
        DontDestroyOnLoad(topLayerCanvas);
        topLayerCanvas.name = "Top Layer Canvas";
        topLayerCanvas.GetComponent<Canvas>().sortingLayerName = "Top Layer Canvas";

        //set all sprite worldcamera to main camera
        SetGlobalCanvasWorldCamera();

        //init loading screen
        loadingScreen = Instantiate(Resources.Load<GameObject>("AllScene/Loading Screen"), topLayerCanvas.transform, false) as GameObject;
        // The loading screen sits under the top layer canvas so it draws over the overlay; it
        // starts hidden until LoadScene shows it, and the prefab needs a child named "Loading Bar"
        // with an Image.
        loadingScreen.name = "Loading Screen";
        loadingBar = loadingScreen.transform.Find("Loading Bar").GetComponent<Image>();
        loadingScreen.SetActive(false);
        
        //init shimmer template for instawindow
        if (templatesContainer != null) {
            Destroy(templatesContainer.gameObject);
        }
        templatesContainer = (new GameObject("Templates Container")).transform;
        // The container persists across scenes so the shimmer template parented under it stays
        // available.
        DontDestroyOnLoad(templatesContainer);
        GameObject shimmerObj = Instantiate(Resources.Load<GameObject>("AllScene/Shimmer Effect Template")) as GameObject;
        shimmerObj.transform.SetParent(templatesContainer);


        //create and init all managers.

        unblockableObjects = new Dictionary<GameObject, int>();

        // isReInit is false only during the first Init, so the localization object,
        // FacebookManager, PlayfabManager, analytics manager, main-thread dispatcher and
        // SoundManager are created once per run.
        if (!isReInit) {
            GameObject leanLocalization = Instantiate(Resources.Load<GameObject>("AllScene/LeanLocalization")) as GameObject;
            DontDestroyOnLoad(leanLocalization);
            leanLocalization.name = "LeanLocalization";
        }

        //delete other instance
        Component[] comps = Core.Instance.GetComponents<Component>();
        foreach (Component comp in comps)
        {
			bool inputcomp = false;

            // Unity defers Destroy to the end of the frame, so the old managers still exist while
            // the new ones are being added.
            if (!(comp is Transform) && !(comp is Core) && !inputcomp && !(comp is UnityMainThreadDispatcher) && 
                !(comp is FacebookManager) && !(comp is PlayfabManager)) 
                Destroy(comp);
        }

        // Added fresh on each Init; the previous handler is destroyed by the loop above and
        // unsubscribes from log callbacks in its OnDisable.
        globalLogHandler = this.gameObject.AddComponent<GlobalLogHandler>();

        GameObject debugPanelObj = Instantiate(Resources.Load<GameObject>("AllScene/Debug Panel"), topLayerCanvas.transform, false) as GameObject;
        debugPanelObj.name = "Debug Panel";
        debugPanelController = debugPanelObj.GetComponent<DebugPanelController>();

        // On a rebuild facebookManager and playfabManager keep pointing at the components the
        // deletion loop preserved.
        if (!isReInit) {
            //create and init facebook manager
            facebookManager = this.gameObject.AddComponent<FacebookManager>();
        }

        if (!isReInit) {
            //create and init playfab manager
            playfabManager = this.gameObject.AddComponent<PlayfabManager>();
        }
        
        //create and init features manager
        featuresManager = new FeaturesManager();
        
        //create and init tooltip manager
        tooltipManager = this.gameObject.AddComponent<TooltipManager>();
        
        //create and init window manager
        windowManager = this.gameObject.AddComponent<WindowManager>();
		
        //create and init currency manager
        coinsManager = this.gameObject.AddComponent<CoinsManager>();
        // Currency managers are only added here; their Init calls come later, after the message
        // bus, plain-class managers and atlases exist.
        gemsManager = this.gameObject.AddComponent<GemsManager>();
        expManager = this.gameObject.AddComponent<ExperienceManager>();
        energyManager = this.gameObject.AddComponent<EnergyManager>();
        ticketManager = this.gameObject.AddComponent<TicketManager>();
        socialEnergyManager = this.gameObject.AddComponent<SocialEnergyManager>();
        influenceManager = this.gameObject.AddComponent<InfluenceManager>();

        //create and init cd manager
        cooldownManager = this.gameObject.AddComponent<CooldownManager>();

        //create and init time manager
        timeManager = this.gameObject.AddComponent<TimeManager>();

        //create and init storage manager
        storageManager = this.gameObject.AddComponent<StorageManager>();

        //create and init chest manager
        chestManager = this.gameObject.AddComponent<ChestManager>();

        //create and init tips and facts manager
        tipsAndFactsManager = this.gameObject.AddComponent<TipsAndFactsManager>();

        //create and init screenshot manager
        screenshot = this.gameObject.AddComponent<Screenshot>();

		//create and init vip mgr
		vipRewardManager = this.gameObject.AddComponent<VIPRewardManager>();

        //create and init notifications manager
        notificationsManager = this.gameObject.AddComponent<NotificationsManager>();

        //create and init mail manager
        mailManager = this.gameObject.AddComponent<MailManager>();

        //create and init play local notification manager
        localNotificationManager = this.gameObject.AddComponent<LocalNotificationManager>();

        //create and init version manager
        versionManager = this.gameObject.AddComponent<VersionManager>();

        //create and init ASC manager
        this.ASCManager = this.gameObject.AddComponent<ASCManager>();

        //create and init message bus
        messageBus = new MessageBus();

        //init achievements manager
        achievementsManager = new AchievementsManager();

        //create HO gameplay manager
        hoGameplayManager = new HOGameplayManager();

        //create decor manager
        decorManager = new DecorManager();
        // DecorManager is initialized as soon as it is created, ahead of the plain-class managers
        // that follow.
        decorManager.Init();

        //create quest manager
        questManager = new MainQuestManager();

        //create daily quest manager
        dailyQuestManager = new DailyQuestManager();

        seasonalManager = new SeasonalManager();

        //create seasonal daily task manager
        seasonalDailyTaskManager = new SeasonalDailyTaskManager();

        //create seasonal ho drop manager
        seasonalHODropManager = new SeasonalHODropManager();

        //create trade manager
        tradeManager = new TradeManager();

        //create amulet manager
        amuletsManager = new AmuletsManager();

        //create items manager
        itemCollectionManager = new ItemCollectionManager();

        //create CB manager
        customBoosterManager = new CustomBoosterManager();

        if (!isReInit) {
            analyticsManager = new AnalyticsManager();
        }

        if (!isReInit) {
            // Created once, and the deletion loop preserves it on rebuilds.
            this.gameObject.AddComponent<UnityMainThreadDispatcher>();  // Creates the main thread dispatcher
        }
		
		// DialogueManager is parented under the overlay canvas, so it is recreated along with that
		// canvas on every Init.
		GameObject dialogueManagerObj = Instantiate (Resources.Load<GameObject> ("AllScene/DialogueManager"), overlayCanvas.transform, false) as GameObject;
		dialogueManagerObj.name = "DialogueManager";
		dialogueManager = dialogueManagerObj.GetComponent<DialogueManager> ();
        
        //create global window sprite dictionary
        windowAtlas = new Dictionary<string, Sprite> ();
		// Dictionary.Add throws if two sprites in one folder share a name, aborting Init before
		// the flags are set; sprite names must be unique per folder.
		Sprite[] temp = Resources.LoadAll<Sprite> ("AllScene/window");
		foreach (Sprite s in temp)
		{
			windowAtlas.Add (s.name, s);
		}
		// Only nulls the temporary array's slots; the sprites stay referenced by the dictionary.
		Array.Clear (temp, 0, temp.Length);
		
		//create global icon sprite dictionary
		iconsAtlas = new Dictionary<string, Sprite> ();
		temp = Resources.LoadAll<Sprite> ("AllScene/icons");
		foreach (Sprite s in temp)
		{
			iconsAtlas.Add (s.name, s);
		}
		Array.Clear (temp, 0, temp.Length);

        //create global character sprite dictionary
        customerAtlas = new Dictionary<string, Sprite>();
        temp = Resources.LoadAll<Sprite>("AllScene/CustomerAtlas");
        foreach (Sprite s in temp) {
            customerAtlas.Add(s.name, s);
        }
        Array.Clear(temp, 0, temp.Length);

        //init currency manager stuff
        coinsManager.Init();
        gemsManager.Init();
        expManager.Init();
        energyManager.Init();
        ticketManager.Init();
        socialEnergyManager.Init();
        influenceManager.Init();

        //init tween manager
        globalTweens = new List<object>();
        // LoadScene passes this list to DOTween.KillAll as exclusions, so tweens with the id
        // "global" are not killed on scene changes.
        globalTweens.Add("global");

        if (!isReInit) {
            Instantiate(Resources.Load("AllScene/SoundManager"));
        }

        // isReInit becoming true is what later Init calls use to skip the one-time services.
        alreadyInit = true;
        isReInit = true;

        //init seasonalmanager
        seasonalManager.Init();
        seasonalDailyTaskManager.RunInitialSetup();
        seasonalHODropManager.RunInitialSetup();

        limitedItemManager = this.gameObject.AddComponent<LimitedItemManager>();

        checkInRewardManager = this.gameObject.AddComponent<CheckInRewardManager>();

        // Login info is recorded before the quest managers run their setup.
        timeManager.SetLoginInfo();

        questManager.RunInitialSetup();
        dailyQuestManager.RunInitialSetup();

        // Reads the mute settings from the player data SaveManager.Init loaded at the start of
        // Init.
        SoundManager.MuteMusic(SaveManager.playerData.muteMusic);
        SoundManager.MuteSFX(SaveManager.playerData.muteSound);
    }

    void Update()
	{
    }
    
    /// <summary>
    /// Starts a scene change: the callback is stored, non-global tweens are killed, windows and the
    /// tooltip close, the loading screen shows at zero, then the load runs as a coroutine on Core.
    /// A call made during a load is dropped, not queued, and its callback never runs.
    /// </summary>
    public void LoadScene(SceneID scene, Action<object> onLoadCompleteAction=null, object onLoadCompleteParam = null)
	{
        if (isLoadingScene) {
            return;
        }

		this.onLoadCompleteAction = onLoadCompleteAction;
		onLoadCompleteActionParam = onLoadCompleteParam;

		// The false argument kills tweens without completing them; any tween whose id or target
		// matches an entry of globalTweens is excluded.
		DOTween.KillAll(false, globalTweens.ToArray());
        
        windowManager.CloseAllWindow();
        tooltipManager.HideTooltipImmediately();
        
        loadingScreen.SetActive(true);
        loadingBar.fillAmount = 0;
        isLoadingScene = true;
        // SceneID is cast to its integer and used as a build index, so the enum values must match
        // the build settings order.
        StartCoroutine (AsynchronousLoad((int)scene));
    }
    
    /// <summary>
    /// Waits a frame, starts the load and updates the bar each frame until it is done, waits one
    /// more frame, then runs the callback, refreshes server time, hides the loading screen, sends
    /// "scene_loaded" to dialogue and rebinds the canvas cameras.
    /// </summary>
    IEnumerator AsynchronousLoad (int scene)
	{       
        // The Application loads the Scene in the background at the same time as the current Scene.
        yield return null;
        // Started after one yielded frame so the loading screen shown by LoadScene can render
        // first.
        AsyncOperation ao = SceneManager.LoadSceneAsync (scene);
        
        //Wait until the last operation fully loads to return anything
        while (!ao.isDone) {
            // Check the loading progress status if it's greater than 90% complete.
            float progress = Mathf.Clamp01 (ao.progress / 0.9f);
            if (Debug.isDebugBuild) {
                Debug.Log ("Loading progress: " + (progress * 100) + "%");
            }
            
            // Unity reports load progress up to 0.9 before activation, so dividing by 0.9 fills
            // the whole bar: progress 0.45 gives 0.5, and 0.9 or more gives 1.
            loadingBar.fillAmount = progress;
            yield return null;
        }
        
        // Gives the new scene one frame before the callback runs.
        yield return null;

        // The callback runs while the loading screen is shown and isLoadingScene is still true, so
        // a LoadScene call made inside it is ignored.
        if(onLoadCompleteAction != null)
			onLoadCompleteAction (onLoadCompleteActionParam);
        
        timeManager.TryGetServerTime (true);

        loadingScreen.SetActive(false);
        Core.Instance.dialogueManager.DialogueEvent.Invoke("scene_loaded");
        // Camera.main now belongs to the new scene, so both persistent canvases are pointed at it
        // again.
        SetGlobalCanvasWorldCamera ();
        // Cleared last; an exception in any step above leaves isLoadingScene true and blocks later
        // loads.
        isLoadingScene = false;
    }

    /// <summary>
    /// Also called by Init; Camera.main is null when no camera is tagged MainCamera, which leaves
    /// both canvases without a world camera.
    /// </summary>
    public void SetGlobalCanvasWorldCamera () {
        //set all sprite worldcamera to main camera
        overlayCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
        topLayerCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    /// <summary>
    /// Backing field; the property's setter also changes the main camera's touch layer mask.
    /// </summary>
    bool _blockInput;
    public bool blockInput {
        get {
            return _blockInput;
        }
        set {
            _blockInput = value;
            // True limits TouchScript hits on the main camera to the Unblockable layer: if that
            // layer were index 8, the mask is 1 << 8 = 256. False sets -1, all bits on, so every
            // layer responds again.
            if (value) {
                ((Transform)Camera.main.transform).GetComponent<TouchScript.Layers.StandardLayer>().LayerMask = (1 << LayerMask.NameToLayer("Unblockable"));
            } else {
                ((Transform)Camera.main.transform).GetComponent<TouchScript.Layers.StandardLayer>().LayerMask = -1;
            }
        }
    }

    /// <summary>
    /// Moves the object and all its descendants, inactive ones included, to the Unblockable layer
    /// and records each original layer, so they still take touches while blockInput is true.
    /// </summary>
    public void SetUnblockableObject(GameObject go) {
        SetLayerRecursively(go, LayerMask.NameToLayer("Unblockable"), true);
    }

    /// <summary>
    /// Restores and forgets only this object's recorded layer; children registered with it stay on
    /// Unblockable until removed themselves or cleared. safeMode silences the error for objects
    /// never registered.
    /// </summary>
    public void RemoveUnblockableObject(GameObject go, bool safeMode = false) {
        if (!unblockableObjects.ContainsKey(go)) {
            if (!safeMode) {
                Debug.LogError("Cek... ada salah unblok atau gak.. gak ada yang namanya" + go.name + " di daftar unblockable loh");
            }
            return;
        }
        // A destroyed GameObject compares equal to null in Unity, so its layer is left alone but
        // its entry is still removed.
        if (go != null) {
            go.layer = unblockableObjects[go];
        }
        unblockableObjects.Remove(go);
    }

    public void ClearUnblockableObjects() {
        // Keys are copied first because RemoveUnblockableObject removes entries, which would break
        // enumeration of the live key collection.
        List<GameObject> registeredObjects = new List<GameObject>(unblockableObjects.Keys);

        foreach (GameObject registeredObject in registeredObjects) {
            RemoveUnblockableObject(registeredObject);
        }
    }

    /// <summary>
    /// Despite the general name, it always writes into unblockableObjects, so anything passed here
    /// is treated as registered and later restored by RemoveUnblockableObject or
    /// ClearUnblockableObjects.
    /// </summary>
    public void SetLayerRecursively(GameObject parent, int layer, bool includeChildren=true)
    {
        unblockableObjects[parent] = parent.layer;
        parent.layer = layer;

        if (includeChildren)
        {
            // GetComponentsInChildren includes the parent's own Transform, which the check below
            // skips because the parent was just registered; true includes inactive children.
            Transform[] transforms = parent.transform.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in transforms)
            {
                // Children already registered keep their first recorded layer, so nesting two
                // unblockable objects does not overwrite a child's original layer with
                // Unblockable.
                if (unblockableObjects.ContainsKey(child.gameObject))
                    continue;
                unblockableObjects[child.gameObject] = child.gameObject.layer;
                child.gameObject.layer = layer;
            }
        }
    }
    
    // Contact Us feature for reporter and support.
    public void ReportProblem()
	{
        // Builds the support mail body from device, OS, app version, player ID, level and storage
        // capacity.
        string body =   "Information we need regarding your issue:" +
                        "\nDevice Name and Model: " + SystemInfo.deviceModel + " " + SystemInfo.deviceName +
                        "\n" + Application.platform.ToString() + " version: " + SystemInfo.operatingSystem +
                        "\nApp version: " + Application.version +
                        "\nPlayer Facebook ID: " + SaveManager.playerData.facebookID +
                        "\nPlayer Level: " + Core.Instance.expManager.GetLevel() + 
                        "\nCurrent Storage Slot: " + Core.Instance.storageManager.GetCapacity() + 
                        "\n\nInformation we collect:" +
                        "\nWe need to collect information from you to track your issues faster and provide better experience. " +
                        "Information we collect will not be used for any other commercial purposes, nor will we transfer it to other companies." ;
        // Hidden-object details are added only when the active scene has this exact name; that
        // scene must contain an object tagged GameController carrying a
        // HiddenObjectSceneController.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HiddenObjectScene")
        {
            HiddenObjectSceneController hoController = GameObject.FindGameObjectWithTag("GameController").GetComponent<HiddenObjectSceneController>();
            // Difficulty reads Normal when the current scene's entry in sceneCurrentLevel is 0 and
            // Challenging for any other value.
            body += "\nCurrent HO Level: " + HOUtilities.GetHOPlayedCount() + "\nCurrent HO Scene: " + HOUtilities.GetHOSceneNameFromIdx(HOGameplayManager.HOSceneIdx) +
                    "\nCurrent HO Mode: " + HOGameplayManager.HOGameMode.ToString() + "\nCurrent HO Set: " + hoController.hoSystem.currentScenePack +
                    "\nCurrent HO Difficulty: " + (SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx] == 0 ? "Normal":"Challenging");
        }
        body += "\n*For further assistance, please describe your problem below*" +
                "\n-----------------------------------------\n\n";

        // Opens the platform mail client via a mailto link with a fixed subject; the body is
        // URI-escaped so spaces and line breaks survive in the query string.
        Application.OpenURL("mailto:" +
                            "support@gamestudio.example" +
                            "?subject=" + "Home%20Makeover%204" +
                            "&body=" + Uri.EscapeUriString(body));
	}

    private void OnApplicationPause (bool pauseStatus) {
    }

    private void OnApplicationQuit () {
        isQuitting = true;
    }

    /// <summary>
    /// Rebuilds Core with new player data by loading the init scene and running Init from the load
    /// callback. With non-null data the init scene is set to continue to the home scene; with null
    /// data nextSceneId is left unchanged.
    /// </summary>
    public static void ReInit (PlayerData playerData, Action afterReinitAction = null) {
        reInitializing = true;
        bool canReinit = (playerData != null);
        if (canReinit) {
            InitSceneController.nextSceneId = SceneID.HomeScene;
        }
        Core.Instance.LoadScene(SceneID.InitScene, delegate (object o) {
            // alreadyInit must be cleared or Init would return at once; isReInit stays true, so
            // one-time services are reused.
            alreadyInit = false;
            reInitializing = false;
            Core.Instance.Init(playerData);
            // Runs on the timeManager component this Init just created, not on the destroyed
            // previous one.
            Core.Instance.timeManager.ApplicationActivated();
            
            if (afterReinitAction != null) {
                // Runs last, after the rebuilt managers exist.
                afterReinitAction();
            }
        });
    }
}

/// <summary>
/// Mirrors Unity log output into the debug panel; callbacks can arrive on any thread, so they are
/// queued and handled in Update on the main thread.
/// </summary>
public class GlobalLogHandler : MonoBehaviour
{
    void Awake()
    {

    }

    void OnEnable()
    {
        // The threaded event fires for logs from every thread, so OnLog only enqueues and never
        // touches Unity objects.
        Application.logMessageReceivedThreaded += OnLog;
    }

    void OnDisable()
    {
        Application.logMessageReceivedThreaded -= OnLog;
    }

    /// <summary>
    /// Shared by logging threads and the main thread; every access happens inside a lock on this
    /// queue.
    /// </summary>
    private readonly Queue<Action> pendingLogs = new Queue<Action>();

    void Update()
    {
        Action[] logs;
        lock (pendingLogs)
        {
            // Snapshot and clear under the lock, then run the handlers outside it, so messages
            // logged by the handlers wait for the next frame and logging threads are not held
            // while the panel updates.
            logs = pendingLogs.ToArray();
            pendingLogs.Clear();
        }
        foreach (Action handleLog in logs)
        {
            handleLog();
        }
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        // Messages are queued here and handled on the main thread in Update.
        lock (pendingLogs)
        {
            // Captures the three values in a closure; no handling happens on the calling thread.
            pendingLogs.Enqueue(() => HandleLog(condition, stackTrace, type));
        }
    }

    /// <summary>
    /// Routes by log type; exceptions and errors also go to ReportCrash, while assertions, warnings
    /// and plain logs only reach the panel.
    /// </summary>
    private void HandleLog(string condition, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Assert:
                LogAssertion(condition, stackTrace);
                break;
            case LogType.Error:
                LogError(condition, stackTrace);
                break;
            case LogType.Exception:
                LogException(condition, stackTrace);
                break;
            case LogType.Warning:
                LogWarning(condition, stackTrace);
                break;
            case LogType.Log:
                LogMessage(condition, stackTrace);
                break;
        }
    }

    void LogAssertion(string condition, string stackTrace)
    {
        if (Core.Instance.debugPanelController != null)
        {
            Core.Instance.debugPanelController.AppendOverlayDebugText("ASSERTION: " + condition + "\nStack Trace: " + stackTrace);
        }
    }

    void LogException(string condition, string stackTrace)
    {
        if (Core.Instance.debugPanelController != null)
        {
            // The overlay text is tweened in only while the panel object is active; the text is
            // appended either way.
            if (Core.Instance.debugPanelController.gameObject.activeSelf) {
                Core.Instance.debugPanelController.overlayDebugTextPC.TweenIn();
            }

            Core.Instance.debugPanelController.AppendOverlayDebugText("<color=red>EXCEPTION!: " + condition + "\nStack Trace: " + stackTrace + "</color>");
        }
        ReportCrash(condition, stackTrace);
    }

    void LogError(string condition, string stackTrace)
    {
        if (Core.Instance.debugPanelController != null)
        {
            if (Core.Instance.debugPanelController.gameObject.activeSelf) {
                Core.Instance.debugPanelController.overlayDebugTextPC.TweenIn();
            }
            Core.Instance.debugPanelController.AppendOverlayDebugText("<color=red>ERROR!: " + condition + "\nStack Trace: " + stackTrace + "</color>");
        }
        ReportCrash(condition, stackTrace);
    }

    /// <summary>
    /// Warnings and plain messages drop the stack trace.
    /// </summary>
    void LogWarning(string condition, string stackTrace)
    {
        if (Core.Instance.debugPanelController != null)
        {
            Core.Instance.debugPanelController.AppendOverlayDebugText("<color=yellow>WARNING: " + condition + "</color>");
        }
    }

    void LogMessage(string condition, string stackTrace)
    {
        if (Core.Instance.debugPanelController != null)
        {
            Core.Instance.debugPanelController.AppendOverlayDebugText("LOG: " + condition);
        }
    }

    /// <summary>
    /// Collects a crash text: a header with the platform, the message and stack, then device,
    /// display, graphics, scene and version details.
    /// </summary>
    void ReportCrash(string message, string stack)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine(
            "HM4 " +
            Application.platform);
        stringBuilder.AppendLine();
        stringBuilder.AppendLine(message);
        stringBuilder.AppendLine(stack);
        // Placeholders {0} to {19} are positional against the twenty arguments below; a new field
        // needs both a placeholder and an argument in matching position, and an index beyond the
        // arguments throws FormatException.
        stringBuilder.AppendFormat(
                        "{0} {1} {2} {3}\n{4}, {5}, {6}, {7}x {8}\n{9}x{10} {11}dpi FullScreen {12}, {13}, {14} vmem: {15} Max Texture: {16}\nScene {17}, Unity Version {18}, Game Version {19}",
                        SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType, SystemInfo.deviceUniqueIdentifier,
                        SystemInfo.operatingSystem, LeanLocalization.CurrentLanguage, SystemInfo.systemMemorySize, SystemInfo.processorCount, SystemInfo.processorType,
                        Screen.currentResolution.width, Screen.currentResolution.height, Screen.dpi, Screen.fullScreen,
                        SystemInfo.graphicsDeviceName, SystemInfo.graphicsDeviceVendor, SystemInfo.graphicsMemorySize, SystemInfo.maxTextureSize,
                        SceneManager.GetActiveScene().name, Application.unityVersion, Application.version
                        );
    }
}

/// <summary>
/// Publish-subscribe hub keyed by string label; the constants are the known labels, and each label
/// holds one multicast delegate of handlers.
/// </summary>
public class MessageBus
{
    public const string ORI_LOGO_FOUND = "ORI_LOGO_FOUND";
    public const string COLLECT_HONEY = "COLLECT_HONEY";
    public const string SHOP_BUY = "SHOP_BUY";
    public const string FACEBOOK_SHARE_HOPLAY = "FACEBOOK_SHARE_HOPLAY";
    public const string SOLITAIRE_PLAY = "SOLITAIRE_PLAY";
    public const string SOLITAIRE_WIN = "SOLITAIRE_WIN";
    public const string VISIT_PLAYER = "VISIT_PLAYER";
    public const string GATHER_MATERIAL = "GATHER_MATERIAL";
    public const string HARVEST_FLOWER = "HARVEST_FLOWER";
    public const string SOCIAL_HELP = "SOCIAL_HELP";
    public const string RATE_APP = "RATE_APP";
    public const string MATCH3_COIN_PLAY = "MATCH3_COIN_PLAY";
    public const string MATCH3_MATERIAL_PLAY = "MATCH3_MATERIAL_PLAY";
    public const string ONET_PLAY = "ONET_PLAY";
    public const string HONEY_TRADE_GEM = "HONEY_TRADE_GEM";
    public const string MATCH3_COIN_DROPPED = "MATCH3_COIN_DROPPED";
    public const string MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE = "MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE";
    public const string DAILY_BONUS_CLAIMED = "DAILY_BONUS_CLAIMED";


    private Dictionary<string, Action<object[]>> messageBus = new Dictionary<string, Action<object[]>>();
    public void Register(string label, Action<object[]> messageHandler)
    {
        // Inserting null first lets += combine onto an existing entry; a handler registered twice
        // is invoked twice per Send.
        if (!messageBus.ContainsKey(label))
            messageBus.Add(label, null);
        
        messageBus[label] += messageHandler;
    }
    public void Unregister(string label, Action<object[]> messageHandler)
    {
        if (messageBus.ContainsKey(label))
        {
            // Removes the last registered occurrence of the handler; when none remain the delegate
            // is null and the label is dropped, so Send finds no entry.
            messageBus[label] -= messageHandler;
            if (messageBus[label] == null)
                messageBus.Remove(label);
        }
    }
    public void Send(string label, params object[] args)
    {
        // Handlers run synchronously in registration order; if one throws, the rest for that label
        // are skipped. Labels without handlers are ignored, and with no extra arguments args is an
        // empty array, not null.
        if (messageBus.ContainsKey(label))
            messageBus[label](args);
    }
}
