/*
 * Turns one set of raw strings into typed fields: a number parsed with the invariant culture, two
 * trimmed strings, and three lists split on '|'. Values can be read back by column position (0–5)
 * or by column name, and both lookups give string.Empty for anything unknown.
 */
#pragma warning disable 1591, 0114, 0108
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	[Serializable]
	public class ItemCollectionDataRow : IGoogle2uRow
	{
		public int _No;

		public string _Type;

		public string _Name;

		public List<string> _Items;

		public List<string> _ExtraItems;

		public List<string> _Reward;

		public ItemCollectionDataRow(string __STRING_ID, string __No, string __Type, string __Name, string __Items, string __ExtraItems, string __Reward)
		{
			_Items = new List<string>();
			_ExtraItems = new List<string>();
			_Reward = new List<string>();
			int result;
			// If the number does not parse, the error is logged and _No keeps its default of 0
			// instead of throwing.
			if (int.TryParse(__No, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				_No = result;
			}
			else
			{
				Debug.LogError("Failed To Convert _No string: " + __No + " to int");
			}
			_Type = __Type.Trim();
			_Name = __Name.Trim();
			// Splitting drops empty pieces and each piece is trimmed, so "a| b||c " gives [a, b,
			// c] and an empty string gives an empty list.
			string[] array = __Items.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < array.Length; i++)
			{
				_Items.Add(array[i].Trim());
			}
			string[] array2 = __ExtraItems.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int j = 0; j < array2.Length; j++)
			{
				_ExtraItems.Add(array2[j].Trim());
			}
			string[] array3 = __Reward.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int k = 0; k < array3.Length; k++)
			{
				_Reward.Add(array3[k].Trim());
			}
		}

		/// <summary>
		/// Matches the six cases, 0 through 5, handled in GetStringDataByIndex.
		/// </summary>
		public int Length => 6;

		public string this[int i] => GetStringDataByIndex(i);

		public string GetStringDataByIndex(int index)
		{
			return index switch
			{
				0 => _No.ToString(), 
				1 => _Type.ToString(), 
				2 => _Name.ToString(), 
				3 => _Items.ToString(), 
				4 => _ExtraItems.ToString(), 
				5 => _Reward.ToString(), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Column names are matched exactly and without the fields' leading underscore, so "Reward"
		/// works but "_Reward" does not.
		/// </summary>
		public string GetStringData(string colID)
		{
			return colID switch
			{
				"No" => _No.ToString(), 
				"Type" => _Type.ToString(), 
				"Name" => _Name.ToString(), 
				"Items" => _Items.ToString(), 
				"ExtraItems" => _ExtraItems.ToString(), 
				"Reward" => _Reward.ToString(), 
				_ => string.Empty, 
			};
		}

		public override string ToString()
		{
			string text = "";
			text = text + "{No : " + _No + "} ";
			text = text + "{Type : " + _Type + "} ";
			text = text + "{Name : " + _Name + "} ";
			text = text + "{Items : " + _Items + "} ";
			text = text + "{ExtraItems : " + _ExtraItems + "} ";
			return text + "{Reward : " + _Reward + "} ";
		}
	}
}
