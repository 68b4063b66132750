/*
 * Holds a fixed table of treasure chest and crate rows that are built in code from string cells,
 * parsed into typed fields and reached through one lazily created shared instance. Each
 * TreasureChestRow converts its cells when constructed, logs any cell it cannot parse and leaves
 * that field at its default. TreasureChest fills Rows in the same order as rowIds and rowNames, so
 * an enum value cast to int is the row's list position. Lookups by enum or by name string go
 * through that position and return null after logging a bad name.
 */
namespace Google2u {
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
	[Serializable]
	public class TreasureChestRow : IGoogle2uRow {
		public string _Name;		
		public float _Duration;		
		/// <summary>
		/// Built from the pipe-separated reward cell; each entry is kept as trimmed text and is not
		/// split further into amount and kind.
		/// </summary>
		public List<string> _Reward;		
		public int _MaterialKinds;		
		/// <summary>
		/// Parsed from a comma-separated cell, keeping one entry per non-empty piece in cell order.
		/// </summary>
		public List<int> _ItemRarity;		
		public int _BoosterMaxPrice;		
		public string _BoosterMaxPriceType;		
		public bool _IsEventChest;		
		private static Dictionary<string, int> ro;
		#region Constructors
		/// <summary>
		/// Each cell is parsed on its own, so one bad cell logs an error without stopping the rest.
		/// The name, reward, rarity and price-type arguments are dereferenced and must not be null.
		/// </summary>
		public TreasureChestRow (string __STRING_ID, string __Name, string __Duration, string __Reward, string __MaterialKinds, string __ItemRarity, string __BoosterMaxPrice, string __BoosterMaxPriceType, string __IsEventChest) {
			_Reward = new List<string>();
			_ItemRarity = new List<int>();
			_Name = __Name.Trim();
			float _DurationValue;
			// NumberStyles.Any with the invariant culture reads "3" as 3f regardless of the device
			// locale; on failure _Duration keeps its default of 0.
			if(float.TryParse(__Duration, NumberStyles.Any, CultureInfo.InvariantCulture, out _DurationValue))
				_Duration = _DurationValue;
			else  {
				Debug.LogError("Failed To Convert _Duration string: " + __Duration + " to float");
			}
			// RemoveEmptyEntries drops empty pieces, so "a||b" or a trailing pipe adds nothing.
			// "10 experience|100 money|20 materials|1 item|1 booster" gives five trimmed entries.
			string[] _RewardSplit = __Reward.Split("|".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < _RewardSplit.Length; i++) {
				_Reward.Add(_RewardSplit[i].Trim());
			}
			int _MaterialKindsValue;
			// A failed parse logs and leaves _MaterialKinds at 0.
			if(int.TryParse(__MaterialKinds, NumberStyles.Any, CultureInfo.InvariantCulture, out _MaterialKindsValue))
				_MaterialKinds = _MaterialKindsValue;
			else  {
				Debug.LogError("Failed To Convert _MaterialKinds string: " + __MaterialKinds + " to int");
			}
			int _ItemRarityValue;
			// The split on commas happens before parsing, so "80,10,7,3" becomes the list [80, 10,
			// 7, 3].
			string[] _ItemRaritySplit = __ItemRarity.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			for (int j = 0; j < _ItemRaritySplit.Length; j++) {
				if(int.TryParse(_ItemRaritySplit[j], NumberStyles.Any, CultureInfo.InvariantCulture, out _ItemRarityValue))
					_ItemRarity.Add(_ItemRarityValue);
				else  {
					// A piece that is not an integer still adds 0, so later entries keep their
					// positions in the list.
					_ItemRarity.Add(0);
					Debug.LogError("Failed To Convert _ItemRarity string: " + _ItemRaritySplit[j] + " to int");
				}
			}
			int _BoosterMaxPriceValue;
			if(int.TryParse(__BoosterMaxPrice, NumberStyles.Any, CultureInfo.InvariantCulture, out _BoosterMaxPriceValue))
				_BoosterMaxPrice = _BoosterMaxPriceValue;
			else  {
				Debug.LogError("Failed To Convert _BoosterMaxPrice string: " + __BoosterMaxPrice + " to int");
			}
			_BoosterMaxPriceType = __BoosterMaxPriceType.Trim();
			bool _IsEventChestValue;
			// bool.TryParse ignores case, which lets the table's "TRUE" and "FALSE" cells parse;
			// anything else logs and leaves the field false.
			if(bool.TryParse(__IsEventChest, out _IsEventChestValue))
				_IsEventChest = _IsEventChestValue;
			else  {
				Debug.LogError("Failed To Convert _IsEventChest string: " + __IsEventChest + " to bool");
			}
		}
		/// <summary>
		/// Counts the eight data columns served by indexes 0 to 7 below.
		/// </summary>
		public int Length { get { return 8; } }
		public string this[int i] { get { return GetStringDataByIndex(i); } }
		#endregion
		#region Public Methods
		/// <summary>
		/// Indexes follow the column order Name, Duration, Reward, MaterialKinds, ItemRarity,
		/// BoosterMaxPrice, BoosterMaxPriceType, IsEventChest. An index outside 0 to 7 returns an
		/// empty string.
		/// </summary>
		public string GetStringDataByIndex(int index) {
			string _stringData = string.Empty;
			switch(index) {
				case 0: 
					_stringData = _Name.ToString();
				break;
				case 1: 
					// float.ToString without a culture formats with the current culture.
					_stringData = _Duration.ToString();
				break;
				case 2: 
					_stringData = _Reward.ToString();
				break;
				case 3: 
					_stringData = _MaterialKinds.ToString();
				break;
				case 4: 
					_stringData = _ItemRarity.ToString();
				break;
				case 5: 
					_stringData = _BoosterMaxPrice.ToString();
				break;
				case 6: 
					_stringData = _BoosterMaxPriceType.ToString();
				break;
				case 7: 
					_stringData = _IsEventChest.ToString();
				break;
			}
			return _stringData;
		}
		/// <summary>
		/// Column names are matched case-sensitively; an unknown name returns an empty string.
		/// </summary>
		public string GetStringData(string colID) {
			string _stringData = string.Empty;
			switch(colID) {
				case "Name": 
					_stringData = _Name.ToString();
				break;
				case "Duration": 
					_stringData = _Duration.ToString();
				break;
				case "Reward": 
					_stringData = _Reward.ToString();
				break;
				case "MaterialKinds": 
					_stringData = _MaterialKinds.ToString();
				break;
				case "ItemRarity": 
					_stringData = _ItemRarity.ToString();
				break;
				case "BoosterMaxPrice": 
					_stringData = _BoosterMaxPrice.ToString();
				break;
				case "BoosterMaxPriceType": 
					_stringData = _BoosterMaxPriceType.ToString();
				break;
				case "IsEventChest": 
					_stringData = _IsEventChest.ToString();
				break;
			}
			return _stringData;
		}
		/// <summary>
		/// Builds one "{Column : value} " segment per column in the same order as the index
		/// accessor.
		/// </summary>
		public override string ToString() {
			string _rowString = string.Empty;
			_rowString += "{Name : " + _Name.ToString() + "} ";
			_rowString += "{Duration : " + _Duration.ToString() + "} ";
			_rowString += "{Reward : " + _Reward.ToString() + "} ";
			_rowString += "{MaterialKinds : " + _MaterialKinds.ToString() + "} ";
			_rowString += "{ItemRarity : " + _ItemRarity.ToString() + "} ";
			_rowString += "{BoosterMaxPrice : " + _BoosterMaxPrice.ToString() + "} ";
			_rowString += "{BoosterMaxPriceType : " + _BoosterMaxPriceType.ToString() + "} ";
			_rowString += "{IsEventChest : " + _IsEventChest.ToString() + "} ";
			return _rowString;
		}
		#endregion
	}
	/// <summary>
	/// Treasure Chest
	/// </summary>
	public sealed class TreasureChest : IGoogle2uDB {
		/// <summary>
		/// Same names in the same order as rowIds and as the rows added in the constructor.
		/// </summary>
		public string[] rowNames = {"woodchest","silverchest","goldchest","platinumchest","halloweenchest","thanksgivingchest","christmaschest","valentinechest","bigcrate","giantcrate","epiccrate"};
		public enum rowIds {
			woodchest,
			silverchest,
			goldchest,
			platinumchest,
			halloweenchest,
			thanksgivingchest,
			christmaschest,
			valentinechest,
			bigcrate,
			giantcrate,
			epiccrate
		}
		/// <summary>
		/// The position of each row must match its rowIds value, because every lookup indexes this
		/// list by the enum's integer value.
		/// </summary>
		public List<TreasureChestRow> Rows = new List<TreasureChestRow>();

		//Private constructor to prevent any other class from instantiating.
		TreasureChest () {
			//STRING_ID                          Name                            Duration        Reward                                              MaterialKinds   ItemRarity          BoosterMaxPrice BoosterMaxPriceType IsEventChest
			Rows.Add(new TreasureChestRow       ( "woodchest"                   , "Wood Chest"                  , "3"               , "10 experience|100 money|20 materials|1 item|1 booster"                   ,    "1"             ,    "80,10,7,3"                                ,    "200"          , "money"                        ,"FALSE"));
			// Insertion order here sets each row's index, so a new row must be added at the same
			// position in rowIds and rowNames.
			Rows.Add(new TreasureChestRow       ( "silverchest"                 , "Silver Chest"                , "15"              , "1 storage|20 experience|150 money|1 gem|30 materials|1 item|1 booster"   ,    "1"             ,    "65,20,10,5"                               ,    "400"          , "money"                        ,"FALSE"));
			Rows.Add(new TreasureChestRow       ( "goldchest"                   , "Gold Chest"                  , "60"              , "2 storage|30 experience|250 money|2 gem|20 materials|1 item|2 booster"   ,    "2"             ,    "35,30,20,15"                              ,    "20"           , "gem"                          ,"FALSE"));
			Rows.Add(new TreasureChestRow       ( "platinumchest"               , "Platinum Chest"              , "180"             , "3 storage|50 experience|500 money|5 gem|30 materials|1 item|2 booster"   ,    "5"             ,    "15,30,30,25"                              ,    "100"          , "gem"                          ,"FALSE"));
			Rows.Add(new TreasureChestRow       ( "halloweenchest"              , "Halloween Chest"             , "720"             , "30 gem|3 express pass|3 rare_item|3 epic item|3 booster"                 ,    "5"             ,    "0,0,60,40"                                ,    "100"          , "gem"                          ,"TRUE"));
			Rows.Add(new TreasureChestRow       ( "thanksgivingchest"           , "Thanksgiving Chest"          , "720"             , "3000 money|100 gem|3 express pass|3 epic item|3 booster"                 ,    "5"             ,    "0,0,60,40"                                ,    "100"          , "gem"                          ,"TRUE"));
			Rows.Add(new TreasureChestRow       ( "christmaschest"              , "Christmas Chest"             , "720"             , "3000 money|100 gem|3 express pass|3 epic item|3 booster"                 ,    "5"             ,    "0,0,60,40"                                ,    "100"          , "gem"                          ,"TRUE"));
			Rows.Add(new TreasureChestRow       ( "valentinechest"              , "Valentine Chest"             , "720"             , "3000 money|100 gem|3 express pass|3 epic item|3 booster"                 ,    "5"             ,    "0,0,60,40"                                ,    "100"          , "gem"                          ,"TRUE"));
			Rows.Add(new TreasureChestRow       ( "bigcrate"                    , "Big Crate"                   , "0"               , "3 rare_item|7 item"                                                       ,    "5"             ,    "80,20,0,0"                                ,    "0"            , "-"                            ,"FALSE"));
			Rows.Add(new TreasureChestRow       ( "giantcrate"                  , "Giant Crate"                 , "0"               , "1 epic_item|2 rare_item|12 uncommon_item"                                 ,    "5"             ,    "80,10,7,3"                                ,    "0"            , "-"                            ,"FALSE"));
			Rows.Add(new TreasureChestRow       ( "epiccrate"                   , "Epic Crate"                  , "0"               , "5 epic_item|15 rare_item"                                                 ,    "5"             ,    "80,10,7,3"                                ,    "0"            , "-"                            ,"FALSE"));
			
		}

		/// <summary>
		/// Return the protected instance of this singleton.
		/// Usage: TreasureChest.Instance.Rows[(int)TreasureChest.rowIds.{ROW_STRING_ID}];
		/// </summary>
		/// <value>The instance.</value>
		public static TreasureChest Instance {
			// The first read of this property triggers the nested type's initializer, so the table
			// is built on first use and not when TreasureChest is first referenced.
			get {
				return NestedTreasureChest.instance;
			}
		}

		/// <summary>
		/// The runtime runs this type's initializer once, which gives a single shared TreasureChest
		/// without any explicit locking.
		/// </summary>
		private class NestedTreasureChest {
			// Explicit static constructor to tell C# compiler
			// not to mark type as beforefieldinit.
			static NestedTreasureChest(){}
			internal static readonly TreasureChest instance = new TreasureChest();
		}
		public IGoogle2uRow GetGenRow(string in_RowString) {
			IGoogle2uRow row = null;
			try {
				// Enum.Parse matches names case-sensitively. For example, "goldchest" parses to 2
				// and returns Rows[2]. A numeric string beyond the last row makes the indexer
				// throw ArgumentOutOfRangeException, which derives from ArgumentException and is
				// also caught here.
				row = Rows[(int)Enum.Parse( typeof(rowIds), in_RowString )];
			} catch (System.ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
		/// <summary>
		/// Returns the same row as GetRow, typed as the row interface.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID) {
			IGoogle2uRow row = null;
			try {
				row = Rows[(int)in_RowID];
			} catch (System.Collections.Generic.KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: "+ e.Message);
			}
			return row;
		}
		
		/// <summary>
		/// The enum value is cast to int and used directly as the list index.
		/// </summary>
		public TreasureChestRow GetRow(rowIds in_RowID) {
			TreasureChestRow row = null;
			try {
				row = Rows[(int)in_RowID];
			} catch (System.Collections.Generic.KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: "+ e.Message);
			}
			return row;
		}
		/// <summary>
		/// Typed counterpart of the string GetGenRow; an unknown name logs and returns null.
		/// </summary>
		public TreasureChestRow GetRow(string in_RowString) {
			TreasureChestRow row = null;
			try {
				row = Rows[(int)Enum.Parse( typeof(rowIds), in_RowString )];
			} catch (System.ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
	}
}
