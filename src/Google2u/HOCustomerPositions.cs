   /*
    * Holds a fixed table of 17 rows, each a name plus a 2D position and a 2D scale, where the
    * vectors are given as comma-separated text; the table is built once and reached through a
    * lazily created single instance. HOCustomerPositionsRow parses each vector cell into a Unity
    * Vector2 using invariant-culture floats, logging instead of throwing when a cell is malformed.
    * It returns fields as text by index or by header. HOCustomerPositions appends its rows in
    * rowIds order, so an enum member's integer value is its index in Rows; the lookup overloads
    * use that value directly or after parsing a name.
    */
   using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
namespace Google2u
{
    /// <summary>
    /// Three columns, in the order Name, Position, Scale.
    /// </summary>
    [System.Serializable]
    public class HOCustomerPositionsRow : IGoogle2uRow
    {
        public string _Name;
        public Vector2 _Position;
        public Vector2 _Scale;
        /// <summary>
        /// Each vector cell should read "x,y". Components are parsed one by one, so a bad component
        /// affects only its own axis.
        /// </summary>
        public HOCustomerPositionsRow(string __STRING_ID, string __Name, string __Position, string __Scale)
        {
            _Name = __Name.Trim();
            // Empty pieces are dropped, so "1,,2" still gives two components. If there are more
            // than two components, the mismatch is logged and only the first two are used; missing
            // components stay 0.
            string[] _Position_v2Parse = __Position.Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
            if(_Position_v2Parse.Length != 2)
            {
                Debug.LogError("Incorrect number of parameters for Vector2 in "+__Position);
            }
            // The buffer starts as zeros, so a component that fails TryParse leaves its slot at 0;
            // for example, "a,3" becomes (0, 3).
            float[] _Position_floatParse = new float[2];
            // The bound is the smaller of 2 and the split count, so short input never indexes past
            // the split array, and extra parts are never read.
            for(int i = 0; i < 2 && i < _Position_v2Parse.Length; i++)
            {
                float _Position_curConv;
                // NumberStyles.Float with the invariant culture reads '.' as the decimal point on
                // every device, so "2.2,-126.7" gives (2.2, -126.7); a leading minus sign and
                // exponents are also accepted.
                if(float.TryParse(_Position_v2Parse[i],NumberStyles.Float,CultureInfo.InvariantCulture,out _Position_curConv))
                {
                    _Position_floatParse[i] = _Position_curConv;
                }
                else
                {
                    Debug.LogError("Error parsing "+ __Position +" Component: "+_Position_v2Parse[i]+ " parameter "+ i.ToString()+ " of variable _Position");
                }
            }
            // Each axis is assigned straight into the Vector2 struct field; this is possible
            // because _Position is a field rather than a property returning a copy.
            _Position.x = _Position_floatParse[0];
            _Position.y = _Position_floatParse[1];
            // Scale goes through the same split-and-parse steps as Position, so "0.09,0.09"
            // becomes (0.09, 0.09).
            string[] _Scale_v2Parse = __Scale.Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
            if(_Scale_v2Parse.Length != 2)
            {
                Debug.LogError("Incorrect number of parameters for Vector2 in "+__Scale);
            }
            float[] _Scale_floatParse = new float[2];
            for(int i = 0; i < 2 && i < _Scale_v2Parse.Length; i++)
            {
                float _Scale_curConv;
                if(float.TryParse(_Scale_v2Parse[i],NumberStyles.Float,CultureInfo.InvariantCulture,out _Scale_curConv))
                {
                    _Scale_floatParse[i] = _Scale_curConv;
                }
                else
                {
                    Debug.LogError("Error parsing "+ __Scale +" Component: "+_Scale_v2Parse[i]+ " parameter "+ i.ToString()+ " of variable _Scale");
                }
            }
            _Scale.x = _Scale_floatParse[0];
            _Scale.y = _Scale_floatParse[1];
        }

        /// <summary>
        /// Three columns, so indexes 0 to 2 return data.
        /// </summary>
        public int Length
        {
            get
            {
                return 3;
            }
        }
        public string this[int i]
        {
            get
            {
                return GetStringDataByIndex(i);
            }
        }
        /// <summary>
        /// Vectors are returned through Vector2.ToString, giving Unity's formatted vector text
        /// rather than the original "x,y" cell; any index other than 0 to 2 returns string.Empty.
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
                curString = _Position.ToString();
                break;
            case 2:
                curString = _Scale.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// Accepts "Name", "Position" and "Scale", matched exactly and case-sensitively; anything
        /// else yields string.Empty.
        /// </summary>
        public string GetStringData(string colID)
        {
            string curString = string.Empty;
            switch(colID)
            {
            case "Name":
                curString = _Name.ToString();
                break;
            case "Position":
                curString = _Position.ToString();
                break;
            case "Scale":
                curString = _Scale.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// Joins all three columns as "{Name : …} {Position : …} {Scale : …} ", with a trailing
        /// space.
        /// </summary>
        public override string ToString()
        {
            string curString = string.Empty;
                curString +=
            "{Name : "
            + _Name.ToString()
            + "} ";            curString +=
            "{Position : "
            + _Position.ToString()
            + "} ";            curString +=
            "{Scale : "
            + _Scale.ToString()
            + "} ";
            return curString;
        }
    }
    /// <summary>
    /// The private constructor and the nested holder make Instance the only access path to the
    /// table.
    /// </summary>
    public sealed class HOCustomerPositions : IGoogle2uDB
    {
        /// <summary>
        /// 17 IDs, aligned by position with rowIds and Rows.
        /// </summary>
        public string[] rowNames = new string[] { "cust1", "cust2", "cust3", "cust4", "cust5", "cust6", "cust7", "cust8", "cust9", "cust10", "cust11", "cust12", "cust13", "cust14", "cust15", "cust16", "cust17" };
        public List<HOCustomerPositionsRow> Rows = new List<HOCustomerPositionsRow>();

        /// <summary>
        /// Values run from 0 (cust1) to 16 (cust17); for example, cust3 is 2, and Rows[2] is
        /// "Actor" at (5.9, -154.3) with scale (0.1, 0.1).
        /// </summary>
        public enum rowIds
        {
            cust1,
            cust2,
            cust3,
            cust4,
            cust5,
            cust6,
            cust7,
            cust8,
            cust9,
            cust10,
            cust11,
            cust12,
            cust13,
            cust14,
            cust15,
            cust16,
            cust17,
        };

        /// <summary>
        /// Adds 17 rows in enum order. Every position and scale string here has exactly two parts,
        /// so none triggers the component-count error, and each scale uses equal x and y values
        /// between 0.09 and 0.105.
        /// </summary>
        HOCustomerPositions()
        {
            Rows.Add(new HOCustomerPositionsRow(
                "cust1", // StringID 
                "Little Boy", // Name 
                "2.2,-126.7", // Position 
                "0.09,0.09" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust2", // StringID 
                "Little Girl", // Name 
                "3.9,-137.2", // Position 
                "0.095,0.095" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust3", // StringID 
                "Actor", // Name 
                "5.9,-154.3", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust4", // StringID 
                "Business Woman", // Name 
                "5.1,-153.8", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust5", // StringID 
                "Business Man", // Name 
                "4.2,-160", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust6", // StringID 
                "Grandma", // Name 
                "3.5,-136.3", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust7", // StringID 
                "Scientist", // Name 
                "-0.9,-159.9", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust8", // StringID 
                "African American", // Name 
                "1.9,-160", // Position 
                "0.105,0.105" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust9", // StringID 
                "Rich Woman", // Name 
                "1.4,-146.3", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust10", // StringID 
                "Rich Man", // Name 
                "3.6,-160", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust11", // StringID 
                "Korean", // Name 
                "6.0,-141.9", // Position 
                "0.09,0.09" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust12", // StringID 
                "Sportsman", // Name 
                "5.9,-161", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust13", // StringID 
                "Attorney", // Name 
                "10.5,-158.4", // Position 
                "0.095,0.095" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust14", // StringID 
                "Famous Model", // Name 
                "-0.8,-125.3", // Position 
                "0.09,0.09" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust15", // StringID 
                "Mayor", // Name 
                "7.1,-148.4", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust16", // StringID 
                "Novelist", // Name 
                "4.8,-141.4", // Position 
                "0.1,0.1" // Scale 
                ));
            Rows.Add(new HOCustomerPositionsRow(
                "cust17", // StringID 
                "Rich Prince", // Name 
                "6.1,-162.7", // Position 
                "0.1,0.1" // Scale 
                ));
        }

        /// <summary>
        /// Returns the one table, which is built the first time this getter runs.
        /// </summary>
        public static HOCustomerPositions Instance
         {
             get
             {
                 return NestedHOCustomerPositions.instance;
             }
         }
 
         /// <summary>
         /// The runtime runs this holder's static field initializer once, when the holder is first
         /// accessed through Instance.
         /// </summary>
         class NestedHOCustomerPositions
         {
             // Explicit static constructor to tell C# compiler
             // not to mark type as beforefieldinit
             static NestedHOCustomerPositions()
             {
             }
 
             internal static readonly HOCustomerPositions instance = new HOCustomerPositions();
         }

        /// <summary>
        /// Case-sensitive name lookup: "cust17" parses to 16 and returns the last row. An unknown,
        /// empty or null name, or a digit string outside 0 to 16, raises ArgumentException or a
        /// subclass of it, which is logged, and null is returned.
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
        /// The enum overload indexes Rows with the cast value and returns the row as IGoogle2uRow.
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
        /// Same lookup, typed as HOCustomerPositionsRow so _Position and _Scale can be used without
        /// a cast.
        /// </summary>
        public HOCustomerPositionsRow GetRow(rowIds in_RowID)
        {
            HOCustomerPositionsRow curRow = null;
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
        /// String overload with the concrete return type; on any parse failure it logs and returns
        /// null.
        /// </summary>
        public HOCustomerPositionsRow GetRow(string in_RowString)
        {
            HOCustomerPositionsRow curRow = null;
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
