/*
 * Tracks per-id use counts against limits in SaveManager.playerData.limitedItems. Daily and
 * monthly entries are reset when their cooldowns run out, and seasonal entries are reset when the
 * season changes. Each reset removes the matching entries, then AddLimitedLimitsIfNotExists
 * recreates one entry per LimitedItemID at count 0. It also adds seasonal redeem entries while the
 * seasonal daily task manager is active. Callers check stock and record uses through
 * TryAddCounter; the lookup methods throw when an id has no saved entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lean.Localization;
using Google2u;
using System.Linq;

public class LimitedItemManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by LimitedItemID ordinal together with limitTotal, so both arrays need one entry per
    /// enum value in the same order; each has 13.
    /// </summary>
    public static LimitedItemType[] limitedItemTypes = 
    {
        LimitedItemType.Daily,
        LimitedItemType.Daily,
        LimitedItemType.Monthly,
        LimitedItemType.Monthly,
        LimitedItemType.Monthly,
        LimitedItemType.Forever,
        LimitedItemType.Forever,
        LimitedItemType.Forever,
        LimitedItemType.SeasonalEvent,
        LimitedItemType.SeasonalEvent,
        LimitedItemType.SeasonalEvent,
        LimitedItemType.SeasonalEvent,
        LimitedItemType.Daily
    };

    /// <summary>
    /// Maximum uses per LimitedItemID ordinal, e.g. index 1 is Daily with 5 uses per day.
    /// </summary>
    public static int[] limitTotal = 
    {
        1,
        5,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        5,
        5,
        1,
        3
    };

    private void Start()
    {
        // Runs the reset check at startup; seasonal entries are cleared only if the season
        // changed.
        CheckForResetAndClean();

        if (Core.Instance.seasonalManager.isSeasonChanged)
        {
            ClearUnusedSeasonalLimitedItem();
        }
    }

    private void OnEnable()
    {
        Core.Instance.timeManager.OnDayChanged += CheckForResetAndClean;

        Core.Instance.seasonalManager.OnSeasonChanged += OnSeasonChanged;
    }

    private void OnDisable()
    {
        if (Core.isQuitting)
            return;

        Core.Instance.timeManager.OnDayChanged -= CheckForResetAndClean;

        Core.Instance.seasonalManager.OnSeasonChanged -= OnSeasonChanged;
    }

    public void CheckForResetAndClean()
    {
        CooldownID[] cooldownIds = 
        {
            CooldownID.DailyLimitedReset,
            CooldownID.MonthlyLimitedReset
        };

        LimitedItemType[] limitTypes = 
        {
            LimitedItemType.Daily,
            LimitedItemType.Monthly
        };

        float[] cooldownDurations = 
        {
            -1f, 
            -2f
        };

        for (int i = 0; i < cooldownIds.Length; i++)
        {
            // An expired cooldown is restarted before the entries are removed, so later calls in
            // the same period leave the entries alone.
            if (!Core.Instance.cooldownManager.IsOnCooldown(cooldownIds[i], true))
            {
                Core.Instance.cooldownManager.StartCooldown(cooldownIds[i], cooldownDurations[i]);
                // Walks backwards so RemoveAt does not shift entries not yet visited; saves after
                // each removal.
                for (int j = SaveManager.playerData.limitedItems.Count - 1; j >= 0; j--)
                {
                    if (SaveManager.playerData.limitedItems[j].type == limitTypes[i])
                    {
                        SaveManager.playerData.limitedItems.RemoveAt(j);
                        SaveManager.SaveGame();
                    }
                }
            }
        }
        // Runs even when nothing was reset, so ids with no entry yet are always filled in.
        AddLimitedLimitsIfNotExists();
    }

    void OnSeasonChanged(string currentSeason, string prevSeason)
    {
        ClearUnusedSeasonalLimitedItem();
    }

    public void ClearUnusedSeasonalLimitedItem()
    {
        for (int i = SaveManager.playerData.limitedItems.Count - 1; i >= 0; i--)
        {
            if (SaveManager.playerData.limitedItems[i].type == LimitedItemType.SeasonalEvent)
            {
                SaveManager.playerData.limitedItems.RemoveAt(i);
                SaveManager.SaveGame();
            }
        }
        AddLimitedLimitsIfNotExists();
    }

    public void AddLimitedLimitsIfNotExists()
    {
        int count = Utilities.GetEnumEntries<LimitedItemID>();
        for (int i = 0; i < count; i++)
        {
            string id = ((LimitedItemID)i).ToString();
            // Matched by enum name; an existing entry keeps its count and stored limit even if
            // limitTotal changes.
            if (!SaveManager.playerData.limitedItems.Any(data=> data.id == id))
            {
                SaveManager.playerData.limitedItems.Add(new LimitedItem(){ id = id, count = 0, limit = limitTotal[i], type = limitedItemTypes[i]});
                SaveManager.SaveGame();
            }
        }

        if (SeasonalManager.shouldUseSeasonal && Core.Instance.seasonalDailyTaskManager.isActive)
        {
            // Each seasonal redeem id gets its dictionary value as the limit.
            foreach (KeyValuePair<string, int> limitedItem in Core.Instance.seasonalDailyTaskManager.limitedRedeems)
            {
                if (!SaveManager.playerData.limitedItems.Any(data => data.id == limitedItem.Key))
                {
                    SaveManager.playerData.limitedItems.Add(new LimitedItem() { id = limitedItem.Key, count = 0, limit = limitedItem.Value, type = LimitedItemType.SeasonalEvent });
                    SaveManager.SaveGame();
                }
            }
        }

    }

    public int GetLimitedTotalCount(string id)
    {
        for (int i = 0; i < SaveManager.playerData.limitedItems.Count; i++)
        {
            if (SaveManager.playerData.limitedItems[i].id == id)
            {
                return SaveManager.playerData.limitedItems[i].limit;
            }
        }
        // A missing id throws instead of returning a default, so entries must exist before lookup.
        throw new System.Exception("limited id not found! id: " + id);
    }

    public int GetCurrentCount(string id)
    {
        for (int i = 0; i < SaveManager.playerData.limitedItems.Count; i++)
        {
            if (SaveManager.playerData.limitedItems[i].id == id)
            {
                return SaveManager.playerData.limitedItems[i].count;
            }
        }
        throw new System.Exception("limited id not found! id: " + id);
    }

    public LimitedItemType GetLimitedType(string id)
    {
        for (int i = 0; i < SaveManager.playerData.limitedItems.Count; i++)
        {
            if (SaveManager.playerData.limitedItems[i].id == id)
            {
                return SaveManager.playerData.limitedItems[i].type;
            }
        }
        throw new System.Exception("limited id not found id: " + id);
    }

    public int GetAvailableCount(string id)
    {
        // Remaining uses, e.g. limit 5 with count 3 gives 2.
        return GetLimitedTotalCount(id) - GetCurrentCount(id);
    }

    /// <summary>
    /// Only Daily and Monthly types have a reset cooldown; any other type throws.
    /// </summary>
    public string GetCooldownString(string id)
    {
        LimitedItemType limitType = GetLimitedType(id);

        if (limitType == LimitedItemType.Daily)
        {
            return Core.Instance.cooldownManager.GetCooldownString(CooldownID.DailyLimitedReset, true);
        }
        else if (limitType == LimitedItemType.Monthly)
        {
            return Core.Instance.cooldownManager.GetCooldownString(CooldownID.MonthlyLimitedReset, true);
        }
        else
            throw new System.Exception("Limited Item Type not registered in GetCooldownString: " + limitType);
    }

    public bool TryAddCounter(string id, int count = 1)
    {
        int currCount = 0;

        var limitedData = SaveManager.playerData.limitedItems.FirstOrDefault(data => data.id == id);
        if (limitedData != null)
        {
            currCount = limitedData.count;
        }

        // With no saved entry the limit comes from limitTotal when the id names a LimitedItemID;
        // otherwise it stays 0 and the request is refused.
        int limit = 0;
        LimitedItemID parsedId;
        if (limitedData != null)
        {
            limit = limitedData.limit;
        }
        else if (System.Enum.TryParse(id, out parsedId) && System.Enum.IsDefined(typeof(LimitedItemID), parsedId))
        {
            limit = limitTotal[(int)parsedId];
        }

        // Trace with limit 5 and count 3: a request of 2 succeeds and makes 5, while a request of
        // 3 is refused and the count stays 3.
        if (currCount < limit)
        {
            if(limitedData != null)
            {
                if (currCount + count > limit)
                {   //if count more than limit, return false
                    return false;
                }
                else
                {
                    limitedData.count += count;
                }
            }
            else
            { //if item id not found, create new data
                if (count > limit)
                {   //if count more than limit, return false
                    return false;
                }

                SaveManager.playerData.limitedItems.Add(new LimitedItem()
                {
                    id = id,
                    count = count,
                    limit = limit
                });
            }
            
            SaveManager.SaveGame();
            return true;
        }

        return false;
    }

    public bool IsStockAvailable(string id)
    {
        // Ids without a saved entry count as in stock, unlike the lookup methods, which throw.
        var limitedData = SaveManager.playerData.limitedItems.FirstOrDefault(data => data.id == id);

        if (limitedData != null)
        {
            int limit = limitedData.limit;
            return limitedData.count < limit;
        }

        return true;
    }
}
