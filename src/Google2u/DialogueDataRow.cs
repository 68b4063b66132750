/*
 * Holds one row of a dialogue table. The constructor takes every cell as a raw string and converts
 * it to an int, bool, Vector2 or list of pipe-separated strings; the remaining cells are trimmed
 * and stored. A cell that fails to parse is reported with Debug.LogError instead of throwing, and
 * its field keeps a default value. After construction the fields can be read back as strings
 * either by column position (the indexer, bounded by Length) or by column name, and both routes
 * use the same fifteen columns in the same order.
 */
using Google2u;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Google2u
{
[System.Serializable]
	public class DialogueDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Column 0. If the cell does not parse, TryParse leaves this at 0.
		/// </summary>
		public   int _No;
		public   string _Char;
		public   string _Expression;
		public   string _Type;
		public   string _Text;
		/// <summary>
		/// Column 5. Filled in the constructor by splitting on '|', so the list starts empty rather
		/// than null.
		/// </summary>
		public   List<string> _Button_1 = new List<string>();// (string | separated)
		public   List<string> _Button_2 = new List<string>();// (string | separated)
		public   string _Arrow;
		public   string _ForceClickObject;
		public   List<string> _AppearTrigger = new List<string>();// (string | separated)
		public   string _HideTrigger;
		/// <summary>
		/// Column 11. Each component that is missing or fails to parse stays 0.
		/// </summary>
		public   Vector2 _Position;
		public   bool _AboveWindow;
		public   bool _FlipDisplay;
		public   string _SFX;

		/// <summary>
		/// Every string argument except the first is trimmed or split, so none of them may be null.
		/// The arguments are consumed in the same column order used by GetStringDataByIndex.
		/// </summary>
		public DialogueDataRow(
        string __STRING_ID,
        string __No,
        string __Char,
        string __Expression,
        string __Type,
        string __Text,
        string __Button_1,
        string __Button_2,
        string __Arrow,
        string __ForceClickObject,
        string __AppearTrigger,
        string __HideTrigger,
        string __Position,
        string __AboveWindow,
        string __FlipDisplay,
        string __SFX)
		{
		// NumberStyles.Any with the invariant culture, so a cell such as " 12 " parses as 12
		// whatever the machine's locale is.
		if (Int32.TryParse(__No,
		NumberStyles.Any,
		CultureInfo.InvariantCulture,
		out _No))
		{
		}
		else
		{
		Debug.LogError("Failed To Convert _No string: " + __No + " to int");
		}
		_Char =  __Char.Trim();
		_Expression =  __Expression.Trim();
		_Type =  __Type.Trim();
		_Text =  __Text.Trim();
		// Empty pieces are dropped before trimming. For example, "Yes||No " gives ["Yes", "No"],
		// but " | " gives two pieces that are not empty, and each becomes "" after trimming.
		string[] split_button_1 = __Button_1.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < split_button_1.Length; i++)
		{
		   _Button_1.Add(split_button_1[i].Trim());
		}
		string[] split_button_2 = __Button_2.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < split_button_2.Length; i++)
		{
		   _Button_2.Add(split_button_2[i].Trim());
		}
		_Arrow =  __Arrow.Trim();
		_ForceClickObject =  __ForceClickObject.Trim();
		// Same pipe-splitting rule as the button columns. The hide trigger below stays a single
		// trimmed string.
		string[] split_appear_trigger = __AppearTrigger.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < split_appear_trigger.Length; i++)
		{
		   _AppearTrigger.Add(split_appear_trigger[i].Trim());
		}
		_HideTrigger =  __HideTrigger.Trim();
        {
            // The separator is a comma, so each component must use '.' as its decimal mark. For
            // example, "1.5,2" gives (1.5, 2).
            string[] vectorComponents = __Position.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // A count other than two is only logged; parsing still continues. With fewer than two
            // parts the missing components stay 0, and any parts beyond two are
            // ignored.
            if (vectorComponents.Length != 2)
            {
                Debug.LogError("Incorrect number of parameters for Vector2 in " + __Position);
			}
			float[] vectorFloats = new float[2];
			for (int i = 0; i < 2 && i < vectorComponents.Length; i++)
			{
				float result;
				if (Single.TryParse(vectorComponents[i],
				NumberStyles.Any,
				CultureInfo.InvariantCulture,
				out result))
				{
				   vectorFloats[i] = result;
				}
				else
				{
				   // A component that fails to parse is logged, and its slot in vectorFloats stays
				   // 0.
				   Debug.LogError("Error parsing " + __Position + " Component: " + vectorComponents[i] + " " + "parameter " + i + " of variable _Position");
				}
			}
			_Position.x = vectorFloats[0];
			_Position.y = vectorFloats[1];
		}		if (Boolean.TryParse(__AboveWindow, out _AboveWindow))
		{
		}
		else
		{
		// Boolean.TryParse accepts "true" or "false" in any letter case. Any other text, including
		// an empty cell, leaves the field false.
		Debug.LogError("Failed To Convert _AboveWindow string: " + __AboveWindow + " to bool");
		}
		if (Boolean.TryParse(__FlipDisplay, out _FlipDisplay))
		{
		}
		else
		{
		Debug.LogError("Failed To Convert _FlipDisplay string: " + __FlipDisplay + " to bool");
		}
		_SFX =  __SFX.Trim();
		}

		/// <summary>
		/// Fixed at 15, which matches cases 0 to 14 in GetStringDataByIndex. This count must change
		/// whenever a column is added or removed.
		/// </summary>
		public int Length
		{
		   get
		   {
			 return 15;
		   }
		}

		/// <summary>
		/// Read-only. It gives the same result as GetStringDataByIndex for the same index.
		/// </summary>
		public string this[ int i ]
		{
		   get
		   {
			 return GetStringDataByIndex( i );
		   }
		}

		/// <summary>
		/// An index outside 0 to 14 matches no case and returns an empty string. For example, index
		/// 11 returns the Vector2's own ToString text.
		/// </summary>
		public  string GetStringDataByIndex( int index )
		{
		   string result = string.Empty;
		   switch ( index )
		   {
		   case 0:
			 result = _No.ToString();
			 break;
		   case 1:
			 result = _Char.ToString();
			 break;
		   case 2:
			 result = _Expression.ToString();
			 break;
		   case 3:
			 result = _Type.ToString();
			 break;
		   case 4:
			 result = _Text.ToString();
			 break;
		   case 5:
			 result = _Button_1.ToString();
			 break;
		   case 6:
			 result = _Button_2.ToString();
			 break;
		   case 7:
			 result = _Arrow.ToString();
			 break;
		   case 8:
			 result = _ForceClickObject.ToString();
			 break;
		   case 9:
			 result = _AppearTrigger.ToString();
			 break;
		   case 10:
			 result = _HideTrigger.ToString();
			 break;
		   case 11:
			 result = _Position.ToString();
			 break;
		   case 12:
			 result = _AboveWindow.ToString();
			 break;
		   case 13:
			 result = _FlipDisplay.ToString();
			 break;
		   case 14:
			 result = _SFX.ToString();
			 break;
		   }
		   return result;
		}
		/// <summary>
		/// The column name must match exactly, with case and no leading underscore, such as
		/// "HideTrigger". Any other name returns an empty string.
		/// </summary>
		public  string GetStringData( string colID)
		{
		   string result = string.Empty;
		   switch ( colID )
		   {
		   case "No":
			 result = _No.ToString();
			 break;
		   case "Char":
			 result = _Char.ToString();
			 break;
		   case "Expression":
			 result = _Expression.ToString();
			 break;
		   case "Type":
			 result = _Type.ToString();
			 break;
		   case "Text":
			 result = _Text.ToString();
			 break;
		   case "Button_1":
			 result = _Button_1.ToString();
			 break;
		   case "Button_2":
			 result = _Button_2.ToString();
			 break;
		   case "Arrow":
			 result = _Arrow.ToString();
			 break;
		   case "ForceClickObject":
			 result = _ForceClickObject.ToString();
			 break;
		   case "AppearTrigger":
			 result = _AppearTrigger.ToString();
			 break;
		   case "HideTrigger":
			 result = _HideTrigger.ToString();
			 break;
		   case "Position":
			 result = _Position.ToString();
			 break;
		   case "AboveWindow":
			 result = _AboveWindow.ToString();
			 break;
		   case "FlipDisplay":
			 result = _FlipDisplay.ToString();
			 break;
		   case "SFX":
			 result = _SFX.ToString();
			 break;
		   }
		   return result;
		}
		/// <summary>
		/// Builds one "{Name : value} " entry per column, in column order, so the result ends with
		/// a trailing space.
		/// </summary>
		public     override string ToString()
		{
		   string result = string.Empty;
		   result += "{" + "No" + " : " + _No.ToString() + "} ";
		   result += "{" + "Char" + " : " + _Char.ToString() + "} ";
		   result += "{" + "Expression" + " : " + _Expression.ToString() + "} ";
		   result += "{" + "Type" + " : " + _Type.ToString() + "} ";
		   result += "{" + "Text" + " : " + _Text.ToString() + "} ";
		   result += "{" + "Button_1" + " : " + _Button_1.ToString() + "} ";
		   result += "{" + "Button_2" + " : " + _Button_2.ToString() + "} ";
		   result += "{" + "Arrow" + " : " + _Arrow.ToString() + "} ";
		   result += "{" + "ForceClickObject" + " : " + _ForceClickObject.ToString() + "} ";
		   result += "{" + "AppearTrigger" + " : " + _AppearTrigger.ToString() + "} ";
		   result += "{" + "HideTrigger" + " : " + _HideTrigger.ToString() + "} ";
		   result += "{" + "Position" + " : " + _Position.ToString() + "} ";
		   result += "{" + "AboveWindow" + " : " + _AboveWindow.ToString() + "} ";
		   result += "{" + "FlipDisplay" + " : " + _FlipDisplay.ToString() + "} ";
		   result += "{" + "SFX" + " : " + _SFX.ToString() + "} ";
		   return result;
		}

	}
}
