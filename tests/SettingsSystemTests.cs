/*
 * The tests cover the settings window and the game's system side. They check that mute toggles
 * survive a reboot and that the redeem button refuses codes. They check that pausing schedules
 * local notifications at computed times, that the debug panel adds coins, and that a save in the
 * old format is read into the current player data. Starling builds the old compressed save text
 * that the import test writes to disk before rebooting.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Google2u;
using UnityEngine;
using UTNotifications;
using Xunit;

public class SettingsSystemTests : GameTest
{
    /// <summary>
    /// The quotes are already in place so these paths can go straight into command strings; the
    /// paths contain a space.
    /// </summary>
    const string Settings = "\"Overlay Canvas/WSettings\"";
    const string Code = "\"Overlay Canvas/WSettings/inputCode\"";

    void OpenSettings()
    {
        Run("wait 3", "call TitleSceneController OnButtonClicked settings", "wait 1");
    }

    [Fact]
    public void SettingsTogglesPersistAcrossARestart()
    {
        OpenSettings();
        // Each button flips its setting, so one click each turns both mutes on from a fresh
        // profile.
        Run($"call {Settings} OnButtonClick music", $"call {Settings} OnButtonClick sound");
        Assert.True(SaveManager.playerData.muteMusic);
        Assert.True(SaveManager.playerData.muteSound);
        Assert.True(SoundManager.IsMusicMuted());
        Assert.True(SoundManager.IsSFXMuted());

        GameHost.Boot(dataDir);
        Run("wait 3");
        Assert.True(SaveManager.playerData.muteMusic);
        Assert.True(SaveManager.playerData.muteSound);
        Assert.True(SoundManager.IsMusicMuted());
        Assert.True(SoundManager.IsSFXMuted());
    }

    [Fact]
    public void RedeemIsRefused()
    {
        OpenSettings();
        double coins = SaveManager.playerData.totalCoins;
        int gems = SaveManager.playerData.totalGems;

        // The publisher's service answers that the code is not valid: nothing is granted.
        Run($"type {Code} ABC123", $"call {Settings} OnButtonClick redeem", "wait 1");
        Assert.Equal(coins, SaveManager.playerData.totalCoins);
        Assert.Equal(gems, SaveManager.playerData.totalGems);
        // A refused code opens no info window.
        Assert.Null(Window<WInfo>("Overlay Canvas/WInfo"));

        // An empty code is refused before any call, with a message.
        Run($"type {Code}", $"call {Settings} OnButtonClick redeem", "wait 1");
        Assert.Equal("input_code_please_enter", Engine.Find("Overlay Canvas/WInfo/txtMessage").GetComponent<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void NotificationsAreScheduledOnPause()
    {
        Run("wait 3");
        // Spending energy and a ticket leaves both meters below full, so the notifications for
        // full meters are scheduled.
        Core.Instance.energyManager.Subtract(2);
        Core.Instance.ticketManager.Subtract(1);
        Run("wait 1", "pause on");

        // Taken after the pause, so each expected time carries a few seconds of delay, which the
        // 5-second tolerance allows for.
        DateTime now = DateTime.UtcNow;
        // Single throws unless exactly one scheduled notification has the id.
        double SecondsTo(LocalNotificationID id) => (Manager.Instance.Scheduled.Single(n => n.id == (int)id).triggerTime - now).TotalSeconds;
        Assert.Equal(TimeSpan.FromDays(1).TotalSeconds, SecondsTo(LocalNotificationID.Day1), tolerance: 5);
        Assert.Equal(TimeSpan.FromDays(29).TotalSeconds, SecondsTo(LocalNotificationID.Day29), tolerance: 5);
        double energySince = (now - Core.Instance.cooldownManager.GetStartTime(CooldownID.Energy)).TotalSeconds;
        // Missing units times the refill cooldown in minutes, times 60, less the seconds already
        // spent on the current refill. Two missing units with a 5-minute refill and 100 seconds
        // elapsed give 500 seconds.
        double energyFull = (Core.Instance.energyManager.GetMaxValue() - Core.Instance.energyManager.GetValue()) * Core.Instance.energyManager.GetRefillCooldown() * 60 - energySince;
        Assert.Equal(energyFull, SecondsTo(LocalNotificationID.EnergyFull), tolerance: 5);
        double ticketSince = (now - Core.Instance.cooldownManager.GetStartTime(CooldownID.Ticket)).TotalSeconds;
        // Tickets use a fixed 180 minutes per ticket in the same formula.
        double ticketFull = (Core.Instance.ticketManager.GetMaxValue() - Core.Instance.ticketManager.GetValue()) * 180 * 60 - ticketSince;
        Assert.Equal(ticketFull, SecondsTo(LocalNotificationID.TicketFull), tolerance: 5);

        // Back in the game, nothing stays scheduled.
        Run("pause off");
        Assert.Empty(Manager.Instance.Scheduled);
    }

    [Fact]
    public void DebugAddChangesCoins()
    {
        // Booting with debug shows the debug panel that the commands below fill in.
        GameHost.Boot(dataDir, debug: true);
        Run("wait 3");
        double coins = SaveManager.playerData.totalCoins;
        Run("type \"Top Layer Canvas/Debug Panel/addItemDropdown\" Money",
            "type \"Top Layer Canvas/Debug Panel/addItemInput\" 500",
            "call \"Top Layer Canvas/Debug Panel\" OnButtonClick add", "wait 1");
        Assert.Equal(coins + 500, SaveManager.playerData.totalCoins);
    }

    [Fact]
    public void OldSaveIsReadIntoPlayerData()
    {
        // Where SaveManager.Init looks first when the data folder is not an Android one: the file system root.
        string pd = "/pd.bin", sd = "/sd.bin";
        // The stars list gets one entry per row of the scene table.
        int scenes = SceneInfo.Instance.Rows.Count;
        // Each list is given as empty or with a fixed length instead of being left null.
        var old = new AS3PlayerData {
            playerName = "Old", totalCoins = 4321, totalGems = 12, totalLumber = 7, playerLevel = 3, lastSpecialDealID = -1,
            costumePiece = Enumerable.Repeat(0, 18).ToList(),
            costumePieceStatus = Enumerable.Range(0, 18).Select(i => new AS3CostumePieceStatus { status = new() }).ToList(),
            costumeItemLevel = new(), costumeItemBought = new(), questState = Enumerable.Repeat(0, 50).ToList(), newQuest = new(),
            currentAmulet = new(), inUsedAmulet = new(), currentChest = new(), workingChestLevel = new(), chestPreset = new(),
            freeGemStatus = new(), limitedBoosterBought = new(), tutorialShowed = Enumerable.Repeat(false, 10).ToList(),
            lastPlayedMode = new(), eventItems = new(), itemsMaterial = new(), itemsCollection = new(),
            sceneCurrentStars = Enumerable.Repeat(0, scenes).ToList(), cooldowns = Enumerable.Repeat(0d, 14).ToList(),
            lastNPCEvent = new(), monthlyIAP = new() { true, true, true }, onceIAP = new(), emmaOutfit = new(), socialHelpItem = new()
        };
        try {
            // The player file is written as compressed Starling text; the settings file stays
            // plain JSON.
            File.WriteAllText(pd, Starling(JsonUtility.ToJson(old)));
            File.WriteAllText(sd, JsonUtility.ToJson(new AS3SaveData { muteMusic = true }));
            // With the current save deleted, the boot must read the old files.
            File.Delete(Path.Combine(dataDir, "playerData.sav"));

            GameHost.Boot(dataDir);
            Run("wait 3");
            Assert.Equal("Old", SaveManager.playerData.playerName);
            Assert.Equal(4321, SaveManager.playerData.totalCoins);
            Assert.Equal(12, SaveManager.playerData.totalGems);
            // The old lumber count ends up as a storage item named Lumber.
            Assert.Equal(7, SaveManager.playerData.storageItems.Single(i => i.name == "Lumber").count);
            Assert.True(SaveManager.playerData.muteMusic);
            // The import deletes the old player file.
            Assert.False(File.Exists(pd));
        } finally {
            // File.Delete does not throw for a missing file, so every name can be deleted whether
            // or not it exists.
            foreach (string f in new[] { pd, sd, "/pd2.bin", "/sd2.bin" }) File.Delete(f);
        }
    }

    /// <summary>The old game's compressed save text: Base64 of a zlib stream.</summary>
    static string Starling(string json)
    {
        var ms = new MemoryStream();
        // Disposing the zlib stream flushes it into ms. ToArray still works after the MemoryStream
        // is closed, so the bytes are read only after the using block ends.
        using (var z = new ZLibStream(ms, CompressionLevel.Optimal)) z.Write(Encoding.UTF8.GetBytes(json));
        return Convert.ToBase64String(ms.ToArray());
    }
}
