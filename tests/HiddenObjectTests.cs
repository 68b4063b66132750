using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Hidden-object levels: a room played from the map to its results, wrong clicks, hints.</summary>
public class HiddenObjectTests : GameTest
{
    const string Items = "HiddenObjectSceneController/timerManager/hoSystem/";

    static HiddenObjectSceneController Level => Object.FindObjectOfType<HiddenObjectSceneController>();

    /// <summary>A profile past the tutorials, as after two levels, with energy to play and room 1's first four modes played.</summary>
    void PastTheTutorials()
    {
        Run("wait 3");
        var pd = PastEveryTutorial();
        pd.HOPlayedCount = 2;
        pd.energy = 100;
        pd.sceneLastPlayedMode[0] = 4;
    }

    /// <summary>Room 1 loaded as the map's "play" loads it.</summary>
    void InRoom1()
    {
        PastTheTutorials();
        HOGameplayManager.storyMode = true;
        HOGameplayManager.HOSceneIdx = 0;
        HOGameplayManager.HOGameMode = HOGameMode.Classic;
        HOGameplayManager.HOSearchMode = HOSearchMode.Picture;
        LoadScene(SceneID.HiddenObjectScene);
    }

    /// <summary>Taps each item an active customer asks for, and each coin a served customer left.</summary>
    void ServeCustomers()
    {
        foreach (var item in Level.customers.Where(c => c.active).SelectMany(c => c.itemsWanted).ToList())
            Run($"tap \"{Items}{item}\"");
        foreach (var c in Level.customers.Where(c => c.coin.activeSelf).ToList())
            Run($"tap \"HiddenObjectSceneController/customersContainer/{c.name}/coin\"");
    }

    [Fact]
    public void RoomPlayedFromTheMapEndsWithResults()
    {
        PastTheTutorials();
        LoadScene(SceneID.LevelSelectScene);
        var pd = SaveManager.playerData;
        int energy = pd.energy, coins = pd.totalCoins, exp = pd.experience;

        Run("tap LevelSelectSceneController/scenesTG/scenesContainer/scene_1", "wait 1",
            "call \"Overlay Canvas/WLevelInfo\" OnButtonClick play", "wait 3");
        Assert.Equal("HiddenObjectScene", SceneManager.GetActiveScene().name);
        Assert.Equal(energy - HOGameplayManager.energyCost, pd.energy);

        // The fifth play of a room is its bonus mode, here Difference: its info first.
        Assert.Equal(HOGameMode.Difference, HOGameplayManager.HOGameMode);
        Run("call \"Overlay Canvas/WGameModeInfo\" OnButtonClick ok", "wait 2");

        for (int i = 0; i < 20 && Window<Windows.HO.WLevelComplete>("Overlay Canvas/WLevelComplete") == null; i++)
        {
            ServeCustomers();
            Run("wait 2");
        }
        Assert.NotNull(Window<Windows.HO.WLevelComplete>("Overlay Canvas/WLevelComplete"));
        Assert.Equal(Level.hoSystem.listedCount, Level.itemsFound);
        Run("wait 5");
        Assert.True(pd.totalCoins > coins);
        Assert.Equal(3, pd.HOPlayedCount);
        Assert.Equal(1, pd.sceneCurrentStars[0]);

        // Back on the map the drops (the experience among them) are added.
        Run("call \"Overlay Canvas/WLevelComplete\" OnButtonClick map", "wait 3");
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
        Assert.True(pd.experience > exp);
    }

    [Fact]
    public void TenWrongClicksShowThePenalty()
    {
        InRoom1();
        // A tap on an item no customer asks for, then nine on the room's background.
        string unlisted = Level.hoSystem.unlistedItems.First(n => Engine.Find(Items + n) != null);
        Run($"tap \"{Items}{unlisted}\"");
        for (int i = 0; i < 9; i++) Run($"tap \"{Items}HO Items Container\"");
        Assert.Equal(0, Level.itemsFound);
        Assert.Equal(10, Level.missClicks);
        Assert.True(Level.hoSystem.penaltyText.activeSelf);
        Run("wait 4");
        Assert.False(Level.hoSystem.penaltyText.activeSelf);
    }

    [Fact]
    public void HintUsesAnAmuletOrOffersToBuyOne()
    {
        InRoom1();
        Core.Instance.storageManager.AddItem(AmuletID.Magnifier, 2);
        Run("call HiddenObjectSceneController OnButtonClick hint1", "wait 1");
        Assert.Equal(1, Core.Instance.storageManager.GetItemCount(AmuletID.Magnifier));
        Assert.Equal(1, Level.hoSystem.totalHintShowing);
        Assert.Contains("magnifier", Level.hoSystem.usedHint);

        // No compass owned: the buy window instead, and nothing used.
        Run("call HiddenObjectSceneController OnButtonClick hint3", "wait 1");
        Assert.NotNull(Window<WBuyAmulet>("Overlay Canvas/WBuyAmulet"));
        Assert.DoesNotContain("compass", Level.hoSystem.usedHint);
    }

    [Fact]
    public void PauseStopsTheClockUntilResumedAndLeavesForTheMap()
    {
        InRoom1();
        Run("wait 3");
        var timer = Level.timerManager;
        float left = timer.timeLeft;
        Assert.True(left < timer.totalTime);

        Run("call HiddenObjectSceneController OnButtonClick pause", "wait 1");
        left = timer.timeLeft;
        Run("wait 5");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(left, timer.timeLeft);

        Run("call \"Overlay Canvas/WPauseGame\" OnButtonClick resume", "wait 2");
        Assert.Null(Engine.Find("Overlay Canvas/WPauseGame"));
        Assert.True(timer.timeLeft < left);

        // "map" asks first; "yes" goes back to the map.
        Run("call HiddenObjectSceneController OnButtonClick pause", "wait 1",
            "call \"Overlay Canvas/WPauseGame\" OnButtonClick map", "wait 1");
        Assert.Equal("HiddenObjectScene", SceneManager.GetActiveScene().name);
        Run("call \"Overlay Canvas/WConfirmation\" OnButtonClick yes", "wait 3");
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
    }
}
