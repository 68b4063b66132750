/*
 * Tracks VIP progress in SaveManager.playerData, saving after each change and raising an optional
 * callback. Per-level values come from the Google2u.VIPData rows. The spending requirement and
 * reward for the current level read row vipLevel, while the bonuses read row vipLevel − 1. At VIP
 * level 0 the bonuses therefore fall back to fixed values (180 for energy rate, 0 otherwise). The
 * level counts as maxed when vipLevel equals the row count.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPRewardManager : MonoBehaviour {

    public System.Action OnSpendingAdded;
    public System.Action OnVIPLevelIncreased;
    public System.Action OnVipWindowOpened;

    void Awake()
    {
        
    }

    // Add spending
    public void AddTotalSpending(float spending)
    {
        // The cast truncates, so 4.99 adds 4 to the stored integer total.
        SaveManager.playerData.totalSpending += (int)spending;
		SaveManager.SaveGame ();
        if (OnSpendingAdded != null)
            OnSpendingAdded();
    }

    // Increase VIP Level
    public void IncreaseVIPLevel()
    {
        // Increments with no claimable or max-level check; IsVIPClaimable provides that check.
        SaveManager.playerData.vipLevel++;
        SaveManager.SaveGame();
        if (OnVIPLevelIncreased != null)
            OnVIPLevelIncreased();
    }

    public bool IsVIPClaimable()
    {
        // Checked first because at max level GetSpendingNeeded would clamp to the last row and
        // could still report the level as claimable.
        if (IsLevelMaxed()) return false;

        return GetTotalSpending() >= GetSpendingNeeded();
    }

    // Check if current level is at max level
    public bool IsLevelMaxed()
    {
        // Uses equality, so a vipLevel above the row count does not count as maxed.
        return (SaveManager.playerData.vipLevel == Singleton<Core>.Instance.vipRewardManager.GetTotalLevel());
    }

    // Get current VIP Level
    public int GetVIPLevel()
    {
        return SaveManager.playerData.vipLevel;
    }

    // Get Total Spending
    public float GetTotalSpending()
    {
        return SaveManager.playerData.totalSpending;
    }

    // Get total max level
    public int GetTotalLevel()
    {
        return Google2u.VIPData.Instance.Rows.Count;
    }

    // Get spending needed (from current level)
    public int GetSpendingNeeded(int level)
    {
        // A negative level needs 0; levels past the table are clamped to the last row.
        if (level < 0) return 0;

        level = Mathf.Clamp(level, 0, GetTotalLevel() - 1);
        return Google2u.VIPData.Instance.Rows[level]._SpendingNeeded;
    }
    public int GetSpendingNeeded()
    {
        return GetSpendingNeeded(SaveManager.playerData.vipLevel);
    }

    // Energy Restore Rate bonus
    public float GetEnergyRate(int level)
    {
        // The −1 passed for VIP level 0 lands here and yields 180.
        if (level < 0) return 180;

        level = Mathf.Clamp(level, 0, GetTotalLevel() - 1);
        return Google2u.VIPData.Instance.Rows[level]._EnergyRestoreRate;
    }
    public float GetEnergyRate()
    {
        // VIP level 1 reads row 0; level 0 passes −1 and gets the fallback value.
        return GetEnergyRate(SaveManager.playerData.vipLevel - 1);
    }

    // Exp gain bonus
    public float GetExpGain(int level)
    {
        if (level < 0) return 0;

        level = Mathf.Clamp(level, 0, GetTotalLevel() - 1);
        return Google2u.VIPData.Instance.Rows[level]._ExpAdd;
    }
    public float GetExpGain()
    {
        return GetExpGain(SaveManager.playerData.vipLevel - 1);
    }

    // Max Energy Gains bonus
    public float GetMaxEnergyGain(int level)
    {
        if (level < 0) return 0;

        level = Mathf.Clamp(level, 0, GetTotalLevel() - 1);
        return Google2u.VIPData.Instance.Rows[level]._MaxEnergyAdd;
    }
    public float GetMaxEnergyGain()
    {
        return GetMaxEnergyGain(SaveManager.playerData.vipLevel - 1);
    }

    // Drop chance gains bonus
    public float GetDropChanceGain(int level)
    {
        if (level < 0) return 0;

        level = Mathf.Clamp(level, 0, GetTotalLevel() - 1);
        return Google2u.VIPData.Instance.Rows[level]._DropRareItemAdd;
    }
    public float GetDropChanceGain()
    {
        return GetDropChanceGain(SaveManager.playerData.vipLevel - 1);
    }

    // Reward obtained
    public List<string> GetLvUpReward(int level)
    {
        // Has no negative check; the clamp maps a negative level to row 0.
        level = Mathf.Clamp(level, 0, GetTotalLevel() - 1);
        return Google2u.VIPData.Instance.Rows[level]._Reward;
    }
    public List<string> GetLvUpReward()
    {
        // Reads the same row as GetSpendingNeeded().
        return GetLvUpReward(SaveManager.playerData.vipLevel);
    }

    // Show Window VIPReward
    public void ShowWindow()
    {
        // The callback runs before the window is loaded and shown.
        if (OnVipWindowOpened != null)
            OnVipWindowOpened();
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WVipReward");
    }
}
