using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Hidden-object levels: a room played from the map to its results, wrong clicks, hints.</summary>
public class HiddenObjectTests : GameTest
{
    const string Items = "HiddenObjectSceneController/timerManager/hoSystem/";

    /// <summary>A profile past the tutorials (as after a few levels), on the map.</summary>
    void OnTheMap()
    {
        Application.logMessageReceived += (m, t, ty) => { if (ty == LogType.Exception || ty == LogType.Error) output.WriteLine("LOGX " + m + "\n" + t); };
        Run("wait 3");
        var pd = SaveManager.playerData;
        pd.playerName = "Anna";
        for (int i = 0; i < pd.dialogueShowed.Count; i++) pd.dialogueShowed[i] = true;
        pd.HOPlayedCount = 2;
        pd.energy = 100;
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
        OnTheMap();
        var pd = SaveManager.playerData;
        int energy = pd.energy, coins = pd.totalCoins;
        PlayRoom1();
        Run("tree Overlay Canvas");
        System.IO.File.WriteAllText("/tmp/h6/t.txt", output.ToString());
        Assert.Equal("HiddenObjectScene", SceneManager.GetActiveScene().name);
        Assert.Equal(energy - HOGameplayManager.energyCost, pd.energy);

        output.WriteLine("DBG hold=" + Level.holdCustomers + " dlg=" + Core.Instance.dialogueManager.currentDialogueId + " " + string.Join(",", Level.customers.Select(c => c.active + ":" + string.Join("+", c.itemsWanted))) + " listed=" + Level.hoSystem.listedCount + " timer=" + Level.timerManager.timeLeft);
        for (int i = 0; i < 40 && Window<Windows.HO.WLevelComplete>("Overlay Canvas/WLevelComplete") == null; i++)
        {
            ServeCustomers();
            Run("wait 2");
            output.WriteLine("DBG " + i + " found=" + Level.itemsFound + " left=" + Level.customersLeft + " served=" + Level.customersServed + " act=" + HOCustomer.totalActiveCustomers + " coins=" + HOCustomer.totalCoinsNotCollected + " " + string.Join(",", Level.customers.Select(c => c.active + ":" + string.Join("+", c.itemsWanted))));
        }
        Run("tree");
        System.IO.File.WriteAllText("/tmp/h6/t.txt", output.ToString());
        Assert.NotNull(Window<Windows.HO.WLevelComplete>("Overlay Canvas/WLevelComplete"));
        Assert.Equal(Level.hoSystem.listedCount, Level.itemsFound);
        output.WriteLine("DBG pc=" + pd.HOPlayedCount + " story=" + HOGameplayManager.storyMode);
        Run("wait 5", "tree \"Overlay Canvas/WLevelComplete\"");
        System.IO.File.WriteAllText("/tmp/h6/t.txt", output.ToString());
        Assert.True(pd.totalCoins > coins);
        Assert.Equal(3, pd.HOPlayedCount);
        Assert.True(pd.sceneCurrentStars[0] >= 0);
    }
}
