/*
 * Holds a fixed table of twelve VIP levels, each with a spending threshold, energy, drop and
 * experience bonuses and a list of reward strings, and exposes it through one shared instance. The
 * constructor of the database builds every row from string literals, and each row constructor
 * parses those strings into typed fields. Lookups turn a row id, given as an enum value or its
 * name, into a position in the row list. Rows can then be read back as strings by column position
 * or column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
namespace Google2u {
/// <summary>
/// Typed row.
/// </summary>
[System.Serializable]
public class VIPDataRow : IGoogle2uRow {
  /// <summary>
  /// Each numeric field keeps its default of 0 when its string fails to parse, because the
  /// constructor only logs the failure and carries on.
  /// </summary>
  public int _Level;
  public int _SpendingNeeded;
  public float _MaxEnergyAdd;
  public float _EnergyRestoreRate;
  public float _DropRareItemAdd;
  public float _ExpAdd;
  /// <summary>
  /// Reward strings with surrounding spaces trimmed, in the order they appear in the source string.
  /// </summary>
  public System.Collections.Generic.List<string> _Reward;

  /// <summary>
  /// The first argument is accepted but not stored. The remaining arguments are parsed in column
  /// order.
  /// </summary>
  public VIPDataRow(string __STRING_ID, string __Level, string __SpendingNeeded, string __MaxEnergyAdd, string __EnergyRestoreRate, string __DropRareItemAdd, string __ExpAdd, string __Reward) { 
    _Reward = new System.Collections.Generic.List<string>();

    
    int _convertLevel;
    // NumberStyles.Any with the invariant culture makes "0.05" parse as 0.05 whatever the device's
    // culture is. It also accepts signs, a thousands separator and a currency symbol.
    if (int.TryParse(__Level, NumberStyles.Any, CultureInfo.InvariantCulture, out _convertLevel))
    {
      _Level = _convertLevel;
    } else {
      Debug.LogError("Failed To Convert _Level string: " + __Level + " to int");
    }    
    int _convertSpendingNeeded;
    if (int.TryParse(__SpendingNeeded, NumberStyles.Any, CultureInfo.InvariantCulture, out _convertSpendingNeeded))
    {
      _SpendingNeeded = _convertSpendingNeeded;
    } else {
      Debug.LogError("Failed To Convert _SpendingNeeded string: " + __SpendingNeeded + " to int");
    }    
    float _convertMaxEnergyAdd;
    if (float.TryParse(__MaxEnergyAdd, NumberStyles.Any, CultureInfo.InvariantCulture, out _convertMaxEnergyAdd))
    {
      _MaxEnergyAdd = _convertMaxEnergyAdd;
    } else {
      Debug.LogError("Failed To Convert _MaxEnergyAdd string: " + __MaxEnergyAdd + " to float");
    }    
    float _convertEnergyRestoreRate;
    if (float.TryParse(__EnergyRestoreRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _convertEnergyRestoreRate))
    {
      _EnergyRestoreRate = _convertEnergyRestoreRate;
    } else {
      Debug.LogError("Failed To Convert _EnergyRestoreRate string: " + __EnergyRestoreRate + " to float");
    }    
    float _convertDropRareItemAdd;
    if (float.TryParse(__DropRareItemAdd, NumberStyles.Any, CultureInfo.InvariantCulture, out _convertDropRareItemAdd))
    {
      _DropRareItemAdd = _convertDropRareItemAdd;
    } else {
      Debug.LogError("Failed To Convert _DropRareItemAdd string: " + __DropRareItemAdd + " to float");
    }    
    float _convertExpAdd;
    if (float.TryParse(__ExpAdd, NumberStyles.Any, CultureInfo.InvariantCulture, out _convertExpAdd))
    {
      _ExpAdd = _convertExpAdd;
    } else {
      Debug.LogError("Failed To Convert _ExpAdd string: " + __ExpAdd + " to float");
    }    
    // Splits on '|' and drops empty pieces, so "5000 money|50 gem|500 materials" gives three
    // rewards and an empty string gives none.
    string[] _splitReward = __Reward.Split("|".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
    for(int _splitIndexReward = 0; _splitIndexReward < _splitReward.Length; _splitIndexReward++)
    {
      _Reward.Add(_splitReward[_splitIndexReward].Trim());
    }


  }
  
  public int Length
  {
    get
    {
      // Seven is the number of typed columns, Level through Reward, matching the index cases 0 to
      // 6 below.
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

  /// <summary>
  /// An index outside 0 to 6 falls through the switch and returns an empty string. Numbers are
  /// formatted with the current culture of the running thread.
  /// </summary>
  public string GetStringDataByIndex(int index)
  {
    string _result = string.Empty;
    switch (index)
    {
      case 0:      
        _result = _Level.ToString();
        break;
      case 1:      
        _result = _SpendingNeeded.ToString();
        break;
      case 2:      
        _result = _MaxEnergyAdd.ToString();
        break;
      case 3:      
        _result = _EnergyRestoreRate.ToString();
        break;
      case 4:      
        _result = _DropRareItemAdd.ToString();
        break;
      case 5:      
        _result = _ExpAdd.ToString();
        break;
      case 6:      
        _result = _Reward.ToString();
        break;
    }
    return _result;
  }
  /// <summary>
  /// Column names are matched case-sensitively and without the leading underscore. Any other name
  /// returns an empty string.
  /// </summary>
  public string GetStringData(string colID)
  {
    string _result = string.Empty;
    switch (colID)
    {
      case "Level":      
        _result = _Level.ToString();
        break;
      case "SpendingNeeded":      
        _result = _SpendingNeeded.ToString();
        break;
      case "MaxEnergyAdd":      
        _result = _MaxEnergyAdd.ToString();
        break;
      case "EnergyRestoreRate":      
        _result = _EnergyRestoreRate.ToString();
        break;
      case "DropRareItemAdd":      
        _result = _DropRareItemAdd.ToString();
        break;
      case "ExpAdd":      
        _result = _ExpAdd.ToString();
        break;
      case "Reward":      
        _result = _Reward.ToString();
        break;
    }
    return _result;  
  }
  public override string ToString() 
  {
    string _result = string.Empty;
    _result += "{Level : " + _Level.ToString() + "} ";
    _result += "{SpendingNeeded : " + _SpendingNeeded.ToString() + "} ";
    _result += "{MaxEnergyAdd : " + _MaxEnergyAdd.ToString() + "} ";
    _result += "{EnergyRestoreRate : " + _EnergyRestoreRate.ToString() + "} ";
    _result += "{DropRareItemAdd : " + _DropRareItemAdd.ToString() + "} ";
    _result += "{ExpAdd : " + _ExpAdd.ToString() + "} ";
    _result += "{Reward : " + _Reward.ToString() + "} ";
    return _result;  
  }
}
/// <summary>
/// Typed database.
/// public for static access
/// </summary>
public sealed class VIPData : IGoogle2uDB {
  /// <summary>
  /// Each value's position, row1 = 0 to row12 = 11, is used directly as the index into Rows. Its
  /// order must therefore match the order of the Add calls in the constructor.
  /// </summary>
  public enum rowIds {
    row1,row2,row3,row4,row5,row6,row7,row8,row9,row10,row11,row12    };

  /// <summary>
  /// Lists the same names as rowIds, in the same order.
  /// </summary>
  public string[] rowNames = new string[] { "row1","row2","row3","row4","row5","row6","row7","row8","row9","row10","row11","row12" };
  
  public List<VIPDataRow> Rows = new System.Collections.Generic.List<VIPDataRow>();
  
  /// <summary>
  /// Initializes a new instance of the <see cref=" VIPData "/> class.
  /// </summary>
  private VIPData() {
    // Positional arguments are row id, Level, SpendingNeeded, MaxEnergyAdd, EnergyRestoreRate,
    // DropRareItemAdd, ExpAdd and Reward.
    Rows.Add(new VIPDataRow("row1","1","6","0","160","0","0.02","1500 money"));
    Rows.Add(new VIPDataRow("row2","2","16","0.05","150","0","0.04","2000 money"));
    Rows.Add(new VIPDataRow("row3","3","36","0.05","140","0.025","0.07","100 materials"));
    Rows.Add(new VIPDataRow("row4","4","66","0.1","130","0.025","0.1","25 gem"));
    Rows.Add(new VIPDataRow("row5","5","106","0.1","120","0.05","0.13","2 tortoise token"));
    Rows.Add(new VIPDataRow("row6","6","156","0.15","110","0.05","0.16","50 gem"));
    Rows.Add(new VIPDataRow("row7","7","216","0.15","100","0.075","0.19","10 magnet"));
    Rows.Add(new VIPDataRow("row8","8","296","0.2","90","0.075","0.22","2 sheep token"));
    Rows.Add(new VIPDataRow("row9","9","296","0.2","80","0.1","0.25","3 express pass"));
    Rows.Add(new VIPDataRow("row10","10","596","0.3","50","0.15","0.3","5000 money|50 gem|500 materials"));
    Rows.Add(new VIPDataRow("row11","11","816","0.35","50","0.175","0.35","75 gem"));
    Rows.Add(new VIPDataRow("row12","12","1066","0.45","50","0.2","0.35","7000 money|120 gem"));
  }
  
  /// <summary>
  /// Every caller shares this one instance, because the constructor is private.
  /// </summary>
  public static VIPData Instance { 
    get { 
      return NestedVIPData.instance; 
    } 
  }
        
  /// <summary>
  /// The instance is created by this nested class's static field initializer, so the table is built
  /// at most once.
  /// </summary>
  private class NestedVIPData { 
    internal static readonly VIPData instance = new VIPData(); 
  }
  
  public IGoogle2uRow GetGenRow(string in_RowString)
  {
    IGoogle2uRow _row = null;
    try 
    {
      // Enum.Parse maps a name such as "row3" to value 2, which selects the third row. A name that
      // is not in rowIds raises ArgumentException, which is logged here, and null is returned.
      _row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
    }
    catch (ArgumentException) 
    {
      UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
    }
    return _row;    
  }
  
  /// <summary>
  /// The enum value is cast straight to a list index, so no name parsing takes place.
  /// </summary>
  public IGoogle2uRow GetGenRow(rowIds in_RowID)
  {
    IGoogle2uRow _row = null;
    try 
    {
      _row = Rows[(int)in_RowID];
    }
    catch (KeyNotFoundException ex) 
    {
      UnityEngine.Debug.LogError(in_RowID + " not found: " + ex.Message);
    }
    return _row;    
  }
  
  /// <summary>
  /// Same lookup as the enum overload of GetGenRow, but it returns the concrete row type, so
  /// callers can read typed fields without casting.
  /// </summary>
  public VIPDataRow GetRow(rowIds in_RowID)
  {
    VIPDataRow _row = null;
    try 
    {
      _row = Rows[(int)in_RowID];
    }
    catch (KeyNotFoundException ex) 
    {
      UnityEngine.Debug.LogError(in_RowID + " not found: " + ex.Message);
    }
    return _row;    
  }
  
  /// <summary>
  /// Same name-to-index lookup as the string overload of GetGenRow. It returns null after logging
  /// when the name is not in rowIds.
  /// </summary>
  public VIPDataRow GetRow(string in_RowString)
  {
    VIPDataRow _row = null;
    try 
    {
      _row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
    }
    catch (ArgumentException) 
    {
      UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
    }
    return _row;    
  }
}
}
