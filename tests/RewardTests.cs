/*
 * Each test drives the game through scripted Run commands and then checks player data and
 * on-screen texts for one reward: the daily bonus, chests, the check-in calendar, the VIP reward,
 * the rate reward and the first-week bonus. Player brings a test to a ready scene: it lets boot
 * settle, waits for the time server, marks the tutorials as done and loads the scene. Tests that
 * need days to pass reboot with GameHost.Boot and a day offset on the same data folder. They must
 * then call Player again, because the reboot returns to the start.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TMPro;
using UnityEngine;
using Xunit;

public class RewardTests : GameTest
{
    /// <summary>
    /// Hierarchy paths of the reward windows, used as prefixes for child paths; command strings
    /// wrap them in escaped quotes because "Overlay Canvas" contains a space.
    /// </summary>
    const string Bonus = "Overlay Canvas/WDailyBonus";
    const string Chests = "Overlay Canvas/WTreasureChest";
    const string Week = "Overlay Canvas/WFirstWeekBonus";

    /// <summary>
    /// An expression-bodied property, so each use reads SaveManager.playerData afresh; after
    /// GameHost.Boot it returns the newly loaded data, not the object from before the reboot.
    /// </summary>
    static PlayerData pd => SaveManager.playerData;

    /// <summary>A named player past the tutorials (every dialogue seen), on SCENE, once the server time is fetched or refused.</summary>
    void Player(SceneID scene)
    {
        Run("wait 3");
        // The time server answers on other threads: give it real time, then a frame to apply it.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // Leaves the loop once the status is no longer Fetching or after 5 real seconds, whichever
        // comes first, so a server that never answers cannot hang the test.
        while (Core.Instance.timeManager.serverStatus == ServerTimeStatus.Fetching && clock.ElapsedMilliseconds < 5000) {
            // The sleep gives the other threads real time; the game wait that follows advances
            // frames so the answer can be taken up.
            System.Threading.Thread.Sleep(10);
            Run("wait 0.1");
        }
        Run("wait 1");
        PastEveryTutorial();
        LoadScene(scene);
    }

    /// <summary>
    /// Engine.Find returns null for a missing object, so a missing window here fails with an
    /// exception rather than an assertion; use it only where the object must exist.
    /// </summary>
    static string Text(string path) => Engine.Find(path).GetComponent<TMP_Text>().text;

    /// <summary>
    /// Table rows are zero-based and days one-based: day 1 reads Rows[0].
    /// </summary>
    static int DayReward(int day) => Google2u.DailyBonus.Instance.Rows[day - 1]._Amount;

    /// <summary>Coins, gems, experience and storage counts together: what a chest's rewards add to.</summary>
    static int Wealth() => pd.totalCoins + pd.totalGems + pd.experience + pd.storageItems.Sum(s => s.count);

    /// <summary>Claims today's daily bonus from the map (day 1 is a gem).</summary>
    void ClaimDailyBonus()
    {
        // Opens the window, claims, confirms the reward window and closes, with a one-second wait
        // after each step so each window is up or gone before the next command.
        Run("call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1",
            $"click \"{Bonus}/buttonLeft\"", "wait 1",
            "call \"Overlay Canvas/WDailyBonusReward\" OnButtonClick ok", "wait 1",
            $"call \"{Bonus}\" OnButtonClick close", "wait 1");
    }

    [Fact]
    public void DailyBonusIsClaimedOnceADay()
    {
        Player(SceneID.LevelSelectScene);
        // Checked first because without server time the bonus window does not open at all, as
        // DailyBonusNeedsTheTimeServer shows.
        Assert.True(Core.Instance.timeManager.isServerTimeAvailable);
        int gems = pd.totalGems;

        Run("call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1");
        Assert.Equal("claim_your_bonus", Text(Bonus + "/buttonLeft/Text"));
        Run($"click \"{Bonus}/buttonLeft\"", "wait 1",
            "call \"Overlay Canvas/WDailyBonusReward\" OnButtonClick ok", "wait 1");
        // The gems are counted only after the reward window's ok, and must rise by exactly day 1's
        // table amount.
        Assert.Equal(gems + DayReward(1), pd.totalGems);
        Assert.True(Core.Instance.cooldownManager.IsOnCooldown(CooldownID.DailyBonus));

        // Later the same day the button only closes the window.
        Run($"call \"{Bonus}\" OnButtonClick close", "wait 1",
            "call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1");
        Assert.Equal("bonus_claimed", Text(Bonus + "/buttonLeft/Text"));
        Run($"click \"{Bonus}/buttonLeft\"", "wait 1");
        // The second click closes the bonus window without opening a reward window, and the gem
        // total below stays unchanged.
        Assert.Null(Engine.Find(Bonus));
        Assert.Null(Engine.Find("Overlay Canvas/WDailyBonusReward"));
        Assert.Equal(gems + DayReward(1), pd.totalGems);
    }

    [Fact]
    public void SkippedDaysArePaidWithGems()
    {
        Player(SceneID.LevelSelectScene);
        ClaimDailyBonus();

        // Three days later: days 2 and 3 were skipped, a gem each.
        GameHost.Boot(dataDir, days: 3);
        Player(SceneID.LevelSelectScene);
        // After day 1 was claimed and three days passed, the counter stands at day 4 and the two
        // days in between are listed as skipped.
        Assert.Equal(4, pd.dailyBonusCurrentDay);
        Assert.Equal(new[] { 2, 3 }, pd.skippedDailyBonusDays);
        // One gem, one short of the two the label asks for to continue past the two skipped days.
        pd.totalGems = 1;
        Run("call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1");
        Assert.StartsWith("continue_with 2 ", Text(Bonus + "/buttonLeft/Text"));

        // With too few gems the click does nothing: no reward window opens and the single gem is
        // kept.
        Run($"click \"{Bonus}/buttonLeft\"", "wait 1");
        Assert.Null(Engine.Find("Overlay Canvas/WDailyBonusReward"));
        Assert.Equal(1, pd.totalGems);

        // Exactly enough gems, so the payment must leave the total at 0. That total is read before
        // the reward window's ok.
        pd.totalGems = 2;
        Run($"click \"{Bonus}/buttonLeft\"", "wait 1");
        Assert.Equal(0, pd.totalGems);
        Assert.NotNull(Engine.Find("Overlay Canvas/WDailyBonusReward"));
        Assert.True(Core.Instance.cooldownManager.IsOnCooldown(CooldownID.DailyBonus));
    }

    [Fact]
    public void StartOverGivesDayOneFree()
    {
        Player(SceneID.LevelSelectScene);
        ClaimDailyBonus();
        GameHost.Boot(dataDir, days: 3);
        Player(SceneID.LevelSelectScene);
        // Counted after the reboot, because starting over must cost nothing. The total then rises
        // by day 1's amount alone.
        int gems = pd.totalGems;

        Run("call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1",
            $"call \"{Bonus}\" OnButtonClick start_over", "wait 1");
        // Starting over resets the counter to day 1 and empties the skipped list, so the button
        // again offers a plain claim.
        Assert.Equal(1, pd.dailyBonusCurrentDay);
        Assert.Empty(pd.skippedDailyBonusDays);
        Assert.Equal("claim_your_bonus", Text(Bonus + "/buttonLeft/Text"));

        Run($"click \"{Bonus}/buttonLeft\"", "wait 1",
            "call \"Overlay Canvas/WDailyBonusReward\" OnButtonClick ok", "wait 1");
        Assert.Equal(gems + DayReward(1), pd.totalGems);
    }

    [Fact]
    public void DailyBonusNeedsTheTimeServer()
    {
        // A local port nobody listens on.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        // Binding to port 0 lets the operating system choose a free port. Stopping the listener
        // right away leaves that port closed, so connections to it are refused.
        listener.Start();
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Both the NTP port and the HTTP address point at the closed port, so every time source
        // fails and the server time stays unavailable.
        TimeManager.ntpServerPort = closedPort;
        TimeManager.timeServerUrl = "http://127.0.0.1:" + closedPort + "/";

        Player(SceneID.LevelSelectScene);
        Assert.False(Core.Instance.timeManager.isServerTimeAvailable);
        Run("call LevelSelectSceneController OnButtonClick daily_bonus", "wait 1");
        // Instead of the bonus window, the info window shows the connection message.
        Assert.Null(Engine.Find(Bonus));
        Assert.Equal("internet_connection_needed", Text("Overlay Canvas/WInfo/txtMessage"));
    }

    [Fact]
    public void ChestIsUnlockedByTimeAndClaimed()
    {
        Player(SceneID.LevelSelectScene);
        // A wood chest as a level drops it.
        Utilities.AddRegular(Utilities.ParseRegular("1 wood chest", ParseRegularFormat.NormalWithAmount));
        Assert.Single(pd.currentChests);
        // The level is set so the open time and price are those of a level-1 chest.
        pd.currentChests[0].level = 1;

        Run("call LevelSelectSceneController OnButtonClick chest", "wait 1",
            $"call \"{Chests}\" OnButtonClick current_0", "wait 1");
        // Choosing the chest moves it out of the current list into working slot 0, whose button
        // then offers to start the unlock.
        Assert.Empty(pd.currentChests);
        Assert.Equal("start_unlock", Text(Chests + "/workingButtonTexts/workingButtonTexts 0"));

        // Starting the unlock starts the Chest1 cooldown, and the button switches to opening now
        // for gems.
        Run($"call \"{Chests}\" OnButtonClick working_0", "wait 1");
        Assert.True(Core.Instance.cooldownManager.IsOnCooldown(CooldownID.Chest1));
        Assert.StartsWith("open_now", Text(Chests + "/workingButtonTexts/workingButtonTexts 0"));

        // The wait multiplies the open duration by 60, taking it as minutes, and adds two seconds
        // of margin: a 30 would wait 1802 seconds.
        Run("wait " + (ChestManager.GetOpenDuration(pd.workingChests[0].chest) * 60 + 2));
        Assert.False(Core.Instance.cooldownManager.IsOnCooldown(CooldownID.Chest1));
        Assert.Equal("claim_reward", Text(Chests + "/workingButtonTexts/workingButtonTexts 0"));

        int wealth = Wealth();
        // The longer wait gives the reward window time to appear.
        Run($"call \"{Chests}\" OnButtonClick working_0", "wait 5");
        // The claimed slot is set to null rather than removed, so index 0 still exists.
        Assert.Null(pd.workingChests[0]);
        Assert.StartsWith("x", Text("Overlay Canvas/WChestRewardInfo/firstItem/Count"));
        Run("call \"Overlay Canvas/WChestRewardInfo\" OnButtonClick ok", "wait 1");
        // Rewards can be of any kind, so only the sum of coins, gems, experience and storage
        // counts is compared.
        Assert.True(Wealth() > wealth);
    }

    [Fact]
    public void ChestIsOpenedNowWithGems()
    {
        Player(SceneID.LevelSelectScene);
        Core.Instance.chestManager.Add(new ChestData { id = ChestID.Silver, level = 1 });
        Run("call LevelSelectSceneController OnButtonClick chest", "wait 1",
            $"call \"{Chests}\" OnButtonClick current_0", "wait 1",
            $"call \"{Chests}\" OnButtonClick working_0", "wait 1");
        // The price is read while the unlock is running, after the chest has moved into working
        // slot 0.
        int price = Core.Instance.chestManager.GemsNeededForOpenChest(0);
        Assert.True(price > 0);
        // Exactly the price, so paying must leave 0 gems. The cooldown ends at once and the reward
        // can be claimed.
        pd.totalGems = price;

        Run($"call \"{Chests}\" OnButtonClick working_0", "wait 1");
        Assert.Equal(0, pd.totalGems);
        Assert.False(Core.Instance.cooldownManager.IsOnCooldown(CooldownID.Chest1));
        Assert.Equal("claim_reward", Text(Chests + "/workingButtonTexts/workingButtonTexts 0"));
    }

    [Fact]
    public void CheckInRewardsAreClaimed()
    {
        Player(SceneID.LevelSelectScene);
        int gems = pd.totalGems;
        // The story's "seven days of free gems" gift opens the calendar.
        Core.Instance.dialogueManager.DialogueActionEvent.Invoke("give_7_days_gem");
        Run("wait 1");
        Assert.Single(pd.checkInRewards);
        Assert.Equal("claim", Text("Overlay Canvas/WCheckInReward/claimButtonText"));

        Run("call \"Overlay Canvas/WCheckInReward\" OnButtonClick claim", "wait 1");
        // Day one of the calendar pays 10 gems.
        Assert.Equal(gems + 10, pd.totalGems);
        Assert.Equal(1, pd.checkInRewards[0].totalDaysClaimed);
        Assert.Equal("claimed_reward", Text("Overlay Canvas/WCheckInReward/claimButtonText"));

        // From the settings window the same day: nothing more to claim.
        Run("call \"Overlay Canvas/WCheckInReward\" OnButtonClick close", "wait 1",
            "call LevelSelectSceneController OnButtonClick settings", "wait 1",
            "call \"Overlay Canvas/WSettings\" OnButtonClick dailycheckin", "wait 1",
            "call \"Overlay Canvas/WCheckInReward\" OnButtonClick claim", "wait 1");
        // The second claim on the same day leaves the gems unchanged.
        Assert.Equal(gems + 10, pd.totalGems);
    }

    [Fact]
    public void VipRewardIsClaimedOnce()
    {
        Player(SceneID.HomeScene);
        var vip = Core.Instance.vipRewardManager;
        // Adding exactly the spending needed for the next level makes the VIP reward claimable.
        vip.AddTotalSpending(vip.GetSpendingNeeded());
        Assert.True(vip.IsVIPClaimable());
        int wealth = Wealth();

        Run("call HomeSceneController OnButtonClick vip", "wait 1",
            "call \"Overlay Canvas/WVipReward\" OnButtonClick claim", "wait 1");
        Assert.Equal(1, pd.vipLevel);
        Assert.True(Wealth() > wealth);

        // Back on the claimed level's page the claim does nothing.
        wealth = Wealth();
        // Moving one page left returns to the level just claimed, whose button now reads claimed.
        Run("call \"Overlay Canvas/WVipReward\" OnButtonClick left", "wait 1");
        Assert.Equal("claimed", Text("Overlay Canvas/WVipReward/claimButtonText"));
        Run("call \"Overlay Canvas/WVipReward\" OnButtonClick claim", "wait 1");
        Assert.Equal(1, pd.vipLevel);
        Assert.Equal(wealth, Wealth());
    }

    [Fact]
    public void RateRewardIsPaidOnce()
    {
        Player(SceneID.LevelSelectScene);
        int coins = pd.totalCoins;

        // A new mastery star opens the rate window on the map.
        HOUtilities.justAddedMasteryStar = true;
        LoadScene(SceneID.LevelSelectScene);
        Run("call \"Overlay Canvas/WRateReward\" OnButtonClicked rate", "wait 1");
        // Rating pays 1000 coins and records that the reward was received.
        Assert.Equal(coins + 1000, pd.totalCoins);
        Assert.True(pd.rateRewardReceived);

        HOUtilities.justAddedMasteryStar = true;
        LoadScene(SceneID.LevelSelectScene);
        // Once the reward has been received, the same trigger no longer opens the window.
        Assert.Null(Engine.Find("Overlay Canvas/WRateReward"));
    }

    /// <summary>Closes with the back key the home's pop-ups shown before the first-week bonus (an event's announcement).</summary>
    void PastThePopUpsBeforeTheBonus()
    {
        // Stops once the bonus window shows or no window is active, and presses Escape at most
        // three times.
        for (int i = 0; i < 3 && Engine.Find(Week) == null && Core.Instance.windowManager.currentActiveWindow != null; i++)
            Run("key Escape", "wait 1");
    }

    [Fact]
    public void FirstWeekBonusGivesADayADay()
    {
        Player(SceneID.HomeScene);
        PastThePopUpsBeforeTheBonus();
        var storage = Core.Instance.storageManager;
        int magnifiers = storage.GetItemCount(AmuletID.Magnifier);
        Run($"call \"{Week}\" OnButtonClicked claim", "wait 2");
        // Day 1 of the first-week bonus gives six magnifiers.
        Assert.Equal(magnifiers + 6, storage.GetItemCount(AmuletID.Magnifier));
        Assert.Null(Engine.Find(Week));

        // The same day the home does not offer it again.
        LoadScene(SceneID.HomeScene);
        PastThePopUpsBeforeTheBonus();
        Assert.Null(Engine.Find(Week));

        // A day later (and a quarter hour, as the game's clock ran ahead of the real one here): day 2's three thermometers.
        GameHost.Boot(dataDir, days: 1.01);
        Player(SceneID.HomeScene);
        PastThePopUpsBeforeTheBonus();
        // Read again from Core.Instance after the reboot instead of reusing the earlier reference.
        storage = Core.Instance.storageManager;
        int thermometers = storage.GetItemCount(AmuletID.Thermometer);
        Run($"call \"{Week}\" OnButtonClicked claim", "wait 2");
        Assert.Equal(thermometers + 3, storage.GetItemCount(AmuletID.Thermometer));
        // After two claims on two days, the last claimed day is 2.
        Assert.Equal(2, pd.firstWeekBonusClaimedDay);
    }
}
