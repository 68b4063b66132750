using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void BootToTitleAndMakeAProfile()
    {
        Run("wait 3");
        Assert.Equal("TitleScene", SceneManager.GetActiveScene().name);

        // An empty name is refused: the window stays.
        Run("call TitleSceneController OnButtonClicked play", "wait 1",
            "call \"Overlay Canvas/WChangeName\" OnButtonClick ok", "wait 1");
        Assert.NotNull(Engine.Find("Overlay Canvas/WChangeName"));
        Assert.Null(SaveManager.playerData.playerName);

        Run("type \"Overlay Canvas/WChangeName/inputText\" Anna",
            "call \"Overlay Canvas/WChangeName\" OnTextChanged",
            "call \"Overlay Canvas/WChangeName\" OnButtonClick ok", "wait 2");
        Assert.Equal("Anna", SaveManager.playerData.playerName);
        Assert.Equal("HiddenObjectScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SaveIsReadBackByANewStart()
    {
        MakeProfile("Anna");
        SaveManager.playerData.totalCoins = 1234;
        SaveManager.SaveGame(writeImmediately: true);
        Assert.True(File.Exists(Path.Combine(dataDir, "playerData.sav")));

        GameHost.Boot(dataDir);
        Run("wait 3");
        Assert.Equal("Anna", SaveManager.playerData.playerName);
        Assert.Equal(1234, SaveManager.playerData.totalCoins);
    }

    [Fact]
    public void MetersStartFullAndTimeAwayIsCredited()
    {
        Run("wait 3");
        Core core = Core.Instance;
        PlayerData pd = SaveManager.playerData;
        Assert.Equal(core.energyManager.GetMaxValue(), pd.energy);
        Assert.Equal(core.ticketManager.GetMaxValue(), pd.currentTicket);
        Assert.Equal(core.socialEnergyManager.GetMaxValue(), pd.socialEnergy);

        // Ten energy spent, then the game is closed for three refills' time, on this machine's clock (which the credit
        // reads; the game's clock runs ahead of it with the frames).
        core.energyManager.Subtract(10);
        double away = 3 * core.cooldownManager.GetTotalCooldown(CooldownID.Energy) + 1;
        core.cooldownManager.SetCooldownStartTime(CooldownID.Energy, System.DateTime.UtcNow.AddSeconds(-away));
        SaveManager.SaveGame(writeImmediately: true);

        int full = core.energyManager.GetMaxValue(), refill = pd.energyRestoreValue;
        GameHost.Boot(dataDir);
        Run("wait 3");
        Assert.Equal(full - 10 + 3 * refill, SaveManager.playerData.energy);

        // The map's ticket panel, hidden and shown again, still follows the meter: a ticket spent and given back hides
        // its refill countdown.
        LoadScene(SceneID.LevelSelectScene);
        Core.Instance.ticketManager.Subtract(1);
        Run("wait 1");
        var ticketPanel = Object.FindObjectOfType<TicketPanelController>();
        ticketPanel.gameObject.SetActive(false);
        ticketPanel.gameObject.SetActive(true);
        Core.Instance.ticketManager.Add(1);
        Run("wait 2");
        Assert.False(ticketPanel.refillText.gameObject.activeSelf);
    }

    [Fact]
    public void TitleShowsTheCreditsAndExits()
    {
        Run("wait 3", "call TitleSceneController OnButtonClicked credits", "wait 1");
        CreditsController credits = Object.FindObjectOfType<CreditsController>();
        Assert.NotNull(credits);
        Assert.True(credits.isShowing);

        // Exit schedules the reminders, then the publisher's SDK ends the program.
        Run("call TitleSceneController OnButtonClicked exit");
        Assert.True(Engine.QuitRequested);
        Assert.Contains(UTNotifications.Manager.Instance.Scheduled, n => n.id == (int)LocalNotificationID.Day1);
    }
}
