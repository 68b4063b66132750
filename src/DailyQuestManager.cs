/*
 * Runs a daily set of three quests on top of QuestManager. Definitions are read from a JSON
 * resource through DailyQuestReader, and per-player state is kept in the save as a JSON string.
 * RunInitialSetup either rolls a fresh set when the saved date is before today, or rebuilds the
 * saved quests with their state and task progress. It runs on each day change, and also on the
 * first main-quest state change that finds the feature unlocked, if it was locked at construction.
 * Quest state changes, task progress, unregistration and claims each rewrite the saved data.
 */
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;

public class DailyQuestManager : QuestManager
{
    /// <summary>
    /// Definition indexes for slots 1, 2 and 3 in order. GetQuest reads questIndexes[no - 1].
    /// </summary>
    public List<int> questIndexes;

    DailyQuestReader questReader = new DailyQuestReader();

    public DailyQuestManager()
    {
        questIndexes = new List<int>();

        SetProvider(questReader);
        // Day changes rerun setup, and RunInitialSetup checks the unlock itself.
        Singleton<Core>.Instance.timeManager.OnDayChanged += OnDayChangedHandler;

        if (!Singleton<Core>.Instance.featuresManager.IsUnlocked(FeaturesID.DailyQuest))
        {
            // While locked, the manager listens to the main quest manager. The handler keeps
            // listening until it sees the feature unlocked, then runs setup once and unsubscribes.
            Singleton<Core>.Instance.questManager.QuestStateChanged += OnQuestStateChangedHandler;
        }
    }

    private void OnDayChangedHandler()
    {
        RunInitialSetup();
    }

    private void OnQuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
    {
        if (Singleton<Core>.Instance.featuresManager.IsUnlocked(FeaturesID.DailyQuest))
        {
            RunInitialSetup();
            Singleton<Core>.Instance.questManager.QuestStateChanged -= OnQuestStateChangedHandler;
        }
    }

    public void RunInitialSetup()
    {
        if (!Singleton<Core>.Instance.featuresManager.IsUnlocked(FeaturesID.DailyQuest)) return;

        // Stops and clears all registered quests and claims, so both branches rebuild from
        // scratch.
        Reset();

        questReader.questCat = DailyQuestReader.ReadAllQuestFromFile("JSONs/HM4_Daily_Quest");

        // Uses the local date, not server time, for the day boundary.
        DateTime todayDate = DateTime.Now.Date;

        // Days > 0 holds only when the saved date is at least a whole day before today. A saved
        // date later than today keeps the old set.
        DateTime currentDailyQuestTime = SaveManager.playerData.currentDailyQuestTime;

        // Check if this is different day
        if (todayDate.Subtract(currentDailyQuestTime).Days > 0)
        {
            // Claims from the previous day are cleared, and the empty list is saved.
            SaveManager.playerData.claimedDailyQuest = new List<int>();
            PersistClaimedQuests();

            // The reader chooses a definition for each slot. Its index is kept so the same quest
            // can be rebuilt later that day.
            DailyQuest quest1 = (DailyQuest)questReader.GetQuest(1);
            RegisterQuest(quest1);

            DailyQuest quest2 = (DailyQuest)questReader.GetQuest(2);
            RegisterQuest(quest2);

            DailyQuest quest3 = (DailyQuest)questReader.GetQuest(3);
            RegisterQuest(quest3);

            this.questIndexes = new List<int>
            {
                quest1.index,
                quest2.index,
                quest3.index
            };
            // Indexes are saved here, and the date set below is written out by PersistQuests' own
            // save together with the quest state.
            SaveManager.playerData.dailyQuestIndexes = this.questIndexes;
            SaveManager.SaveGame(true, false, false);

            // set daily date in save file
            SaveManager.playerData.currentDailyQuestTime = DateTime.Now.Date;
            // save daily quest
            PersistQuests();
        }
        else // Still same day
        {
            // Same day: the saved indexes and claims are restored instead of new quests being
            // chosen.
            questIndexes = SaveManager.playerData.dailyQuestIndexes;
            
            if (SaveManager.playerData.claimedDailyQuest != null)
            {
                foreach (int claimHash in SaveManager.playerData.claimedDailyQuest)
                {
                    RegisterAsClaimed(claimHash);
                }
            }

            // Each entry holds no, index, state and per-task progress, as written by
            // PersistQuests. The definition text comes from questCat[no][index].
            JSONArray questListJson = JSONNode.Parse(SaveManager.playerData.dailyQuests).AsArray;

            for (int i = 0; i < questListJson.Count; i++)
            {
                JSONNode questListEntry = questListJson[i];

                int no = questListEntry["no"].AsInt;
                int index = questListEntry["index"].AsInt;

                DailyQuest quest = DailyQuestReader.CreateQuest(questReader.questCat[no][index]);

                quest.questState = (Quest.QuestState) questListEntry["state"].AsInt;

                foreach (IQuestTask item in quest.tasks)
                {
                    // The task position matches the "task" array layout that PersistQuests writes.
                    // Only progress-settable tasks have entries there.
                    int i2 = quest.tasks.IndexOf(item);

                    if (item is IProgressSetForQuestTask t)
                    {
                        t.SetProgress(questListEntry["task"][i2]["progress"].AsInt);
                    }
                }

                // A rebuilt slot-3 quest gets requirements that quests 1 and 2 be completed.
                if (quest.no == 3)
                {
                    quest.addRequirement(new QuestCompletionQuestRequirement(1, this));
                    quest.addRequirement(new QuestCompletionQuestRequirement(2, this));
                }

                RegisterQuest(quest);
            }
        }

        // Handlers are attached after all quests are registered.
        QuestStateChanged += QuestStateChangedHandler;
        QuestUnregistered += QuestRegistrationHandler;
        ClaimsAdded += QuestClaimsHandler;
    }

    private void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
    {
        Singleton<Core>.Instance.notificationsManager.UpdateNotification(NotificationsID.DailyQuest);
        PersistQuests();
    }

    private void QuestRegistrationHandler(Quest quest)
    {
        PersistQuests();
    }

    void PersistQuests()
    {
        JSONArray json = new JSONArray();

        // The whole array is rewritten from the currently registered quests, so an unregistered
        // quest drops out of the saved state.
        foreach (DailyQuest quest in RegisteredQuestList.Values)
        {
            JSONNode questJson = JSONNode.Parse(questReader.questCat[quest.no][quest.index]);

            JSONNode stateJson = JSONNode.Parse("{}");

            stateJson["no"] = quest.no;
            stateJson["state"] = (int) quest.questState;
            stateJson["index"] = quest.index;

            foreach (IQuestTask item in quest.tasks)
            {
                int i = quest.tasks.IndexOf(item);

                if (item is IProgressSetForQuestTask t)
                {
                    // Progress is stored at the task's position. Tasks of other kinds get no
                    // entry.
                    stateJson["task"][i]["progress"] = t.GetProgress();
                }
            }
            json.Add(stateJson);
        }
        SaveManager.playerData.dailyQuests = json.ToString();
        SaveManager.SaveGame(true, false, false);
    }

    private void QuestClaimsHandler(int questNo)
    {
        PersistClaimedQuests();
    }

    void PersistClaimedQuests()
    {
        // Claimed hashes are saved as a plain list, which setup replays through RegisterAsClaimed.
        SaveManager.playerData.claimedDailyQuest = claimedHash.ToList();
        SaveManager.SaveGame(true, false, false);
    }

    public new Quest GetQuest(int no)
    {
        // A quest that is no longer registered is rebuilt from its saved index and reported as
        // CLAIMED. For example, no 2 reads questIndexes[1].
        if (registeredQuestList.ContainsKey(no))
        {
            return base.GetQuest(no);
        }
        else
        {
            Quest quest = questReader.GetQuest(no, questIndexes[no - 1]);

            quest.questState = Quest.QuestState.CLAIMED;

            return quest;
        }
    }

    public override void RegisterQuest(Quest quest)
    {
        // Every progress change of a settable task, or of each task inside a grouped task,
        // triggers a full PersistQuests.
        base.RegisterQuest(quest);

        foreach (IQuestTask task in quest.tasks)
        {
            if (task is IProgressSetForQuestTask progressTask)
            {
                progressTask.ProgressChanged += (t, prevProgress) => PersistQuests();
            }
            else if (task is IGroupedQuestTask groupedTask)
            {
                foreach (IQuestTask item in groupedTask.GetTasks())
                {
                    item.ProgressChanged += (t, prevProgress) => PersistQuests();
                }
            }
        }
    }

    public void Reset()
    {
        foreach (var quest in registeredQuestList.Values)
        {
            // Each quest is stopped before the registry is cleared.
            quest.Stop();
        }
        registeredQuestList.Clear();
        claimedHash.Clear();
    }

}
