/*
 * Drives the home scene and the opening through host commands, then checks the results in
 * SaveManager.playerData and in the managers on Core.Instance. The tests cover buying a sofa
 * option with and without enough coins, building a blueprint once the missing materials are
 * bought, saving a screenshot into the test's data folder, making and then upgrading a pet outfit,
 * and playing the opening once. Each test writes the save fields it needs before a scene loads,
 * then reads coins, ownership bits and levels back from that same object. The last test boots the
 * host again on the same folder, so the second start reads what the first one saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The home (decorate, screenshot, dress-up, the pet) and the story dialogues with the opening.</summary>
public class HomeStoryTests : GameTest
{
    const string Shop = "HomeSceneController/decorShopManager";

    /// <summary>
    /// The coins are written before the scene loads, so the home scene starts with exactly this
    /// balance and every price check below can be counted from it.
    /// </summary>
    void GoHome(int coins)
    {
        SaveManager.playerData.totalCoins = coins;
        LoadScene(SceneID.HomeScene);
    }

    // The sofa category, then its option OPTION (1-based, as the buttons are named).
    void OpenSofaOption(int option)
    {
        // Category button 2 is index 1 in the save arrays and options are 1-based, so option 2 is
        // stored as option index 1 of category 1.
        Run("call HomeSceneController OnButtonClick decorate", "wait 1",
            $"click \"{Shop}/Decor Category Button 2\"", "wait 1",
            $"click \"{Shop}/Options Button {option}\"");
    }

    [Fact]
    public void AnOptionIsBoughtAndPlaced()
    {
        GoHome(1000);
        OpenSofaOption(2);
        // Here info_panel is the buy press. The 1000 to 800 drop below shows that option 2 costs
        // 200.
        Run($"call {Shop} OnButtonClick info_panel", "wait 3");

        Assert.Equal(800, SaveManager.playerData.totalCoins);
        Assert.True(Core.Instance.decorManager.IsOwned(1, 1));
        Assert.Equal(1, SaveManager.playerData.decorItemLevel[1]);
        Assert.Equal("classic sofa", Engine.Find("Overlay Canvas/WCongratulatory/itemDescText").GetComponent<TMPro.TMP_Text>().text);
        GameObject sofa = Object.FindObjectOfType<HomeSceneController>().decorItemsController.decorItemContainers[1];
        Assert.True(sofa.activeSelf);
        // The placed sofa's sprite name must end in _1, which matches option index 1 bought above.
        Assert.EndsWith("_1", sofa.GetComponentInChildren<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TooFewCoinsBuyNothing()
    {
        GoHome(100);
        OpenSofaOption(2);
        Run($"call {Shop} OnButtonClick info_panel", "wait 3");

        // With only 100 coins against the 200 price, the balance, ownership bit and level must all
        // stay as they were.
        Assert.Equal(100, SaveManager.playerData.totalCoins);
        Assert.False(Core.Instance.decorManager.IsOwned(1, 1));
        Assert.Equal(0, SaveManager.playerData.decorItemLevel[1]);
    }

    [Fact]
    public void ABlueprintIsBuiltFromMaterials()
    {
        // Setting bit 1 marks option index 1 as already bought before the scene loads. Option 3
        // (index 2) then becomes a blueprint instead of an outright purchase.
        SaveManager.playerData.decorItemBought[1] = Utilities.SetBinaryIntValue(SaveManager.playerData.decorItemBought[1], 1);
        GoHome(1000);
        OpenSofaOption(3);
        Run($"call {Shop} OnButtonClick info_panel", "wait 1");
        Assert.True(Core.Instance.decorManager.HasPendingBlueprint(1, 2));
        // The blueprint costs 300 of the 1000 coins and is only pending, not yet owned.
        Assert.Equal(700, SaveManager.playerData.totalCoins);

        // Too few materials: build opens the shop for the missing ones, bought for coins, then build again.
        Run("call HomeSceneController OnBlueprintButtonClick 0", "wait 1",
            "call \"Overlay Canvas/WBuildDecor\" OnButtonClick build", "wait 1");
        Assert.False(Core.Instance.decorManager.IsOwned(1, 2));
        Run("call \"Overlay Canvas/WBuyMaterials\" OnButtonClick buy", "wait 1");
        // Buying the missing materials costs another 400, taking 700 to 300, and adds 2 lumber.
        // The second build below uses up both.
        Assert.Equal(300, SaveManager.playerData.totalCoins);
        Assert.Equal(2, Core.Instance.storageManager.GetItemCount(MaterialType.Lumber));

        Run("call \"Overlay Canvas/WBuildDecor\" OnButtonClick build", "wait 1");
        Assert.True(Core.Instance.decorManager.IsOwned(1, 2));
        Assert.Equal(2, SaveManager.playerData.decorItemLevel[1]);
        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(MaterialType.Lumber));
        Assert.Empty(Core.Instance.decorManager.GetPendingBlueprints());
    }

    [Fact]
    public void AScreenshotIsSaved()
    {
        GoHome(0);
        Run("call HomeSceneController OnButtonClick screenshot", "wait 2");

        Assert.NotNull(Engine.Find("Overlay Canvas/WScreenshotSaved"));
        string name = Core.Instance.screenshot.lastScreenshotFileName;
        // Exactly one file with the recorded name must exist anywhere under this test's data
        // folder. The folder is new for each test, so no earlier screenshot can match.
        Assert.Single(Directory.GetFiles(dataDir, name, SearchOption.AllDirectories));
    }

    [Fact]
    public void AnOutfitIsMadeAndWorn()
    {
        // The save marks a cat as owned before home loads, because the dress-up window is for the
        // pet.
        SaveManager.playerData.catOwned = true;
        GoHome(0);
        Core.Instance.storageManager.AddItem(StorageItemType.PetItem, "Hat 1", 5);
        Run("call HomeSceneController OnButtonClick costume", "wait 1",
            "call \"Overlay Canvas/WDressUp\" OnButtonClick main_button");
        Assert.True(Utilities.TestBinaryIntValue(SaveManager.playerData.catCostumeBought[0], 0));
        // The first main_button press makes costume 0, setting bit 0 of its bought mask, and uses
        // all 5 "Hat 1" items added just before.
        Assert.Equal(0, Core.Instance.storageManager.GetItemCount(StorageItemType.PetItem, "Hat 1"));

        Run("call \"Overlay Canvas/WDressUp\" OnButtonClick main_button");
        // A second press on an already made costume raises its level from 0 to 1 rather than
        // making it again.
        Assert.Equal(1, SaveManager.playerData.catCostumeLevel[0]);
    }

    [Fact]
    public void TheOpeningIsShownOnceAndEndsOnTheMap()
    {
        // The player already has a name and has seen the first tutorial dialogue, so the opening
        // runs without those earlier steps.
        SaveManager.playerData.playerName = "Anna";
        SaveManager.playerData.dialogueShowed[(int)DialogueID.HOG_Tutorial_1] = true;
        LoadScene(SceneID.OpeningScene);
        Assert.True(Core.Instance.dialogueManager.IsDialogueShowing(DialogueID.Game_Opening));

        const string next = "call \"Overlay Canvas/DialogueManager\" OnButtonClick button1";
        Run(next, next, "wait 2");                                                    // the mails come in
        GameObject instruction = Engine.Find("OpeningSceneController/instructionText");
        Run("drag \"Mail 1\" 2 1", "drag \"Mail 2\" -2 1", "drag \"Mail 3\" 2 -1", "wait 1");
        Assert.True(instruction.activeSelf);
        Run("drag \"Mail 4\" -2 -1", "wait 1");                                     // the fourth out of view hides the instruction
        Assert.False(instruction.activeSelf);
        Run(next, "drag OpeningSceneController/openMailController 0.5 0", "wait 4",  // the letter is opened
            next, next, "wait 2", next, "wait 2", next);                              // the photo slides in and out, the travel
        Assert.True(Engine.Find("OpeningSceneController/worldMapBG").activeSelf);
        // After the map background appears, 29 more presses step through the rest of the opening
        // dialogue. Then the scene moves on to the map.
        for (int i = 0; i < 29; i++) Run(next);
        Run("wait 3");

        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
        Assert.True(SaveManager.playerData.dialogueShowed[(int)DialogueID.Game_Opening]);

        // A new start remembers it: play goes on to the map, not to the opening again.
        GameHost.Boot(dataDir);
        Run("wait 3", "call TitleSceneController OnButtonClicked play", "wait 2");
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
    }
}
