/*
 * Shows a numeric total in a TextMeshPro label and animates the label toward that total with
 * DOTween. The total is coins, gems, experience, energy, tickets, social energy or influence, or
 * the local panel's own total. The text component is also the tween id, so each tween kill, the
 * IsTweening check and each entry in Core's globalTweens list use it as the key. OnEnable sets the
 * label to the total at once if save data is loaded, and otherwise waits until Start. When a tween
 * completes, the controller applies the GlobalPanelBase's queued null or new panel. A temporary
 * widget destroys itself one second later.
 */
using UnityEngine;
using TMPro;
using System;
using DG.Tweening;

public class GlobalPanelController : MonoBehaviour {

    /// <summary>
    /// If this is unassigned, OnEnable looks it up on a child object named "Text".
    /// </summary>
    [HideInInspector] public TextMeshProUGUI text;

    [Tooltip ("Only Assign this if this panel is local")]
    public GlobalPanelBase globalPanelBase;
    public GlobalPanelType type;
    public bool isAboveBlackBG;
    [HideInInspector] public bool isTemporaryWidget;
    /// <summary>
    /// This is only compared with zero when a tween completes. While it is zero, a temporary widget
    /// schedules its own destruction.
    /// </summary>
    [HideInInspector] public uint objTweenedToThisWidget;
    public bool useFloatingPoint;
    /// <summary>
    /// When true, the next tween completion sets the label to the current total once and then
    /// clears the flag, picking up changes made during the tween.
    /// </summary>
    [HideInInspector] public bool needUpdateAfterTween;
    public bool timeScaleDependent;

    /// <summary>
    /// The value currently shown. During a tween it lags behind the real total.
    /// </summary>
    protected double valueDisplayed;
    private bool updateValueOnStart;
    
    public virtual void OnEnable () {
        if (text == null) {
            text = transform.Find ("Text").GetComponent<TextMeshProUGUI> ();
        }

        // GetTotalValue reads playerData for global panels, so if save data is not loaded yet the
        // first update is deferred to Start.
        if (SaveManager.playerData != null) {
            UpdateValueToActualTotalValue ();
        }
        else {
            updateValueOnStart = true;
        }
    }

    public virtual void Start () {
        if (updateValueOnStart) {
            UpdateValueToActualTotalValue ();
            updateValueOnStart = false;
        }
    }

    public bool tweeningValue {
        get {
            return DOTween.IsTweening (text);
        }
    }

    public virtual void UpdateValue () {
        // The kill count is kept for the registration check below.
        int numKilled = DOTween.Kill (text);
        double totalValue = GetTotalValue ();

        // The tween runs at 20 units per second and never takes more than one second. A difference
        // of 10 gives 0.5 s, a difference of 500 gives 1 s, and a difference of 0 gives an instant
        // tween.
        float duration = (float) Math.Abs (totalValue - valueDisplayed);
		duration = duration > 20 ? 1f : duration / 20f;

        // With timeScaleDependent false, SetUpdate(true) makes the tween ignore Time.timeScale.
        DOTween.To (() => valueDisplayed, x => valueDisplayed = x, totalValue, duration).SetEase (Ease.OutSine).OnUpdate (OnUpdateValue).OnComplete (OnCompleteUpdateValue).SetId (text).SetUpdate (!timeScaleDependent);
        
        // The text is registered only when no earlier tween was killed here. A killed tween skips
        // its OnComplete, where the entry would have been removed, so its entry is still in the
        // list.
        if (isTemporaryWidget && numKilled <= 0) {
            Core.Instance.globalTweens.Add (text);
        }
    }

    public virtual void UpdateValueToActualTotalValue () {
        valueDisplayed = GetTotalValue ();
        OnUpdateValue ();
    }

    protected virtual void OnUpdateValue () {
        if (text == null) {
            return;
        }

        // The integer branch truncates, so 12.7 is shown as 12.
        if (useFloatingPoint) {
            text.SetText (Utilities.AddCommas (valueDisplayed));
        }
        else {
            text.SetText (Utilities.AddCommas ((int) valueDisplayed));
        }
    }

    protected virtual void OnCompleteUpdateValue () {
        if (needUpdateAfterTween) {
            needUpdateAfterTween = false;
            UpdateValueToActualTotalValue ();
        }

        if (isTemporaryWidget) {
            Core.Instance.globalTweens.Remove (text);
        }

        // For a temporary widget with no objects still tweening to it, one second later it applies
        // the queued null or new panel, leaves globalTweens and destroys itself. It nulls the base
        // panel only when no new panel was applied.
        if (isTemporaryWidget && objTweenedToThisWidget <= 0) {
            // This delayed call shares the text id, so Kill(text) in UpdateValue or OnDestroy also
            // cancels the pending destruction.
            DOVirtual.DelayedCall (1, () => {
                CheckToSetPanelToNullImmediate ();
                bool newPanelToSetSet = CheckToSetNewPanelmmediate ();

                if (isTemporaryWidget) {
                    Core.Instance.globalTweens.Remove (text);
                }

                if (gameObject != null) {
                    Destroy (gameObject);
                }

                if (!newPanelToSetSet) {
                    globalPanelBase.SetPanelToNull ();
                }
            }, !timeScaleDependent).SetId (text);

            if (isTemporaryWidget) {
                Core.Instance.globalTweens.Add (text);
            }
        }
        else {
            CheckToSetPanelToNullImmediate ();
            CheckToSetNewPanelmmediate ();
        }
    }

    /// <summary>
    /// With no base or a global base, the value is read from playerData by type, and any other type
    /// returns 0. A local base supplies its own totalValue.
    /// </summary>
    protected double GetTotalValue () {
        if (globalPanelBase == null || (globalPanelBase != null && globalPanelBase.isGlobal)) {
            if (type == GlobalPanelType.Money) {
                return SaveManager.playerData.totalCoins;
            }
            else if (type == GlobalPanelType.Gem) {
                return SaveManager.playerData.totalGems;
            }
            else if (type == GlobalPanelType.Experience) {
                return (double)SaveManager.playerData.experience;
            }
            else if (type == GlobalPanelType.Energy) {
                return SaveManager.playerData.energy;
            }
            else if (type == GlobalPanelType.Ticket) {
                return SaveManager.playerData.currentTicket;
            }
            else if (type == GlobalPanelType.SocialEnergy) {
                return SaveManager.playerData.socialEnergy;
            }
            else if (type == GlobalPanelType.Influence) {
                return SaveManager.playerData.socialExp;
            }
            
            return 0;
        }
        else {
            return globalPanelBase.totalValue;
        }
    }

    /// <summary>
    /// Consumes the one-shot setToNull request: the flag is cleared before the panel is nulled.
    /// </summary>
    protected void CheckToSetPanelToNullImmediate () {
        if (globalPanelBase == null) {
            return;
        }

        if (globalPanelBase.setToNull) {
            globalPanelBase.setToNull = false;
            globalPanelBase.SetPanelToNull (true);
        }
    }

    /// <summary>
    /// Returns true only when a queued panel was applied and its queue slot cleared. The caller
    /// uses this result to decide whether to null the panel.
    /// </summary>
    protected bool CheckToSetNewPanelmmediate () {
        if (globalPanelBase == null) {
            return false;
        }

        if (globalPanelBase.newPanelToSet != null) {
            globalPanelBase.SetPanel (globalPanelBase.newPanelToSet, true, true);
            if (globalPanelBase != null) {
                globalPanelBase.newPanelToSet = null;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Kills any value tween or pending delayed destroy keyed to the text, except while the
    /// application is quitting.
    /// </summary>
    void OnDestroy () {
        if (Core.isQuitting) {
            return;
        }

        DOTween.Kill (text);
    }
}
