using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Item collections. Each is crafted from five wishlist items and four extras, all dropped in
	/// the first two rooms; the first is the collection the Roof Garden asks for.
	/// </summary>
	public sealed class ItemCollectionData : IGoogle2uDB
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

		public List<ItemCollectionDataRow> Rows = new List<ItemCollectionDataRow>();

		private ItemCollectionData()
		{
			// Columns: No, Type, Name, Items, ExtraItems, Reward. Extra items are ExtraItem rows; rewards are
			// "name +amount" phrases.
			Rows.Add(new ItemCollectionDataRow("row1", "1", "normal", "Exotic Plant Seeds", "Knife|Book|Spoon|Trousers|Wire", "Glue|Plier|Pasta|Rubber Band", "Money +500|Gem +5"));
			Rows.Add(new ItemCollectionDataRow("row2", "2", "normal", "Desserts", "Brush|Saw|Shoes|Tripod|Bamboo", "Pipe|Teapot|Pencil|Feather", "Money +500|Gem +5"));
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

		public ItemCollectionDataRow GetRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		public ItemCollectionDataRow GetRow(string in_RowString)
		{
			ItemCollectionDataRow retRow = null;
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
		public static ItemCollectionData Instance { get { return NestedItemCollectionData.instance; } }

		private class NestedItemCollectionData
		{
			static NestedItemCollectionData() {}
			internal static readonly ItemCollectionData instance = new ItemCollectionData();
		}
	}
}
