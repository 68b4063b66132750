/*
 * Renders the seasonal daily-task window: one item per task with its rewards, the row of
 * complete-all rewards, and a progress bar of the seasonal item count against a target. Start
 * draws everything, subscribes to the task and seasonal managers' events and starts a
 * once-a-second countdown. OnDestroy removes the same handlers unless the game is quitting. Most
 * events only redraw the overall progress section; the end of a reset rebuilds the whole window.
 * All data are read from Core.Instance.seasonalDailyTaskManager and SaveManager.playerData rather
 * than kept here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;
using Elvevan.HM4.QuestSystem;
using SimpleJSON;

public class WSeasonalDailyTask : MonoBehaviour {
    public TextMeshProUGUI timeLeftText;
    public TextMeshProUGUI seasonalItemPanelText;
    public GameObject dailyTaskTab;
    public GameObject tabContentTask;
    public GameObject taskItemContainer;
    public GameObject completeAllContainer;
    public TextMeshProUGUI completeAllText;
    public GameObject completeAllRewardsContainer;
    public GameObject completeAllClaimButton;
    public GameObject completeAllCheckImage;
    public TextMeshProUGUI redeemInfoText;
    public GameObject tabsContainer;
    public Slider dailyTasksProgress;
    public TextMeshProUGUI dailyTasksProgressTxt;
    /// <summary>
    /// Maps each task key to its spawned item so that the rewards loop in RenderAll can find it.
    /// Entries are overwritten on each rebuild, never removed.
    /// </summary>
    private Dictionary<int, GameObject> taskItemsDict = new Dictionary<int, GameObject>();
    private List<SeasonalRedeemItemController> redeemItemControllers = new List<SeasonalRedeemItemController>();

    void Start() {
        RenderAll();
        // The handler reads only the current amount, so -1 stands in for the unused previous
        // value.
        UpdateSeasonalItemPanel(SaveManager.playerData.seasonalItemCount, -1);

        Core.Instance.seasonalDailyTaskManager.RewardsClaimed += RewardsClaimedHandler;
        Core.Instance.seasonalDailyTaskManager.OverallTaskCompleted += RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskDecompleted += RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskRewardsClaimed += RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.ResetEnded += ResetEndedHandler;
        Core.Instance.seasonalManager.OnSeasonalItemChanged += UpdateSeasonalItemPanel;
        Core.Instance.seasonalManager.OnSeasonalItemChanged += OnSeasonalItemChanged;

        // Unity looks the method up by its name string, so renaming UpdateTimeLeft stops the timer
        // without a compile error. A zero delay fills the text at once.
        InvokeRepeating("UpdateTimeLeft", 0f, 1f);
    }

    private void ResetEndedHandler() {
        Core.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("dailytask_reset_info"));
        RenderAll();
    }

    void OnDestroy() {
        // if the game is quiting, don't bother
        if (Core.isQuitting) {
            return;
        }

        Core.Instance.seasonalDailyTaskManager.RewardsClaimed -= RewardsClaimedHandler;
        Core.Instance.seasonalDailyTaskManager.OverallTaskCompleted -= RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskDecompleted -= RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskRewardsClaimed -= RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.ResetEnded -= ResetEndedHandler;
        Core.Instance.seasonalManager.OnSeasonalItemChanged -= UpdateSeasonalItemPanel;
        Core.Instance.seasonalManager.OnSeasonalItemChanged -= OnSeasonalItemChanged;
    }

    private void UpdateTimeLeft() {
        // The countdown runs toward endDate plus one day, measured from the current UTC time.
        string cooldownText = Core.Instance.cooldownManager.GetCooldownTextFromTimeLeft(Core.Instance.seasonalManager.endDate.AddDays(1).Subtract(DateTime.UtcNow));
        timeLeftText.text = "Event will end in " + cooldownText;
    }

    private void RenderAll() {
        // clear the seasonal daily tasks in the task panel
        var childCount = taskItemContainer.transform.childCount;
        // Destroy takes effect at the end of the frame, so the old items stay children until then
        // and the new ones are appended after them.
        for (int i = childCount - 1; i >= 0; i--) {
            Destroy(taskItemContainer.transform.GetChild(i).gameObject);
        }

        // if quests are all completed, just render the redeem tab
        if (Core.Instance.seasonalDailyTaskManager.tasks.Count > 0) {
            foreach (var taskPair in Core.Instance.seasonalDailyTaskManager.tasks) {
                var go = CreateTaskItem(taskPair.Value);
                taskItemsDict[taskPair.Key] = go;
                go.transform.SetParent(taskItemContainer.transform, false);
            }
        } else {
            // With no tasks the tab strip is hidden and the redeem tab is requested instead.
            tabsContainer.SetActive(false);
            OnButtonClick("redeemTab");
        }

        // now render rewards if any
        foreach (var rewardsPair in Core.Instance.seasonalDailyTaskManager.rewards) {
            // Every key in rewards must also be a task key, or this lookup throws
            // KeyNotFoundException.
            var go = taskItemsDict[rewardsPair.Key];
            go.GetComponent<SeasonalDailyTaskItemController>().SetRewards(rewardsPair.Value);
        }

        #region digging into the redeem items JSON to create the gold reward controllers
        // first clear it
        childCount = completeAllRewardsContainer.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--) {
            Destroy(completeAllRewardsContainer.transform.GetChild(i).gameObject);
        }

        foreach (JSONNode rewardItem in Core.Instance.seasonalDailyTaskManager.redeemItemsNode.AsArray) {
            // all of the rewards have to be regular
            var reward = Utilities.ParseRegular(rewardItem["reward"], ParseRegularFormat.NormalWithAmount)[0];

            // spawn in a regular reward
            var regularGO = Instantiate(Resources.Load<GameObject>("Seasonal/SeasonalDailyTask/SeasonalDailyTaskRegularIcon"),
                    completeAllRewardsContainer.transform, false);
            regularGO.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().text = "" + reward.amount;
            // load the appropriate texture
            var regularRewardIcon = regularGO.transform.Find("Icon").GetComponent<Image>();
            // The sprite is looked up in the icon atlas by the reward's texture name. The Icon
            // image is then handed to the tooltip trigger so a click can show its details.
            regularRewardIcon.sprite = Core.Instance.iconsAtlas[reward.texture];
            // show tooltip when user clicks on a reward
            var tooltipTrigger = regularGO.AddComponent<ShowTooltipOnClick>();
            tooltipTrigger.imageContainingTextureForTooltip = regularRewardIcon;
        }
        #endregion

        RenderOverallSection();
    }

    private void OnSeasonalItemChanged(int currentValue, int previousValue) {
	}

	/// <summary>
	/// Returns the item unparented; RenderAll parents it with worldPositionStays false so it takes
	/// the container's layout.
	/// </summary>
	GameObject CreateTaskItem(IQuestTask task) {
        var go = Instantiate(Resources.Load<GameObject>("Seasonal/SeasonalDailyTask/SeasonalDailyTaskItem"));
        go.GetComponent<SeasonalDailyTaskItemController>().SetTask(task);
        return go;
    }

    /// <summary>
    /// The claim button appears only when the item count reaches the target, and no reward
    /// has been claimed yet.
    /// </summary>
    private void RenderOverallSection() {
        // show the progress
        // the total target is the cost of the first redeem item which is a regular item
        var target = Utilities.ParseRegular(Core.Instance.seasonalDailyTaskManager.redeemItemsNode.AsArray[0]["cost"], ParseRegularFormat.NormalWithAmount)[0];
        dailyTasksProgressTxt.text = SaveManager.playerData.seasonalItemCount + " / " + target.amount;
        dailyTasksProgress.normalizedValue = 1f * SaveManager.playerData.seasonalItemCount / target.amount;

        completeAllRewardsContainer.gameObject.SetActive(true);
        // Example: with 10 of 10 items and nothing claimed, the button shows. After the claim flag
        // is set, the button hides and the check image shows.
        completeAllClaimButton.gameObject.SetActive(!Core.Instance.seasonalDailyTaskManager.isCompleteAllClaimed 
            && SaveManager.playerData.seasonalItemCount >= target.amount);
        completeAllCheckImage.gameObject.SetActive(Core.Instance.seasonalDailyTaskManager.isCompleteAllClaimed);
    }

    /// <summary>
    /// The claimed number is ignored; any claim just redraws the progress section.
    /// </summary>
    private void RewardsClaimedHandler(int no) {
        RenderOverallSection();
    }

    private void UpdateSeasonalItemPanel(int currentAmount, int previousAmount) {
        seasonalItemPanelText.text = currentAmount.ToString();
    }

	/// <summary>
	/// Neither case redraws the window here. A refresh after "claim_overall_rewards" depends on the
	/// manager raising the events subscribed in Start.
	/// </summary>
	public void OnButtonClick (string message) {
        switch (message) {
            case "dailyTaskTab":
                dailyTaskTab.SetActive(true);
                tabContentTask.SetActive(true);
                completeAllContainer.SetActive(true);
                redeemInfoText.gameObject.SetActive(false);
                break;
            case "claim_overall_rewards":
                Core.Instance.seasonalDailyTaskManager.ClaimAllRedeemRewards();
                break;
        }
    }
}
