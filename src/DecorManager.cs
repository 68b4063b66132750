/*
 * Tracks the player's decor collection by category and variant. It looks up static rows in
 * DecorData and reads and writes per-category integer flag sets in SaveManager.playerData
 * (unlocked, blueprint bought, bought), plus the variant in use, raising events for listeners.
 * Buying sets the blueprint flag and builds at once when the row needs no materials. Otherwise
 * Build later checks and spends Lumber, Nails, Brick, Iron and Paint from the storage manager
 * before marking the item owned. Init must run first, because it fills DECOR_OPTIONS_COUNT, which
 * the counting, pending-blueprint and congratulation code iterate.
 */
using Google2u;
using Elvevan.HM4;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lean.Localization;

/// <summary>
/// Category ints passed to these methods are DecorID values cast to int, and variant ints match a
/// row's _OptionsIdx within that category.
/// </summary>
public class DecorManager
{
    public delegate void AchievementViewHandler(object sender);
    public event AchievementViewHandler AchievementViewed;

    public delegate void DailyBonusClaimedHandler(object sender);
    public event DailyBonusClaimedHandler DailyBonusClaimed;

    public delegate void ZoomUsedHandler(object sender);
    public event ZoomUsedHandler ZoomUsed;

    public delegate void ObserverUsedHandler(object sender);
    public event ObserverUsedHandler ObserverUsed;

    /// <summary>
    /// DecorItemOwned is raised by Build after a successful build, with ownOrGiveUp set to true.
    /// </summary>
    public delegate void DecorItemOwnedHandler(object sender, int category, int variant, bool ownOrGiveUp);
    public event DecorItemOwnedHandler DecorItemOwned;

    /// <summary>
    /// DecorItemUse is raised by Use with the newly selected variant and the one it replaced.
    /// </summary>
    public delegate void DecorItemUseHandler(object sender, int category, int variant, int prevVariant);
    public event DecorItemUseHandler DecorItemUse;

    /// <summary>
    /// Indexed by category int in the name, icon-key and localization methods, so its order has to
    /// follow DecorID's order. GetDecorName turns the underscores into spaces.
    /// </summary>
    public static string[] DECOR_NAMES = new string[] {"stairs", "sofa", "stairs_handrail", "small_plant", "cat_bed",
        "rocking_chair", "window", "curtain", "fireplace", "carpet", "door", "tv_set", "bookshelf", "ceramic", "floor",
        "lower_wall", "pillar", "rugs", "telephone", "floor_lamp", "aquarium", "small_statue", "wall_lamp", "upper_wall", "tall_plant",
        "wall_decoration", "birdcage", "statue_base", "deco_plant", "lobby_floor", "fountain", "grandfather_clock", "bartender_place", "bartender_stool",
        "statue" ,"music_instrument"};

    /// <summary>
    /// Counts enum names by reflection on each access. Loops here read it in their condition, so it
    /// is re-evaluated on every iteration.
    /// </summary>
    public static int TOTAL_DECOR_COUNT
    {
        get { return System.Enum.GetNames(typeof(DecorID)).Length; }
    }

    /// <summary>
    /// Number of DecorData rows per category, filled by Init. For example, if three rows have
    /// _CategoryIdx 4, entry 4 holds 3. It stays null until Init runs.
    /// </summary>
    public int[] DECOR_OPTIONS_COUNT;

    /// <summary>
    /// Raised by Buy when the item still needs materials, and by Build after a successful build, so
    /// blueprint views can refresh.
    /// </summary>
    public System.Action DecorBlueprintChanged;

    public void Init()
    {
        DECOR_OPTIONS_COUNT = new int[TOTAL_DECOR_COUNT];
        for (int i = 0; i < TOTAL_DECOR_COUNT; i++)
        {
            // Count() runs the Where immediately, so the lambda sees the current i rather than the
            // loop's final value.
            DECOR_OPTIONS_COUNT[i] = DecorData.Instance.Rows.Where((data) => data._CategoryIdx == i).Count();
        }
    }

    /// <summary>
    /// Sum over all categories of the rows that exist, whether owned or not.
    /// </summary>
    public int GetTotalDecorCount()
    {
        int totalCount = 0;
        for (int i = 0; i < TOTAL_DECOR_COUNT; i++)
        {
            totalCount += DECOR_OPTIONS_COUNT[i];
        }

        return totalCount;
    }

    /// <summary>
    /// Categories listed here start with a variant that counts as given rather than bought.
    /// GetBoughtDecorCount subtracts one for them unless asked to include defaults.
    /// </summary>
    public static bool IsDecorHasDefault(int decorIDint)
    {
        switch ((DecorID) decorIDint)
        {
            case DecorID.STAIRS:
            case DecorID.SOFA:
            case DecorID.STAIRS_HANDRAIL:
            case DecorID.ROCKING_CHAIR:
            case DecorID.WINDOW:
            case DecorID.FIREPLACE:
            case DecorID.DOOR:
            case DecorID.TV_SET:
            case DecorID.CERAMIC:
            case DecorID.FLOOR:
            case DecorID.LOWER_WALL:
            case DecorID.PILLAR:
            case DecorID.TELEPHONE:
            case DecorID.UPPER_WALL:
            case DecorID.STATUE_BASE:
            case DecorID.LOBBY_FLOOR:
            case DecorID.BARTENDER_PLACE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Maps a display or enum-style name to its category int: "small plant" becomes "SMALL_PLANT"
    /// and then the matching DecorID value. Enum.Parse throws ArgumentException when no member
    /// matches.
    /// </summary>
    public static int GetDecorCategoryIdxFromName(string name)
    {
        name = name.ToUpper();
        name = name.Replace(" ", "_");

        return (int)Enum.Parse(typeof(DecorID), name, true);
    }

    #region Saved data operations

    /// <summary>
    /// Owned means built. Build sets this flag, whereas Buy only sets the blueprint flag read by
    /// IsBlueprintBought.
    /// </summary>
    public bool IsOwned(int category, int variant)
    {
        return Utilities.TestBinaryIntValue(SaveManager.playerData.decorItemBought[category], variant);
    }

    public bool IsBlueprintBought(int category, int variant)
    {
        return Utilities.TestBinaryIntValue(SaveManager.playerData.decorItemBlueprintBought[category], variant);
    }

    public bool IsUnlocked(int category, int variant)
    {
        // The unlock-all setting short-circuits everything below, including the requirement check
        // and the flag write.
        if (Settings.unlockAllFeatures)
        {
            return true;
        }
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault((data2) => data2._CategoryIdx == category && data2._OptionsIdx == variant);
        // When the stored flag is clear but the row's requirements now pass, UnlockDecor sets it
        // as a side effect. A plain query can therefore change player data, and this method does
        // not call SaveManager.SaveGame itself.
        if (Utilities.TestBinaryIntValue(SaveManager.playerData.decorItemUnlocked[category], variant)) {
            return true;
        } else {
            bool requirementCompleted = Utilities.CheckRequirements(data._Requirements);
            if (requirementCompleted)
            {
                if(Debug.isDebugBuild) {
                    Debug.Log("Decor Item Unlocked! category, variant: " + category + ", " + variant);
                }
                UnlockDecor(category, variant);
                return true;
            } else {
                return false;
            }
        }
    }

    public void UnlockDecor(int category, int variant)
    {
        SaveManager.playerData.decorItemUnlocked[category] = Utilities.SetBinaryIntValue(SaveManager.playerData.decorItemUnlocked[category], variant);
    }

    /// <summary>
    /// For categories with a default, one set flag is taken to be that default and is discounted,
    /// so three set flags give 2. With no flags set the result is -1.
    /// </summary>
    public int GetBoughtDecorCount(int category, bool includeDefault = false)
    {
        if(!includeDefault && IsDecorHasDefault(category))
        {
            return Utilities.BitCount(SaveManager.playerData.decorItemBought[category]) - 1;
        } else
        {
            return Utilities.BitCount(SaveManager.playerData.decorItemBought[category]);
        }
    }

    /// <summary>
    /// Sums the per-category counts. With includeDefault false, only purchases beyond the defaults
    /// are counted.
    /// </summary>
    public int GetBoughtDecorCount(bool includeDefault = false)
    {
        int totalBuyCount = 0;
        for (int cIdx = 0; cIdx < TOTAL_DECOR_COUNT; cIdx++)
        {
            totalBuyCount += GetBoughtDecorCount(cIdx, includeDefault);
        }

        return totalBuyCount;
    }

    /// <summary>
    /// Gives the same result as GetBoughtDecorCount(category, true): defaults are always counted.
    /// </summary>
    public int GetOwnedDecorCount(int category)
    {
        return Utilities.BitCount(SaveManager.playerData.decorItemBought[category]);
    }

    /// <summary>
    /// Walks decorItemBought by its own Count rather than TOTAL_DECOR_COUNT, and counts defaults
    /// too.
    /// </summary>
    public int GetOwnedDecorCount()
    {
        int ownCount = 0;
        int decorItemBoughtCount = SaveManager.playerData.decorItemBought.Count;
        for (int i = 0; i < decorItemBoughtCount; i++)
        {
            ownCount += Utilities.BitCount(SaveManager.playerData.decorItemBought[i]);
        }

        return ownCount;
    }

    public void Use(int category, int variant)
    {
        // The previous variant is read before the overwrite so DecorItemUse handlers receive both
        // the old and new values.
        int currentVariant = SaveManager.playerData.decorItemLevel[category];
        SaveManager.playerData.decorItemLevel[category] = variant;
        SaveManager.SaveGame();
        if (PlayfabManager.IsLoggedIn)
        {
            // Needs sync between different devices
            Singleton<Core>.Instance.playfabManager.UpdateDecorData(SaveManager.playerData.decorItemLevel);
        }

        if (DecorItemUse != null)
        {
            DecorItemUse(this, category, variant, currentVariant);
        }
    }

    public int GetVariantInUse(int category)
    {
        return SaveManager.playerData.decorItemLevel[category];
    }

    public void Buy(int category, int variant)
    {
        // Open blueprint of decor.
        int decorValue = SaveManager.playerData.decorItemBlueprintBought[category];
        // The blueprint flag is saved before any build. If materials are required, the item
        // becomes a pending blueprint (blueprint set, owned flag clear) that Build can finish
        // later.
        int newDecorValue = Utilities.SetBinaryIntValue(decorValue, variant);
        SaveManager.playerData.decorItemBlueprintBought[category] = newDecorValue;
        SaveManager.SaveGame();
        // A row needing no materials is built straight away. Build raises DecorBlueprintChanged
        // itself, so it is raised here only for the material-needing case.
        if (!IsRequireMaterial(category, variant)) {
            Build(category, variant);
        } else if (DecorBlueprintChanged != null) {
            DecorBlueprintChanged();
        }
    }

    /// <summary>
    /// Returns false and changes nothing when any material falls short. On success, materials are
    /// spent before the owned flag is set and saved, and then achievements, events and analytics
    /// follow.
    /// </summary>
    public bool Build(int category, int variant)
    {
        if (HasEnoughMaterialsFor(category, variant))
        {
            DecreaseMaterialsFor(category, variant);
            int decorValue = SaveManager.playerData.decorItemBought[category];
            int newDecorValue = Utilities.SetBinaryIntValue(decorValue, variant);
            SaveManager.playerData.decorItemBought[category] = newDecorValue;
            SaveManager.SaveGame();
            Singleton<Core>.Instance.achievementsManager.IncreaseCounter(AchievementID.MansionDecorator, 1);
            CheckForHomeMakeoverGuruCompletion();

            if (DecorItemOwned != null)
            {
                DecorItemOwned(this, category, variant, true);
            }

            if (DecorBlueprintChanged != null) {
                DecorBlueprintChanged();
            }

            // The count excludes defaults. In a default category, flags for the default plus one
            // built variant give 1, so the first non-default build fires the event.
            if (GetBoughtDecorCount() <= 1)
            {
                Singleton<Core>.Instance.analyticsManager.TrackEvent("Bought 1st decor", null);
            }

            return true;
        } else
        {
            return false;
        }
    }

    public void CheckForHomeMakeoverGuruCompletion()
    {
        // If decorator is one of the completed achievements, stop the process
        if (Singleton<Core>.Instance.achievementsManager.IsAchievementCompleted((int)AchievementID.HomeMakeoverGuru)) { return; }

        // Defaults are counted here. For example, with 36 categories this needs 180 built
        // variants, and each qualifying build adds one to the counter.
        if (GetBoughtDecorCount(true) >= TOTAL_DECOR_COUNT * 5)
        {
            Singleton<Core>.Instance.achievementsManager.IncreaseCounter(AchievementID.HomeMakeoverGuru, 1);
        }
    }

    public bool HasEnoughMaterialsFor(int category, int variant)
    {
        // Compares the five material costs with stored counts in a fixed order and stops at the
        // first shortfall. Needing 5 Lumber with 3 stored returns false without checking the rest.
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault((data2) => data2._CategoryIdx == category && data2._OptionsIdx == variant);
        if (data._Lumber > Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Lumber))
        {
            return false;
        } else if (data._Nails > Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Nails))
        {
            return false;
        } else if (data._Brick > Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Brick))
        {
            return false;
        } else if (data._Iron > Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Iron))
        {
            return false;
        } else if (data._Paint > Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Paint))
        {
            return false;
        } else
        {
            return true;
        }
    }

    /// <summary>
    /// Removes every material amount, zero ones included, with no check of its own. Build calls
    /// HasEnoughMaterialsFor first.
    /// </summary>
    public void DecreaseMaterialsFor(int category, int variant)
    {
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault(d => d._CategoryIdx == category && d._OptionsIdx == variant);
        Singleton<Core>.Instance.storageManager.RemoveItem(MaterialType.Lumber, data._Lumber);
        Singleton<Core>.Instance.storageManager.RemoveItem(MaterialType.Nails, data._Nails);
        Singleton<Core>.Instance.storageManager.RemoveItem(MaterialType.Brick, data._Brick);
        Singleton<Core>.Instance.storageManager.RemoveItem(MaterialType.Iron, data._Iron);
        Singleton<Core>.Instance.storageManager.RemoveItem(MaterialType.Paint, data._Paint);
    }

    /// <summary>
    /// Returns true as soon as any of the five costs is positive. Buy uses it to choose between
    /// building at once and leaving a pending blueprint.
    /// </summary>
    public bool IsRequireMaterial(int category, int variant)
    {
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault(d => d._CategoryIdx == category && d._OptionsIdx == variant);
        if (data._Lumber > 0)
        {
            return true;
        } else if (data._Nails > 0)
        {
            return true;
        } else if (data._Brick > 0)
        {
            return true;
        } else if (data._Iron > 0)
        {
            return true;
        } else if (data._Paint > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Pairs are (MaterialType as int, amount) in Lumber, Nails, Brick, Iron, Paint order, with
    /// zero costs left out. An empty list means the row needs no materials.
    /// </summary>
    public List<PairInt> GetRequiredMaterials(int category, int variant)
    {
        List<PairInt> toReturn = new List<PairInt>();
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault(d => d._CategoryIdx == category && d._OptionsIdx == variant);
        if(data._Lumber > 0)
        {
            toReturn.Add(new PairInt((int) MaterialType.Lumber, data._Lumber));
        }
        if (data._Nails > 0)
        {
            toReturn.Add(new PairInt((int) MaterialType.Nails, data._Nails));
        }
        if (data._Brick > 0)
        {
            toReturn.Add(new PairInt((int) MaterialType.Brick, data._Brick));
        }
        if (data._Iron > 0)
        {
            toReturn.Add(new PairInt((int) MaterialType.Iron, data._Iron));
        }
        if (data._Paint > 0)
        {
            toReturn.Add(new PairInt((int) MaterialType.Paint, data._Paint));
        }

        return toReturn;
    }

    public List<PairInt> GetMissingRequiredMaterials(int category, int variant)
    {
        List<PairInt> toReturn = new List<PairInt>();
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault(d => d._CategoryIdx == category && d._OptionsIdx == variant);

        // Storage counts are read once up front. Each pair holds the shortfall: needing 10 Nails
        // with 4 stored adds (Nails, 6). An empty list matches HasEnoughMaterialsFor returning
        // true.
        int lumberCount = Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Lumber);
        int nailsCount = Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Nails);
        int brickCount = Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Brick);
        int ironCount = Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Iron);
        int paintCount = Singleton<Core>.Instance.storageManager.GetItemCount(MaterialType.Paint);
        
        if (data._Lumber > lumberCount)
        {
            toReturn.Add(new PairInt((int)MaterialType.Lumber, data._Lumber - lumberCount));
        }
        if (data._Nails > nailsCount)
        {
            toReturn.Add(new PairInt((int)MaterialType.Nails, data._Nails - nailsCount));
        }
        if (data._Brick > brickCount)
        {
            toReturn.Add(new PairInt((int)MaterialType.Brick, data._Brick - brickCount));
        }
        if (data._Iron > ironCount)
        {
            toReturn.Add(new PairInt((int)MaterialType.Iron, data._Iron - ironCount));
        }
        if (data._Paint > paintCount)
        {
            toReturn.Add(new PairInt((int)MaterialType.Paint, data._Paint - paintCount));
        }

        return toReturn;
    }

    /// <summary>
    /// Pending means the blueprint was bought but Build has not yet succeeded for it.
    /// </summary>
    public bool HasPendingBlueprint(int category, int variant)
    {
        return IsBlueprintBought(category, variant) && !IsOwned(category, variant);
    }

    /// <summary>
    /// Scans categories and then variants in index order, so the list is sorted by category and
    /// then by variant.
    /// </summary>
    public List<PairInt> GetPendingBlueprints()
    {
        List<PairInt> toReturn = new List<PairInt>();
        for (int cIdx = 0; cIdx < TOTAL_DECOR_COUNT; cIdx++)
        {
            for (int vIdx = 0; vIdx < DECOR_OPTIONS_COUNT[cIdx]; vIdx++)
            {
                if (HasPendingBlueprint(cIdx, vIdx))
                {
                    toReturn.Add(new PairInt(cIdx, vIdx));
                }
            }
        }

        return toReturn;
    }

    public PairInt? GetPendingBlueprint(int index)
    {
        // Start from 1st category and 1st variant
        int blueprintIndex = 0;
        for (int cIdx = 0; cIdx < TOTAL_DECOR_COUNT; cIdx++)
        {
            for (int vIdx = 0; vIdx < DECOR_OPTIONS_COUNT[cIdx]; vIdx++)
            {
                if (HasPendingBlueprint(cIdx, vIdx))
                {
                    // The post-increment compares before counting, in the same scan order as
                    // GetPendingBlueprints, so index i gives that list's element i. With pending
                    // pairs (0,2) and (3,1), index 1 fails at (0,2) with 0 and matches (3,1) with
                    // 1.
                    if (blueprintIndex++ == index)
                    {
                        return new PairInt(cIdx, vIdx);
                    }
                }
            }
        }

        // Dont have 'index' count of decors with pending blueprint [ Do Nothing ]
        return null;
    }

    #endregion

    #region GetName Operations

    public float GetPrice(int category, int variant)
    {
        // The price comes straight from the matching row's _Price field.
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault((data2) => data2._CategoryIdx == category && data2._OptionsIdx == variant);
        return data._Price;
    }

    public string GetDecorName(int category, int variant)
    {
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault((data2) => data2._CategoryIdx == category && data2._OptionsIdx == variant);
        // Joins the row's _Options text with the category name, whose underscores become spaces
        // before Utilities.ToTitleCase. For example, "stairs_handrail" is title-cased from "stairs
        // handrail".
        return data._Options + " " + Utilities.ToTitleCase(DECOR_NAMES[category].Replace('_', ' '));
    }

    public string GetDecorLocalizedName(int category, int variant)
    {
        DecorDataRow data = DecorData.Instance.Rows.FirstOrDefault((data2) => data2._CategoryIdx == category && data2._OptionsIdx == variant);
        // Both parts are translation keys: the option text and the DECOR_NAMES entry each pass
        // through TitleCaseToSnakeCase. They are looked up separately and joined by a space.
        return LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(data._Options)) + " " + LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(DECOR_NAMES[category]));
    }

    #endregion

    /// <summary>
    /// Icon keys follow "&lt;name&gt;_&lt;variant&gt;_icon", so category 1, variant 2 gives
    /// "sofa_2_icon". The list holds the category's other owned variants, while the bought one is
    /// shown as itemSprite.
    /// </summary>
    public void ShowBuyItemCongratulatory(int category, int variant)
    {
        List<string> list = new List<string>();
        int decorOptionsCount = DECOR_OPTIONS_COUNT[category];
        for (int i = 0; i < decorOptionsCount; i++)
        {
            if (i != variant)
            {
                if (IsOwned(category,i))
                {
                    list.Add(DECOR_NAMES[category] + "_" + i + "_icon");
                }
            }
        }
        
        Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WCongratulatory", new WCongratulatoryData()
        {
            description = LeanLocalization.GetTranslationText("bought_new_decor_info"),
            itemSprite = Singleton<Core>.Instance.iconsAtlas[DECOR_NAMES[category] + "_" + variant + "_icon"],
            itemDesc = GetDecorLocalizedName(category, variant),
            additionalText = LeanLocalization.GetTranslationText("owned"),
            spritesList = list
        });
    }

    /// <summary>
    /// Raises AchievementViewed for any listeners. The two Trigger methods below do the same for
    /// zoom and observer use.
    /// </summary>
    public void TriggerAchievementViewed()
    {
        if (AchievementViewed != null)
        {
            AchievementViewed(this);
        }
    }

    public void TriggerZoomUsed() {
        if (ZoomUsed != null) {
            ZoomUsed(this);
        }
    }

    public void TriggerObserverUsed() {
        if (ObserverUsed != null) {
            ObserverUsed(this);
        }
    }

    /// <summary>
    /// Returns variants in use,
    /// -1 indicates that variant is not owned.
    /// </summary>
    public List<int> GetVariants()
    {
        List<int> variants = new List<int>();
        for (int i = 0; i < SaveManager.playerData.decorItemLevel.Count; i++)
        {
            int variant = SaveManager.playerData.decorItemLevel[i];
            // A level of 0 is also what a never-selected category holds, so a zero with nothing
            // owned becomes -1. A category with anything owned keeps its level, 0 included.
            if(variant == 0 && GetOwnedDecorCount(i) == 0)
            {
                variant = -1;
            }
            variants.Add(variant);
        }

        return variants;
    }

    public bool IsSetCompleted(int category)
    {
        int decorItemBought = SaveManager.playerData.decorItemBought[category];
        // The mask 15 keeps the low four bits, so the set counts as complete only when all four
        // are set. For example, 23 (binary 10111) AND 15 gives 7, which is not complete, while 31
        // gives 15, which is complete.
        int full = 15;
        int andResult = decorItemBought & full;
        return andResult == full;
    }

    public int GetCompletedSetCount()
    {
        int completedSetCount = 0;
        // Iterates the enum's values rather than 0 to TOTAL_DECOR_COUNT-1, casting each one to its
        // category int.
        foreach (DecorID decorID in Enum.GetValues(typeof(DecorID)))
        {
            if(IsSetCompleted((int) decorID))
            {
                completedSetCount++;
            }
        }

        return completedSetCount;
    }

    /// <summary>
    /// Candidates are rows whose _Type is "event" and that are still locked, minus the excluded
    /// pair. IsUnlocked may unlock a row whose requirements now pass, dropping it from the
    /// candidates. With unlock-all enabled, no row counts as locked and the result is null.
    /// </summary>
    public PairInt? GetRandomAvailableSpecialDecor(PairInt? exclude = null)
    {
        // -1 stands for no exclusion when exclude is null.
        int exCat = -1;
        int exVar = -1;
        if (exclude != null)
        {
            exCat = exclude.Value.first;
            exVar = exclude.Value.second;
        }

        List<PairInt> available = new List<PairInt>();
        IEnumerable<DecorDataRow> specialThings = DecorData.Instance.Rows.Where((data) => data._Type == "event");
        foreach (DecorDataRow data in specialThings)
        {
            if (!Singleton<Core>.Instance.decorManager.IsUnlocked(data._CategoryIdx, data._OptionsIdx))
            {
                if(exCat != data._CategoryIdx || exVar != data._OptionsIdx)
                {
                    available.Add(new PairInt(data._CategoryIdx, data._OptionsIdx));
                }
            }
        }

        if (available.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Count-1 can be picked.
            return available[UnityEngine.Random.Range(0, available.Count)];
        }

        return null;
    }

    /// <summary>
    /// Runs the same selection, so it shares the unlock side effect and throws away the random
    /// pick.
    /// </summary>
    public bool IsAnySpecialDecorAvailable(PairInt? exclude = null)
    {
        return GetRandomAvailableSpecialDecor(exclude) != null;
    }
}
