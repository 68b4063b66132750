/*
 * Holds the thirty-one daily reward rows as one shared instance, one row per day, and returns a
 * row by rowIds value or by rowIds name. The private constructor adds the rows in rowIds order.
 * Each lookup casts the enum to int and uses it as the list index, so row1 maps to Rows[0]. The
 * typed GetRow and the interface-typed GetGenRow return the same object. Lookups by name that fail
 * log an error and return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Google2u{
    public sealed class DailyBonus : IGoogle2uDB {

		/// <summary>
		/// Repeats the rowIds names in the same order. This array, the enum and the Add order below
		/// must change together.
		/// </summary>
		public string[] rowNames = new string[] { "row1" , "row2" , "row3" , "row4" , "row5" , "row6" , "row7" , "row8" , "row9" , "row10" , "row11" , "row12" , "row13" , "row14" , "row15" , "row16" , "row17" , "row18" , "row19" , "row20" , "row21" , "row22" , "row23" , "row24" , "row25" , "row26" , "row27" , "row28" , "row29" , "row30" , "row31" , };
		public List<DailyBonusRow> Rows = new List<DailyBonusRow>();
	
		// Singleton instance - use DailyBonus.Instance to access public methods and members
		public static DailyBonus Instance { get { return NestedDailyBonus.instance; } }

		// These are the row ids
		public enum rowIds {
			 /// <summary>
			 /// Here Day equals ordinal plus one. For example, GetRow(rowIds.row7) returns Rows[6],
			 /// which is day 7 with a "Gem" reward of amount 2.
			 /// </summary>
			 row1				,row2				,row3				,row4				,row5				,row6				,row7				,row8				,row9				,row10				,row11				,row12				,row13				,row14				,row15				,row16				,row17				,row18				,row19				,row20				,row21				,row22				,row23				,row24				,row25				,row26				,row27				,row28				,row29				,row30				,row31				,		}


		/*
		*   Constructor. Initializes the rows.
		*/
		private DailyBonus(){		
			// The arguments are the string ID, day, reward type, reward and amount, and
			// DailyBonusRow parses the numeric ones. Days 6, 12, 18, 24 and 30 give chests. Days
			// 1, 7, 13, 19, 25 and 31 give gems, with amounts 1 to 5 and then 15.
			Rows.Add(new DailyBonusRow	(	"row1"	,	 "1"	,	 "Gem"	,	 "gem"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row2"	,	 "2"	,	 "Amulet"	,	 "magnifier"	,	 "5"	)	);
			Rows.Add(new DailyBonusRow	(	"row3"	,	 "3"	,	 "Amulet"	,	 "chocolate"	,	 "5"	)	);
			Rows.Add(new DailyBonusRow	(	"row4"	,	 "4"	,	 "Material"	,	 "random material"	,	 "10"	)	);
			Rows.Add(new DailyBonusRow	(	"row5"	,	 "5"	,	 "Item"	,	 "ordinary item"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row6"	,	 "6"	,	 "Chest"	,	 "wood chest"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row7"	,	 "7"	,	 "Gem"	,	 "gem"	,	 "2"	)	);
			Rows.Add(new DailyBonusRow	(	"row8"	,	 "8"	,	 "Amulet"	,	 "thermometer"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row9"	,	 "9"	,	 "Amulet"	,	 "hamburger"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row10"	,	 "10"	,	 "Material"	,	 "random material"	,	 "15"	)	);
			Rows.Add(new DailyBonusRow	(	"row11"	,	 "11"	,	 "Item"	,	 "uncommon item"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row12"	,	 "12"	,	 "Chest"	,	 "wood chest"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row13"	,	 "13"	,	 "Gem"	,	 "gem"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row14"	,	 "14"	,	 "Amulet"	,	 "compass"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row15"	,	 "15"	,	 "Amulet"	,	 "hourglass"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row16"	,	 "16"	,	 "Material"	,	 "random material"	,	 "20"	)	);
			Rows.Add(new DailyBonusRow	(	"row17"	,	 "17"	,	 "Amulet"	,	 "sheep token"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row18"	,	 "18"	,	 "Chest"	,	 "silver chest"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row19"	,	 "19"	,	 "Gem"	,	 "gem"	,	 "4"	)	);
			Rows.Add(new DailyBonusRow	(	"row20"	,	 "20"	,	 "Amulet"	,	 "binocular"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row21"	,	 "21"	,	 "Amulet"	,	 "fairy pendant"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row22"	,	 "22"	,	 "Amulet"	,	 "isotonic drink"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row23"	,	 "23"	,	 "Item"	,	 "rare item"	,	 "2"	)	);
			Rows.Add(new DailyBonusRow	(	"row24"	,	 "24"	,	 "Chest"	,	 "gold chest"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row25"	,	 "25"	,	 "Gem"	,	 "gem"	,	 "5"	)	);
			Rows.Add(new DailyBonusRow	(	"row26"	,	 "26"	,	 "Amulet"	,	 "magnet"	,	 "3"	)	);
			Rows.Add(new DailyBonusRow	(	"row27"	,	 "27"	,	 "Amulet"	,	 "tortoise token"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row28"	,	 "28"	,	 "Amulet"	,	 "express pass"	,	 "2"	)	);
			Rows.Add(new DailyBonusRow	(	"row29"	,	 "29"	,	 "Amulet"	,	 "bigger socks"	,	 "2"	)	);
			Rows.Add(new DailyBonusRow	(	"row30"	,	 "30"	,	 "Chest"	,	 "platinum chest"	,	 "1"	)	);
			Rows.Add(new DailyBonusRow	(	"row31"	,	 "31"	,	 "Gem"	,	 "gem"	,	 "15"	)	);
									}

	
		// Gets the row
		public IGoogle2uRow GetGenRow(string in_RowString ) {
			IGoogle2uRow retRow = null;
			try {
				// "row31" parses to ordinal 30 and returns the last row. "row32" fails to parse.
				// "31" parses as a number but falls outside the list. Both failures are caught as
				// ArgumentException, logged, and return null.
				retRow = this.Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}catch( ArgumentException ) {
				UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
			}
			return retRow; 
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID ) {
			IGoogle2uRow retRow = null;
			try {
				// The cast value indexes the list directly, so only values 0 to 30 refer to a row.
				retRow = this.Rows[(int)in_RowID];
			} catch( KeyNotFoundException e){
				UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message );
			}
			return retRow; 
		}

		public DailyBonusRow GetRow(rowIds in_RowID ) {
			DailyBonusRow retRow = null;
			try {
				retRow = this.Rows[(int)in_RowID];
			} catch( KeyNotFoundException e){
				UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message );
			}
			return retRow; 
		}


		public DailyBonusRow GetRow(string in_RowString ) {
			DailyBonusRow retRow = null;
			try {
				retRow = this.Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			} catch( ArgumentException ) {
				UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
			}
			return retRow;
		}

		// Singleton nested class
		class NestedDailyBonus {
			/// <summary>
			/// Built once when the runtime initializes the nested class. The constructor is
			/// private, so no second instance can exist.
			/// </summary>
			internal static readonly DailyBonus instance = new DailyBonus();
		}
    }
}
