/*
 * Turns compact text formats into game data and applies that data to the running game, alongside
 * general helpers for time conversion, string casing, number formatting, bit flags, weighted and
 * unweighted random picks, and UI effects. Reward strings such as an amount followed by a name are
 * parsed by ParseRegular into lists of RegularData. Those lists are then passed to AddRegular,
 * SubtractRegular or GetRegularOwned, which route each entry by its type to the managers reached
 * through Core.Instance and to SaveManager.playerData. Requirement strings of the form
 * "type:value" go through CheckRequirements, and the same format feeds GetRequirementProgress and
 * GetRequirementNeededDescription for display. The only state the class owns is the shared
 * textInfo used for title-casing; everything else it reads or changes lives in the game's managers
 * and save data.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;
using PlayFab.ClientModels;
using PlayFab;

public static class Utilities
{    
    /// <summary>
    /// Built from en-US with user overrides turned off, so title-casing of reward names gives the
    /// same result on every device whatever its regional settings; ToTitleCase and every reward
    /// name built by ParseRegular depend on it.
    /// </summary>
    public static TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;

    /// <summary>
    /// Returns the milliseconds elapsed from the fixed base date in the code up to the current UTC
    /// time, as a double, so fractions of a millisecond are kept.
    /// </summary>
    public static double LocalTime()
    {
        return DateTime.UtcNow.Subtract(new DateTime(1900, 1, 1)).TotalMilliseconds;
    }

    /// <summary>
    /// Parses the text form written by DateTimeToAS3Date. Any parse error is swallowed and
    /// DateTime.MinValue is returned, so callers must test for that value rather than catch an
    /// exception.
    /// </summary>
    public static DateTime AS3DateToDateTime(string as3Date, bool convertToUtc = true)
    {
        try
        {
            // Parsing uses CurrentCulture, so the weekday and month names in the text must be in
            // the device's language; the zzz part reads a signed offset, which the parser accepts
            // with or without the colon.
            DateTime date = DateTime.ParseExact(as3Date, "ddd MMM d HH:mm:ss G'M'Tzzz yyyy", CultureInfo.CurrentCulture);
            if(convertToUtc)
            {
                date = date.ToUniversalTime();
            }
            return date;
        }
        catch(Exception e)
        {
            // The warning is only logged in debug builds; release builds fail silently with
            // MinValue.
            if(Debug.isDebugBuild)
            {
                Debug.LogWarning("Convert time from starling error: " + e.Message);
            }
            return DateTime.MinValue;
        }
    }
    /// <summary>
    /// Treats the number as milliseconds counted from the Unix epoch and builds the DateTime by
    /// adding them to midnight of that day; fractional milliseconds are passed through to
    /// AddMilliseconds.
    /// </summary>
    public static DateTime AS3DateToDateTime(double as3Date, bool convertToUtc = true)
    {
        DateTime res = new DateTime(1970, 1, 1);

        if (convertToUtc)
        {
            as3Date += (new DateTimeOffset(res)).Millisecond;
        }

        res = res.AddMilliseconds(as3Date);
        return res;
    }
    /// <summary>
    /// Counterpart of the string overload of AS3DateToDateTime: formats with the same pattern and
    /// CurrentCulture, then strips the colon from the offset.
    /// </summary>
    public static string DateTimeToAS3Date( DateTime dateTime )
    {
        string as3 = dateTime.ToString( "ddd MMM d HH:mm:ss G'M'Tzzz yyyy", CultureInfo.CurrentCulture );
        // The zzz specifier writes the offset as, for example, "+07:00"; because the offset is the
        // last part containing a colon, removing the last ':' turns it into "+0700" and leaves the
        // clock time untouched.
        as3 = as3.Remove( as3.LastIndexOf( ':' ), 1 );
        return as3;
    }

    /// <summary>
    /// Both bounds are inclusive: with b = 1 and tolerance 0.1, a = 1.1 and a = 0.9 both return
    /// true. A negative tolerance makes every comparison false.
    /// </summary>
    public static bool Approximately( float a, float b, float tolerance )
    {
        if( a >= b - tolerance && a <= b + tolerance )
            return true;
        else
            return false;
    }
    /// <summary>
    /// Same inclusive range test as the float overload, for doubles.
    /// </summary>
    public static bool Approximately( double a, double b, double tolerance )
    {
        if( a >= b - tolerance && a <= b + tolerance )
            return true;
        else
            return false;
    }

    /// <summary>
    /// Capitalises the first letter of each word using the fixed en-US rules, for example "social
    /// energy" becomes "Social Energy"; TextInfo.ToTitleCase leaves words that are entirely upper
    /// case unchanged.
    /// </summary>
    public static string ToTitleCase( this string str )
    {
        return textInfo.ToTitleCase( str );
    }

    /// <summary>
    /// Strips spaces, underscores and apostrophes, so "round_carpet" and "round carpet" both become
    /// "roundcarpet"; ParseRegular, AddRegular and the enum checks use this to compare display
    /// names with enum member names.
    /// </summary>
    public static string RemoveSpacesAndAposthropes( this string str )
    {
        return str.Replace( " ", string.Empty ).Replace( "_", string.Empty ).Replace( "'", string.Empty );
    }

    /// <summary>
    /// Lowercases and swaps spaces for underscores, turning a display name such as "Social Energy"
    /// into the texture key "social_energy"; other punctuation is kept as it is.
    /// </summary>
    public static string TitleCaseToSnakeCase ( this string str )
    {
        return str.ToLower().Replace( ' ', '_' );
    }
    /// <summary>
    /// Lowercases the first character and puts an underscore before every later capital, so
    /// "HiddenObject" becomes "hidden_object" and a run of capitals such as "ABC" becomes "a_b_c".
    /// An empty string gives an empty string.
    /// </summary>
    public static string PascalCaseToSnakeCase( this string str )
    {
        string result = string.Empty;
        for( int i = 0; i < str.Length; i++ )
        {
            if( i == 0 )
            {
                result += char.ToLower( str[i] );
            }
            else
            {
                // Each capital after the first character gets its own underscore; digits and
                // lowercase letters are copied as they are.
                if( char.IsUpper( str[i] ) )
                {
                    result += "_" + char.ToLower( str[i] );
                }
                else
                {
                    result += str[i];
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// Inserts a space before each capital letter that is not already preceded by a space, so
    /// "RedHat" becomes "Red Hat" while "Red Hat" is left alone; ParseRegular uses it to turn
    /// ItemID member names into display names. Null or empty input returns an empty string.
    /// </summary>
    public static string AddSpacesToSentence( string text )
    {
        if (String.IsNullOrEmpty(text))
        {
            return String.Empty;
        }

        // Capacity of twice the input length covers the worst case, where every character after
        // the first gains a space.
        System.Text.StringBuilder newText = new System.Text.StringBuilder(text.Length * 2);
        // The first character is copied without a check, so a leading capital never gets a space
        // in front of it.
        newText.Append(text[0]);
        
        for( int i = 1; i < text.Length; i++ )
        {
            // The previous character is read from the input, not from the output, so a space
            // inserted on the last step does not affect this test.
            if( char.IsUpper( text[i] ) && text[i - 1] != ' ' )
            {
                newText.Append( ' ' );
            }
            
            newText.Append(text[i]);
        }

        return newText.ToString();
    }
    
    /// <summary>
    /// The cast truncates toward zero before formatting, so 1234.9f prints as "1,234" under an
    /// en-US current culture; N0 uses the current culture's group separator.
    /// </summary>
    public static string AddCommas( this float number )
    {
        return ( (int)number ).ToString( "N0" );
    }
    /// <summary>
    /// Truncates the double to an int the same way as the float overload before grouping digits.
    /// </summary>
    public static string AddCommas( this double number )
    {
        return ( (int)number ).ToString( "N0" );
    }
    public static string AddCommas( this int number )
    {
        return number.ToString( "N0" );
    }

    /// <summary>
    /// Counts the names declared in the enum T; two names that share one value are both counted.
    /// Calling it with a non-enum struct throws ArgumentException.
    /// </summary>
    public static int GetEnumEntries<T>() where T : struct, IConvertible
    {
        if( !typeof( T ).IsEnum )
        {
            throw new ArgumentException( "T must be an enumerated type" );
        }

        return Enum.GetNames( typeof( T ) ).Length;
    }

    /// <summary>
    /// Enum.Parse with ignoreCase true, so "gold" and "GOLD" both match a member named Gold; a
    /// string naming no member makes Enum.Parse throw.
    /// </summary>
    public static T ParseEnum<T>( this string value )
    {
        return (T)Enum.Parse( typeof( T ), value, true );
    }
    
    /// <summary>
    /// Gives the share of a's area in the XY plane that b covers, as a percentage rounded to a
    /// whole number; z is ignored. For a spanning 0 to 2 on both axes and b spanning 1 to 3, the
    /// overlap is 1 by 1 and the result is 1 / 4 * 100 = 25. The result is not symmetric because
    /// only a's area is the divisor.
    /// </summary>
    public static float IntersectionPercentage( Bounds a, Bounds b )
    {
        // Clamping at zero makes boxes that do not touch give 0 width instead of a negative one,
        // so the product is 0 when either axis has no overlap.
        float dx = Mathf.Max( 0, Mathf.Min( a.max.x, b.max.x ) - Mathf.Max( a.min.x, b.min.x ) );
        float dy = Mathf.Max( 0, Mathf.Min( a.max.y, b.max.y ) - Mathf.Max( a.min.y, b.min.y ) );
        return Mathf.Round( dx * dy / ( a.size.x * a.size.y ) * 100 );
    }

    /// <summary>
    /// Both the width ratio and the height ratio must lie in the inclusive range 1 - tolerance to 1
    /// + tolerance. With the default 0.3, a width of 1.2 against 1 gives 1.2 and passes, while 1.4
    /// against 1 fails. The order of the arguments matters near the edges, since 1 / 1.35 is about
    /// 0.74 while 1.35 / 1 is 1.35.
    /// </summary>
    public static bool SimilarSize( HOObject obj1, HOObject obj2, float tolerance = 0.3f )
    {
        float widthRatio = obj1.sprite.bounds.size.x / obj2.sprite.bounds.size.x;
        float heightRatio = obj1.sprite.bounds.size.y / obj2.sprite.bounds.size.y;
        if( ( widthRatio >= 1 - tolerance && widthRatio <= 1 + tolerance ) && ( heightRatio >= 1 - tolerance && heightRatio <= 1 + tolerance ) )
        {
            return true;
        }
        else return false;
    }
    
    /// <summary>
    /// Wraps the name in a rich-text sprite tag, for example "coin" becomes &lt;sprite
    /// name="coin"&gt;; AddRegular uses it to put a reward's icon in a floating text.
    /// </summary>
    public static string GetIcon(this string iconName)
    {
        return "<sprite name=\"" + iconName + "\">";
    }

    /// <summary>
    /// Makes an independent copy by serialising the object to memory with BinaryFormatter and
    /// reading it back, so every type in the object graph must be marked serializable or the
    /// formatter throws.
    /// </summary>
    public static T DeepCopy<T>( this T other )
    {
        using( MemoryStream ms = new MemoryStream() )
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize( ms, other );
            // The stream must be rewound after writing, otherwise Deserialize would start reading
            // at the end of the data.
            ms.Position = 0;
            return (T)formatter.Deserialize( ms );
        }
    }

    /// <summary>
    /// Tests one bit counted from 0 at the least significant end: value 5 (binary 101) gives true
    /// for position 0 and 2 and false for position 1.
    /// </summary>
    public static bool TestBinaryIntValue( this int value, int position )
    {
        return ( value & ( 1 << position ) ) > 0;
    }

    /// <summary>
    /// Sets one bit and returns the new value without changing anything else: value 5 with position
    /// 1 gives 7. AddRegular uses it to record an owned cat costume piece.
    /// </summary>
    public static int SetBinaryIntValue( int value, int position )
    {
        return value | ( 1 << position );
    }

    /// <summary>
    /// Picks count values from vec at random without repeats and returns the values themselves, not
    /// their positions. The caller's list is not changed because the work is done on a copy. If
    /// leftover is given, every value that was not picked is appended to it, so result plus
    /// leftover hold all of vec.
    /// </summary>
    public static List<int> GetRandomIndex( List<int> vec, int count, List<int> leftover = null )
    {
        // Asking for exactly vec.Count values is allowed and returns all of them in random order;
        // a count of zero or less returns an empty list.
        if( count > vec.Count )
        {
            throw new Exception( "Cannot get elements more than the list size!" );
        }

        List<int> result = new List<int>();

        // Copying first means RemoveAt below only shrinks the working list, which is what prevents
        // the same element being drawn twice.
        vec = DeepCopy( vec );

        for( ; count > 0; count -= 1 )
        {
            // The int overload of UnityEngine.Random.Range excludes its upper bound, so idx always
            // names an existing element of the shrinking list.
            int idx = UnityEngine.Random.Range( 0, vec.Count );
            result.Add( vec[idx] );
            vec.RemoveAt( idx );
        }

        if( leftover != null )
        {
            while( vec.Count > 0 )
            {
                int idx = UnityEngine.Random.Range( 0, vec.Count - 1 );
                leftover.Add( vec[idx] );
                vec.RemoveAt( idx );
            }
        }

        return result;
    }

    /// <summary>
    /// Picks one item with probability proportional to its weight; itemList and chanceList are
    /// matched by position and the weights need not add up to 1.
    /// </summary>
    public static T GetRandomElementWithChancesFromList<T>( List<T> itemList, List<float> chanceList )
    {
        float totalWeight = chanceList.Sum();
        // Scales a uniform value in 0 to 1 by the total so it lands somewhere along the summed
        // weights.
        float value = UnityEngine.Random.value * totalWeight;
        int n = chanceList.Count;
        int index = -1;
        float partialSum = 0;
        // Walks the running sum until it reaches the random value. With weights [1, 3] and value
        // 2.5 the sum is 1 at index 0, which is still below 2.5, then 4 at index 1, so item 1 is
        // chosen. The index < n - 1 bound stops at the last entry even if rounding leaves value
        // just above the final sum. An empty chanceList makes the first read throw.
        do
        {
            index++;
            partialSum += chanceList[index];
        }
        while( index < n - 1 && value > partialSum );

        return itemList[index];
    }

    #region Rewards

    /// <summary>
    /// Converts one reward string into zero or more RegularData entries. The format decides how the
    /// amount and name are read; the name then picks exactly one branch below, tested in order.
    /// Some names expand into several entries, such as random items, boosters or material kinds,
    /// and unknown names log an exception and give an empty list instead of throwing.
    /// </summary>
    public static List<RegularData> ParseRegular( this string regularItemText, ParseRegularFormat type = ParseRegularFormat.NormalWithAmount, ParseRegularParams parms = null )
    {
        // Lowercasing everything up front is what lets every name test below be written in lower
        // case.
        regularItemText = regularItemText.ToLower();

        int count = 1;
        string name = string.Empty;

        // A fresh ParseRegularParams is used when none is given; the Chest format below overwrites
        // several of its fields, so a shared params object carries the last chest's settings into
        // later calls.
        if( parms == null )
        {
            parms = new ParseRegularParams();
        }

        switch( type )
        {
            // Chest format reads "amount name" like NormalWithAmount and also loads the chest's
            // item rarity chances, number of material kinds and booster price limits from the
            // TreasureChest table row picked by parms.chestData.id; the "materials", random "item"
            // and "booster" branches read these values.
            case ParseRegularFormat.Chest:
            {
                int idx = (int)parms.chestData.id;
                count = int.Parse( regularItemText.Substring( 0, regularItemText.IndexOf( ' ' ) ) );
                name = regularItemText.Substring( regularItemText.IndexOf( ' ' ) + 1 );
                parms.itemRarityChance = Google2u.TreasureChest.Instance.Rows[idx]._ItemRarity.ToArray();
                parms.materialKinds = Google2u.TreasureChest.Instance.Rows[idx]._MaterialKinds;
                parms.boosterMaxPrice = Google2u.TreasureChest.Instance.Rows[idx]._BoosterMaxPrice;
                parms.boosterMaxPriceType = Google2u.TreasureChest.Instance.Rows[idx]._BoosterMaxPriceType;
            }
            break;

            // Expects "amount name": "3 money" gives count 3 and name "money". Text without a
            // space makes Substring get a length of -1 and throw, and a non-numeric amount makes
            // int.Parse throw.
            case ParseRegularFormat.NormalWithAmount:
                count = int.Parse( regularItemText.Substring( 0, regularItemText.IndexOf( ' ' ) ) );
                name = regularItemText.Substring( regularItemText.IndexOf( ' ' ) + 1 );
                break;

            // Expects "name + amount": "money + 3" gives name "money" and count 3; both parts are
            // trimmed.
            case ParseRegularFormat.NormalWithAmountPlus:
                string[] messageSplitted = regularItemText.Split( '+' );
                count = int.Parse( messageSplitted[1].Trim( ) );
                name = messageSplitted[0].Trim( );
                break;

            // Any other format takes the whole text as the name and keeps the default count of 1.
            default:
                name = regularItemText;
                break;
        }

        List<RegularData> result = new List<RegularData>();

        // Looked up for every name but used only by the amulet fallback near the end, after all
        // the fixed names and enum lookups have failed. The order of the branches matters: "extra
        // item" and names containing "seasonal item" must be tested before the general "item"
        // suffix, and anything containing "chest" is caught before the " crate" test.
        Google2u.BoosterDataRow amuletRow = Google2u.BoosterData.Instance.Rows.FirstOrDefault( data => data._Name.ToLower().Equals( name ) && data._Type != "crate" );

        // NORMAL

        if( name.Equals( "money" ) )
        {
            // The simple currencies all use the same naming: "social energy" gives name "Social
            // Energy" and texture "social_energy", with the parsed count as amount.
            result.Add( new RegularData() { type = RegularType.Money, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "gem" ) )
        {
            result.Add( new RegularData() { type = RegularType.Gem, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "experience" ) || name.Equals( "exp" ) )
        {
            result.Add( new RegularData() { type = RegularType.Experience, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "energy" ) )
        {
            result.Add( new RegularData() { type = RegularType.Energy, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "social energy" ) )
        {
            result.Add( new RegularData() { type = RegularType.SocialEnergy, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "ticket" ) )
        {
            result.Add( new RegularData() { type = RegularType.Ticket, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "influence" ) )
        {
            result.Add( new RegularData() { type = RegularType.Influence, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "storage" ) )
        {
            result.Add( new RegularData() { type = RegularType.Storage, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Equals( "materials" ) )
        {
            // Five material kinds. When fewer kinds are wanted, random ones are removed until
            // parms.materialKinds remain, and each survivor gets its own entry with the full
            // count. For example, materialKinds 3 removes two at random and adds three entries.
            List<string> MATERIAL_NAMES = new List<string>() { "lumber", "nails", "brick", "paint", "iron" };
            int toBeRemoved = 5 - parms.materialKinds;
            for( ; toBeRemoved > 0; toBeRemoved-- )
            {
                int rand = UnityEngine.Random.Range( 0, MATERIAL_NAMES.Count );
                MATERIAL_NAMES.RemoveAt( rand );
            }

            // If nothing was removed, because materialKinds is 5 or more, a single "Materials"
            // entry is added instead; AddRegular expands that entry into all five material types.
            if( MATERIAL_NAMES.Count < 5 )
            {
                for( int i = 0; i < MATERIAL_NAMES.Count; i++ )
                {
                    result.Add( new RegularData() { type = RegularType.Material, amount = count, name = MATERIAL_NAMES[i].ToTitleCase(), texture = MATERIAL_NAMES[i] } );
                }
            }
            else
            {
                result.Add( new RegularData() { type = RegularType.Material, amount = count, name = "Materials", texture = "materials" } );
            }
        }
        else if( name.Contains( "chest" ) )
        {
            // For a name such as "gold chest_2", the display name is the text before the first
            // space ("gold"), the level is the number after the underscore (2), and the texture is
            // "gold_chest_2". Without an underscore the level is 0. AddRegular reads the name back
            // as a ChestID and the level from additionalData.
            string chestName = name.Substring( 0, name.IndexOf( ' ' ) );
            int chestLevel = 0;
            if( name.Contains( "_" ) )
            {
                string[] nameLevelSplit = name.Split( '_' );
                chestLevel = int.Parse( nameLevelSplit[1] );
            }
            result.Add( new RegularData() { type = RegularType.Chest, amount = count, name = Utilities.ToTitleCase( chestName ), texture = Utilities.TitleCaseToSnakeCase( name ), additionalData = chestLevel.ToString() } );
        }
        else if( name.EndsWith( " crate" ) )
        {
            // Uses the first word as the display name, so "wooden crate" shows as "Wooden";
            // AddRegular parses this name as a ChestID.
            string chestName = name.Substring( 0, name.IndexOf( ' ' ) );
            result.Add( new RegularData() { type = RegularType.Crate, amount = count, name = chestName.ToTitleCase(), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( name.Contains( "seasonal item" ) )
        {
            // Strips the marker words to leave the seasonal item's own name, and stores its
            // position in the seasonal manager's list of names as idx; a name that is not in that
            // list gives -1.
            string seasonalItemName = name.Replace( "seasonal item", string.Empty ).Trim( ).ToLower();
            int seasonalItemIdx = Core.Instance.seasonalManager.seasonalItemNames.IndexOf( seasonalItemName );

            result.Add( new RegularData()
            {
                type = RegularType.SeasonalItem,
                texture = "seasonal_item_" + seasonalItemName,
                idx = seasonalItemIdx,
                amount = count,
                name = seasonalItemName
            } );
        }
        else if (name.Equals("extra item"))
        {
            // Only a placeholder showing how many extra items were won; the items themselves are
            // rolled when AddRegular meets this entry, by parsing "N extra item (actual)".
            result.Add(new RegularData() { type = RegularType.ExtraItemPreview, amount = count, name = "Extra Item", texture = "extra_item" });
        }
        else if (name.Equals("extra item (actual)"))
        {
            // Rolls count random entries from the ExtraItem table, each converted from its ItemID
            // name to a spaced display name, and merges repeats into one entry whose amount counts
            // how many times that item was rolled.
            for (int i=0;i<count;i++)
            {
                ItemID itemID = Utilities.ParseEnum<ItemID>(Google2u.ExtraItem.Instance.rowNames[UnityEngine.Random.Range(0, Google2u.ExtraItem.Instance.rowNames.Length)]);
                string tmpName = Utilities.AddSpacesToSentence(itemID.ToString());                
                int tmpIdx = result.FindIndex(data => data.name.Equals(tmpName));

                RegularData tmp = new RegularData() { type = RegularType.Item, amount = 1, name = tmpName, texture = TitleCaseToSnakeCase(tmpName) };

                // A repeat builds a new entry with amount 1 plus the earlier amount and puts it in
                // place of the old one, so the list holds one entry per distinct item name.
                if(tmpIdx != -1)
                tmp.amount += result[tmpIdx].amount;

                if (tmpIdx == -1)
                    result.Add(tmp);
                else
                    result[tmpIdx] = tmp;
            }
            
        }
        else if( name.EndsWith( "item" ) )
        {
            // The first quality word found sets the rarity index: ordinary 0, uncommon 1, rare 2,
            // epic 3. A name with none of these stays at -1.
            int quality = -1;
            if( name.Contains( "ordinary" ) )
            {
                quality = 0;
            }
            else if( name.Contains( "uncommon" ) )
            {
                quality = 1;
            }
            else if( name.Contains( "rare" ) )
            {
                quality = 2;
            }
            else if( name.Contains( "epic" ) )
            {
                quality = 3;
            }

            // Each of the count iterations rolls one item separately, so "3 rare item" can give
            // three different items or one item with amount 3.
            for( int i = 0; i < count; i++ )
            {
                // A known quality rolls from that fixed rarity; otherwise the roll uses
                // parms.itemRarityChance, which only the Chest format fills from the table.
                ItemID itemID = quality >= 0 ? Core.Instance.itemCollectionManager.GetRandomItem( (ItemRarityID)quality ) : Core.Instance.itemCollectionManager.GetRandomItem( parms.itemRarityChance );
                string tmpName = Utilities.AddSpacesToSentence( itemID.ToString() );
                int tmpIdx = result.FindIndex( data => data.name.Equals( tmpName ) );

                RegularData tmp = new RegularData() { type = RegularType.Item, amount = 1, name = tmpName, texture = Utilities.TitleCaseToSnakeCase( tmpName ) };
                if( tmpIdx != -1 )
                    tmp.amount += result[tmpIdx].amount;

                if( tmpIdx == -1 )
                    result.Add( tmp );
                else
                    result[tmpIdx] = tmp;
            }
        }
        else if( name.Equals( "booster" ) )
        {
            // Picks count random boosters from the BoosterData table, leaving out variations,
            // crates and rows hidden from the shop, and merges repeats by name as the item branch
            // does.
            List<Google2u.BoosterDataRow> boosters;

            int amount = count;

            // Chest rewards also keep only boosters with the chest's price type whose price is at
            // or under the chest's maximum, both loaded by the Chest format above.
            if( type.Equals( ParseRegularFormat.Chest ) )
            {
                boosters = Google2u.BoosterData.Instance.Rows.Where( data => !data._IsVariation && data._Type != "crate" && !data._HideInShop && 
                    parms.boosterMaxPriceType.Equals( data._PriceType ) && parms.boosterMaxPrice >= data._Price ).ToList();
            }
            else
            {
                boosters = Google2u.BoosterData.Instance.Rows.Where( data => !data._IsVariation && data._Type != "crate" && !data._HideInShop ).ToList();
            }

            for( int i = 0; i < amount; i++ )
            {
                // The same random index is used for the name lookup, the new entry and its idx, so
                // all three refer to one booster row.
                int rand = UnityEngine.Random.Range( 0, boosters.Count );
                int tmpIdx = result.FindIndex( data => data.name.Equals( boosters[rand]._Name ) );

                RegularData tmp = new RegularData() { type = RegularType.Amulet, amount = 1, name = boosters[rand]._Name, texture = TitleCaseToSnakeCase( boosters[rand]._Name ), idx = boosters[rand]._Idx };
                if( tmpIdx != -1 )
                    tmp.amount += result[tmpIdx].amount;

                if( tmpIdx == -1 )
                    result.Add( tmp );
                else
                    result[tmpIdx] = tmp;
            }
        }
        else if( name.StartsWith( "costume " ) )
        {
            // Example: regularItem = "costume party suit"
            string costumeName = name.Replace( "costume ", string.Empty ).Trim();
            // Costumes always have amount 1 whatever the parsed count. The texture appends
            // "_outfit_1" to the name as written, and additionalData carries the title-cased name,
            // which AddRegular passes to Enum.Parse, case-sensitive, to get the outfit ID.
            result.Add( new RegularData() { type = RegularType.Costume, amount = 1, name = costumeName + " Outfit", texture = costumeName + "_outfit_1", additionalData = costumeName.ToTitleCase() } );
        }
        else if( name.StartsWith( "cat_item " ) )
        {
            // Example: regularItem = "cat_item hat 2"
            string partName = name.Substring( 9 );
            // After the nine-character "cat_item " prefix the words are category, option index and
            // a third value; the category and option index choose the CatOutfit row, and the third
            // value becomes additionalData, which AddRegular uses as a bit position.
            string[] words = partName.Split( ' ' );
            string categoryName = words[0];
            int optionsIdx = int.Parse( words[1] );
            string itemName = Google2u.CatOutfit.Instance.Rows.FirstOrDefault( data => data._Type.ToLower().Equals( categoryName ) && data._OptionsIdx == optionsIdx )._Name;
            result.Add( new RegularData() {
                type = RegularType.PetItem,
                amount = count,
                name = itemName,
                texture = categoryName + "_" + optionsIdx + "_icon",
                additionalData = words[2] + ""
            } );
        }
        else if( name.EndsWith( " icon" ) )
        {
            // three_D_1_icon -> name = "three d 1 icon" -> words = {three, d, 1, icon}
            string[] words = name.Split( ' ' );
            // The first word is matched to a cat outfit type and the second to its option index.
            // int.Parse runs inside the predicate, so a non-numeric second word throws here before
            // any decor lookup is tried.
            Google2u.CatOutfitRow catRow = Google2u.CatOutfit.Instance.Rows.FirstOrDefault( row => row._Type.Equals( words[0], StringComparison.OrdinalIgnoreCase ) && row._OptionsIdx == int.Parse( words[1] ) );
            if( catRow != null )
            {
                string itemName = catRow._Name;
                result.Add( new RegularData()
                {
                    type = RegularType.PetItem,
                    amount = count,
                    name = itemName,
                    texture = name.Replace( ' ', '_' )
                } );
            }
            else
            {
                // Decor fallback: for "round carpet 5 icon", categoryName is "round carpet 5",
                // decorType "round carpet", itemIdx 5, the texture becomes "round_carpet_5_icon",
                // and additionalData holds the category index and 5 separated by a space, the
                // layout AddRegular parses.
                string categoryName = name.Substring( 0, name.LastIndexOf( ' ' ) );
                string decorType = categoryName.Substring( 0, categoryName.LastIndexOf( ' ' ) );
                int categoryIdx = DecorManager.GetDecorCategoryIdxFromName( decorType );
                int itemIdx = int.Parse( categoryName.Substring( categoryName.LastIndexOf( ' ' ) + 1 ) );

                string itemName = Core.Instance.decorManager.GetDecorName( categoryIdx, itemIdx );
                result.Add( new RegularData()
                {
                    type = RegularType.DecorItem,
                    amount = count,
                    name = itemName,
                    texture = decorType.Replace( ' ', '_' ) + "_" + itemIdx + "_icon",
                    additionalData = categoryIdx + " " + itemIdx
                } );
            }
        }
        // NORMAL VIA ENUMS ONLY
        else if( Enum.GetNames( typeof( MaterialType ) ).Any( itemName => itemName.Equals( RemoveSpacesAndAposthropes( name ), StringComparison.OrdinalIgnoreCase ) ) )
        {
            // Each enum check strips spaces, underscores and apostrophes from the name and
            // compares it, ignoring case, with every member name, so "golden key" would match a
            // member GoldenKey. The enums are tried in a fixed order, so a name found in more than
            // one goes to the first.
            result.Add( new RegularData() { type = RegularType.Material, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( Enum.GetNames( typeof( ItemID ) ).Any( itemName => itemName.Equals( RemoveSpacesAndAposthropes( name ), StringComparison.OrdinalIgnoreCase ) ) )
        {
            result.Add( new RegularData() { type = RegularType.Item, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( Enum.GetNames( typeof( EventItemID ) ).Any( itemName => itemName.Equals( RemoveSpacesAndAposthropes( name ), StringComparison.OrdinalIgnoreCase ) ) )
        {
            result.Add( new RegularData() { type = RegularType.EventItem, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( Enum.GetNames( typeof( ItemCollectionID ) ).Any( itemName => itemName.Equals( RemoveSpacesAndAposthropes( name ), StringComparison.OrdinalIgnoreCase ) ) )
        {
            result.Add( new RegularData() { type = RegularType.ItemCollection, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( Enum.GetNames( typeof( CustomBoosterID ) ).Any( itemName => itemName.Equals( RemoveSpacesAndAposthropes( name ), StringComparison.OrdinalIgnoreCase ) ) )
        {
            result.Add( new RegularData() { type = RegularType.CustomBooster, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ) } );
        }
        else if( amuletRow != null )
        {
            // Fallback for booster table rows looked up by exact lowercased name; the row's index
            // is kept in idx so AddRegular can tell hints from boosters.
            result.Add( new RegularData() { type = RegularType.Amulet, amount = count, name = Utilities.ToTitleCase( name ), texture = Utilities.TitleCaseToSnakeCase( name ), idx = amuletRow._Idx } );
        }

        // DECOR

        // decor_item round_carpet 5
        else if( name.StartsWith( "decor_item " ) )
        {
            // Everything after the first space is "category index", with spaces or underscores
            // inside the category name; the last space separates the number. With the format in
            // the comment above, the texture becomes "round_carpet_5_icon".
            string previousFormat = name.Substring( name.IndexOf( ' ' ) + 1 );
            string categoryName = previousFormat.Substring( 0, previousFormat.LastIndexOf( ' ' ) );
            int categoryIdx = DecorManager.GetDecorCategoryIdxFromName( categoryName );
            int itemIdx = int.Parse( previousFormat.Substring( previousFormat.LastIndexOf( ' ' ) + 1 ) );

            string itemName = Core.Instance.decorManager.GetDecorName( categoryIdx, itemIdx );

            result.Add( new RegularData()
            {
                type = RegularType.DecorItem,
                amount = count,
                name = itemName,
                texture = categoryName.Replace( ' ', '_' ) + "_" + itemIdx + "_icon",
                additionalData = categoryIdx + " " + itemIdx
            } );
        }
        else if( name.StartsWith( "special decor" ) )
        {
            // A name such as "special decor exclude round carpet 5" yields the category index of
            // "round carpet" and sub index 5, taken from after the eight characters of "exclude ";
            // without "exclude" both stay -1. AddRegular passes the pair to the random pick as the
            // one decor to leave out.
            bool isExclude = name.Contains( "exclude" );
            int decorIdx = -1;
            int subidx = -1;
            if( isExclude )
            {
                string excludeFormatting = name.Substring( name.IndexOf( "exclude " ) + 8 );
                string categoryName = excludeFormatting.Substring( 0, excludeFormatting.LastIndexOf( ' ' ) );
                decorIdx = DecorManager.GetDecorCategoryIdxFromName( categoryName );
                subidx = int.Parse( excludeFormatting.Substring( excludeFormatting.LastIndexOf( ' ' ) + 1 ) );
            }
            
            result.Add( new RegularData() { type = RegularType.SpecialDecor, amount = count, name = "Special Decor", texture = "special_decor", additionalData = decorIdx + " " + subidx } );
        }

        // SPECIAL

        else if( name.Equals( "backups token" ) || name.Equals( "refresh" ) ) // The old name for backups token was Refresh
        {
            // Both spellings give the same entry, always named "Backups Token" with texture
            // "refresh".
            result.Add( new RegularData() { type = RegularType.BackupsToken, amount = count, name = "Backups Token", texture = "refresh" } );
        }
        else if( name.Equals( "cheats token" ) )
        {
            result.Add( new RegularData() { type = RegularType.CheatsToken, amount = count, name = "Cheats Token", texture = string.Empty } );
        }
        else
        {
            // Unrecognised names are logged as an exception but not thrown, so the caller just
            // receives an empty list.
            Debug.LogException( new Exception( "Utilities.ParseRegular() Not Found! :  " + regularItemText ) );
        }

        return result;
    }
    
    /// <summary>
    /// Parses every string and merges entries that share both type and name by summing their
    /// amounts, so "2 money" and "3 money" give one Money entry of 5. The default format here is
    /// Normal, where each whole string is a name with amount 1, unlike the single-string overload's
    /// NormalWithAmount.
    /// </summary>
    public static List<RegularData> ParseRegular( List<string> regularItemText, ParseRegularFormat type = ParseRegularFormat.Normal, ParseRegularParams parms = null )
    {
        List<RegularData> result = new List<RegularData>();

        foreach( string regular in regularItemText )
        {
            // The same parms object is passed to every call, so the fields written by the Chest
            // format stay in effect for later strings in the list.
            List<RegularData> parsedRegulars = ParseRegular( regular, type, parms );

            foreach( var reward in parsedRegulars )
            {
                int idx = result.FindIndex( data => data.type.Equals( reward.type ) && data.name.Equals( reward.name ) );

                if( idx == -1 )
                {
                    result.Add( reward );
                }
                else
                {
                    // The merged entry takes every field except the amount from the newer reward,
                    // so texture, idx and additionalData of the earlier one are replaced.
                    result[idx] = new RegularData() {
                        type = reward.type,
                        name = reward.name,
                        amount = reward.amount + result[idx].amount,
                        texture = reward.texture,
                        idx = reward.idx,
                        additionalData = reward.additionalData
                    };
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Grants each entry by its type: currencies go to their managers, storable things to the
    /// storage manager under a matching category, and chests, decor, costumes and tokens get their
    /// own handling. Types without a case here, such as ItemCollection and MaxEnergy, change
    /// nothing.
    /// </summary>
    public static void AddRegular( List<RegularData> rewards, bool useAnim = true )
    {
        foreach( var reward in rewards )
        {
            switch( reward.type )
            {
                case RegularType.Money:
                    Core.Instance.coinsManager.Add( reward.amount, useAnim );
                    break;
                case RegularType.Gem:
                    Core.Instance.gemsManager.Add( reward.amount, useAnim );
                    break;
                case RegularType.Energy:
                    Core.Instance.energyManager.Add( reward.amount, useAnim );
                    break;
                case RegularType.Experience:
                    Core.Instance.expManager.Add( reward.amount, useAnim );
                    break;
                case RegularType.SocialEnergy:
                    Core.Instance.socialEnergyManager.Add( reward.amount, useAnim );
                    break;
                case RegularType.Ticket:
                    Core.Instance.ticketManager.Add( reward.amount, useAnim );
                    break;
                case RegularType.Influence:
                    Core.Instance.influenceManager.Add( reward.amount, useAnim );
                    break;
                case RegularType.Storage:
                    // Storage rewards raise the storage capacity by the amount rather than adding
                    // an item.
                    Core.Instance.storageManager.ExpandStorage( reward.amount, false, useAnim );
                    break;
                case RegularType.Material:
                    // The aggregate "Materials" entry from ParseRegular is expanded here into the
                    // MaterialType values 0 to 4, each added with the full amount.
                    if( reward.name.Equals( "Materials", StringComparison.OrdinalIgnoreCase ) )
                    {
                        for( int i = 0; i < 5; i++ )
                        {
                            Core.Instance.storageManager.AddItem( StorageItemType.Material, ( (MaterialType)i ).ToString(), reward.amount, i, useAnim );
                        }
                    }
                    else
                    {
                        Core.Instance.storageManager.AddItem( StorageItemType.Material, reward.name, reward.amount, reward.idx, useAnim );
                    }
                    break;
                case RegularType.Item:
                    Core.Instance.storageManager.AddItem( StorageItemType.WishlistItem, reward.name, reward.amount, reward.idx, useAnim );
                    break;
                case RegularType.EventItem:
                    Core.Instance.storageManager.AddItem( StorageItemType.EventItem, reward.name, reward.amount, reward.idx, useAnim );
                    break;
                case RegularType.Amulet:
                    // Boosters that the amulets manager counts as helpers are stored as hints;
                    // SubtractRegular and GetRegularOwned use the same rule, so all three must
                    // agree for counts to match.
                    StorageItemType storageItemType = StorageItemType.Booster;
                    if( Core.Instance.amuletsManager.IsHelper( (AmuletID)reward.idx ) )
                    {
                        storageItemType = StorageItemType.Hint;
                    }
                    Core.Instance.storageManager.AddItem( storageItemType, reward.name, reward.amount, reward.idx, useAnim );
                    break;
                case RegularType.PetItem:
                    Core.Instance.storageManager.AddItem( StorageItemType.PetItem, reward.name, reward.amount, reward.idx, useAnim );

                    // The cat outfit row is found by display name, and its 1-based category and
                    // option indexes select the saved flags; the bit named by additionalData is
                    // set and the game is saved at once.
                    Google2u.CatOutfitRow catRow = Google2u.CatOutfit.Instance.Rows.FirstOrDefault( data => data._Name.ToLower().Equals( reward.name, StringComparison.OrdinalIgnoreCase ) );
                    SaveManager.playerData.catCostumePieceStatus[catRow._CategoryIdx - 1][catRow._OptionsIdx - 1] = SetBinaryIntValue( SaveManager.playerData.catCostumePieceStatus[catRow._CategoryIdx - 1][catRow._OptionsIdx - 1], int.Parse( reward.additionalData ) );
                    SaveManager.SaveGame();
                    break;
                case RegularType.Chest:
                    // The display name is parsed case-insensitively as a ChestID and the level
                    // read from additionalData, which ParseRegular always fills for chest entries.
                    Core.Instance.chestManager.Add( new ChestData() { id = ParseEnum<ChestID>( reward.name ), level = int.Parse( reward.additionalData ) }, reward.amount, useAnim );
                    break;
                case RegularType.Crate:
                    // A crate adds nothing by itself; it only opens the chest reward info window
                    // for that chest.
                    ChestData chestData = new ChestData() { id = ParseEnum<ChestID>( reward.name ) };

                    Core.Instance.windowManager.ShowWindow( "Home/WChestRewardInfo", new WChestRewardInfoData() { chestData = chestData } );

                    break;
                case RegularType.MaxEnergy:
                    break;
                case RegularType.MaxSocialEnergy:
                    Core.Instance.socialEnergyManager.IncreaseMaxValue( reward.amount );
                    break;
                case RegularType.CustomBooster:
                    // Spaces and apostrophes are removed from the display name so it matches the
                    // CustomBoosterID member name again.
                    CustomBoosterID customBoosterID = ParseEnum<CustomBoosterID>( RemoveSpacesAndAposthropes( reward.name ) );
                    Core.Instance.customBoosterManager.ApplyEffect( customBoosterID, reward.amount );
                    break;
                case RegularType.DecorItem:
                    // additionalData holds "category item", two indexes separated by one space, as
                    // written by ParseRegular's decor branches.
                    int categoryIdx = int.Parse( reward.additionalData.Substring( 0, reward.additionalData.IndexOf( ' ' ) ) );
                    int itemIdx = int.Parse( reward.additionalData.Substring( reward.additionalData.IndexOf( ' ' ) + 1 ) );

                    // Checked before unlocking and buying, so the first decor owned in a category
                    // is put into use right away, while later ones are only bought.
                    bool shouldUse = Core.Instance.decorManager.GetOwnedDecorCount( categoryIdx ) < 1;
                    Core.Instance.decorManager.UnlockDecor( categoryIdx, itemIdx );
                    Core.Instance.decorManager.Buy( categoryIdx, itemIdx );
                    if( shouldUse ) Core.Instance.decorManager.Use( categoryIdx, itemIdx );

                    Core.Instance.decorManager.ShowBuyItemCongratulatory( categoryIdx, itemIdx );
                    break;
                case RegularType.SpecialDecor:
                    // additionalData names the decor to leave out of the random pick, or -1 -1
                    // when none is excluded.
                    int excludedDecorIdx = int.Parse( reward.additionalData.Substring( 0, reward.additionalData.IndexOf( ' ' ) ) );
                    int excludedSubidx = int.Parse( reward.additionalData.Substring( reward.additionalData.IndexOf( ' ' ) + 1 ) );

                    PairInt? specialDecor = Core.Instance.decorManager.GetRandomAvailableSpecialDecor( new PairInt( excludedDecorIdx, excludedSubidx ) );
                    int decorIdx = (int)specialDecor?.first;
                    int subidx = (int)specialDecor?.second;

                    bool shouldBeUsed = Core.Instance.decorManager.GetOwnedDecorCount( decorIdx ) < 1;
                    Core.Instance.decorManager.UnlockDecor( decorIdx, subidx );
                    Core.Instance.decorManager.Buy( decorIdx, subidx );
                    if( shouldBeUsed ) Core.Instance.decorManager.Use( decorIdx, subidx );
                    Core.Instance.decorManager.ShowBuyItemCongratulatory( decorIdx, subidx );
                    break;
                case RegularType.SeasonalItem:
                    Core.Instance.seasonalManager.AddSeasonalItem( reward );
                    break;
                case RegularType.ExtraItemPreview:
                    // Re-parses the stored amount as "N extra item (actual)", which rolls the
                    // actual items, and shows the rolled list in the rewards window.
                    Core.Instance.windowManager.ShowWindow("AllScene/WGotRewards", Utilities.ParseRegular(reward.amount + " extra item (actual)", ParseRegularFormat.NormalWithAmount));
                    break;
                case RegularType.BackupsToken:
                    // Automatic cloud saving is turned off while the backup choice is open; each
                    // of the three callbacks below turns it back on, whether the player loads
                    // cloud data or keeps local data and the upload succeeds or fails.
                    Core.Instance.playfabManager.shouldAutoSaveToCloud = false;
                    WCloudSave cloudSave = UnityEngine.Object.Instantiate( Resources.Load<WCloudSave>( "Windows/AllScene/WCloudSave" ) );
                    cloudSave.txtMessage.text = Lean.Localization.LeanLocalization.GetTranslationText( "playfab_choose_load" );
                    cloudSave.showBackupsOnStart = true;
                    // Choosing cloud data rebuilds the game core from the downloaded data and its
                    // timestamp.
                    cloudSave.choosesCloudAction = ( cloudData, cloudTimestamp ) => {
                        Core.Instance.playfabManager.shouldAutoSaveToCloud = true;
                        Core.Instance.playfabManager.ReinitCoreWithData( cloudData, cloudTimestamp );
                    };
                    // Choosing local data uploads it to the cloud instead of loading anything.
                    cloudSave.choosesLocalAction = ( localdata ) =>
                    {
                        Core.Instance.playfabManager.SavePlayerDataToCloud( localdata, ( result ) =>
                        {
                            if( Debug.isDebugBuild ) Debug.Log( "Saved to cloud. Utilities.AddRegular(BackupsToken) performed save to cloud for player chooses to use local data" );
                            Core.Instance.playfabManager.shouldAutoSaveToCloud = true;
                        }, ( error ) =>
                        {
                            if( Debug.isDebugBuild ) Debug.LogError( "Failed Save to cloud. Utilities.AddRegular(BackupsToken) was trying to save to cloud for player chooses local data" );
                            Core.Instance.playfabManager.shouldAutoSaveToCloud = true;
                        } );
                    };

                    Core.Instance.windowManager.ShowWindow( cloudSave.GetComponent<WindowController>() );

                    break;
                case RegularType.CheatsToken:
                    Core.Instance.debugPanelController.ShowPanelController();
                    Core.Instance.seasonalManager.ForceEnableEvent();
                    break;
                case RegularType.Costume:
                    // Shows a floating "+amount" text with the costume icon, then records the
                    // outfit in the save data only if it is not there yet, so duplicates are never
                    // added.
                    Core.Instance.tooltipManager.ShowGotSomethingText( GetIcon(reward.texture) + "+" + Utilities.AddCommas(reward.amount), new Vector2(), Color.green, 24);
                    EmmaOutfitID outfitID = (EmmaOutfitID)Enum.Parse( typeof( EmmaOutfitID ), reward.additionalData );
                    if( !SaveManager.playerData.emmaOutfits.Contains( outfitID ) )
                    {
                        SaveManager.playerData.emmaOutfits.Add( outfitID );
                    }
                    break;
            }
        }
    }
    
    /// <summary>
    /// Wraps a single reward in a list so it goes through the same dispatch.
    /// </summary>
    public static void AddRegular( RegularData reward, bool useAnim = true )
    {
        AddRegular( new List<RegularData>() { reward }, useAnim );
    }

    /// <summary>
    /// Removes each entry from the matching currency manager or storage category. Only currencies,
    /// storable items and seasonal items are handled; other types, such as chests or decor, are
    /// ignored.
    /// </summary>
    public static void SubtractRegular( List<RegularData> items )
    {
        foreach( var item in items )
        {
            switch( item.type )
            {
                case RegularType.Money:
                    Core.Instance.coinsManager.Subtract( item.amount );
                    break;
                case RegularType.Gem:
                    Core.Instance.gemsManager.Subtract( item.amount );
                    break;
                case RegularType.Energy:
                    Core.Instance.energyManager.Subtract( item.amount );
                    break;
                case RegularType.Experience:
                    Core.Instance.expManager.Subtract( item.amount );
                    break;
                case RegularType.SocialEnergy:
                    Core.Instance.socialEnergyManager.Subtract( item.amount );
                    break;
                case RegularType.Ticket:
                    Core.Instance.ticketManager.Subtract( item.amount );
                    break;
                case RegularType.Influence:
                    Core.Instance.influenceManager.Subtract( item.amount );
                    break;
                case RegularType.Material:
                    Core.Instance.storageManager.RemoveItem( StorageItemType.Material, item.name, item.amount );
                    break;
                case RegularType.Item:
                    Core.Instance.storageManager.RemoveItem( StorageItemType.WishlistItem, item.name, item.amount );
                    break;
                case RegularType.EventItem:
                    Core.Instance.storageManager.RemoveItem( StorageItemType.EventItem, item.name, item.amount );
                    break;
                case RegularType.Amulet:
                    StorageItemType storageItemType = StorageItemType.Booster;
                    if( Core.Instance.amuletsManager.IsHelper( (AmuletID)item.idx ) )
                    {
                        storageItemType = StorageItemType.Hint;
                    }
                    Core.Instance.storageManager.RemoveItem( storageItemType, item.name, item.amount );
                    break;
                case RegularType.PetItem:
                    Core.Instance.storageManager.RemoveItem( StorageItemType.PetItem, item.name, item.amount );
                    break;
                case RegularType.SeasonalItem:
                    Core.Instance.seasonalManager.SubtractSeasonalItem( item );
                    break;
            }
        }
    }

    /// <summary>
    /// Single-entry form of SubtractRegular.
    /// </summary>
    public static void SubtractRegular( RegularData reward )
    {
        SubtractRegular( new List<RegularData>() { reward } );
    }

    /// <summary>
    /// Returns how much of this reward the player has now: the currency balance, the storage
    /// capacity for Storage, or the stored count under the same category AddRegular uses. Types not
    /// listed return -1.
    /// </summary>
    public static double GetRegularOwned( this RegularData data )
    {
        switch( data.type )
        {
            case RegularType.Money:
                return Core.Instance.coinsManager.GetValue();
            case RegularType.Gem:
                return Core.Instance.gemsManager.GetValue();
            case RegularType.Energy:
                return Core.Instance.energyManager.GetValue();
            case RegularType.Experience:
                return Core.Instance.expManager.GetValue();
            case RegularType.SocialEnergy:
                return Core.Instance.socialEnergyManager.GetValue();
            case RegularType.Ticket:
                return Core.Instance.ticketManager.GetValue();
            case RegularType.Influence:
                return Core.Instance.influenceManager.GetValue();
            case RegularType.Storage:
                return Core.Instance.storageManager.GetCapacity();
            case RegularType.Material:
                return Core.Instance.storageManager.GetItemCount( StorageItemType.Material, data.name );
            case RegularType.Item:
                return Core.Instance.storageManager.GetItemCount( StorageItemType.WishlistItem, data.name );
            case RegularType.EventItem:
                return Core.Instance.storageManager.GetItemCount( StorageItemType.EventItem, data.name );
            case RegularType.Amulet:
                StorageItemType storageItemType = StorageItemType.Booster;
                if( Core.Instance.amuletsManager.IsHelper( (AmuletID)data.idx ) )
                {
                    storageItemType = StorageItemType.Hint;
                }
                return Core.Instance.storageManager.GetItemCount( storageItemType, data.name );
            case RegularType.PetItem:
                return Core.Instance.storageManager.GetItemCount( StorageItemType.PetItem, data.name );
            case RegularType.SeasonalItem:
                // Seasonal items report one saved total, not a count for the named item.
                return SaveManager.playerData.seasonalItemCount;
        }
        return -1;
    }
    #endregion

    /// <summary>
    /// Shrinks the image's rect so it fits within maxWidth by maxHeight while keeping its
    /// proportions; it never enlarges. The sprite's aspect, compared with the box's, decides which
    /// side is the limit, and the rect's current size is scaled. For a 100 by 100 box, a sprite
    /// twice as wide as tall, and a rect of 200 by 100, the width limits, scale is 100 / 200 = 0.5,
    /// and the rect becomes 100 by 50.
    /// </summary>
    public static void FitImageIntoRect( this Image img, int maxWidth, int maxHeight )
    {
        // Cast to float so that, for example, 300 / 200 gives 1.5 rather than the integer 1.
        float maxRatio = (float)maxWidth / maxHeight;
        float imgRatio = img.sprite.bounds.size.x / img.sprite.bounds.size.y;
       
        float scale = 1;

        if( imgRatio >= maxRatio )
        {
            if( maxWidth < img.rectTransform.sizeDelta.x )
            {
                scale = maxWidth / img.rectTransform.sizeDelta.x;
            }
        }
        else
        {
            if( maxHeight < img.rectTransform.sizeDelta.y )
            {
                scale = maxHeight / img.rectTransform.sizeDelta.y;
            }
        }

        float newWidth = img.rectTransform.sizeDelta.x * scale;
        float newHeight = img.rectTransform.sizeDelta.y * scale;

        img.rectTransform.sizeDelta = new Vector2( newWidth, newHeight );
    }
   
    /// <summary>
    /// Starts an endless punch-scale loop on the transform: a 7 percent bump lasting 1.5 seconds,
    /// with vibrato 0 and elasticity 1. With SetLoops(-1) DOTween repeats until the tween is
    /// killed. Scale is reset first so the punch starts from normal size.
    /// </summary>
    public static void TweenPunchScaleButton( this Transform tr )
    {
        tr.localScale = Vector3.one;
        tr.DOPunchScale( Vector3.one * 0.07f, 1.5f, 0, 1f ).SetLoops( -1 ).SetEase( Ease.InBack );
    }

    /// <summary>
    /// Counts set bits by shifting right until nothing is left: 11 (binary 1011) gives 3. The loop
    /// only runs while value is positive, so 0 and any negative input return 0.
    /// </summary>
    public static int BitCount( int value )
    {
        int count = 0;
        while( value > 0 )
        {
            if( ( value & 1 ) == 1 )
            {
                count++;
            }
            value >>= 1;
        }

        return count;
    }

    public static CharacterID GetCharacterIDbyName( string name )
    {
        // Lowercasing first makes the match case-insensitive; several aliases map to one
        // character, and any name not listed gives CharacterID.None.
        switch( name.ToLower() )
        {
            case "mary":
                return CharacterID.Mary;
            case "emma":
                return CharacterID.Emma;
            case "willy":
                return CharacterID.Willy;
            case "ben":
            case "man":
            case "benji":
                return CharacterID.Benji;
            case "ryan":
            case "carpenter":
                return CharacterID.Ryan;
            case "mark":
            case "gyl":
                return CharacterID.Gyl;
            case "mayor":
            case "oil tycoon":
                return CharacterID.Mayor;
            case "young man":
            case "super sleuth":
            case "detective":
                return CharacterID.Actor;
            case "famous model":
            case "model":
            case "socialite":
            case "princess":
            case "charlotte":
                return CharacterID.FamousModel;
            case "korean girl":
            case "woman":
            case "actress":
            case "charlene":
                return CharacterID.Korean;
            case "business man":
            case "businessman":
            case "male adult":
            case "adult man":
            case "career man":
                return CharacterID.BusinessMan;
            case "journalist":
            case "novelist":
                return CharacterID.Novelist;
            case "grandma":
            case "old woman":
                return CharacterID.Grandma;
            case "scientist":
            case "professor":
                return CharacterID.Scientist;
            case "boy":
            case "young boy":
            case "kid":
            case "little boy":
            case "hardy boys":
                return CharacterID.LittleBoy;
            case "rory":
                return CharacterID.Rory;
            case "sports-man":
            case "athlete":
            case "sportsman":
            case "repairman":
                return CharacterID.Sportsman;
            case "business woman":
            case "female adult":
            case "adult woman":
            case "career woman":
                return CharacterID.BusinessWoman;
            case "rich man":
            case "wealthy man":
            case "old man":
                return CharacterID.RichMan;
            case "rich woman":
            case "wealthy woman":
                return CharacterID.RichWoman;
            case "wealthy prince":
            case "prince":
            case "irish prince":
                return CharacterID.RichPrince;
            case "nurse":
                return CharacterID.Korean;
            case "rapper":
            case "actor":
                return CharacterID.AfricanAmerican;
            case "young girl":
            case "playful kid":
            case "little girl":
            case "young woman":
            case "hardy girls":
                return CharacterID.LittleGirl;
            case "lawyer":
            case "psychologist":
                return CharacterID.Attorney;
            case "food critic":
                return CharacterID.FoodCritic;
        }
        return CharacterID.None;        
    }

    /// <summary>
    /// Applies one of the six comparison operators given as text; the string must match exactly
    /// with no surrounding spaces, and any other text, including an empty string, throws.
    /// CheckRequirements uses it for integer conditions such as player_level.
    /// </summary>
    public static bool CompareIntByStringOperator( int val1, int val2, string op )
    {
        if( op == "=" )
        {
            return val1 == val2;
        }
        else if( op == ">" )
        {
            return val1 > val2;
        }
        else if( op == "<" )
        {
            return val1 < val2;
        }
        else if( op == ">=" )
        {
            return val1 >= val2;
        }
        else if( op == "<=" )
        {
            return val1 <= val2;
        }
        else if( op == "!=" )
        {
            return val1 != val2;
        }
        else
        {
            throw new Exception( "Operator for Requirement not found. operator: " + op );
        }
    }
    /// <summary>
    /// Same operators as the int version, but both values are rounded to two decimals first, so
    /// 10.004 and 10.001 count as equal under "=" and as not greater under "&gt;".
    /// </summary>
    public static bool CompareDoubleByStringOperator( double val1, double val2, string op )
    {
        val1 = Math.Round(val1, 2);
        val2 = Math.Round(val2, 2);

        if( op == "=" )
        {
            return val1 == val2;
        }
        else if( op == ">" )
        {
            return val1 > val2;
        }
        else if( op == "<" )
        {
            return val1 < val2;
        }
        else if( op == ">=" )
        {
            return val1 >= val2;
        }
        else if( op == "<=" )
        {
            return val1 <= val2;
        }
        else if( op == "!=" )
        {
            return val1 != val2;
        }
        else
        {
            throw new Exception( "Operator for Requirement not found. operator: " + op );
        }
    }

    /// <summary>
    /// Evaluates one requirement of the form "type:value", where value is either a plain argument
    /// or "operator number", such as "player_level:&gt;= 10". Returns true when the player's state
    /// satisfies it; an unknown type, or an operator-based type given without an operator, throws.
    /// </summary>
    public static bool CheckRequirements( string requirement )
    {
        bool isPassed = true;

        // These two markers always fail here; whatever unlocks a "CHECK_FROM_CODE" entry has to
        // decide it somewhere else.
        if( requirement.Equals( "CHECK_FROM_CODE" ) || requirement.Equals( "ALWAYS_LOCKED" ) )
        {
            return false;
        }

        // Only the first two parts after splitting on ':' are used, so any further colons and the
        // text after them are ignored; with no ':' value stays empty.
        string[] splitted = requirement.Split( ':' );
        string type = splitted[0].ToLower();

        string value = string.Empty;        
        if( splitted.Length > 1 )
        {
            value = splitted[1];
        }

        // for invalid ints, assign value to 0
        int intVal;
        // TryParse sets its output to 0 when parsing fails, so a value like "false" or a scene
        // name leaves intVal and doubleVal at 0 without throwing.
        int.TryParse( value, out intVal );
        double doubleVal;
        double.TryParse( value, out doubleVal );

        // Two words mean "operator number": ">= 10" gives op ">=" and intVal 10. Three-word forms
        // such as "name op number" are parsed inside their own cases instead, and plain values
        // leave op empty.
        string[] words = value.Split( ' ' );
        string op = string.Empty;

        // if formatting has operation
        if( words.Length == 2 )
        {
            op = words[0];
            int.TryParse( words[1], out intVal );
            double.TryParse( words[1], out doubleVal );
        }
        
        // isPassed starts true and exactly one case runs, so each case's result becomes the return
        // value.
        switch( type )
        {
            case "quest_completed":
                // Anything at or past COMPLETE_NOT_READ passes, so this depends on the order of the
                // QuestState enum.
                isPassed &= Core.Instance.questManager.GetQuestState( intVal ) >= Elvevan.HM4.QuestSystem.Quest.QuestState.COMPLETE_NOT_READ;
                break;
            case "currentscene":
                isPassed &= SceneManager.GetActiveScene().name.Equals( value, StringComparison.OrdinalIgnoreCase );
                break;
            case "dialogue_shown":
                isPassed &= Core.Instance.dialogueManager.IsDialogueShown( intVal );
                break;
            case "game_version":
                isPassed &= Application.version.Equals( value );
                break;
            case "match3_mode":
                isPassed &= Core.M3GameMode.ToString().Equals( value, StringComparison.OrdinalIgnoreCase );
                break;
            case "cat_owned":
                // Only the exact text "false" asks for no cat; any other value, including an empty
                // one, requires the cat to be owned.
                if( value.Equals( "false" ) )
                {
                    isPassed &= !SaveManager.playerData.catOwned;
                }
                else
                {
                    isPassed &= SaveManager.playerData.catOwned;
                }
                break;
            case "decor_level":
                // decor_level, decor_bought and mastery_star use three words, name then operator
                // then number, for example "round_carpet >= 2"; the name goes through ParseEnum or
                // the scene-name lookup and the number is parsed strictly, so a bad number throws.
                string[] decorWords = value.Split( ' ' );
                int decor = (int)ParseEnum<DecorID>( decorWords[0] );
                intVal = int.Parse( decorWords[2] );

                isPassed &= CompareIntByStringOperator( SaveManager.playerData.decorItemLevel[decor], intVal, decorWords[1] );
                break;
            case "decor_bought":
                string[] decorBoughtWords = value.Split( ' ' );
                int decorBought = (int)ParseEnum<DecorID>( decorBoughtWords[0] );
                intVal = int.Parse( decorBoughtWords[2] );

                int bought = Core.Instance.decorManager.GetBoughtDecorCount( decorBought );
                isPassed &= CompareIntByStringOperator( bought, intVal, decorBoughtWords[1] );
                break;
            case "total_decor_bought":
                // These single-number types need the operator form; a bare number leaves op empty
                // and CompareIntByStringOperator throws.
                isPassed &= CompareIntByStringOperator( Core.Instance.decorManager.GetBoughtDecorCount(), intVal, op );
                break;
            case "session_play_count":
                isPassed &= CompareIntByStringOperator( Core.Instance.hoGameplayManager.sessionPlayCount, intVal, op );
                break;
            case "total_logo_found":
                isPassed &= CompareIntByStringOperator( SaveManager.playerData.totalLogoCollected, intVal, op );
                break;
            case "player_level":
                isPassed &= CompareIntByStringOperator( SaveManager.playerData.playerLevel, intVal, op );
                break;
            case "item_col":
                isPassed &= Core.Instance.storageManager.GetItemCount( StorageItemType.ItemCollection, value ) > 0;
                break;
            case "mastery_star":
                string[] masteryStarWords = value.Split(' ');
                int masteryIdx = HOUtilities.GetHOSceneIdxFromName(masteryStarWords[0]);                
                intVal = int.Parse(masteryStarWords[2]);

                int masteryStar = HOUtilities.GetSceneLevelStar(masteryIdx);
                isPassed &= CompareIntByStringOperator(masteryStar, intVal, masteryStarWords[1]);
                break;
            case "total_mastery_star":
                isPassed &= CompareIntByStringOperator(HOUtilities.GetGlobalLevelStar(), intVal, op);
                break;
            case "game_level":
                isPassed &= CompareIntByStringOperator( HOUtilities.GetHOPlayedCount(), intVal, op );
                break;
            case "features_unlocked":
                isPassed &= Core.Instance.featuresManager.IsUnlocked( ParseEnum<FeaturesID>( value ) );
                break;
            case "not_in_cooldown":
                isPassed &= !Core.Instance.cooldownManager.IsOnCooldown( ParseEnum<CooldownID>( value ) );
                break;
            case "total_days_played":
                isPassed &= CompareIntByStringOperator( Core.Instance.timeManager.GetTotalDaysPlayed(), intVal, op );
                break;
            case "limited":
                isPassed &= Core.Instance.limitedItemManager.IsStockAvailable( value );
                break;
            case "total_spending":
                // Spending is compared against the parsed double after both are rounded to two
                // decimals, so cents count.
                isPassed &= CompareDoubleByStringOperator(Core.Instance.vipRewardManager.GetTotalSpending(), doubleVal, op);
                break;
            case "storage_max_capacity":
                // Capacity is compared with the integer target widened to double.
                isPassed &= CompareDoubleByStringOperator( Core.Instance.storageManager.GetCapacity(), intVal, op );
                break;
            default:
                throw new Exception( "Requirement type not exist: " + type );
        }

        return isPassed;
    }

    /// <summary>
    /// True only if every requirement passes; checking stops at the first failure, so later
    /// entries, and anything they would throw, are not evaluated. An empty list returns true.
    /// </summary>
    public static bool CheckRequirements( this List<string> requirements )
    {
        bool passAll = true;
        foreach( var req in requirements )
        {
            passAll &= CheckRequirements( req );
            if( !passAll ) break;
        }

        return passAll;
    }

    /// <summary>
    /// Returns the first failing requirement string, or null when all pass; each entry goes through
    /// CheckRequirements, so an unknown type still throws.
    /// </summary>
    public static string GetNotPassedRequirement( List<string> requirements )
    {
        foreach( var req in requirements )
        {
            if( !CheckRequirements( req ) )
            {
                return req;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a "current/target" progress string for display, for example "3/5" for
    /// "total_decor_bought:&gt;= 5" with three decor bought. Types shown only as pass or fail
    /// return "-", and unlisted types throw. The requirement must contain ':' because the value
    /// part is read directly.
    /// </summary>
    public static string GetRequirementProgress( string requirement )
    {
        if( requirement.Equals( "ALWAYS_LOCKED" ) )
        {
            return "-";
        }

        string[] splitted = requirement.Split( ':' );
        string type = splitted[0].ToLower();
        string value = splitted[1];
      
        // for invalid ints, assign value to 0
        int intVal;
        int.TryParse( value, out intVal );

        string[] words = value.Split( ' ' );

        // if formatting has operation
        if( words.Length == 2 )
        {
            // Only the number after the operator matters here, since the comparison itself is not
            // evaluated.
            int.TryParse( words[1], out intVal );
        }

        switch( type )
        {
            case "decor_bought":
                string[] decorBoughtWords = value.Split( ' ' );
                int decorBought = (int)ParseEnum<DecorID>( decorBoughtWords[0] );
                intVal = int.Parse( decorBoughtWords[2] );

                int bought = Core.Instance.decorManager.GetBoughtDecorCount( decorBought );
                return bought + "/" + intVal;
            case "total_decor_bought":
                return Core.Instance.decorManager.GetBoughtDecorCount() + "/" + intVal;
            case "total_logo_found":
                return SaveManager.playerData.totalLogoCollected + "/" + intVal;
            case "player_level":
                return SaveManager.playerData.playerLevel + "/" + intVal;
            case "item_col":
                // Owning at least one of the collection is the goal, so the target is always 1.
                return Core.Instance.storageManager.GetItemCount( StorageItemType.ItemCollection, value ) + "/1";
            case "cat_owned":
                return "-";
            case "quest_completed":
                return "-";
            default:
                throw new Exception( "Requirement type not found for requirement progress. Type: " + type );
        }
    }

    /// <summary>
    /// Joins the localised explanations of every failing requirement with ", ", for example "text
    /// A, text B" for two failures; passing requirements add nothing, and an empty string means
    /// none failed. Only four types have texts, so a failing requirement of any other type throws.
    /// </summary>
    public static string GetRequirementNeededDescription( List<string> requirements )
    {
        string result = string.Empty;
        int validationCount = 0;
        foreach( var req in requirements )
        {
            if (!CheckRequirements( req ) )
            {
                string[] splitted = req.Split( ':' );
                string type = splitted[0].ToLower();
                string value = splitted[1];

                // to get number values in case it has operator
                int intVal;
                int.TryParse( value, out intVal );

                string[] words = value.Split( ' ' );

                // if formatting has operation
                if( words.Length == 2 )
                {
                    int.TryParse( words[1], out intVal );
                }

                // The separator goes before every explanation after the first, so the result never
                // starts or ends with a comma.
                if( validationCount > 0 )
                {
                    result += ", ";
                }

                switch( type )
                {                    
                    case "player_level":
                        // The translated text's "{0}" is replaced by the target number or, for
                        // cooldown and limited requirements, by the remaining-time string.
                        result += Lean.Localization.LeanLocalization.GetTranslationText( "req_player_level" ).Replace( "{0}", intVal.ToString() );
                        break;
                    case "total_days_played":
                        result += Lean.Localization.LeanLocalization.GetTranslationText( "req_total_days_played" ).Replace( "{0}", intVal.ToString() );
                        break;
                    case "not_in_cooldown":
                        result += Lean.Localization.LeanLocalization.GetTranslationText( "req_not_in_cooldown" ).Replace( "{0}", Core.Instance.cooldownManager.GetCooldownString( ParseEnum<CooldownID>( value ) ) );
                        break;
                    case "limited":
                        result += Lean.Localization.LeanLocalization.GetTranslationText( "req_limited" ).Replace( "{0}", Core.Instance.limitedItemManager.GetCooldownString( value ) );
                        break;
                    default:
                        throw new Exception( "Requirement type not found for requirement description. Type: " + type );
                }
                validationCount++;
            }
        }
        return result;
    }
    
    /// <summary>
    /// Reuses the shimmer component if the object already has one, otherwise adds it, so repeated
    /// calls never stack components. The shared shimmer material is loaded from Resources on each
    /// call and is null if the asset is not found.
    /// </summary>
    public static _2dxFX_Shiny_Reflect AddShimmerEffect( this GameObject go )
	{
		_2dxFX_Shiny_Reflect comp = go.GetComponent<_2dxFX_Shiny_Reflect>();
		if( comp == null )
		{
			comp = go.AddComponent<_2dxFX_Shiny_Reflect>();
		}
		// ActiveChange is turned off on every call, including when an existing component is
		// reused.
		comp.ActiveChange = false;
        comp.ForceMaterial = Resources.Load( "Materials/Shimmer Shared" ) as Material;

		return comp;

	}

	/// <summary>
	/// Unity's Destroy removes the component at the end of the current frame, not immediately, so
	/// it can still be found for the rest of this frame.
	/// </summary>
	public static void RemoveShimmerEffect( this GameObject go )
	{
		_2dxFX_Shiny_Reflect comp = go.GetComponent<_2dxFX_Shiny_Reflect>();
		if( comp != null )
		{
			UnityEngine.Object.Destroy( comp ); ;
		}
	}

    /// <summary>
    /// Same get-or-add pattern as AddShimmerEffect, using the shared grayscale material.
    /// </summary>
    public static _2dxFX_GrayScale AddGrayscaleEffect( GameObject go )
    {
        _2dxFX_GrayScale comp = go.GetComponent<_2dxFX_GrayScale>();
        if( comp == null )
        {
            comp = go.AddComponent<_2dxFX_GrayScale>();
        }
        comp.ActiveChange = false;
        comp.ForceMaterial = Resources.Load( "Materials/Grayscale2dFx Shared" ) as Material;

        return comp;

    }

    /// <summary>
    /// Destroy is deferred by Unity to the end of the frame, as in RemoveShimmerEffect.
    /// </summary>
    public static void RemoveGrayscaleEffect( GameObject go )
    {
        _2dxFX_GrayScale comp = go.GetComponent<_2dxFX_GrayScale>();
        if( comp != null )
        {
            UnityEngine.Object.Destroy( comp ); ;
        }
    }

    /// <summary>
    /// Treats the end of the list as the top of a stack, removing and returning the last element;
    /// an empty list throws ArgumentOutOfRangeException.
    /// </summary>
    public static T Pop<T>(this List<T> list)
    {
        T tmp = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);

        return tmp;
    }

    /// <summary>
    /// Returns the last element without removing it; an empty list throws the same way as Pop.
    /// </summary>
    public static T Peek<T>(this List<T> list)
    {
        return list[list.Count - 1];
    }

    /// <summary>
    /// Describes how long before "from" the time "to" was, using only the largest unit, with hours
    /// adding minutes. For example, 2h 5m reads "2" + hour suffix + " 5" + minute suffix + " " +
    /// ago. Less than a second counts as one second. Times in the future drop the "ago" text. Equal
    /// times give the "current" text.
    /// </summary>
    public static string TimeFrom( DateTime from, DateTime to )
    {
        // All six texts are translated on every call, so the result follows the current language;
        // the suffixes are appended straight after the numbers with no space.
        string ago = Lean.Localization.LeanLocalization.GetTranslationText( "ago" );
        string current = Lean.Localization.LeanLocalization.GetTranslationText( "current" );
        string day = Lean.Localization.LeanLocalization.GetTranslationText( "day_suffix" );
        string hour = Lean.Localization.LeanLocalization.GetTranslationText( "hour_suffix" );
        string minute = Lean.Localization.LeanLocalization.GetTranslationText( "minutes_suffix" );
        string second = Lean.Localization.LeanLocalization.GetTranslationText( "second_suffix" );

        string result = string.Empty;

        // A negative TimeSpan has negative components, so "to" later than "from" skips the
        // positive branches and falls to the future branches below.
        TimeSpan ts = from.Subtract( to );
        
        if( ts.Ticks == 0 )
        {
            result = current;
        }
        else if( ts.Days > 0 )
        {
            // Whole days hide the remaining hours and minutes: three days and five hours reads as
            // just the day count.
            result = ts.Days + day + " " + ago;
        }
        else if( ts.Hours > 0 )
        {
            // Ninety minutes gives Hours 1 and Minutes 30, so both parts are printed; a zero
            // minute part still prints as "0" plus the minute suffix.
            result = ts.Hours + hour + " " + ts.Minutes + minute + " " + ago;
        }
        else if( ts.Minutes > 0 )
        {
            result = ts.Minutes + minute + " " + ago;
        }
        else if( ts.Seconds > 0 )
        {
            result = ts.Seconds + second + " " + ago;
        }
        else if( ts.Milliseconds > 0 )
        {
            // A span shorter than one second but above zero rounds up to one second.
            result = 1 + second + " " + ago;
        }
        // In the future
        else if( ts.Days < 0 )
        {
            // Future spans are negated for display and get no "ago" text; the day, hour, minute
            // and second steps mirror the past branches above.
            result = ( -ts.Days ) + day;
        }
        else if( ts.Hours < 0 )
        {
            result = ( -ts.Hours ) + hour + " " + ( -ts.Minutes ) + minute;
        }
        else if( ts.Minutes < 0 )
        {
            result = ( -ts.Minutes ) + minute;
        }
        else if( ts.Seconds < 0 )
        {
            result = ( -ts.Seconds ) + second;
        }
        else if( ts.Milliseconds < 0 )
        {
            result = 1 + second;
        }
        return result;
    }
}
