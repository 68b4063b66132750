using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Emma's speech bubbles at home: lines for walking to the decor items, passing the stairs,
	/// a new purchase, a tap on her, idling and a phone call.
	/// </summary>
	public sealed class EmmaDecorMovement : IGoogle2uDB
	{
		/// <summary>
		/// Keep these names in the same order as rowIds and the Rows.Add calls.
		/// </summary>
		public string[] rowNames = new string[] {
			"row1", "row2", "row3", "row4", "row5", "row6", "row7", "row8", "row9", "row10", "row11"
		};

		/// <summary>
		/// Each member's ordinal is the row's position in Rows.
		/// </summary>
		public enum rowIds
		{
			row1, row2, row3, row4, row5, row6, row7, row8, row9, row10, row11
		}

		public List<EmmaDecorMovementRow> Rows = new List<EmmaDecorMovementRow>();

		private EmmaDecorMovement()
		{
			// Columns: No, Category, Action, Dialog, Destination, Linkage, Condition, Description, Note.
			// No counts from 1. An empty Linkage makes every line stand alone.
			Rows.Add(new EmmaDecorMovementRow("row1", "1", "Monologue", "walk", "To the sofa.", "SOFA", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row2", "2", "Monologue", "walk", "Let me look out of the window.", "WINDOW", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row3", "3", "Monologue", "walk", "Is someone at the door?", "DOOR", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row4", "4", "Monologue", "walk", "I should make a call.", "TELEPHONE", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row5", "5", "Monologue", "walk ENDED", "Time for a rest.", "SOFA", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row6", "6", "Passing Decor", "upstairs", "Up I go.", "STAIRS", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row7", "7", "Passing Decor", "downstairs", "Down I go.", "STAIRS", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row8", "8", "Reaction", "Just Purchase", "That looks nice.", "", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row9", "9", "Tap Response", "emma", "Hello!", "", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row10", "10", "Idle", "idle", "What a quiet day.", "", "", "", "-", "-"));
			Rows.Add(new EmmaDecorMovementRow("row11", "11", "Monologue", "grab_telephone DOING", "Hello? Yes, I'll call you back.", "TELEPHONE", "", "", "-", "-"));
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

		public EmmaDecorMovementRow GetRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		public EmmaDecorMovementRow GetRow(string in_RowString)
		{
			EmmaDecorMovementRow retRow = null;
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
		public static EmmaDecorMovement Instance { get { return NestedEmmaDecorMovement.instance; } }

		private class NestedEmmaDecorMovement
		{
			static NestedEmmaDecorMovement() {}
			internal static readonly EmmaDecorMovement instance = new EmmaDecorMovement();
		}
	}
}
