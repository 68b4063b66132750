/*
 * Handles the player's treasure chests. Add stores chests in the saved list of up to seven, and
 * any overflow goes to a pending list that, after a short DOTween delay, opens the chest window.
 * Three working slots each map to their own cooldown from Chest1 onward, and that cooldown drives
 * the claimable check, the time left and the gem cost of opening early. GetOpenDuration builds a
 * chest's opening time from its TreasureChest table row and its level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class ChestManager : MonoBehaviour
{
    #region Vars

    public const int CHEST_CAPACITY = 7;
    public const int WORKING_CHEST_CAPACITY = 3;
    /// <summary>
    /// One gem skips this much of the remaining cooldown.
    /// </summary>
    public const int COOLDOWN_PER_GEM = 300;

    public List<ChestData> pendingChestsToAdd;
    Tween checkPendingChestsDelayedCall;

    #endregion

    #region Unity

    void Awake()
    {
        pendingChestsToAdd = new List<ChestData>();
    }
    #endregion

    #region ChestManager

    public event TreasureChestOpenedHandler TreasureChestOpened; //event (can take in parameters if needed)
    public delegate void TreasureChestOpenedHandler(object sender);

    public void Add(ChestData data, int amount = 1, bool useAnim = true)
    {
        for(int i = 0; i < amount; i++) {
            if(IsChestFull()) {
                // When storage is full the chest is queued instead of stored; each overflow kills
                // any earlier delayed call, so the window opens once, half a second after the last
                // one.
                pendingChestsToAdd.Add(data);

                if(checkPendingChestsDelayedCall != null) {
                    checkPendingChestsDelayedCall.Kill(false);
                }

                checkPendingChestsDelayedCall = DOVirtual.DelayedCall(0.5f, () => {
                    CheckForPendingChests();
                });
            }
            else {
                if(data.level == 0) {
                    // Level 0 means no level has been set; Random.Range with int bounds excludes
                    // its upper bound, so the level is 1 to 5.
                    data.level = UnityEngine.Random.Range(1, 5 + 1);
                }

			    SaveManager.playerData.currentChests.Add(data);
			    SaveManager.SaveGame(true, false, false);
            }
        }

        if(useAnim) {
            // The text shows the requested amount, including chests that were queued instead of
            // stored.
            Core.Instance.tooltipManager.ShowGotSomethingText("+ " + amount + " " + Utilities.GetIcon(data.id.ToString().ToLower() + "_chest"), Vector2.zero, Color.green, 24);
        }
    }

    public bool IsAnyChestClaimable()
    {
        for (int i = 0; i < WORKING_CHEST_CAPACITY; i++)
        {
            bool exist = SaveManager.playerData.workingChests[i] != null;
            if (exist)
            {
                bool isOpened = SaveManager.playerData.workingChests[i].isOpened;
                CooldownID cooldownId = CooldownID.Chest1 + i;
                bool onCooldown = Core.Instance.cooldownManager.IsOnCooldown(cooldownId);
                // A working slot can be claimed once it has been opened and its cooldown has run
                // out.
                if (isOpened && !onCooldown)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsChestFull()
    {
        if (SaveManager.playerData.currentChests.Count >= CHEST_CAPACITY)
        {
            return true;
        }
        return false;
    }

    public int GemsNeededForOpenChest(int workingChestIdx)
    {
        CooldownID cooldownId = CooldownID.Chest1 + workingChestIdx;
        // Rounds up, so any part of a block costs a full gem: 301 remaining gives 2 gems.
        return (int)Math.Ceiling(Core.Instance.cooldownManager.GetCooldown(cooldownId) / (double)COOLDOWN_PER_GEM);
    }

    public void OpenWindow()
    {
        Core.Instance.windowManager.ShowWindow("Home/WTreasureChest");
    }

    public void TriggerChestOpened()
    {
        if (TreasureChestOpened != null) TreasureChestOpened(true); //call it
    }

    public void CheckForPendingChests() {

        // Clears the handle so the next overflow in Add does not kill a tween that has already
        // finished.
        checkPendingChestsDelayedCall = null; // Remove reference from DOTween

        if (pendingChestsToAdd.Count > 0) {
            OpenWindow();
        }
    }

    public void ClearPendingChests() {
        pendingChestsToAdd.Clear();
    }

    public int GetOpenChestTimeLeft(int workingChestIdx) {
        CooldownID cooldownId = CooldownID.Chest1 + workingChestIdx;

        return (int)Core.Instance.cooldownManager.GetCooldown(cooldownId);
    }

    public static float GetOpenDuration(ChestData chestData) {
        ChestID id = chestData.id;
        int orderID = (int)id;
        int chestLevel = chestData.level;

        float baseDuration = Google2u.TreasureChest.Instance.Rows[orderID]._Duration;
        float result = baseDuration;

        if(!IsEventChest(id)) {
            // Each level above 1 adds a third of the base time: base 90 at level 4 gives 90 + 3 ×
            // 30 = 180. Event chests always keep the base time.
            result += (chestLevel - 1) * (baseDuration / 3.0f);
        }

        return result;
    }

    public static bool IsEventChest(ChestID chestId) {
        return Google2u.TreasureChest.Instance.Rows[(int)chestId]._IsEventChest;
    }

    #endregion
}
