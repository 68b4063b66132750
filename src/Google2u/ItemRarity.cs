/*
 * Holds a fixed table of four rarity rows, built once in the private constructor. Each row gets
 * the rarity name twice and a pipe-separated list of item names. Callers reach the table through
 * Instance and fetch a row by rowIds value or by name; both routes turn the key into an integer
 * index into Rows. A string that fails to parse is logged and yields null instead of throwing.
 */
namespace Google2u {
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	// this stores all the entries per spreadsheet
	public sealed class ItemRarity : IGoogle2uDB {
			/// <summary>
			/// Each member's integer value is used directly as an index into Rows, so this order
			/// must match the order the constructor adds rows; for example, Rare is 2, so it is the
			/// third row added.
			/// </summary>
			public enum rowIds {	Ordinary
						,Uncommon
						,Rare
						,Epic
						};	// rowID map for optional use
		public string[] rowNames = {
			"Ordinary"
			,"Uncommon"
			,"Rare"
			,"Epic"
			};	// textual name of each row
		/// <summary>
		/// The constructor fills this list, and lookups assume it holds one entry per rowIds member
		/// in enum order.
		/// </summary>
		public List<ItemRarityRow> Rows = new List<ItemRarityRow>();
		// adhere to the IGoogle2uDB interface
		public IGoogle2uRow GetGenRow(string in_RowString) {
			IGoogle2uRow t = default(IGoogle2uRow);
			try {
				// Enum.Parse is case-sensitive and also accepts numeric strings. "Epic" gives
				// index 3, and an unknown name throws ArgumentException, which is caught below.
				// "9" parses but indexes past the list, and the ArgumentOutOfRangeException it
				// throws is also caught, because it derives from ArgumentException.
				t = (Rows[((int)((ItemRarity.rowIds) System.Enum.Parse(typeof(ItemRarity.rowIds), in_RowString)))]);
			}
			catch (System.ArgumentException) {
				Debug.LogError (in_RowString + " is not a member of the rowIds enumeration.");
			}
			return t;
		}
		public IGoogle2uRow GetGenRow(ItemRarity.rowIds in_RowID) {
			IGoogle2uRow t = default(IGoogle2uRow);
			try {
				// The enum value is cast straight to an index, with no name parsing.
				t = Rows[((int)in_RowID) ];
			}
			catch(KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return t;
		}
		// gets an entry based on the rowId enumeration
		public ItemRarityRow GetRow(ItemRarity.rowIds in_RowID) {
			ItemRarityRow t = default(ItemRarityRow);
			try {
				t = Rows[((int)in_RowID) ];
			}
			catch(KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return t;
		}
		public ItemRarityRow GetRow(string in_RowString) {
			ItemRarityRow t = default(ItemRarityRow);
			try {
				// Uses the same parse-then-index route as the string overload of GetGenRow, but
				// returns the concrete row type.
				t = Rows[((int)((ItemRarity.rowIds) System.Enum.Parse(typeof(ItemRarity.rowIds), in_RowString)))];
			}
			catch (System.ArgumentException) {
				Debug.LogError (in_RowString + " is not a member of the rowIds enumeration.");
			}
			return t;
		}
		// constructor
		ItemRarity() {
			// add rows from spreadsheet
			Rows.Add(new ItemRarityRow("Ordinary", "Ordinary", "Cookies|Tea|Smoothie|Waffle|Saw|Glove|Hammer|Bolt|Ink|Book|Pen|Loupe|Wire|Spare Batteries|Discs|Tripod|Hoe|Pickaxe|Stone|Knife|Plate|Ribbon|Timber|Crystal|Brush|Photo|Pouch|Old Coins|Pot|Colored Beads|Dress|Trousers|Bottle|Egg|Marbles|Dumbbell|Sock|Cakes|French Fries|Popcorn|Chopsticks|Baton|Trophy|Invitation Card|Perfume|Story Book|Pitchfork|Gift|Sundial|Blocks|Stand"));
			Rows.Add(new ItemRarityRow("Uncommon", "Uncommon", "Sugar Cube|Coffee|Toaster|Bagel|Hot dog|Wrench|Glasses|Tweezers|Hat|Scissors|Watering can|Headphone|Album|Fork|Spoon|Candle|Coat|Frame|Display Case|Bamboo|Clay|Flower|Notes|Box|Map|Shovel|Seed|Lamp|Papyrus|Cup|Plant|Shoes|Belt|Gold Bar|Necklace|Golden Bowl|Fan|Makeup Set|Carbonate Drink|Name Plate|Cap|Curling Iron|Pareo|Sunglasses|Guitar|Kite|Cotton Candy|Hay|Digital Clock|Winding Key|Boots|Sandbox|Lovely Wrapper"));
			Rows.Add(new ItemRarityRow("Rare", "Rare", "Ginger Tea|Cracker|Monkey wrench|Screwdriver|Jacket|Pudding|Mixer|Dough|Magazine|Computer|Action Cam|Rake|Binoculars|Ruler|Helmet|Ore bucket|Pillow|Bolster|Sunblock|Shades|Umbrella|Gingerbread|Pizza|potato chips|Ladle|Bee|Mask|Matchbox|Scythe|Rigid foam|Doll|Toys|Frying Pan|Hanger|Cleaver|Light bulb|Cat|Oil|Milk|Cereal|Suitcase|Dragon|Stopwatch|Spray|Smoking Pipe|Valentine Card|Gown|Flashlight|Aid Kit|Lotion|Purse|Headlamp|Clown Figure|Album Case|Stamp|Clipper|Quill"));
			Rows.Add(new ItemRarityRow("Epic", "Epic", "Notebook|Paper|Soldering Iron|Key Lime Pie|Library Card|Waterproof case|Microphone|Weeds|Microscope|Monocular|Gramophone|Bowl|Bed linen|Beach Ball|Turkey|Ear muff|Ship|Jade|Net|Honeycomb|Sword|Brooch|Scroll|Decoder|Bell|Golden Thread|Bracelet|Passport|Gears|Napkin|Recipe Book|Sweets|Megaphone|Meat Bun|Lantern|Paintbrush|Parchment|Movie Ticket|Planks|Artifact|Totem|Syringe|Disinfectant"));		}
		// this is a typical container class singleton pattern
		public static ItemRarity Instance	{
				get	{
					// The first read touches NestedItemRarity, whose static initializer runs the
					// constructor once; every later read returns that same object.
					return NestedItemRarity.instance;
				}
		}
		class NestedItemRarity {
			internal static readonly ItemRarity instance = new ItemRarity();
		}
	}
}
