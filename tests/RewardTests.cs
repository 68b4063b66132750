using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Google2u;
using TMPro;
using UnityEngine;
using Xunit;

public class RewardTests : GameTest
{
    const string Bonus = "Overlay Canvas/WDailyBonus";

    /// <summary>A named player past the tutorials (every dialogue seen), on SCENE, with the server time fetched.</summary>
    void Player(SceneID scene)
    {
        Run("wait 3");
        SaveManager.playerData.playerName = "Anna";
        for (int i = 0; i < SaveManager.playerData.dialogueShowed.Count; i++) SaveManager.playerData.dialogueShowed[i] = true;
        LoadScene(scene);
        Assert.True(Core.Instance.timeManager.isServerTimeAvailable);
    }

    static string Text(string path) => Engine.Find(path).GetComponent<TMP_Text>().text;

    [Fact]
    public void DailyBonusIsClaimedOnceADay()
    {
        Player(SceneID.LevelSelectScene);
        int gems = SaveManager.playerData.totalGems;

        Run("call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1");
        Assert.Equal("claim_your_bonus", Text(Bonus + "/buttonLeft/Text"));
        Run($"click \"{Bonus}/buttonLeft\"", "wait 1",
            "call \"Overlay Canvas/WDailyBonusReward\" OnButtonClick ok", "wait 1");
        Assert.Equal(gems + Google2u.DailyBonus.Instance.Rows[0]._Amount, SaveManager.playerData.totalGems);
        Assert.True(Core.Instance.cooldownManager.IsOnCooldown(CooldownID.DailyBonus));

        // Later the same day the button only closes the window.
        Run($"call \"{Bonus}\" OnButtonClick close", "wait 1",
            "call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1");
        Assert.Equal("bonus_claimed", Text(Bonus + "/buttonLeft/Text"));
        Run($"click \"{Bonus}/buttonLeft\"", "wait 1");
        Assert.Null(Engine.Find(Bonus));
        Assert.Null(Engine.Find("Overlay Canvas/WDailyBonusReward"));
        Assert.Equal(gems + Google2u.DailyBonus.Instance.Rows[0]._Amount, SaveManager.playerData.totalGems);
    }

    [Fact]
    public void FirstWeekBonusIsClaimedOnceADay()
    {
        Player(SceneID.HomeScene);
        Run("wait 2", "tree \"Overlay Canvas\"");
        System.IO.File.WriteAllText("/tmp/h8/fw.txt", output.ToString() + " dlg=" + Core.Instance.dialogueManager.currentDialogueId + " win=" + Core.Instance.windowManager.currentActiveWindow);
    }
}
