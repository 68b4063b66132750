/*
 * Holds one row of tips-and-facts data as trimmed strings plus a list of requirement entries, all
 * set once by the constructor. Callers read values by position through the indexer, which
 * delegates to GetStringDataByIndex, or by column name through GetStringData. Length gives the
 * number of positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
    [System.Serializable]
    public class TipsAndFactsRow: IGoogle2uRow
    {
        // Editor properties
        public string _Category;
        public string _Text;
        public string _Location;
        public List<string>_Requirements;


        /// <summary>
        /// Every string argument must be non-null, since each one is trimmed or split.
        /// </summary>
        public TipsAndFactsRow(string __STRING_ID, string __Category, string __Text, string __Location, string __Requirements)
        {
            _Requirements = new List<string>();
            _Category = __Category.Trim();
            _Text = __Text.Trim();
            _Location = __Location.Trim();
            // Splits on '|' and drops empty pieces before trimming, so "a| b||c " gives a, b and
            // c, while a whitespace-only piece such as " " is kept and becomes an empty string.
            string[] s_Requirements = __Requirements.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for(int t=0;t<s_Requirements.Length;++t)
            {
                _Requirements.Add(s_Requirements[t].Trim());
            }
        }

        public int Length
        {
            // Matches the four indices, 0 to 3, handled by GetStringDataByIndex.
            get { return 4; }
        }
        public string this[int i]
        {
            get { return GetStringDataByIndex(i); }
        }

        public string GetStringDataByIndex(int index)
        {
            string _data = string.Empty;
            // Any index outside 0 to 3 matches no case and returns the empty string.
            switch (index)
            {
                case 0: _data = _Category.ToString();
                    break;
                case 1: _data = _Text.ToString();
                    break;
                case 2: _data = _Location.ToString();
                    break;
                case 3: _data = _Requirements.ToString();
                    break;
            }
            return _data;
        }

        public string GetStringData(string colID)
        {
            string _data = string.Empty;
            // Column names match case-sensitively, and an unknown name returns the empty string.
            switch (colID)
            {
                case "Category": _data = _Category.ToString();
                    break;
                case "Text": _data = _Text.ToString();
                    break;
                case "Location": _data = _Location.ToString();
                    break;
                case "Requirements": _data = _Requirements.ToString();
                    break;
            }
            return _data;
        }

        public override string ToString()
        {
            string _rowstring = string.Empty;
            _rowstring += "{Category : " + _Category.ToString() + "} ";
            _rowstring += "{Text : " + _Text.ToString() + "} ";
            _rowstring += "{Location : " + _Location.ToString() + "} ";
            _rowstring += "{Requirements : " + _Requirements.ToString() + "} ";
            return _rowstring;
        }
    }
}
