/*
 * Builds an item-to-rarity map from the ItemRarity and ExtraItem tables, picks random items by
 * weighted rarity, checks which item collections the player's wishlist items can complete, and
 * writes a localized note on where an item can be found. Table names become ItemID values by
 * stripping spaces and apostrophes and parsing the enum name. Craftability is recomputed from
 * SaveManager.playerData.storageItems on each call; only rarityDic is kept.
 */
using UnityEngine;
using System.Collections.Generic;
using Google2u;
using Lean.Localization;
using Elvevan.HM4;
using System;
using System.Linq;

public class ItemCollectionManager {

    public Dictionary<ItemID, ItemRarityID> rarityDic;

    /// <summary>
    /// One rich-text color tag per rarity index, four entries.
    /// </summary>
    public static readonly string[] rarityColor = new string[] { "<#DFDFDFFF>", "<#00FFFFFF>", "<#FF00FFFF>", "<#FFBB3EFF>" };

    /// <summary>
    /// Percent weights per rarity index, summing to 100; GetRandomItem walks them cumulatively, so
    /// a roll of 85 passes index 0 (85 &gt; 80, leaving 5) and stops at index 1 (5 ≤ 10).
    /// </summary>
    public static readonly int[] defaultRarityChance = new int[] { 80, 10, 7, 3 };

    public ItemCollectionManager()
    {
        rarityDic = new Dictionary<ItemID, ItemRarityID>();

        // Expects ItemRarity to hold at least one row per ItemRarityID value, row i listing the
        // items of rarity i.
        int count = Utilities.GetEnumEntries<ItemRarityID>();
        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < ItemRarity.Instance.Rows[i]._Items.Count; j++)
            {
                ItemID itemId = GetItemIdFromName(ItemRarity.Instance.Rows[i]._Items[j].Replace("'", string.Empty));
                // Dictionary.Add throws if one item is listed under two rarities.
                rarityDic.Add(itemId, (ItemRarityID)i);
            }
        }

        for (int i = 0; i < ExtraItem.Instance.rowNames.Length; i++)
        {
            ItemID itemId = GetItemIdFromName(ExtraItem.Instance.rowNames[i].Replace("'", string.Empty));
            
            // Extra items not already mapped become Ordinary; one already in the rarity table
            // keeps its listed rarity and is only logged in debug builds.
            if (!rarityDic.ContainsKey(itemId))
            {
                rarityDic.Add(itemId, ItemRarityID.Ordinary);
            }
            else
            {
                if (Debug.isDebugBuild)
                    Debug.LogError("This item should not be listed in Item Rarity Data because it is an Extra item: " + itemId);
            }
        }
    }

    public List<int> GetCraftableItems()
    {
        List<int> result = new List<int>();

        // Keyed by storage item name; Add throws if two wishlist entries share a name.
        Dictionary<string, int> wishlistItems = new Dictionary<string, int>();
        foreach (StorageItem i in SaveManager.playerData.storageItems)
        {
            if (i.type == StorageItemType.WishlistItem)
            {
                wishlistItems.Add(i.name, i.count);
            }
        }

        foreach (var i in ItemCollectionData.Instance.Rows)
        {
            int count = 0;
            foreach (var j in i._Items)
            {
                if (wishlistItems.ContainsKey(j) && wishlistItems[j] > 0)
                {
                    count++;
                }
            }
            foreach (var k in i._ExtraItems)
            {
                if (wishlistItems.ContainsKey(k) && wishlistItems[k] > 0)
                {
                    count++;
                }
            }

            // A collection is craftable when 9 or more of its listed items, normal and extra
            // combined, each have a positive wishlist count; extra copies of one item add nothing.
            if (count >= 9)
                result.Add(i._No);
        }

        return result;
    }

    /// <summary>
    /// Same test as GetCraftableItems, but returns at the first collection that passes.
    /// </summary>
    public bool IsAnyItemCollectionCraftable()
    {
        Dictionary<string, int> wishlistItems = new Dictionary<string, int>();
        foreach (StorageItem i in SaveManager.playerData.storageItems)
        {
            if (i.type == StorageItemType.WishlistItem)
            {
                wishlistItems.Add(i.name, i.count);
            }
        }

        foreach (var i in ItemCollectionData.Instance.Rows)
        {
            int count = 0;
            foreach (var j in i._Items)
            {
                if (wishlistItems.ContainsKey(j) && wishlistItems[j] > 0)
                {
                    count++;
                }
            }
            foreach (var k in i._ExtraItems)
            {
                if (wishlistItems.ContainsKey(k) && wishlistItems[k] > 0)
                {
                    count++;
                }
            }

            if (count >= 9)
                return true;
        }

        return false;
    }

    public ItemID GetItemIdFromName(string name)
    {
        return Utilities.ParseEnum<ItemID>(Utilities.RemoveSpacesAndAposthropes(name));
    }

    public bool IsExtraItem(string itemName)
    {
        ItemID itemID = GetItemIdFromName(itemName);

        return IsExtraItem(itemID);
    }

    public bool IsExtraItem(ItemID itemID)
    {
        string id = itemID.ToString();

        // Exact, case-sensitive comparison of the enum name with the ExtraItem row names.
        return ExtraItem.Instance.rowNames.Any(str => str.Equals(id));
    }

    public ItemRarityID GetItemRarity(ItemID id)
    {
        // Items missing from the map count as Ordinary.
        if(rarityDic.ContainsKey(id))
            return rarityDic[id];

        return ItemRarityID.Ordinary;
    }

    public ItemID GetRandomItem(ItemRarityID rarity)
    {
        int r = (int)rarity;
        // The int overload of Random.Range excludes its upper bound, so every index of the row's
        // item list can be picked.
        int itemIdx = UnityEngine.Random.Range(0, ItemRarity.Instance.Rows[r]._Items.Count);

        return GetItemIdFromName(ItemRarity.Instance.Rows[r]._Items[itemIdx]);
    }

    public ItemID GetRandomItem(int[] rarityChance = null)
    {
        if (rarityChance == null)
        {
            rarityChance = defaultRarityChance;
        }

        int rarityIdx = 0;
        // Gives 1 to 100 inclusive; a custom rarityChance must sum to at least 100 so the walk
        // stops inside the array.
        int v = UnityEngine.Random.Range(1, 101);
        while (v > rarityChance[rarityIdx])
        {
            v -= rarityChance[rarityIdx];
            rarityIdx++;
        }

        return GetRandomItem((ItemRarityID)rarityIdx);
    }

    public struct ItemCanBeFoundAtData
    {
        public string desc;
        public bool fromNPC;
        public bool fromAskFriend;
    }

    public ItemCanBeFoundAtData GetCanBeFoundAtDescription(string itemName)
    {
        // Lower-cased because the scene drop lists and NPC rewards are compared with
        // case-sensitive Contains and Equals.
        itemName = itemName.ToLower();

        ItemCanBeFoundAtData result = new ItemCanBeFoundAtData();

        string desc = string.Empty;

        int sceneCount = 0;
        for (int i = 0; i < SceneInfo.Instance.Rows.Count; i++)
        {
            // Scenes at or past Settings.totalAvailableScenes are skipped only when their type is
            // "Normal"; other types are searched anyway.
            if (i >= Settings.totalAvailableScenes && SceneInfo.Instance.Rows[i]._Type.Equals("Normal"))
                continue;

            // Yellow marks scenes whose _ItemDrop contains the item, green those found only in
            // _ItemDrop2; names come from the "scene_" key with the 1-based scene index and are
            // joined by commas.
            bool isItemDrop = SceneInfo.Instance.Rows[i]._ItemDrop.Contains(itemName);
            if (isItemDrop || SceneInfo.Instance.Rows[i]._ItemDrop2.Contains(itemName))
            {
                if (sceneCount > 0)
                {
                    desc += ", ";
                }

                if (isItemDrop)
                {
                    desc += "<color=yellow>";
                }
                else
                {
                    desc += "<color=green>";
                }
                desc += LeanLocalization.GetTranslationText("scene_" + (i + 1));
                desc += "</color>";

                sceneCount++;
            }
        }

        int npcCount = 0;
        // NPCs are searched only when no scene matched, so a scene match always wins.
        if (sceneCount <= 0)
        {
            foreach (NPCDataRow npcRow in NPCData.Instance.Rows)
            {
                // Each reward is compared by the text after its first space, e.g. "3 apple"
                // compares "apple"; with no space IndexOf gives -1 and the whole string is
                // compared.
                if (npcRow._Rewards.Any(str => str.Substring(str.IndexOf(' ') + 1).Equals(itemName)))
                {
                    npcCount++;
                    break;
                }
            }
        }

        if (sceneCount <= 0 && npcCount <= 0)
        {
            desc = "<#F96135>" + LeanLocalization.GetTranslationText("ask_friend") + "</color>";
            result.fromAskFriend = true;
        }
        else if (sceneCount <= 0 && npcCount > 0)
        {
            desc = "<#34D00D>" + LeanLocalization.GetTranslationText("trade_npc_item") + "</color>";
            result.fromNPC = true;
        }

        // The scene list, NPC note or ask-friend note is placed into the localized "item_found_at"
        // format at {0}.
        desc = string.Format(LeanLocalization.GetTranslationText("item_found_at"), desc);

        result.desc = desc;

        return result;
    }

    public delegate void ItemCraftedEventHandler(string name);
    /// <summary>
    /// Plain delegate field rather than an event, so holders can assign it as well as add handlers.
    /// </summary>
    public ItemCraftedEventHandler ItemCrafted;
    public void TriggerItemCrafted(string name)
    {
        if (ItemCrafted != null)
            ItemCrafted(name);
    }
}
