/*
 * Renders one daily task row: its description, its progress, and a claim button or claimed marker
 * chosen from the manager's state, plus reward icons. The row listens to the task's
 * ProgressChanged event and the manager's RewardsClaimed event, and re-renders on either.
 * RenderTask removes both handlers before adding them again, so re-rendering never stacks
 * duplicate subscriptions. Claiming goes through the manager, and the row's display changes only
 * when RewardsClaimed names this row's task.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;

public class SeasonalDailyTaskItemController : MonoBehaviour
{

	public GameObject rewardContent;
	public TextMeshProUGUI txtDescription;
	public TextMeshProUGUI txtProgress;
	public Button btnClaim;
	public Image imgClaimed;

	/// <summary>
	/// Set only through RenderTask, so it always matches the task whose ProgressChanged event holds
	/// this row's handler.
	/// </summary>
	public IQuestTask task;

	private void OnDestroy()
	{

		// let's not dill with return registering the event here
		if (Core.isQuitting)
		{
			return;
		}

		if (task != null)
		{
			task.ProgressChanged -= ProgressChangedHandler;
		}
		// This runs even when task is null, because the manager subscription is made on every
		// render.
		Core.Instance.seasonalDailyTaskManager.RewardsClaimed -= RewardsClaimedHandler;

	}

	public void SetTask(IQuestTask task)
	{
		RenderTask(task);
	}

	public void SetRewards(List<IQuestReward> rewards)
	{
		RenderRewards(rewards);
	}

	void RenderTask(IQuestTask task)
	{
		// Unsubscribing first matters because ProgressChangedHandler calls RenderTask again, and
		// without it each progress change would add another handler.
		if (this.task != null)
		{
			this.task.ProgressChanged -= ProgressChangedHandler;
		}
		Core.Instance.seasonalDailyTaskManager.RewardsClaimed -= RewardsClaimedHandler;

		this.task = task;

		txtDescription.text = task.GetDescription();
		txtProgress.text = task.GetProgressString();

		SeasonalDailyTaskManager.TaskState taskState = Core.Instance.seasonalDailyTaskManager.GetState(task);

		// Any state other than COMPLETE or CLAIMED hides both the button and the marker.
		btnClaim.gameObject.SetActive(taskState == SeasonalDailyTaskManager.TaskState.COMPLETE);
		imgClaimed.gameObject.SetActive(taskState == SeasonalDailyTaskManager.TaskState.CLAIMED);

		task.ProgressChanged += ProgressChangedHandler;
		Core.Instance.seasonalDailyTaskManager.RewardsClaimed += RewardsClaimedHandler;
	}

	void RenderRewards(List<IQuestReward> rewards)
	{
		foreach (IQuestReward reward in rewards)
		{
			// This compares the exact type, so any other reward type, including subclasses, gets
			// no icon.
			if (reward.GetType() == typeof(RegularDataQuestReward))
			{
				// Icons are added without clearing rewardContent, so each call adds a full new
				// set.
				GameObject prefabReward = (GameObject)Instantiate(Resources.Load("Seasonal/SeasonalDailyTask/SeasonalDailyTaskRegularIcon"));
				prefabReward.transform.SetParent(rewardContent.transform, false);
				RegularDataQuestReward dataReward = (RegularDataQuestReward)reward;

				Image img = prefabReward.transform.Find("Icon").GetComponent<Image>();
				img.sprite = Core.Instance.iconsAtlas[dataReward.GetTexture()];

				ShowTooltipOnClick showTooltip = prefabReward.AddComponent<ShowTooltipOnClick>();
				if (dataReward.GetRewardType() == RegularType.CustomBooster)
				{
					prefabReward.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().text = string.Empty;
					// For a CustomBooster the amount string is a duration in minutes, the cooldowns'
					// unit, shown in whole hours. For example, "120" / 60 = 2, displayed as "2h".
					int hours = int.Parse(dataReward.GetAmountString()) / 60;
					showTooltip.isRawText = true;
					// Integer division truncates, so 90 minutes shows as "1h".
					showTooltip.tooltipTitleText = hours + "h " + dataReward.GetTitle();
				}
				else
				{
					prefabReward.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().text = reward.GetAmountString();
					showTooltip.imageContainingTextureForTooltip = img;
				}
			}
		}
	}

	/// <summary>
	/// The previous progress value is ignored, and the whole row is redrawn from the task's current
	/// state.
	/// </summary>
	void ProgressChangedHandler(IQuestTask task, int prevProgress)
	{
		RenderTask(task);
	}

	public void ClaimRewards()
	{

		// The row is not redrawn here; it updates only when RewardsClaimedHandler runs for this
		// task.
		bool success = Core.Instance.seasonalDailyTaskManager.ClaimRewards(task);
		if (!success)
		{
			int no = Core.Instance.seasonalDailyTaskManager.taskNos[task];
			Debug.LogError("SeasonalDailyTaskItemController was trying to claim rewards for task no : " + no + ", but claim returns false");
		}

	}

	void RewardsClaimedHandler(int no)
	{
		// Every row receives every claim. The number is mapped back to a task and compared by
		// reference, so only the matching row redraws.
		IQuestTask task = Core.Instance.seasonalDailyTaskManager.tasks[no];
		if (this.task == task)
		{
			RenderTask(task);
		}
	}
}
