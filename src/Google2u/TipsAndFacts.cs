using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Tips shown on the summary screens, one for each TipsLocation.
	/// </summary>
	public sealed class TipsAndFacts : IGoogle2uDB
	{
		/// <summary>
		/// Keep these names in the same order as rowIds and the Rows.Add calls.
		/// </summary>
		public string[] rowNames = new string[] {
			"row1", "row2"
		};

		/// <summary>
		/// Each member's ordinal is the row's position in Rows.
		/// </summary>
		public enum rowIds
		{
			row1, row2
		}

		public List<TipsAndFactsRow> Rows = new List<TipsAndFactsRow>();

		private TipsAndFacts()
		{
			// Columns: Category, Text, Location, Requirements.
			Rows.Add(new TipsAndFactsRow("row1", "Tips", "Finish a room to earn stars.", "Summary_HO", ""));
			Rows.Add(new TipsAndFactsRow("row2", "Tips", "Decorate the house with coins.", "Summary_ALL", ""));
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

		public TipsAndFactsRow GetRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		public TipsAndFactsRow GetRow(string in_RowString)
		{
			TipsAndFactsRow retRow = null;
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
		public static TipsAndFacts Instance { get { return NestedTipsAndFacts.instance; } }

		private class NestedTipsAndFacts
		{
			static NestedTipsAndFacts() {}
			internal static readonly TipsAndFacts instance = new TipsAndFacts();
		}
	}
}
