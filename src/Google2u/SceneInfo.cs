/*
 * Builds a fixed table of sixteen scene rows in code and returns rows by name or by enum id
 * through one shared instance. The private constructor fills Rows in the same order as rowNames
 * and the rowIds values, so a row's position in the list equals its enum value, and every lookup
 * depends on that match. The string lookups parse the text into rowIds and then index the list,
 * while the enum lookups index it directly. Each lookup logs an error and returns null when its
 * catch clause matches. Instance creates the table lazily on first use.
 */
namespace Google2u
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Implements IGoogle2uDB, so callers can fetch rows through the GetGenRow overloads as
	/// IGoogle2uRow without knowing the concrete row type; GetRow returns SceneInfoRow directly.
	/// </summary>
	public sealed class SceneInfo : IGoogle2uDB
	{
		/// <summary>
		/// Row keys in list order: entry i has the same spelling as the rowIds member whose value
		/// is i, so rowNames[3] is "row4" and Rows[3] is the row built with key "row4". Adding a
		/// row means extending this array, the enum and the constructor together.
		/// </summary>
		public string[] rowNames = new string[] {"row1", "row2", "row3", "row4", "row5", "row6", "row7", "row8", "row9", "row10", "row11", "row12", "row13", "row14", "row15", "row16"};

		/// <summary>
		/// Each member's value is its zero-based position in Rows. The string overloads rely on
		/// Enum.Parse matching these names exactly and case-sensitively, so "Row1" or "row17" fails
		/// to parse.
		/// </summary>
		public enum rowIds
		{
			row1 = 0,
			row2 = 1,
			row3 = 2,
			row4 = 3,
			row5 = 4,
			row6 = 5,
			row7 = 6,
			row8 = 7,
			row9 = 8,
			row10 = 9,
			row11 = 10,
			row12 = 11,
			row13 = 12,
			row14 = 13,
			row15 = 14,
			row16 = 15,
		}

		/// <summary>
		/// Filled once by the private constructor. List order is the lookup index, so reordering
		/// the Add calls below maps ids to the wrong scenes.
		/// </summary>
		public List<SceneInfoRow> Rows = new List<SceneInfoRow>();
		/// <summary>
		/// Private so only the nested holder creates the table. Every value is passed to the row
		/// type as text, with the pipe-separated name lists and comma-separated number lists left
		/// unsplit.
		/// </summary>
		private SceneInfo()
		{
			// Both pipe-separated lists in this row hold 16 names each. The five comma lists grow
			// by prefix, holding 4, 7, 10, 13 and 16 numbers, and each one starts with the
			// previous list's values.
			Rows.Add(new SceneInfoRow("row1", "1", "Normal", "Living Room", "knife|book|lemon slice|trousers|wire|spoon|cookies|discs|scarf|library card|tea|spare batteries|photo|cup|cat|pipe", "gingerbread|candle|padlock|marbles|necklace|milk|sweets|perfume|locket|paper|golden bowl|spray|hammer|waterproof case|pillow|medal", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "0", "-", "-", "-", "Glasses 1|Necklace 1|Necklace 3", "TRUE"));
			Rows.Add(new SceneInfoRow("row2", "2", "Normal", "Garage", "brush|saw|band aid|shoes|tripod|bamboo|wrench|weeds|horn|screwdriver|box|map|hammer|light bulb|cleaver|watch", "marbles|dumbbell|wings|crystal|valentine card|pouch|smoking pipe|display case|sculpt knife|lamp|hat|stopwatch|wire|gears|napkin|glue", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "2", "-", "-", "-", "Hat 1", "TRUE"));
			Rows.Add(new SceneInfoRow("row3", "3", "Normal", "Library", "book|loupe|rubber band|ink|headphone|pickaxe|smoothie|bottle|cook hat|ore bucket|clay|paper|hoe|belt|scythe|recorder", "colored beads|belt|towel|french fries|lamp|dragon|flashlight|wire|lollipop|golden thread|fan|gingerbread|bottle|megaphone|matchbox|tray", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "3", "-", "-", "-", "Glasses 1|Necklace 3", "TRUE"));
			Rows.Add(new SceneInfoRow("row4", "4", "Normal", "Attic", "dress|watering can|sandals|bracelet|papyrus|scissors|seed|plate|teapot|sword|glove|glasses|ribbon|monkey wrench|rake|drill bit", "bottle|map|sculpt knife|stone|golden bowl|wine|lamp|shovel|towel|golden thread|pickaxe|stopwatch|necklace|bracelet|matchbox|gold chain", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "3", "0", "-", "-", "-", "Hat 1|Glasses 1", "TRUE"));
			Rows.Add(new SceneInfoRow("row5", "5", "Normal", "Kitchen", "timber|milk|headband|pot|shovel|toaster|sugar cube|hot dog|cook hat|cracker|stone|fork|colored beads|pizza|key lime pie|eraser", "book|colored beads|locket|candle|belt|dragon|papyrus|egg|wings|decoder|lovely wrapper|bell|gold bar|notebook|recipe book|headband", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "7", "-", "-", "-", "Bow 1|Bell 3", "TRUE"));
			// Where most rows pass "-", this row passes "Attic", the scene name given in row4.
			// Rows 7, 11, 13, 14 and 15 do the same with Bedroom, Barn, Workshop, Roof Garden and
			// Gazebo.
			Rows.Add(new SceneInfoRow("row6", "6", "Normal", "Bedroom", "pouch|pen|glue|ink|suitcase|sock|display case|waffle|stylus|scroll|tripod|magazine|smoothie|shades|action cam|pipe", "pen|sock|lollipop|popcorn|pillow|perfume|book|makeup set|hairpin|coat|album|gown|egg|flashlight|movie ticket|pom poms", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "3", "0", "Attic", "-", "-", "Clothes 3", "TRUE"));
			Rows.Add(new SceneInfoRow("row7", "7", "Normal", "Bathroom", "brush|ribbon|balloon|glove|old coins|coat|wrench|photo|cat ear|doll|flower|coffee|discs|pudding|beach ball|feather", "blocks|bottle|liquid|makeup set|fan|lantern|winding key|book|rainbow hourglass|sweets|digital clock|bell|carbonate drink|flashlight|valentine card|pail", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "4", "0", "Bedroom", "-", "-", "Glasses 2|Bow 2", "TRUE"));
			Rows.Add(new SceneInfoRow("row8", "8", "Normal", "Barn", "hoe|frame|duster|clay|hat|monocular|candle|album|padlock|golden thread|glasses|ship|bamboo|ginger tea|rigid foam|juice", "french fries|pickaxe|tray|map|carbonate drink|aid kit|candle|cakes|polaroid|sweets|name plate|bowl|cap|gears|megaphone|hairpin", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "20", "-", "-", "-", "Hat 2|Bow 1|Necklace 3", "TRUE"));
			// This row and row16 put text instead of "-" in the two columns after the scene
			// reference. Here the second column is a single entry, while row16's is a pipe list of
			// five names.
			Rows.Add(new SceneInfoRow("row9", "9", "Normal", "Roof Garden", "crystal|plate|rabbit ear|notes|clay|ruler|notebook|lamp|pencil|soldering iron|bagel|gingerbread|microphone|helmet|jacket|balloon", "invitation card|chopsticks|mitten|sunglasses|belt|lotion|guitar|trophy|sand|movie ticket|cap|meat bun|lamp|sweets|megaphone|lollipop", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "0", "-", "Collect Item Collection", "Exotic Plant Seeds", "Hat 3|Glasses 3", "TRUE"));
			Rows.Add(new SceneInfoRow("row10", "10", "Normal", "Workshop", "bottle|hoe|razor|candle|plant|rake|net|cereal|cat ear|cat|watering can|jade|passport|mixer|waterproof case|watch", "story book|dumbbell|polaroid|cotton candy|shoes|lantern|cup|brush|gold chain|passport|kite|decoder|box|parchment|scroll|medal", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "27", "-", "-", "-", "Hat 3|Bell 2", "TRUE"));
			Rows.Add(new SceneInfoRow("row11", "11", "Normal", "Basement", "tweezers|lamp|pasta|shovel|spoon|notebook|jacket|microscope|band aid|honeycomb|papyrus|glasses|umbrella|hanger|frying pan|eraser", "cakes|curling iron|heels|baton|glove|mixer|lantern|monkey wrench|wok|microphone|pareo|computer|bolt|library card|purse|pail", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "5", "30", "Barn", "-", "-", "Hat 2", "TRUE"));
			Rows.Add(new SceneInfoRow("row12", "12", "Normal", "Wine Cellar", "spare batteries|milk|rubber band|hammer|flower|decoder|potato chips|binoculars|lemon slice|map|notes|toys|ship|cleaver|soldering iron|balloon", "timber|old coins|towel|pot|clown figure|photo|gold bar|notes|duster|bee|guitar|headlamp|invitation card|brooch|paintbrush|pail", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "50", "0", "-", "-", "-", "Necklace 2", "TRUE"));
			Rows.Add(new SceneInfoRow("row13", "13", "Normal", "Garden", "saw|tea|stylus|wire|plate|sugar cube|bagel|bamboo|cook hat|shades|candle|paper|monocular|gramophone|brooch|scarf", "pickaxe|chopsticks|notice board|shovel|hay|aid kit|name plate|pitchfork|padlock|monocular|plant|planks|watering can|brooch|key lime pie|wings", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "5", "0", "Workshop", "-", "-", "Clothes 1", "TRUE"));
			Rows.Add(new SceneInfoRow("row14", "14", "Normal", "Gazebo", "bolt|hat|juice|tripod|coat|turkey|box|bottle|feather|pipe|waffle|ear muff|display case|bee|bell|recorder", "gift|timber|medal|coat|glasses|stamp|display case|sundial|tray|notebook|album case|totem|bamboo|honeycomb|artifact|mitten", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "5", "0", "Roof Garden", "-", "-", "Bow 2|Bow 3", "TRUE"));
			Rows.Add(new SceneInfoRow("row15", "15", "Normal", "Stable", "ribbon|coat|plier|tweezers|matchbox|oil|ladle|seed|eraser|dough|hot dog|microscope|hanger|bowl|sunblock|sandals", "egg|pareo|gold chain|sandbox|kite|quill|cap|baton|fur ball|sweets|coat|disinfectant|boots|spray|jade|medal", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "5", "0", "Gazebo", "-", "-", "Clothes 2|Bell 3", "TRUE"));
			Rows.Add(new SceneInfoRow("row16", "16", "Normal", "Backyard", "toys|jacket|band aid|ear muff|pillow|bed linen|bolster|computer|pencil|microphone|scissors|map|mask|crystal|jade|feather", "stand|invitation card|notice board|hat|cotton candy|clipper|notes|popcorn|sandals|syringe|lovely wrapper|paintbrush|map|gears|napkin|catalogue", "85,65,5,75", "85,65,5,75,50,30,30", "85,65,5,75,50,30,30,60,3,5", "85,65,5,75,50,30,30,60,3,5,65,25,50", "85,65,5,75,50,30,30,60,3,5,65,25,50,5,3,2", "0", "0", "-", "Collect Item", "Milk|Ear Muff|Ginger Tea|Magazine|Gramophone", "Bow 3|Bell 1", "TRUE"));
		}

		/// <summary>
		/// Parses the key with Enum.Parse, casts it to int and indexes Rows. Unknown names, empty
		/// or whitespace text and null raise ArgumentException or its subclass
		/// ArgumentNullException, which the catch logs before returning null. A numeric string also
		/// parses: "3" gives value 3 and returns Rows[3], the row4 scene. "40" parses too, but the
		/// list indexer then throws ArgumentOutOfRangeException, another ArgumentException, so it
		/// is logged and null is returned.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retRow=null;

			try {
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
        
			return retRow;
		}

		/// <summary>
		/// Casts the enum to int and indexes Rows with no name lookup; rowIds.row5 has value 4 and
		/// returns Rows[4], the Kitchen row.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow retRow=null;
			try
			{
				retRow=Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return retRow;
		}

		/// <summary>
		/// Same index lookup as the enum GetGenRow, but typed as SceneInfoRow, so callers need no
		/// cast.
		/// </summary>
		public SceneInfoRow GetRow(rowIds in_RowID)
		{
			SceneInfoRow retRow=null;
			try
			{
				retRow=Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return retRow;
		}

		/// <summary>
		/// Same parse-then-index path and error handling as the string GetGenRow, but returning the
		/// concrete row type; GetRow("row16") parses to 15 and returns the Backyard row.
		/// </summary>
		public SceneInfoRow GetRow(string in_RowString)
		{
			SceneInfoRow retRow=null;
			try
			{
				retRow=Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString+" is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		/// <summary>
		/// Returns the table held by the nested holder. The first read triggers its construction,
		/// and later reads return the same object.
		/// </summary>
		public static SceneInfo Instance { get{ return NestedSceneInfo.instance; } }

		/// <summary>
		/// The empty static constructor keeps the runtime from marking the holder beforefieldinit,
		/// so instance is created when the holder is first touched, which happens only through
		/// Instance. The runtime runs that type initialisation once, even with several threads.
		/// </summary>
		private class NestedSceneInfo
		{
			static NestedSceneInfo() {}
			internal static readonly SceneInfo instance = new SceneInfo();
		}
	}
}
