/*
 * Moves one quest through LOCKED, ACTIVE, COMPLETE and CLAIMED, with the active and complete
 * states each split by whether the player has read them. Start watches requirements that have not
 * passed yet. Once all of them pass, Activate stops them and watches the tasks, and task progress
 * events then drive Complete and Decomplete back and forth. The activated sets hold what is
 * subscribed and started, and the completed sets hold what has been counted as done, so repeated
 * calls neither subscribe twice nor count twice. Each state change is reported through
 * StateChanged with the previous state.
 */
using System;
using System.Collections.Generic;

namespace Elvevan.HM4.QuestSystem
{
	public class Quest
	{
		/// <summary>
		/// Declaration order matters because states are compared with &lt; and &gt;=: LOCKED is 0
		/// and CLAIMED is highest.
		/// </summary>
		public enum QuestState
		{
			LOCKED,
			ACTIVE_NOT_READ,
			ACTIVE_AND_READ,
			COMPLETE_NOT_READ,
			COMPLETE_AND_READ,
			CLAIMED
		}

		public delegate void StateChangedHandler(Quest quest, QuestState prevState);
		public event StateChangedHandler StateChanged;

		private int _no;

		public string questName;

		public List<int> chainToQuests;
		public List<IQuestRequirement> requirements;
		public List<IQuestTask> tasks;
		public List<IQuestReward> rewards;

		public QuestState questState;

		private HashSet<IQuestRequirement> activatedRequirements;
		private HashSet<IQuestRequirement> completedRequirements;

		private HashSet<IQuestTask> activatedTasks;
		private HashSet<IQuestTask> completedTasks;

		public Quest(int no, string questName)
		{
			this._no = no;
			this.questName = questName;

			this.requirements = new List<IQuestRequirement>();
			this.tasks = new List<IQuestTask>();
			this.rewards = new List<IQuestReward>();

			this.chainToQuests = new List<int>();
			
			this.activatedRequirements = new HashSet<IQuestRequirement>();
			this.completedRequirements = new HashSet<IQuestRequirement>();

			this.activatedTasks = new HashSet<IQuestTask>();
			this.completedTasks = new HashSet<IQuestTask>();
		}

		public int no
		{
			get
			{
				return this._no;
			}
		}

		public void addRequirement(IQuestRequirement requirement)
		{
			this.requirements.Add(requirement);
		}

		public void addTask(IQuestTask task)
		{
			this.tasks.Add(task);
		}

		public void AddReward(IQuestReward reward)
		{
			this.rewards.Add(reward);
		}

		public QuestState Start()
		{
			// Any state above LOCKED skips the requirement check; Activate hands COMPLETE or later
			// on to Complete.
			if (this.questState > 0)
			{
				// Berarti dia di simpan dalam memori
				// Di panggil pada waktu load game
				return this.Activate();
			}
			else
			{
				foreach (IQuestRequirement requirement in requirements)
				{
					if (requirement.IsRequirementPassed())
					{
						if (!this.completedRequirements.Contains(requirement))
						{
							completedRequirements.Add(requirement);
						}
					}
					else
					{
						// Each requirement that has not passed is subscribed and started once.
						// RequirementPassedHandler later moves it to the completed set.
						if (!this.activatedRequirements.Contains(requirement))
						{
							requirement.RequirementPassed += RequirementPassedHandler;
							requirement.Start();
							this.activatedRequirements.Add(requirement);
						}
					}
				}

				// With an empty requirement list, 0 < 0 is false and the quest activates at once.
				// StateChanged fires here even if the state was already LOCKED.
				if (this.completedRequirements.Count < requirements.Count)
				{
					// split requirements belom semua
					QuestState prevState = this.questState;
					this.questState = QuestState.LOCKED;
					if (this.StateChanged != null)
						this.StateChanged(this, prevState);
					return this.questState;
				}
				else
				{
					// all requirements complete
					return this.Activate();
				}
			}
		}

		/// <summary>
		/// Stops and unsubscribes the requirement that passed; the last one to pass activates the
		/// quest. Example: 2 of 3 counted, the third passes, and 3 &gt;= 3 calls Activate.
		/// </summary>
		private void RequirementPassedHandler(IQuestRequirement requirement)
		{
			requirement.Stop();
			requirement.RequirementPassed -= RequirementPassedHandler;
			this.activatedRequirements.Remove(requirement);
			this.completedRequirements.Add(requirement);

			if (this.completedRequirements.Count >= requirements.Count)
				this.Activate();
		}

		public bool IsAllRequirementPassed()
		{
			bool allPassed = true;
			foreach (IQuestRequirement requirement in requirements)
			{
				if (!requirement.IsRequirementPassed())
				{
					allPassed = false;
					break;
				}
			}
			return allPassed;
		}

		/// <summary>
		/// Empties both requirement sets, so requirement tracking starts from nothing if Start runs
		/// again.
		/// </summary>
		private void StopAllRequirements()
		{
			foreach (IQuestRequirement requirement in requirements)
			{
				requirement.RequirementPassed -= RequirementPassedHandler;
				requirement.Stop();

				this.activatedRequirements.Remove(requirement);
				this.completedRequirements.Remove(requirement);
			}
		}

		/// <summary>
		/// Hands off to Complete from COMPLETE_NOT_READ or later. Otherwise it stops requirement
		/// tracking, counts the tasks already done, and subscribes each task that is still open or
		/// must stay watched. An empty task list counts as all done.
		/// </summary>
		public QuestState Activate()
		{
			if (this.questState >= QuestState.COMPLETE_NOT_READ)
			{
				return this.Complete();
			}
			else
			{
				this.StopAllRequirements();

				foreach (IQuestTask task in tasks)
				{
					bool taskIsComplete = task.IsComplete(task.GetProgress());
					if (taskIsComplete)
					{
						completedTasks.Add(task);
					}

					if (!taskIsComplete || task.ShouldRetainInComplete())
					{
						if (!this.activatedTasks.Contains(task))
						{
							task.ProgressChanged += TaskProgressChangedHandler;
							task.Start();
							this.activatedTasks.Add(task);
						}
					}
				}

				if (this.completedTasks.Count < tasks.Count)
				{
					// split task belom semua
					if (!Quest.IsStateActive(this.questState))
					{
						QuestState prevState = this.questState;
						this.questState = QuestState.ACTIVE_NOT_READ;
						if (this.StateChanged != null)
							this.StateChanged(this, prevState);
					}
					return this.questState;
				}
				else
				{
					return this.Complete();
				}
			}
		}

		/// <summary>
		/// Compares completion before and after the change. A task that has just finished is
		/// stopped unless it is retained. Complete runs only when Add newly counts the task and the
		/// count reaches the task total, so repeated events do not complete the quest twice. A task
		/// that drops back out leaves the set and decompletes a complete quest.
		/// </summary>
		private void TaskProgressChangedHandler(IQuestTask task, int prevProgress)
		{
			bool taskIsComplete = task.IsComplete(task.GetProgress());
			bool taskWasComplete = task.IsComplete(prevProgress);

			if (taskIsComplete && !taskWasComplete)
			{
				if (!task.ShouldRetainInComplete())
				{
					task.ProgressChanged -= TaskProgressChangedHandler;
					task.Stop();
					this.activatedTasks.Remove(task);
				}
				if (this.completedTasks.Add(task) && this.completedTasks.Count >= this.tasks.Count)
				{
					// all tasks complete
					this.Complete();
				}
			}
			if (!taskIsComplete && taskWasComplete)
			{
				this.completedTasks.Remove(task);
				if (Quest.IsStateComplete(this.questState))
					this.Decomplete();
			}
		}

		public bool IsAllTaskCompleted()
		{
			bool allComplete = true;
			foreach (IQuestTask task in tasks)
			{
				if (!task.IsComplete(task.GetProgress()))
				{
					allComplete = false;
					break;
				}
			}
			return allComplete;
		}

		private void StopAllTasks()
		{
			foreach (IQuestTask task in tasks)
			{
				task.ProgressChanged -= TaskProgressChangedHandler;
				task.Stop();

				this.activatedTasks.Remove(task);
				this.completedTasks.Remove(task);
			}
		}

		/// <summary>
		/// CLAIMED only logs a warning. Otherwise requirements stop and retained tasks are
		/// re-subscribed so they can still report a drop. The state becomes COMPLETE_NOT_READ
		/// unless it is already a complete state, which keeps the read flag.
		/// </summary>
		public QuestState Complete()
		{
			if (this.questState >= QuestState.CLAIMED)
			{ 
				System.Console.Error.WriteLine("Warning : Quest no : " + no + ",  Complete() dipanggil saat status quest sudah COMPLETE atau pun diatasnya");
				return this.questState;
			}
			else
			{
				this.StopAllRequirements();

				foreach (IQuestTask task in tasks)
				{
					if (task.ShouldRetainInComplete() && !this.activatedTasks.Contains(task))
					{
						task.ProgressChanged += TaskProgressChangedHandler;
						task.Start();
						this.activatedTasks.Add(task);
					}
				}

				if (!Quest.IsStateComplete(this.questState))
				{
					var prevState = this.questState;
					this.questState = QuestState.COMPLETE_NOT_READ;
					if (this.StateChanged != null)
						this.StateChanged(this, prevState);
				}

				return this.questState;
			}
		}

		/// <summary>
		/// Runs only from COMPLETE_NOT_READ or later. It rebuilds the completed set from current
		/// progress and re-subscribes open tasks. If any task is incomplete the quest returns to
		/// ACTIVE_NOT_READ; otherwise it goes back through Complete.
		/// </summary>
		public QuestState Decomplete()
		{
			if (this.questState < QuestState.COMPLETE_NOT_READ)
			{
				System.Console.Error.WriteLine("Warning : Quest no : " + no + ", Decomplete() dipanggil saat status di bawah COMPLETE");
				return this.questState;
			}
			else
			{
				foreach (IQuestTask task in tasks)
				{
					bool taskIsComplete = task.IsComplete(task.GetProgress());
					if (taskIsComplete)
					{
						completedTasks.Add(task);
					}

					if (!taskIsComplete || task.ShouldRetainInComplete())
					{
						if (!this.activatedTasks.Contains(task))
						{
							task.ProgressChanged += TaskProgressChangedHandler;
							task.Start();
							this.activatedTasks.Add(task);
						}
					}
				}

				if (this.completedTasks.Count < tasks.Count)
				{
					var prevState = this.questState;
					this.questState = QuestState.ACTIVE_NOT_READ;
					if (this.StateChanged != null)
						this.StateChanged(this, prevState);

					return this.questState;
				}
				else
				{
					// all tasks complete
					return this.Complete();
				}
			}
		}

		/// <summary>
		/// Throws if the quest is already claimed. Stops all tracking, claims each reward in list
		/// order, then sets CLAIMED and reports it. A QuestManager holding the quest reacts to that
		/// event.
		/// </summary>
		public void ClaimRewards()
		{
			if (this.questState >= QuestState.CLAIMED)
			{
				throw new Exception("Quest no : " + no + ", ClaimRewards() dipanggil saat status sudah CLAIMED");
			}

			this.Stop();

			foreach (IQuestReward reward in rewards)
			{
				reward.ClaimReward();
			}

			{
				var prevState = this.questState;
				this.questState = QuestState.CLAIMED;
				if (this.StateChanged != null)
					this.StateChanged(this, prevState);
			}
		}

		/// <summary>
		/// Only the two NOT_READ states change; any other state stays as it is and raises no event.
		/// </summary>
		public void SetAsRead()
		{
			if (this.questState == QuestState.ACTIVE_NOT_READ)
			{
				this.questState = QuestState.ACTIVE_AND_READ;
				if (this.StateChanged != null)
					this.StateChanged(this, QuestState.ACTIVE_NOT_READ);
			}
			else if(this.questState == QuestState.COMPLETE_NOT_READ)
			{
				this.questState = QuestState.COMPLETE_AND_READ;
				if (this.StateChanged != null)
					this.StateChanged(this, QuestState.COMPLETE_NOT_READ);
			}
		}

		public static bool IsStateLocked(QuestState state)
		{
			return state == QuestState.LOCKED;
		}

		public static bool IsStateActive(QuestState state)
		{
			return state == QuestState.ACTIVE_NOT_READ || state == QuestState.ACTIVE_AND_READ;
		}

		public static bool IsStateComplete(QuestState state)
		{
			return state == QuestState.COMPLETE_NOT_READ || state == QuestState.COMPLETE_AND_READ;
		}

		public static bool IsStateRead(QuestState state)
		{
			return state == QuestState.ACTIVE_AND_READ || state == QuestState.COMPLETE_AND_READ;
		}

		/// <summary>
		/// Unsubscribes and stops every requirement and task and empties all four tracking sets.
		/// </summary>
		public void Stop()
		{
			StopAllRequirements();
			StopAllTasks();
		}
	}
}
