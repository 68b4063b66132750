/*
 * Defines the booster catalogue. Each row turns ten text cells into an index, name, type, cooldown
 * flag, description, price, price type, variation flag, a pipe-separated requirement list and a
 * hide flag. The table class builds all thirty-nine rows once in its constructor and exposes a
 * single, lazily created instance through Instance. Lookups by rowIds value or by name convert the
 * enum to an integer position in Rows, so the list order, the rowIds order and the rowNames order
 * have to line up. The parsed _Idx field plays no part in lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
    /// <summary>
    /// Helper class to hold loaded row data (used by BoosterData)
    /// </summary>
    [System.Serializable]
    public class BoosterDataRow : IGoogle2uRow
    {
        /// <summary>
        /// Parsed from the second constructor argument. Lookup never reads it, and from
        /// ExpressPass2 onward it is one less than the row's rowIds position, for example
        /// IsotonicDrink has _Idx 28 at position 29.
        /// </summary>
        public int _Idx;
	    public string _Name;
	    public string _Type;
	    public bool _HasCooldown;
	    public string _Description;
	    public int _Price;
	    public string _PriceType;
	    public bool _IsVariation;	    
	    public List<string> _ShopRequirement;
	    public bool _HideInShop;
        /// <summary>
        /// Every argument except the id must be non-null, because each is trimmed, split or parsed
        /// without a check. Cells are handled left to right, and a failure in one is logged without
        /// stopping the rest, so a bad cell still produces a row instead of an exception.
        /// </summary>
        public BoosterDataRow (string __STRING_ID, string __Idx, string __Name, string __Type, string __HasCooldown, string __Description, string __Price, string __PriceType, string __IsVariation, string __ShopRequirement, string __HideInShop)
        {

			_ShopRequirement = new List<string>();
            int _int_Idx;
			// On a failed parse the field keeps its default: 0 for the integers, false for the
			// flags below.
			if( Int32.TryParse( __Idx, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _int_Idx ) )
			{
				_Idx = _int_Idx;
			}
			else
			{
				Debug.LogError("Failed To Convert _Idx string: " + __Idx + " to int");
			}
            _Name = __Name.Trim();
            _Type = __Type.Trim();
            bool _bool_HasCooldown;
			// bool.TryParse ignores case and surrounding whitespace, so "FALSE", "false" and
			// "TRUE" all parse. A value such as "1" or "yes" fails, is logged and leaves false.
			if( bool.TryParse( __HasCooldown, out  _bool_HasCooldown ) )
			{
				_HasCooldown = _bool_HasCooldown;
			}
			else
			{
				Debug.LogError("Failed To Convert _HasCooldown string: " + __HasCooldown + " to bool");
			}
            _Description = __Description.Trim();
            int _int_Price;
			// NumberStyles.Any with the invariant culture accepts group separators and a sign, so
			// "4,500" would parse to 4500 and "-75" to -75.
			if( Int32.TryParse( __Price, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _int_Price ) )
			{
				_Price = _int_Price;
			}
			else
			{
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			}
            _PriceType = __PriceType.Trim();
            bool _bool_IsVariation;
			if( bool.TryParse( __IsVariation, out  _bool_IsVariation ) )
			{
				_IsVariation = _bool_IsVariation;
			}
			else
			{
				Debug.LogError("Failed To Convert _IsVariation string: " + __IsVariation + " to bool");
			}
			
			// An empty cell gives an empty list, which 37 of the 39 rows have.
			// "limited:ExpressPass2" gives a single entry because it contains no '|'.
			string [] _ShopRequirement_array = __ShopRequirement.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < _ShopRequirement_array.Length; i++)
			{
				_ShopRequirement.Add(_ShopRequirement_array[i].Trim());
			}			
			
            bool _bool_HideInShop;
			if( bool.TryParse( __HideInShop, out  _bool_HideInShop ) )
			{
				_HideInShop = _bool_HideInShop;
			}
			else
			{
				Debug.LogError("Failed To Convert _HideInShop string: " + __HideInShop + " to bool");
			}
 
        }

        // INDEXER ACCESS //
        public int Length
        {
            get
            {
                // Ten columns, matching cases 0 to 9 in GetStringDataByIndex and the ten names in
                // GetStringData.
                return 10;
            }
        }
        public string this[int i]
        {
            get
            {
                return GetStringDataByIndex(i);
            }
        }

        // STRING DATA BY INDEX ACCESS //
        public string GetStringDataByIndex (int index)
        {
            string _temp_string_array = string.Empty;
            // An out-of-range index returns an empty string, and the flag columns come back as
            // "True" or "False" from bool.ToString, whatever case the source cell used.
            switch (index) 
            {
                case 0: _temp_string_array = _Idx.ToString(); break;
                case 1: _temp_string_array = _Name.ToString(); break;
                case 2: _temp_string_array = _Type.ToString(); break;
                case 3: _temp_string_array = _HasCooldown.ToString(); break;
                case 4: _temp_string_array = _Description.ToString(); break;
                case 5: _temp_string_array = _Price.ToString(); break;
                case 6: _temp_string_array = _PriceType.ToString(); break;
                case 7: _temp_string_array = _IsVariation.ToString(); break;
                case 8: _temp_string_array = _ShopRequirement.ToString(); break;
                case 9: _temp_string_array = _HideInShop.ToString(); break;
            }
            return _temp_string_array;
        }

        // STRING DATA WITH COL ID ACCESS //
        public string GetStringData (string colID)
        {
            string _temp_string_array = string.Empty;
            // Names must match these strings exactly and case-sensitively, so "price" returns an
            // empty string.
            switch (colID) 
            {
                case "Idx" : _temp_string_array = _Idx.ToString(); break;
                case "Name" : _temp_string_array = _Name.ToString(); break;
                case "Type" : _temp_string_array = _Type.ToString(); break;
                case "HasCooldown" : _temp_string_array = _HasCooldown.ToString(); break;
                case "Description" : _temp_string_array = _Description.ToString(); break;
                case "Price" : _temp_string_array = _Price.ToString(); break;
                case "PriceType" : _temp_string_array = _PriceType.ToString(); break;
                case "IsVariation" : _temp_string_array = _IsVariation.ToString(); break;
                case "ShopRequirement" : _temp_string_array = _ShopRequirement.ToString(); break;
                case "HideInShop" : _temp_string_array = _HideInShop.ToString(); break;
            }
            return _temp_string_array;
        }

        // PRINT ALL DATA //
        public override string ToString()
        {
            string _temp_string_array = string.Empty;
            _temp_string_array += "{Idx : " + _Idx.ToString() + "} ";
            _temp_string_array += "{Name : " + _Name.ToString() + "} ";
            _temp_string_array += "{Type : " + _Type.ToString() + "} ";
            _temp_string_array += "{HasCooldown : " + _HasCooldown.ToString() + "} ";
            _temp_string_array += "{Description : " + _Description.ToString() + "} ";
            _temp_string_array += "{Price : " + _Price.ToString() + "} ";
            _temp_string_array += "{PriceType : " + _PriceType.ToString() + "} ";
            _temp_string_array += "{IsVariation : " + _IsVariation.ToString() + "} ";
            _temp_string_array += "{ShopRequirement : " + _ShopRequirement.ToString() + "} ";
            _temp_string_array += "{HideInShop : " + _HideInShop.ToString() + "} ";
            return _temp_string_array;
        }

    }

    /// <summary>
    /// Main DB that loads in Row Data Helpers listed above (BoosterDataRow)
    /// </summary>
    public sealed class BoosterData : IGoogle2uDB
    {

		#region ROW_DATA

        // CSV row data 
        public enum rowIds
        {
            /// <summary>
            /// Member order is row order: each value's integer is its row's position in Rows, from
            /// Magnifier at 0 to EpicCrate at 38. rowNames lists the same names in the same order.
            /// </summary>
            Magnifier,
            Thermometer,
            Compass,
            Binocular,
            Magnet,
            Candy,
            Chocolate,
            Hamburger,
            RorysSandwich,
            RorysLunchbox,
            TortoiseToken,
            PhoenixToken,
            StaminaDrink,
            FairyPendant,
            Chronograph,
            Hourglass,
            FirstGradeOcha,
            ManekiNeko,
            CoinBox,
            ToyRabbitsFoot,
            SheepToken,
            BiggerSocks,
            SuperLoup,
            NanoBatteries,
            OwlToken,
            Picturesque,
            GraduationCap,
            ExpressPass,
            ExpressPass2,
            IsotonicDrink,
            Bomb,
            Detonator,
            ShuffleOrb,
            FourLeafClover,
            RegularPass,
            ExpertTicket,
            BigCrate,
            GiantCrate,
            EpicCrate,
        };

        // Map to conveniently iterate though the rows via their string names.
        public string[] rowNames = new string[] { "Magnifier"
											, "Thermometer"
											, "Compass"
											, "Binocular"
											, "Magnet"
											, "Candy"
											, "Chocolate"
											, "Hamburger"
											, "RorysSandwich"
											, "RorysLunchbox"
											, "TortoiseToken"
											, "PhoenixToken"
											, "StaminaDrink"
											, "FairyPendant"
											, "Chronograph"
											, "Hourglass"
											, "FirstGradeOcha"
											, "ManekiNeko"
											, "CoinBox"
											, "ToyRabbitsFoot"
											, "SheepToken"
											, "BiggerSocks"
											, "SuperLoup"
											, "NanoBatteries"
											, "OwlToken"
											, "Picturesque"
											, "GraduationCap"
											, "ExpressPass"
											, "ExpressPass2"
											, "IsotonicDrink"
											, "Bomb"
											, "Detonator"
											, "ShuffleOrb"
											, "FourLeafClover"
											, "RegularPass"
											, "ExpertTicket"
											, "BigCrate"
											, "GiantCrate"
											, "EpicCrate"
											 }; 

		#endregion

        /// <summary>
        /// Filled only by the private constructor, and index i holds the row for rowIds value i, so
        /// Rows[4] is Magnet.
        /// </summary>
        public List<BoosterDataRow> Rows = new List<BoosterDataRow>();

		#region INSTANCE
		/// <summary>
		/// The explicit static constructor keeps the table from being built before Instance is
		/// first read, and the runtime's type initialization builds it exactly once.
		/// </summary>
		private class NestedBoosterData
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static NestedBoosterData () { }
            internal static readonly BoosterData instance = new BoosterData();
        }
        
        // Singleton instance access property
        public static BoosterData Instance
        {
            get
            {
                return NestedBoosterData.instance;
            }
        }
		#endregion        

		#region CTOR
		/// <summary>
		/// Private, so the nested class's instance is the only one. Adding or removing a row here
		/// without the same change to rowIds and rowNames shifts every later lookup.
		/// </summary>
		BoosterData ()
		{				
            // The first argument is the lookup name and the second is parsed into _Idx. "FALSE"
            // for the cooldown cell parses case-insensitively to false.
            Rows.Add (new BoosterDataRow("Magnifier","0","Magnifier","helper","FALSE","Shows you the location of one item","75","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Thermometer","1","Thermometer","helper","FALSE","Helps you find items with a little Hot 'n Cold guessing game","150","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Compass","2","Compass","helper","FALSE","Helps you find items by pointing you their location","250","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Binocular","3","Binocular","helper","FALSE","Shows the location of all items","350","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Magnet","4","Magnet","helper","FALSE","Picks up all items (up to 5) and any visible coins in the room!","9","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("Candy","5","Candy","consumable","FALSE","A sweet mood booster for any time of the day (restore 10 energy)","100","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Chocolate","6","Chocolate","consumable","FALSE","Healthy chocolate helps keep you full for a while (restore 25 energy)","200","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Hamburger","7","Hamburger","consumable","FALSE","Full-carb burger for quick lunch (restore 50 energy)","350","money","false","","false"));			
            Rows.Add (new BoosterDataRow("RorysSandwich","8","Rory's Sandwich","consumable","FALSE","Rory's healthy all-organic sandwich (restore 200 energy)","14","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("RorysLunchbox","9","Rory's Lunchbox","consumable","FALSE","Rory's delicious yet highly nutritious lunch set! (restore 400 energy)","24","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("TortoiseToken","10","Tortoise Token","booster","TRUE","Grants temporary energy restoration boost (restore additional 1 energy/minute for 120 minutes)","29","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("PhoenixToken","11","Phoenix Token","booster","TRUE","Grants temporary energy restoration boost (restore  additional 10 energy/minute for 60 minutes)","69","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("StaminaDrink","12","Stamina Drink","consumable","FALSE","Healthy concoction to recover your social energy (restore 10 social energy)","6","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("FairyPendant","13","Fairy Pendant","booster","TRUE","Grants temporary energy usage reduction (20% less energy cost for 30 minutes)","19","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("Chronograph","14","Chronograph","booster","FALSE","Adds 1 minute to your clock for the next level (you may also use this in-game)","350","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Hourglass","15","Hourglass","booster","FALSE","Slows the next level's clock by 50% (you may also use this in-game)","350","money","false","","false"));			
            Rows.Add (new BoosterDataRow("FirstGradeOcha","16","First Grade Ocha","booster","FALSE","Adds 20% patience to your customers in one level","9","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("ManekiNeko","17","Maneki Neko","booster","TRUE","Adds 3$ earning per customer for 15 minutes (can only use 1 at a time)","24","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("CoinBox","18","Coin Box","booster","TRUE","Vintage coin box turned into lucky charm (get 50% bonus money from jumble sales for 30 minutes)","34","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("ToyRabbitsFoot","19","Toy Rabbit's Foot","booster","FALSE","Toy rabbit foot, very effective lucky charm though! (100% chance to get rare items from the next jumble sale)","5","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("SheepToken","20","Sheep Token","booster","TRUE","Increases your odds of finding items by 15% for 30 minutes","16","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("BiggerSocks","21","Bigger Socks","booster","FALSE","Bigger socks to keep more prizes! (100% chance of finding 2 items from the next jumble sale)","11","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("SuperLoup","22","Super Loup","booster","FALSE","Enlarges your magnifier in the next Lens mode jumble sale","6","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("NanoBatteries","23","Nano Batteries","booster","FALSE","Enlarges your flashlight in the next Night mode jumble sale","6","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("OwlToken","24","Owl Token","booster","TRUE","Enlarges your magnifier (Lens mode) and flashlight (Night mode) for 30 minutes","19","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("Picturesque","25","Picturesque","booster","FALSE","Turns your next jumble sale into Picture mode","9","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("GraduationCap","26","Graduation Cap","booster","TRUE","You seem smarter just by wearing it (15% more experience for 30 minutes)","14","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("ExpressPass","27","Express Pass","consumable","FALSE","Gives you 5 tickets to play minigames","17","gem","false","","false"));			
            // Shares _Idx 27 with ExpressPass, and the constructor trims the trailing space in its
            // display name, so both rows end with _Name "Express Pass". Lookup still tells them
            // apart, because it uses list positions 27 and 28.
            Rows.Add (new BoosterDataRow("ExpressPass2","27","Express Pass ","consumable","FALSE","Gives you 5 tickets to play minigames","4500","money","TRUE","limited:ExpressPass2","false"));			
            Rows.Add (new BoosterDataRow("IsotonicDrink","28","Isotonic Drink","helper","FALSE","Grants you 20 more moves in mini games","10","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("Bomb","29","Bomb","helper","FALSE","Removes adjacent tiles in mini games","350","money","false","","false"));			
            Rows.Add (new BoosterDataRow("Detonator","30","Detonator","helper","FALSE","Removes all tiles of 1 kind of your choice in mini games","6","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("ShuffleOrb","31","Shuffle Orb","helper","FALSE","Shuffle the whole game playfield","750","money","false","","false"));			
            Rows.Add (new BoosterDataRow("FourLeafClover","32","Four Leaf Clover","booster","TRUE","Increases your odds of finding rare and epic item 30% chance for 30 minutes","49","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("RegularPass","33","Regular Pass","consumable","FALSE","Gives you 1 ticket to play minigames","1000","money","false","limited:RegularPass","false"));			
            // Price "0" parses to 0. That matches the value a failed parse would leave, and only
            // the logged error separates the two cases. "TRUE" sets _HideInShop to true.
            Rows.Add (new BoosterDataRow("ExpertTicket","34","Expert Ticket","booster","TRUE","Grant infinite energy and double minigame rewards x2 for 4 hours","0","gem","false","","TRUE"));			
            // The crate rows write the cooldown flag in lower case, and because bool.TryParse
            // ignores case they get the same false as "FALSE" above.
            Rows.Add (new BoosterDataRow("BigCrate","35","Big Crate","crate","false","Big crate containing 10 items (3 rare items guaranteed)","45","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("GiantCrate","36","Giant Crate","crate","false","Giant crate containing 15 items (2 rare items and 1 epic item guaranteed)","120","gem","false","","false"));			
            Rows.Add (new BoosterDataRow("EpicCrate","37","Epic Crate","crate","false","Epic crate containing 20 items (5 epic items guaranteed)","300","gem","false","","false"));			
 
        }
		#endregion

		#region GET_TABLE
		/// <summary>
		/// Enum.Parse is case-sensitive: "Magnet" returns Rows[4], while "magnet" throws
		/// ArgumentException, which is logged and gives null. A numeric string also parses, so "4"
		/// returns Magnet, while "99" fails at the list index with ArgumentOutOfRangeException, an
		/// ArgumentException subclass, and is logged the same way.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
		IGoogle2uRow _value = null;
		try
		{
		_value = Rows[(int)Enum.Parse(typeof(rowIds),in_RowString) ];
		}
		catch(System.ArgumentException)
		{
		Debug.LogError(string.Concat(in_RowString, " is not a member of the rowIds enumeration."));
		}
		return _value;
		}

		/// <summary>
		/// Each of the 39 defined rowIds values has a matching entry, because the constructor adds
		/// one row per enum member in enum order.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
		IGoogle2uRow _value = null;
		try 
		{
		_value = Rows[(int)in_RowID ];
		}
		catch(KeyNotFoundException e)
		{
		Debug.LogError(string.Concat(in_RowID, " not found: ",e.Message));
		}
		return _value;
		}

		/// <summary>
		/// Typed counterpart of the enum GetGenRow, returning BoosterDataRow so fields such as
		/// _Price and _HideInShop can be read without a cast.
		/// </summary>
		public BoosterDataRow GetRow(rowIds in_RowID)
		{
		BoosterDataRow _value = null;
		try
		{
		_value = (BoosterDataRow)Rows[(int)in_RowID ];
		}
		catch(KeyNotFoundException e)
		{
		Debug.LogError(string.Concat(in_RowID, " not found: ",e.Message));
		}
		return _value;
		}

		/// <summary>
		/// Typed counterpart of the string GetGenRow, with the same case-sensitive parsing and the
		/// same null result after a logged ArgumentException.
		/// </summary>
		public BoosterDataRow GetRow(string in_RowString)
		{
		BoosterDataRow _value = null;
		try
		{

		_value = (BoosterDataRow)Rows[(int)Enum.Parse(typeof(rowIds),in_RowString) ];
		}
		catch(System.ArgumentException)
		{
		Debug.LogError(string.Concat(in_RowString, " is not a member of the rowIds enumeration."));
		}
		return _value;
		}

		#endregion

} // END DATABASE CLASS //

} // END NAMESPACE //
