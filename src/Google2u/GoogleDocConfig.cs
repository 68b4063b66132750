/*
 * Turns spreadsheet-style table data into typed C# rows. Each row class parses its column strings
 * in its constructor and can give them back as strings, by column index or by column name. Parse
 * failures are logged through Unity's Debug.LogError instead of thrown. SocialLevel is a single
 * shared table that fills eleven fixed rows once. Its lookups map a rowIds value, or that value's
 * name, to a position in Rows.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Google2u
{
	[System.Serializable]
	
	public class SceneStarDataRow : IGoogle2uRow
	{
		public List<string> _HOGameMode;
		public int _BonusModeEnergyCost;
		public int _ExpReward;
		public int _VisibleItems;
		public List<string> _DropRegular;
		public List<float> _DropRegularChance;
		
		public SceneStarDataRow(string __STRING_ID, string __HOGameMode, string __BonusModeEnergyCost, string __ExpReward, string __VisibleItems, string __DropRegular, string __DropRegularChance)
		{
			_HOGameMode = new List<string>();
			// Splits on '|', drops empty pieces and trims each one, so "A| B||C" gives A, B, C and
			// an empty string gives an empty list.
			string[] HOGameModeSplitString = __HOGameMode.Split("|".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
			for(int x = 0; x < HOGameModeSplitString.Length; x++)
			{
				_HOGameMode.Add(HOGameModeSplitString[x].Trim());
			}
			int __BonusModeEnergyCostParsedInt;
			// NumberStyles.Any with the invariant culture accepts forms such as "1,000" (1000) or
			// "(5)" (-5). On failure the field keeps its default 0 and the bad text is logged.
			if (int.TryParse(__BonusModeEnergyCost, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __BonusModeEnergyCostParsedInt))
			{
				_BonusModeEnergyCost = __BonusModeEnergyCostParsedInt;
			}
			else
			{
				Debug.LogError("Failed To Convert _BonusModeEnergyCost string: " + __BonusModeEnergyCost + " to int");
			}
			int __ExpRewardParsedInt;
			if (int.TryParse(__ExpReward, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __ExpRewardParsedInt))
			{
				_ExpReward = __ExpRewardParsedInt;
			}
			else
			{
				Debug.LogError("Failed To Convert _ExpReward string: " + __ExpReward + " to int");
			}
			int __VisibleItemsParsedInt;
			if (int.TryParse(__VisibleItems, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __VisibleItemsParsedInt))
			{
				_VisibleItems = __VisibleItemsParsedInt;
			}
			else
			{
				Debug.LogError("Failed To Convert _VisibleItems string: " + __VisibleItems + " to int");
			}
			_DropRegular = new List<string>();
			string[] DropRegularSplitString = __DropRegular.Split("|".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
			for(int x = 0; x < DropRegularSplitString.Length; x++)
			{
				_DropRegular.Add(DropRegularSplitString[x].Trim());
			}
			_DropRegularChance = new List<float>();
			float __DropRegularChanceParsedFloat;
			// This column is split on ',' rather than '|'. Because of that, a thousands separator
			// cannot appear inside one of its numbers.
			string[] DropRegularChanceSplitString = __DropRegularChance.Split(",".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
			for(int x = 0; x < DropRegularChanceSplitString.Length; x++)
			{
				if (float.TryParse(DropRegularChanceSplitString[x], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __DropRegularChanceParsedFloat))
				{
					_DropRegularChance.Add(__DropRegularChanceParsedFloat);
				}
				else
				{
					// NaN keeps a slot for each comma-separated item, so the entries after a bad
					// one stay at their positions.
					_DropRegularChance.Add(float.NaN);
					Debug.LogError("Failed To Convert _DropRegularChance string: " + DropRegularChanceSplitString[x] + " to float");
				}
			}
		}
	
		/// <summary>
		/// Matches the six cases (0–5) in GetStringDataByIndex.
		/// </summary>
		public int Length
		{
			get {
				return 6;
			}
		}
		
		public string this[int i]
		{
			get {
				return GetStringDataByIndex(i);
			}
		}
		
		/// <summary>
		/// Any index outside 0–5 returns an empty string. Lists are joined with the same separators
		/// used for parsing. Trimmed spaces are not restored, so "A | B" comes back as "A|B".
		/// Floats use the invariant culture.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string s = string.Empty;
			switch(index)
			{
				case 0: s = string.Join("|", _HOGameMode.ToArray()); break;
				case 1: s = _BonusModeEnergyCost.ToString(); break;
				case 2: s = _ExpReward.ToString(); break;
				case 3: s = _VisibleItems.ToString(); break;
				case 4: s = string.Join("|", _DropRegular.ToArray()); break;
				case 5: s = string.Join(",", _DropRegularChance.ConvertAll(f => f.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()); break;
			}
			return s;
		}
		
		/// <summary>
		/// Column names have no leading underscore and must match exactly. An unknown or
		/// differently cased name returns an empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string s = string.Empty;
			switch(colID)
			{
				case "HOGameMode": s = string.Join("|", _HOGameMode.ToArray()); break;
				case "BonusModeEnergyCost": s = _BonusModeEnergyCost.ToString(); break;
				case "ExpReward": s = _ExpReward.ToString(); break;
				case "VisibleItems": s = _VisibleItems.ToString(); break;
				case "DropRegular": s = string.Join("|", _DropRegular.ToArray()); break;
				case "DropRegularChance": s = string.Join(",", _DropRegularChance.ConvertAll(f => f.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()); break;
			}
			return s;
		}
		
		/// <summary>
		/// For the list fields, List&lt;T&gt;.ToString gives the type name rather than the items.
		/// GetStringData returns the list contents.
		/// </summary>
		public override string ToString()
		{
			string s = string.Empty;
			s+= "{" + "HOGameMode : " + _HOGameMode.ToString() +  "} ";
			s+= "{" + "BonusModeEnergyCost : " + _BonusModeEnergyCost.ToString() +  "} ";
			s+= "{" + "ExpReward : " + _ExpReward.ToString() +  "} ";
			s+= "{" + "VisibleItems : " + _VisibleItems.ToString() +  "} ";
			s+= "{" + "DropRegular : " + _DropRegular.ToString() +  "} ";
			s+= "{" + "DropRegularChance : " + _DropRegularChance.ToString() +  "} ";
			return s;
		}
	}
	[System.Serializable]
	
	public class SocialLevelRow : IGoogle2uRow
	{
		public int _InfluenceNeeded;
		public int _Stamina;
		
		/// <summary>
		/// Same parsing as SceneStarDataRow. A value that fails to parse leaves its field at 0.
		/// </summary>
		public SocialLevelRow(string __STRING_ID, string __InfluenceNeeded, string __Stamina)
		{
			int __InfluenceNeededParsedInt;
			if (int.TryParse(__InfluenceNeeded, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __InfluenceNeededParsedInt))
			{
				_InfluenceNeeded = __InfluenceNeededParsedInt;
			}
			else
			{
				Debug.LogError("Failed To Convert _InfluenceNeeded string: " + __InfluenceNeeded + " to int");
			}
			int __StaminaParsedInt;
			if (int.TryParse(__Stamina, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __StaminaParsedInt))
			{
				_Stamina = __StaminaParsedInt;
			}
			else
			{
				Debug.LogError("Failed To Convert _Stamina string: " + __Stamina + " to int");
			}
		}
	
		/// <summary>
		/// Matches the two cases in GetStringDataByIndex.
		/// </summary>
		public int Length
		{
			get {
				return 2;
			}
		}
		
		public string this[int i]
		{
			get {
				return GetStringDataByIndex(i);
			}
		}
		
		public string GetStringDataByIndex(int index)
		{
			string s = string.Empty;
			switch(index)
			{
				case 0: s = _InfluenceNeeded.ToString(); break;
				case 1: s = _Stamina.ToString(); break;
			}
			return s;
		}
		
		public string GetStringData(string colID)
		{
			string s = string.Empty;
			switch(colID)
			{
				case "InfluenceNeeded": s = _InfluenceNeeded.ToString(); break;
				case "Stamina": s = _Stamina.ToString(); break;
			}
			return s;
		}
		
		public override string ToString()
		{
			string s = string.Empty;
			s+= "{" + "InfluenceNeeded : " + _InfluenceNeeded.ToString() +  "} ";
			s+= "{" + "Stamina : " + _Stamina.ToString() +  "} ";
			return s;
		}
	}
	
	public sealed class SocialLevel : IGoogle2uDB
	{
		
	                                       /// <summary>
	                                       /// Lookups cast an enum value to int and use it as the
	                                       /// index into Rows, so row1 maps to 0 and row11 to 10.
	                                       /// This enum, rowNames and the order of Rows.Add in the
	                                       /// constructor must stay in the same order.
	                                       /// </summary>
	                                       public enum rowIds
	                                       {
	                                           row1, row2, row3, row4, row5, row6, row7, row8, row9, row10, row11
	                                       };
		
		public string[] rowNames = {"row1", "row2", "row3", "row4", "row5", "row6", "row7", "row8", "row9", "row10", "row11"};
		
		public List<SocialLevelRow>Rows = new List<SocialLevelRow>();
	
		/// <summary>
		/// Private, so the only instance is the one reached through Instance. For example, row3
		/// holds InfluenceNeeded 100 and Stamina 14.
		/// </summary>
		private SocialLevel()
		{
			Rows.Add( new SocialLevelRow("row1", "10", "10"));
			Rows.Add( new SocialLevelRow("row2", "25", "12"));
			Rows.Add( new SocialLevelRow("row3", "100", "14"));
			Rows.Add( new SocialLevelRow("row4", "200", "16"));
			Rows.Add( new SocialLevelRow("row5", "350", "18"));
			Rows.Add( new SocialLevelRow("row6", "500", "20"));
			Rows.Add( new SocialLevelRow("row7", "750", "22"));
			Rows.Add( new SocialLevelRow("row8", "900", "24"));
			Rows.Add( new SocialLevelRow("row9", "1200", "26"));
			Rows.Add( new SocialLevelRow("row10", "1500", "28"));
			Rows.Add( new SocialLevelRow("row11", "0", "30"));
		}
		
		/// <summary>
		/// The explicit static constructor makes the runtime create the instance when this nested
		/// class is first touched, which happens on the first read of Instance. The runtime also
		/// runs that type initialization only once across threads.
		/// </summary>
		class NestedSocialLevel
		{
			internal static readonly SocialLevel instance = new SocialLevel();
        	static NestedSocialLevel() {}
        }
		
		public static SocialLevel Instance
		{
			get {return NestedSocialLevel.instance;}
		}

		/// <summary>
		/// Enum.Parse is case-sensitive here, so "row3" gives rowIds.row3 (2) and then Rows[2]. An
		/// unknown name throws ArgumentException, which is logged, and null is returned. A numeric
		/// string such as "20" parses to an undefined value, and indexing Rows[20] throws
		/// ArgumentOutOfRangeException. That exception derives from ArgumentException, so it is
		/// also caught and gives null.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow returnRow = null;
			try
			{
				rowIds rowID = (rowIds)System.Enum.Parse(typeof(rowIds), in_RowString);
				returnRow = Rows[(int)rowID];
			}
			catch(System.ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return returnRow;
		}
		
		/// <summary>
		/// A value cast from an integer outside 0–10 makes list indexing throw
		/// ArgumentOutOfRangeException. This catch only handles KeyNotFoundException, so that
		/// exception reaches the caller.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow returnRow = null;
			try
			{
				returnRow = Rows[(int)in_RowID];
			}
			catch (System.Collections.Generic.KeyNotFoundException knfe)
			{
				Debug.LogError(in_RowID + " not found: " + knfe.Message);
			}
			return returnRow;
		}
		
		/// <summary>
		/// Same lookup as the rowIds overload of GetGenRow, returning the concrete row type. An
		/// out-of-range value likewise throws to the caller.
		/// </summary>
		public SocialLevelRow GetRow(rowIds in_RowID)
		{
			SocialLevelRow returnRow = null;
			try
			{
				returnRow = Rows[(int)in_RowID];
			}
			catch (System.Collections.Generic.KeyNotFoundException knfe)
			{
				Debug.LogError(in_RowID + " not found: " + knfe.Message);
			}
			return returnRow;
		}
		
		/// <summary>
		/// Same as the string overload of GetGenRow, typed as SocialLevelRow. An unknown or
		/// out-of-range name is logged and gives null.
		/// </summary>
		public SocialLevelRow GetRow(string in_RowString)
		{
			SocialLevelRow returnRow = null;
			try
			{
				rowIds rowID = (rowIds)System.Enum.Parse(typeof(rowIds), in_RowString);
				returnRow = Rows[(int)rowID];
			}
			catch(System.ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return returnRow;
		}
	}
}
