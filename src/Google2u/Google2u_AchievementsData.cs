/*
 * Defines a fixed achievements table. Each row parses a name, a texture name, a description, a
 * comma-separated list of integer targets and a pipe-separated list of reward strings. The table
 * class builds all ten rows in its constructor and is created once, lazily, behind Instance. Rows
 * are looked up by turning a rowIds value, or a string parsed into one, into its integer position
 * in Rows, so the constructor's Add order must follow the enum order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
    /// <summary>
    /// Helper class to hold loaded row data (used by AchievementsData)
    /// </summary>
    [System.Serializable]
    public class AchievementsDataRow : IGoogle2uRow
    {
        public string _Name;
	    public string _TextureName;
	    public string _InGameInfo;	    
	    public List<int> _Targets;	
	    public List<string> _Rewards;
        /// <summary>
        /// Only the Targets and Rewards cells are split, and both lists are created empty first, so
        /// a cell with no entries still leaves a usable list. All text arguments except the id must
        /// be non-null, because each is trimmed or split.
        /// </summary>
        public AchievementsDataRow (string __STRING_ID, string __Name, string __TextureName, string __InGameInfo, string __Targets, string __Rewards)
        {

			_Targets = new List<int>();
			_Rewards = new List<string>();
            _Name = __Name.Trim();
            _TextureName = __TextureName.Trim();
            _InGameInfo = __InGameInfo.Trim();
            int _int_Targets;
			string [] _Targets_array = __Targets.Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < _Targets_array.Length; i++)
			{
				// Entries are not trimmed here, but NumberStyles.Any allows leading and trailing
				// whitespace, so " 100" still parses to 100.
				if( Int32.TryParse( _Targets_array[i], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _int_Targets ) )
				{
					_Targets.Add(_int_Targets);
				}
				else
				{
					// A 0 is added on failure so that Targets keeps one element per non-empty
					// comma entry and later entries keep their positions: "40,x,250" gives 40, 0,
					// 250.
					_Targets.Add(0);
					Debug.LogError("Failed To Convert _Targets string: " + _Targets_array[i] + " to int");
				}
			}			
			
			string [] _Rewards_array = __Rewards.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < _Rewards_array.Length; i++)
			{
				_Rewards.Add(_Rewards_array[i].Trim());
			}			
 
        }

        // INDEXER ACCESS //
        public int Length
        {
            get
            {
                // Five columns, matching cases 0 to 4 in GetStringDataByIndex and the five names
                // in GetStringData.
                return 5;
            }
        }
        public string this[int i]
        {
            get
            {
                return GetStringDataByIndex(i);
            }
        }

        // STRING DATA BY INDEX ACCESS //
        public string GetStringDataByIndex (int index)
        {
            string _temp_string_array = string.Empty;
            switch (index) 
            {
                case 0: _temp_string_array = _Name.ToString(); break;
                case 1: _temp_string_array = _TextureName.ToString(); break;
                case 2: _temp_string_array = _InGameInfo.ToString(); break;
                case 3: _temp_string_array = _Targets.ToString(); break;
                case 4: _temp_string_array = _Rewards.ToString(); break;
            }
            return _temp_string_array;
        }

        // STRING DATA WITH COL ID ACCESS //
        public string GetStringData (string colID)
        {
            string _temp_string_array = string.Empty;
            switch (colID) 
            {
                case "Name" : _temp_string_array = _Name.ToString(); break;
                case "TextureName" : _temp_string_array = _TextureName.ToString(); break;
                case "InGameInfo" : _temp_string_array = _InGameInfo.ToString(); break;
                case "Targets" : _temp_string_array = _Targets.ToString(); break;
                case "Rewards" : _temp_string_array = _Rewards.ToString(); break;
            }
            return _temp_string_array;
        }

        // PRINT ALL DATA //
        public override string ToString()
        {
            string _temp_string_array = string.Empty;
            _temp_string_array += "{Name : " + _Name.ToString() + "} ";
            _temp_string_array += "{TextureName : " + _TextureName.ToString() + "} ";
            _temp_string_array += "{InGameInfo : " + _InGameInfo.ToString() + "} ";
            _temp_string_array += "{Targets : " + _Targets.ToString() + "} ";
            _temp_string_array += "{Rewards : " + _Rewards.ToString() + "} ";
            return _temp_string_array;
        }

    }

    /// <summary>
    /// Main DB that loads in Row Data Helpers listed above (AchievementsDataRow)
    /// </summary>
    public sealed class AchievementsData : IGoogle2uDB
    {

		#region ROW_DATA

        // CSV row data 
        public enum rowIds
        {
            /// <summary>
            /// Member order is row order: each value's integer equals its row's position in Rows,
            /// so row1 is 0 and row10 is 9. rowNames repeats these names in the same order.
            /// </summary>
            row1,
            row2,
            row3,
            row4,
            row5,
            row6,
            row7,
            row8,
            row9,
            row10,
        };

        // Map to conveniently iterate though the rows via their string names.
        public string[] rowNames = new string[] { "row1"
											, "row2"
											, "row3"
											, "row4"
											, "row5"
											, "row6"
											, "row7"
											, "row8"
											, "row9"
											, "row10"
											 }; 

		#endregion

        /// <summary>
        /// Filled only by the private constructor, and position i holds the row for rowIds value i.
        /// </summary>
        public List<AchievementsDataRow> Rows = new List<AchievementsDataRow>();

		#region INSTANCE
		/// <summary>
		/// Holding the instance in a nested class with an explicit static constructor delays
		/// building the table until Instance is first read, and the runtime's type initialization
		/// runs that only once.
		/// </summary>
		private class NestedAchievementsData
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static NestedAchievementsData () { }
            internal static readonly AchievementsData instance = new AchievementsData();
        }
        
        // Singleton instance access property
        public static AchievementsData Instance
        {
            get
            {
                return NestedAchievementsData.instance;
            }
        }
		#endregion        

		#region CTOR
		/// <summary>
		/// Private, so the only instance is the one the nested class creates. The k-th Add must be
		/// the row for enum value k, or every enum lookup returns the wrong row.
		/// </summary>
		AchievementsData ()
		{				
            // In every row here Targets and Rewards have equal counts: five each, except row8,
            // which has one of each.
            Rows.Add (new AchievementsDataRow("row1","Numero Uno Fan","numero_uno_fan","Find Elvevan logos in Hidden Object Scenes","40,100,250,600,1000","Gem +1|Gem +2|Gem +3|Gem +4|Gem +5"));			
            Rows.Add (new AchievementsDataRow("row2","Professional Numismatist","professional_numismatist","Find loose coins in Hidden Object Scenes","75,250,700,1500,2500","Refill Energy To Full|Refill Energy To Full|Refill Energy To Full|Refill Energy To Full|Refill Energy To Full"));			
            Rows.Add (new AchievementsDataRow("row3","Biggest Jumble Sale Ever","biggest_jumble_sale_ever","Hold Jumble Sale","150,750,2000,5000,10000","Exp +20%|Exp +20%|Exp +20%|Exp +20%|Exp +20%"));			
            Rows.Add (new AchievementsDataRow("row4","Mansion Decorator","mansion_decorator","Purchase and own a number of decor items","7,25,50,90,170","Exp +10%|Exp +10%|Exp +10%|Exp +10%|Exp +10%"));			
            Rows.Add (new AchievementsDataRow("row5","Sweet Beekeeper","sweet_beekeeper","Harvest lots and lots of honey","40,100,250,600,1000","Money +200|Money +300|Money +400|Money +500|Money +600"));			
            Rows.Add (new AchievementsDataRow("row6","Solitaire Mania","solitaire_mania","Win Solitaire minigames","50,150,230,400,500","Money +200|Money +300|Money +400|Money +500|Money +600"));			
            Rows.Add (new AchievementsDataRow("row7","Treasure Hunt","treasure_hunt","Search the treasure minigames","50,150,230,400,500","Money +200|Money +300|Money +400|Money +500|Money +600"));			
            Rows.Add (new AchievementsDataRow("row8","Home Makeover Guru","home_makeover_guru","Complete mansion makeover project","1","Gem +20"));			
            Rows.Add (new AchievementsDataRow("row9","Material Girl","material_girl","Gather building materials","1000,3500,8000,16000,200000","Money +200|Money +300|Money +400|Money +500|Money +600"));			
            Rows.Add (new AchievementsDataRow("row10","Hidden Object Jedi","hidden_object_jedi","Master Hidden Object scenes","10,30,50,65,80","Money +200|Money +300|Money +400|Money +500|Money +600"));			
 
        }
		#endregion

		#region GET_TABLE
		/// <summary>
		/// Enum.Parse matches member names case-sensitively, so "row3" returns Rows[2]. An unknown
		/// name throws ArgumentException, which is logged and gives null. A numeric string also
		/// parses: "3" returns Rows[3], while "42" fails at the list index with
		/// ArgumentOutOfRangeException, a subclass of ArgumentException, and is logged the same
		/// way.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
		IGoogle2uRow _value = null;
		try
		{
		_value = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString) ];
		}
		catch(System.ArgumentException)
		{
		Debug.LogError(string.Concat(in_RowString, " is not a member of the rowIds enumeration."));
		}
		return _value;
		}

		/// <summary>
		/// Converts the enum to its position and returns the row object held in Rows itself, typed
		/// as the shared row interface.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
		IGoogle2uRow _value = null;
		try 
		{
		_value = Rows[(int)in_RowID ];
		}
		catch(KeyNotFoundException e)
		{
		Debug.LogError(string.Concat(in_RowID, " not found: ",e.Message));
		}
		return _value;
		}

		/// <summary>
		/// Same position lookup as the enum GetGenRow, but typed as AchievementsDataRow, so callers
		/// can read fields such as _Targets without a cast.
		/// </summary>
		public AchievementsDataRow GetRow(rowIds in_RowID)
		{
		AchievementsDataRow _value = null;
		try
		{
		_value = (AchievementsDataRow)Rows[(int)in_RowID ];
		}
		catch(KeyNotFoundException e)
		{
		Debug.LogError(string.Concat(in_RowID, " not found: ",e.Message));
		}
		return _value;
		}

		/// <summary>
		/// Typed counterpart of the string GetGenRow, with the same case-sensitive parsing and the
		/// same null result after a logged ArgumentException.
		/// </summary>
		public AchievementsDataRow GetRow(string in_RowString)
		{
		AchievementsDataRow _value = null;
		try
		{

		_value = (AchievementsDataRow)Rows[(int)Enum.Parse(typeof(rowIds),in_RowString) ];
		}
		catch(System.ArgumentException)
		{
		Debug.LogError(string.Concat(in_RowString, " is not a member of the rowIds enumeration."));
		}
		return _value;
		}

		#endregion

} // END DATABASE CLASS //

} // END NAMESPACE //
