using System;
using System.Globalization;
using UnityEngine;


namespace Google2u{
    /// <summary>
    /// One player level. A cell that fails to parse is logged and left at 0, and the row is still
    /// built.
    /// </summary>
    [System.Serializable]
	public class PlayerLevelRow : IGoogle2uRow {

		public int _Exp;		// Int32 / Exp

		public string _Reward;		// Text / Reward


		/// <summary>
		/// __STRING_ID is the row key and is not stored. A null text argument makes Trim throw.
		/// </summary>
		public PlayerLevelRow(  string __STRING_ID , string __Exp , string __Reward ) {
			int __Exp_int;
			if( int.TryParse( __Exp , NumberStyles.Float , CultureInfo.InvariantCulture , out __Exp_int ) ) {
				_Exp = __Exp_int;
			} else {
				Debug.LogError( "Failed To Convert _Exp string: " + __Exp + " to int" );
			}

			_Reward = __Reward.Trim();
		}

		/// <summary>
		/// Column names are case-sensitive. An unknown name gives an empty string.
		/// </summary>
		public string GetStringData( string colID ) {
			string a = string.Empty;
			switch (colID) {
			case "Exp":
				a = _Exp.ToString();
				break;
			case "Reward":
				a = _Reward;
				break;
			}
			return a;
		}
	}
}
