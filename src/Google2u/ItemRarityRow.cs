/*
 * Holds one row of a rarity table: a trimmed rarity name and a list of item entries split from a
 * single pipe-delimited cell. The constructor does all the parsing. The indexer, index lookup,
 * column lookup and ToString then read the two stored fields in the same column order.
 */
using System;
using System.Collections.Generic;

namespace Google2u
{
	[Serializable]
	public class ItemRarityRow : IGoogle2uRow
	{
		public string _RarityName;
		public List<string> _Items;

		public ItemRarityRow(string __STRING_ID, string __RarityName, string __Items)
		{
			_Items = new List<string>();
			_RarityName = __RarityName.Trim();
			// Input "a| |b" yields "a", "", "b". RemoveEmptyEntries drops only zero-length pieces,
			// so whitespace-only pieces survive the split and become empty after Trim.
			foreach( var part in __Items.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) )
			{
				_Items.Add(part.Trim());
			}
		}

		public int Length { get { return 2; } }
		public string this [int i] { get { return GetStringDataByIndex(i);} }

		public string GetStringDataByIndex(int index)
		{
			string result_STRING_DATA_ = string.Empty;
			switch(index)
			{
				case  0:
					result_STRING_DATA_ = _RarityName.ToString();
					break;
				case  1:
					result_STRING_DATA_ = _Items.ToString();
					break;
			}
			return result_STRING_DATA_;
		}

		public string GetStringData(string colID)
		{
			string result_STRING_DATA_ = string.Empty;
			switch(colID)
			{
				case "RarityName":
					result_STRING_DATA_ = _RarityName.ToString();
					break;
				case "Items":
					result_STRING_DATA_ = _Items.ToString();
					break;
			}
			return result_STRING_DATA_;
		}

		public override string ToString()
		{
			string result_STRING_DATA_ = string.Empty;
			result_STRING_DATA_ += "{RarityName : " + _RarityName.ToString() +"} ";
			result_STRING_DATA_ += "{Items : " + _Items.ToString() +"} ";
			return result_STRING_DATA_;
		}
	}
}
