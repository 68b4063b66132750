/*
 * Converts the sixteen string arguments for one decor entry into fifteen typed fields: integer
 * indices and material counts, a float price, trimmed text, and a requirement list split from a
 * single cell. Each numeric cell parses on its own with the invariant culture. A bad cell logs an
 * error and leaves only that field at 0, and the constructor carries on. The fields come back out
 * as strings by position 0 to 14 or by column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


namespace Google2u{
    [System.Serializable]
	public class DecorDataRow : IGoogle2uRow {

		public int _No;		// Rec ID / No

		public int _CategoryIdx;		// Rec ID / CategoryIdx

		public int _OptionsIdx;		// Rec ID / OptionsIdx

		public string _Category;		// Text ID / Category

		public string _Options;		// Text ID / Options

		public float _Price;		// Coin / Price

		public int _Lumber;		// Int32 / Lumber

		public int _Iron;		// Int32 / Iron

		public int _Nails;		// Int32 / Nails

		public int _Brick;		// Int32 / Brick

		public int _Paint;		// Int32 / Paint

		/// <summary>
		/// A single trimmed string taken from its own cell. It is not derived from _Requirements.
		/// </summary>
		public string _RequirementsDisplayed;		// List (Text ID)/ Amount To Unlock

		/// <summary>
		/// Created empty at the start of the constructor and filled only from the Requirements
		/// cell.
		/// </summary>
		public List<string> _Requirements;		// List (Text ID)/ Requirements

		public string _Text;		// Text / Decription Text

		public string _Type;		// Text ID / Type


		public DecorDataRow(  string __STRING_ID , string __No , string __CategoryIdx , string __OptionsIdx , string __Category , string __Options , string __Price , string __Lumber , string __Iron , string __Nails , string __Brick , string __Paint , string __RequirementsDisplayed , string __Requirements , string __Text , string __Type ) {
			_Requirements = new List<string>();
			
			int __No_int;
			// NumberStyles.Float lets a whole number written as "3.0" load as 3, while "3.5"
			// fails, logs an error, and leaves _No at 0.
			if( int.TryParse( __No , NumberStyles.Float , CultureInfo.InvariantCulture , out __No_int ) ) {
				_No = __No_int;
			} else {
				Debug.LogError( "Failed To Convert _No string: " + __No + " to int" );
			}
			
			int __CategoryIdx_int;
			if( int.TryParse( __CategoryIdx , NumberStyles.Float , CultureInfo.InvariantCulture , out __CategoryIdx_int ) ) {
				_CategoryIdx = __CategoryIdx_int;
			} else {
				Debug.LogError( "Failed To Convert _CategoryIdx string: " + __CategoryIdx + " to int" );
			}
			
			int __OptionsIdx_int;
			if( int.TryParse( __OptionsIdx , NumberStyles.Float , CultureInfo.InvariantCulture , out __OptionsIdx_int ) ) {
				_OptionsIdx = __OptionsIdx_int;
			} else {
				Debug.LogError( "Failed To Convert _OptionsIdx string: " + __OptionsIdx + " to int" );
			}
			
			// Only the outer whitespace is removed, so " Wood  Fence " becomes "Wood  Fence".
			_Category = __Category.Trim();	

			_Options = __Options.Trim();	

			float __Price_float;
			// With the invariant culture, "12.5" reads as 12.5 on every device locale. A cell such
			// as "12,5" fails and leaves the price at 0.
			if( float.TryParse( __Price , NumberStyles.Float , CultureInfo.InvariantCulture , out __Price_float ) ) {
				_Price = __Price_float;
			} else {
				Debug.LogError( "Failed To Convert _Price string: " + __Price + " to float" );
			}
			
			int __Lumber_int;
			if( int.TryParse( __Lumber , NumberStyles.Float , CultureInfo.InvariantCulture , out __Lumber_int ) ) {
				_Lumber = __Lumber_int;
			} else {
				Debug.LogError( "Failed To Convert _Lumber string: " + __Lumber + " to int" );
			}
			
			int __Iron_int;
			if( int.TryParse( __Iron , NumberStyles.Float , CultureInfo.InvariantCulture , out __Iron_int ) ) {
				_Iron = __Iron_int;
			} else {
				Debug.LogError( "Failed To Convert _Iron string: " + __Iron + " to int" );
			}
			
			int __Nails_int;
			if( int.TryParse( __Nails , NumberStyles.Float , CultureInfo.InvariantCulture , out __Nails_int ) ) {
				_Nails = __Nails_int;
			} else {
				Debug.LogError( "Failed To Convert _Nails string: " + __Nails + " to int" );
			}
			
			int __Brick_int;
			if( int.TryParse( __Brick , NumberStyles.Float , CultureInfo.InvariantCulture , out __Brick_int ) ) {
				_Brick = __Brick_int;
			} else {
				Debug.LogError( "Failed To Convert _Brick string: " + __Brick + " to int" );
			}
			
			int __Paint_int;
			if( int.TryParse( __Paint , NumberStyles.Float , CultureInfo.InvariantCulture , out __Paint_int ) ) {
				_Paint = __Paint_int;
			} else {
				Debug.LogError( "Failed To Convert _Paint string: " + __Paint + " to int" );
			}
			
			_RequirementsDisplayed = __RequirementsDisplayed.Trim();	

			// Splits the trimmed cell on '|' and drops empty pieces, but does not trim each piece.
			// For example, "a | b||c" becomes "a ", " b" and "c", and an empty cell gives an empty
			// list.
			_Requirements.AddRange( __Requirements.Trim().Split( "|".ToCharArray() , StringSplitOptions.RemoveEmptyEntries ) );
			
			_Text = __Text.Trim();	

			_Type = __Type.Trim();	

			
		}
		
		public int Length
		{
			get
			{
				// Fifteen columns, matching cases 0 to 14 of GetStringDataByIndex. The first
				// constructor argument has no column.
				return 15;
			}
		}
		
		public string this[ int i ]
		{
			get
			{
				return GetStringDataByIndex( i );
			}
		}

		public string GetStringDataByIndex( int index ) {
			string a = string.Empty;
			switch (index) {
			case 0:
				a = _No.ToString();
				break;
			case 1:
				a = _CategoryIdx.ToString();
				break;
			case 2:
				a = _OptionsIdx.ToString();
				break;
			case 3:
				a = _Category.ToString();
				break;
			case 4:
				a = _Options.ToString();
				break;
			case 5:
				// The float is formatted with the current culture, so on some locales a price of
				// 12.5 reads back as "12,5".
				a = _Price.ToString();
				break;
			case 6:
				a = _Lumber.ToString();
				break;
			case 7:
				a = _Iron.ToString();
				break;
			case 8:
				a = _Nails.ToString();
				break;
			case 9:
				a = _Brick.ToString();
				break;
			case 10:
				a = _Paint.ToString();
				break;
			case 11:
				a = _RequirementsDisplayed.ToString();
				break;
			case 12:
				a = _Requirements.ToString();
				break;
			case 13:
				a = _Text.ToString();
				break;
			case 14:
				a = _Type.ToString();
				break;
			}
			return a;
		}
		/// <summary>
		/// Column names must match exactly, including case, so "price" or any name not listed
		/// returns an empty string.
		/// </summary>
		public string GetStringData( string colID ) {
			string a = string.Empty;
			switch (colID) {
			case "No":
				a = _No.ToString();
				break;
			case "CategoryIdx":
				a = _CategoryIdx.ToString();
				break;
			case "OptionsIdx":
				a = _OptionsIdx.ToString();
				break;
			case "Category":
				a = _Category.ToString();
				break;
			case "Options":
				a = _Options.ToString();
				break;
			case "Price":
				a = _Price.ToString();
				break;
			case "Lumber":
				a = _Lumber.ToString();
				break;
			case "Iron":
				a = _Iron.ToString();
				break;
			case "Nails":
				a = _Nails.ToString();
				break;
			case "Brick":
				a = _Brick.ToString();
				break;
			case "Paint":
				a = _Paint.ToString();
				break;
			case "RequirementsDisplayed":
				a = _RequirementsDisplayed.ToString();
				break;
			case "Requirements":
				a = _Requirements.ToString();
				break;
			case "Text":
				a = _Text.ToString();
				break;
			case "Type":
				a = _Type.ToString();
				break;
			}
			return a;
		}

		/// <summary>
		/// Appends one "{Name : value} " block per field in column order, leaving a trailing space,
		/// for example "{No : 1} {CategoryIdx : 0} ...".
		/// </summary>
		public override string ToString()
		{
			string a = "";
				       				   				a += "{No : " + _No.ToString() + "} ";
				       				   				a += "{CategoryIdx : " + _CategoryIdx.ToString() + "} ";
				       				   				a += "{OptionsIdx : " + _OptionsIdx.ToString() + "} ";
				       				   				a += "{Category : " + _Category.ToString() + "} ";
				       				   				a += "{Options : " + _Options.ToString() + "} ";
				       				   				a += "{Price : " + _Price.ToString() + "} ";
				       				   				a += "{Lumber : " + _Lumber.ToString() + "} ";
				       				   				a += "{Iron : " + _Iron.ToString() + "} ";
				       				   				a += "{Nails : " + _Nails.ToString() + "} ";
				       				   				a += "{Brick : " + _Brick.ToString() + "} ";
				       				   				a += "{Paint : " + _Paint.ToString() + "} ";
				       				   				a += "{RequirementsDisplayed : " + _RequirementsDisplayed.ToString() + "} ";
				       				   				a += "{Requirements : " + _Requirements.ToString() + "} ";
				       				   				a += "{Text : " + _Text.ToString() + "} ";
				       				   				a += "{Type : " + _Type.ToString() + "} ";
				       
			
			return a;
		}
	}
}
