using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Visitors on the level select map, each with its own picture so that five can walk at once.
	/// Demands and rewards are "amount name" phrases for Utilities.ParseRegular.
	/// </summary>
	public sealed class NPCData : IGoogle2uDB
	{
		/// <summary>
		/// Keep these names in the same order as rowIds and the Rows.Add calls.
		/// </summary>
		public string[] rowNames = new string[] {
			"row1", "row2", "row3", "row4", "row5", "row6"
		};

		/// <summary>
		/// Each member's ordinal is the row's position in Rows.
		/// </summary>
		public enum rowIds
		{
			row1, row2, row3, row4, row5, row6
		}

		public List<NPCDataRow> Rows = new List<NPCDataRow>();

		private NPCData()
		{
			// Columns: No, Character, UsePic, Text, Demands, DemandType, Rewards, RewardType, LvlAppearance.
			// No counts from 1 and is the row's position plus one. A "Cat's_Outfit" reward names a piece
			// as "cat_item type option piece", where the piece is one of that outfit's "npc" pieces.
			Rows.Add(new NPCDataRow("row1", "1", "Little Boy", "1", "Would you trade with me?", "2 knife|1 book", "Item", "100 money", "Money", ""));
			Rows.Add(new NPCDataRow("row2", "2", "Actor", "2", "Would you trade with me?", "2 spoon", "Item", "1 gem", "Gem", ""));
			Rows.Add(new NPCDataRow("row3", "3", "Business Woman", "3", "Would you trade with me?", "1 wire|1 cookies", "Item", "2 lumber", "Lumber", ""));
			Rows.Add(new NPCDataRow("row4", "4", "Business Man", "4", "Would you trade with me?", "2 brush", "Item", "2 nails", "Nails", ""));
			Rows.Add(new NPCDataRow("row5", "5", "Grandma", "5", "Would you trade with me?", "1 saw|1 tripod", "Item", "150 money", "Money", ""));
			Rows.Add(new NPCDataRow("row6", "6", "Scientist", "6", "Would you trade with me?", "3 discs", "Item", "1 cat_item hat 4 1", "Cat's_Outfit", ""));
		}

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retRow = null;
			try
			{
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		public NPCDataRow GetRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		public NPCDataRow GetRow(string in_RowString)
		{
			NPCDataRow retRow = null;
			try
			{
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		/// <summary>
		/// The table is built on the first read of Instance, once.
		/// </summary>
		public static NPCData Instance { get { return NestedNPCData.instance; } }

		private class NestedNPCData
		{
			static NestedNPCData() {}
			internal static readonly NPCData instance = new NPCData();
		}
	}
}
