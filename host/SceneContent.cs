// The scenes' and prefabs' own content that the jobs need (Inspector values and hierarchy the missing scene and prefab
// files hold), listed in the host's scene table or set on the placeholder prefabs at boot.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Elvevan.Match3hexa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEditor.Events;

/// <summary>
/// Match3HexaScene: the timer counts down from 120 seconds, and each tile's collider (tagged "tile_collider", one cell
/// in size) is what the board's ray cast finds under the mouse; the summary's numbers start at "0"; the booster help
/// window carries its script.
/// </summary>
public class HexBoardScene : MonoBehaviour
{
    void Awake()
    {
        var game = GameObject.FindWithTag("GameController").GetComponent<Match3HexagonalGameDataController>();
        game.gameTimerController.timeScale = -1;
        game.gameTimerController.GetComponent<Slider>().maxValue = 120;
        GameObject tileCollider = Resources.Load<GameObject>("Match3Hexagonal/tile_collider");
        tileCollider.tag = "tile_collider";
        tileCollider.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.55f);
        var summary = Resources.Load<GameObject>("Match3Hexagonal/WLevelComplete").GetComponent<Elvevan.Match3hexa.WLevelComplete>();
        foreach (var label in new[] { summary.txtHoneyCollected, summary.txtLongestMatch, summary.txtMatchedCount, summary.txtMoneyEarned }) label.text = "0";
        Resources.Load<GameObject>("Match3Hexagonal/WBoosterInfo").GetComponent<Elvevan.Match3hexa.WBoosterInfo>();
    }
}

/// <summary>
/// SolitaireScene: the field and the draw pile lie under the card container that carries the tap gesture; the card
/// prefabs have their colliders (covering is found by their overlaps) and their types, the broken stone and the water
/// splash their scripts, all kept off the table; the draw pile's slots are draw slots; the summary windows carry their
/// scripts.
/// </summary>
public class SolitaireTable : MonoBehaviour
{
    void Awake()
    {
        var game = GameObject.FindWithTag("GameController").GetComponent<SolitaireSceneController>();
        game.fieldCardContainer.transform.SetParent(game.cardContainer.transform, false);
        game.drawController.transform.SetParent(game.cardContainer.transform, false);
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        foreach (GameObject card in new[] { game.prefabCard, game.prefabSandCard, game.prefabWaterCard, game.prefabStoneCard, game.prefabWoodCard }) {
            card.AddComponent<BoxCollider2D>();
            card.transform.SetParent(prefabs.transform, false);
        }
        game.prefabSandCard.GetComponent<CardObject>().type = CardObject.Type.Sand;
        game.prefabWaterCard.GetComponent<CardObject>().type = CardObject.Type.Water;
        game.prefabStoneCard.GetComponent<CardObject>().type = CardObject.Type.Stone;
        game.prefabWoodCard.GetComponent<CardObject>().type = CardObject.Type.Wood;
        game.brokenStoneObject.AddComponent<BrokenStoneController>().transform.SetParent(prefabs.transform, false);
        game.waterParticle.AddComponent<WaterParticleController>().transform.SetParent(prefabs.transform, false);
        for (int i = 0; i < 6; i++) game.drawController.GetTransformForSlot(i).GetComponent<CardObject>().type = CardObject.Type.DrawSlot;
        Resources.Load<GameObject>("Windows/Solitaire/WLevelComplete").GetComponent<WLevelComplete>();
    }
}

/// <summary>OnetScene: the hard mode's timer runs 120 seconds.</summary>
public class OnetBoardScene : MonoBehaviour
{
    void Awake()
    {
        GameObject.FindWithTag("GameController").GetComponent<Elvevan.Onet.OnetGameDataController>().gameTimerController.GetComponent<Slider>().maxValue = 120;
    }
}

/// <summary>Match3Scene: the board kit's result window and the booster help window carry their scripts.</summary>
public class Match3SceneContent : MonoBehaviour
{
    void Awake()
    {
        Resources.Load<GameObject>("Windows/M3/WLevelComplete").GetComponent<Windows.M3.WLevelComplete>();
        Resources.Load<GameObject>("Windows/M3/WBoosterInfo").GetComponent<WBoosterInfo>();
    }
}

/// <summary>
/// The hidden-object scene's own content: the level's coin counter on the controller's object counts the level's coins
/// (not the player's purse); the room's background, "HO Items Container", a collider under the items' tap gesture
/// (a tap on it is a tap on no item).
/// </summary>
public class LevelContent : MonoBehaviour
{
    void Awake()
    {
        var level = GameObject.FindWithTag("GameController").GetComponent<HiddenObjectSceneController>();
        level.GetComponent<CoinsManager>().isGlobal = false;
        var background = new GameObject("HO Items Container");
        background.transform.SetParent(level.hoSystem.transform, false);
        background.AddComponent<BoxCollider2D>().size = new Vector2(10.24f, 6f);
    }
}

/// <summary>
/// The map scene's own content: one room per available scene under the controller's scenes container, named "scene_N"
/// with its locked overlay and a collider, below the object carrying the map's tap gesture (the host's `tap` finds it there);
/// the map's currency panels carrying their panel controllers; the panel showing the boosters in use; the storage button;
/// the feature buttons with their actions, locks and badges.
/// </summary>
public class MapRooms : MonoBehaviour
{
    void Awake()
    {
        var map = GameObject.FindWithTag("GameController").GetComponent<LevelSelectSceneController>();
        map.scenesContainer.SetParent(map.scenesTG.transform, false);
        // The map's scroll area is the object holding the rooms, two screens wide and a third higher than the screen.
        map.scrollAreaBound = map.scenesTG.gameObject.AddComponent<BoxCollider2D>();
        map.scrollAreaBound.size = new Vector2(20.48f, 8f);
        for (int i = 1; i <= Elvevan.HM4.Settings.totalAvailableScenes; i++) {
            var room = new GameObject("scene_" + i);
            room.transform.SetParent(map.scenesContainer, false);
            room.transform.position = new Vector3(i - 8, 0, 0);
            room.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("locked");
            room.AddComponent<BoxCollider2D>();
        }
        Panel(map.coinsPanel, GlobalPanelType.Money);
        Panel(map.gemsPanel, GlobalPanelType.Gem);
        Panel(map.expPanel, GlobalPanelType.Experience);
        Panel(map.energyPanel, GlobalPanelType.Energy);
        Panel(map.ticketPanel, GlobalPanelType.Ticket);
        var amulets = (GameObject)Instantiate(Resources.Load<GameObject>("Amulets Display Panel"));
        amulets.name = "Amulets Display Panel";
        amulets.AddComponent<AmuletsDisplayManager>();
        var storage = new GameObject("Storage Button");
        storage.transform.SetParent(map.transform, false);
        storage.transform.position = new Vector3(3, -2.5f, 0);
        storage.AddComponent<Button>().onClick.AddListener(() => map.OnButtonClick("storage"));
        // The map's buttons (named as the code finds them, "Shop Button"), each locked while its feature is, with its badge.
        Transform buttons = map.rightPanel.transform;
        FeatureButton(buttons, "Main Quest Button", null, NotificationsID.MainQuest, map.OnButtonClick, "main_quest");
        FeatureButton(buttons, "Daily Quest Button", FeaturesID.DailyQuest, NotificationsID.DailyQuest, map.OnButtonClick, "daily_quest");
        FeatureButton(buttons, "Shop Button", FeaturesID.Shop, NotificationsID.Shop, map.OnButtonClick, "shop");
        FeatureButton(buttons, "Item Collection Button", FeaturesID.ItemCollection, NotificationsID.ItemCollection, map.OnButtonClick, "item_collection");
        FeatureButton(buttons, "Chest Button", FeaturesID.Chest, NotificationsID.Chest, map.OnButtonClick, "chest");
        FeatureButton(buttons, "Daily Bonus Button", FeaturesID.DailyBonus, NotificationsID.DailyBonus, map.OnButtonClick, "daily_bonus");
        FeatureButton(buttons, "Mini Games Button", null, NotificationsID.Minigames, map.OnButtonClick, "mini_games");
        FeatureButton(buttons, "Check In Button", null, NotificationsID.CheckInReward, map.OnButtonClick, "daily_check_in");
        FeatureButton(buttons, "Mail Button", null, NotificationsID.Mailbox, map.OnButtonClick, "mail");
    }

    /// <summary>
    /// A button under PANEL whose Inspector action (persistent listener 0) is ACTION(ARGUMENT): greyed, its tap a tooltip
    /// instead, while FEATURE is locked; a badge ("Notification") for NOTIFICATION.
    /// </summary>
    internal static void FeatureButton(Transform panel, string name, FeaturesID? feature, NotificationsID? notification, UnityAction<string> action, string argument)
    {
        var button = new GameObject(name);
        button.transform.SetParent(panel, false);
        UnityEventTools.AddStringPersistentListener(button.AddComponent<Button>().onClick, action, argument);
        if (feature != null) button.AddComponent<FeaturesButtonController>().id = feature.Value;
        if (notification != null) Badge(button.transform, notification.Value);
    }

    /// <summary>A button's badge, "Notification", shown while the game has a notification for ID.</summary>
    internal static void Badge(Transform button, NotificationsID id)
    {
        var badge = new GameObject("Notification");
        badge.transform.SetParent(button, false);
        badge.AddComponent<NotificationController>().notificationID = id;
    }

    /// <summary>A currency panel: its controller and the currency it shows, set before the panel is enabled, as the Inspector's is.</summary>
    internal static void Panel(GameObject go, GlobalPanelType type)
    {
        var controllers = new[] { typeof(CoinsPanelController), typeof(GemsPanelController), typeof(ExperiencePanelController), typeof(EnergyPanelController),
            typeof(TicketPanelController), typeof(SocialEnergyPanelController), typeof(GlobalPanelController), typeof(InfluencePanelController) };
        bool active = go.activeSelf;
        go.SetActive(false);
        ((GlobalPanelController)go.AddComponent(controllers[(int)type])).type = type;
        go.SetActive(active);
    }
}

/// <summary>
/// The home scene's own content: the stand points Emma and the cat walk between (one for each point the characters name,
/// in a row, each joined to its neighbours), the floor tile that the decor controller copies into the floor's grid, the
/// decor items' container tagged "DecorItems", the decorate panels' coins and gems panels, the feature buttons.
/// </summary>
public class HomeSceneContent : MonoBehaviour
{
    void Awake()
    {
        Transform container = new GameObject("StandPoints") { tag = "StandPoints" }.transform;
        var points = new StandPointController[21];
        for (int i = 0; i < points.Length; i++) {
            var point = new GameObject("Stand Point " + i);
            point.transform.SetParent(container, false);
            point.transform.position = new Vector3(-5 + i * 0.5f, -1, 0);
            points[i] = point.AddComponent<StandPointController>();
            points[i].index = i;
        }
        for (int i = 0; i < points.Length; i++) {
            points[i].connections = points.Where(p => System.Math.Abs(p.index - i) == 1).ToArray();
        }
        var home = GameObject.FindWithTag("GameController").GetComponent<HomeSceneController>();
        new GameObject("Floor Tile").transform.SetParent(home.decorItemsController.decorItemContainers[13].transform, false);
        home.decorItemsController.tag = "DecorItems";
        MapRooms.Panel(home.coinsPanel, GlobalPanelType.Money);
        MapRooms.Panel(home.gemsPanel, GlobalPanelType.Gem);
        MapRooms.Panel(home.decorShopManager.decorateCoinsPanel, GlobalPanelType.Money);
        MapRooms.Panel(home.decorShopManager.decorateGemsPanel, GlobalPanelType.Gem);
        // The home's buttons (the observe button named as its quest finds it), locked while their features are, with their badges.
        MapRooms.FeatureButton(home.mainUIBottomPanel.transform, "btn_observe", FeaturesID.ObserveMode, null, home.OnButtonClick, "observe");
        MapRooms.FeatureButton(home.mainUIBottomPanel.transform, "Achievements Button", FeaturesID.Achievement, NotificationsID.Achievement, home.OnButtonClick, "achievements");
        MapRooms.Badge(home.iapTreatBtnController.transform, NotificationsID.IAPTreat);
    }
}

/// <summary>
/// The opening scene's own content: the four mails the player swipes away (each with its gesture, a body that falls only
/// once thrown, collider and picture) and the letter, tagged "Dummy" as the opening's "tween_in_mails" finds them.
/// </summary>
public class OpeningMails : MonoBehaviour
{
    void Awake()
    {
        var opening = GameObject.FindWithTag("GameController").GetComponent<OpeningSceneController>();
        opening.openMailController.tag = "Dummy";
        for (int i = 1; i <= 4; i++) {
            var mail = new GameObject("Mail " + i) { tag = "Dummy" };
            mail.AddComponent<TouchScript.Gestures.TransformGestures.TransformGesture>();
            mail.AddComponent<Rigidbody2D>().gravityScale = 0;
            mail.AddComponent<BoxCollider2D>();
            mail.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("mail");
            mail.AddComponent<ThrowOnSwipe>();
        }
    }
}

/// <summary>The prefabs' own values, set on the placeholder prefabs at boot.</summary>
public static class PrefabContent
{
    /// <summary>
    /// The prefab values the panels and windows hold: the currency panels (AllScene/Coins Panel, ...), the shop's
    /// first sub-tab button (cloned for the others), the storage's slot prefab and its filter's caption and entries,
    /// the debug panel's add-item entries (the labels DebugPanelController switches on), the characters' front and back
    /// armatures with their walk and idle animations and their tap gesture (nothing more: no lookup adds a part to them),
    /// the dress-up window's Emma panel script and its preview characters with no stand points, the first-week bonus's seven days,
    /// the ticket panels of the mini-games' windows and the build window, the expand-success window's script (WInfo), the dialogue
    /// box's parts under its "Container" (the arrow and the skip button outside it), the review window's five stars (filled),
    /// the trade and expand buttons' actions, the buy and sell windows' sliders.
    /// </summary>
    public static void Fill()
    {
        Resources.Load<GameObject>("AllScene/Debug Panel").GetComponent<DebugPanelController>().addItemDropdown.options = Options(
            "Money", "Gem", "Energy", "Ticket", "Experience", "Influence", "Materials", "Item Collection", "Chest",
            "Unlock Scene", "Emma Outfit", "Toggle Cat Owned", "Seasonal Item");
        CharacterMoveController emma = Resources.Load<GameObject>("HomeScene/Emma Character").GetComponent<EmmaCharacterController>();
        CharacterMoveController cat = Resources.Load<GameObject>("HomeScene/Cat Character").GetComponent<CatCharacterController>();
        foreach (CharacterMoveController character in new[] { emma, cat }) {
            character.transform.Find("Front").GetComponent<Spine.Unity.SkeletonAnimation>();
            character.transform.Find("Back").GetComponent<Spine.Unity.SkeletonAnimation>();
            character.GetComponent<TouchScript.Gestures.TapGesture>();
            character.gameObject.isPlaceholder = false;
        }
        emma.walkAnims = new[] { "walk_HD", CharacterMoveController.ACTION_WALK };
        cat.walkAnims = new[] { "walk_HD", "walk_HB" };
        emma.idleAnims = new[] { "idle_HD", CharacterMoveController.ACTION_IDLE };
        cat.idleAnims = new[] { "idle_HD", "idle_HB" };
        GameObject dressUp = Resources.Load<GameObject>("Windows/Home/WDressUp");
        foreach (CharacterMoveController preview in new CharacterMoveController[] {
            dressUp.transform.Find("emmaPanel").GetComponent<DressUpEmmaController>().previewController, dressUp.GetComponent<WDressUp>().catPreviewController }) {
            Object.DestroyImmediate(preview.standPointContainer);
            preview.standPointContainer = null;
        }
        GameObject week = Resources.Load<GameObject>("Windows/AllScene/WFirstWeekBonus");
        week.GetComponent<WFirstWeekBonus>().rewardGOList = Enumerable.Range(1, 7).Select(d => week.transform.Find("Day " + d).gameObject).ToList();
        for (int i = 0; i < GlobalPanelBase.prefabNames.Length; i++) {
            MapRooms.Panel(Resources.Load<GameObject>("AllScene/" + GlobalPanelBase.prefabNames[i]), (GlobalPanelType)i);
        }
        GameObject shop = Resources.Load<GameObject>("Windows/LevelSelect/WShop");
        shop.GetComponent<WShop>().subTabs.Add(shop.transform.Find("Sub Tab 1").gameObject);
        WStorage storage = Resources.Load<GameObject>("Windows/LevelSelect/WStorage").GetComponent<WStorage>();
        storage.storageItemPF = Resources.Load<GameObject>("LevelSelect/Storage Item");
        storage.filterDropdown.captionText = storage.filterDropdown.transform.Find("Label").GetComponent<TextMeshProUGUI>();
        storage.filterDropdown.options = Options("All", "Materials", "Pet Items", "Item Collection", "Wishlist Items", "Hints", "Boosters", "Event");
        foreach (GameObject panel in new[] {
            Resources.Load<GameObject>("Windows/LevelSelect/WMiniGames").GetComponent<WMiniGames>().ticketPanel,
            Resources.Load<GameObject>("Windows/Solitaire/WLevelComplete").GetComponent<WLevelComplete>().ticketPanel,
            Resources.Load<GameObject>("Windows/Solitaire/WLevelFailed").GetComponent<WLevelFailed>().ticketPanel,
            Resources.Load<GameObject>("Windows/M3/WLevelComplete").GetComponent<Windows.M3.WLevelComplete>().ticketPanel,
            Resources.Load<GameObject>("Match3Hexagonal/WLevelComplete").GetComponent<Elvevan.Match3hexa.WLevelComplete>().ticketPanel,
            Resources.Load<GameObject>("Onet/WLevelComplete").GetComponent<Elvevan.Onet.WLevelComplete>().ticketPanel,
            Resources.Load<GameObject>("Windows/Home/WBuildDecor").GetComponent<WBuildDecor>().ticketPanel }) {
            MapRooms.Panel(panel, GlobalPanelType.Ticket);
        }
        Resources.Load<GameObject>("Windows/LevelSelect/WExpandSuccess").GetComponent<WInfo>();
        DialogueManager dialogue = Resources.Load<GameObject>("AllScene/DialogueManager").GetComponent<DialogueManager>();
        foreach (Component part in new Component[] { dialogue.charTransform, dialogue.charNameText, dialogue.textboxText, dialogue.textboxBG,
            dialogue.textbox, dialogue.charBG, dialogue.buttonsPanel, dialogue.firstButton, dialogue.secondButton }) {
            part.transform.SetParent(dialogue.transform.Find("Container"), false);
        }
        WReviewApp review = Resources.Load<GameObject>("Windows/AllScene/WReviewApp").GetComponent<WReviewApp>();
        foreach (int i in Enumerable.Range(1, 5)) {
            Transform star = review.transform.Find("Star " + i);
            star.GetComponent<Image>().sprite = review.starImage;
            review.stars.Add(star.gameObject);
        }
        // The buttons' Inspector actions that the code switches off and on (persistent listener 0), and the count sliders'
        // minimum of one, each slider calling its window back as it moves.
        WTradeItem trade = Resources.Load<GameObject>("Windows/LevelSelect/WTradeItem").GetComponent<WTradeItem>();
        UnityEventTools.AddStringPersistentListener(trade.tradeButton.onClick, trade.OnButtonClick, "trade");
        WExpandStorage expand = Resources.Load<GameObject>("Windows/LevelSelect/WExpandStorage").GetComponent<WExpandStorage>();
        UnityEventTools.AddStringPersistentListener(expand.expandButton.onClick, expand.OnButtonClick, "expand");
        WBuyAmulet buy = Resources.Load<GameObject>("Windows/AllScene/WBuyAmulet").GetComponent<WBuyAmulet>();
        buy.slider.minValue = 1;
        UnityEventTools.AddVoidPersistentListener(buy.slider.onValueChanged, buy.OnSliderValueChange);
        WSellStorageItem sell = Resources.Load<GameObject>("Windows/LevelSelect/WSellStorageItem").GetComponent<WSellStorageItem>();
        sell.slider.minValue = 1;
        UnityEventTools.AddVoidPersistentListener(sell.slider.onValueChanged, sell.OnSliderValueChange);
        // The results windows' tip panels: the room's tips on the room's results, the general ones on the mini-games'.
        TipsPanel("Windows/HO/WLevelComplete", "ho");
        foreach (string window in new[] { "Windows/Solitaire/WLevelComplete", "Windows/M3/WLevelComplete", "Match3Hexagonal/WLevelComplete", "Onet/WLevelComplete" }) {
            TipsPanel(window, "all");
        }
    }

    /// <summary>A results window's tip panel, "Tips Panel", showing a tip for LOCATION (as TipsAndFactController reads it).</summary>
    static void TipsPanel(string window, string location)
    {
        Resources.Load<GameObject>(window).transform.Find("Tips Panel").GetComponent<TipsAndFactController>().locationString = location;
    }

    static List<TMP_Dropdown.OptionData> Options(params string[] texts) => texts.Select(t => new TMP_Dropdown.OptionData(t)).ToList();
}
