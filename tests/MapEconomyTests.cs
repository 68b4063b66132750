/*
 * End-to-end tests of the map screen and its economy that drive the running game through Run
 * command strings (drag, tap, call, click, wait) and then check saved player data, manager state,
 * or which windows exist. Every test starts with OpenMap, which edits a fresh post-tutorial
 * profile through a lambda, writes it, reboots the host, and opens the level-select scene, so the
 * map is built from the edited save. Window paths such as "Overlay Canvas/WShop" also serve as
 * checks: Engine.Find returning null means that window is not open. Money and item checks are
 * either exact totals or differences from a value read just before the action.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The map and its economy: level-up, shop, storage, item collections, NPC trade.</summary>
public class MapEconomyTests : GameTest
{
    /// <summary>
    /// A player past the tutorials, as the save would have it after SETUP, started anew and taken to the map.
    /// </summary>
    void OpenMap(Action<PlayerData> setup)
    {
        // The first wait lets the game finish starting before the profile is touched.
        Run("wait 3");
        PlayerData pd = PastEveryTutorial();
        setup(pd);
        // The save is written at once, so the Boot on the next line reads the edited profile from
        // dataDir.
        SaveManager.SaveGame(writeImmediately: true);
        GameHost.Boot(dataDir);
        Run("wait 3");
        LoadScene(SceneID.LevelSelectScene);
    }

    [Fact]
    public void MapPansToItsEdgeAndTheGarageOpensAtLevelTwo()
    {
        OpenMap(pd => { });
        Transform map = Engine.Find("LevelSelectSceneController/scenesTG").transform;

        // The first drag moves the map by exactly (-3, 0). The second drag of (20, 5) would reach
        // (17, 5), but the expected (5.12, 1) shows the position is clamped at the map's edges.
        Run("drag LevelSelectSceneController/scenesMoveGesture -3 0");
        Assert.Equal(new Vector3(-3, 0, 0), map.position);
        Run("drag LevelSelectSceneController/scenesMoveGesture 20 5");
        Assert.Equal(new Vector3(5.12f, 1, 0), map.position);

        // While the player is still level one, tapping the locked scene_2 shows only the tooltip
        // and opens no level-info window.
        const string Garage = "tap LevelSelectSceneController/scenesTG/scenesContainer/scene_2";
        Run(Garage, "wait 1");
        Assert.True(Core.Instance.tooltipManager.tooltipWidget.activeSelf);
        Assert.Null(Engine.Find("Overlay Canvas/WLevelInfo"));

        // 100 experience is enough for a level-up. The level-up window is dismissed before
        // sceneUnlocked[1] is checked, and the unlock window is closed before the second tap,
        // which then opens WLevelInfo titled scene_2.
        Core.Instance.expManager.Add(100);
        Run("wait 5", "call \"Overlay Canvas/WLevelUp\" OnButtonClick ok", "wait 2");
        Assert.True(SaveManager.playerData.sceneUnlocked[1]);
        Run("call \"Overlay Canvas/WUnlockedScene\" OnButtonClick ok", "wait 1", Garage, "wait 1");
        Assert.Equal("scene_2", Engine.Find("Overlay Canvas/WLevelInfo/titleText").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    /// <summary>
    /// The path is quoted so its spaces survive command parsing. The (Clone) suffix is the name
    /// Unity gives an instantiated prefab.
    /// </summary>
    const string FirstShopItem = "\"Overlay Canvas/WShop/itemsContainer/shopItemPf(Clone)\"";

    [Fact]
    public void LevelUpOpensTheShop()
    {
        // Level 4 with 400 experience is enough to level up as soon as the map runs. The checks
        // then tie the shop unlock to reaching level 5.
        OpenMap(pd => { pd.playerLevel = 4; pd.experience = 400; });
        Run("wait 5");

        Assert.Equal(5, SaveManager.playerData.playerLevel);
        Assert.NotNull(Engine.Find("Overlay Canvas/WLevelUp"));
        Assert.True(Core.Instance.featuresManager.IsUnlocked(FeaturesID.Shop));
    }

    [Fact]
    public void MapButtonsShowBadgesAndLockedFeatures()
    {
        // At level 4, the shop button carries the grayscale component, and clicking it only shows
        // a tooltip titled shop.
        OpenMap(pd => pd.playerLevel = 4);
        const string shop = "LevelSelectSceneController/rightPanel/Shop Button";
        Assert.True(Engine.Find("LevelSelectSceneController/rightPanel/Main Quest Button/Notification").activeInHierarchy);
        Assert.NotNull(Window<_2dxFX_GrayScale>(shop));

        Run($"click \"{shop}\"");
        Assert.Equal("shop", Engine.Find("Top Layer Canvas/Tooltip Widget(Clone)/Tooltip Title Text").GetComponent<TMPro.TextMeshProUGUI>().text);

        // 1000 experience still ends at level 5, as checked. After that, the grayscale component
        // is gone and the same click opens WShop.
        Core.Instance.expManager.Add(1000);
        Run("wait 5");
        Assert.Equal(5, SaveManager.playerData.playerLevel);
        Assert.Null(Window<_2dxFX_GrayScale>(shop));
        Run($"click \"{shop}\"", "wait 1");
        Assert.NotNull(Engine.Find("Overlay Canvas/WShop"));
    }

    [Fact]
    public void BoosterBoughtForCoins()
    {
        // Starting from 1000 coins, the expected 925 means the first shop item costs 75 coins once
        // bought and confirmed, and it puts one Magnifier into storage.
        OpenMap(pd => { pd.playerLevel = 5; pd.totalCoins = 1000; });
        Run("call LevelSelectSceneController OnButtonClick shop", "wait 1",
            $"call {FirstShopItem} OnButtonClick buy", "wait 1", "call \"Overlay Canvas/WConfirmation\" OnButtonClick yes", "wait 1");

        Assert.Equal(925, SaveManager.playerData.totalCoins);
        Assert.Equal(1, Core.Instance.storageManager.GetItemCount(AmuletID.Magnifier));
    }

    [Fact]
    public void TooFewCoinsBuyNothing()
    {
        // With only 10 coins, the same purchase steps open WInfo and leave both the coins and the
        // Magnifier count unchanged.
        OpenMap(pd => { pd.playerLevel = 5; pd.totalCoins = 10; });
        Run("call LevelSelectSceneController OnButtonClick shop", "wait 1",
            $"call {FirstShopItem} OnButtonClick buy", "wait 1", "call \"Overlay Canvas/WConfirmation\" OnButtonClick yes", "wait 1");

        Assert.NotNull(Engine.Find("Overlay Canvas/WInfo"));
        Assert.Equal(10, SaveManager.playerData.totalCoins);
        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(AmuletID.Magnifier));
    }

    [Fact]
    public void UnpaidPackGrantsNothing()
    {
        OpenMap(pd => { pd.playerLevel = 5; pd.totalGems = 5; });
        // The add button on the gems panel opens the gem packs. The buy is never paid for, so the
        // 5 gems and the empty purchasedIAPs list must stay as they were.
        Run("call LevelSelectSceneController/gemsPanel OnTappedAdd", "wait 1", $"call {FirstShopItem} OnButtonClick buy", "wait 2");

        Assert.Equal(5, SaveManager.playerData.totalGems);
        Assert.Empty(SaveManager.playerData.purchasedIAPs);
    }

    [Fact]
    public void StorageItemSold()
    {
        // The setup never sets totalCoins, so the 22 checked after selling is the running total
        // left by the profile plus the sale.
        OpenMap(pd => pd.storageItems.Add(new StorageItem { type = StorageItemType.Hint, name = "Magnifier", count = 1, idx = (int)AmuletID.Magnifier }));
        Run("call LevelSelectSceneController OnButtonClick storage", "wait 1",
            "call \"Overlay Canvas/WStorage/content/Storage Item(Clone)\" OnClick");

        Run("call \"Overlay Canvas/WStorage\" OnButtonClick sell", "wait 1",
            "call \"Overlay Canvas/WSellStorageItem\" OnButtonClick sell", "wait 1",
            "call \"Overlay Canvas/WConfirmation\" OnButtonClick yes", "wait 2");

        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(AmuletID.Magnifier));
        Assert.Equal(22, SaveManager.playerData.totalCoins);
    }

    [Fact]
    public void FullStorageQueuesWhatComesIn()
    {
        OpenMap(pd =>
        {
            // A capacity of 1, already filled by one Candy, leaves no room. The Magnifier added
            // next therefore waits in pendingItemsToAdd, and the expand-storage window opens.
            pd.storageCapacity = 1;
            pd.storageItems.Add(new StorageItem { type = StorageItemType.Booster, name = "Candy", count = 1, idx = (int)AmuletID.Candy });
        });

        Core.Instance.storageManager.AddItem(AmuletID.Magnifier, 1);
        Run("wait 1");

        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(AmuletID.Magnifier));
        Assert.Single(Core.Instance.storageManager.pendingItemsToAdd);
        Assert.NotNull(Engine.Find("Overlay Canvas/WExpandStorage"));
    }

    [Fact]
    public void CollectionCrafted()
    {
        // Every piece of the first collection row, both _Items and _ExtraItems, goes into storage
        // as a one-count wishlist item, so the create button has all it needs.
        Google2u.ItemCollectionDataRow row = Google2u.ItemCollectionData.Instance.Rows[0];
        OpenMap(pd =>
        {
            foreach (string piece in row._Items.Concat(row._ExtraItems))
                pd.storageItems.Add(new StorageItem { type = StorageItemType.WishlistItem, name = piece, count = 1 });
        });
        Run("call LevelSelectSceneController OnButtonClick item_collection", "wait 1",
            "call \"Overlay Canvas/WItemCollection/itemListContainer/itemPf(Clone)\" OnButtonClick create_0", "wait 1",
            "call \"Overlay Canvas/WCongratulatory\" OnButtonClick ok", "wait 2");

        // Crafting yields one collection item and consumes its pieces (checked on the first one).
        // The 500 is the coin total after the congratulatory window closes.
        Assert.Equal(1, Core.Instance.storageManager.GetItemCount(StorageItemType.ItemCollection, row._Name));
        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, row._Items[0]));
        Assert.Equal(500, SaveManager.playerData.totalCoins);
    }

    [Fact]
    public void TradeMade()
    {
        OpenMap(pd =>
        {
            // Quests 1 to 20 are claimed via Range(1, 20). First() below throws if no NPC with _No
            // 1 is on the map, so this setup must bring that visitor.
            pd.playerLevel = 6;
            pd.claimedQuest = Enumerable.Range(1, 20).ToList();
            pd.storageItems.Add(new StorageItem { type = StorageItemType.WishlistItem, name = "Knife", count = 2 });
        });
        NPCController visitor = Engine.Find("LevelSelectSceneController/npcManager").GetComponentsInChildren<NPCController>()
            .First(n => n.npcData._No == 1);
        int coins = SaveManager.playerData.totalCoins;
        int trades = 0;
        // Counting TradePerformed events tells the refused attempt apart from a completed trade.
        Core.Instance.tradeManager.TradePerformed += (sender, rewards) => trades++;
        const string trade = "click \"Overlay Canvas/WTradeItem/tradeButton\"";

        // Without the book the button is red and trades nothing.
        visitor.OnClick();
        Run("wait 1", trade, "wait 2");
        Assert.Equal(0, trades);
        Assert.Equal(2, Core.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, "Knife"));

        // The trade window is closed before the book is added and then reopened, so the second
        // attempt starts from a window opened with the book already in storage.
        Run("call \"Overlay Canvas/WTradeItem\" OnButtonClick close", "wait 1");
        Core.Instance.storageManager.AddItem(StorageItemType.WishlistItem, "Book", 1);
        visitor.OnClick();
        Run("wait 1", trade, "wait 2");

        // One successful trade gives 100 coins more, takes both knives and the book, and raises
        // exactly one event.
        Assert.Equal(coins + 100, SaveManager.playerData.totalCoins);
        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, "Knife"));
        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(StorageItemType.WishlistItem, "Book"));
        Assert.Equal(1, trades);
    }

    [Fact]
    public void BoosterUsedFromStorageCountsInTheNextRoom()
    {
        OpenMap(pd =>
        {
            // After the booster is used from storage its slot is empty. The energy set below is
            // there so that starting scene_1 does not depend on the profile's energy.
            pd.HOPlayedCount = 2;
            pd.storageItems.Add(new StorageItem { type = StorageItemType.Booster, name = "Maneki Neko", count = 1, idx = (int)AmuletID.ManekiNeko });
        });
        Run("call LevelSelectSceneController OnButtonClick storage", "wait 1",
            "call \"Overlay Canvas/WStorage/content/Storage Item(Clone)\" OnClick",
            "call \"Overlay Canvas/WStorage\" OnButtonClick use", "wait 1",
            "call \"Overlay Canvas/WUseBooster\" OnButtonClick yes", "wait 2");
        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(AmuletID.ManekiNeko));
        // The boosters panel shows it.
        Assert.Equal("maneki_neko", Window<UnityEngine.UI.Image>("Amulets Display Panel/amuletFirstItem/BG/Item")?.sprite.name);

        // In the next room each served customer leaves three coins more.
        SaveManager.playerData.energy = 100;
        Run("tap LevelSelectSceneController/scenesTG/scenesContainer/scene_1", "wait 1",
            "call \"Overlay Canvas/WLevelInfo\" OnButtonClick play", "wait 3");
        var level = UnityEngine.Object.FindObjectOfType<HiddenObjectSceneController>();
        // ToList copies the wanted items before tapping each one, so the loop does not read the
        // customer's list while the taps act on it.
        HOCustomer customer = level.customers.First(c => c.active);
        foreach (string item in customer.itemsWanted.ToList())
            Run($"tap \"HiddenObjectSceneController/timerManager/hoSystem/{item}\"");
        Run("wait 4");
        // The coin total is read after the 4-second wait and before the customer's coin is tapped.
        // The tap must add customer.money plus the booster's 3.
        double coins = level.coinsManager.totalValue;
        Run($"tap \"HiddenObjectSceneController/customersContainer/{customer.name}/coin\"");
        Assert.Equal(coins + customer.money + 3, level.coinsManager.totalValue);
    }
}
