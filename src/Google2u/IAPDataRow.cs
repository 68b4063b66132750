   /*
    * Defines one row type whose constructor turns twelve raw text cells into typed fields: trimmed
    * strings, an int price, a float bonus and two string lists split on '|'. Parse failures are
    * logged and leave the field at its default instead of throwing. The row returns its eleven
    * stored columns as text by position or by header, in the same order as the constructor's
    * parameters after the string ID.
    */
   using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
namespace Google2u
{
    [System.Serializable]
    public class IAPDataRow : IGoogle2uRow
    {
        public string _ProductID;
        public string _ProductType;
        public string _ProductName;
        public string _Name;
        public List<string> _Info;
        public int _Price;
        public float _Bonus;
        public List<string> _Requirement;
        public string _Sticker;
        public string _Type;
        public string _Description;
        public IAPDataRow(string __STRING_ID, string __ProductID, string __ProductType, string __ProductName, string __Name, string __Info, string __Price, string __Bonus, string __Requirement, string __Sticker, string __Type, string __Description)
        {
            // Both lists are created before anything is added, so they exist even when their cells
            // are empty.
            _Info = new List<string>();
            _Requirement = new List<string>();
            _ProductID = __ProductID.Trim();
            _ProductType = __ProductType.Trim();
            _ProductName = __ProductName.Trim();
            _Name = __Name.Trim();
            // The split keeps empty pieces, so an empty Info cell gives a one-item list holding
            // "", and "a||b" gives ["a", "", "b"]; each piece is then trimmed.
            string[] _Info_StringList = __Info.Split("|".ToCharArray());
            for(int i = 0; i < _Info_StringList.Length; i++)
            {
                _Info.Add(_Info_StringList[i].Trim());
            }
            int temp_Price;
            // NumberStyles.Float allows a decimal point, so "5.00" parses to 5, while "4.99"
            // fails, is logged, and leaves _Price at 0.
            if(Int32.TryParse(__Price,NumberStyles.Float,CultureInfo.InvariantCulture,out temp_Price))
            {
                _Price = temp_Price;
            }
            else
            {
                Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
            }
            float temp_Bonus;
            // The invariant culture reads "0.25" with '.' as the decimal mark even on devices that
            // use ','; on failure _Bonus stays 0.
            if(float.TryParse(__Bonus,NumberStyles.Float,CultureInfo.InvariantCulture,out temp_Bonus))
            {
                _Bonus = temp_Bonus;
            }
            else
            {
                Debug.LogError("Failed To Convert _Bonus string: " + __Bonus + " to float");
            }
            // Requirement is split on '|' dropping empty pieces, so an empty cell gives an empty list.
            string[] _Requirement_StringList = __Requirement.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // A piece made only of spaces survives the split and becomes "" after Trim, so "A| |B"
            // gives three entries.
            for(int i = 0; i < _Requirement_StringList.Length; i++)
            {
                _Requirement.Add(_Requirement_StringList[i].Trim());
            }
            _Sticker = __Sticker.Trim();
            _Type = __Type.Trim();
            _Description = __Description.Trim();
        }

        /// <summary>
        /// Eleven columns: every constructor cell except the string ID.
        /// </summary>
        public int Length
        {
            get
            {
                return 11;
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
        /// Index order follows the constructor, from 0 for ProductID to 10 for Description; any
        /// other index gives string.Empty.
        /// </summary>
        public string GetStringDataByIndex(int index)
        {
            string curString = string.Empty;
            switch(index)
            {
            case 0:
                curString = _ProductID.ToString();
                break;
            case 1:
                curString = _ProductType.ToString();
                break;
            case 2:
                curString = _ProductName.ToString();
                break;
            case 3:
                curString = _Name.ToString();
                break;
            case 4:
                curString = _Info.ToString();
                break;
            case 5:
                curString = _Price.ToString();
                break;
            case 6:
                curString = _Bonus.ToString();
                break;
            case 7:
                curString = _Requirement.ToString();
                break;
            case 8:
                curString = _Sticker.ToString();
                break;
            case 9:
                curString = _Type.ToString();
                break;
            case 10:
                curString = _Description.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// Headers are the field names without the leading underscore, matched exactly and
        /// case-sensitively.
        /// </summary>
        public string GetStringData(string colID)
        {
            string curString = string.Empty;
            switch(colID)
            {
            case "ProductID":
                curString = _ProductID.ToString();
                break;
            case "ProductType":
                curString = _ProductType.ToString();
                break;
            case "ProductName":
                curString = _ProductName.ToString();
                break;
            case "Name":
                curString = _Name.ToString();
                break;
            case "Info":
                curString = _Info.ToString();
                break;
            case "Price":
                curString = _Price.ToString();
                break;
            case "Bonus":
                curString = _Bonus.ToString();
                break;
            case "Requirement":
                curString = _Requirement.ToString();
                break;
            case "Sticker":
                curString = _Sticker.ToString();
                break;
            case "Type":
                curString = _Type.ToString();
                break;
            case "Description":
                curString = _Description.ToString();
                break;
            }
            return curString;
        }
        /// <summary>
        /// Emits all eleven columns in index order as "{Header : value} " pairs, ending with a
        /// trailing space.
        /// </summary>
        public override string ToString()
        {
            string curString = string.Empty;
                curString +=
            "{ProductID : "
            + _ProductID.ToString()
            + "} ";            curString +=
            "{ProductType : "
            + _ProductType.ToString()
            + "} ";            curString +=
            "{ProductName : "
            + _ProductName.ToString()
            + "} ";            curString +=
            "{Name : "
            + _Name.ToString()
            + "} ";            curString +=
            "{Info : "
            + _Info.ToString()
            + "} ";            curString +=
            "{Price : "
            + _Price.ToString()
            + "} ";            curString +=
            "{Bonus : "
            + _Bonus.ToString()
            + "} ";            curString +=
            "{Requirement : "
            + _Requirement.ToString()
            + "} ";            curString +=
            "{Sticker : "
            + _Sticker.ToString()
            + "} ";            curString +=
            "{Type : "
            + _Type.ToString()
            + "} ";            curString +=
            "{Description : "
            + _Description.ToString()
            + "} ";
            return curString;
        }
    }
}
