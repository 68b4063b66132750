/*
 * Converts one row of string cells into a typed ID, name and patience, and hands them back as
 * strings by position or by column name. Numbers parse with the invariant culture. A failed parse
 * logs an error and leaves that field at 0, while the other fields still load.
 */
using System;
using System.Globalization;
using UnityEngine;


namespace Google2u{
    [System.Serializable]
	public class CharacterDataRow : IGoogle2uRow {

		public int _ID;		// Rec ID

		public string _Name;		// Name / Name

		public int _Patience;		// Seconds / Patience


		public CharacterDataRow(  string __STRING_ID , string __ID , string __Name , string __Patience ) {
			int __ID_int;
			// NumberStyles.Float accepts a decimal point, a leading sign and surrounding
			// whitespace. So "17.0" gives 17, but "17.5" fails and leaves _ID at 0.
			if( int.TryParse( __ID , NumberStyles.Float , CultureInfo.InvariantCulture , out __ID_int ) ) {
				_ID = __ID_int;
			} else {
				Debug.LogError( "Failed To Convert _ID string: " + __ID + " to int" );
			}
			
			_Name = __Name.Trim();	

			int __Patience_int;
			if( int.TryParse( __Patience , NumberStyles.Float , CultureInfo.InvariantCulture , out __Patience_int ) ) {
				_Patience = __Patience_int;
			} else {
				Debug.LogError( "Failed To Convert _Patience string: " + __Patience + " to int" );
			}
			
			
		}
		
		public int Length
		{
			get
			{
				// Matches cases 0 to 2 of GetStringDataByIndex. Any other index returns an empty
				// string.
				return 3;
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
				a = _ID.ToString();
				break;
			case 1:
				a = _Name.ToString();
				break;
			case 2:
				a = _Patience.ToString();
				break;
			}
			return a;
		}
		/// <summary>
		/// Column names must match exactly, including case, so "id" or an unknown name returns an
		/// empty string.
		/// </summary>
		public string GetStringData( string colID ) {
			string a = string.Empty;
			switch (colID) {
			case "ID":
				a = _ID.ToString();
				break;
			case "Name":
				a = _Name.ToString();
				break;
			case "Patience":
				a = _Patience.ToString();
				break;
			}
			return a;
		}

		public override string ToString()
		{
			string a = "";
				       				   				a += "{ID : " + _ID.ToString() + "} ";
				       				   				a += "{Name : " + _Name.ToString() + "} ";
				       				   				a += "{Patience : " + _Patience.ToString() + "} ";
				       
			
			return a;
		}
	}
}
