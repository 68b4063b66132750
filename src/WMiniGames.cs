/*
 * Runs the mini-game picker. Each selection updates the title, description, reward label and trade
 * button, and feature unlocks decide whether the play button and difficulty panel appear. Play
 * spends one ticket and starts PlayGame, which blocks input, waits a second and loads the scene
 * for the selected game. The mode toggle saves miniGameMode and refreshes the difficulty text,
 * which only Honey and Onet show. While a double-reward booster is active,
 * UpdateExtraDescriptionText repeats every second to show the time left, and any selection other
 * than play cancels that repeat.
 */
using Elvevan;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean.Localization;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;

public class WMiniGames : MonoBehaviour
{
    public Transform selector;
    public Transform buttonsPanel;
    public TMPro.TextMeshProUGUI gameName;
    public TMPro.TextMeshProUGUI description;
    public TMPro.TextMeshProUGUI extraDescription;
    public TMPro.TextMeshProUGUI rewardText;
    public GameObject ticketPanel;
    public GameObject difficultyPanel;
    public Toggle gameModeToggle;
    public TMPro.TextMeshProUGUI difficultyDescText;
    public GameObject flowerButton;
    public GameObject playButton;
    public Button tradeButton;
    
    /// <summary>
    /// These are the honey cost of one trade and the gems it pays. Both the trade button sprite and
    /// the trade case compare the honey total against HONEY_TRADE_AMOUNT.
    /// </summary>
    public const int HONEY_TRADE_AMOUNT = 500;
    public const int HONEY_TRADE_GEM_REWARD = 5;
    
    enum MiniGameId
    {
        Material,
        Honey,
        Solitaire,
        Onet,
        DropCoin
    }

    private MiniGameId selectedGame;
    /// <summary>
    /// Set just before an internal OnButtonClick call to skip the click sound once; OnButtonClick
    /// clears it on every call.
    /// </summary>
    private bool dontPlayClickSound;
    /// <summary>
    /// Starts true, so the first material selection from Start leaves the selector where the scene
    /// placed it; later material clicks move it.
    /// </summary>
    private bool dontSetSelectorPos = true;

    public void Start()
    {
        // Default before any selection. Afterwards only the material and drop coin selections set
        // the match-3 mode, and honey, solitaire and onet leave it unchanged.
        Core.M3GameMode = Match3Mode.Material;

        Core.Instance.ticketManager.SetPanel(ticketPanel, true, true);

        gameModeToggle.onValueChanged.AddListener(onGameModeToggle);
        // Assigned after the listener is attached. If this changes the toggle's value,
        // onGameModeToggle runs, which saves the game and refreshes the difficulty text.
        gameModeToggle.isOn = SaveManager.playerData.miniGameMode == 0;

        dontPlayClickSound = true;
        // Selects the material game silently as the starting state.
        OnButtonClick("material");

        flowerButton.SetActive(Elvevan.HM4.Settings.unlockAllFeatures);

        // The label shows the one-ticket cost that the play case subtracts.
        playButton.transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("play") + " -1" + Utilities.GetIcon("ticket");
    }

    public void OnButtonClick(string btnName)
    {
        if (!dontPlayClickSound)
            SoundManager.PlaySFX("button_click");
        // Cleared after the check, so only the single call that set it stays silent.
        dontPlayClickSound = false;

        rewardText.gameObject.SetActive(true);
        // A play click keeps the booster countdown running because the selected game does not
        // change.
        if (btnName != "play")
        {
            extraDescription.gameObject.SetActive(false);
            CancelInvoke("UpdateExtraDescriptionText");
        }
        // Only a locked game selection sets this false. Close returns before the tail, and play,
        // m3_flower and trade leave it true.
        bool unlocked = true;
        switch (btnName)
        {
            case "close":
                // Returns instead of breaking, so none of the panel updates after the switch run.
                Core.Instance.windowManager.CloseActiveWindow(true);
                return;

            case "material":
                tradeButton.gameObject.SetActive(false);
                selectedGame = MiniGameId.Material;

                // Only material has this guard; every other game always moves the selector to its
                // own button.
                if (!dontSetSelectorPos)
                    selector.position = buttonsPanel.Find("Material Button").position;
                dontSetSelectorPos = false;

                gameName.SetText(LeanLocalization.GetTranslationText("gather_materials"));

                if (!Core.Instance.featuresManager.IsUnlocked(FeaturesID.M3Materials))
                {
                    // A locked game shows its locked description in orange and clears unlocked,
                    // which hides the reward, difficulty and play controls at the end.
                    description.text = "<#FF8040>" + Core.Instance.featuresManager.GetLockedDescription(FeaturesID.M3Materials) + "</color>";
                    unlocked = false;
                }
                else
                {
                    // Marks this game's notification as seen and refreshes the combined Minigames
                    // notification.
                    Core.Instance.notificationsManager.AddNotificationShown(NotificationsID.MG_Material);
                    Core.Instance.notificationsManager.UpdateNotification(NotificationsID.Minigames);

                    description.SetText(LeanLocalization.GetTranslationText("minigame_desc_1"));
                    rewardText.SetText(LeanLocalization.GetTranslationText("reward") + ": " + Utilities.GetIcon("materials"));
                    Core.M3GameMode = Match3Mode.Material;

                    // Material is the only game that also reacts to DoubleMaterials. Either
                    // booster starts the same update, running immediately and then once per
                    // second.
                    if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMaterials))
                    {
                        extraDescription.gameObject.SetActive(true);
                        InvokeRepeating("UpdateExtraDescriptionText", 0, 1);
                    }
                    else if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                    {
                        extraDescription.gameObject.SetActive(true);
                        InvokeRepeating("UpdateExtraDescriptionText", 0, 1);
                    }
                }
                break;

            case "honey":
                selectedGame = MiniGameId.Honey;
                selector.position = buttonsPanel.Find("Honey Button").position;

                gameName.SetText(LeanLocalization.GetTranslationText("gather_honey"));
                if (!Core.Instance.featuresManager.IsUnlocked(FeaturesID.M3Honey))
                {
                    description.text = "<#FF8040>" + Core.Instance.featuresManager.GetLockedDescription(FeaturesID.M3Honey) + "</color>";
                    unlocked = false;
                    tradeButton.gameObject.SetActive(false);
                }
                else
                {
                    Core.Instance.notificationsManager.AddNotificationShown(NotificationsID.MG_Honey);
                    Core.Instance.notificationsManager.UpdateNotification(NotificationsID.Minigames);

                    tradeButton.gameObject.SetActive(true);
                    string honey = string.Format(LeanLocalization.GetTranslationText("your_honey"), Utilities.AddCommas(SaveManager.playerData.totalHoneyCollected));
                    description.SetText(LeanLocalization.GetTranslationText("minigame_desc_2") + "\n" + honey);
                    rewardText.SetText(LeanLocalization.GetTranslationText("reward") + ": " + Utilities.GetIcon("honey"));
                    // Only the sprite depends on the amount: blue from 500 honey up and red below.
                    // The trade case checks the amount again before trading.
                    if (SaveManager.playerData.totalHoneyCollected >= HONEY_TRADE_AMOUNT)
                        tradeButton.image.sprite = Core.Instance.windowAtlas["btn_blue"];
                    else
                        tradeButton.image.sprite = Core.Instance.windowAtlas["btn_red"];


                    if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                    {
                        extraDescription.gameObject.SetActive(true);
                        InvokeRepeating("UpdateExtraDescriptionText", 0, 1);
                    }
                }
                break;

            case "solitaire":
                tradeButton.gameObject.SetActive(false);
                selectedGame = MiniGameId.Solitaire;
                selector.position = buttonsPanel.Find("Solitaire Button").position;

                gameName.SetText(LeanLocalization.GetTranslationText("solitaire_card"));
                if (!Core.Instance.featuresManager.IsUnlocked(FeaturesID.Solitaire))
                {
                    description.text = "<#FF8040>" + Core.Instance.featuresManager.GetLockedDescription(FeaturesID.Solitaire) + "</color>";
                    unlocked = false;
                }
                else
                {
                    Core.Instance.notificationsManager.AddNotificationShown(NotificationsID.MG_Solitaire);
                    Core.Instance.notificationsManager.UpdateNotification(NotificationsID.Minigames);

                    description.SetText(LeanLocalization.GetTranslationText("minigame_desc_3"));
                    rewardText.SetText(LeanLocalization.GetTranslationText("reward") + ": " + Utilities.GetIcon("energy"));
                    if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                    {
                        extraDescription.gameObject.SetActive(true);
                        InvokeRepeating("UpdateExtraDescriptionText", 0, 1);
                    }
                }
                break;

            case "onet":
                tradeButton.gameObject.SetActive(false);
                selectedGame = MiniGameId.Onet;
                selector.position = buttonsPanel.Find("Onet Button").position;

                gameName.SetText(LeanLocalization.GetTranslationText("tiles_connect"));
                if (!Core.Instance.featuresManager.IsUnlocked(FeaturesID.Onet))
                {
                    description.text = "<#FF8040>" + Core.Instance.featuresManager.GetLockedDescription(FeaturesID.Onet) + "</color>";
                    unlocked = false;
                }
                else
                {
                    Core.Instance.notificationsManager.AddNotificationShown(NotificationsID.MG_Onet);
                    Core.Instance.notificationsManager.UpdateNotification(NotificationsID.Minigames);

                    description.SetText(LeanLocalization.GetTranslationText("minigame_desc_4"));
                    rewardText.SetText(LeanLocalization.GetTranslationText("reward") + ": " + Utilities.GetIcon("wood_chest"));
                    if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                    {
                        extraDescription.gameObject.SetActive(true);
                        InvokeRepeating("UpdateExtraDescriptionText", 0, 1);
                    }
                }
                break;

            case "drop_coin":
                tradeButton.gameObject.SetActive(false);
                selectedGame = MiniGameId.DropCoin;
                selector.position = buttonsPanel.Find("Drop Coin Button").position;

                gameName.SetText(LeanLocalization.GetTranslationText("drop_coins"));
                if (!Core.Instance.featuresManager.IsUnlocked(FeaturesID.M3Drop))
                {
                    description.text = "<#FF8040>" + Core.Instance.featuresManager.GetLockedDescription(FeaturesID.M3Drop) + "</color>";
                    unlocked = false;
                }
                else
                {
                    Core.Instance.notificationsManager.AddNotificationShown(NotificationsID.MG_DropCoin);
                    Core.Instance.notificationsManager.UpdateNotification(NotificationsID.Minigames);

                    description.SetText(LeanLocalization.GetTranslationText("minigame_desc_5"));
                    rewardText.SetText(LeanLocalization.GetTranslationText("reward") + ": " + Utilities.GetIcon("money"));
                    // Drop coin is the second selection that changes the match-3 mode.
                    Core.M3GameMode = Match3Mode.Drop;
                    if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                    {
                        extraDescription.gameObject.SetActive(true);
                        InvokeRepeating("UpdateExtraDescriptionText", 0, 1);
                    }
                }
                break;
            case "play":
                // The ticket is spent before the coroutine starts; if TrySubtract fails, nothing
                // is loaded.
                if (Core.Instance.ticketManager.TrySubtract(1, true))
                {
                    StartCoroutine(PlayGame());
                }
                break;

            // Loads the flower match-3 at once, with no ticket and no one-second delay, unlike
            // PlayGame.
            case "m3_flower":
                Core.M3GameMode = Match3Mode.Flower;
                // The PlayerPrefs value is saved before the scene load starts.
                PlayerPrefs.SetInt("OpenLevel", 3);
                PlayerPrefs.Save();
                Core.Instance.LoadScene(SceneID.Match3Scene);
                break;

            case "trade":
                // Example: 620 honey becomes 120, 5 gems are added, and the trade is sent on the
                // message bus with both amounts.
                if (SaveManager.playerData.totalHoneyCollected >= HONEY_TRADE_AMOUNT)
                {
                    SaveManager.playerData.totalHoneyCollected -= HONEY_TRADE_AMOUNT;
                    Core.Instance.gemsManager.Add(HONEY_TRADE_GEM_REWARD);
                    Core.Instance.messageBus.Send("HONEY_TRADE_GEM", HONEY_TRADE_AMOUNT, HONEY_TRADE_GEM_REWARD);
                    
                    dontPlayClickSound = true;
                    // Reselects honey silently to redraw the honey total and the sprite. With 120
                    // left, the sprite turns red.
                    OnButtonClick("honey");
                }
                break;
        }

        // Unlocked selections refresh the difficulty panel and show play. Locked ones hide the
        // reward, difficulty and play controls.
        if (unlocked)
        {
            UpdateDifficultyText();
            playButton.SetActive(true);
        }
        else
        {
            rewardText.gameObject.SetActive(false);
            difficultyPanel.SetActive(false);
            playButton.SetActive(false);
        }
    }

    IEnumerator PlayGame()
    {
        // The first play sets a saved flag and sends a one-time analytics event.
        if (!SaveManager.playerData.playedFirstMinigame)
        {
            SaveManager.playerData.playedFirstMinigame = true;
            SaveManager.SaveGame(true, false, false);
            Core.Instance.analyticsManager.TrackEvent("Played 1st minigame");
        }

        // Input is blocked and closing with the back button is turned off across the one-second
        // wait. Input is unblocked again after the LoadScene call returns.
        Core.Instance.blockInput = true;
        GetComponent<WindowController>().closableByPressingBack = false;

        yield return new WaitForSeconds(1f);

        switch (selectedGame)
        {
            case MiniGameId.Material:
                // Material and drop coin both load Match3Scene. They differ only by the OpenLevel
                // value stored first: 2 here and 1 for drop coin.
                PlayerPrefs.SetInt("OpenLevel", 2);
                PlayerPrefs.Save();
                Core.Instance.LoadScene(SceneID.Match3Scene);
                break;

            case MiniGameId.Honey:
                Core.Instance.LoadScene(SceneID.Match3HexScene);
                break;

            case MiniGameId.Solitaire:
                Core.Instance.LoadScene(SceneID.SolitaireScene);
                break;

            case MiniGameId.Onet:
                Core.Instance.LoadScene(SceneID.OnetScene);
                break;

            case MiniGameId.DropCoin:
                PlayerPrefs.SetInt("OpenLevel", 1);
                PlayerPrefs.Save();
                Core.Instance.LoadScene(SceneID.Match3Scene);
                break;
        }

        Core.Instance.blockInput = false;
    }

    void onGameModeToggle(bool isOn)
    {
        // On maps to miniGameMode 0 and off maps to 1, matching the check in Start.
        if (isOn)
        {
            SaveManager.playerData.miniGameMode = 0;
        }
        else
        {
            SaveManager.playerData.miniGameMode = 1;
        }
        SaveManager.SaveGame(true, false, false);
        UpdateDifficultyText();
    }

    private void UpdateDifficultyText()
    {
        // Only Honey and Onet have a difficulty choice; every other game hides the panel.
        if (selectedGame == MiniGameId.Honey)
        {
            difficultyPanel.SetActive(true);
            if (gameModeToggle.isOn)
            {
                // The casual honey text is formatted with 25 as its {0} argument.
                string percent = string.Format(LeanLocalization.GetTranslationText("honey_casual_info"), 25);
                difficultyDescText.text = percent;
            }
            else
            {
                difficultyDescText.text = LeanLocalization.GetTranslationText("honey_hard_info");
            }
        }
        else if (selectedGame == MiniGameId.Onet)
        {
            difficultyPanel.SetActive(true);
            if (gameModeToggle.isOn)
            {
                difficultyDescText.text = LeanLocalization.GetTranslationText("onet_casual_info");
            }
            else
            {
                difficultyDescText.text = LeanLocalization.GetTranslationText("onet_hard_info");
            }
        }
        else
        {
            difficultyPanel.SetActive(false);
        }
    }

    void OnWindowClosed()
    {
        // Releases the ticket panel registered in Start.
        Core.Instance.ticketManager.SetPanelToNull(true);
    }

    void UpdateExtraDescriptionText()
    {
        // DoubleMaterials is checked first, so when both boosters are active the materials
        // countdown is shown.
        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMaterials))
        {
            string materialText = Core.Instance.cooldownManager.GetCooldownString(CooldownID.DoubleMaterials, true);
            extraDescription.text = LeanLocalization.GetTranslationText("2x_materials")
                                    + "\n" + LeanLocalization.GetTranslationText("lasts").Replace("{0}", materialText);
        }
        else if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
        {
            // This local shadows the rewardText field, so the reward label is not changed here.
            string rewardText = Core.Instance.cooldownManager.GetCooldownString(CooldownID.DoubleMinigameReward, true);
            extraDescription.text = LeanLocalization.GetTranslationText("2x_minigamereward")
                                    + "\n" + LeanLocalization.GetTranslationText("lasts").Replace("{0}", rewardText);
        }
        else
        {
            // With no booster left the label is hidden. The repeat keeps running until the next
            // selection other than play cancels it.
            extraDescription.gameObject.SetActive(false);
        }
    }

}
