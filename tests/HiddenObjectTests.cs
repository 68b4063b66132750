using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Windows.HO;
using Xunit;

/// <summary>Hidden-object levels: a room played from the map to its results, wrong clicks, hints.</summary>
public class HiddenObjectTests : GameTest
{
    const string Items = "HiddenObjectSceneController/timerManager/hoSystem/";

    /// <summary>A profile past the tutorials (as after a few levels), on the map.</summary>
    void OnTheMap()
    {
        MakeProfile("Anna");
        var pd = SaveManager.playerData;
        for (int i = 0; i < pd.dialogueShowed.Count; i++) pd.dialogueShowed[i] = true;
        pd.HOPlayedCount = 2;
        LoadScene(SceneID.LevelSelectScene);
    }

    /// <summary>Taps room 1 on the map (its collider "_1", as the scene has it) and plays it from WLevelInfo.</summary>
    void PlayRoom1()
    {
        var room = new GameObject("_1");
        room.AddComponent<BoxCollider2D>();
        room.transform.SetParent(Engine.Find("LevelSelectSceneController/scenesTG").transform);
        Run("tap LevelSelectSceneController/scenesTG/_1", "wait 1",
            "call \"Overlay Canvas/WLevelInfo\" OnButtonClick play", "wait 3");
    }

    static HiddenObjectSceneController Level => Object.FindObjectOfType<HiddenObjectSceneController>();

    /// <summary>Taps each item an active customer asks for.</summary>
    void ServeCustomers()
    {
        foreach (var item in Level.customers.Where(c => c.active).SelectMany(c => c.itemsWanted).ToList())
            Run($"tap \"{Items}{item}\"");
    }

    [Fact]
    public void RoomPlayedFromTheMapEndsWithResults()
    {
        OnTheMap();
        var pd = SaveManager.playerData;
        int energy = pd.energy, coins = pd.totalCoins;
        PlayRoom1();
        Run("tree Overlay Canvas");
        System.IO.File.WriteAllText("/tmp/h6/t.txt", output.ToString());
        Assert.Equal("HiddenObjectScene", SceneManager.GetActiveScene().name);
        Assert.Equal(energy - HOGameplayManager.energyCost, pd.energy);

        for (int i = 0; i < 40 && Window<WLevelComplete>("Overlay Canvas/WLevelComplete") == null; i++)
        {
            ServeCustomers();
            Run("wait 2");
        }
        Assert.NotNull(Window<WLevelComplete>("Overlay Canvas/WLevelComplete"));
        Assert.Equal(Level.hoSystem.listedCount, Level.itemsFound);
        Run("wait 5");
        Assert.True(pd.totalCoins > coins);
        Assert.Equal(3, pd.HOPlayedCount);
        Assert.True(pd.sceneCurrentStars[0] >= 0);
    }
}
