/*
 * Holds a fixed table of nineteen in-app purchase rows, built once from string literals, and looks
 * rows up either by the rowIds enum or by the member name as a string. One shared instance is
 * created lazily through the nested holder class and reached through Instance. The private
 * constructor fills Rows in the same order as rowIds, so each enum value is also a list index.
 * String lookups go through Enum.Parse, while enum lookups index Rows directly; failed lookups are
 * logged to the Unity console and return null.
 */
#pragma warning disable 1591, 0114, 0108
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	public sealed class IAPData : IGoogle2uDB
	{
		/// <summary>
		/// Each member's value is the index of its row in Rows, so adding or reordering members
		/// without matching the constructor's Add calls would return the wrong row.
		/// </summary>
		public enum rowIds
		{
			row1 = 0,
			row2 = 1,
			row3 = 2,
			row4 = 3,
			row5 = 4,
			row6 = 5,
			row7 = 6,
			row8 = 7,
			row9 = 8,
			row10 = 9,
			row11 = 10,
			row12 = 11,
			row13 = 12,
			row14 = 13,
			row15 = 14,
			row16 = 15,
			row17 = 16,
			row18 = 17,
			row19 = 18
		}

		/// <summary>
		/// The static constructor runs once, on first access to instance, so the table is built
		/// only when Instance is first read.
		/// </summary>
		private class NestedIAPData
		{
			internal static readonly IAPData instance;

			static NestedIAPData()
			{
				instance = new IAPData();
			}
		}

		/// <summary>
		/// Lists the same names as the rowIds members, in the same order.
		/// </summary>
		public string[] rowNames = new string[19]
		{
			"row1", "row2", "row3", "row4", "row5", "row6", "row7", "row8", "row9", "row10",
			"row11", "row12", "row13", "row14", "row15", "row16", "row17", "row18", "row19"
		};

		public List<IAPDataRow> Rows = new List<IAPDataRow>();

		public static IAPData Instance => NestedIAPData.instance;

		/// <summary>
		/// Every field is passed as a raw string, and any conversion is left to IAPDataRow. The Add
		/// order must stay aligned with rowIds; for example, the fourth Add (bunch_of_money) is the
		/// row that rowIds.row4, value 3, returns.
		/// </summary>
		private IAPData()
		{
			Rows.Add(new IAPDataRow("row1", "monthly_starter_pack", "Consumable", "每月星套餐", "Monthly Starter Pack", "Money +3000|Gem +30|magnifier +30", "9", "0", "player_level:>= 3|limited:MonthlyIAP1", string.Empty, "special", string.Empty));
			Rows.Add(new IAPDataRow("row2", "monthly_bonus_pack", "Consumable", "每月福利套餐", "Monthly Bonus Pack", "Money +9000|Gem +90|magnifier +30|thermometer +5", "21", "0", "player_level:>= 5|limited:MonthlyIAP2", string.Empty, "special", string.Empty));
			Rows.Add(new IAPDataRow("row3", "monthly_mega_pack", "Consumable", "每月魔力套餐", "Monthly Mega Pack", "Money +15000|Gem +150|magnifier +50|thermometer +20|compass +10", "39", "0", "total_days_played:>= 30|limited:MonthlyIAP3", string.Empty, "special", string.Empty));
			Rows.Add(new IAPDataRow("row4", "bunch_of_money", "Consumable", "900金币", "Bunch Of Money", "Money +900", "3", "0", string.Empty, string.Empty, "money", string.Empty));
			Rows.Add(new IAPDataRow("row5", "handful_money", "Consumable", "1980金币", "Handful Money", "Money +1800", "6", "0.1", string.Empty, string.Empty, "money", string.Empty));
			Rows.Add(new IAPDataRow("row6", "money_bundle", "Consumable", "4320金币", "Money Bundle", "Money +3600", "12", "0.2", string.Empty, string.Empty, "money", string.Empty));
			Rows.Add(new IAPDataRow("row7", "pile_of_money", "Consumable", "11700金币", "Pile Of Money", "Money +9000", "30", "0.3", string.Empty, string.Empty, "money", string.Empty));
			Rows.Add(new IAPDataRow("row8", "sack_of_money", "Consumable", "21000金币", "Sack Of Money", "Money +15000", "50", "0.4", string.Empty, "Most Popular!", "money", string.Empty));
			Rows.Add(new IAPDataRow("row9", "money_safe", "Consumable", "44550金币", "Money Safe", "Money +29700", "99", "0.5", string.Empty, "Best Value!", "money", string.Empty));
			Rows.Add(new IAPDataRow("row10", "bunch_of_gems", "Consumable", "15钻石", "Bunch Of Gems", "Gem +15", "3", "0", string.Empty, string.Empty, "gem", string.Empty));
			Rows.Add(new IAPDataRow("row11", "handful_gems", "Consumable", "33钻石", "Handful Gems", "Gem +30", "6", "0.1", string.Empty, string.Empty, "gem", string.Empty));
			Rows.Add(new IAPDataRow("row12", "bundle_of_gems", "Consumable", "72钻石", "Bundle Of Gems", "Gem +60", "12", "0.2", string.Empty, string.Empty, "gem", string.Empty));
			Rows.Add(new IAPDataRow("row13", "pile_of_gems", "Consumable", "195钻石", "Pile Of Gems", "Gem +150", "30", "0.3", string.Empty, string.Empty, "gem", string.Empty));
			Rows.Add(new IAPDataRow("row14", "sack_of_gems", "Consumable", "300钻石", "Sack Of Gems", "Gem +250", "50", "0.4", string.Empty, "Most Popular!", "gem", string.Empty));
			Rows.Add(new IAPDataRow("row15", "big_box_of_gems", "Consumable", "743钻石", "Big Box Of Gems", "Gem +495", "99", "0.5", string.Empty, "Best Value!", "gem", string.Empty));
			Rows.Add(new IAPDataRow("row16", "hint_pack_1", "Consumable", "1提示包", "Hint Pack 1", "magnifier +50", "5", "0", "limited:HintPack1", string.Empty, "item", string.Empty));
			Rows.Add(new IAPDataRow("row17", "hint_pack_2", "Consumable", "2提示包", "Hint Pack 2", "magnifier +50|thermometer +25", "9", "0", "player_level:>= 5|limited:HintPack2", string.Empty, "item", string.Empty));
			Rows.Add(new IAPDataRow("row18", "hint_pack_3", "Consumable", "3提示包", "Hint Pack 3", "magnifier +50|thermometer +25|compass +15|binocular +10|magnet +5", "18", "0", "player_level:>= 7|limited:HintPack3", string.Empty, "item", string.Empty));
			Rows.Add(new IAPDataRow("row19", "unlimited_game_pack", "Consumable", "畅玩通关大礼包", "Unlimited Game Pack", "unlimited energy +1440|magnifier +5|thermometer +5|compass +2", "3", "0", string.Empty, string.Empty, "hidden", string.Empty));
		}

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow result = null;
			try
			{
				// Enum.Parse maps the name to its enum value, for example "row4" to 3, which
				// selects Rows[3]. Matching is case-sensitive, so "Row4" fails. Unknown names,
				// null (ArgumentNullException) and numeric strings outside the list
				// (ArgumentOutOfRangeException) all derive from ArgumentException, so the catch
				// below logs them and null is returned.
				result = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
				return result;
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
				return result;
			}
		}

		/// <summary>
		/// Casts the enum straight to a list index without parsing any name, so it depends on the
		/// ordering described at rowIds.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow result = null;
			try
			{
				return Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException ex)
			{
				Debug.LogError(in_RowID + " not found: " + ex.Message);
				return result;
			}
		}

		/// <summary>
		/// Uses the same indexing as GetGenRow(rowIds) but returns the concrete IAPDataRow type, so
		/// callers need no cast.
		/// </summary>
		public IAPDataRow GetRow(rowIds in_RowID)
		{
			IAPDataRow result = null;
			try
			{
				return Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException ex)
			{
				Debug.LogError(in_RowID + " not found: " + ex.Message);
				return result;
			}
		}

		/// <summary>
		/// Parses the name the same way as GetGenRow(string), and like it, logs and returns null on
		/// any ArgumentException.
		/// </summary>
		public IAPDataRow GetRow(string in_RowString)
		{
			IAPDataRow result = null;
			try
			{
				result = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
				return result;
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
				return result;
			}
		}
	}
}
