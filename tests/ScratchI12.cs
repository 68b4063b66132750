using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScratchI12 : GameTest
{
    [Fact]
    public void Probe()
    {
        var log = new List<string>();
        Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception || t == LogType.Error) log.Add(t + ": " + c + "\n" + s); };
        MakeProfile("Anna");
        LoadScene(SceneID.LevelSelectScene);
        log.Add("--- map mail");
        Run("call LevelSelectSceneController OnButtonClick mail", "wait 1");
        log.Add("--- features");
        foreach (FeaturesID f in Enum.GetValues(typeof(FeaturesID))) log.Add(f + "=" + Core.Instance.featuresManager.IsUnlocked(f));
        foreach (NotificationsID n in Enum.GetValues(typeof(NotificationsID))) { try { Core.Instance.notificationsManager.UpdateNotification(n); log.Add(n + "=" + Core.Instance.notificationsManager.HasNotification(n)); } catch (Exception e) { log.Add(n + " EXC " + e.Message); } }
        log.Add("tips " + Core.Instance.tipsAndFactsManager.GetTips(TipsLocation.SummaryHO) + " / " + Core.Instance.tipsAndFactsManager.GetTips());
        log.Add("--- online");
        Core.Instance.playfabManager.AddToStatistic("test", 1);
        Core.Instance.playfabManager.GetWishlist(r => log.Add("wishlist ok"), e => log.Add("wishlist err " + e.ErrorMessage));
        Core.Instance.mailManager.FetchMails();
        Run("wait 3");
        log.Add("mail status " + Core.Instance.mailManager.requestStatus);
        LoadScene(SceneID.HomeScene);
        log.Add("--- home social");
        Run("call HomeSceneController OnButtonClick social", "wait 1");
        log.Add("--- tool scene");
        UnityEngine.SceneManagement.SceneManager.LoadScene(10);
        Run("wait 1");
        Run("type \"OldPlayfabLoaderSceneController/txtcounter\" 0", "call OldPlayfabLoaderSceneController Automate", "wait 1", "call OldPlayfabLoaderSceneController Reinit", "call OldPlayfabLoaderSceneController BackToTitle", "wait 2");
        log.Add("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        System.IO.File.WriteAllText("/tmp/i12/probe.txt", string.Join("\n", log) + "\n=== output\n" + output);
    }
}
