/*
 * Holds a fixed table of 35 dialogue-event rows, built in code from spreadsheet-style strings and
 * exposed through one lazily created shared instance. Each DialogueEventDataRow constructor parses
 * its raw cell strings into typed fields and splits the pipe-separated requirement cell into a
 * list. When a number or bool will not parse, it logs an error and keeps the field's default.
 * DialogueEventData's private constructor adds the rows in a fixed order, so a row's position in
 * Rows, its rowIds value and its rowNames entry all refer to the same row. Callers go through
 * Instance, then GetRow or GetGenRow, by enum value or by name string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

//@cond
/*****************************
This is pseudo static class. It uses NestedDialogueEventData singleton pattern to make it thread safe and lazy loaded.
*******************************/

namespace Google2u
{
	/*\
	*  This is the Row data structure class definition.
	*  Each Field is a column in your Google Spreadsheet with the same exact ID name.
	*  Array Data string format in Spreadsheet has to be ELEMENT1|ELEMENT2|ELEMENT3...
	\*/
	[System.SerializableAttribute()]
	public class DialogueEventDataRow : IGoogle2uRow
	{
		public int _Id;
		public string _Events;
		public List<string> _Requirement;
		public int _DialogueStart;
		public int _DialogueEnd;
		public bool _Skippable;
		/// <summary>
		/// Each typed field is filled from its matching string argument. A failed int or bool parse
		/// only logs an error, so that field stays at its default of 0 or false and construction
		/// still finishes. The first argument is not stored in any field.
		/// </summary>
		public DialogueEventDataRow( string __STRING_ID, string __Id, string __Events, string __Requirement, string __DialogueStart, string __DialogueEnd, string __Skippable)
		{
			// The list is created before any parsing, so _Requirement is never null, even when the
			// requirement cell holds no entries.
			_Requirement = new List<string> ();
			int tryInt;
			// NumberStyles.Any with the invariant culture allows surrounding whitespace, a sign
			// and group separators, and reads the same on every device locale; for example " 11 "
			// gives 11.
			if (int.TryParse (__Id, NumberStyles.Any, CultureInfo.InvariantCulture, out tryInt)) {
				_Id = tryInt;
			} else {
				Debug.LogError ("Failed To Convert _Id string: " + __Id + " to int");
			}
			_Events = __Events.Trim();
			char[] arr2 = "|".ToCharArray ();
			// Splits on '|' and drops empty pieces, then trims each piece. For example,
			// "Dialogue_Shown:0|CurrentScene:OpeningScene" gives two entries, and "" or "||" gives
			// an empty list. The text around each ':' is kept as it is and not split further here.
			string[] arrpRequirement = __Requirement.Split (arr2, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < arrpRequirement.Length; i++) {
				_Requirement.Add (arrpRequirement [i].Trim());
			}
			if (int.TryParse (__DialogueStart, NumberStyles.Any, CultureInfo.InvariantCulture, out tryInt)) {
				_DialogueStart = tryInt;
			} else {
				Debug.LogError ("Failed To Convert _DialogueStart string: " + __DialogueStart + " to int");
			}
			if (int.TryParse (__DialogueEnd, NumberStyles.Any, CultureInfo.InvariantCulture, out tryInt)) {
				_DialogueEnd = tryInt;
			} else {
				Debug.LogError ("Failed To Convert _DialogueEnd string: " + __DialogueEnd + " to int");
			}
			bool tryBool;
			// bool.TryParse ignores case and surrounding whitespace, so the table's "TRUE" and
			// "FALSE" parse to true and false.
			if (bool.TryParse (__Skippable, out tryBool)) {
				_Skippable = tryBool;
			} else {
				Debug.LogError ("Failed To Convert _Skippable string: " + __Skippable + " to bool");
			}
		}

		/// <summary>
		/// Column count; it matches cases 0 to 5 in GetStringDataByIndex and must change together
		/// with them if a column is added.
		/// </summary>
		public int Length { get { return 6; } }

		public string this[int i]
		{
			get
			{
				return GetStringDataByIndex (i);
			}
		}

		/// <summary>
		/// Maps a column position to its value as a string, in declaration order from 0 (Id) to 5
		/// (Skippable). Any index outside 0 to 5 falls through the switch and returns an empty
		/// string instead of throwing.
		/// </summary>
		public string GetStringDataByIndex (int index)
		{
			string retVal = string.Empty;
			switch (index)
			{
			case 0:
				retVal = _Id.ToString();
				break;
			case 1:
				retVal = _Events.ToString();
				break;
			case 2:
				retVal = _Requirement.ToString();
				break;
			case 3:
				retVal = _DialogueStart.ToString();
				break;
			case 4:
				retVal = _DialogueEnd.ToString();
				break;
			case 5:
				retVal = _Skippable.ToString();
				break;
			}
			return retVal;
		}
		
		/// <summary>
		/// Matches colID case-sensitively against the column names without their leading
		/// underscore, so "Id" works but "id" or "_Id" returns an empty string.
		/// </summary>
		public string GetStringData (string colID)
		{
			string retVal = string.Empty;
			switch (colID)
			{
			case "Id":
				retVal = _Id.ToString();
				break;
			case "Events":
				retVal = _Events.ToString();
				break;
			case "Requirement":
				retVal = _Requirement.ToString();
				break;
			case "DialogueStart":
				retVal = _DialogueStart.ToString();
				break;
			case "DialogueEnd":
				retVal = _DialogueEnd.ToString();
				break;
			case "Skippable":
				retVal = _Skippable.ToString();
				break;
			}
			return retVal;
		}

		/// <summary>
		/// Builds one line of "{Name : value} " pairs in column order, for example "{Id : 0}
		/// {Events : HOG_Tutorial_1} ...", and it ends with a trailing space.
		/// </summary>
		public override string ToString ()
		{	
			string retVal = string.Empty;
			retVal += "{Id : " + _Id.ToString () + "} ";
			retVal += "{Events : " + _Events.ToString () + "} ";
			retVal += "{Requirement : " + _Requirement.ToString () + "} ";
			retVal += "{DialogueStart : " + _DialogueStart.ToString () + "} ";
			retVal += "{DialogueEnd : " + _DialogueEnd.ToString () + "} ";
			retVal += "{Skippable : " + _Skippable.ToString () + "} ";
			return retVal;
		}
	}

	/*\
	*  This is the Database structure class definition.
	\*/
	public sealed class DialogueEventData : IGoogle2uDB
	{
		/// <summary>
		/// Listed in the same order as rowIds and as the rows added in the constructor, so entry k
		/// names the row at Rows[k].
		/// </summary>
		public string[] rowNames = new string[] { "row1", "row2", "row3", "row4", "row5", "row6", "row7", "row8", "row9", "row10", "row11", "row12", "row13", "row14", "row15", "row16", "row17", "row18", "row19", "row20", "row21", "row22", "row23", "row24", "row25", "row26", "row27", "row28", "row29", "row30", "row31", "row32", "row33", "row34", "row35"};
		
		public List<DialogueEventDataRow> Rows = new List<DialogueEventDataRow> ();
		
		/// <summary>
		/// Each member's numeric value, row1 = 0 up to row35 = 34, is used directly as an index
		/// into Rows. Reordering or inserting members without doing the same to the Rows.Add calls
		/// would make lookups return the wrong row.
		/// </summary>
		public enum rowIds
		{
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
			row11,
			row12,
			row13,
			row14,
			row15,
			row16,
			row17,
			row18,
			row19,
			row20,
			row21,
			row22,
			row23,
			row24,
			row25,
			row26,
			row27,
			row28,
			row29,
			row30,
			row31,
			row32,
			row33,
			row34,
			row35,
		};

		/// <summary>
		/// Private, so the only instance is the one built by the nested holder class. Each row's Id
		/// equals its list position (row1 has Id 0). The DialogueStart to DialogueEnd ranges run on
		/// without gaps, each starting one past the previous end (1-10, 11-46, 47-55, ...). Only
		/// the second row is Skippable. Requirement tokens such as CHECK_FROM_CODE or ALWAYS_LOCKED
		/// are stored as plain strings.
		/// </summary>
		private DialogueEventData ()
		{
			Rows.Add (new DialogueEventDataRow ("row1", "0", "HOG_Tutorial_1", "CurrentScene:HiddenObjectScene", "1", "10", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row2", "1", "Game_Opening", "Dialogue_Shown:0|CurrentScene:OpeningScene", "11", "46", "TRUE"));
			Rows.Add (new DialogueEventDataRow ("row3", "2", "Map_Tutorial", "Dialogue_Shown:1|CurrentScene:LevelSelectScene", "47", "55", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row4", "3", "HOG_Tutorial_2", "GAME_LEVEL:= 1|CurrentScene:HiddenObjectScene", "56", "59", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row5", "4", "Decor_Tutorial_1", "GAME_LEVEL:= 2|Dialogue_Shown:3|CurrentScene:LevelSelectScene", "60", "77", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row6", "5", "Decor_Tutorial_2", "CHECK_FROM_CODE|Dialogue_Shown:4|CurrentScene:HomeScene", "78", "81", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row7", "6", "MaterialsM3_Tutorial", "Dialogue_Shown:5|CurrentScene:Match3Scene|Match3_Mode:Material", "82", "87", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row8", "7", "Mastery_Tutorial", "CHECK_FROM_CODE|total_mastery_star:>= 1|CurrentScene:HiddenObjectScene", "88", "91", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row9", "8", "Ryan_Events_1", "Dialogue_Shown:7|CurrentScene:HomeScene|Quest_Completed:88", "92", "105", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row10", "9", "Ryan_Events_2", "Dialogue_Shown:8|CurrentScene:HomeScene|Quest_Completed:92", "106", "120", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row11", "10", "PetEvent_1", "Dialogue_Shown:4|CurrentScene:HomeScene|Quest_Completed:24", "121", "132", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row12", "11", "PetEvent_2", "Dialogue_Shown:10|CurrentScene:HomeScene|Quest_Completed:33", "133", "142", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row13", "12", "PetEvent_3", "Dialogue_Shown:11|CurrentScene:HomeScene|Quest_Completed:34", "143", "165", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row14", "13", "Match3Hex_Tutorial", "CurrentScene:Match3HexaScene", "166", "175", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row15", "14", "Solitaire_Tutorial", "CurrentScene:SolitaireScene", "176", "184", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row16", "15", "M3Drop_Tutorial", "CurrentScene:Match3Scene|Match3_Mode:Drop", "185", "190", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row17", "16", "Onet_Tutorial", "CurrentScene:OnetScene", "191", "199", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row18", "17", "Storage_Tutorial", "CHECK_FROM_CODE|CurrentScene:LevelSelectScene", "200", "208", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row19", "18", "Hint_Purchase_Tutorial", "CHECK_FROM_CODE|CurrentScene:HiddenObjectScene", "209", "215", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row20", "19", "Energy_Purchase_Tutorial", "CHECK_FROM_CODE|Dialogue_Shown:17|CurrentScene:LevelSelectScene|features_unlocked:Shop|player_level:>= 5", "216", "232", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row21", "20", "IAP_Promo", "CHECK_FROM_CODE|CurrentScene:LevelSelectScene", "233", "251", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row22", "21", "Hint_Promo", "CHECK_FROM_CODE|CurrentScene:LevelSelectScene|quest_completed:37|player_level:>= 5", "252", "258", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row23", "22", "Halloween_Intro", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|Quest_Completed:34|Game_Version:1.0.10", "259", "273", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row24", "23", "Halloween_Costume", "ALWAYS_LOCKED|CurrentScene:HomeScene|Dialogue_Shown:22|Game_Version:1.0.10|Quest_Completed:116", "274", "283", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row25", "24", "Halloween_Candy", "ALWAYS_LOCKED|CurrentScene:HiddenObjectScene|Dialogue_Shown:22|Game_Version:1.0.10", "284", "288", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row26", "25", "Halloween_Tree", "ALWAYS_LOCKED|CurrentScene:HomeScene|Dialogue_Shown:22|Game_Version:1.0.10|Quest_Completed:116", "289", "296", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row27", "26", "Halloween_EventComplete", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|Dialogue_Shown:22|Game_Version:1.0.10|Quest_Completed:120", "297", "310", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row28", "27", "Thanksgiving_Intro", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|Dialogue_Shown:22", "311", "319", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row29", "28", "Rory_Meetup", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|Quest_Completed:135|Dialogue_Shown:22", "320", "328", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row30", "29", "Complete_Rory_Task", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|Quest_Completed:136|Dialogue_Shown:22", "329", "338", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row31", "30", "Thanksgiving_Dinner", "ALWAYS_LOCKED|CurrentScene:HomeScene|Dialogue_Shown:29|Quest_Completed:136", "339", "342", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row32", "31", "Thanksgiving_EventComplete", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|Dialogue_Shown:30|Quest_Completed:175", "343", "350", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row33", "32", "Christmas_Intro", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|CurrentScene:DISABLED", "351", "366", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row34", "33", "Christmas_Ticket_Info", "ALWAYS_LOCKED|CurrentScene:HomeScene|Dialogue_Shown:32|Quest_Completed:201", "367", "380", "FALSE"));
			Rows.Add (new DialogueEventDataRow ("row35", "34", "Christmas_Ending", "ALWAYS_LOCKED|CurrentScene:LevelSelectScene|Dialogue_Shown:32|Quest_Completed:218", "381", "392", "FALSE"));
		}

		#region NestedDialogueEventData
		/// <summary>
		/// Holder for the single instance. The runtime runs its static initializer on first access
		/// to this nested type, and only once even under concurrent access. That is what builds all
		/// 35 rows the first time Instance is read, and not earlier.
		/// </summary>
		class NestedDialogueEventData
		{
			// Explicit static constructor to tell C# compiler
			// not to mark type as beforefieldinit
			static NestedDialogueEventData ()
			{
			}

			internal static readonly DialogueEventData instance = new DialogueEventData ();
		}

		/// <summary>
		/// Thread and performance safe method for creating a singleton class.
		/// Will not get initialized until most first accessed.
		/// </summary>
		/// <value>The instance.</value>
		public static DialogueEventData Instance {
			get {
				return NestedDialogueEventData.instance;
			}
		}
		#endregion NestedDialogueEventData

		/// <summary>
		/// Returns generic Row data as parent class type, using a string to search.
		/// </summary>
		/// <returns>A generic IGoogle2uRow, null if it does not exist</returns>
		/// <param name="in_RowString">row string key</param>
		public IGoogle2uRow GetGenRow (string in_RowString)
		{
			// Enum.Parse matches the name case-sensitively, and the result is used as a list
			// index: "row3" becomes 2 and returns Rows[2]. An unknown or null name raises an
			// ArgumentException-derived error that is caught here. A numeric string past the last
			// row, such as "40", parses to 40 and then fails on the list index with
			// ArgumentOutOfRangeException, which is also caught. Each of these logs an error and
			// returns null.
			IGoogle2uRow dataRow = null;
			try {
				dataRow = Rows[(int)System.Enum.Parse (typeof(rowIds), in_RowString)];
			} catch (System.ArgumentException) {
				Debug.LogError (in_RowString + " is not a member of the rowIds enumeration.");
			}
			return dataRow;
		}

		/// <summary>
		/// Returns generic Row data as parent class type, using an Enum to search
		/// </summary>
		/// <returns>A generic IGoogle2uRow, null if it does not exist</returns>
		/// <param name="in_RowID">row Enum key</param>
		public IGoogle2uRow GetGenRow (rowIds in_RowID)
		{
			IGoogle2uRow dataRow = null;
			try {
				// The enum value's number is the list index, so row1 reads Rows[0].
				dataRow = Rows[(int)in_RowID];
			} catch (KeyNotFoundException e) {
				Debug.LogError (in_RowID + " not found: " + e.Message);
			}
			return dataRow;
		}


		/// <summary>
		/// Returns Row data mapped to DataRow type, using an Enum to search.
		/// </summary>
		/// <returns>A DataRow, null if no matching Enum row</returns>
		/// <param name="in_RowID">row Enum key</param>
		public DialogueEventDataRow GetRow (rowIds in_RowID)
		{
			// Same index mapping as the enum overload of GetGenRow, but it returns the concrete
			// row type, so callers can read fields such as _DialogueStart without casting.
			DialogueEventDataRow dataRow = null;
			try {
				dataRow = Rows[(int)in_RowID];
			} catch (KeyNotFoundException e) {
				Debug.LogError (in_RowID + " not found: " + e.Message);
			}
			return dataRow;
		}
		
		/// <summary>
		/// Returns Row data mapped to DataRow type, using a string to search.
		/// </summary>
		/// <returns>A DataRow, null if no matching Enum row.</returns>
		/// <param name="in_RowString">row string key</param>
		public DialogueEventDataRow GetRow (string in_RowString)
		{
			DialogueEventDataRow dataRow = null;
			try {
				// Same name-to-index path as the string overload of GetGenRow, with the same
				// handling of unknown names, but it returns the concrete row type.
				dataRow = Rows[(int)System.Enum.Parse (typeof(rowIds), in_RowString)];
			} catch (System.ArgumentException) {
				Debug.LogError (in_RowString + " is not a member of the rowIds enumeration.");
			}
			return dataRow;
		}

	}
}
//@endcond
