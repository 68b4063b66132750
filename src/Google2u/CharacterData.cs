/*
 * Holds a fixed table of seventeen character rows as one shared instance and looks rows up by
 * rowIds value or by rowIds name. The private constructor fills Rows in a set order. Every lookup
 * casts a rowIds value to int and uses it as the list index, so the rowIds order, the rowNames
 * order and the Add order must stay the same. Lookups by name that fail log an error and return
 * null instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Google2u{
    public sealed class CharacterData : IGoogle2uDB {

		public string[] rowNames = new string[] { "cust1" , "cust2" , "cust3" , "cust4" , "cust5" , "cust6" , "cust7" , "cust8" , "cust9" , "cust10" , "cust11" , "cust12" , "cust13" , "cust14" , "cust15" , "cust16" , "cust17" , };
		public List<CharacterDataRow> Rows = new List<CharacterDataRow>();
	
		// Singleton instance - use CharacterData.Instance to access public methods and members
		public static CharacterData Instance { get { return NestedCharacterData.instance; } }

		// These are the row ids
		public enum rowIds {
			 /// <summary>
			 /// Ordinals run 0 to 16 and double as Rows positions. For example, cust13 is ordinal
			 /// 12, so it selects the row whose ID is 20, not 13.
			 /// </summary>
			 cust1				,cust2				,cust3				,cust4				,cust5				,cust6				,cust7				,cust8				,cust9				,cust10				,cust11				,cust12				,cust13				,cust14				,cust15				,cust16				,cust17				,		}


		/*
		*   Constructor. Initializes the rows.
		*/
		private CharacterData(){		
			// The Add order must match rowIds. Inserting or reordering a row here shifts the row
			// that every later enum value selects.
			Rows.Add(new CharacterDataRow	(	"cust1"	,	 "1"	,	 "Little Boy"	,	 "17"	)	);
			Rows.Add(new CharacterDataRow	(	"cust2"	,	 "2"	,	 "Actor"	,	 "19"	)	);
			Rows.Add(new CharacterDataRow	(	"cust3"	,	 "3"	,	 "Business Woman"	,	 "20"	)	);
			Rows.Add(new CharacterDataRow	(	"cust4"	,	 "4"	,	 "Business Man"	,	 "21"	)	);
			Rows.Add(new CharacterDataRow	(	"cust5"	,	 "5"	,	 "Grandma"	,	 "18"	)	);
			Rows.Add(new CharacterDataRow	(	"cust6"	,	 "6"	,	 "Scientist"	,	 "18"	)	);
			Rows.Add(new CharacterDataRow	(	"cust7"	,	 "7"	,	 "Little Girl"	,	 "17"	)	);
			Rows.Add(new CharacterDataRow	(	"cust8"	,	 "8"	,	 "African American"	,	 "22"	)	);
			Rows.Add(new CharacterDataRow	(	"cust9"	,	 "9"	,	 "Rich Woman"	,	 "23"	)	);
			Rows.Add(new CharacterDataRow	(	"cust10"	,	 "10"	,	 "Rich Man"	,	 "24"	)	);
			Rows.Add(new CharacterDataRow	(	"cust11"	,	 "11"	,	 "Korean"	,	 "25"	)	);
			Rows.Add(new CharacterDataRow	(	"cust12"	,	 "12"	,	 "Sportsman"	,	 "20"	)	);
			Rows.Add(new CharacterDataRow	(	"cust13"	,	 "20"	,	 "Attorney"	,	 "17"	)	);
			Rows.Add(new CharacterDataRow	(	"cust14"	,	 "21"	,	 "Famous Model"	,	 "14"	)	);
			Rows.Add(new CharacterDataRow	(	"cust15"	,	 "22"	,	 "Mayor"	,	 "15"	)	);
			Rows.Add(new CharacterDataRow	(	"cust16"	,	 "23"	,	 "Novelist"	,	 "18"	)	);
			Rows.Add(new CharacterDataRow	(	"cust17"	,	 "24"	,	 "Rich Prince"	,	 "19"	)	);
									}

	
		// Gets the row
		public IGoogle2uRow GetGenRow(string in_RowString ) {
			IGoogle2uRow retRow = null;
			try {
				// Enum.Parse is case-sensitive here, so "Cust1" fails. A numeric string also
				// parses: "5" gives ordinal 5 and returns cust6's row. A number outside 0 to 16
				// makes the list indexer throw ArgumentOutOfRangeException, and a null string
				// throws ArgumentNullException. Both derive from ArgumentException, so they are
				// also logged and yield null.
				retRow = this.Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}catch( ArgumentException ) {
				UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
			}
			return retRow; 
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID ) {
			IGoogle2uRow retRow = null;
			try {
				retRow = this.Rows[(int)in_RowID];
			} catch( KeyNotFoundException e){
				UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message );
			}
			return retRow; 
		}

		public CharacterDataRow GetRow(rowIds in_RowID ) {
			CharacterDataRow retRow = null;
			try {
				retRow = this.Rows[(int)in_RowID];
			} catch( KeyNotFoundException e){
				UnityEngine.Debug.LogError( in_RowID + " not found: " + e.Message );
			}
			return retRow; 
		}


		public CharacterDataRow GetRow(string in_RowString ) {
			CharacterDataRow retRow = null;
			try {
				retRow = this.Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			} catch( ArgumentException ) {
				UnityEngine.Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
			}
			return retRow;
		}

		// Singleton nested class
		class NestedCharacterData {
			/// <summary>
			/// The constructor is private, so this field holds the only instance. It is built once,
			/// when the runtime initializes the nested class.
			/// </summary>
			internal static readonly CharacterData instance = new CharacterData();
		}
    }
}
