using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u{
    /// <summary>
    /// One room. '|' separates list entries, ',' separates numbers, and a list cell of "-" gives an
    /// empty list. The text cells keep their "-", because callers compare against it.
    /// </summary>
    [System.Serializable]
	public class SceneInfoRow : IGoogle2uRow {

		public string _Name;		// Text / Name

		public string _Type;		// Text / Type

		public List<string> _ItemDrop;		// List (Text) / Item Drop

		public List<string> _ItemDrop2;		// List (Text) / Item Drop 2

		public List<float> _DropItemChance1;		// List (Float) / Drop Item Chance 1

		public List<float> _DropItemChance2;

		public List<float> _DropItemChance3;

		public List<float> _DropItemChance4;

		public List<float> _DropItemChance5;

		public int _UnlockStar;		// Int32 / Unlock Star

		public int _PlayerLevel;		// Int32 / Player Level

		public string _UnlockScene;		// Text / Unlock Scene

		public string _SpecialRequirementsType;		// Text / Special Requirements Type

		public List<string> _SpecialRequirements;		// List (Text) / Special Requirements

		public bool _ChallengingModeAvailable;		// Bool / Challenging Mode Available


		/// <summary>
		/// __STRING_ID is the row key and is not stored. __No and __CatOutfit are read by no one
		/// and are not stored either. A number that fails to parse is logged and left at 0.
		/// </summary>
		public SceneInfoRow(  string __STRING_ID , string __No , string __Type , string __Name , string __ItemDrop , string __ItemDrop2 , string __DropItemChance1 , string __DropItemChance2 , string __DropItemChance3 , string __DropItemChance4 , string __DropItemChance5 , string __UnlockStar , string __PlayerLevel , string __UnlockScene , string __SpecialRequirementsType , string __SpecialRequirements , string __CatOutfit , string __ChallengingModeAvailable ) {
			_Type = __Type.Trim();

			_Name = __Name.Trim();

			_ItemDrop = ParseList( __ItemDrop );
			_ItemDrop2 = ParseList( __ItemDrop2 );

			_DropItemChance1 = ParseFloats( __DropItemChance1 );
			_DropItemChance2 = ParseFloats( __DropItemChance2 );
			_DropItemChance3 = ParseFloats( __DropItemChance3 );
			_DropItemChance4 = ParseFloats( __DropItemChance4 );
			_DropItemChance5 = ParseFloats( __DropItemChance5 );

			if( !int.TryParse( __UnlockStar , NumberStyles.Float , CultureInfo.InvariantCulture , out _UnlockStar ) ) {
				Debug.LogError( "Failed To Convert _UnlockStar string: " + __UnlockStar + " to int" );
			}

			if( !int.TryParse( __PlayerLevel , NumberStyles.Float , CultureInfo.InvariantCulture , out _PlayerLevel ) ) {
				Debug.LogError( "Failed To Convert _PlayerLevel string: " + __PlayerLevel + " to int" );
			}

			_UnlockScene = __UnlockScene.Trim();

			_SpecialRequirementsType = __SpecialRequirementsType.Trim();

			_SpecialRequirements = ParseList( __SpecialRequirements );

			// bool.TryParse ignores case, so the sheet's "TRUE" parses.
			if( !bool.TryParse( __ChallengingModeAvailable , out _ChallengingModeAvailable ) ) {
				Debug.LogError( "Failed To Convert _ChallengingModeAvailable string: " + __ChallengingModeAvailable + " to bool" );
			}
		}

		static List<string> ParseList( string cell ) {
			List<string> list = new List<string>();
			foreach( string part in cell.Split( "|".ToCharArray() , StringSplitOptions.RemoveEmptyEntries ) ) {
				if( part.Trim() != "-" ) {
					list.Add( part.Trim() );
				}
			}
			return list;
		}

		static List<float> ParseFloats( string cell ) {
			List<float> list = new List<float>();
			foreach( string part in cell.Split( ",".ToCharArray() , StringSplitOptions.RemoveEmptyEntries ) ) {
				float value;
				if( float.TryParse( part , NumberStyles.Float , CultureInfo.InvariantCulture , out value ) ) {
					list.Add( value );
				} else if( part.Trim() != "-" ) {
					Debug.LogError( "Failed To Convert string: " + part + " to float" );
				}
			}
			return list;
		}

		/// <summary>
		/// Column names are case-sensitive. An unknown name, or a list column, gives an empty string.
		/// </summary>
		public string GetStringData( string colID ) {
			string a = string.Empty;
			switch (colID) {
			case "Name":
				a = _Name;
				break;
			case "Type":
				a = _Type;
				break;
			case "UnlockStar":
				a = _UnlockStar.ToString();
				break;
			case "PlayerLevel":
				a = _PlayerLevel.ToString();
				break;
			case "UnlockScene":
				a = _UnlockScene;
				break;
			case "SpecialRequirementsType":
				a = _SpecialRequirementsType;
				break;
			case "ChallengingModeAvailable":
				a = _ChallengingModeAvailable.ToString();
				break;
			}
			return a;
		}
	}
}
