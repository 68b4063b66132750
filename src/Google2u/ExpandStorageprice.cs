   /*
    * Holds a fixed table of thirty rows, each with a whole-number price and a type string, built
    * once in code and reached through a lazily created single instance. ExpandStoragePriceRow
    * turns each row's raw text cells into typed fields and returns them as text, either by column
    * position or by column header. ExpandStoragePrice adds its rows in the same order as the
    * rowIds enum and the rowNames array, so an enum member's integer value is that row's index in
    * Rows. The GetRow and GetGenRow overloads use that index directly, or first parse it from a
    * name string.
    */
   using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
namespace Google2u
{
    /// <summary>
    /// One table row with a parsed int price and a trimmed type string; Serializable lets Unity
    /// serialize its public fields.
    /// </summary>
    [System.Serializable]
    public class ExpandStoragePriceRow : IGoogle2uRow
    {
        public int _Price;
        public string _Type;
        /// <summary>
        /// Every cell arrives as raw text in column order, Price then Type, which is the same order
        /// GetStringDataByIndex uses.
        /// </summary>
        public ExpandStoragePriceRow(string __STRING_ID, string __Price, string __Type)
        {
            int temp_Price;
            // NumberStyles.Any under the invariant culture accepts a sign, surrounding spaces, ','
            // group separators or a zero fraction on any device, so "1,000" gives 1000 and "300.0"
            // gives 300, while "300.5" fails.
            if(Int32.TryParse(__Price,NumberStyles.Any,CultureInfo.InvariantCulture,out temp_Price))
            {
                _Price = temp_Price;
            }
            else
            {
                // A failed parse is only logged; construction goes on and _Price keeps its default
                // of 0, so the row still exists with a price of 0.
                Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
            }
            // Trim removes spaces around the cell text; a null __Type throws
            // NullReferenceException here.
            _Type = __Type.Trim();
        }

        /// <summary>
        /// The column count matches the switch below, so indexes 0 to Length - 1 are exactly the
        /// ones that return data.
        /// </summary>
        public int Length
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// Positional read of a column as text; an index outside 0..1 returns string.Empty rather
        /// than throwing.
        /// </summary>
        public string this[int i]
        {
            get
            {
                return GetStringDataByIndex(i);
            }
        }
        /// <summary>
        /// Index 0 is Price and 1 is Type. Price is re-rendered from the int, so the text can
        /// differ from the original cell: "1,000" comes back as "1000".
        /// </summary>
        public string GetStringDataByIndex(int index)
        {
            string curString = string.Empty;
            switch(index)
            {
            case 0:
                curString = _Price.ToString();
                break;
            case 1:
                curString = _Type.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// The header match is exact and case-sensitive, so "Price" works but "price" or an unknown
        /// header returns string.Empty.
        /// </summary>
        public string GetStringData(string colID)
        {
            string curString = string.Empty;
            switch(colID)
            {
            case "Price":
                curString = _Price.ToString();
                break;
            case "Type":
                curString = _Type.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// For the first row this yields "{Price : 300} {Type : money} ", including the trailing
        /// space.
        /// </summary>
        public override string ToString()
        {
            string curString = string.Empty;
                curString +=
            "{Price : "
            + _Price.ToString()
            + "} ";            curString +=
            "{Type : "
            + _Type.ToString()
            + "} ";
            return curString;
        }
    }
    /// <summary>
    /// The class is sealed and its parameterless constructor is private, so the object behind
    /// Instance is the only one that exists.
    /// </summary>
    public sealed class ExpandStoragePrice : IGoogle2uDB
    {
        /// <summary>
        /// Names in row order: position i names Rows[i] and matches rowIds member i.
        /// </summary>
        public string[] rowNames = new string[] { "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "Level9", "Level10", "Level11", "Level12", "Level13", "Level14", "Level15", "Level16", "Level17", "Level18", "Level19", "Level20", "Level21", "Level22", "Level23", "Level24", "Level25", "Level26", "Level27", "Level28", "Level29", "Level30" };
        /// <summary>
        /// Filled only by the constructor. Because lookups treat enum values as indexes, inserting
        /// or removing an entry later shifts every later row onto the wrong ID.
        /// </summary>
        public List<ExpandStoragePriceRow> Rows = new List<ExpandStoragePriceRow>();

        /// <summary>
        /// Member values run from 0 (Level1) to 29 (Level30) and serve as indexes into Rows; for
        /// example, Level11 is 10, and Rows[10] is priced 10 "gem".
        /// </summary>
        public enum rowIds
        {
            Level1,
            Level2,
            Level3,
            Level4,
            Level5,
            Level6,
            Level7,
            Level8,
            Level9,
            Level10,
            Level11,
            Level12,
            Level13,
            Level14,
            Level15,
            Level16,
            Level17,
            Level18,
            Level19,
            Level20,
            Level21,
            Level22,
            Level23,
            Level24,
            Level25,
            Level26,
            Level27,
            Level28,
            Level29,
            Level30,
        };

        /// <summary>
        /// Appends rows in rowIds order. The first ten are "money" at 300 up to 100000, and the
        /// last twenty are "gem" at 10 up to 1300. An added row needs a new rowIds member and
        /// rowNames entry at the same position.
        /// </summary>
        ExpandStoragePrice()
        {
            Rows.Add(new ExpandStoragePriceRow(
                "Level1", // StringID 
                "300", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level2", // StringID 
                "500", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level3", // StringID 
                "1000", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level4", // StringID 
                "2500", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level5", // StringID 
                "5000", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level6", // StringID 
                "10000", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level7", // StringID 
                "25000", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level8", // StringID 
                "50000", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level9", // StringID 
                "75000", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level10", // StringID 
                "100000", // Price 
                "money"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level11", // StringID 
                "10", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level12", // StringID 
                "25", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level13", // StringID 
                "50", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level14", // StringID 
                "75", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level15", // StringID 
                "100", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level16", // StringID 
                "150", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level17", // StringID 
                "200", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level18", // StringID 
                "250", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level19", // StringID 
                "300", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level20", // StringID 
                "400", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level21", // StringID 
                "400", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level22", // StringID 
                "500", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level23", // StringID 
                "600", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level24", // StringID 
                "700", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level25", // StringID 
                "800", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level26", // StringID 
                "900", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level27", // StringID 
                "1000", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level28", // StringID 
                "1100", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level29", // StringID 
                "1200", // Price 
                "gem"
                ));
            Rows.Add(new ExpandStoragePriceRow(
                "Level30", // StringID 
                "1300", // Price 
                "gem"
                ));
        }

        /// <summary>
        /// The first read touches NestedExpandStoragePrice, whose static field initializer builds
        /// the table; the runtime runs that initializer once, so every later read returns the same
        /// object.
        /// </summary>
        public static ExpandStoragePrice Instance
         {
             get
             {
                 return NestedExpandStoragePrice.instance;
             }
         }
 
         /// <summary>
         /// This holder keeps construction tied to the first read of Instance.
         /// </summary>
         class NestedExpandStoragePrice
         {
             // Explicit static constructor to tell C# compiler
             // not to mark type as beforefieldinit
             static NestedExpandStoragePrice()
             {
             }
 
             internal static readonly ExpandStoragePrice instance = new ExpandStoragePrice();
         }

        /// <summary>
        /// Enum.Parse is case-sensitive: "Level3" maps to 2 and returns Rows[2] (1000 "money"). A
        /// digit string also parses, so "4" returns Level5's row. A null, empty or unknown name, or
        /// a number such as "99" that falls outside Rows, raises ArgumentException or a subclass of
        /// it, which is logged, and null is returned.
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
        /// The cast gives the list index directly, so Level30 reads Rows[29]; the row is returned
        /// typed as the interface.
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
        /// Same index lookup, but it returns the concrete row type so _Price and _Type can be read
        /// without a cast.
        /// </summary>
        public ExpandStoragePriceRow GetRow(rowIds in_RowID)
        {
            ExpandStoragePriceRow curRow = null;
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
        /// Same name parsing and null-on-failure result as GetGenRow(string), returning the
        /// concrete row type.
        /// </summary>
        public ExpandStoragePriceRow GetRow(string in_RowString)
        {
            ExpandStoragePriceRow curRow = null;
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
