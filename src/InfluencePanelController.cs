/*
 * Turns the global counter into an influence bar: a slider and "current / needed" text, with the
 * social level shown separately. infNeeded comes from the SocialLevel table row for the current
 * level. Tweens stop at that threshold. Reaching it on completion makes this controller subtract
 * the threshold from the saved social exp, raise the level, save, refresh the energy panel and
 * open the level-up window. At max level the bar is full and shows the localized "maxed" text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean.Localization;

public class InfluencePanelController : GlobalPanelController {

    public Slider fillBar;
    public TMPro.TextMeshProUGUI levelText;

    /// <summary>
    /// Stays zero until UpdateInfNeeded runs. The level-up check requires it to be positive.
    /// </summary>
    int infNeeded = 0;

    public override void OnEnable ()
    {
        Core.Instance.influenceManager.OnDisplayUpdated += OnDisplayUpdatedHandler;

        if (SaveManager.playerData != null)
        {
            // This must run before base.OnEnable, whose immediate update divides by infNeeded in
            // OnUpdateValue.
            UpdateInfNeeded ();
        }

        base.OnEnable ();
    }

    public void OnDisable ()
    {
        if (Core.isQuitting)
        {
            return;
        }

        Core.Instance.influenceManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;

        // After this panel unsubscribes, the remaining listeners are invoked so that other
        // influence displays refresh.
        if (Core.Instance.influenceManager.OnDisplayUpdated != null)
        {
            Core.Instance.influenceManager.OnDisplayUpdated ();
        }
    }

    public override void Start ()
    {
        UpdateInfNeeded ();
        levelText.SetText (SaveManager.playerData.socialLevel.ToString ());
        base.Start ();
        // Running completion here means that saved exp already at or above the threshold levels up
        // as soon as the panel starts.
        OnCompleteUpdateValue ();
    }

    protected override void OnUpdateValue () {
        if (Core.Instance.influenceManager.IsMaxLevel ()) {
            fillBar.value = 1f;
            text.SetText (LeanLocalization.GetTranslationText ("maxed"));
        } else {
            // For example, 150 shown of 300 needed gives a fill of 0.5.
            fillBar.value = (float) valueDisplayed / infNeeded;
            text.SetText (Utilities.AddCommas ((int) valueDisplayed) + " / " + infNeeded);
        }
    }

    public override void UpdateValue () {
        int numKilled = DOTween.Kill (text);
        int totalValue = (int) GetTotalValue ();

        // Capping at the threshold keeps one tween from passing a level boundary. With 350 exp and
        // 300 needed, the tween stops at 300, the level-up subtracts 300 and leaves 50.
        if (totalValue >= infNeeded) {
            totalValue = infNeeded;
        }

        // If nothing needs to grow, the label jumps to the target and completion runs at once, so
        // the level-up check still happens.
        if (valueDisplayed >= totalValue) {
            valueDisplayed = totalValue;
            OnUpdateValue ();
            OnCompleteUpdateValue ();
        }
        else {
            // Filling the whole bar takes 3 seconds. Going from 0 to 150 of 300 takes 1.5 s.
            DOTween.To (() => valueDisplayed, x => valueDisplayed = x, totalValue, ((3f * (totalValue - (int) valueDisplayed)) / infNeeded)).SetEase (Ease.OutSine).OnUpdate (OnUpdateValue).OnComplete (OnCompleteUpdateValue).SetId (text);
        }

        if (isTemporaryWidget && numKilled <= 0) {
            Core.Instance.globalTweens.Add (text);
        }
    }
    
    public override void UpdateValueToActualTotalValue () {
        base.UpdateValueToActualTotalValue ();
        levelText.SetText (SaveManager.playerData.socialLevel.ToString ());
    }

    protected override void OnCompleteUpdateValue () {
        if (infNeeded > 0 && valueDisplayed >= infNeeded && !Core.Instance.influenceManager.IsMaxLevel ()) {
            if (isTemporaryWidget) {
                Core.Instance.globalTweens.Remove (text);
            }

            // The surplus above the threshold carries into the next level.
            SaveManager.playerData.socialExp -= infNeeded;
            SaveManager.playerData.socialLevel += 1;
            
            if (Debug.isDebugBuild) {
                Debug.Log ("Increase Social Level!!!!!!!!");
            }

             Core.Instance.influenceManager.TriggerLevelUp (SaveManager.playerData.socialLevel);
            SaveManager.SaveGame (true);

            levelText.SetText (SaveManager.playerData.socialLevel.ToString ());
            valueDisplayed = 0;
            // Level N reads row N-1. After the increment, this loads the new level's threshold.
            infNeeded = Google2u.SocialLevel.Instance.Rows [SaveManager.playerData.socialLevel - 1]._InfluenceNeeded;
            // The bar restarts empty. The carried-over exp appears only after a later UpdateValue
            // or display update.
            OnUpdateValue ();

            // After the level change, the energy panel's maximum and its value are refreshed.
            if (Core.Instance.energyManager.panel != null) {
                 EnergyPanelController energyController = Core.Instance.energyManager.panel.GetComponent<EnergyPanelController> ();
                 energyController.UpdateMaxEnergy ();
                 energyController.UpdateValueToActualTotalValue ();
            }
            
            GameObject window = Core.Instance.windowManager.ShowWindow ("Home/WSocialLevelUp");
            WSocialLevelUp socialLevelUp = window.GetComponent<WSocialLevelUp> ();
            // The window receives this panel's object.
            socialLevelUp.influencePanel = gameObject;
        }
        else {
            // Below the threshold or at max level, the base completion handles the panel queue and
            // temporary-widget cleanup.
            base.OnCompleteUpdateValue ();
        }
    }

    public void OnClick () {
        SoundManager.PlaySFX ("button_click");
        string text;

        if (Core.Instance.influenceManager.IsMaxLevel ()) {
            text = LeanLocalization.GetTranslationText ("level_cap_reached");
        }
        else {
            text = LeanLocalization.GetTranslationText ("exp_bar_info");
            // The placeholder becomes the remaining exp. With 300 needed and 120 shown it reads
            // 180.
            text = text.Replace ("{0}", (infNeeded - (int) valueDisplayed).ToString ());
        }

        Core.Instance.tooltipManager.ShowTooltip (LeanLocalization.GetTranslationText ("influence"), text, transform.position);
    }

    public void UpdateInfNeeded () {
        infNeeded = Google2u.SocialLevel.Instance.Rows [SaveManager.playerData.socialLevel - 1]._InfluenceNeeded;
    }

    /// <summary>
    /// On an external display update, the threshold is recomputed, the value is set directly, and
    /// completion runs, so exp gained elsewhere can trigger the level-up.
    /// </summary>
    void OnDisplayUpdatedHandler () {
        UpdateInfNeeded ();
        UpdateValueToActualTotalValue ();
        OnCompleteUpdateValue ();
    }
}
