/*
 * Holds one NPC row built from string cells: two integer columns parsed with invariant culture,
 * trimmed text columns, and four columns split on '|' into string lists. All conversion happens in
 * the constructor. Afterwards Length, the indexer and the two lookup methods expose the nine
 * fields by position 0 to 8 or by column name, and ToString joins them in that same order.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace Google2u
{
	[Serializable]
	public class NPCDataRow : IGoogle2uRow
	{
		public int _No;
		public string _Character;
		public int _UsePic;
		public string _Text;
		public List<string> _Demands;
		public string _DemandType;
		public List<string> _Rewards;
		public List<string> _RewardType;
		public List<string> _LvlAppearance;

		public NPCDataRow(string __STRING_ID, string __No, string __Character, string __UsePic, string __Text, string __Demands, string __DemandType, string __Rewards, string __RewardType, string __LvlAppearance)
		{
			// The lists are created before any parsing, so they exist even when a cell holds no
			// entries and stays empty.
			_Demands = new List<string>();
			_Rewards = new List<string>();
			_RewardType = new List<string>();
			_LvlAppearance = new List<string>();
			int outResult_INT_;
			// NumberStyles.Any accepts signs, thousands separators and surrounding white space, so
			// " 1,200 " parses to 1200. On failure the error is logged, _No keeps its default 0
			// and construction carries on.
			if ( int.TryParse(__No,NumberStyles.Any,CultureInfo.InvariantCulture,out outResult_INT_)) {
				_No = outResult_INT_;
			} else {
				UnityEngine.Debug.LogError("Failed To Convert _No string: " + __No + " to int");
			}
			// Trim and the Split calls below throw on a null argument, so every string cell must
			// be non-null; an empty cell stays empty.
			_Character = __Character.Trim();
			int outResult_INT__1;
			// Same rule as _No: an unparsable value leaves _UsePic at 0 after the logged error.
			if ( int.TryParse(__UsePic,NumberStyles.Any,CultureInfo.InvariantCulture,out outResult_INT__1)) {
				_UsePic = outResult_INT__1;
			} else {
				UnityEngine.Debug.LogError("Failed To Convert _UsePic string: " + __UsePic + " to int");
			}
			_Text = __Text.Trim();
			// A cell like "x|y|" gives two entries; a blank cell gives an empty list.
			foreach( var part in __Demands.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) )
			{
				_Demands.Add(part.Trim());
			}
			_DemandType = __DemandType.Trim();
			foreach( var part in __Rewards.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) )
			{
				_Rewards.Add(part.Trim());
			}
			foreach( var part in __RewardType.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) )
			{
				_RewardType.Add(part.Trim());
			}
			foreach( var part in __LvlAppearance.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) )
			{
				_LvlAppearance.Add(part.Trim());
			}
		}

		/// <summary>
		/// Must equal the number of cases in GetStringDataByIndex so that loops over 0..Length-1
		/// reach every column.
		/// </summary>
		public int Length { get { return 9; } }
		public string this [int i] { get { return GetStringDataByIndex(i);} }

		/// <summary>
		/// Positions follow constructor argument order after __STRING_ID; any index outside 0 to 8
		/// returns an empty string.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string result_STRING_DATA_ = string.Empty;
			switch(index)
			{
				case  0:
					result_STRING_DATA_ = _No.ToString();
					break;
				case  1:
					result_STRING_DATA_ = _Character.ToString();
					break;
				case  2:
					result_STRING_DATA_ = _UsePic.ToString();
					break;
				case  3:
					result_STRING_DATA_ = _Text.ToString();
					break;
				case  4:
					result_STRING_DATA_ = _Demands.ToString();
					break;
				case  5:
					result_STRING_DATA_ = _DemandType.ToString();
					break;
				case  6:
					result_STRING_DATA_ = _Rewards.ToString();
					break;
				case  7:
					result_STRING_DATA_ = _RewardType.ToString();
					break;
				case  8:
					result_STRING_DATA_ = _LvlAppearance.ToString();
					break;
			}
			return result_STRING_DATA_;
		}

		/// <summary>
		/// Column names match exactly and case-sensitively; an unknown name returns an empty string
		/// rather than throwing.
		/// </summary>
		public string GetStringData(string colID)
		{
			string result_STRING_DATA_ = string.Empty;
			switch(colID)
			{
				case "No":
					result_STRING_DATA_ = _No.ToString();
					break;
				case "Character":
					result_STRING_DATA_ = _Character.ToString();
					break;
				case "UsePic":
					result_STRING_DATA_ = _UsePic.ToString();
					break;
				case "Text":
					result_STRING_DATA_ = _Text.ToString();
					break;
				case "Demands":
					result_STRING_DATA_ = _Demands.ToString();
					break;
				case "DemandType":
					result_STRING_DATA_ = _DemandType.ToString();
					break;
				case "Rewards":
					result_STRING_DATA_ = _Rewards.ToString();
					break;
				case "RewardType":
					result_STRING_DATA_ = _RewardType.ToString();
					break;
				case "LvlAppearance":
					result_STRING_DATA_ = _LvlAppearance.ToString();
					break;
			}
			return result_STRING_DATA_;
		}

		/// <summary>
		/// Each field is written as {Name : value} followed by a space, in column order.
		/// </summary>
		public override string ToString()
		{
			string result_STRING_DATA_ = string.Empty;
			result_STRING_DATA_ += "{No : " + _No.ToString() +"} ";
			result_STRING_DATA_ += "{Character : " + _Character.ToString() +"} ";
			result_STRING_DATA_ += "{UsePic : " + _UsePic.ToString() +"} ";
			result_STRING_DATA_ += "{Text : " + _Text.ToString() +"} ";
			result_STRING_DATA_ += "{Demands : " + _Demands.ToString() +"} ";
			result_STRING_DATA_ += "{DemandType : " + _DemandType.ToString() +"} ";
			result_STRING_DATA_ += "{Rewards : " + _Rewards.ToString() +"} ";
			result_STRING_DATA_ += "{RewardType : " + _RewardType.ToString() +"} ";
			result_STRING_DATA_ += "{LvlAppearance : " + _LvlAppearance.ToString() +"} ";
			return result_STRING_DATA_;
		}
	}
}
