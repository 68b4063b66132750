/*
 * Holds the cat outfit table as a singleton built on first use. The private constructor adds 30
 * rows in a fixed order, and every lookup turns a rowIds value, or a string naming one, into an
 * index into Rows. String lookups go through Enum.Parse; when parsing or indexing fails with an
 * ArgumentException they log an error and return null. rowIds lookups index Rows directly and let
 * any error propagate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Cat outfits, five options for each of the six categories in CatCharacterController.TEXTURE_NAMES
	/// order. Each outfit has five pieces; a piece is dropped by a room ("room name" plus the room
	/// level, from SceneInfo's outfit column), by a chest or by a visitor ("npc").
	/// </summary>
	public sealed class CatOutfit : IGoogle2uDB
	{
		/// <summary>
		/// Keep these names in the same order as rowIds and the Rows.Add calls.
		/// </summary>
		public string[] rowNames = new string[] {
			"row1", "row2", "row3", "row4", "row5", "row6", "row7", "row8", "row9", "row10", "row11", "row12",
			"row13", "row14", "row15", "row16", "row17", "row18", "row19", "row20", "row21", "row22", "row23",
			"row24", "row25", "row26", "row27", "row28", "row29", "row30"
		};

		/// <summary>
		/// Each member's ordinal is the row's position in Rows.
		/// </summary>
		public enum rowIds
		{
			/// <summary>
			/// row1 is ordinal 0, so rowIds.row30 maps to Rows[29]; a new row needs a member here
			/// as well, or no lookup can reach it.
			/// </summary>
			row1, row2, row3, row4, row5, row6, row7, row8, row9, row10, row11, row12, row13, row14, row15,
			row16, row17, row18, row19, row20, row21, row22, row23, row24, row25, row26, row27, row28, row29,
			row30
		}

		/// <summary>
		/// A public, writable list filled only by the constructor; since lookups index it by
		/// position, inserting or removing an entry shifts which outfit every rowIds value returns.
		/// </summary>
		public List<CatOutfitRow> Rows = new List<CatOutfitRow>();

		/// <summary>
		/// Private, so the table exists only through Instance.
		/// </summary>
		private CatOutfit()
		{
			// Columns: No, Type, CategoryIdx, OptionsIdx, Name, Pieces, Description. No, CategoryIdx and
			// OptionsIdx count from 1, and row No - 1 is the outfit's position, category * 5 + option - 1.
			Rows.Add(new CatOutfitRow("row1", "1", "Hat", "1", "1", "Hat 1", "garage 1|attic 1|chest|npc|chest", "An outfit for (cat_name)."));
			// Every row lists exactly five pipe-separated sources; Hat 2 names two rooms, barn and
			// basement at level 1, then chest, npc and chest.
			Rows.Add(new CatOutfitRow("row2", "2", "Hat", "1", "2", "Hat 2", "barn 1|basement 1|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row3", "3", "Hat", "1", "3", "Hat 3", "roof garden 1|workshop 1|chest|npc|chest", "An outfit for (cat_name)."));
			// Options 4 and 5 of every category name no room, only chest and npc alternating as
			// chest, npc, chest, npc, chest.
			Rows.Add(new CatOutfitRow("row4", "4", "Hat", "1", "4", "Hat 4", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row5", "5", "Hat", "1", "5", "Hat 5", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			// Glasses has CategoryIdx 2 and OptionsIdx 1, so its No is (2 - 1) * 5 + 1 = 6 and it
			// sits at Rows[5] under rowIds.row6.
			Rows.Add(new CatOutfitRow("row6", "6", "Glasses", "2", "1", "Glasses 1", "living room 1|library 1|attic 1|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row7", "7", "Glasses", "2", "2", "Glasses 2", "bathroom 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row8", "8", "Glasses", "2", "3", "Glasses 3", "roof garden 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row9", "9", "Glasses", "2", "4", "Glasses 4", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row10", "10", "Glasses", "2", "5", "Glasses 5", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			// Every room source in the table ends in level 1.
			Rows.Add(new CatOutfitRow("row11", "11", "Bow", "3", "1", "Bow 1", "kitchen 1|barn 1|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row12", "12", "Bow", "3", "2", "Bow 2", "bathroom 1|gazebo 1|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row13", "13", "Bow", "3", "3", "Bow 3", "gazebo 1|backyard 1|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row14", "14", "Bow", "3", "4", "Bow 4", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row15", "15", "Bow", "3", "5", "Bow 5", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row16", "16", "Necklace", "4", "1", "Necklace 1", "living room 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row17", "17", "Necklace", "4", "2", "Necklace 2", "wine cellar 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			// Glasses 1 and Necklace 3 are the only rows naming three rooms; every other option 1
			// to 3 names one or two.
			Rows.Add(new CatOutfitRow("row18", "18", "Necklace", "4", "3", "Necklace 3", "living room 1|library 1|barn 1|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row19", "19", "Necklace", "4", "4", "Necklace 4", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row20", "20", "Necklace", "4", "5", "Necklace 5", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row21", "21", "Clothes", "5", "1", "Clothes 1", "garden 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row22", "22", "Clothes", "5", "2", "Clothes 2", "stable 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row23", "23", "Clothes", "5", "3", "Clothes 3", "bedroom 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row24", "24", "Clothes", "5", "4", "Clothes 4", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row25", "25", "Clothes", "5", "5", "Clothes 5", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row26", "26", "Bell", "6", "1", "Bell 1", "backyard 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row27", "27", "Bell", "6", "2", "Bell 2", "workshop 1|chest|npc|chest|npc", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row28", "28", "Bell", "6", "3", "Bell 3", "kitchen 1|stable 1|chest|npc|chest", "An outfit for (cat_name)."));
			Rows.Add(new CatOutfitRow("row29", "29", "Bell", "6", "4", "Bell 4", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
			// Last row: Bell is category 6, option 5, so No 30 and index 29; all 30 rows share one
			// Description holding the (cat_name) token.
			Rows.Add(new CatOutfitRow("row30", "30", "Bell", "6", "5", "Bell 5", "chest|npc|chest|npc|chest", "An outfit for (cat_name)."));
		}

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retRow = null;
			try
			{
				// Enum.Parse is case-sensitive here, so row1 parses but Row1 throws; a numeric
				// string such as 0 parses to that ordinal and returns row1.
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				// Catches unknown or empty names, null (ArgumentNullException) and out-of-range
				// numbers (ArgumentOutOfRangeException from the indexer), since both derive from
				// ArgumentException.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			// No parsing happens here: a rowIds value cast from an int outside 0 to 29 makes the
			// indexer throw, and nothing catches it.
			return Rows[(int)in_RowID];
		}

		public CatOutfitRow GetRow(rowIds in_RowID)
		{
			// Same lookup as the rowIds GetGenRow, typed as CatOutfitRow.
			return Rows[(int)in_RowID];
		}

		public CatOutfitRow GetRow(string in_RowString)
		{
			CatOutfitRow retRow = null;
			try
			{
				// Same parsing and failure handling as the string GetGenRow, so callers must
				// expect null.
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
		public static CatOutfit Instance { get { return NestedCatOutfit.instance; } }

		/// <summary>
		/// The empty static constructor keeps this holder from being marked beforefieldinit, which
		/// is what delays building instance until Instance is first read; the runtime's type
		/// initialisation also runs that build only once across threads.
		/// </summary>
		private class NestedCatOutfit
		{
			static NestedCatOutfit() {}
			internal static readonly CatOutfit instance = new CatOutfit();
		}
	}
}
