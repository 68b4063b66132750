/*
 * Builds a fixed table of fourteen rows, keyed star0 to star10 plus star5lv2, AllGameMode and
 * BonusMode, and serves them by name or by rowIds value through one lazily created shared
 * instance. Lookups work as in SceneInfo: the string overloads parse the name into rowIds and
 * index Rows, the enum overloads index directly, and the list order must follow the enum values.
 */
namespace Google2u
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public sealed class SceneStarData : IGoogle2uDB
	{
		/// <summary>
		/// Because star5lv2 sits at position 6, every later star key is one past its number: star6
		/// is index 7 and star10 is index 11, so GetRow("star6") returns Rows[7].
		/// </summary>
		public string[] rowNames = new string[] {"star0", "star1", "star2", "star3", "star4", "star5", "star5lv2", "star6", "star7", "star8", "star9", "star10", "AllGameMode", "BonusMode"};

		public enum rowIds
		{
			star0 = 0,
			star1 = 1,
			star2 = 2,
			star3 = 3,
			star4 = 4,
			star5 = 5,
			star5lv2 = 6,
			star6 = 7,
			star7 = 8,
			star8 = 9,
			star9 = 10,
			star10 = 11,
			AllGameMode = 12,
			BonusMode = 13,
		}

		public List<SceneStarDataRow> Rows = new List<SceneStarDataRow>();
		/// <summary>
		/// In each star row the last two arguments are a pipe list and a comma list of equal
		/// length: nine entries apiece from star1 onward, and two in star0.
		/// </summary>
		private SceneStarData()
		{
			Rows.Add(new SceneStarDataRow("star0", "CP_10|CP_10|CP_10|CW_16", "20", "25", "10", "10 money|5 energy", "50,50"));
			Rows.Add(new SceneStarDataRow("star1", "CW_16|CW_16|CS_25|CP_20|Mr_25|Mr_25", "30", "40", "15", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star2", "Ne_20|CW_30|CW_30|D_25|Ne_20|L_25", "35", "45", "20", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star3", "Hi_35|L_35|F_35|CW_30|E_30|Ni_30|E_35", "45", "50", "30", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star4", "Mr_40|MP_45|CW_40|MW_40|A_45|F_45|CW_30|Ni_50", "55", "60", "35", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			// This row and star10 pass "-" for the code list, "0" for the next value and 1000000
			// where the other star rows pass two-digit numbers.
			Rows.Add(new SceneStarDataRow("star5", "-", "0", "75", "1000000", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star5lv2", "CW_20|CP_25|CW_20|CS_20", "30", "40", "15", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star6", "Ne_35|CP_30|Mr_35|D_35|CW_40", "45", "50", "20", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star7", "CS_35|Hi_40|Ni_35|E_45|L_45|CW_50", "55", "65", "25", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star8", "CW_40|F_40|L_45|Mr_45|E_50|MP_55|Ni_50", "65", "75", "30", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star9", "MW_40|Mr_45|F_55|CP_45|CW_40|MP_40|MW_45|Mo_60", "80", "85", "35", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			Rows.Add(new SceneStarDataRow("star10", "-", "0", "120", "1000000", "10 money|30 money|50 money|80 money|1 gem|2 gem|5 energy|10 energy|15 energy", "30,20,10,5,3,2,15,10,5"));
			// The two mode rows pass pipe lists of codes without numeric suffixes, zeros for the
			// three numbers and empty strings for the last two columns. AllGameMode's list has 16
			// entries, five of them "-".
			Rows.Add(new SceneStarDataRow("AllGameMode", "CP|MW|Mr|-|Ne|Hi|-|CS|-|L|MP|-|Ni|F|-|CW", "0", "0", "0", "", ""));
			Rows.Add(new SceneStarDataRow("BonusMode", "D|E|Mo|Up|D", "0", "0", "0", "", ""));
		}

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retRow=null;

			try {
				// A name outside rowIds, such as "star11", throws ArgumentException inside the
				// try; the catch logs it and the method returns null.
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
        
			return retRow;
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow retRow=null;
			try
			{
				retRow=Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return retRow;
		}

		public SceneStarDataRow GetRow(rowIds in_RowID)
		{
			SceneStarDataRow retRow=null;
			try
			{
				retRow=Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return retRow;
		}

		public SceneStarDataRow GetRow(string in_RowString)
		{
			SceneStarDataRow retRow=null;
			try
			{
				retRow=Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString+" is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		/// <summary>
		/// Same holder pattern as SceneInfo.Instance: the first access builds the table, and later
		/// accesses share it.
		/// </summary>
		public static SceneStarData Instance { get{ return NestedSceneStarData.instance; } }

		private class NestedSceneStarData
		{
			static NestedSceneStarData() {}
			internal static readonly SceneStarData instance = new SceneStarData();
		}
	}
}
