/*
 * Holds one sheet row of outfit data and converts the raw string cells passed to its constructor
 * into typed fields. Integer cells are parsed with the invariant culture, and a failed parse logs
 * an error and leaves the field at 0. Text cells are trimmed, and the pipe-separated pieces cell
 * becomes a list. After construction the row is read back as strings, either by column position
 * through the indexer and GetStringDataByIndex or by column name through GetStringData. Both use
 * the same seven-column order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
    /// <summary>
    /// Helper class to hold loaded row data
    /// </summary>
    [System.Serializable]
    public class CatOutfitRow : IGoogle2uRow
    {
        public int _No;
	    public string _Type;
	    public int _CategoryIdx;
	    public int _OptionsIdx;
	    public string _Name;	    
	    public List<string> _Pieces;	
	    public string _Description;
        /// <summary>
        /// Every string argument except the id must be non-null, because each is trimmed, split or
        /// parsed without a check. Cells are handled in column order, and each failure is logged on
        /// its own, so one bad cell does not stop the others from being read.
        /// </summary>
        public CatOutfitRow (string __STRING_ID, string __No, string __Type, string __CategoryIdx, string __OptionsIdx, string __Name, string __Pieces, string __Description)
        {

			_Pieces = new List<string>();
            int _int_No;
			// NumberStyles.Any also accepts surrounding whitespace, a sign and group separators,
			// so under the invariant culture "1,000" yields 1000; on failure the field keeps its
			// default 0.
			if( Int32.TryParse( __No, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _int_No ) )
			{
				_No = _int_No;
			}
			else
			{
				Debug.LogError("Failed To Convert _No string: " + __No + " to int");
			}
            _Type = __Type.Trim();
            int _int_CategoryIdx;
			if( Int32.TryParse( __CategoryIdx, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _int_CategoryIdx ) )
			{
				_CategoryIdx = _int_CategoryIdx;
			}
			else
			{
				Debug.LogError("Failed To Convert _CategoryIdx string: " + __CategoryIdx + " to int");
			}
            int _int_OptionsIdx;
			if( Int32.TryParse( __OptionsIdx, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _int_OptionsIdx ) )
			{
				_OptionsIdx = _int_OptionsIdx;
			}
			else
			{
				Debug.LogError("Failed To Convert _OptionsIdx string: " + __OptionsIdx + " to int");
			}
            _Name = __Name.Trim();
			
			// RemoveEmptyEntries drops empty segments before trimming, so "Hat| |Boots||" gives
			// "Hat", "" and "Boots": the blank segment is not empty until it is trimmed. An empty
			// cell gives an empty list.
			string [] _Pieces_array = __Pieces.Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < _Pieces_array.Length; i++)
			{
				_Pieces.Add(_Pieces_array[i].Trim());
			}			
			
            _Description = __Description.Trim();
 
        }

        // INDEXER ACCESS //
        public int Length
        {
            get
            {
                // Must equal the number of cases in GetStringDataByIndex, 0 through 6, so a caller
                // looping up to Length reaches every column.
                return 7;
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
            // An index outside 0 to 6 matches no case and returns an empty string instead of
            // throwing.
            switch (index) 
            {
                case 0: _temp_string_array = _No.ToString(); break;
                case 1: _temp_string_array = _Type.ToString(); break;
                case 2: _temp_string_array = _CategoryIdx.ToString(); break;
                case 3: _temp_string_array = _OptionsIdx.ToString(); break;
                case 4: _temp_string_array = _Name.ToString(); break;
                case 5: _temp_string_array = _Pieces.ToString(); break;
                case 6: _temp_string_array = _Description.ToString(); break;
            }
            return _temp_string_array;
        }

        // STRING DATA WITH COL ID ACCESS //
        public string GetStringData (string colID)
        {
            string _temp_string_array = string.Empty;
            // Column names are matched case-sensitively, and an unknown name returns an empty
            // string.
            switch (colID) 
            {
                case "No" : _temp_string_array = _No.ToString(); break;
                case "Type" : _temp_string_array = _Type.ToString(); break;
                case "CategoryIdx" : _temp_string_array = _CategoryIdx.ToString(); break;
                case "OptionsIdx" : _temp_string_array = _OptionsIdx.ToString(); break;
                case "Name" : _temp_string_array = _Name.ToString(); break;
                case "Pieces" : _temp_string_array = _Pieces.ToString(); break;
                case "Description" : _temp_string_array = _Description.ToString(); break;
            }
            return _temp_string_array;
        }

        // PRINT ALL DATA //
        public override string ToString()
        {
            string _temp_string_array = string.Empty;
            _temp_string_array += "{No : " + _No.ToString() + "} ";
            _temp_string_array += "{Type : " + _Type.ToString() + "} ";
            _temp_string_array += "{CategoryIdx : " + _CategoryIdx.ToString() + "} ";
            _temp_string_array += "{OptionsIdx : " + _OptionsIdx.ToString() + "} ";
            _temp_string_array += "{Name : " + _Name.ToString() + "} ";
            _temp_string_array += "{Pieces : " + _Pieces.ToString() + "} ";
            _temp_string_array += "{Description : " + _Description.ToString() + "} ";
            return _temp_string_array;
        }

    }
} // END NAMESPACE //
