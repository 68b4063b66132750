using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests : GameTest
{
    /// <summary>A hidden-object level ended and won, as HiddenObjectSceneController.LevelEnded counts it and WLevelComplete reports it.</summary>
    static void PlayLevel()
    {
        HOUtilities.IncreaseHOPlayedCount();
        Core.Instance.hoGameplayManager.AssignPlayResult(new HOGameplayData { sceneIdx = 0, gameMode = "Normal", customerServedCount = 5, itemDropped = new List<string>() });
        Engine.RunFrame();
    }

    /// <summary>Quests 1 to 10 claimed, as a player further on has them; the next boot reads them back.</summary>
    void ProfileWithQuestsClaimed(params int[] claimed)
    {
        MakeProfile("Anna");
        SaveManager.playerData.claimedQuest = claimed.ToList();
        SaveManager.playerData.quests = "[]";
        SaveManager.SaveGame(writeImmediately: true);
        GameHost.Boot(dataDir);
        Run("wait 3");
    }

    [Fact]
    public void MainQuestTaskDoneByPlayingThenClaimed()
    {
        MakeProfile("Anna");
        MainQuestManager qm = Core.Instance.questManager;
        Assert.True(qm.IsActive(1));

        PlayLevel();
        Assert.True(qm.IsComplete(1));

        LoadScene(SceneID.LevelSelectScene);
        double coins = SaveManager.playerData.totalCoins;
        Run("call LevelSelectSceneController OnButtonClick main_quest", "wait 1");
        Object.FindObjectOfType<QuestListItemController>().GetComponent<Button>().onClick.Invoke();
        Run("wait 1");
        WQuestView view = Window<WQuestView>("Overlay Canvas/WQuestView");
        Assert.True(view.buttonClaim.activeSelf);
        Run("call \"Overlay Canvas/WQuestView\" Claim", "wait 1");

        Assert.Equal(coins + 100, SaveManager.playerData.totalCoins);
        Assert.Contains(1, SaveManager.playerData.claimedQuest);
        Assert.Equal(Quest.QuestState.LOCKED, qm.GetQuestState(4));

        // The next quest opens after the second level played, and the claim is kept across a restart.
        PlayLevel();
        Assert.True(qm.IsActive(4));
        Run("wait 1");
        GameHost.Boot(dataDir);
        Run("wait 3");
        Assert.True(Core.Instance.questManager.IsClaimed(1));
        Assert.True(Core.Instance.questManager.IsActive(4));
    }
}
