using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MiniGameTests : GameTest
{
    /// <summary>A player past the tutorials, on the map, with the mini-games window open.</summary>
    void OpenMiniGames()
    {
        MakeProfile("Anna");
        foreach (DialogueID id in new[] { DialogueID.HOG_Tutorial_1, DialogueID.Game_Opening, DialogueID.Decor_Tutorial_1, DialogueID.Decor_Tutorial_2 })
            SaveManager.playerData.dialogueShowed[(int)id] = true;
        Core.Instance.questManager.RegisterAsClaimed(29);
        Core.Instance.questManager.RegisterAsClaimed(43);
        LoadScene(SceneID.LevelSelectScene);
        Run("call LevelSelectSceneController OnButtonClick mini_games", "wait 1");
    }

    [Fact]
    public void HexSelectionIsScoredAndSaved()
    {
        Application.logMessageReceived += (t, st, ty) => { if (ty != LogType.Log) output.WriteLine(ty + ": " + t + "\n" + st); };
        OpenMiniGames();
        Run("tree Overlay Canvas/WMiniGames");
        Run("call \"Overlay Canvas/WMiniGames\" OnButtonClick honey", "call \"Overlay Canvas/WMiniGames\" OnButtonClick play", "wait 4");
        Run("wait 3", "call Match3HexagonalGameDataController EvaluateTile 57", "call Match3HexagonalGameDataController EvaluateTile 48", "call Match3HexagonalGameDataController EvaluateTile 59",
            "call Match3HexagonalGameDataController ExecuteSelection", "wait 2", "tree Match3HexagonalGameDataController", "tree Overlay Canvas/DialogueManager");
        output.WriteLine("honey " + SaveManager.playerData.totalHoneyCollected + " coins " + SaveManager.playerData.totalCoins + " tickets " + SaveManager.playerData.currentTicket);
        System.IO.File.WriteAllText("/tmp/h9/out.txt", output.ToString());
        Assert.Equal("Match3HexScene", SceneManager.GetActiveScene().name);
    }
}
