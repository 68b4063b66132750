/*
 * Experience bar that animates toward the player's experience total, levels the player up when the
 * bar fills, and shows a double-experience countdown. UpdateValue caps each animation at the
 * current level's requirement and blocks input while a level-up is pending. OnCompleteUpdateValue
 * then deducts that requirement, raises the level, saves, refreshes the energy bar's maximum and
 * opens the level-up window with that level's rewards. The requirement for each level comes from
 * the PlayerLevel row at playerLevel - 1.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Lean.Localization;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class ExperiencePanelController : GlobalPanelController
{
    public Slider fillBar;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI cooldownText;

    int expNeeded;
    /// <summary>
    /// prevBlockInput keeps Core's blockInput from before a level-up forced it on.
    /// shouldSetBlockInput records that it was forced, so it is saved and restored exactly once.
    /// </summary>
    bool prevBlockInput;
    bool shouldSetBlockInput;

    public override void OnEnable()
    {
        Core.Instance.expManager.OnDisplayUpdated += OnDisplayUpdatedHandler;
        
        if (SaveManager.playerData != null)
        {
            UpdateExpNeeded();
        }

        base.OnEnable();
    }

    public void OnDisable()
    {
        if (Core.isQuitting)
        {
            return;
        }

        ExperienceManager expManager = Core.Instance.expManager;
        expManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;

        // Replays OnDisplayUpdated for the listeners still attached after this panel leaves.
        if (Core.Instance.expManager.OnDisplayUpdated != null)
        {
            Core.Instance.expManager.OnDisplayUpdated();
        }
    }

    public override void Start()
    {
        UpdateExpNeeded();
        levelText.SetText(SaveManager.playerData.playerLevel.ToString());

        base.Start();

        // Runs the completion check once, so experience already at or above the requirement levels
        // up at startup.
        OnCompleteUpdateValue();
        InvokeRepeating("UpdateCooldownText", 0, 1f);
    }

    void UpdateCooldownText()
    {
        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleExp))
        {
            cooldownText.gameObject.SetActive(true);
            cooldownText.text = "2x " + Core.Instance.cooldownManager.GetCooldownString(CooldownID.DoubleExp);
        }
        else
        {
            cooldownText.gameObject.SetActive(false);
        }

        OnUpdateValue();
    }

    protected override void OnUpdateValue()
    {
        if (Core.Instance.expManager.IsMaxLevel())
        {
            fillBar.value = 1f;
            text.SetText(LeanLocalization.GetTranslationText("maxed"));
        }
        else
        {
            fillBar.value = (float)valueDisplayed / expNeeded;
            text.SetText(Utilities.AddCommas((int)valueDisplayed) + " / " + Utilities.AddCommas(expNeeded));
        }
    }

    public override void UpdateValue()
    {
        // Stops any running tween on this text first; killedTweenCount shows whether one was
        // running.
        int killedTweenCount = DOTween.Kill(text, false);
        
        int totalVal = (int)GetTotalValue();

        // The target never passes expNeeded, so one animation fills at most one level; any
        // overflow stays in playerData.experience.
        if (totalVal >= expNeeded)
        {
            totalVal = expNeeded;
            if (!shouldSetBlockInput)
            {
                prevBlockInput = Core.Instance.blockInput;
                Core.Instance.blockInput = true;
                shouldSetBlockInput = true;
            }
        }
        
        if (valueDisplayed >= totalVal)
        {
            valueDisplayed = totalVal;
            OnUpdateValue();
            OnCompleteUpdateValue();
        }
        else
        {
            // Duration scales with the share of the bar left to fill, at 3 seconds per full bar:
            // with expNeeded 200, 50 shown and a target of 150, the tween takes 3 * 100 / 200 =
            // 1.5 seconds.
            DOTween.To(() =>
            {
                return valueDisplayed;
            }, x =>
            {
                valueDisplayed = x;
            }, totalVal, 3f * (totalVal - (int)valueDisplayed) / expNeeded)
            .OnUpdate(OnUpdateValue)
            .OnComplete(OnCompleteUpdateValue)
            .SetEase(Ease.OutSine)
            .SetId(text);
        }

        // A temporary widget registers its tween in globalTweens only when no earlier tween was
        // killed, so a restarted animation is not added twice.
        if (isTemporaryWidget && killedTweenCount <= 0)
        {
            Core.Instance.globalTweens.Add(text);
        }
    }

    public override void UpdateValueToActualTotalValue()
    {
        base.UpdateValueToActualTotalValue();
        levelText.SetText(SaveManager.playerData.playerLevel.ToString());
    }

    protected override void OnCompleteUpdateValue()
    {
        // When the bar is full, input blocking is restored and experience is either reset at max
        // level or carried into the next level, so 230 with 200 needed becomes 30 at the next
        // level.
        if (valueDisplayed >= expNeeded)
        {
            if (shouldSetBlockInput)
            {
                Core.Instance.blockInput = prevBlockInput;
                shouldSetBlockInput = false;
            }

            if (isTemporaryWidget)
            {
                Core.Instance.globalTweens.Remove(text);
            }

            if (Core.Instance.expManager.IsMaxLevel())
            {
                SaveManager.playerData.experience = 0;
            }
            else
            {
                SaveManager.playerData.experience -= expNeeded;
                SaveManager.playerData.playerLevel++;
            }
            Core.Instance.expManager.TriggerLevelUp(SaveManager.playerData.playerLevel);

            SaveManager.SaveGame();

            levelText.SetText(SaveManager.playerData.playerLevel.ToString());
            valueDisplayed = 0;
            // Read after playerLevel changes, so this is the requirement of the new level.
            expNeeded = Google2u.PlayerLevel.Instance.Rows[SaveManager.playerData.playerLevel - 1]._Exp;

            OnUpdateValue();

            // Update energy bar
            if (Core.Instance.energyManager.panel != null)
            {
                EnergyPanelController energyPanelController = Core.Instance.energyManager.panel.GetComponent<EnergyPanelController>();
                energyPanelController.UpdateMaxEnergy();
                energyPanelController.UpdateValueToActualTotalValue();
            }

            List<RegularData> rewards;
            // An empty reward cell gives no rewards; otherwise the string is parsed with the
            // NormalWithAmountPlus format.
            if (string.IsNullOrEmpty(Google2u.PlayerLevel.Instance.Rows[SaveManager.playerData.playerLevel - 1]._Reward))
            {
                rewards = new List<RegularData>();
            }
            else
            {
                rewards = Utilities.ParseRegular(Google2u.PlayerLevel.Instance.Rows[SaveManager.playerData.playerLevel - 1]._Reward, ParseRegularFormat.NormalWithAmountPlus);
            }

            GameObject windowGO = Core.Instance.windowManager.ShowWindow("LevelSelect/WLevelUp", new WLevelUpData()
            {
                rewards = rewards
            });
            WLevelUp wLevelUp = windowGO.GetComponent<WLevelUp>();
            // Hands this panel's GameObject to the level-up window.
            wLevelUp.expPanel = gameObject;
        }
        else
        {
            base.OnCompleteUpdateValue();
        }
    }

    public void OnClick()
    {
        SoundManager.PlaySFX("button_click");
        string desc;
        if (Core.Instance.expManager.IsMaxLevel())
        {
            desc = LeanLocalization.GetTranslationText("level_cap_reached");
        }
        else
        {
            // Shows the experience still missing: 200 needed with 150 shown gives 50.
            desc = string.Format(LeanLocalization.GetTranslationText("exp_bar_info"), Utilities.AddCommas(expNeeded - (int)valueDisplayed));
        }
        Core.Instance.tooltipManager.ShowTooltip(LeanLocalization.GetTranslationText("experience"), desc, transform.position, TooltipArrow.TOP, 200f, 0.3f);
    }

    public void UpdateExpNeeded()
    {
        expNeeded = Google2u.PlayerLevel.Instance.Rows[SaveManager.playerData.playerLevel - 1]._Exp;
    }

    void OnDisplayUpdatedHandler()
    {
        UpdateExpNeeded();
        UpdateValueToActualTotalValue();
        // Snaps to the real total, then runs the completion check, which may level up at once.
        OnCompleteUpdateValue();
    }
}
