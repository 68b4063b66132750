/*
 * Tests of main quests, daily quests, achievements, seasonal tasks, the pet story, and a reward
 * string. PlayLevel records a won level by raising the played count, handing a play result to
 * hoGameplayManager, and running one frame. RestartWithQuestsClaimed writes a profile with a given
 * claimed list and empty quest progress, then reboots so the quest managers rebuild from it. The
 * tests then open windows with Run or call their handlers directly, and check rewards as
 * differences from values read just before.
 */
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
        // One frame is run so the play result is processed before PlayLevel returns and the caller
        // checks quest state.
        Engine.RunFrame();
    }

    /// <summary>A profile with the main quests CLAIMED claimed, as a player further on has it, started again.</summary>
    void RestartWithQuestsClaimed(params int[] claimed)
    {
        MakeProfile("Anna");
        SaveManager.playerData.claimedQuest = claimed.ToList();
        // quests is set to an empty JSON array, so saved quest progress is cleared and only
        // claimedQuest carries over.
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
        int coins = SaveManager.playerData.totalCoins;
        Run("call LevelSelectSceneController OnButtonClick main_quest", "wait 1");
        // The list row's Button is invoked directly to open WQuestView for quest 1.
        Object.FindObjectOfType<QuestListItemController>().GetComponent<Button>().onClick.Invoke();
        Run("wait 1");
        WQuestView view = Window<WQuestView>("Overlay Canvas/WQuestView");
        Assert.True(view.buttonClaim.activeSelf);
        Run("call \"Overlay Canvas/WQuestView\" Claim", "wait 1");

        // Claiming pays 100 coins and records 1 as claimed. Quest 4 is still LOCKED until one more
        // level is played.
        Assert.Equal(coins + 100, SaveManager.playerData.totalCoins);
        Assert.Contains(1, SaveManager.playerData.claimedQuest);
        Assert.Equal(Quest.QuestState.LOCKED, qm.GetQuestState(4));

        // The next quest opens after the second level played, and the claim is kept across a restart.
        PlayLevel();
        Assert.True(qm.IsActive(4));
        Run("wait 1");
        // The reboot reloads from disk, so the IsClaimed(1) and IsActive(4) checks show that both
        // states were saved.
        GameHost.Boot(dataDir);
        Run("wait 3");
        Assert.True(Core.Instance.questManager.IsClaimed(1));
        Assert.True(Core.Instance.questManager.IsActive(4));
    }

    [Fact]
    public void QuestSkippedForGemsRefusedWithTooFew()
    {
        MakeProfile("Anna");
        LoadScene(SceneID.LevelSelectScene);
        Run("call LevelSelectSceneController OnButtonClick main_quest", "wait 1");
        Object.FindObjectOfType<QuestListItemController>().GetComponent<Button>().onClick.Invoke();
        Run("wait 1");

        // Quest 1 costs 5 gems to skip: with 3 the quest stays and a window says why.
        SaveManager.playerData.totalGems = 3;
        Run("call \"Overlay Canvas/WQuestView\" Skip", "wait 1");
        Assert.True(Core.Instance.questManager.IsActive(1));
        Assert.Equal(3, SaveManager.playerData.totalGems);
        Assert.NotNull(Engine.Find("Overlay Canvas/WInfo"));

        Run("call \"Overlay Canvas/WInfo\" OnButtonClick ok", "wait 1");
        SaveManager.playerData.totalGems = 20;
        // With 20 gems the same Skip completes the quest and leaves 20 - 5 = 15, and the claim
        // button now shows.
        Run("call \"Overlay Canvas/WQuestView\" Skip", "wait 1");
        Assert.True(Core.Instance.questManager.IsComplete(1));
        Assert.Equal(15, SaveManager.playerData.totalGems);
        Assert.True(Window<WQuestView>("Overlay Canvas/WQuestView").buttonClaim.activeSelf);
    }

    [Fact]
    public void DailyQuestClaimed()
    {
        // Daily quests open with main quest 12.
        RestartWithQuestsClaimed(1, 4, 7, 10);
        // With main quests 1, 4, 7 and 10 claimed, the DailyQuest feature is already unlocked and
        // daily quest 1 is active.
        Assert.True(Core.Instance.featuresManager.IsUnlocked(FeaturesID.DailyQuest));
        DailyQuestManager dq = Core.Instance.dailyQuestManager;
        Assert.True(dq.IsActive(1));

        PlayLevel();
        Assert.True(dq.IsComplete(1));
        LoadScene(SceneID.LevelSelectScene);
        int coins = SaveManager.playerData.totalCoins;
        Run("call LevelSelectSceneController OnButtonClick daily_quest", "wait 1");
        // The claim pays 50 coins, records 1 in claimedDailyQuest, and removes the claim button
        // from the goQuest1 row.
        Run("click \"Overlay Canvas/WDailyQuestView/goQuest1/btnClaim\"", "wait 1");

        Assert.Equal(coins + 50, SaveManager.playerData.totalCoins);
        Assert.True(dq.IsClaimed(1));
        Assert.Contains(1, SaveManager.playerData.claimedDailyQuest);
        Assert.Null(Engine.Find("Overlay Canvas/WDailyQuestView/goQuest1/btnClaim"));

        // The next day (the list was made yesterday) brings a fresh set.
        SaveManager.playerData.currentDailyQuestTime = System.DateTime.Now.Date.AddDays(-1);
        // Moving currentDailyQuestTime to yesterday makes NextDay replace the set: quest 1 is
        // active again and claimedDailyQuest is empty.
        Core.Instance.timeManager.NextDay();
        Run("wait 1");
        Assert.True(dq.IsActive(1));
        Assert.Empty(SaveManager.playerData.claimedDailyQuest);
    }

    [Fact]
    public void AchievementStarClaimedOnce()
    {
        MakeProfile("Anna");
        LoadScene(SceneID.HomeScene);
        // One decor short of the first star of "mansion decorator"; buying a decor counts it.
        int idx = (int)AchievementID.MansionDecorator;
        // A counter of 6 plus one IncreaseCounter is enough to complete the first star.
        SaveManager.playerData.achievementCounter[idx] = 6;
        Core.Instance.achievementsManager.IncreaseCounter(AchievementID.MansionDecorator);
        Assert.True(Core.Instance.achievementsManager.IsAchievementCompleted(idx));

        int exp = SaveManager.playerData.experience;
        Run("call HomeSceneController OnButtonClick achievements", "wait 1");
        // The row's claim opens WAchievementView, and its middle button then sets achievementState
        // to 1 and adds experience.
        Window<WAchievements>("Overlay Canvas/WAchievements").controllers[idx].OnButtonClick("claim");
        Run("wait 1");
        WAchievementView view = Window<WAchievementView>("Overlay Canvas/WAchievementView");
        view.midBtn.onClick.Invoke();
        Run("wait 1");
        Assert.Equal(1, SaveManager.playerData.achievementState[idx]);
        int gained = SaveManager.playerData.experience - exp;
        Assert.True(gained > 0);

        // The button now only closes the window: a second press gives nothing.
        view.midBtn.onClick.Invoke();
        Run("wait 1");
        Assert.Equal(1, SaveManager.playerData.achievementState[idx]);
        Assert.Equal(exp + gained, SaveManager.playerData.experience);
    }

    [Fact]
    public void SeasonalTaskClaimedAndItemRedeemed()
    {
        RestartWithQuestsClaimed();
        SeasonalDailyTaskManager tasks = Core.Instance.seasonalDailyTaskManager;
        // Even the profile with no quests claimed has an event running, the task manager active,
        // and the announcement window at home.
        Assert.True(SeasonalManager.HasEvent);
        Assert.True(tasks.isActive);
        LoadScene(SceneID.HomeScene);
        Assert.NotNull(Engine.Find("Overlay Canvas/WEventAnnouncement"));

        // A won level counts for the first task and drops event items.
        PlayLevel();
        // Six seasonal items are added by parsing the reward text. The redeem below spends 5 of
        // them, leaving 1.
        Utilities.AddRegular(Utilities.ParseRegular("6 seasonal item", ParseRegularFormat.NormalWithAmount));
        Assert.Equal(SeasonalDailyTaskManager.TaskState.COMPLETE, tasks.GetState(1));
        LoadScene(SceneID.LevelSelectScene);
        int coins = SaveManager.playerData.totalCoins;
        Run("call LevelSelectSceneController OnButtonClick seasonal_daily_task", "wait 1");
        // The row bound to tasks.tasks[1] is picked from all task rows. Claiming it pays 50 coins,
        // sets CLAIMED, and hides btnClaim.
        SeasonalDailyTaskItemController row = Object.FindObjectsOfType<SeasonalDailyTaskItemController>().First(r => r.task == tasks.tasks[1]);
        row.ClaimRewards();
        Run("wait 1");
        Assert.Equal(coins + 50, SaveManager.playerData.totalCoins);
        Assert.Equal(SeasonalDailyTaskManager.TaskState.CLAIMED, tasks.GetState(1));
        Assert.False(row.btnClaim.gameObject.activeSelf);

        // The event items buy the redeemable reward (5 for 5 gems) through a row as the window's prefab holds it.
        int gems = SaveManager.playerData.totalGems;
        SeasonalRedeemItemController redeem = Object.Instantiate(Resources.Load<GameObject>("Seasonal/SeasonalDailyTask/SeasonalRedeemItem")).GetComponent<SeasonalRedeemItemController>();
        // Init binds the instantiated row to entry 0 of redeemItemsNode before the redeem click.
        redeem.Init(tasks.redeemItemsNode.AsArray[0], 0);
        redeem.OnButtonClick("redeem");
        Run("wait 1");
        Assert.Equal(gems + 5, SaveManager.playerData.totalGems);
        Assert.Equal(1, SaveManager.playerData.seasonalItemCount);

        // Too few left: refused with a message.
        redeem.OnButtonClick("redeem");
        // With one item left, the second redeem adds no gems and opens WInfo.
        Run("wait 1");
        Assert.Equal(gems + 5, SaveManager.playerData.totalGems);
        Assert.NotNull(Engine.Find("Overlay Canvas/WInfo"));
    }

    [Fact]
    public void ThePetIsAdoptedThroughItsStoryAndNamedForFree()
    {
        // Quest 24 asks for two levels; once it is done, the pet's story plays at home and ends in the naming window.
        RestartWithQuestsClaimed(1, 4, 7, 10, 12, 14, 15, 16, 20, 21);
        // On the profile that PastEveryTutorial returns, only PetEvent_1 is set back to false, so
        // that dialogue can still play at home.
        PastEveryTutorial().dialogueShowed[(int)DialogueID.PetEvent_1] = false;
        PlayLevel();
        PlayLevel();
        Assert.True(Core.Instance.questManager.IsComplete(24));
        int gems = SaveManager.playerData.totalGems;

        LoadScene(SceneID.HomeScene);
        Assert.True(Core.Instance.dialogueManager.IsDialogueShowing(DialogueID.PetEvent_1));
        // Twelve presses of button1 step through the story. After it, catOwned is set and a cat
        // controller exists in the scene.
        for (int i = 0; i < 12; i++) Run("call \"Overlay Canvas/DialogueManager\" OnButtonClick button1");
        Run("wait 2");
        Assert.True(SaveManager.playerData.catOwned);
        Assert.NotNull(Object.FindObjectOfType<CatCharacterController>());

        // An empty name is refused; a name is taken without gems.
        Run("call \"Overlay Canvas/WChangePetName\" OnButtonClick ok", "wait 1");
        // After ok with an empty input, petName stays null. After typing Pip it is Pip, the gems
        // are unchanged, and the window is closed.
        Assert.Null(SaveManager.playerData.petName);
        Run("type \"Overlay Canvas/WChangePetName/nameInput\" Pip", "call \"Overlay Canvas/WChangePetName\" OnButtonClick ok", "wait 1");
        Assert.Equal("Pip", SaveManager.playerData.petName);
        Assert.Equal(gems, SaveManager.playerData.totalGems);
        Assert.Null(Engine.Find("Overlay Canvas/WChangePetName"));
    }

    [Fact]
    public void RewardTextGivesCoins()
    {
        Run("wait 3");
        int coins = SaveManager.playerData.totalCoins;
        // The reward text "5 money" is parsed into a reward that adds 5 coins when claimed. The
        // wait before it lets the game finish starting.
        new RegularDataQuestReward("5 money").ClaimReward();
        Assert.Equal(coins + 5, SaveManager.playerData.totalCoins);
    }
}
