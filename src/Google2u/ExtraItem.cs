   /*
    * Holds a fixed table of 48 items, each with a display name and a whole-number price, created
    * once in code and handed out through a lazily built single instance. ExtraItemRow turns each
    * pair of text cells into a trimmed string and a parsed int, and returns them as text by column
    * position or by header. ExtraItem appends its rows in exactly the order of the rowIds enum and
    * the rowNames array, so casting an enum member to int yields its index in Rows. The GetRow and
    * GetGenRow overloads rely on this, taking either the enum member or its name as a string.
    */
   using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
namespace Google2u
{
    /// <summary>
    /// A two-column row in the order Name then Price, the reverse of ExpandStoragePriceRow, so
    /// index 0 here is the name.
    /// </summary>
    [System.Serializable]
    public class ExtraItemRow : IGoogle2uRow
    {
        public string _Name;
        public int _Price;
        /// <summary>
        /// The name is trimmed before the price is parsed, so a null name throws
        /// NullReferenceException before any parsing happens.
        /// </summary>
        public ExtraItemRow(string __STRING_ID, string __Name, string __Price)
        {
            _Name = __Name.Trim();
            int temp_Price;
            // Any number style under the invariant culture: " 12 " gives 12 and "1,200" gives 1200
            // regardless of device settings, while a real fraction such as "3.5" fails.
            if(Int32.TryParse(__Price,NumberStyles.Any,CultureInfo.InvariantCulture,out temp_Price))
            {
                _Price = temp_Price;
            }
            else
            {
                // The failure is only logged; _Price stays 0 and the row is still built with a
                // zero price.
                Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
            }
        }

        /// <summary>
        /// Two columns; GetStringDataByIndex returns data for exactly indexes 0 and 1.
        /// </summary>
        public int Length
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// Positional read of one column as text, with the same out-of-range result as
        /// GetStringDataByIndex.
        /// </summary>
        public string this[int i]
        {
            get
            {
                return GetStringDataByIndex(i);
            }
        }
        /// <summary>
        /// Index 0 gives the display name, which may differ from the ID, as in "Rubber Band" with
        /// its space. Index 1 gives the price as int text, and any other index returns
        /// string.Empty.
        /// </summary>
        public string GetStringDataByIndex(int index)
        {
            string curString = string.Empty;
            switch(index)
            {
            case 0:
                curString = _Name.ToString();
                break;
            case 1:
                curString = _Price.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// Headers must match exactly and case-sensitively: "Name" and "Price" return data, while
        /// "name" or "Cost" return string.Empty.
        /// </summary>
        public string GetStringData(string colID)
        {
            string curString = string.Empty;
            switch(colID)
            {
            case "Name":
                curString = _Name.ToString();
                break;
            case "Price":
                curString = _Price.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// For the Glue row this gives "{Name : Glue} {Price : 3} ", with a trailing space.
        /// </summary>
        public override string ToString()
        {
            string curString = string.Empty;
                curString +=
            "{Name : "
            + _Name.ToString()
            + "} ";            curString +=
            "{Price : "
            + _Price.ToString()
            + "} ";
            return curString;
        }
    }
    /// <summary>
    /// Sealed, with a private parameterless constructor, so Instance is the only way to reach the
    /// table.
    /// </summary>
    public sealed class ExtraItem : IGoogle2uDB
    {
        /// <summary>
        /// 48 identifiers without spaces, aligned by position with rowIds and Rows; the Name column
        /// holds the spaced display form where one exists.
        /// </summary>
        public string[] rowNames = new string[] { "Glue", "Plier", "Pasta", "RubberBand", "Pipe", "Teapot", "Pencil", "Feather", "Recorder", "BandAid", "Watch", "Razor", "Horn", "Headband", "Stylus", "Padlock", "Eraser", "Juice", "Duster", "RabbitEar", "CatEar", "Balloon", "CookHat", "Scarf", "Sandals", "LemonSlice", "DrillBit", "Wings", "SculptKnife", "Locket", "GoldChain", "Towel", "Medal", "Polaroid", "Lollipop", "Hairpin", "Tray", "PomPoms", "Wok", "Mitten", "Sand", "Pail", "Heels", "RainbowHourglass", "Liquid", "NoticeBoard", "Catalogue", "FurBall" };
        /// <summary>
        /// Populated once by the constructor. Its order is what the enum lookups depend on, so it
        /// must not be reordered, and no item may be inserted ahead of existing ones.
        /// </summary>
        public List<ExtraItemRow> Rows = new List<ExtraItemRow>();

        /// <summary>
        /// Values run from 0 (Glue) to 47 (FurBall) and double as indexes into Rows; for example,
        /// RubberBand is 3, and Rows[3] is "Rubber Band" at price 4.
        /// </summary>
        public enum rowIds
        {
            Glue,
            Plier,
            Pasta,
            RubberBand,
            Pipe,
            Teapot,
            Pencil,
            Feather,
            Recorder,
            BandAid,
            Watch,
            Razor,
            Horn,
            Headband,
            Stylus,
            Padlock,
            Eraser,
            Juice,
            Duster,
            RabbitEar,
            CatEar,
            Balloon,
            CookHat,
            Scarf,
            Sandals,
            LemonSlice,
            DrillBit,
            Wings,
            SculptKnife,
            Locket,
            GoldChain,
            Towel,
            Medal,
            Polaroid,
            Lollipop,
            Hairpin,
            Tray,
            PomPoms,
            Wok,
            Mitten,
            Sand,
            Pail,
            Heels,
            RainbowHourglass,
            Liquid,
            NoticeBoard,
            Catalogue,
            FurBall,
        };

        /// <summary>
        /// Appends 48 rows in enum order, each with its ID, display name and price text between 3
        /// and 12. Adding an item takes a new enum member, a new rowNames entry and a new Add call,
        /// all at the same position; otherwise the name and enum lookups return a neighbouring row.
        /// </summary>
        ExtraItem()
        {
            Rows.Add(new ExtraItemRow(
                "Glue", // StringID 
                "Glue", // Name 
                "3"
                ));
            Rows.Add(new ExtraItemRow(
                "Plier", // StringID 
                "Plier", // Name 
                "3"
                ));
            Rows.Add(new ExtraItemRow(
                "Pasta", // StringID 
                "Pasta", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "RubberBand", // StringID 
                "Rubber Band", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Pipe", // StringID 
                "Pipe", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "Teapot", // StringID 
                "Teapot", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "Pencil", // StringID 
                "Pencil", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Feather", // StringID 
                "Feather", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Recorder", // StringID 
                "Recorder", // Name 
                "12"
                ));
            Rows.Add(new ExtraItemRow(
                "BandAid", // StringID 
                "Band Aid", // Name 
                "12"
                ));
            Rows.Add(new ExtraItemRow(
                "Watch", // StringID 
                "Watch", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "Razor", // StringID 
                "Razor", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "Horn", // StringID 
                "Horn", // Name 
                "8"
                ));
            Rows.Add(new ExtraItemRow(
                "Headband", // StringID 
                "Headband", // Name 
                "8"
                ));
            Rows.Add(new ExtraItemRow(
                "Stylus", // StringID 
                "Stylus", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Padlock", // StringID 
                "Padlock", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Eraser", // StringID 
                "Eraser", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Juice", // StringID 
                "Juice", // Name 
                "8"
                ));
            Rows.Add(new ExtraItemRow(
                "Duster", // StringID 
                "Duster", // Name 
                "8"
                ));
            Rows.Add(new ExtraItemRow(
                "RabbitEar", // StringID 
                "Rabbit Ear", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "CatEar", // StringID 
                "Cat Ear", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "Balloon", // StringID 
                "Balloon", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "CookHat", // StringID 
                "Cook Hat", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Scarf", // StringID 
                "Scarf", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Sandals", // StringID 
                "Sandals", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "LemonSlice", // StringID 
                "Lemon Slice", // Name 
                "3"
                ));
            Rows.Add(new ExtraItemRow(
                "DrillBit", // StringID 
                "Drill Bit", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "Wings", // StringID 
                "Wings", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "SculptKnife", // StringID 
                "Sculpt Knife", // Name 
                "6"
                ));
            Rows.Add(new ExtraItemRow(
                "Locket", // StringID 
                "Locket", // Name 
                "3"
                ));
            Rows.Add(new ExtraItemRow(
                "GoldChain", // StringID 
                "Gold Chain", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Towel", // StringID 
                "Towel", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Medal", // StringID 
                "Medal", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Polaroid", // StringID 
                "Polaroid", // Name 
                "5"
                ));
            Rows.Add(new ExtraItemRow(
                "Lollipop", // StringID 
                "Lollipop", // Name 
                "3"
                ));
            Rows.Add(new ExtraItemRow(
                "Hairpin", // StringID 
                "Hairpin", // Name 
                "5"
                ));
            Rows.Add(new ExtraItemRow(
                "Tray", // StringID 
                "Tray", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "PomPoms", // StringID 
                "Pom Poms", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Wok", // StringID 
                "Wok", // Name 
                "5"
                ));
            Rows.Add(new ExtraItemRow(
                "Mitten", // StringID 
                "Mitten", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Sand", // StringID 
                "Sand", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Pail", // StringID 
                "Pail", // Name 
                "4"
                ));
            Rows.Add(new ExtraItemRow(
                "Heels", // StringID 
                "Heels", // Name 
                "5"
                ));
            Rows.Add(new ExtraItemRow(
                "RainbowHourglass", // StringID 
                "Rainbow Hourglass", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Liquid", // StringID 
                "Liquid", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "NoticeBoard", // StringID 
                "Notice Board", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "Catalogue", // StringID 
                "Catalogue", // Name 
                "10"
                ));
            Rows.Add(new ExtraItemRow(
                "FurBall", // StringID 
                "FurBall", // Name 
                "5"
                ));
        }

        /// <summary>
        /// The first read builds the table through the nested holder, and every later read gets
        /// that same ExtraItem.
        /// </summary>
        public static ExtraItem Instance
         {
             get
             {
                 return NestedExtraItem.instance;
             }
         }
 
         /// <summary>
         /// The holder's static field initializer creates the instance; the runtime runs it once,
         /// on first access to this nested class.
         /// </summary>
         class NestedExtraItem
         {
             // Explicit static constructor to tell C# compiler
             // not to mark type as beforefieldinit
             static NestedExtraItem()
             {
             }
 
             internal static readonly ExtraItem instance = new ExtraItem();
         }

        /// <summary>
        /// Resolves the name with case-sensitive Enum.Parse and then indexes Rows, so "Teapot"
        /// yields Rows[5]. A digit string such as "7" parses as the number 7 and yields Rows[7],
        /// Feather. Null, empty or unknown names raise ArgumentException or a subclass, which is
        /// logged, and null is returned.
        /// </summary>
        public IGoogle2uRow GetGenRow(string in_RowString)
        {
            IGoogle2uRow curRow = null;
            try
            {
                curRow = Rows[(int)System.Enum.Parse(typeof(rowIds),in_RowString)];
            }
            catch (ArgumentException )
            {
                Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
            }
            return curRow;
        }
        /// <summary>
        /// The enum overload uses the cast value as the index, so FurBall gives 47, the last row,
        /// typed as IGoogle2uRow.
        /// </summary>
        public IGoogle2uRow GetGenRow(rowIds in_RowID)
        {
            IGoogle2uRow curRow = null;
            try
            {
                curRow = Rows[(int)in_RowID];
            }
            catch (System.Collections.Generic.KeyNotFoundException err)
            {
                Debug.LogError(in_RowID + " not found: " + err.Message);
            }
            return curRow;
        }
        /// <summary>
        /// Same index lookup, returned as ExtraItemRow so _Name and _Price can be read without
        /// casting.
        /// </summary>
        public ExtraItemRow GetRow(rowIds in_RowID)
        {
            ExtraItemRow curRow = null;
            try
            {
                curRow = Rows[(int)in_RowID];
            }
            catch (System.Collections.Generic.KeyNotFoundException err)
            {
                Debug.LogError(in_RowID + " not found: " + err.Message);
            }
            return curRow;
        }
        /// <summary>
        /// String overload returning ExtraItemRow; a name outside the enum logs an error and
        /// returns null instead of throwing, so callers need to check for null.
        /// </summary>
        public ExtraItemRow GetRow(string in_RowString)
        {
            ExtraItemRow curRow = null;
            try
            {
                curRow = Rows[(int)System.Enum.Parse(typeof(rowIds),in_RowString)];
            }
            catch (ArgumentException )
            {
                Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
            }
            return curRow;
        }

    }

}
