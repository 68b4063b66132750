/*
 * Handles player experience. Incoming experience is scaled by the active bonuses and then handed
 * to the shared panel logic, which stores and animates it. Level and experience are read from the
 * saved player data, and the experience needed comes from a level table. TriggerLevelUp reports
 * the new level to analytics before raising LevelReached.
 */
using UnityEngine;

public class ExperienceManager : GlobalPanelBase
{
    public int maxLevelCap
    {
        get
        {
            return 80;
        }
    }

    void Awake()
    {
        type = GlobalPanelType.Experience;
    }

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        if (useAnimation)
            SoundManager.PlayCappedSFX(SoundManager.LoadFromGroup("collect_exp"), "got_item", float.MaxValue, float.MaxValue, Vector3.zero);

        base.Add(GetExpWithBonusApplied(amount), useAnimation, fromPosition);
    }

    /// <summary>
    /// Each bonus is floored on its own and added to the base. With base 100, a GetExpGain of 0.2,
    /// the amulet and double experience, the result is 100 + 20 + 15 + 100 = 235.
    /// </summary>
    public double GetExpWithBonusApplied(double baseExp)
    {
        int totalExpGain = 0;
        totalExpGain += Mathf.FloorToInt((float)baseExp * Core.Instance.vipRewardManager.GetExpGain());

        if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.GraduationCap))
            totalExpGain += Mathf.FloorToInt((float)baseExp * 0.15f);

        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleExp))
            totalExpGain += (int)baseExp;

        return baseExp + totalExpGain;
    }

    public bool IsMaxLevel()
    {
        return SaveManager.playerData.playerLevel >= maxLevelCap;
    }

    public int GetLevel()
    {
        return SaveManager.playerData.playerLevel;
    }

    public void TriggerLevelUp(int newLevel)
    {
        Core.Instance.analyticsManager.TrackLevelUp(newLevel);

        if (LevelReached != null)
            LevelReached(this, newLevel);
    }

    public int GetExpNeeded()
    {
        // Rows are zero-based, so level 1 reads row 0 and level 80 reads row 79.
        return Google2u.PlayerLevel.Instance.Rows[GetLevel() - 1]._Exp;
    }
    
    public int GetValue()
    {
        return SaveManager.playerData.experience;
    }

    public delegate void LevelReachedHandler(object sender, int level);
    public event LevelReachedHandler LevelReached;
}
