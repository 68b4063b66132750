/*
 * Loads main quest definitions from a JSON resource, restores saved quest state and task progress
 * from player save data, and registers the quests that should be active. RunInitialSetup resets
 * registrations, reloads claimed and unlocked numbers, rebuilds saved quests, then registers the
 * initial quests and the chain successors of claimed quests. The handlers it attaches write the
 * ongoing, claimed and unlocked quest data back to SaveManager and save after each change. Saved
 * entries whose quest number no longer exists in the definitions are kept as they are and written
 * back on every save.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;

public class MainQuestManager : QuestManager
{
	/// <summary>
	/// Given to the base class as provider; its questList maps a quest number to that quest's
	/// definition as JSON text.
	/// </summary>
	private MainQuestReader questReader = new MainQuestReader();
	public List<int> unlockedQuestNumbers = new List<int>();
	/// <summary>
	/// Holds saved entries with no matching definition, so PersistOnGoingQuests can write them back
	/// unchanged.
	/// </summary>
	JSONArray unhandledSavedQuest = JSON.Parse ("[]").AsArray;

	#region Events

	public delegate void InitialSetupCompletedHandler ();
	public event InitialSetupCompletedHandler InitialSetupCompleted;

	#endregion

	public MainQuestManager()
	{
		SetProvider(questReader);
	}

	/// <summary>
	/// Stopping and clearing first lets this run again without leaving quests from an earlier run
	/// registered.
	/// </summary>
	public void RunInitialSetup()
	{
		foreach (var quest in registeredQuestList.Values)
			quest.Stop();
		registeredQuestList.Clear();
		claimedHash.Clear();
		unhandledSavedQuest = JSON.Parse ("[]").AsArray;

		// load questList from a text file in Resources
		if (Debug.isDebugBuild) Debug.Log("QuestManager is using data original data");
		string questListText = Resources.Load<TextAsset>("JSONs/HM4_Main_Quest").text;
		questReader.questList = MainQuestReader.GenerateQuestListFromText(questListText);

		// Either way this list and the save data share one reference, so numbers added to one
		// appear in the other.
		if (SaveManager.playerData.unlockedQuest != null) {
			unlockedQuestNumbers = SaveManager.playerData.unlockedQuest;
		} else {
			SaveManager.playerData.unlockedQuest = unlockedQuestNumbers;
		}

		if (SaveManager.playerData.claimedQuest != null) {
			foreach (int no in SaveManager.playerData.claimedQuest) {
				RegisterAsClaimed (no);
			}
		}

		if (string.IsNullOrEmpty (SaveManager.playerData.quests)) {
			SaveManager.playerData.quests = "[]";
		}
		// An empty saved value was turned into "[]" above, so this parse yields an empty array
		// rather than failing.
		var savedQuestList = JSON.Parse (SaveManager.playerData.quests).AsArray;
		foreach (JSONNode savedQuest in savedQuestList) {
			// if the saved quest no longer exist, skip it
			if (!questReader.questList.ContainsKey ((int)savedQuest ["no"])) {
				// The whole entry is kept here.
				unhandledSavedQuest.Add (savedQuest);
				continue;
			}
			Quest quest = MainQuestReader.CreateQuest (questReader.questList [(int)savedQuest ["no"]]);

			// restore quest state
			quest.questState = (Quest.QuestState)savedQuest ["state"].AsInt;

			// restore quest tasks progress state
			foreach (IQuestTask task in quest.tasks) {
				// The task's position matches the index in the saved tasks array written by
				// PersistOnGoingQuests.
				int taskIndex = quest.tasks.IndexOf (task);
				if (task is IProgressSetForQuestTask) {
					((IProgressSetForQuestTask)task).SetProgress (savedQuest ["tasks"][taskIndex] ["progress"].AsInt);
				} else if (task is ICompositeProgressSetForQuestTask) {
					((ICompositeProgressSetForQuestTask)task).SetCompositeProgress ((string)savedQuest ["tasks"] [taskIndex] ["progress"]);
				} else if (task is IGroupedQuestTask) {
					var groupTask = (IGroupedQuestTask) task;
					var childTasks = groupTask.GetTasks ();
					foreach (IQuestTask childTask in childTasks) {
						if (childTask is IProgressSetForQuestTask) {
							var iChildTask = (IProgressSetForQuestTask)childTask;
							int childTaskIndex = childTasks.IndexOf (childTask);
							// Uses the same "items" or "childTasks" key choice that
							// PersistOnGoingQuests writes.
							string childKey = (childTask is ItemCollectionFindQuestTask || childTask is ItemCollectionCraftQuestTask) ? "items" : "childTasks";
							iChildTask.SetProgress (savedQuest ["tasks"] [taskIndex] [childKey] [childTaskIndex] ["progress"].AsInt);
						}
					}
				}
			}

			RegisterQuest(quest);
		}
			
		// Removing before adding leaves exactly one subscription each after repeated setups;
		// attaching them only now means the restore above saves nothing.
		QuestStateChanged -= QuestStateChangedHandler;
		QuestRegistered -= QuestRegistrationHandler;
		QuestUnregistered -= QuestRegistrationHandler;
		ClaimsAdded -= QuestClaimHandler;
		QuestStateChanged += QuestStateChangedHandler;
		QuestRegistered += QuestRegistrationHandler;
		QuestUnregistered += QuestRegistrationHandler;
		ClaimsAdded += QuestClaimHandler;

		// Registers initial quests that are neither claimed nor already restored from the save.
		foreach (int no in questReader.GetInitialQuestNumbers())
			if (!claimedHash.Contains(no) && !registeredQuestList.ContainsKey(no))
				RegisterQuest(questReader.GetQuest(no));

		// Registers the chain successors of each claimed quest; if quest 3 is claimed and chains
		// to 4 and 5, with 4 already registered, only 5 is added.
		foreach (int no in claimedHash) {
			if (!questReader.questList.ContainsKey (no))
				continue;
			JSONNode questJson = JSONNode.Parse (questReader.questList [no]);
			foreach (JSONNode nextQuestNo in questJson ["chainToQuests"].AsArray) {
				int n = nextQuestNo.AsInt;
				if (!registeredQuestList.ContainsKey (n) && !claimedHash.Contains (n))
					RegisterQuest (questReader.GetQuest (n));
			}
		}

		// mark all registered quests as unlocked
		foreach (int qno in registeredQuestList.Keys) {
			if (!SaveManager.playerData.unlockedQuest.Contains (qno))
				SaveManager.playerData.unlockedQuest.Add (qno);
		}
		
		if (InitialSetupCompleted != null)
			InitialSetupCompleted();
	}

	/// <summary>
	/// A quest with no tasks is not registered; instead each chained quest whose state is below
	/// CLAIMED is registered through this same method.
	/// </summary>
	public override void RegisterQuest (Quest quest)
	{
		if (quest.tasks.Count == 0) {
			if (Debug.isDebugBuild) Debug.LogWarning ("Quest " + quest.no + ": " + quest.questName + " : has no task, skipping it's registration and automatically chains its next quest");
			foreach (int npc in quest.chainToQuests)
				if (GetQuestState(npc) < Quest.QuestState.CLAIMED) {
					Quest nq = questReader.GetQuest (npc);
					RegisterQuest (nq);
				}
			return;
		}
		base.RegisterQuest (quest);
		
		// persist state after quest's task progress updated
		foreach (IQuestTask task in quest.tasks) {
			if (task is IProgressSetForQuestTask || task is ICompositeProgressSetForQuestTask) {
				task.ProgressChanged += (IQuestTask t, int prevProgress) => { PersistOnGoingQuests(); };
			} else if (task is IGroupedQuestTask) {
				var groupTask = (IGroupedQuestTask)task;
				foreach (IQuestTask childTask in groupTask.GetTasks ()) {
					childTask.ProgressChanged += (IQuestTask t, int prevProgress) => { PersistOnGoingQuests(); };
				}
			}
		}
	}

	private void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
	{
		// unlock when user done showing the post-quest dialogue, if this quest hasn't been reward-ed before
		if (Quest.IsStateLocked(prevState) && !Quest.IsStateLocked(quest.questState) && !unlockedQuestNumbers.Contains(quest.no))
		{
			unlockedQuestNumbers.Add(quest.no);
			PersistUnlockedQuestNumbers();
		}

		PersistOnGoingQuests();

		Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.MainQuest);

		// Quest 1 reaching CLAIMED is reported to analytics once for each state change into
		// CLAIMED.
		if (quest.no == 1 && quest.questState == Quest.QuestState.CLAIMED) {
			Singleton<Core>.Instance.analyticsManager.TrackEvent ("First Quest", null);
		}
	}

	void PersistUnlockedQuestNumbers ()
	{
		SaveManager.playerData.unlockedQuest = unlockedQuestNumbers;
		SaveManager.SaveGame (true, false, false);
	}

	private void QuestRegistrationHandler(Quest quest)
	{
		// persist the state after registration
		PersistOnGoingQuests ();
	}

	/// <summary>
	/// Rebuilds the whole saved array from the registered quests, copies each task label from the
	/// definitions, then appends the kept unknown entries and saves.
	/// </summary>
	private void PersistOnGoingQuests()
	{
		JSONArray unclaimedOngoingSerializedQuests = new JSONArray ();
		foreach (Quest quest in RegisteredQuestList.Values) {

			// skip the quests that haven't been rewarded before, saving space as the AllQuestState is generated from Resource folder
			if (quest.questState == Quest.QuestState.LOCKED && questReader.GetInitialQuestNumbers().Contains(quest.no)) {
				continue;
			}

			// A registered quest is assumed to have a definition, since its task labels are read
			// from there.
			JSONNode questData = JSON.Parse (questReader.questList [quest.no]);
			JSONNode serializedQuest = JSON.Parse ("{}");
			serializedQuest ["no"] = quest.no;
			serializedQuest ["questName"] = quest.questName;
			serializedQuest ["state"] = (int)quest.questState;

			foreach (IQuestTask task in quest.tasks) {
				int taskIndex = quest.tasks.IndexOf (task);
				serializedQuest ["tasks"] [taskIndex] ["label"] = questData ["tasks"] [taskIndex] ["label"];
				if (task is IProgressSetForQuestTask) {
					serializedQuest ["tasks"] [taskIndex] ["progress"] = task.GetProgress ();
				} else if (task is ICompositeProgressSetForQuestTask) {
					serializedQuest ["tasks"] [taskIndex] ["progress"] = ((ICompositeProgressSetForQuestTask)task).GetCompositeProgress ();
				} else if (task is IGroupedQuestTask) {
					var groupTask = (IGroupedQuestTask)task;
					var childTasks = groupTask.GetTasks ();
					foreach (IQuestTask childTask in childTasks) {
						// Item find and craft children are saved under "items" with a name,
						// matching the restore path; other children go under "childTasks", which
						// the restore also reads.
						if (childTask is ItemCollectionFindQuestTask || childTask is ItemCollectionCraftQuestTask) { 
							int childTaskIndex = childTasks.IndexOf (childTask);
							serializedQuest ["tasks"] [taskIndex] ["items"] [childTaskIndex] ["name"] = questData ["tasks"] [taskIndex] ["items"] [childTaskIndex] ["name"];
							serializedQuest ["tasks"] [taskIndex] ["items"] [childTaskIndex] ["progress"] = childTask.GetProgress ();
						} else if (childTask is IProgressSetForQuestTask) {
							int childTaskIndex = childTasks.IndexOf (childTask);
							serializedQuest ["tasks"] [taskIndex] ["childTasks"] [childTaskIndex] ["progress"] = childTask.GetProgress ();
						}
					}
				}
			}

			unclaimedOngoingSerializedQuests.Add (serializedQuest);
		}

		foreach (JSONNode unhandledSavedQuestItem in unhandledSavedQuest) {
			unclaimedOngoingSerializedQuests.Add (unhandledSavedQuestItem);
		}
		SaveManager.playerData.quests = unclaimedOngoingSerializedQuests.ToString();
		SaveManager.SaveGame (true, false, false);
	}

	private void QuestClaimHandler(int no)
	{
		PersistClaimedQuests();
	}
	
	private void PersistClaimedQuests()
	{
		// Saves the claimed set as a list, which RunInitialSetup reads back through
		// RegisterAsClaimed.
		SaveManager.playerData.claimedQuest = claimedHash.ToList();
		SaveManager.SaveGame (true, false, false);
	}
}
