using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
public class QuestScratchTests : GameTest
{
    [Fact]
    public void Announce()
    {
        MakeProfile("Anna");
        GameHost.Boot(dataDir);
        Run("wait 3");
        LoadScene(SceneID.HomeScene);
        Run("wait 3", "tree \"Overlay Canvas\"");
        System.IO.File.WriteAllText("/tmp/q11/ann.txt", output.ToString());
    }
    [Fact]
    public void GoAction()
    {
        MakeProfile("Anna");
        SaveManager.playerData.HOPlayedCount = 5;
        SaveManager.playerData.claimedQuest = new System.Collections.Generic.List<int> { 1 };
        SaveManager.playerData.quests = "[]";
        SaveManager.SaveGame(writeImmediately: true);
        GameHost.Boot(dataDir);
        Run("wait 3");
        Assert.True(Core.Instance.questManager.IsActive(4));
        LoadScene(SceneID.HomeScene);
        Core.Instance.windowManager.ShowWindow("AllScene/WQuestListView");
        Run("wait 1");
        Object.FindObjectOfType<QuestListItemController>().GetComponent<Button>().onClick.Invoke();
        Run("wait 1");
        Run("tree \"Overlay Canvas/WQuestView\"");
        var b = Object.FindObjectsOfType<Button>().First(x => x.name.StartsWith("ButtonForQuestTaskWithAction"));
        b.onClick.Invoke();
        Run("wait 3", "tree \"Overlay Canvas\"");
        Assert.Equal("x", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + output.ToString());
    }
}
