/*
 * Builds main quests from JSON. GenerateQuestListFromText parses a document holding a "quest"
 * array and inverts each quest's prerequisite list into a "chainToQuests" array on the
 * prerequisite quests. It returns every quest serialized back to a string, keyed by its "no".
 * Assigning that dictionary to questList also records the quests that have no prerequisite quests
 * as initial ones. GetQuest re-parses one stored string through CreateQuest, which attaches
 * requirements, tasks from CreateTask, rewards from CreateReward and the chain list, passing
 * managers from Singleton<Core> into each requirement and task.
 */
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4.QuestSystem;
using UnityEngine;

namespace Elvevan.HM4
{
	public class MainQuestReader : IQuestProvider
	{
		/// <summary>
		/// Backing store for questList: quest number mapped to the JSON text of that single quest.
		/// </summary>
		private Dictionary<int, string> _questList;
		/// <summary>
		/// Rebuilt by the questList setter, so it stays in step only when a whole dictionary is
		/// assigned, not when entries are added to the existing one.
		/// </summary>
		public List<int> initialQuestsNumbers;

		public MainQuestReader()
		{
			// Assigned through the property, so the setter runs over an empty dictionary and
			// leaves the initial list empty.
			questList = new Dictionary<int, string>();
			initialQuestsNumbers = new List<int>();
		}

		public Dictionary<int, string> questList
		{
			get { return _questList; }
			// Parses every stored quest, so each value must be JSON with a requirement.quest
			// array. With quest 1 listing no prerequisites and quest 2 listing [1], the initial
			// list becomes [1].
			set
			{
				_questList = value;

				// A fresh list is made rather than clearing the old one, so a list handed out
				// earlier by GetInitialQuestNumbers keeps its previous contents.
				initialQuestsNumbers = new List<int>();
				foreach (var kvp in _questList)
				{
					var job = SimpleJSON.JSON.Parse(kvp.Value);
					if (job["requirement"]["quest"].AsArray.Count == 0)
					{
						initialQuestsNumbers.Add(kvp.Key);
					}
				}
			}
		}

		/// <summary>
		/// Works in two passes, because a quest's successors can appear later in the array than the
		/// quest itself and are only all known after the first pass.
		/// </summary>
		public static Dictionary<int, string> GenerateQuestListFromText(string fullQuestsText)
		{
			var No_quest = new Dictionary<int, SimpleJSON.JSONNode>();
			var questList = new Dictionary<int, string>();
			var quest_chain_temp = new Dictionary<int, List<int>>();

			var job = SimpleJSON.JSON.Parse(fullQuestsText);

			var count = job["quest"].AsArray.Count;
			for (var i = 0; i < count; i++)
			{
				int quest_no = job["quest"][i]["no"].AsInt;
				// A repeated "no" replaces the earlier node, so the last quest with that number
				// wins.
				No_quest[quest_no] = job["quest"][i];
				// Builds the reverse index from prerequisite to dependents. If quest 3 requires
				// [1, 2], the index gains 1 → [3] and 2 → [3].
				foreach (SimpleJSON.JSONNode req in No_quest[quest_no]["requirement"]["quest"].AsArray)
				{
					int q_req = req.AsInt;
					if (!quest_chain_temp.ContainsKey(q_req))
					{
						quest_chain_temp[q_req] = new List<int>();
					}
					quest_chain_temp[q_req].Add(quest_no);
				}
			}

			// Runs only after the reverse index is complete, so each quest receives every
			// dependent regardless of array order. Index entries for prerequisite numbers that
			// have no quest of their own are never read.
			foreach (SimpleJSON.JSONNode job_ in No_quest.Values)
			{
				// Every quest gets the array, even when empty, so CreateQuest always has a
				// chainToQuests list to read from generated text.
				job_.Add("chainToQuests", new SimpleJSON.JSONArray());
				int no = job_["no"].AsInt;
				if (quest_chain_temp.ContainsKey(no))
				{
					foreach (int req in quest_chain_temp[no])
					{
						// In SimpleJSON, setting an array element at index -1 appends it. For
						// quest 1 in the example above, the array ends up as [3].
						job_["chainToQuests"][-1] = req;
					}
				}
				// Concatenating with an empty string calls the node's ToString, storing the quest,
				// with its added chain array, as JSON text.
				questList[no] = "" + job_;
			}

			return questList;
		}

		/// <summary>
		/// Returns a new list of the keys in dictionary enumeration order, so callers may change it
		/// freely.
		/// </summary>
		public List<int> GetQuestNumbers()
		{
			var list = new List<int>();
			foreach (var key in questList.Keys)
			{
				list.Add(key);
			}
			return list;
		}

		public List<int> GetInitialQuestNumbers()
		{
			// Hands out the internal list itself, so changes made by a caller show up in later
			// calls until questList is reassigned.
			return initialQuestsNumbers;
		}

		public Quest GetQuest(int no)
		{
			// A number not in questList makes the dictionary indexer throw KeyNotFoundException.
			// Each call parses the text again and returns a new MainQuest.
			return CreateQuest(questList[no]);
		}

		public static MainQuest CreateQuest(string questString)
		{
			return CreateQuest(SimpleJSON.JSON.Parse(questString));
		}

		public static MainQuest CreateQuest(SimpleJSON.JSONNode questNode)
		{
			var quest = new MainQuest((int)questNode["no"], (string)questNode["questName"])
			{
				charName = (string)questNode["charName"],
				descriptionText = (string)questNode["text"],
				completeText = (string)questNode["completeText"],
				skipGem = (int)questNode["skipGem"]
			};

			foreach (SimpleJSON.JSONNode externalQuest in questNode["requirement"]["quest"].AsArray)
			{
				// One QuestClaimedQuestRequirement is added per listed prerequisite number, all
				// sharing the core quest manager.
				quest.addRequirement(new QuestClaimedQuestRequirement((int)externalQuest, Singleton<Core>.Instance.questManager));
			}

			// -1 stands for "no event requirement". The stored id is the event value minus one, so
			// "event": 5 waits for dialogue id 4.
			var dialogueId = questNode["requirement"]["event"] != null ? questNode["requirement"]["event"].AsInt : -1;
			if (dialogueId != -1)
			{
				quest.addRequirement(new DialogEventQuestRequirement(dialogueId - 1, Singleton<Core>.Instance.dialogueManager));
			}

			var masteryStar = questNode["requirement"]["masteryStar"].AsInt;
			// Any non-zero mastery star value adds the requirement, while the game level, player
			// level and spending checks below need a value above zero.
			if (masteryStar != 0)
			{
				quest.addRequirement(new MasteryStarCountQuestRequirement(masteryStar, Singleton<Core>.Instance.hoGameplayManager));
			}

			var gameLevel = questNode["requirement"]["gameLevel"].AsInt;
			if (gameLevel > 0)
			{
				quest.addRequirement(new GameLevelQuestRequirement(gameLevel, Singleton<Core>.Instance.hoGameplayManager));
			}

			var playerLevel = questNode["requirement"]["playerLevel"].AsInt;
			if (playerLevel > 0)
			{
				quest.addRequirement(new LevelQuestRequirement(playerLevel, Singleton<Core>.Instance.expManager));
			}

			var iapPlayer = questNode["requirement"]["iapSpending"].AsFloat;
			if (iapPlayer > 0)
			{
				quest.addRequirement(new InAppPurchaseQuestRequirement(iapPlayer, Singleton<Core>.Instance.vipRewardManager));
			}

			// Tasks for which CreateTask returns null are left out with a warning on standard
			// error: blocked platforms, unhandled labels, and item lists of an unsupported size.
			// The quest is still built without them.
			foreach (SimpleJSON.JSONNode task in questNode["tasks"].AsArray)
			{
				var questTask = CreateTask(task);
				if (questTask != null)
				{
					quest.addTask(questTask);
				}
				else
				{
					System.Console.Error.WriteLine("Warning, quest task tidak tercipta :  " + task);
				}
			}

			// Rewards follow the same rule: a null from CreateReward drops only that reward.
			foreach (SimpleJSON.JSONNode reward in questNode["rewards"].AsArray)
			{
				var questTask = CreateReward(reward);
				if (questTask != null)
				{
					quest.AddReward(questTask);
				}
				else
				{
					System.Console.Error.WriteLine("Warning, quest reward tidak tercipta :  " + reward);
				}
			}

			// untuk Chaining;
			foreach (SimpleJSON.JSONNode nom in questNode["chainToQuests"].AsArray)
			{
				// The numbers come from GenerateQuestListFromText; quest text without a
				// chainToQuests array leaves this list unchanged.
				quest.chainToQuests.Add(nom.AsInt);
			}

			return quest;
		}

		//      "tasks": [{
		//          "label": "JUMBLE_SALE_AT",
		//          "target": 5,
		//          "scene": "10_c_pantry_1",
		//          "description": "5_Play_Pantry"
		//      }],
		public static IQuestTask CreateTask(SimpleJSON.JSONNode task)
		{
			// Stays null for any label the switch does not handle, including
			// ITEM_COLLECTION_COUNT, which has an empty case.
			IQuestTask questTask = null;
			// block_on_device is a comma-separated, case-insensitive list.
			string platform = (string)task["block_on_device"];
			if (platform == null)
				platform = string.Empty;
			platform = platform.ToLower();
			// Split does not trim, so "iOS,Android" gives ["ios", "android"] and blocks the task,
			// while "ios, android" gives " android" and does not.
			List<string> platformList = new List<string>(platform.Split(','));

			// The check is against the literal name "android", not the platform the game is
			// actually running on.
			if (platformList.Contains("android"))
			{
				if (Debug.isDebugBuild) Debug.LogWarning("MainQuestReader: CreateQuest(), block task " + (string)task["label"] + ":" + (string)task["description"] + " on this platform");
				return null;
			}
			// Labels are matched exactly and case-sensitively against the raw string value.
			switch (task["label"].Value)
			{
				case "JUMBLE_SALE_AT":
					// Scene names in the JSON are turned into scene indexes by HOUtilities before
					// the task is built.
					questTask = new JumbleSaleAtQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]), (int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "MASTERY_STAR_AT":
					questTask = new MasteryStarCountQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]), (int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "SELL_ITEMS_AT":
					questTask = new SellItemsQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]), (int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "OBSERVE_MODE":
					questTask = new ObserveModeQuestTask(Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "USE_HINT_AT":
				case "USE_HINT_AT_WHAT":
				case "HINT_USE_SPECIFIC_COUNT":
					// Three label spellings share one shape. With no items, the task counts any
					// hint use up to "target". With exactly one item, it uses that item's name and
					// its "value" as the count. With two or more items, no task is made.
					if (task["items"].AsArray.Count == 0)
					{
						questTask = new HintUseQuestTask(string.Empty, (int)task["target"], Singleton<Core>.Instance.amuletsManager)
						{
							description = (string)task["description"]
						};
					}
					else if (task["items"].AsArray.Count > 0)
					{

						SimpleJSON.JSONArray item = task["items"].AsArray;
						if (item.Count == 1)
						{
							string nameItem = (string)item[0]["name"];
							int n = (int)item[0]["value"];
							questTask = new HintUseQuestTask(nameItem, n, Singleton<Core>.Instance.amuletsManager)
							{
								description = (string)task["description"]
							};
						}
					}

					break;
				case "DECOR_BUY":
					questTask = new DecorOwnCountQuestTask(DecorManager.GetDecorCategoryIdxFromName((string)task["decor"]),
						(int)task["target"], Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "DECOR_OWN_COUNT":
					questTask = new DecorOwnCountQuestTask((int)task["target"], Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "ORI_LOGO_AT":
					questTask = new OriLogoFoundQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "ACHIEVEMENT_VIEW":
					questTask = new AchievementViewQuestTask(Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "DAILY_BONUS_GET":
					questTask = new DailyBonusClaimedQuestTask(Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "ITEM_COLLECTION_FIND":
					// Builds a group with one find subtask per item. Every subtask uses the task's
					// single "scene" and takes its count from the item's "value".
					GroupedItemCollectionFindQuestTask findGroup = new GroupedItemCollectionFindQuestTask()
					{
						description = (string)task["description"]
					};
					foreach (SimpleJSON.JSONNode it in task["items"].AsArray)
					{
						findGroup.AddTask(new ItemCollectionFindQuestTask(
							HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
							(string)it["name"], (int)it["value"], Singleton<Core>.Instance.hoGameplayManager));
					}
					questTask = findGroup;
					break;
				case "ITEM_DROP_AT":
					questTask = new ItemCollectionFindQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(string)task["name"], (int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "STORAGE_VIEW":
					questTask = new StorageOpenedQuestTask(Singleton<Core>.Instance.storageManager)
					{
						description = (string)task["description"]
					};
					break;
				case "ZOOM_IN":
					questTask = new ZoomQuestTask(Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "COIN_FIND_AT":
					questTask = new CoinFindQuestTask((int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "DAILY_QUEST_COMPLETE":
					// The count is fixed at 3 and any "target" in the JSON is ignored.
					questTask = new QuestNoCompletionQuestTask(3, Singleton<Core>.Instance.dailyQuestManager)
					{
						description = (string)task["description"]
					};
					break;
				case "DAILY_QUEST_DONE":
					questTask = new AnyQuestCompletionQuestTask(Singleton<Core>.Instance.dailyQuestManager)
					{
						description = (string)task["description"]
					};
					break;
				case "TREASURE_CHEST_OPEN":
					questTask = new TreasureChestOpenedQuestTask((int)task["target"], Singleton<Core>.Instance.chestManager)
					{
						description = (string)task["description"]
					};
					break;
				case "MASTERY_STAR_COUNT":
					questTask = new MasteryStarCountQuestTask(task["target"].AsInt, Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "SERVE_CUSTOMERS_AT":
					questTask = new ServeCustomerQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "TRADE_ITEM_NPC":
					questTask = new TradeCountQuestTask(task["target"].AsInt, Singleton<Core>.Instance.tradeManager)
					{
						description = (string)task["description"]
					};
					break;
				case "STORAGE_EXPAND":
					questTask = new StorageExpandedQuestTask(Singleton<Core>.Instance.storageManager)
					{
						description = (string)task["description"]
					};
					break;
				case "ITEM_COLLECTION_OWN":
					// With an items list, this builds a group of own-subtasks, one per item.
					// Without it, it builds a single subtask from the task's own "name" and
					// "target".
					SimpleJSON.JSONArray items = task["items"].AsArray;
					if (items.Count > 0)
					{
						GroupedItemCollectionOwnQuestTask own = new GroupedItemCollectionOwnQuestTask()
						{
							description = (string)task["description"]
						};
						foreach (SimpleJSON.JSONNode it in items)
						{
							own.AddTask(
								new ItemCollectionOwnQuestTask((string)it["name"],
								(int)it["value"], Singleton<Core>.Instance.storageManager, Singleton<Core>.Instance.hoGameplayManager));
						}
						questTask = own;
					}
					else
					{
						questTask = new ItemCollectionOwnQuestTask((string)task["name"], (int)task["target"],
								Singleton<Core>.Instance.storageManager, Singleton<Core>.Instance.hoGameplayManager)
						{
							description = (string)task["description"]
						};
					}
					break;
				case "BOOSTER_USE":
				case "BOOSTER_USE_COUNT":
				case "BOOSTER_USE_SPECIFIC_COUNT":
					// Uses the same item rules as the hint labels: no items counts any booster up
					// to "target", one item names a booster and its count, and more than one item
					// builds nothing.
					if (task["items"].AsArray.Count == 0)
					{
						questTask = new BoosterUseQuestTask((int)task["target"], Singleton<Core>.Instance.amuletsManager)
						{
							description = (string)task["description"]
						};
					}
					else if (task["items"].AsArray.Count > 0)
					{
						SimpleJSON.JSONArray item = task["items"].AsArray;
						if (item.Count == 1)
						{
							string nameItem = (string)item[0]["name"];
							int n = (int)item[0]["value"];
							questTask = new BoosterUseQuestTask(nameItem, n, Singleton<Core>.Instance.amuletsManager)
							{
								description = (string)task["description"]
							};
						}
					}

					break;
				case "LOGIN_DAY_ROW":
					questTask = new LoginToGameCountQuestTask((int)task["target"])
					{
						description = (string)task["description"]
					};
					break;
				case "COLLECT_HONEY":
					questTask = new CollectHoneyQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "CHAIN_BONUS_AT":
					questTask = new ChainBonusCountQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "SHOP_BUY":
					// Uses the same item rules again: no items uses "target", one item gives a
					// name and count, and more than one leaves the task null.
					if (task["items"].AsArray.Count == 0)
					{
						questTask = new ShopBuyQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
						{
							description = (string)task["description"]
						};
					}
					else if (task["items"].AsArray.Count > 0)
					{
						SimpleJSON.JSONArray item = task["items"].AsArray;
						if (item.Count == 1)
						{
							string nameItem = (string)item[0]["name"];
							int n = (int)item[0]["value"];
							questTask = new ShopBuyQuestTask(nameItem, n, Singleton<Core>.Instance.messageBus)
							{
								description = (string)task["description"]
							};
						}
					}

					break;
				case "SATISFACTION_AT":
					questTask = new SatisfactionAtQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(float)task["target"], 1, Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "FACEBOOK_CONNECT":
					questTask = new FacebookConnectQuestTask(Singleton<Core>.Instance.facebookManager)
					{
						description = (string)task["description"]
					};
					break;
				case "ITEM_COLLECTION_COUNT":
					// No task is built for this label, so CreateQuest logs it as not created.
					break;
				case "PLAY_SOLITAIRE":
					questTask = new SolitairePlayQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "PLAY_SOLITAIRE_WIN":
					questTask = new SolitaireWinQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "FACEBOOK_SHARE_LEVEL":
					questTask = new ShareHOPlayQuestTask(Singleton<Core>.Instance.facebookManager)
					{
						description = (string)task["description"]
					};
					break;
				case "FACEBOOK_SHARE_LEVELUP":
					questTask = new ShareLevelQuestTask(Singleton<Core>.Instance.facebookManager)
					{
						description = (string)task["description"]
					};
					break;
				case "FACEBOOK_SHARE_ACHIEVEMENT":
					questTask = new ShareAchievementQuestTask(Singleton<Core>.Instance.facebookManager)
					{
						description = (string)task["description"]
					};
					break;
				case "FACEBOOK_VISIT":
					string id = string.Empty;
					// The character name selects a fixed id. Any other character leaves the id
					// empty.
					switch (task["character"].Value)
					{
						case "MAYOR":
							id = "4FD14DA647EC7FAD";
							break;
						case "CHARLENE":
							id = "C6F620EAEFC33038";
							break;
					}
					questTask = new VisitPlayerQuestTask(id, Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "VISIT_PLAYER":
					// VISIT_PLAYER and VISIT_FRIENDS build identical tasks from "target".
					questTask = new VisitPlayerQuestTask(true, (int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "VISIT_FRIENDS":
					questTask = new VisitPlayerQuestTask(true, (int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "FACEBOOK_INVITE":
					questTask = new FacebookInviteQuestTask((int)task["target"], Singleton<Core>.Instance.facebookManager)
					{
						description = (string)task["description"]
					};
					break;
				case "CHANGE_DECOR":
					questTask = new ChangeDecorQuestTask(DecorManager.GetDecorCategoryIdxFromName((string)task["decor"]),
						Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "LEVEL_UP":
					questTask = new LevelUpQuestTask(Singleton<Core>.Instance.expManager)
					{
						description = (string)task["description"]
					};
					break;
				case "EARN_MONEY":
					questTask = new EarnMoneyQuestTask((double)task["target"], Singleton<Core>.Instance.coinsManager)
					{
						description = (string)task["description"]
					};
					break;
				case "GATHER_MATERIALS":
					questTask = new GatherMaterialsQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "DECOR_SET_OWN":
					questTask = new DecorSetOwnQuestTask((int)task["target"], Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "HARVEST_FLOWER":
					questTask = new HarvestFlowerQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "SOCIAL_HELP":
					questTask = new SocialHelpQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "SOCIAL_SEND_ENERGY":
					questTask = new SocialHelpQuestTask((int)task["target"], "energy", Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "SOCIAL_GIFTING":
					questTask = new SocialHelpQuestTask((int)task["target"], "wishlist_items", Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "ITEM_COLLECTION_COMPLETE":
				case "ITEM_COLLECTION_CRAFT":
					GroupedItemCollectionCraftQuestTask craftGroup = new GroupedItemCollectionCraftQuestTask()
					{
						description = (string)task["description"]
					};
					foreach (SimpleJSON.JSONNode it in task["items"].AsArray)
					{
						craftGroup.AddTask(new ItemCollectionCraftQuestTask((string)it["name"],
							(int)it["value"], Singleton<Core>.Instance.itemCollectionManager));
					}

					questTask = craftGroup;
					break;
				case "SCREENSHOT_SHARE":
					questTask = new ScreenshotSharedQuestTask(Singleton<Core>.Instance.facebookManager)
					{
						description = (string)task["description"]
					};
					break;
				case "SCREENSHOT_TAKE":
					questTask = new ScreenshotTakenQuestTask(Singleton<Core>.Instance.screenshot)
					{
						description = (string)task["description"]
					};
					break;
				case "JUMBLE_SALE_NOHINTS":
					questTask = new JumbleSaleWithNoHintQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;

				case "FB_LIKE":
					// The delegate captures the task node and reads "url" only when the button is
					// clicked.
					System.Action onClicked = delegate ()
					{
						Application.OpenURL((string)task["url"]);
					};
					string buttonText = Lean.Localization.LeanLocalization.GetTranslationText("click_here");
					// Falls back to the fixed English text when the localization returns null or
					// empty.
					if (string.IsNullOrEmpty(buttonText))
						buttonText = "Click Here";
					// The third argument is the label node's text joined to the url node's text.
					questTask = new ClickedButtonQuestTask(onClicked, buttonText, task["label"].ToString() + (task["url"]).ToString(), Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "SYSTEM_SUGGESTGAME":
					System.Action onSuggestionClicked = delegate ()
					{
						Application.OpenURL((string)task["url"]);
					};
					string suggestionButtonText = Lean.Localization.LeanLocalization.GetTranslationText("click_here");
					if (string.IsNullOrEmpty(suggestionButtonText))
						suggestionButtonText = "Click Here";
					// Built the same way as FB_LIKE, opening the task's url on click.
					questTask = new ClickedButtonQuestTask(onSuggestionClicked, suggestionButtonText, task["label"].ToString() + (task["url"]).ToString(), Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "ACHIEVEMENT_STAR":
					questTask = new AchievementStarCountQuestTask((int)task["target"], Singleton<Core>.Instance.achievementsManager)
					{
						description = (string)task["description"]
					};
					break;
				case "SYSTEM_RATING":
					System.Action onReview = delegate ()
					{
						Core.Instance.windowManager.ShowWindow("AllScene/WReviewApp", null, true, null);
					};
					string reviewButtonText = Lean.Localization.LeanLocalization.GetTranslationText("click_here");
					if (string.IsNullOrEmpty(reviewButtonText))
						reviewButtonText = "Click Here";
					// Uses the fixed id "RATE_APP" instead of one built from the task, and opens
					// the review window rather than a url.
					questTask = new ClickedButtonQuestTask(onReview, reviewButtonText, "RATE_APP", Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "SERVICE_SPEED_AT":
					questTask = new ServiceSpeedQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(double)task["target"], 1, Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "DECOR_VARIANT":
					// Builds the same task type with the same arguments as DECOR_BUY.
					questTask = new DecorOwnCountQuestTask(DecorManager.GetDecorCategoryIdxFromName((string)task["decor"]),
						(int)task["target"], Singleton<Core>.Instance.decorManager)
					{
						description = (string)task["description"]
					};
					break;
				case "ACHIEVEMENT_UNLOCK":
					questTask = new AchievementUnlockedCountQuestTask((int)task["target"], Singleton<Core>.Instance.achievementsManager)
					{
						description = (string)task["description"]
					};
					break;
				case "JUMBLE_SALE_NO_TERMINATE_AT":
					questTask = new JumbleSaleNoTerminateQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "PLAY_M3COIN":
					questTask = new Match3CoinPlayQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "PLAY_TILECONNECT":
					questTask = new OnetPlayQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "CHECK_VIP":
					questTask = new VipCheckoutQuestTask(Singleton<Core>.Instance.vipRewardManager)
					{
						description = (string)task["description"]
					};
					break;
				case "HONEY_TRADE_GEM":
					questTask = new HoneyTradeGemQuestTask(Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;

				case "CONTRIBUTE":
					List<RegularData> regulars = new List<RegularData>();
					foreach (SimpleJSON.JSONNode it in task["items"].AsArray)
					{
						// Each item is rendered as "value name", for example value 3 and name wood
						// give "3 wood". Only the first parsed entry is kept, so each item
						// contributes exactly one RegularData.
						RegularData reg = Utilities.ParseRegular((string)it["value"] + " " + (string)it["name"], ParseRegularFormat.NormalWithAmount)[0];
						regulars.Add(reg);
					}
					questTask = new ContributeQuestTask(regulars)
					{
						description = (string)task["description"]
					};
					break;
				case "M3COIN_DROP":
					questTask = new Match3CoinDroppedQuestTask((int)task["target"], Singleton<Core>.Instance.messageBus)
					{
						description = (string)task["description"]
					};
					break;
				case "SERVE_CUSTOMERS_NO_TERMINATE":
					questTask = new ServeCustomerNoTerminateQuestTask(HOUtilities.GetHOSceneIdxFromName((string)task["scene"]),
						(int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "JUMBLE_SALE_SCENE":
					questTask = new JumbleSaleAtDifferentScenesQuestTask((int)task["target"], Singleton<Core>.Instance.hoGameplayManager)
					{
						description = (string)task["description"]
					};
					break;
				case "REFILL_ENERGY":
					questTask = new BoosterRefillEnergyQuestTask((int)task["target"], Singleton<Core>.Instance.amuletsManager)
					{
						description = (string)task["description"]
					};
					break;
				case "ITEM_COLLECTION_COLLECT":
					questTask = new ItemCollectorQuestTask((int)task["target"], Singleton<Core>.Instance.storageManager)
					{
						description = (string)task["description"]
					};
					break;
				case "REPUTATION_COUNT":
					questTask = new InfluenceCountQuestTask((int)task["target"], Singleton<Core>.Instance.influenceManager)
					{
						description = (string)task["description"]
					};
					break;
			}
			// Restores saved progress after construction, and only for tasks that implement
			// IProgressSetForQuestTask and whose JSON has a "progress" entry. Tasks without that
			// interface ignore the entry.
			if (questTask != null && questTask is IProgressSetForQuestTask && task["progress"] != null)
			{
				((IProgressSetForQuestTask)questTask).SetProgress(task["progress"].AsInt);
			}
			return questTask;
		}



		public static IQuestReward CreateReward(SimpleJSON.JSONNode reward)
		{
			// Any exception while reading the node or building the reward turns into a null
			// result, which CreateQuest then reports as a warning.
			try
			{
				switch (reward["type"].Value)
				{
					case "regular":
					case "amulet":
					case "money":
					case "experience":
					case "material":
					case "item":
					case "social":
					case "chest":
					case "crate":
					case "custom_booster":
					case "decor":
						// Most types become the string "value name", for example "100 coin"; the
						// type itself is not included in the string.
						return new RegularDataQuestReward((string)reward["value"] + " " + (string)reward["name"]);

					case "cat_item":
						// cat_item inserts that word between value and name, so value 1 and name x
						// give "1 cat_item x".
						return new RegularDataQuestReward((string)reward["value"] + " cat_item " + (string)reward["name"]);
					default:
						// Unhandled types are logged as errors and return null, so the reward is
						// skipped.
						Debug.LogError("QuestReader.CreateReward : type " + (string)reward["type"] + " not being handled");
						return null;
				}
			}
			catch (System.Exception)
			{
				return null;
			}

		}

	}
}
