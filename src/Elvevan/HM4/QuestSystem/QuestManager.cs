/*
 * Holds the quests in play, keyed by their number, along with a set of numbers already claimed,
 * and re-raises each registered quest's StateChanged as QuestStateChanged. Registering a quest
 * subscribes to it and calls its Start. When a quest reaches CLAIMED, the manager drops it from
 * the list, records its number as claimed and registers each quest it chains to, fetched from the
 * provider. A provider must therefore be set before any quest with chained numbers is claimed.
 */
using System;
using System.Collections.Generic;

namespace Elvevan.HM4.QuestSystem
{
	public class QuestManager
	{
		public delegate void QuestRegisteredHandler(Quest quest);
		public delegate void QuestUnregisteredHandler(Quest quest);
		public delegate void ClaimsAddedHandler(int questNo);

		public event QuestRegisteredHandler QuestRegistered;
		public event QuestUnregisteredHandler QuestUnregistered;
		public event ClaimsAddedHandler ClaimsAdded;
		public event Quest.StateChangedHandler QuestStateChanged;

		private IQuestProvider questProvider;

		protected Dictionary<int, Quest> registeredQuestList = new Dictionary<int, Quest>();

		/// <summary>
		/// Numbers of claimed quests, which no longer have a Quest object in the list.
		/// </summary>
		protected HashSet<int> claimedHash = new HashSet<int>();

		public Dictionary<IQuestTask, int> registeredTask = new Dictionary<IQuestTask, int>();

		public QuestManager()
		{
		}

		public Dictionary<int, Quest> RegisteredQuestList
		{
			get
			{
				return registeredQuestList;
			}
		}

		public void SetProvider(IQuestProvider questProvider)
		{
			this.questProvider = questProvider;
		}

		/// <summary>
		/// The same number with the same name is ignored. The same number with another name, or an
		/// already claimed number, throws. A quest loaded as CLAIMED is only recorded as claimed.
		/// Any other quest is listed and subscribed before QuestRegistered and Start, so the state
		/// changes that Start causes already reach QuestStateChanged.
		/// </summary>
		public virtual void RegisterQuest(Quest quest)
		{
			if (this.registeredQuestList.ContainsKey(quest.no))
			{
				if (this.registeredQuestList[quest.no].questName == quest.questName)
				{
					return;
				}
				else
				{
					throw new Exception("Duplicated quest on number " + quest.no + ". Another quest with different name is registered");
				}
			}
			else
			{
				if (this.claimedHash.Contains(quest.no))
				{
					throw new Exception("Duplicated quest on number " + quest.no + ". Quest with this number is already listed as claimed");
				}
				else
				{
					if (quest.questState < Quest.QuestState.CLAIMED)
					{
						this.registeredQuestList[quest.no] = quest;
						quest.StateChanged += QuestStateChangedMidleWare;
						if (this.QuestRegistered != null)
						{
							this.QuestRegistered(quest);
						}
						quest.Start();
					}
					else // sudah di claim sebelumnya
					{
						this.RegisterAsClaimed(quest.no);
					}
				}
			}
		}

		public Quest GetQuest(int no)
		{
			if (registeredQuestList.ContainsKey(no))
			{
				return registeredQuestList[no];
			}
			else
			{
				throw new Exception("Quest " + no + " not registered in this manager");

			}
		}

		/// <summary>
		/// The indexer throws KeyNotFoundException for an unlisted number; a different object under
		/// that number throws Exception.
		/// </summary>
		public void UnregisterQuest(Quest quest)
		{
			var registeredQuest = this.registeredQuestList[quest.no];
			if (quest.Equals(registeredQuest))
			{
				this.registeredQuestList.Remove(quest.no);
				if (this.QuestUnregistered != null)
				{
					this.QuestUnregistered(quest);
				}
			}
			else
			{
				throw new Exception("QuestManager.UnregisterQuest(), trying to remoce quest with no " + quest.no + " that isn't equals");
			}
		}

		public void RegisterAsClaimed(int no)
		{
			this.claimedHash.Add(no);
			if (this.ClaimsAdded != null)
			{
				this.ClaimsAdded(no);
			}
		}

		/// <summary>
		/// Unknown numbers count as locked, and claimed numbers never do.
		/// </summary>
		public bool IsLocked(int no)
		{
			if (this.claimedHash.Contains(no))
			{
				return false;
			}
			else if (this.registeredQuestList.ContainsKey(no))
			{
				Quest quest = this.registeredQuestList[no];
				return (quest.questState == Quest.QuestState.LOCKED);
			}
			else
			{
				return true;
			}
		}

		public bool IsActive(int no)
		{
			if (this.registeredQuestList.ContainsKey(no))
			{
				Quest quest = this.registeredQuestList[no];
				return (Quest.IsStateActive(quest.questState));
			}
			else
			{
				return false;
			}
		}

		public bool IsComplete(int no)
		{
			if (this.registeredQuestList.ContainsKey(no))
			{
				Quest quest = this.registeredQuestList[no];
				return (Quest.IsStateComplete(quest.questState));
			}
			else
			{
				return false;
			}
		}

		public bool IsClaimed(int no)
		{
			if (this.claimedHash.Contains(no))
			{
				return true;
			}
			else if (this.registeredQuestList.ContainsKey(no))
			{
				Quest quest = this.registeredQuestList[no];
				return (quest.questState == Quest.QuestState.CLAIMED);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Claimed numbers report CLAIMED and unknown numbers report LOCKED, matching IsClaimed and
		/// IsLocked.
		/// </summary>
		public Quest.QuestState GetQuestState(int no)
		{
			if (this.claimedHash.Contains(no))
			{
				return Quest.QuestState.CLAIMED;
			}
			else if (this.registeredQuestList.ContainsKey(no))
			{
				Quest quest = this.registeredQuestList[no];
				return quest.questState;
			}
			else
			{
				return Quest.QuestState.LOCKED;
			}
		}
		/// <summary>
		/// Outside listeners hear the change first. On CLAIMED the quest is unsubscribed, unlisted
		/// and recorded as claimed before its chained quests are registered. Each chained quest
		/// then passes through RegisterQuest's duplicate and claimed checks and is started.
		/// </summary>
		private void QuestStateChangedMidleWare(Quest quest, Quest.QuestState prevState)
		{
			if (this.QuestStateChanged != null)
			{
				this.QuestStateChanged(quest, prevState);
			}
			
			switch(quest.questState)
			{
				// Complete states need no bookkeeping here; only CLAIMED changes the lists.
				case Quest.QuestState.COMPLETE_NOT_READ:
				case Quest.QuestState.COMPLETE_AND_READ:

					break;
				case Quest.QuestState.CLAIMED:
					quest.StateChanged -= QuestStateChangedMidleWare;
					this.UnregisterQuest(quest);
					this.RegisterAsClaimed(quest.no);

					foreach (int questNo in quest.chainToQuests)
					{
						Quest quest2 = this.questProvider.GetQuest(questNo);
						this.RegisterQuest(quest2);
					}
					break;
				}
		}
	}
}
