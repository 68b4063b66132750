/*
 * Holds a fixed table of eighty player-level rows, filled by the private constructor and reachable
 * only through Instance. Each row is a PlayerLevelRow built from an experience string and a reward
 * string, and rowIds turns a name such as level12 into the list index 11. The string lookups parse
 * the name against rowIds; on failure they log an error and return null. The rowIds lookups index
 * Rows directly and let a bad index throw. rowNames, rowIds and the Rows.Add calls must be kept in
 * step, because every lookup uses the enum ordinal as a list position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Player levels 1 to 80 (ExperienceManager.maxLevelCap); row level - 1 holds the experience
	/// that level needs and the reward given on reaching it.
	/// </summary>
	public sealed class PlayerLevel : IGoogle2uDB
	{
		/// <summary>
		/// Keep these names in the same order as rowIds and the Rows.Add calls.
		/// </summary>
		public string[] rowNames = new string[] {
			"level1", "level2", "level3", "level4", "level5", "level6", "level7", "level8", "level9", "level10",
			"level11", "level12", "level13", "level14", "level15", "level16", "level17", "level18", "level19",
			"level20", "level21", "level22", "level23", "level24", "level25", "level26", "level27", "level28",
			"level29", "level30", "level31", "level32", "level33", "level34", "level35", "level36", "level37",
			"level38", "level39", "level40", "level41", "level42", "level43", "level44", "level45", "level46",
			"level47", "level48", "level49", "level50", "level51", "level52", "level53", "level54", "level55",
			"level56", "level57", "level58", "level59", "level60", "level61", "level62", "level63", "level64",
			"level65", "level66", "level67", "level68", "level69", "level70", "level71", "level72", "level73",
			"level74", "level75", "level76", "level77", "level78", "level79", "level80"
		};

		/// <summary>
		/// Each member's ordinal is the row's position in Rows.
		/// </summary>
		public enum rowIds
		{
			/// <summary>
			/// Ordinals run from 0 for level1 to 79 for level80. A member added here without a
			/// matching Rows.Add makes lookups on it throw ArgumentOutOfRangeException or return
			/// null.
			/// </summary>
			level1, level2, level3, level4, level5, level6, level7, level8, level9, level10, level11, level12,
			level13, level14, level15, level16, level17, level18, level19, level20, level21, level22, level23,
			level24, level25, level26, level27, level28, level29, level30, level31, level32, level33, level34,
			level35, level36, level37, level38, level39, level40, level41, level42, level43, level44, level45,
			level46, level47, level48, level49, level50, level51, level52, level53, level54, level55, level56,
			level57, level58, level59, level60, level61, level62, level63, level64, level65, level66, level67,
			level68, level69, level70, level71, level72, level73, level74, level75, level76, level77, level78,
			level79, level80
		}

		/// <summary>
		/// A public field filled once by the constructor; code that adds, removes or reorders
		/// entries breaks the match between rowIds ordinals and list positions.
		/// </summary>
		public List<PlayerLevelRow> Rows = new List<PlayerLevelRow>();

		/// <summary>
		/// Rows go in ascending level order, which is what makes Rows[level - 1] the row for that
		/// level.
		/// </summary>
		private PlayerLevel()
		{
			// Columns: Exp, Reward. Rewards are "name + amount" phrases.
			Rows.Add(new PlayerLevelRow("level1", "100", "Money + 50"));
			// The values follow one step: the row for level N holds N × 100 experience and "Money
			// + N × 50". So level12 has 1200 and Money + 600, and level80 has 8000 and Money +
			// 4000.
			Rows.Add(new PlayerLevelRow("level2", "200", "Money + 100"));
			Rows.Add(new PlayerLevelRow("level3", "300", "Money + 150"));
			Rows.Add(new PlayerLevelRow("level4", "400", "Money + 200"));
			Rows.Add(new PlayerLevelRow("level5", "500", "Money + 250"));
			Rows.Add(new PlayerLevelRow("level6", "600", "Money + 300"));
			Rows.Add(new PlayerLevelRow("level7", "700", "Money + 350"));
			Rows.Add(new PlayerLevelRow("level8", "800", "Money + 400"));
			Rows.Add(new PlayerLevelRow("level9", "900", "Money + 450"));
			Rows.Add(new PlayerLevelRow("level10", "1000", "Money + 500"));
			Rows.Add(new PlayerLevelRow("level11", "1100", "Money + 550"));
			Rows.Add(new PlayerLevelRow("level12", "1200", "Money + 600"));
			Rows.Add(new PlayerLevelRow("level13", "1300", "Money + 650"));
			Rows.Add(new PlayerLevelRow("level14", "1400", "Money + 700"));
			Rows.Add(new PlayerLevelRow("level15", "1500", "Money + 750"));
			Rows.Add(new PlayerLevelRow("level16", "1600", "Money + 800"));
			Rows.Add(new PlayerLevelRow("level17", "1700", "Money + 850"));
			Rows.Add(new PlayerLevelRow("level18", "1800", "Money + 900"));
			Rows.Add(new PlayerLevelRow("level19", "1900", "Money + 950"));
			Rows.Add(new PlayerLevelRow("level20", "2000", "Money + 1000"));
			Rows.Add(new PlayerLevelRow("level21", "2100", "Money + 1050"));
			Rows.Add(new PlayerLevelRow("level22", "2200", "Money + 1100"));
			Rows.Add(new PlayerLevelRow("level23", "2300", "Money + 1150"));
			Rows.Add(new PlayerLevelRow("level24", "2400", "Money + 1200"));
			Rows.Add(new PlayerLevelRow("level25", "2500", "Money + 1250"));
			Rows.Add(new PlayerLevelRow("level26", "2600", "Money + 1300"));
			Rows.Add(new PlayerLevelRow("level27", "2700", "Money + 1350"));
			Rows.Add(new PlayerLevelRow("level28", "2800", "Money + 1400"));
			Rows.Add(new PlayerLevelRow("level29", "2900", "Money + 1450"));
			Rows.Add(new PlayerLevelRow("level30", "3000", "Money + 1500"));
			Rows.Add(new PlayerLevelRow("level31", "3100", "Money + 1550"));
			Rows.Add(new PlayerLevelRow("level32", "3200", "Money + 1600"));
			Rows.Add(new PlayerLevelRow("level33", "3300", "Money + 1650"));
			Rows.Add(new PlayerLevelRow("level34", "3400", "Money + 1700"));
			Rows.Add(new PlayerLevelRow("level35", "3500", "Money + 1750"));
			Rows.Add(new PlayerLevelRow("level36", "3600", "Money + 1800"));
			Rows.Add(new PlayerLevelRow("level37", "3700", "Money + 1850"));
			Rows.Add(new PlayerLevelRow("level38", "3800", "Money + 1900"));
			Rows.Add(new PlayerLevelRow("level39", "3900", "Money + 1950"));
			Rows.Add(new PlayerLevelRow("level40", "4000", "Money + 2000"));
			Rows.Add(new PlayerLevelRow("level41", "4100", "Money + 2050"));
			Rows.Add(new PlayerLevelRow("level42", "4200", "Money + 2100"));
			Rows.Add(new PlayerLevelRow("level43", "4300", "Money + 2150"));
			Rows.Add(new PlayerLevelRow("level44", "4400", "Money + 2200"));
			Rows.Add(new PlayerLevelRow("level45", "4500", "Money + 2250"));
			Rows.Add(new PlayerLevelRow("level46", "4600", "Money + 2300"));
			Rows.Add(new PlayerLevelRow("level47", "4700", "Money + 2350"));
			Rows.Add(new PlayerLevelRow("level48", "4800", "Money + 2400"));
			Rows.Add(new PlayerLevelRow("level49", "4900", "Money + 2450"));
			Rows.Add(new PlayerLevelRow("level50", "5000", "Money + 2500"));
			Rows.Add(new PlayerLevelRow("level51", "5100", "Money + 2550"));
			Rows.Add(new PlayerLevelRow("level52", "5200", "Money + 2600"));
			Rows.Add(new PlayerLevelRow("level53", "5300", "Money + 2650"));
			Rows.Add(new PlayerLevelRow("level54", "5400", "Money + 2700"));
			Rows.Add(new PlayerLevelRow("level55", "5500", "Money + 2750"));
			Rows.Add(new PlayerLevelRow("level56", "5600", "Money + 2800"));
			Rows.Add(new PlayerLevelRow("level57", "5700", "Money + 2850"));
			Rows.Add(new PlayerLevelRow("level58", "5800", "Money + 2900"));
			Rows.Add(new PlayerLevelRow("level59", "5900", "Money + 2950"));
			Rows.Add(new PlayerLevelRow("level60", "6000", "Money + 3000"));
			Rows.Add(new PlayerLevelRow("level61", "6100", "Money + 3050"));
			Rows.Add(new PlayerLevelRow("level62", "6200", "Money + 3100"));
			Rows.Add(new PlayerLevelRow("level63", "6300", "Money + 3150"));
			Rows.Add(new PlayerLevelRow("level64", "6400", "Money + 3200"));
			Rows.Add(new PlayerLevelRow("level65", "6500", "Money + 3250"));
			Rows.Add(new PlayerLevelRow("level66", "6600", "Money + 3300"));
			Rows.Add(new PlayerLevelRow("level67", "6700", "Money + 3350"));
			Rows.Add(new PlayerLevelRow("level68", "6800", "Money + 3400"));
			Rows.Add(new PlayerLevelRow("level69", "6900", "Money + 3450"));
			Rows.Add(new PlayerLevelRow("level70", "7000", "Money + 3500"));
			Rows.Add(new PlayerLevelRow("level71", "7100", "Money + 3550"));
			Rows.Add(new PlayerLevelRow("level72", "7200", "Money + 3600"));
			Rows.Add(new PlayerLevelRow("level73", "7300", "Money + 3650"));
			Rows.Add(new PlayerLevelRow("level74", "7400", "Money + 3700"));
			Rows.Add(new PlayerLevelRow("level75", "7500", "Money + 3750"));
			Rows.Add(new PlayerLevelRow("level76", "7600", "Money + 3800"));
			Rows.Add(new PlayerLevelRow("level77", "7700", "Money + 3850"));
			Rows.Add(new PlayerLevelRow("level78", "7800", "Money + 3900"));
			Rows.Add(new PlayerLevelRow("level79", "7900", "Money + 3950"));
			// Index 79, the last row; no level above 80 has a row or an enum member.
			Rows.Add(new PlayerLevelRow("level80", "8000", "Money + 4000"));
		}

		/// <summary>
		/// Enum.Parse is called here without ignoreCase, so "Level3" is not found. Null, empty and
		/// unknown names all throw an ArgumentException or a subclass of it, which is caught and
		/// turned into a null result.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retRow = null;
			try
			{
				// A numeric string also parses: "5" gives Rows[5], the level6 row. "100" gives an
				// index past the end, and its ArgumentOutOfRangeException derives from
				// ArgumentException, so it is caught below too.
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				// This message is also logged when the string was a number out of range, even
				// though that number parsed.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		/// <summary>
		/// No catch here: a rowIds value cast from an int outside 0 to 79 throws
		/// ArgumentOutOfRangeException to the caller.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		/// <summary>
		/// Same lookup as GetGenRow(rowIds), typed as PlayerLevelRow so callers can read _Exp and
		/// _Reward without a cast.
		/// </summary>
		public PlayerLevelRow GetRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		/// <summary>
		/// Typed twin of GetGenRow(string): same parse, same catch, and null for a name it cannot
		/// place.
		/// </summary>
		public PlayerLevelRow GetRow(string in_RowString)
		{
			PlayerLevelRow retRow = null;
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
		public static PlayerLevel Instance { get { return NestedPlayerLevel.instance; } }

		/// <summary>
		/// Holder for the single table; its static field is created when the class is first
		/// touched, and only Instance touches it.
		/// </summary>
		private class NestedPlayerLevel
		{
			/// <summary>
			/// Without this empty static constructor the class could be marked beforefieldinit,
			/// which would let the runtime build the table before Instance is first read.
			/// </summary>
			static NestedPlayerLevel() {}
			/// <summary>
			/// The runtime runs a type initializer once, so every read of Instance returns this
			/// same object.
			/// </summary>
			internal static readonly PlayerLevel instance = new PlayerLevel();
		}
	}
}
