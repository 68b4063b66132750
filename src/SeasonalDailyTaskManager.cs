/*
 * Runs one day's set of seasonal tasks. RunInitialSetup loads the task definitions and rewards
 * from a JSON text resource, restores each task's saved progress and state from player data, and
 * starts every unclaimed task that still needs tracking. Each progress change saves all tasks back
 * to player data and updates completedTasks, raising events when the whole set becomes complete or
 * stops being complete. ClaimRewards, ClaimOverallRewards and ClaimAllRedeemRewards record and
 * persist claims. The setup subscribes to the seasonal manager's day change, so it runs again on
 * each new day and clears all in-memory state before rebuilding it.
 */
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using UnityEngine;
using Google2u;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class SeasonalDailyTaskManager
{
    /// <summary>
    /// Saved in the task JSON as its integer value, so the member order decides how saved states
    /// load back. GetState returns LOCKED for any number that has no loaded task.
    /// </summary>
    public enum TaskState
    {
        LOCKED,
        ACTIVE,
        COMPLETE,
        CLAIMED
    }

    public delegate void ResetStartedHandler();

    public event ResetStartedHandler ResetStarted;

    public delegate void ResetEndedHandler();

    public event ResetEndedHandler ResetEnded;

    public delegate void RewardsClaimedHandler(int no);

    public event RewardsClaimedHandler RewardsClaimed;

    public delegate void OverallTaskCompletedHandler();

    public event OverallTaskCompletedHandler OverallTaskCompleted;

    public delegate void OverallTaskDecompletedHandler();

    public event OverallTaskDecompletedHandler OverallTaskDecompleted;

    public delegate void OverallTaskRewardsClaimedHandler();

    public event OverallTaskRewardsClaimedHandler OverallTaskRewardsClaimed;

    /// <summary>
    /// Read from player data during setup, and set to true by ClaimOverallRewards or
    /// ClaimAllRedeemRewards.
    /// </summary>
    public bool isCompleteAllClaimed;

    /// <summary>
    /// Raw JSON text of the task resource, kept so PersistTasks can parse it again and write
    /// entries in definition order.
    /// </summary>
    public string tasksStringsInUse = string.Empty;

    /// <summary>
    /// Task objects keyed by their number; taskNos holds the reverse mapping, and both are filled
    /// together when the definitions are read.
    /// </summary>
    public Dictionary<int, IQuestTask> tasks = new Dictionary<int, IQuestTask>();

    /// <summary>
    /// Filled from saved data, but GetState works its answer out from claimedTask and live
    /// progress, not from this dictionary.
    /// </summary>
    public Dictionary<int, TaskState> states = new Dictionary<int, TaskState>();

    public Dictionary<int, List<IQuestReward>> rewards = new Dictionary<int, List<IQuestReward>>();

    /// <summary>
    /// Numbers whose rewards were claimed; IsOverallClaimed compares its count with tasks.Count.
    /// </summary>
    public HashSet<int> claimedTask = new HashSet<int>();

    public Dictionary<IQuestTask, int> taskNos = new Dictionary<IQuestTask, int>();

    public List<IQuestReward> completeAllRewards = new List<IQuestReward>();

    /// <summary>
    /// Numbers whose progress meets completion. Rebuilt from saved COMPLETE or CLAIMED entries,
    /// then kept current by the progress handler.
    /// </summary>
    public HashSet<int> completedTasks = new HashSet<int>();

    public JSONNode redeemItemsNode;

    public Google2u.IAPDataRow promoIAP;

    /// <summary>
    /// One pair per redeemable entry with a positive limit, keyed "seasonal_redeem_" plus that
    /// entry's position in the array.
    /// </summary>
    public List<KeyValuePair<string, int>> limitedRedeems = new List<KeyValuePair<string, int>>();

    public bool isActive;

    private GameObject lsButton;

    private WindowController window;

    private GameObject iapButton;

    /// <summary>
    /// Rebuilds everything from scratch and runs again on each day change. The handler is removed
    /// before it is added so it stays attached once, and StopAllTask runs before tasks.Clear so the
    /// old task objects are stopped and unhooked while they can still be reached.
    /// </summary>
    public void RunInitialSetup()
    {
        // notify when reset starts
        if (ResetStarted != null)
        {
            ResetStarted();
        }

        // if changed season
        if (Core.Instance.seasonalManager.isSeasonChanged)
        {
            // A new season drops the saved task string, so no progress from the old season is
            // restored below.
            ClearAllSavedData();
        }

        // subscribe to day change event
        Core.Instance.seasonalManager.OnDayChanged -= OnDayChangedHandler;
        Core.Instance.seasonalManager.OnDayChanged += OnDayChangedHandler;

        // stop first
        StopAllTask();

        // clear
        tasks.Clear();
        taskNos.Clear();
        rewards.Clear();
        states.Clear();
        claimedTask.Clear();
        completeAllRewards.Clear();
        completedTasks.Clear();
        tasksStringsInUse = string.Empty;
        isCompleteAllClaimed = false;

        // With no season running, nothing is loaded: the manager goes inactive, listeners still
        // get ResetEnded, and the button and window are removed.
        if (string.IsNullOrEmpty(Core.Instance.seasonalManager.currentSeasonName))
        {
            isActive = false;
            if (ResetEnded != null)
            {
                ResetEnded();
            }
            RemoveGameObjects();
            return;
        }

        AddAllTasksAndRewards();

        // reset daily tasks on new day
        DateTime savedDate = DateTime.UtcNow.Date;
        DateTime dbDate = SaveManager.playerData.seasonalDailyTasksDate.Date;
        // A saved date before today's UTC date starts a new day. The saved list and the
        // complete-all flag are wiped, and PersistTasks writes entries for the freshly created
        // tasks, so the restore block below reads those back instead of yesterday's.
        if(dbDate.CompareTo(DateTime.UtcNow.Date) < 0)
        {
            SaveManager.playerData.seasonalDailyTasksDate = DateTime.UtcNow.Date;
            SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed = false;
            SaveManager.playerData.seasonalDailyTasks = string.Empty;
            PersistTasks();
        }

        // get saved data
        string dailyTasks = SaveManager.playerData.seasonalDailyTasks;
        if (!string.IsNullOrEmpty(dailyTasks))
        {
            Debug.Log("SeasonalDailyTaskManager.RunInitialSetup() : read from current saved data");
            // Every saved "no" must exist in tasks, because the indexer below looks it up
            // directly.
            JSONArray jsonSavedTasks = JSONNode.Parse(dailyTasks).AsArray;
            foreach (JSONNode jsonSavedTask in jsonSavedTasks)
            {
                int no = (int)jsonSavedTask["no"];
                // set progress
                if (tasks[no] is IProgressSetForQuestTask)
                {
                    ((IProgressSetForQuestTask)tasks[no]).SetProgress(jsonSavedTask["progress"].AsInt);
                }
                // set state
                TaskState state = (TaskState)jsonSavedTask["state"].AsInt;
                // Claimed and completed sets are rebuilt here so their counts agree with the saved
                // states before any task starts.
                states[no] = state;
                if (state == TaskState.CLAIMED)
                {
                    claimedTask.Add(no);
                }
                if (state == TaskState.COMPLETE || state == TaskState.CLAIMED)
                {
                    completedTasks.Add(no);
                }
            }
        }
        // Read after the possible daily reset above, so it is false on the first run of a new day.
        isCompleteAllClaimed = SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed;

        // init tasks
        StartAllTask();

        // set is active to true
        isActive = true;

        // notifiy when reset ends
        if (ResetEnded != null)
        {
            ResetEnded();
        }
    }

    /// <summary>
    /// Parses the "dailyTasks", "completeAllRewards" and "redeemableRewards" sections of the
    /// resource into tasks, rewards, completeAllRewards, redeemItemsNode and limitedRedeems.
    /// </summary>
    public void AddAllTasksAndRewards()
    {        
        // get task strings and rewards
        TextAsset csv = Resources.Load<TextAsset>("Seasonal/SeasonalDailyTask/SeasonalDailyTasks");
        tasksStringsInUse = csv.text;
        if (string.IsNullOrEmpty(tasksStringsInUse))
        {
            isActive = false;
            if (ResetEnded != null)
            {
                ResetEnded();
            }
            return;
        }

        // read regulars
        JSONNode jsonTasks = JSONNode.Parse(tasksStringsInUse);
        foreach (JSONNode jsonTask in jsonTasks["dailyTasks"])
        {
            // quest
            IQuestTask t = MainQuestReader.CreateTask(jsonTask["task"]);
            // A task that cannot be created is logged and left out of tasks and rewards, so it is
            // not counted by IsOverallCompleted and PersistTasks skips it.
            if (t == null)
            {
                Debug.LogError("SeasonalDailyTaskManager, cant create task for : " + jsonTask["task"].ToString());
            }
            else
            {
                // When a number repeats, the later definition replaces the task and reward list
                // stored for it.
                int no = jsonTask["no"].AsInt;
                tasks[no] = t;
                taskNos[t] = no;
                // rewards                        
                List<IQuestReward> questRewards = new List<IQuestReward>();
                foreach (JSONNode jsonReward in (JSONArray)jsonTask["rewards"].AsArray)
                {
                    IQuestReward reward = MainQuestReader.CreateReward(jsonReward);
                    // Rewards that cannot be created are dropped, and the remaining ones keep
                    // their order.
                    if (reward != null)
                    {
                        questRewards.Add(reward);
                    }
                }
                rewards[no] = questRewards;
            }

        }

        // overall tasks
        int completeAllDayIdx;
        // With several complete-all entries, the index is the number of whole days since the
        // season start. For example, three days after the start date it picks entry 3, and on the
        // start day it picks entry 0. With a single entry, that entry is used every day.
        if(jsonTasks["completeAllRewards"].AsArray.Count > 1)
        {
            // yang bukan pertama, maka ambil sesuai dengan total hari
            completeAllDayIdx = DateTime.UtcNow.Date.Subtract(Core.Instance.seasonalManager.startDate.Date).Days;
        }
        else
        {
            // kalo cuma 1, maka semasi hari reward sama
            completeAllDayIdx = 0;            
        }

        foreach (JSONNode jsonReward in (JSONArray)jsonTasks["completeAllRewards"].AsArray[completeAllDayIdx].AsObject["rewards"].AsArray)
        {
            IQuestReward reward = MainQuestReader.CreateReward(jsonReward);
            if (reward != null)
            {
                completeAllRewards.Add(reward);
            }
        }

        // redeemable rewards        
        redeemItemsNode = jsonTasks["redeemableRewards"];
        // idx counts every entry, including those without a limit, so each key matches the entry's
        // position. For limits 0 and 5, only "seasonal_redeem_1" with 5 is added.
        int idx = 0;
        limitedRedeems.Clear();
        foreach (KeyValuePair<string, JSONNode> node in (JSONArray)redeemItemsNode.AsArray)
        {
            int limit = node.Value["limit"].AsInt;
            if (limit > 0)
            {
                limitedRedeems.Add(new KeyValuePair<string, int>("seasonal_redeem_" + idx, limit));
            }
            idx++;
        }
    }

    /// <summary>
    /// Starts unclaimed tasks that are not yet complete, or complete tasks that ask to stay
    /// running, and hooks their progress changes to the handler.
    /// </summary>
    private void StartAllTask()
    {
        foreach (KeyValuePair<int, IQuestTask> quest in tasks)
        {
            int no = quest.Key;
            IQuestTask task = quest.Value;
            if (GetState(no) != TaskState.CLAIMED)
            {
                if (!task.IsComplete(task.GetProgress()) || task.ShouldRetainInComplete())
                {
                    task.Start();
                    task.ProgressChanged += TaskProgressChangedHandler;
                }
            }
        }
    }

    /// <summary>
    /// Stops and unhooks every loaded task. Removing a handler that was never added has no effect,
    /// so tasks that were never started are also handled here.
    /// </summary>
    private void StopAllTask()
    {
        foreach (IQuestTask task in tasks.Values)
        {
            task.Stop();
            task.ProgressChanged -= TaskProgressChangedHandler;
        }
    }

    /// <summary>
    /// Saves first, then compares overall completion before and after updating completedTasks. For
    /// example, with 3 tasks and 2 complete, the third completing makes the count 3 and raises
    /// OverallTaskCompleted once. Progress that falls back below completion later raises
    /// OverallTaskDecompleted.
    /// </summary>
    private void TaskProgressChangedHandler(IQuestTask task, int prevProgress)
    {
        PersistTasks();

        // Must be read before completedTasks changes, or the transition could not be detected.
        bool wasOverallCompleted = IsOverallCompleted();
        int taskNo = taskNos[task];
        if (task.IsComplete(task.GetProgress()))
        {
            if (!completedTasks.Contains(taskNo))
            {
                completedTasks.Add(taskNo);
            }
        }
        else
        {
            if (completedTasks.Contains(taskNo))
            {
                completedTasks.Remove(taskNo);
            }
        }
        bool isOverallCompleted = IsOverallCompleted();

        if (isOverallCompleted && !wasOverallCompleted)
        {
            if (OverallTaskCompleted != null)
            {
                OverallTaskCompleted();
            }
        }
        else if (!isOverallCompleted && wasOverallCompleted)
        {
            if (OverallTaskDecompleted != null)
            {
                OverallTaskDecompleted();
            }
        }
    }

    /// <summary>
    /// Builds the saved list in definition order, with number, label, current state and, only for
    /// progress-settable tasks, progress. This matches the restore in RunInitialSetup, which sets
    /// progress only on those tasks.
    /// </summary>
    private void PersistTasks()
    {
        JSONNode items = JSONNode.Parse(tasksStringsInUse);
        JSONArray saveItems = new JSONArray();
        foreach (JSONNode jsonTask in items["dailyTasks"])
        {
            JSONNode item = JSONNode.Parse("{}");
            int no = (int)jsonTask["no"];
            if (!tasks.ContainsKey(no))
            {
                // Definitions whose task failed to load are not saved.
                continue;
            }
            item["no"] = no;
            item["label"] = jsonTask["task"]["label"];
            item["state"] = (int)GetState(no);
            IQuestTask task = tasks[no];
            if (task is IProgressSetForQuestTask)
            {
                item["progress"] = task.GetProgress();
            }
            saveItems.Add(item);
        }
        SaveManager.playerData.seasonalDailyTasks = saveItems.ToString();
        SaveManager.SaveGame(true, false, false);
    }

    /// <summary>
    /// Only ever sets the saved flag to true; it goes back to false on a new day in RunInitialSetup
    /// and on a season change in SeasonalManager.
    /// </summary>
    private void PersistCompleteAllClaimed()
    {
        SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed = true;
        SaveManager.SaveGame(true, false, false);
    }   

    /// <summary>
    /// With no tasks loaded, both counts are 0, so this returns true.
    /// </summary>
    public bool IsOverallCompleted()
    {
        return completedTasks.Count == tasks.Count;
    }

    public bool IsOverallClaimed()
    {
        return claimedTask.Count == tasks.Count;
    }

    private void OnDayChangedHandler(string currentSeason, string prevSeason)
    {
        RunInitialSetup();
    }

    private void ClearAllSavedData()
    {
        SaveManager.playerData.seasonalDailyTasks = string.Empty;
    }

    /// <summary>
    /// Claimed wins over progress. Otherwise a loaded task is COMPLETE or ACTIVE according to its
    /// live progress, and an unknown number is LOCKED.
    /// </summary>
    public TaskState GetState(int no)
    {
        if (claimedTask.Contains(no))
        {
            return TaskState.CLAIMED;
        }
        else if (tasks.ContainsKey(no))
        {
            bool isComplete = tasks[no].IsComplete(tasks[no].GetProgress());
            if (isComplete)
            {
                return TaskState.COMPLETE;
            }
            else
            {
                return TaskState.ACTIVE;
            }
        }
        else
        {
            return TaskState.LOCKED;
        }
    }

    public TaskState GetState(IQuestTask task)
    {
        // The task must be one that was loaded, because taskNos is looked up directly.
        return GetState(taskNos[task]);
    }

    /// <summary>
    /// Returns false for an already claimed number. Otherwise it claims every reward, records the
    /// claim, saves, raises RewardsClaimed and returns true. The number must have a rewards entry.
    /// </summary>
    public bool ClaimRewards(int no)
    {
        if (claimedTask.Contains(no))
        {
            return false;
        }

        List<IQuestReward> questRewards = rewards[no];
        foreach (IQuestReward reward in questRewards)
        {
            reward.ClaimReward();
        }

        claimedTask.Add(no);
        
        // Claiming the last outstanding task adds one seasonal item. With 4 tasks, the fourth
        // claim makes the count 4 and adds 1. This changes the count directly, without the tooltip
        // or event that SeasonalManager.AddSeasonalItem produces.
        if(IsOverallClaimed())
        {
            SaveManager.playerData.seasonalItemCount += 1;
        }

        PersistTasks();

        if (RewardsClaimed != null)
        {
            RewardsClaimed(no);
        }

        return true;
    }

    public bool ClaimRewards(IQuestTask task)
    {
        int no = taskNos[task];
        return ClaimRewards(no);
    }

    /// <summary>
    /// Grants the complete-all rewards only once every loaded task is complete, then saves the flag
    /// and raises OverallTaskRewardsClaimed.
    /// </summary>
    public bool ClaimOverallRewards()
    {
        if (IsOverallCompleted())
        {
            foreach (IQuestReward reward in completeAllRewards)
            {
                reward.ClaimReward();
            }
            isCompleteAllClaimed = true;
            PersistCompleteAllClaimed();

            if (OverallTaskRewardsClaimed != null)
            {
                OverallTaskRewardsClaimed();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires every task to be claimed. Each redeemable entry's "reward" is parsed and only its
    /// first parsed item is granted. It sets the same flag and raises the same event as
    /// ClaimOverallRewards.
    /// </summary>
    public bool ClaimAllRedeemRewards()
    {
        if (IsOverallClaimed())
        {
            foreach (JSONNode node in Core.Instance.seasonalDailyTaskManager.redeemItemsNode.AsArray)
            {
                RegularData rd = Utilities.ParseRegular(node["reward"], ParseRegularFormat.NormalWithAmount)[0];
                Utilities.AddRegular(rd, true);
            }
            isCompleteAllClaimed = true;
            PersistCompleteAllClaimed();

            if (OverallTaskRewardsClaimed != null)
            {
                OverallTaskRewardsClaimed();
            }
            return true;
        }
        return false;
    }

    public void ShowWindow()
    {
        // The reference is kept so RemoveGameObjects can close this window.
        window = UnityEngine.GameObject.Instantiate(UnityEngine.Resources.Load<GameObject>("Seasonal/SeasonalDailyTask/WSeasonalDailyTask")).GetComponent<WindowController>();
        Core.Instance.windowManager.ShowWindow(window);
    }

    public void ShowIAPWindow()
    {               
        // Opens the promo purchase window with promoIAP as its data row.
        Core.Instance.windowManager.ShowWindow("AllScene/WPromoIAP", new Windows.AllScene.WPromoIAPData()
        {            
            dataRow = promoIAP
        });
    }

    public GameObject InstantiateButton()
    {
        // Keeps the latest instance so RemoveGameObjects can destroy it; a second call replaces
        // the stored reference.
        lsButton = GameObject.Instantiate(Resources.Load<GameObject>("Seasonal/SeasonalDailyTask/BtnSeasonalDailyTask"));
        return lsButton;
    }

    public GameObject InstantiateIAPButton()
    {
        iapButton = GameObject.Instantiate(Resources.Load<GameObject>("Seasonal/SeasonalDailyTask/BtnSeasonalIAP"));
        return iapButton;
    }    

    public void OnPromoIAPBought()
    {
        // Unity's object check is false both for null and for a destroyed object.
        if(iapButton)
        {
            iapButton.SetActive(false);
        }
    }

    public void RemoveGameObjects()
    {
        if (lsButton != null)
        {
            MonoBehaviour.Destroy(lsButton);
        }
        if (window != null)
        {
            Core.Instance.windowManager.CloseWindow(window, true);
        }
    }
}
