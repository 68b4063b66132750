/*
 * Keeps the links of each slot by heading, along with lists of blocked slots and slots that cannot
 * be passed through, and searches them for a route. BoardReader.GeneratePath fills the links
 * through Add. SetBlock and SetChainable then mark slots, and GetRoute reads all three in a
 * breadth-first search that returns the headings taken, with an optional cap on turns. Each
 * SlotEvaluationInfo holds one search state.
 */
using System.Collections.Generic;

namespace Elvevan.HM4.Onet
{
	public class Path
	{
		private Dictionary<int, Dictionary<Direction, int>> links;

		private List<int> blockedSlots;
		private List<int> chainDisabledSlots;

		public Path()
		{
			links = new Dictionary<int, Dictionary<Direction, int>>();
			blockedSlots = new List<int>();
			chainDisabledSlots = new List<int>();
		}

		public void Add(int originId, Direction direction, int targetId)
		{
			if (!links.ContainsKey(originId))
				links[originId] = new Dictionary<Direction, int>();

			// Dictionary.Add throws if this origin already has a link in the same heading, so each
			// origin and heading pair may be added only once.
			links[originId].Add(direction, targetId);
		}

		public int Get(int originId, Direction direction)
		{
			if (!links.ContainsKey(originId) || !links[originId].ContainsKey(direction))
				return -1;

			return links[originId][direction];
		}

		public Dictionary<Direction, int> GetLinksDictionary(int originId)
		{
			if (!links.ContainsKey(originId))
				return new Dictionary<Direction, int>();

			// Returns the stored inner dictionary itself, so any change a caller makes to it
			// alters the path.
			return links[originId];
		}

		/// <summary>
		/// Returns an empty array both when origin equals target and when no route exists. A
		/// turnsLimit of zero or less means there is no cap on turns.
		/// </summary>
		public static Direction[] GetRoute(int originId, int targetId, Path path, int turnsLimit = 0)
		{
			if (originId == targetId)
				return new Direction[0];

			Dictionary<int, Dictionary<Direction, int>> bestTurns = new Dictionary<int, Dictionary<Direction, int>>();
			Queue<SlotEvaluationInfo> slotQueue = new Queue<SlotEvaluationInfo>();

			Dictionary<Direction, int> links = path.GetLinksDictionary(originId);
			foreach(KeyValuePair<Direction, int> pair in links)
			{
				// A blocked slot is never entered, including the target, so the target must be
				// unblocked to be found.
				if (path.IsSlotBlocking(pair.Value))
					continue;

				slotQueue.Enqueue(
					new SlotEvaluationInfo(
						pair.Value, 
						new Direction[]{ pair.Key }, 
						path.GetLinksDictionary(pair.Value), 
						0
					)
				);
			}

			while (slotQueue.Count > 0)
			{
				SlotEvaluationInfo queuedSlot = slotQueue.Dequeue();
				if (queuedSlot.slotId == targetId)
					return queuedSlot.previousDirections;

				// A non-chainable slot can still be reached as the target, but the search never
				// continues through it.
				if (path.IsChainable(queuedSlot.slotId))
				{
					links = path.GetLinksDictionary(queuedSlot.slotId);
					foreach(KeyValuePair<Direction, int> pair in links)
					{
						if (path.IsSlotBlocking(pair.Value))
							continue;

						Direction linkedDirection = pair.Key;

						// This array is never empty, because every queued entry starts with one
						// heading.
						Direction queuedSlotMostRecentDirection = queuedSlot.previousDirections[queuedSlot.previousDirections.Length - 1];
						if (IsOppositeDirection(linkedDirection, queuedSlotMostRecentDirection))
							continue;

						if (pair.Value == originId)
							continue;

						int queuedSlotTurnCount = queuedSlot.turnCount;
						// The first step counts no turn, and each change of heading adds one.
						// Right, Right, Down has one turn and passes a limit of 1, while Right,
						// Down, Right has two turns and is dropped.
						if (queuedSlotMostRecentDirection != linkedDirection)
							queuedSlotTurnCount++;
						if (turnsLimit > 0 && queuedSlotTurnCount > turnsLimit)
							continue;

						// A slot is queued again only when entered in a heading with fewer turns
						// than before, so a longer way with fewer turns is not lost.
						Dictionary<Direction, int> slotBestTurns;
						if (!bestTurns.TryGetValue(pair.Value, out slotBestTurns))
						{
							slotBestTurns = new Dictionary<Direction, int>();
							bestTurns[pair.Value] = slotBestTurns;
						}
						int bestTurnCount;
						if (slotBestTurns.TryGetValue(linkedDirection, out bestTurnCount) && bestTurnCount <= queuedSlotTurnCount)
							continue;
						slotBestTurns[linkedDirection] = queuedSlotTurnCount;

						int length = queuedSlot.previousDirections.Length;
						Direction[] newList = new Direction[length + 1];
						System.Array.Copy(queuedSlot.previousDirections, newList, length);
						newList[length] = pair.Key;
						slotQueue.Enqueue(
							new SlotEvaluationInfo(
								pair.Value, newList, 
								path.GetLinksDictionary(pair.Value), 
								queuedSlotTurnCount
							)
						);
					}
				}
			}

			return new Direction[0];
		}

		public static Direction GetOppositeDirectionOf(Direction direction)
		{
			switch (direction)
			{
				case Direction.Right:
					return Direction.Left;
				case Direction.Down:
					return Direction.Up;
				case Direction.Left:
					return Direction.Right;
				case Direction.Up:
					return Direction.Down;
				default:
					// Direction.None and any other unlisted value map to None.
					return Direction.None;
			}
		}

		public static bool IsOppositeDirection(Direction originDirection, Direction targetDirection)
		{
			return GetOppositeDirectionOf(originDirection) == targetDirection;
		}

		public void SetBlock(int id, bool state)
		{
			// Because these are lists, blocking a slot twice stores it twice, and a single unblock
			// call removes only one copy, so the slot stays blocked.
			if (state)
				blockedSlots.Add(id);
			else 
				blockedSlots.Remove(id);
		}

		public bool IsSlotBlocking(int id)
		{
			return blockedSlots.Contains(id);
		}

		public void SetChainable(int id, bool state)
		{
			// The list is inverted: a slot counts as chainable unless it is listed, so slots that
			// were never set are chainable.
			if (state)
				chainDisabledSlots.Remove(id);
			else
				chainDisabledSlots.Add(id);
		}

		public bool IsChainable(int id)
		{
			return !chainDisabledSlots.Contains(id);
		}
	}

	public struct SlotEvaluationInfo
	{
		public int slotId;

		public Dictionary<Direction, int> links;
		public Direction[] previousDirections;

		public int turnCount;

		public SlotEvaluationInfo(int slotId, Direction[] previousDirections, Dictionary<Direction, int> links, int turnCount)
		{
			this.slotId = slotId;
			this.previousDirections = previousDirections;
			this.links = links;
			this.turnCount = turnCount;
		}
	}
}
