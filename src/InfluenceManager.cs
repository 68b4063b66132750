/*
 * Tracks social level and experience stored in SaveManager.playerData and reads per-level
 * thresholds from the SocialLevel table. It wraps the base panel's Add to play a sound and to
 * raise ValueChanged only when the stored experience actually changed. Level-ups are not detected
 * here; callers raise LevelReached through TriggerLevelUp.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using Spine.Unity;
using Google2u;
using DG.Tweening;
using UnityEngine.Events;
using DG.Tweening.Core;

public class InfluenceManager : GlobalPanelBase {

    public delegate void ValueChangedHandler(object sender, int value, int prevValue);
    public event ValueChangedHandler ValueChanged;

    public delegate void LevelReachedHandler(object sender, int level);
    public event LevelReachedHandler LevelReached;

    private void Awake()
    {
        type = GlobalPanelType.Influence;
    }

    public int maxLevelCap
    {
        // One table row per level, and levels start at 1, so the top level equals the row count.
        get { return SocialLevel.Instance.Rows.Count; }
    }
    
    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        if (useAnimation)
        {
            SoundManager.PlayCappedSFX(SoundManager.LoadFromGroup("collect_exp"), "got_item", float.MaxValue, float.MaxValue);
        }

        // Captured before base.Add so ValueChanged can report old and new values; if base.Add
        // leaves socialExp unchanged no event fires.
        int prevValue = GetValue();

        base.Add(amount, useAnimation, fromPosition);

        if (ValueChanged != null)
        {
            if (prevValue != GetValue())
                ValueChanged(this, GetValue(), prevValue);
        }
    }
    
    public void TriggerLevelUp(int newLevel)
    {
        if (LevelReached != null)
            LevelReached(this, newLevel);
    }

    public bool IsMaxLevel()
    {
        return SaveManager.playerData.socialLevel >= maxLevelCap;
    }

    public int GetLevel()
    {
        return SaveManager.playerData.socialLevel;
    }

    public int GetExpNeeded()
    {
        // Row index is level minus one, so level 1 reads row 0.
        return SocialLevel.Instance.Rows[GetLevel() - 1]._InfluenceNeeded;
    }

    public int GetValue()
    {
        return SaveManager.playerData.socialExp;
    }

    public int GetMaxSocialEnergyChange()
    {
        // Stamina gained by reaching the current level, e.g. level 3 subtracts row 1's _Stamina
        // from row 2's; needs level 2 or higher.
        return SocialLevel.Instance.Rows[GetLevel() - 1]._Stamina - SocialLevel.Instance.Rows[GetLevel() - 2]._Stamina;
    }
}
