/*
 * Shows a window listing each day that has a check-in reward, plus one button that claims them
 * all. Refresh rebuilds the list from the saved reward entries and asks checkInRewardManager which
 * days carry rewards. It also recolors the claim button by how many rewards can be claimed.
 * Refresh runs when the window opens, on each day change while the window is enabled, and after a
 * claim. OnButtonClick reads the sprite that Refresh chose to decide between claiming and closing.
 */
using DG.Tweening;
using Lean.Localization;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WCheckInReward : MonoBehaviour
{
    public Transform contentTr;
    public Button claimButton;
    public TextMeshProUGUI claimButtonText;
    public TextMeshProUGUI descriptionText;
    public GameObject checkInRewardItemPf;
    
    /// <summary>
    /// Pool of item objects created on demand by GetItemGO and reused across refreshes; entries
    /// beyond the current count are hidden, never destroyed.
    /// </summary>
    public List<GameObject> itemControllers = new List<GameObject>();

    private void Awake()
    {
        Singleton<Core>.Instance.SetUnblockableObject(gameObject);
        // Stays hidden until Refresh finds at least one reward day.
        claimButton.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        TimeManager timeManager = Singleton<Core>.Instance.timeManager;
        timeManager.OnDayChanged += Refresh;
    }

    private void OnDisable()
    {
        // Skipped while the application is quitting, so no Core lookup happens during shutdown.
        if (Core.isQuitting) return;

        TimeManager timeManager = Singleton<Core>.Instance.timeManager;
        timeManager.OnDayChanged -= Refresh;
    }

    private void OnWindowOpened()
    {
        Refresh();
    }

    private void Refresh()
    {
        // Starting from MaxValue and MinValue means an empty checkInRewards list leaves earliest
        // after latest, so the day loop never runs and the no_rewards text shows.
        DateTime earliestDate = DateTime.MaxValue;
        DateTime latestDate = DateTime.MinValue;
        foreach (CheckInRewardData checkInRewardData in SaveManager.playerData.checkInRewards)
        {
            if (checkInRewardData.startDate < earliestDate)
            {
                earliestDate = checkInRewardData.startDate;
            }

            // The last day of an entry is inclusive: a start day D with totalDays 7 ends on D+6.
            DateTime endDate = checkInRewardData.startDate.AddDays(checkInRewardData.totalDays - 1);
            if (endDate > latestDate)
            {
                latestDate = endDate;
            }
        }

        int iterator = 0;
        // Walks one day at a time and skips days without rewards, so iterator counts only shown
        // items and fills the pool densely from index 0.
        for (DateTime i = earliestDate; i <= latestDate; i = i.AddDays(1))
        {
            if (Singleton<Core>.Instance.checkInRewardManager.GetRewardsOnDate(i).Count <= 0) continue;

            GameObject itemGo = GetItemGO(iterator);
            itemGo.SetActive(true);
            CheckInRewardItemController item = itemGo.GetComponent<CheckInRewardItemController>();
            item.Init(i);
            iterator++;
        }

        // Hides pooled items left over from an earlier, longer list.
        for (int i = iterator; i < itemControllers.Count; i++)
        {
            itemControllers[i].SetActive(false);
        }

        int totalReward = Singleton<Core>.Instance.checkInRewardManager.GetTotalRewardAvailable();
        if (totalReward > 0)
        {
            claimButton.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_blue"];
            if (totalReward > 1)
                claimButtonText.text = LeanLocalization.GetTranslationText("claim_all");
            else
                claimButtonText.text = LeanLocalization.GetTranslationText("claim");
        }
        else
        {
            claimButton.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_red"];
            claimButtonText.text = LeanLocalization.GetTranslationText("claimed_reward");
        }

        if (iterator <= 0)
        {
            descriptionText.gameObject.SetActive(true);
            descriptionText.text = LeanLocalization.GetTranslationText("no_rewards");
        }
        else
        {
            claimButton.gameObject.SetActive(true);
        }
    }

    private GameObject GetItemGO(int idx)
    {
        // Refresh asks for indices in order 0, 1, 2, so a newly instantiated item is always
        // appended at exactly idx.
        if (itemControllers.Count > idx)
        {
            return itemControllers[idx];
        }
        else
        {
            GameObject go = Instantiate(checkInRewardItemPf, contentTr, false);
            itemControllers.Add(go);
            return go;
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;
            case "claim":
                // The sprite Refresh set encodes the state: blue means rewards are claimable, so
                // claim and redraw; red means nothing is left, so the button closes the window.
                // This relies on the atlas sprite's name matching its key.
                if (claimButton.image.sprite.name == "btn_blue")
                {
                    Singleton<Core>.Instance.checkInRewardManager.ClaimAllAvailableReward();
                    Refresh();
                }
                else
                {
                    Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                }
                break;
        }
    }

    private void OnWindowClosed()
    {
        Singleton<Core>.Instance.RemoveUnblockableObject(gameObject);
    }
}
