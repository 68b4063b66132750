/*
 * Drives the treasure chest window: a queue of chests plus a fixed number of working slots, each
 * of which unlocks one chest on a cooldown. State lives in SaveManager.playerData (currentChests
 * and workingChests) and in cooldownManager, where slot n uses CooldownID Chest1 + n. Each click
 * changes that state and then redraws through UpdateAllWorkingChestInfo and
 * UpdateCurrentChestInfo. UpdateWorkingChestInfo records which action each slot's button performs,
 * and OnButtonClick dispatches on that record. UpdateChestTimers repeats every second to keep
 * countdowns and gem prices live, and UpdateChestSkeleton shows a Spine chest for each filled
 * slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using TMPro;
using DG.Tweening;
using Lean.Localization;

public class WTreasureChest : MonoBehaviour
{
    public Material skeletonGraphicMaterial;

    /// <summary>
    /// These inspector arrays are indexed by slot: currentChestImages needs CHEST_CAPACITY entries,
    /// and each working array needs WORKING_CHEST_CAPACITY entries.
    /// </summary>
    public Image[] currentChestImages;
    public Button[] workingCloseButtons;
    public TextMeshProUGUI[] workingTimerTexts;
    public Button[] workingButtons;
    public TextMeshProUGUI[] workingButtonTexts;
    public Image[] workingButtonImages;

    public TextMeshProUGUI descText;

    // Chest skeleton-related
    private SkeletonGraphic[] skeletons;
    /// <summary>
    /// Spine data cached per chest id, so each chest type is loaded from Resources at most once per
    /// window instance.
    /// </summary>
    private Dictionary<int, SkeletonDataAsset> skeletonDataAssets;
    /// <summary>
    /// Action key per slot, one of start_unlock, open_now or claim_reward, written by
    /// UpdateWorkingChestInfo and read by OnButtonClick; it stays null until the slot is first
    /// drawn with a chest.
    /// </summary>
    private string[] workingButtonTextIDs;

    /// <summary>
    /// Anchored-position offsets indexed by chest id, parallel to chestFileNames; only id 6 is
    /// shifted, by -10 on x and +10 on y.
    /// </summary>
    private float[] chestPosXOffset = new float[] { 0, 0, 0, 0, 0, 0, -10, 0 };
    private float[] chestPosYOffset = new float[] { 0, 0, 0, 0, 0, 0, +10, 0 };
    /// <summary>
    /// Attachments on these slots are cleared on every chest skeleton so those parts are not drawn;
    /// names a skeleton lacks are skipped.
    /// </summary>
    private string[] slotsToDeleteFromSkeleton = new string[] { "key top", "roof 2", "roof 3", "atap 2", "atap 3" };
    private const float SKELETON_SCALE = 0.25f;

    /// <summary>
    /// Indexed by chest id, which selects both the Spine resource name and the offsets above, so
    /// the order must follow the chest id values.
    /// </summary>
    public static string[] chestFileNames = new string[]
    {
        "wooden box",
        "silver box",
        "golden box",
        "platinum box",
        "halloween box",
        "thanksgiving box",
        "christmas box",
        "valentine box"
    };

    private static System.Action cachedAction;

    private void Awake()
    {
        // One entry per working slot; the skeleton objects themselves are created lazily in
        // UpdateChestSkeleton.
        skeletons = new SkeletonGraphic[ChestManager.WORKING_CHEST_CAPACITY];
        skeletonDataAssets = new Dictionary<int, SkeletonDataAsset>();
        workingButtonTextIDs = new string[ChestManager.WORKING_CHEST_CAPACITY];
    }

    private void Start()
    {
        UpdateCurrentChestInfo();
        UpdateAllWorkingChestInfo();
        UpdateDescriptionText();

        // Invoked by name, once immediately and then every second; renaming UpdateChestTimers
        // would stop the countdown without a compile error.
        InvokeRepeating("UpdateChestTimers", 0, 1);
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            // On regaining focus, all slots are redrawn one frame later through RefreshCor, which
            // is also started by name.
            StartCoroutine("RefreshCor");
        }
    }

    IEnumerator RefreshCor()
    {
        yield return null;
        UpdateAllWorkingChestInfo();
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        // Button names carry a slot digit one character after the prefix: for current_2, index 8
        // reads 2; delete uses index 7 and working uses index 8. Only one digit is read, and a
        // non-digit gives -1.
        if (btnName.StartsWith("current"))
        {
            int idx = (int)Char.GetNumericValue(btnName[8]);
            // Finds the first empty working slot; -1 means every slot is occupied.
            int newWorkingChestIdx = -1;
            for (int i = 0; i < ChestManager.WORKING_CHEST_CAPACITY; i++)
            {
                if (SaveManager.playerData.workingChests[i] == null)
                {
                    newWorkingChestIdx = i;
                    break;
                }
            }

            // Nothing moves when the clicked queue position holds no chest or no working slot is
            // free.
            if (idx >= SaveManager.playerData.currentChests.Count || newWorkingChestIdx < 0) return;

            ChestData newWorkingChestData = SaveManager.playerData.currentChests[idx];
            SaveManager.playerData.currentChests.Remove(newWorkingChestData);
            SaveManager.playerData.workingChests[newWorkingChestIdx] = new WorkingChestData
            {
                chest = newWorkingChestData,
            };

            // Slot n uses cooldown Chest1 + n, so ending it here clears any leftover timer
            // from the chest that was in this slot before.
            CooldownID cid = CooldownID.Chest1 + newWorkingChestIdx;
            Singleton<Core>.Instance.cooldownManager.EndCooldown(cid);

            // If there are pending chests, add it to the slot
            if (Singleton<Core>.Instance.chestManager.pendingChestsToAdd.Count > 0)
            {
                // The freed queue spot goes to the oldest pending chest, index 0 first, and the
                // description is redrawn for the shorter pending list.
                Singleton<Core>.Instance.chestManager.Add(Singleton<Core>.Instance.chestManager.pendingChestsToAdd[0]);
                Singleton<Core>.Instance.chestManager.pendingChestsToAdd.RemoveAt(0);
                UpdateDescriptionText();
            }

            // This redraw creates the slot's skeleton, which the next two lines need; the chest
            // then pops from a stretched 0.275 by 0.325 back to SKELETON_SCALE over half a second.
            UpdateAllWorkingChestInfo();
            UpdateCurrentChestInfo();
            skeletons[newWorkingChestIdx].transform.localScale = new Vector3(.275f, .325f, 1);
            skeletons[newWorkingChestIdx].transform.DOScale(Vector3.one * SKELETON_SCALE, .5f).SetEase(Ease.OutBounce);
            SaveManager.SaveGame();
        }
        else if (btnName.StartsWith("delete"))
        {
            int idx = (int)Char.GetNumericValue(btnName[7]);
            // Returns the slot's chest to the end of the queue and frees the slot; its cooldown is
            // not touched here and is ended when the slot is next filled.
            SaveManager.playerData.currentChests.Add(SaveManager.playerData.workingChests[idx].chest);
            SaveManager.playerData.workingChests[idx] = null;
            SaveManager.SaveGame();

            UpdateAllWorkingChestInfo();
            UpdateCurrentChestInfo();
        }
        else if (btnName.StartsWith("working"))
        {
            int idx = (int)Char.GetNumericValue(btnName[8]);
            CooldownID cid = CooldownID.Chest1 + idx;

            // The action comes from what the slot last displayed, not from fresh state, so
            // UpdateWorkingChestInfo must already have drawn this slot.
            switch (workingButtonTextIDs[idx])
            {
                case "start_unlock":
                    WorkingChestData workingChestData = SaveManager.playerData.workingChests[idx];
                    // isOpened marks that unlocking has begun, and the cooldown length comes from
                    // GetOpenDuration for this chest.
                    workingChestData.isOpened = true;
                    Singleton<Core>.Instance.cooldownManager.StartCooldown(cid, ChestManager.GetOpenDuration(workingChestData.chest));
                    UpdateAllWorkingChestInfo();
                    break;
                case "open_now":
                    // Gems are taken only if TrySubtract succeeds; ending the cooldown then lets
                    // the redraw show the claim state.
                    int price = Singleton<Core>.Instance.chestManager.GemsNeededForOpenChest(idx);
                    bool isSubtracted = Singleton<Core>.Instance.gemsManager.TrySubtract(price, true);
                    if (isSubtracted)
                    {
                        Singleton<Core>.Instance.cooldownManager.EndCooldown(cid);
                        UpdateAllWorkingChestInfo();
                    }
                    break;
                case "claim_reward":
                    // Stops the punch-scale tween started when the slot became claimable.
                    DOTween.Kill(workingButtons[idx].transform);
                    ClaimReward(idx);
                    break;
            }
        }
        else
        {
            switch (btnName)
            {
                case "close":
                    // With chests waiting in pendingChestsToAdd, closing asks first because
                    // OnWindowClosed discards them; the confirm callback calls CloseActiveWindow
                    // and the other callback is null.
                    if (Singleton<Core>.Instance.chestManager.pendingChestsToAdd.Count > 0)
                    {
                        Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(
                            LeanLocalization.GetTranslationText("confirm"),
                            LeanLocalization.GetTranslationText("confirm_discard_chest"),
                            () =>
                            {
                                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                            },
                            null));
                    }
                    else
                    {
                        Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                    }
                    break;
            }

        }
    }

    public void ClaimReward(int idx)
    {
        // The slot data is deep-copied before the slot is cleared, so the reward window still
        // receives the chest after the save no longer holds it.
        WorkingChestData workingChestData = Utilities.DeepCopy(SaveManager.playerData.workingChests[idx]);
        SaveManager.playerData.workingChests[idx] = null;
        Singleton<Core>.Instance.chestManager.TriggerChestOpened();
        // The redraw runs before the reward window opens, and the slot's skeleton is then handed
        // to that window as chestSkele.
        UpdateAllWorkingChestInfo();
        Singleton<Core>.Instance.windowManager.ShowWindow("Home/WChestRewardInfo", new WChestRewardInfoData() { chestData = workingChestData.chest, chestSkele = skeletons[idx] });
        Singleton<Core>.Instance.notificationsManager.UpdateNotification(NotificationsID.Chest);
    }

    public void UpdateChestSkeleton(int idx, bool isChestOpened)
    {
        if (SaveManager.playerData.workingChests[idx] != null)
        {
            // The chest id indexes chestFileNames and both offset arrays, so it must lie between 0
            // and 7.
            int chestID = (int)SaveManager.playerData.workingChests[idx].chest.id;
            if (!skeletonDataAssets.ContainsKey(chestID))
            {
                skeletonDataAssets[chestID] = Resources.Load<SkeletonDataAsset>("HomeScene/Chest Skeletons/" + chestFileNames[chestID] + "_SkeletonData");
            }

            // Created once per slot under the timer text's parent; as the first sibling, it is
            // drawn behind the slot's other UI.
            if (skeletons[idx] == null)
            {
                GameObject go = new GameObject("Skeleton Graphic");
                skeletons[idx] = go.AddComponent<SkeletonGraphic>();
                skeletons[idx].transform.SetParent(workingTimerTexts[idx].transform.parent, false);
                skeletons[idx].material = skeletonGraphicMaterial;
                skeletons[idx].transform.SetAsFirstSibling();
            }

            // Rebuilt only when the slot's chest type changes: scale and position are reset, the
            // old skeleton is cleared, and the new data is initialized with overwrite.
            if (skeletons[idx].skeletonDataAsset != skeletonDataAssets[chestID])
            {
                skeletons[idx].rectTransform.localScale = Vector3.one * SKELETON_SCALE;
                skeletons[idx].rectTransform.anchoredPosition = new Vector2(chestPosXOffset[chestID], chestPosYOffset[chestID]);

                skeletons[idx].Clear();
                skeletons[idx].skeletonDataAsset = skeletonDataAssets[chestID];
                skeletons[idx].Initialize(true);
            }

            // Must follow any rebuild, because Initialize restores the default attachments.
            for (int i = 0; i < slotsToDeleteFromSkeleton.Length; i++)
            {
                Spine.Slot tempSlot = skeletons[idx].Skeleton.FindSlot(slotsToDeleteFromSkeleton[i]);
                if (tempSlot != null)
                {
                    tempSlot.Attachment = null;
                }
            }
            skeletons[idx].gameObject.SetActive(true);

            // Opened chests loop the lock animation on track 0 at 0.9 speed; it is set again on
            // every redraw, which restarts it.
            if (isChestOpened)
            {
                var trackEntry = skeletons[idx].AnimationState.SetAnimation(0, "lock", true);
                trackEntry.timeScale = 0.9f;
            }
        }
        else if (skeletons[idx] != null && Singleton<Core>.Instance.windowManager.currentActiveWindow != null && Singleton<Core>.Instance.windowManager.currentActiveWindow.name != "WChestRewardInfo")
        {
            // An emptied slot hides its skeleton, except while the active window is
            // WChestRewardInfo, which ClaimReward hands that skeleton to.
            skeletons[idx].gameObject.SetActive(false);
        }
    }

    public void UpdateAllWorkingChestInfo()
    {
        for (int i = 0; i < ChestManager.WORKING_CHEST_CAPACITY; i++)
        {
            UpdateWorkingChestInfo(i);
        }
    }

    public void UpdateWorkingChestInfo(int idx)
    {
        bool isEmpty = (SaveManager.playerData.workingChests[idx] == null);
        bool isChestOpened = !isEmpty && SaveManager.playerData.workingChests[idx].isOpened;
        string timerText = "0s";
        CooldownID cid = CooldownID.Chest1 + idx;
        if (!isEmpty)
        {
            timerText = Singleton<Core>.Instance.cooldownManager.GetCooldownString(cid);
        }
        // isTimeFinished is true while the cooldown string is not zero seconds, that is, while
        // unlock time is still left; empty slots keep the default 0s text.
        bool isTimeFinished = timerText != "0" + LeanLocalization.GetTranslationText("second_suffix");

        // The delete button shows only for a filled slot that has not started unlocking and whose
        // timer reads zero, and only while chestManager.IsChestFull is false.
        workingCloseButtons[idx].gameObject.SetActive(!isEmpty && !isChestOpened && !isTimeFinished
            && !Singleton<Core>.Instance.chestManager.IsChestFull());

        workingTimerTexts[idx].gameObject.SetActive(!isEmpty);
        workingButtons[idx].gameObject.SetActive(!isEmpty);

        if (!isEmpty)
        {
            // Set button text
            if (!isTimeFinished && !isChestOpened)
            {
                // If it hasn't started, show "Start Unlocking"

                float t = ChestManager.GetOpenDuration(SaveManager.playerData.workingChests[idx].chest) * 60;
                // t is GetOpenDuration times 60, so a duration of 5 passes 300; this shows the
                // full unlock time before unlocking starts.
                workingTimerTexts[idx].text = Singleton<Core>.Instance.cooldownManager.GetCooldownTextFromTimeLeft(t);
                workingButtons[idx].image.sprite = Singleton<Core>.Instance.windowAtlas["btn_yellow"];
                workingButtonTexts[idx].SetText(LeanLocalization.GetTranslationText("start_unlock"));

                workingButtonTextIDs[idx] = "start_unlock";
            }
            else if (isTimeFinished)
            {
                // If chest timer is still running, show "Open Now"

                UpdateChestTimers();
                // The UpdateChestTimers call above fills the timer, price and button color at once
                // instead of waiting up to a second for the next tick.
                workingButtonTextIDs[idx] = "open_now";
            }
            else if (isChestOpened)
            {
                // If chest has been opened, show "COLLECT REWARD!"

                workingTimerTexts[idx].SetText(LeanLocalization.GetTranslationText("open_chest"));
                workingButtons[idx].image.sprite = Singleton<Core>.Instance.windowAtlas["btn_light_green"];
                workingButtonTexts[idx].SetText(LeanLocalization.GetTranslationText("claim_reward"));
                workingButtonTextIDs[idx] = "claim_reward";
                // Scale is reset and any running tween killed before a new punch tween starts, so
                // repeated redraws neither stack tweens nor leave the button mid-scale.
                workingButtons[idx].transform.localScale = Vector3.one;
                DOTween.Kill(workingButtons[idx].transform);

                Utilities.TweenPunchScaleButton(workingButtons[idx].transform);
            }
        }

        // Also runs for empty slots, which is how a cleared slot's skeleton gets hidden.
        UpdateChestSkeleton(idx, isChestOpened);
    }

    public void UpdateCurrentChestInfo()
    {
        for (int i = 0; i < ChestManager.CHEST_CAPACITY; i++)
        {
            if (i < SaveManager.playerData.currentChests.Count)
            {
                // The sprite key is the lowercase chest id plus _chest, and the image is fitted
                // into 70 by 70 after taking its native size.
                currentChestImages[i].sprite = Singleton<Core>.Instance.iconsAtlas[SaveManager.playerData.currentChests[i].id.ToString().ToLower() + "_chest"];
                currentChestImages[i].SetNativeSize();
                Utilities.FitImageIntoRect(currentChestImages[i], 70, 70);
                currentChestImages[i].enabled = true;
            }
            else
            {
                // Queue positions beyond the stored chests keep their old sprite but are disabled.
                currentChestImages[i].enabled = false;
            }
        }
    }

    private void UpdateChestTimers()
    {
        for (int i = 0; i < ChestManager.WORKING_CHEST_CAPACITY; i++)
        {
            CooldownID cid = CooldownID.Chest1 + i;
            // Only filled slots whose timer text is visible are updated.
            if (SaveManager.playerData.workingChests[i] != null && workingTimerTexts[i].IsActive())
            {
                if (Singleton<Core>.Instance.cooldownManager.IsOnCooldown(cid))
                {
                    workingTimerTexts[i].SetText(Singleton<Core>.Instance.cooldownManager.GetCooldownString(cid));
                    int price = Singleton<Core>.Instance.chestManager.GemsNeededForOpenChest(i);
                    // While counting down, the button shows the current gem price and turns blue
                    // if the player has enough gems, red if not.
                    workingButtonTexts[i].SetText(LeanLocalization.GetTranslationText("open_now") + " -" + Utilities.GetIcon("gem") + price);
                    workingButtonImages[i].sprite = Singleton<Core>.Instance.windowAtlas[
                        Singleton<Core>.Instance.gemsManager.HasAmount(price) ? "btn_blue" : "btn_red"];
                }
                else
                {
                    // When an opened chest's cooldown has run out, the slot is redrawn once to
                    // switch it to claim_reward; the id check stops later ticks from redrawing it
                    // again.
                    if (SaveManager.playerData.workingChests[i].isOpened && !workingButtonTextIDs[i].Equals("claim_reward"))
                    {
                        UpdateWorkingChestInfo(i);
                    }
                }
            }
        }
    }

    private void UpdateDescriptionText()
    {
        int count = Singleton<Core>.Instance.chestManager.pendingChestsToAdd.Count;
        if (count > 0)
        {
            string[] images = new string[count];
            for (int i = 0; i < count; i++)
            {
                images[i] = Utilities.GetIcon(Singleton<Core>.Instance.chestManager.pendingChestsToAdd[i].id.ToString().ToLower() + "_chest");
            }

            // {0} is filled with Replace rather than string.Format, and all pending chest icons
            // are joined by spaces inside a 200% size tag; two chests give <size=200%>A B</size>.
            descText.text = LeanLocalization.GetTranslationText("full_slot_info").Replace("{0}", "<size=200%>" + string.Join(" ", images) + "</size>");
        }
        else
        {
            descText.text = LeanLocalization.GetTranslationText("treasure_chest_info");
        }
    }

    void OnWindowClosed()
    {
        // Kills skeleton and button tweens for every slot as the window closes.
        for (int i = 0; i < ChestManager.WORKING_CHEST_CAPACITY; i++)
        {
            if (skeletons[i] != null)
            {
                DOTween.Kill(skeletons[i].transform);
            }
            DOTween.Kill(workingButtons[i].transform);
        }

        // Discard pending chests
        Singleton<Core>.Instance.chestManager.ClearPendingChests();
    }
}
