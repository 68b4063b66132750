/*
 * Defines one row type whose constructor turns raw spreadsheet cell strings into fields. The
 * number column is parsed as an int, the condition column is split on '|' into a trimmed list, and
 * every other column is trimmed and kept as text. Values can be read back as strings by column
 * position or by column name, and Length gives the column count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

//@cond
namespace Google2u
{
	/*\
	*  This is the Row data structure class definition.
	*  Each Field is a column in your Google Spreadsheet with the same exact ID name.
	*  Array Data string format in Spreadsheet has to be ELEMENT1|ELEMENT2|ELEMENT3...
	\*/
	[System.SerializableAttribute()]
	public class EmmaDecorMovementRow : IGoogle2uRow
	{
		public int _No;
		public string _Category;
		public string _Action;
		public string _Dialog;
		public string _Destination;
		public string _Linkage;
		public List<string> _Condition;
		public string _Description;
		public string _Note;
		/// <summary>
		/// Only _No is parsed. If it fails, an error is logged and _No stays 0. Any null string
		/// argument would make the Trim or Split calls throw.
		/// </summary>
		public EmmaDecorMovementRow( string __STRING_ID, string __No, string __Category, string __Action, string __Dialog, string __Destination, string __Linkage, string __Condition, string __Description, string __Note)
		{
			_Condition = new List<string> ();
			int tryInt;
			if (int.TryParse (__No, NumberStyles.Any, CultureInfo.InvariantCulture, out tryInt)) {
				_No = tryInt;
			} else {
				Debug.LogError ("Failed To Convert _No string: " + __No + " to int");
			}
			_Category = __Category.Trim();
			_Action = __Action.Trim();
			_Dialog = __Dialog.Trim();
			_Destination = __Destination.Trim();
			_Linkage = __Linkage.Trim();
			char[] arr3 = "|".ToCharArray ();
			// For example, "A | B|" gives ["A", "B"], because empty pieces are dropped and each
			// piece is trimmed. An empty cell leaves the list empty but not null.
			string[] arrpCondition = __Condition.Split (arr3, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < arrpCondition.Length; i++) {
				_Condition.Add (arrpCondition [i].Trim());
			}
			_Description = __Description.Trim();
			_Note = __Note.Trim();
		}

		/// <summary>
		/// Matches cases 0 to 8 in GetStringDataByIndex; keep them in step when columns change.
		/// </summary>
		public int Length { get { return 9; } }

		public string this[int i]
		{
			get
			{
				return GetStringDataByIndex (i);
			}
		}

		/// <summary>
		/// Column positions follow field declaration order, from 0 (No) to 8 (Note). Any other
		/// index returns an empty string.
		/// </summary>
		public string GetStringDataByIndex (int index)
		{
			string retVal = string.Empty;
			switch (index)
			{
			case 0:
				retVal = _No.ToString();
				break;
			case 1:
				retVal = _Category.ToString();
				break;
			case 2:
				retVal = _Action.ToString();
				break;
			case 3:
				retVal = _Dialog.ToString();
				break;
			case 4:
				retVal = _Destination.ToString();
				break;
			case 5:
				retVal = _Linkage.ToString();
				break;
			case 6:
				retVal = _Condition.ToString();
				break;
			case 7:
				retVal = _Description.ToString();
				break;
			case 8:
				retVal = _Note.ToString();
				break;
			}
			return retVal;
		}

		/// <summary>
		/// Case-sensitive column names without the leading underscore; an unknown name returns an
		/// empty string.
		/// </summary>
		public string GetStringData (string colID)
		{
			string retVal = string.Empty;
			switch (colID)
			{
			case "No":
				retVal = _No.ToString();
				break;
			case "Category":
				retVal = _Category.ToString();
				break;
			case "Action":
				retVal = _Action.ToString();
				break;
			case "Dialog":
				retVal = _Dialog.ToString();
				break;
			case "Destination":
				retVal = _Destination.ToString();
				break;
			case "Linkage":
				retVal = _Linkage.ToString();
				break;
			case "Condition":
				retVal = _Condition.ToString();
				break;
			case "Description":
				retVal = _Description.ToString();
				break;
			case "Note":
				retVal = _Note.ToString();
				break;
			}
			return retVal;
		}

		public override string ToString ()
		{	
			string retVal = string.Empty;
			retVal += "{No : " + _No.ToString () + "} ";
			retVal += "{Category : " + _Category.ToString () + "} ";
			retVal += "{Action : " + _Action.ToString () + "} ";
			retVal += "{Dialog : " + _Dialog.ToString () + "} ";
			retVal += "{Destination : " + _Destination.ToString () + "} ";
			retVal += "{Linkage : " + _Linkage.ToString () + "} ";
			retVal += "{Condition : " + _Condition.ToString () + "} ";
			retVal += "{Description : " + _Description.ToString () + "} ";
			retVal += "{Note : " + _Note.ToString () + "} ";
			return retVal;
		}
	}
}
//@endcond
