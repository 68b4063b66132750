/*
 * Holds a fixed table of special-offer rows built from string cells and gives access to it through
 * one shared instance. Each SpecialOfferDataRow constructor turns its cells into typed fields:
 * numbers through invariant-culture TryParse, text by trimming, and pipe-separated cells into
 * lists. SpecialOfferData builds all eight rows in its private constructor, through a nested
 * holder class that Instance reads. Callers look up a row by a rowIds value or its name, whose
 * ordinal is the index into Rows, and can read any cell back as a string by column index or column
 * name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
 
namespace Google2u
{
	/// <summary>
	/// One offer's cells converted to typed fields; the fields are public and serializable, so they
	/// can be changed after construction.
	/// </summary>
	[Serializable]
	public class SpecialOfferDataRow : IGoogle2uRow
	{
		public int _OfferID;
		public string _ButtonID;
		/// <summary>
		/// Conditions from the pipe-separated requirement cell, one trimmed entry each; the list is
		/// empty when the cell is empty or holds only pipes.
		/// </summary>
		public List<string> _Requirement;
		public float _Duration;
		public string _Description;
		public string _Headline;
		public float _RestockDuration;
		public string _PrefabName;
		public string _PurchaseID;
		public string _Name;
		public string _TextureName;
		public int _Price;
		public float _PriceBefore;
		public List<string> _Rewards;
		
		/// <summary>
		/// Every argument must be non-null, because each is trimmed or split without a check. A
		/// cell that fails to parse leaves its field at 0 and logs an error, and the rest of the
		/// row is still filled.
		/// </summary>
		public SpecialOfferDataRow(
				string __STRING_ID,
				string __OfferID,
				string __ButtonID,
				string __Requirement,
				string __Duration,
				string __Description,
				string __Headline,
				string __RestockDuration,
				string __PrefabName,
				string __PurchaseID,
				string __Name,
				string __TextureName,
				string __Price,
				string __PriceBefore,
				string __Rewards)
		{
			_Requirement = new List<string>();
			_Rewards = new List<string>();
			
			int temp0;
			// NumberStyles.Any with the invariant culture accepts surrounding white space, signs,
			// '.' as decimal point and ',' as group separator, so "1,000" gives 1000 whatever the
			// device locale is.
			if ( int.TryParse(__OfferID, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp0) ) 
			{
				_OfferID = (int)temp0;
			}
			else
			{
				Debug.LogError("Failed To Convert _OfferID string: "+__OfferID+" to int");
			}
			
			_ButtonID = __ButtonID.Trim();
			
			
				// RemoveEmptyEntries drops empty pieces before trimming, so "player_level:>=
				// 9|total_days_played:>= 1|quest_completed:37" gives three entries and "" gives
				// none; a piece of only spaces is kept and trimmed to an empty string.
				string[] temp1 = __Requirement.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < temp1.Length; i++)
				{
					_Requirement.Add(temp1[i].Trim());
				}
			
			float temp2;
			// Float cells such as "0.5" and "24" parse the same on every locale because the
			// invariant culture is used.
			if ( float.TryParse(__Duration, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp2) ) 
			{
				_Duration = (float)temp2;
			}
			else
			{
				Debug.LogError("Failed To Convert _Duration string: "+__Duration+" to float");
			}
			
			_Description = __Description.Trim();
			
			_Headline = __Headline.Trim();
			
			float temp5;
			if ( float.TryParse(__RestockDuration, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp5) ) 
			{
				_RestockDuration = (float)temp5;
			}
			else
			{
				Debug.LogError("Failed To Convert _RestockDuration string: "+__RestockDuration+" to float");
			}
			
			_PrefabName = __PrefabName.Trim();
			
			_PurchaseID = __PurchaseID.Trim();
			
			_Name = __Name.Trim();
			
			_TextureName = __TextureName.Trim();
			
			int temp9;
			// An int cell with a nonzero fractional part, such as "3.5", fails here and leaves
			// _Price at 0.
			if ( int.TryParse(__Price, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp9) ) 
			{
				_Price = (int)temp9;
			}
			else
			{
				Debug.LogError("Failed To Convert _Price string: "+__Price+" to int");
			}
			
			float temp10;
			if ( float.TryParse(__PriceBefore, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp10) ) 
			{
				_PriceBefore = (float)temp10;
			}
			else
			{
				Debug.LogError("Failed To Convert _PriceBefore string: "+__PriceBefore+" to float");
			}
			
				// Same split as the requirements: "3000 money|30 gem|30 magnifier" becomes three
				// entries, each still holding the amount and item name in one string.
				string[] temp11 = __Rewards.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < temp11.Length; i++)
				{
					_Rewards.Add(temp11[i].Trim());
				}
			
		}
		
		/// <summary>
		/// Fixed at 14, the number of cases in GetStringDataByIndex (0 to 13); the row-id cell is
		/// not counted.
		/// </summary>
		public int            Length    {get {return 14;}}
		public String this[int i]       {get {return (GetStringDataByIndex(i));}}
		
		/// <summary>
		/// Indices outside 0 to 13 fall through the switch and return an empty string instead of
		/// throwing. List columns are rejoined with '|', so the text matches the cell only after
		/// empty pieces were dropped and pieces trimmed.
		/// </summary>
		public string GetStringDataByIndex( int index )
		{
			string strRes = string.Empty;
			
			switch (index)
			{
				case 0:			strRes = _OfferID.ToString();			break;
				case 1:			strRes = _ButtonID.ToString();			break;
				case 2:			strRes = string.Join("|", _Requirement.ToArray());			break;
				case 3:			strRes = _Duration.ToString();			break;
				case 4:			strRes = _Description.ToString();			break;
				case 5:			strRes = _Headline.ToString();			break;
				case 6:			strRes = _RestockDuration.ToString();			break;
				case 7:			strRes = _PrefabName.ToString();			break;
				case 8:			strRes = _PurchaseID.ToString();			break;
				case 9:			strRes = _Name.ToString();			break;
				case 10:			strRes = _TextureName.ToString();			break;
				case 11:			strRes = _Price.ToString();			break;
				case 12:			strRes = _PriceBefore.ToString();			break;
				case 13:			strRes = string.Join("|", _Rewards.ToArray());			break;
			}
			
			return strRes;			
		}
		
		/// <summary>
		/// Column names match exactly and case-sensitively, without the leading underscore; an
		/// unknown name returns an empty string.
		/// </summary>
		public string GetStringData( string colID )
		{
			string strRes = string.Empty;
			
			switch( colID )
			{
				case "OfferID":			strRes = _OfferID.ToString();			break;
				case "ButtonID":			strRes = _ButtonID.ToString();			break;
				case "Requirement":			strRes = string.Join("|", _Requirement.ToArray());			break;
				case "Duration":			strRes = _Duration.ToString();			break;
				case "Description":			strRes = _Description.ToString();			break;
				case "Headline":			strRes = _Headline.ToString();			break;
				case "RestockDuration":			strRes = _RestockDuration.ToString();			break;
				case "PrefabName":			strRes = _PrefabName.ToString();			break;
				case "PurchaseID":			strRes = _PurchaseID.ToString();			break;
				case "Name":			strRes = _Name.ToString();			break;
				case "TextureName":			strRes = _TextureName.ToString();			break;
				case "Price":			strRes = _Price.ToString();			break;
				case "PriceBefore":			strRes = _PriceBefore.ToString();			break;
				case "Rewards":			strRes = string.Join("|", _Rewards.ToArray());			break;
			}
			
			return strRes;
		}
		
		/// <summary>
		/// Builds one "{Name : value} " pair per field in declaration order, each followed by a
		/// space.
		/// </summary>
		public override string ToString(){
			string sRetVal;
			
			sRetVal = string.Empty;
			sRetVal += "{OfferID : "+_OfferID.ToString()+"} ";
			sRetVal += "{ButtonID : "+_ButtonID.ToString()+"} ";
			sRetVal += "{Requirement : "+_Requirement.ToString()+"} ";
			sRetVal += "{Duration : "+_Duration.ToString()+"} ";
			sRetVal += "{Description : "+_Description.ToString()+"} ";
			sRetVal += "{Headline : "+_Headline.ToString()+"} ";
			sRetVal += "{RestockDuration : "+_RestockDuration.ToString()+"} ";
			sRetVal += "{PrefabName : "+_PrefabName.ToString()+"} ";
			sRetVal += "{PurchaseID : "+_PurchaseID.ToString()+"} ";
			sRetVal += "{Name : "+_Name.ToString()+"} ";
			sRetVal += "{TextureName : "+_TextureName.ToString()+"} ";
			sRetVal += "{Price : "+_Price.ToString()+"} ";
			sRetVal += "{PriceBefore : "+_PriceBefore.ToString()+"} ";
			sRetVal += "{Rewards : "+_Rewards.ToString()+"} ";

			return sRetVal;
		}

	}
	public sealed class SpecialOfferData : IGoogle2uDB
	{
		/// <summary>
		/// Names in the same order as rowIds and the Add calls in the constructor; a name's enum
		/// ordinal is its index in Rows, so all three must change together.
		/// </summary>
		public string[] rowNames = new string[]{"row1","row2","row3","row4","row5","row6","row7","row8",};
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
		}
		/// <summary>
		/// Filled once by the constructor; a row is identified by its position, not by OfferID, and
		/// two rows can share an OfferID, as the fifth and sixth do.
		/// </summary>
		public List<SpecialOfferDataRow> Rows = new List<SpecialOfferDataRow>();
		
		/// <summary>
		/// Private, so the only instance is the one created by the nested holder class.
		/// </summary>
		SpecialOfferData()
		{
			Rows.Add( new SpecialOfferDataRow("row1","1","Gyl","player_level:>= 9|total_days_played:>= 1|quest_completed:37","24","Hey, I'm Gyl. How are you doing? My heart tells me that you must be a decent person. This is such a wonderful day to meet wonderful people! Why don't you let me show you a little sweet deal from my company?","Special Offer","30","WSpecialOffer","twobucks","Two Bucks","twobucks","3","0","3000 money|30 gem|30 magnifier") );
			Rows.Add( new SpecialOfferDataRow("row2","2","Gyl","player_level:>= 10|total_days_played:>= 2|total_spending:>= 1.99|quest_completed:37","24","Psst! Hey, I got a little something for you again today. This is even better than the sweet deal I got you before.","Special Offer","30","WSpecialOffer","fivebucks","Five Bucks","fivebucks","8","0","6000 money|60 gem|60 magnifier") );
			Rows.Add( new SpecialOfferDataRow("row3","3","Gyl","player_level:>= 15|total_days_played:>= 3|total_spending:>= 6.98|quest_completed:37","24","I am starting to like you, a lot! So much that it's okay for me throw in crazy deal for a special client like you. Check this out and you tell me if this is not craziest deal you ever see!","Special Offer","30","WSpecialOffer","ninebucks","Nine Bucks","ninebucks","14","0","9000 money|90 gem|40 magnifier|30 thermometer|20 compass") );
			Rows.Add( new SpecialOfferDataRow("row4","4","Gyl","CHECK_FROM_CODE|player_level:>= 20|quest_completed:37","0.5","Long time no see, (player_name)! I see you have been working very hard! Wouldn't it be wonderful if you could work tirelessly for hours on end? Well, today might be your lucky day because I happen to have this amazing item in stock! This is a rare find because it's actually sold out. And as my dear friend, I'll let you have it at half price!","OFF 50% Flash Sale","30","WSpecialOffer","threebucks","24 Hours Unlimited Energy","threebucks","5","10","1440 unlimited energy") );
			Rows.Add( new SpecialOfferDataRow("row5","5","Gyl","CHECK_FROM_CODE|player_level:>= 25|quest_completed:37","0.5","You know what I like to do on Sundays? Have fun gathering materials with my kids and eventually build a nice swing for them! Sounds wonderful, right? Yeah except I don't have kids. And I hate getting my hands dirty finding materials myself! That's why I keep telling people to buy these amazing tools! You gotta give it a try!","OFF 50% Flash Sale","30","WSpecialOffer2","fourbucks","24 Hours 2x Material","24_hr_2x_material","6","12","1440 double materials") );
			// The empty cells here give an empty ButtonID, Description, Headline and PrefabName
			// and an empty Requirement list; the numeric cells are "0", so they parse without
			// errors.
			Rows.Add( new SpecialOfferDataRow("row6","5","","","0","","","0","","sixbucks","3 Days 2x Material","24_hr_2x_material","9","18","4320 double materials") );
			Rows.Add( new SpecialOfferDataRow("row7","6","Gyl","CHECK_FROM_CODE|player_level:>= 30|storage_max_capacity:<= 370|quest_completed:37","0.5","(player_name), if your storage is filled to the brim, don't throw items away from your storage just yet! I have a very interesting proposal today: buy more storage space from me! Not only will you get 50% off, I'll also throw in some exclusive freebies for you! Hurry up and buy, once I leave, this deal's off the table for good!","OFF 50% Flash Sale","30","WSpecialOffer","sevenbucks","Care Package","sevenbucks","11","22","30 storage|30 magnet|30 materials") );
			Rows.Add( new SpecialOfferDataRow("row8","7","Gyl","mastery_star:Gazebo >= 2|quest_completed:37","0.5","Have you been enjoying the Gazebo scene? To help your sales smoother, I've just the right package for your business. Check this out!","Gazebo Promo","30","WSpecialOffer","gazebo_promo","Gazebo Promo","gazebo_pack","8","0","30 gem|3000 money|1 big crate") );

		}
		/// <summary>
		/// Its static field is set by the runtime's type initializer, which runs once and no later
		/// than the first read through Instance.
		/// </summary>
		private class NestedSpecialOfferData
		{
				internal static readonly SpecialOfferData instance = new SpecialOfferData();
		}
		
		public static SpecialOfferData Instance
		{
			get
		        {
		            return NestedSpecialOfferData.instance;
		        }
		}
		
		/// <summary>
		/// Enum.Parse matches names case-sensitively; a name outside rowIds throws
		/// ArgumentException, which is logged, and null is returned. A null string also ends up
		/// there, since ArgumentNullException derives from ArgumentException.
		/// </summary>
		public IGoogle2uRow GetGenRow( string in_RowString )
		{
			IGoogle2uRow retRow = null;
			try
			{
				retRow = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString)];
			}
			catch( System.ArgumentException ){
				Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
			}
			
			return retRow;
		}
		
		/// <summary>
		/// Casts the enum directly to an index into Rows, which depends on the order kept in line
		/// with rowNames.
		/// </summary>
		public IGoogle2uRow GetGenRow( rowIds in_RowID )
		{
			IGoogle2uRow retRow = null;
			
			try
			{
				retRow =  Rows[(int)in_RowID];
			}
			catch( System.Collections.Generic.KeyNotFoundException e )
			{
				Debug.LogError( in_RowID + " not found: " + e.Message );
			}
			return retRow;
		}
		
		/// <summary>
		/// Typed counterpart of GetGenRow(rowIds) that returns the concrete row, so fields can be
		/// read without a cast.
		/// </summary>
		public SpecialOfferDataRow GetRow( rowIds in_RowID )
		{
			SpecialOfferDataRow retRow = null;
			
			try
			{
				retRow =  Rows[(int)in_RowID];
			}
			catch( System.Collections.Generic.KeyNotFoundException e )
			{
				Debug.LogError( in_RowID + " not found: " + e.Message );
			}
			return retRow;
		}
		
		/// <summary>
		/// Typed counterpart of GetGenRow(string), with the same name parsing and the same null
		/// result for an unknown name.
		/// </summary>
		public SpecialOfferDataRow GetRow( string in_RowString )
		{
			SpecialOfferDataRow retRow = null;
			try
			{
				retRow = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString)];
			}
			catch( System.ArgumentException ){
				Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );
			}
			return retRow;
		}
	}
}
