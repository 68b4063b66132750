/*
 * Holds daily quests in three categories and builds DailyQuest objects, with their task and
 * rewards, from stored JSON strings. questCat maps category to quest index to raw JSON. It starts
 * with three empty categories and yields nothing until filled, for instance with the result of
 * ReadAllQuestFromFile. GetQuest(category) filters by each quest's "require" and picks one at
 * random, then hands off to GetQuest(category, no), which parses through CreateQuest, CreateTask
 * and CreateReward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4.QuestSystem;
using SimpleJSON;
using UnityEngine;

namespace Elvevan.HM4
{
    /// <summary>
    /// A quest with an empty name whose info, icon and index come from the JSON entry.
    /// </summary>
    public class DailyQuest : Quest
    {
        public string info;
        public string icon;
        public int index;
        public DailyQuest(int no) : base(no, string.Empty) { }

    }

    public class DailyQuestReader : IQuestProvider
    {
		
        /// <summary>
        /// Only keys 1 to 3 exist, so any other category makes GetQuest throw KeyNotFoundException.
        /// </summary>
        public Dictionary<int, Dictionary<int, string>> questCat = new Dictionary<int, Dictionary<int, string>>();

        public DailyQuestReader()
        {
            questCat[1] = new Dictionary<int, string>();
            questCat[2] = new Dictionary<int, string>();
            questCat[3] = new Dictionary<int, string>();
        }

        /// <summary>
        /// Picks a random quest of the category from those whose "require" is empty or passes. If
        /// none pass, null is returned.
        /// </summary>
        public Quest GetQuest(int questCategory)
        {
            // Works on a copy of the keys, so RemoveAll never changes questCat itself. Example:
            // keys {1, 2, 3} where quest 2's requirement fails leave {1, 3}, and Next(0, 2) then
            // picks index 1 or 3.
            List<int> keys = new List<int>(questCat[questCategory].Keys);
            keys.RemoveAll(no =>
            {
                // Each stored string is parsed again here, once per call, to read its "require"
                // field.
                string require = JSON.Parse(questCat[questCategory][no])["require"];
                if (!string.IsNullOrEmpty(require))
                {
                        return !Utilities.CheckRequirements(require);

                }
                return false;
            });

            if (keys.Count == 0)
                return null;

            System.Random ran = new System.Random();
            int nextIndex = ran.Next(0, keys.Count);

            return GetQuest(questCategory, keys[nextIndex]);
        }

        public Quest GetQuest(int questCategory, int questNo)
        {

			
            // An index missing from the category logs an error and yields null instead of
            // throwing.
            if (!questCat[questCategory].Keys.Contains(questNo))
            {
                Debug.LogError("DailyQuestReader : GetQuest(cat,no) : no " + questNo + " exceed lenght of cat " + questCategory);
                return null;
            }
            DailyQuest quest = CreateQuest(questCat[questCategory][questNo]);

            //add special requirements for the fourth dailyquest
            if (questCategory == 3)
            {
                // Both requirements are built with the daily quest manager and the numbers 1 and
                // 2.
                quest.addRequirement(new QuestCompletionQuestRequirement(1, Singleton<Core>.Instance.dailyQuestManager));
                quest.addRequirement(new QuestCompletionQuestRequirement(2, Singleton<Core>.Instance.dailyQuestManager));
            }
            return quest;
        }

       public static DailyQuest CreateQuest(string questString)
       {
           return CreateQuest(JSON.Parse(questString));
       }

       public static DailyQuest CreateQuest(JSONNode questNode)
       {
            // After ReadAllQuestFromFile, "no" holds the category number and "index" holds the
            // quest's own number.
            DailyQuest dq = new DailyQuest((int)questNode["no"]);

            dq.info = (string)questNode["info"];
            dq.icon = (string)questNode["icon"];
            dq.index = (int)questNode["index"];

            // A task name CreateTask doesn't know gives null, and the quest then has no task.
            IQuestTask t = CreateTask(questNode);
            if (t != null)
                dq.addTask(t);

            // "reward" may be a JSON array of reward strings or a single string; any other shape
            // leaves the quest without rewards.
            if (questNode["reward"].IsArray)
            {
                foreach (JSONNode n in (JSONArray)questNode["reward"])
                {
                    IQuestReward qr = CreateReward(n);
                    if (qr != null)
                        dq.AddReward(qr);
                }
            }
            else if (questNode["reward"].IsString)
            {
                IQuestReward qr = CreateReward(questNode["reward"]);
                if (qr != null)
                    dq.AddReward(qr);
            }

            return dq;
        }

        /// <summary>
        /// Maps the "task" name to a task type, with "value" as its target amount. Some types also
        /// take -1 as their first argument. An unknown name returns null.
        /// </summary>
        public static IQuestTask CreateTask(JSONNode questNode)
        {
            IQuestTask task = null;
            switch (questNode["task"].Value)
            {
                case "HOG":
                    task = new JumbleSaleAtQuestTask(-1, (int)questNode["value"], Singleton<Core>.Instance.hoGameplayManager);
                    break;
                case "HO Coins":
                    task = new CoinFindQuestTask(-1, (int)questNode["value"], Singleton<Core>.Instance.hoGameplayManager);
                    break;
                case "Play Material":
                    task = new Match3MaterialPlayQuestTask((int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Materials":
                    task = new GatherMaterialsQuestTask((int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Use Hint":
                    task = new HintUseQuestTask((int)questNode["value"], Singleton<Core>.Instance.amuletsManager);
                    break;
                case "Play Solitaire":
                    task = new SolitairePlayQuestTask((int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Play Drop Coin":
                    task = new Match3CoinPlayQuestTask((int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Chests":
                    task = new TreasureChestOpenedQuestTask((int)questNode["value"], Singleton<Core>.Instance.chestManager);
                    break;
                case "Trade":
                    task = new TradeCountQuestTask((int)questNode["value"], Singleton<Core>.Instance.tradeManager);
                    break;
                case "HO No Hint":
                    task = new JumbleSaleWithNoHintQuestTask(-1, (int)questNode["value"], Singleton<Core>.Instance.hoGameplayManager);
                    break;
                case "Money":
                    task = new EarnMoneyFromJumbleSaleQuestTask(-1, (int)questNode["value"], Singleton<Core>.Instance.hoGameplayManager);
                    break;
                case "Buy Thermometer":
                    task = new ShopBuyQuestTask("thermometer", (int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Refill Energy":
                    task = new BoosterRefillEnergyQuestTask((int)questNode["value"], Singleton<Core>.Instance.amuletsManager);
                    break;
                case "Flowers":
					task = new HarvestFlowerInOneGoQuestTask((int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Drop":
                    task = new Match3CoinDroppedInOneGoQuestTask((int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Honey":
                    task = new CollectHoneyInOneGoQuestTask((int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
                case "Collect Logo":
                    task = new OriLogoFoundQuestTask(-1, (int)questNode["value"], Singleton<Core>.Instance.messageBus);
                    break;
            }
            return task;
        }

        public static IQuestReward CreateReward(string rewardString)
        {
            return new RegularDataQuestReward(rewardString);
        }

        public List <int> GetQuestNumbers()
        {
            return new List<int>() { 1, 2, 3 };
        }

        /// <summary>
        /// Reads the TextAsset from Resources; a missing resource makes the .text access throw. For
        /// groups "1" to "3", each entry is rewritten and stored as a string under its original
        /// number. Example: {"no":5} in group "2" becomes {"no":"2","index":5} at toReturn[2][5]. A
        /// repeated number within a group overwrites the earlier entry.
        /// </summary>
        public static Dictionary<int, Dictionary<int, string>> ReadAllQuestFromFile(string filename)
        {
            Dictionary<int, JSONNode> jsonGroup = new Dictionary<int, JSONNode>();
            Dictionary<int, Dictionary<int, string>> toReturn = new Dictionary<int, Dictionary<int, string>>();
            toReturn[1] = new Dictionary<int, string>();
            toReturn[2] = new Dictionary<int, string>();
            toReturn[3] = new Dictionary<int, string>();
            Dictionary<int, List<int>> questNumbers = new Dictionary<int, List<int>>();

            var jsonTextFile = Resources.Load<TextAsset>(filename).text;
            var allQuestJson = JSON.Parse(jsonTextFile);

            for (int i = 1; i <= 3; i++)
            {
                var keyString = i.ToString();
                var groupJsonArray = allQuestJson[keyString].AsArray;
                foreach (JSONNode n in groupJsonArray)
                {
                    // "index" must be copied before "no" is overwritten, or the original number
                    // would be lost.
                    n["index"] = n["no"];
                    n["no"] = keyString;
                    toReturn[i][n["index"].AsInt] = n.ToString();
                }
            }
            return toReturn;
        }
    }

}
