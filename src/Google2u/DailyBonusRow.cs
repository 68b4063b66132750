/*
 * Turns the cells of one daily reward row into a day number, a reward type, a reward name and an
 * amount, and hands them back as strings by position or by column name. Integers parse with the
 * invariant culture. A failed parse logs an error and leaves that field at 0, while the remaining
 * fields still load.
 */
using System;
using System.Globalization;
using UnityEngine;


namespace Google2u{
    [System.Serializable]
	public class DailyBonusRow : IGoogle2uRow {

		public int _Day;		// Rec ID / Day

		public string _RewardType;		// Asset ID / RewardType

		public string _Reward;		// Asset ID / Reward

		public int _Amount;		// Rec ID / Amount


		public DailyBonusRow(  string __STRING_ID , string __Day , string __RewardType , string __Reward , string __Amount ) {
			int __Day_int;
			if( int.TryParse( __Day , NumberStyles.Float , CultureInfo.InvariantCulture , out __Day_int ) ) {
				_Day = __Day_int;
			} else {
				Debug.LogError( "Failed To Convert _Day string: " + __Day + " to int" );
			}
			
			// Text cells are trimmed at both ends, so " gem " is stored as "gem".
			_RewardType = __RewardType.Trim();	

			_Reward = __Reward.Trim();	

			int __Amount_int;
			if( int.TryParse( __Amount , NumberStyles.Float , CultureInfo.InvariantCulture , out __Amount_int ) ) {
				_Amount = __Amount_int;
			} else {
				Debug.LogError( "Failed To Convert _Amount string: " + __Amount + " to int" );
			}
			
			
		}
		
		public int Length
		{
			get
			{
				// Four columns, matching indices 0 to 3 of GetStringDataByIndex: Day, RewardType,
				// Reward and Amount.
				return 4;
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
				a = _Day.ToString();
				break;
			case 1:
				a = _RewardType.ToString();
				break;
			case 2:
				a = _Reward.ToString();
				break;
			case 3:
				a = _Amount.ToString();
				break;
			}
			return a;
		}
		/// <summary>
		/// Column names must match exactly, so "day" or an unknown name returns an empty string.
		/// </summary>
		public string GetStringData( string colID ) {
			string a = string.Empty;
			switch (colID) {
			case "Day":
				a = _Day.ToString();
				break;
			case "RewardType":
				a = _RewardType.ToString();
				break;
			case "Reward":
				a = _Reward.ToString();
				break;
			case "Amount":
				a = _Amount.ToString();
				break;
			}
			return a;
		}

		/// <summary>
		/// Produces, for example, "{Day : 1} {RewardType : Gem} {Reward : gem} {Amount : 1} ", with
		/// a trailing space after the last block.
		/// </summary>
		public override string ToString()
		{
			string a = "";
				       				   				a += "{Day : " + _Day.ToString() + "} ";
				       				   				a += "{RewardType : " + _RewardType.ToString() + "} ";
				       				   				a += "{Reward : " + _Reward.ToString() + "} ";
				       				   				a += "{Amount : " + _Amount.ToString() + "} ";
				       
			
			return a;
		}
	}
}
