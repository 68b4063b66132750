/*
 * Shows three daily quest panels, or a locked panel when the daily quest feature is not unlocked.
 * On Start it fetches quests 1 to 3 from the daily quest manager, renders each into its panel,
 * marks it read, and then refreshes the daily quest notification. While enabled it listens for
 * quest state changes and re-renders the matching panel by quest number. It also listens for day
 * changes, which close the active window and show an info message. RenderQuest rebuilds a panel
 * from the quest's current state on every call, so the same panel can be rendered again and again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Elvevan.HM4;
using Lean.Localization;

using Elvevan.HM4.QuestSystem;

public class WDailyQuestView : MonoBehaviour
{
	public GameObject goQuest1;
	public GameObject goQuest2;
	public GameObject goQuest3;
	public GameObject goFeatureLocked;
	
	void Start ()
	{
		Core core = Singleton<Core>.Instance;
		
		
		if(core.featuresManager.IsUnlocked(FeaturesID.DailyQuest))
		{
			DailyQuest quest1 = (DailyQuest) core.dailyQuestManager.GetQuest(1);
			RenderQuest(goQuest1, quest1);
			// Each quest is marked read right after it is rendered, and the notification update
			// below runs only after all three have been marked.
			quest1.SetAsRead();
			
			DailyQuest quest2 = (DailyQuest) core.dailyQuestManager.GetQuest(2);
			RenderQuest(goQuest2, quest2);
			quest2.SetAsRead();
			
			DailyQuest quest3 = (DailyQuest) core.dailyQuestManager.GetQuest(3);
			RenderQuest(goQuest3, quest3);
			quest3.SetAsRead();
			
			core.notificationsManager.UpdateNotification(NotificationsID.DailyQuest);
		}
		else
		{
			goQuest1.gameObject.SetActive(false);
			goQuest2.gameObject.SetActive(false);
			goQuest3.gameObject.SetActive(false);
			goFeatureLocked.gameObject.SetActive(true);
		}
	}
	
	void OnEnable()
	{
		Core core = Singleton<Core>.Instance;
		
		core.dailyQuestManager.QuestStateChanged += QuestStateChangeHandler;
		core.timeManager.OnDayChanged += DayChangedHandler;
	}
 
	void OnDisable()
	{
		// Unsubscribing is skipped while Core.isQuitting is set, so Singleton<Core>.Instance is
		// not reached during shutdown.
		if (Core.isQuitting)
		{
			return;
		}

		Core core = Singleton<Core>.Instance;
		
		core.dailyQuestManager.QuestStateChanged -= QuestStateChangeHandler;
		core.timeManager.OnDayChanged -= DayChangedHandler;
	}
	
	private void DayChangedHandler()
	{
		// The active window is closed with true, and the translated "daily_quest_updated" info is
		// shown only in the close callback, once the window is gone.
		Singleton<Core>.Instance.windowManager.CloseActiveWindow(true, () => 
		{
			Singleton<Core>.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("daily_quest_updated"));
		});
	}
	
	public void RenderQuest(GameObject goQuest, DailyQuest quest)
	{
		Core core = Singleton<Core>.Instance;
		
		// Header
		Image imgIcon = goQuest.transform.Find("icon").GetComponent<Image>();
		Sprite iconSprite = null;
		// The icon is looked up in iconsAtlas first, then in windowAtlas; if neither has the key,
		// the sprite is set to null.
		if(core.iconsAtlas.ContainsKey(quest.icon))
		{
			iconSprite = core.iconsAtlas[quest.icon];
		}
		else if(core.windowAtlas.ContainsKey(quest.icon))
		{
			iconSprite = core.windowAtlas[quest.icon];
		}
		imgIcon.sprite = iconSprite;
		
		TextMeshProUGUI txtQuestInfo = goQuest.transform.Find("taskLayout/txtTaskInfo").GetComponent<TextMeshProUGUI>(); 
		// The key is built from the quest number and index: for example, no 2 and index 5 give
		// "dailyquest_info_2_5".
		txtQuestInfo.text = LeanLocalization.GetTranslationText("dailyquest_info_" + quest.no + "_" + quest.index);
		
		TextMeshProUGUI txtQuestProgress = goQuest.transform.Find("taskLayout/txtTaskProgress").GetComponent<TextMeshProUGUI>(); 
		bool isClaimed = quest.questState == Quest.QuestState.CLAIMED;
		bool noTask = quest.tasks.Count == 0;
		// Only the first task's progress is ever shown, and the progress text is hidden for
		// claimed quests or quests with no tasks.
		if(isClaimed || noTask)
		{
			txtQuestProgress.gameObject.SetActive(false);
		}
		else
		{
			txtQuestProgress.text = quest.tasks[0].GetProgressString();
		}
		
		// Reward
		GameObject txtRewardTitle = goQuest.transform.Find("txtRewardTitle").gameObject;
		txtRewardTitle.gameObject.SetActive((quest.questState != Quest.QuestState.CLAIMED ? true : false));

		GameObject rewardLayout = goQuest.transform.Find("rewardLayout").gameObject;
		rewardLayout.gameObject.SetActive((quest.questState != Quest.QuestState.CLAIMED ? true : false));
		// Old reward items are destroyed from the last child to the first, so each render starts
		// from an empty layout.
		for(int i = rewardLayout.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(rewardLayout.transform.GetChild(i).gameObject);
		}
		
		if(quest.questState != Quest.QuestState.CLAIMED)
		{
			foreach(IQuestReward iReward in quest.rewards)
			{
				// Only rewards whose exact runtime type is RegularDataQuestReward get an item; any
				// other reward type, including a subclass, is skipped.
				if(iReward.GetType() == typeof(RegularDataQuestReward))
				{
					GameObject goReward = Instantiate(Resources.Load<GameObject>("AllScene/QuestRewardItem")) as GameObject;
					TextMeshProUGUI txtAmount = goReward.transform.Find("TextAmount").GetComponent<TextMeshProUGUI>();
					txtAmount.text = iReward.GetAmountString();
					goReward.transform.SetParent(rewardLayout.transform, false);
					
					RegularDataQuestReward reward = (RegularDataQuestReward) iReward;
					Image imgToolTip = goReward.transform.Find("Icon").GetComponent<Image>();
					imgToolTip.sprite = core.iconsAtlas[reward.GetTexture()];
					
					ShowTooltipOnClick showTooltip = goReward.AddComponent<ShowTooltipOnClick>();
					showTooltip.imageContainingTextureForTooltip = imgToolTip;
				}
			}
		}
		
		
		// Action
		GameObject btnAction = goQuest.transform.Find("btnAction").gameObject;
		
		// The action button needs a first task that implements IQuestTaskWithAction and an active
		// quest state; in every other case it is hidden and its listeners are cleared.
		if(!noTask && quest.tasks[0] is IQuestTaskWithAction)
		{
			if(Quest.IsStateActive(quest.questState))
			{
				btnAction.SetActive(true);
				IQuestTaskWithAction taskWithActionButton = (IQuestTaskWithAction) quest.tasks[0];
				
				TextMeshProUGUI txtActionLabel = btnAction.transform.Find("text").GetComponent<TextMeshProUGUI>();
				txtActionLabel.text = taskWithActionButton.GetActionLabel();

				// The label is replaced by the translation of its snake-case form whenever that
				// lookup does not return null.
				string translate = LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(txtActionLabel.text));
				if(translate != null)
					txtActionLabel.text = translate;

				Button btn = btnAction.GetComponent<Button>();
				// Listeners are cleared before one is added, so rendering the same panel again
				// does not stack handlers.
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(delegate{
					taskWithActionButton.GetAction().Invoke();
					
					// After the action runs, the button hides once the quest state is
					// COMPLETE_NOT_READ or later in the enum's order, so this relies on how the
					// states are ordered.
					if(quest.questState >= Quest.QuestState.COMPLETE_NOT_READ)
					{
						btnAction.SetActive(false);
					}
				});
			}
			else
			{
				btnAction.SetActive(false);
				btnAction.GetComponent<Button>().onClick.RemoveAllListeners();
			}
		}
		else
		{
			btnAction.SetActive(false);
			btnAction.GetComponent<Button>().onClick.RemoveAllListeners();
		}
		
		
		// Claim
		Button btnClaim = goQuest.transform.Find("btnClaim").GetComponent<Button>();
		// The claim button shows only for complete states. Its listener is reset on every render
		// and calls ClaimRewards on the quest it was rendered with.
		btnClaim.gameObject.SetActive(Quest.IsStateComplete(quest.questState));
		btnClaim.onClick.RemoveAllListeners();
		btnClaim.onClick.AddListener(delegate{
			quest.ClaimRewards();
		});
		
		
		// Lock
		bool isLocked = Quest.IsStateLocked(quest.questState);
		GameObject statusLock = goQuest.transform.Find("statusLock").gameObject;
		statusLock.gameObject.SetActive(isLocked);
		
		// Only quest number 3 replaces its task info with the locked text and hides its progress;
		// other locked quests just show the lock overlay.
		if(isLocked && quest.no == 3)
		{
			TextMeshProUGUI txtTaskInfo = goQuest.transform.Find("taskLayout/txtTaskInfo").GetComponent<TextMeshProUGUI>();
			string locked = LeanLocalization.GetTranslationText("daily_quest_locked");
			txtTaskInfo.text = locked;
			
			TextMeshProUGUI txtTaskProgress = goQuest.transform.Find("taskLayout/txtTaskProgress").GetComponent<TextMeshProUGUI>();
			txtTaskProgress.gameObject.SetActive(false);
		}
		
		// Complete
		GameObject statusComplete = goQuest.transform.Find("statusComplete").gameObject;
		statusComplete.gameObject.SetActive(quest.questState == Quest.QuestState.CLAIMED);
	}
	
	/// <summary>
	/// State changes are routed to a panel by quest number, and quest numbers other than 1, 2 and 3
	/// are ignored.
	/// </summary>
	private void QuestStateChangeHandler(Quest quest, Quest.QuestState prevState)
	{
		if(quest.no == 1)
		{
			RenderQuest(goQuest1, (DailyQuest) quest);
		}
		else if(quest.no == 2)
		{
			RenderQuest(goQuest2, (DailyQuest) quest);
		}
		else if(quest.no == 3)
		{
			RenderQuest(goQuest3, (DailyQuest) quest);
		}
	}
}
