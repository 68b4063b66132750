/*
 * Keeps the player's item storage in SaveManager.playerData.storageItems, with one entry per type
 * and name, where an entry's count decides how many 99-item slots it fills. AddItem and RemoveItem
 * change counts, save the game and raise StorageItemCountChanged; the typed overloads turn enum
 * IDs into the spaced names used as keys. When an add does not fit, the overflow goes to
 * pendingItemsToAdd, and a half-second timer, restarted by each add, calls CheckForPendingItems to
 * offer the expand window. ExpandStorage raises capacity, and GetExpandPrice prices it from the
 * storageCapacityLevel row table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class StorageManager : GlobalPanelBase
{
	#region Constants
	/// <summary>
	/// ExpandStorage refuses, and IsStorageMaxed reports true, once storageCapacity has reached
	/// this value.
	/// </summary>
	public const int MAX_CAPACITY_CAP = 400;
	/// <summary>
	/// Items per slot: an entry with count n fills ceil(n / 99) slots, so stacks exist only as this
	/// arithmetic, not as separate entries.
	/// </summary>
	public const int MAX_STACK_COUNT = 99;
	#endregion
	
	#region Delegates
	public delegate void StorageOpenedHandler(object sender);
	public delegate void StorageExpandedHandler(object sender, int newCapacity);
	/// <summary>
	/// count is the signed requested change, negative on removal, and result is the entry's count
	/// afterwards, or the count added for a new entry.
	/// </summary>
	public delegate void StorageItemCountChangedHandler(object sender, StorageItemType type, string name, int count, int result);
	#endregion

	#region Events
	public event StorageOpenedHandler StorageOpened;
	public event StorageExpandedHandler StorageExpanded;
	public event StorageItemCountChangedHandler StorageItemCountChanged;
	#endregion

	#region Variables
	/// <summary>
	/// Holds the overflow from AddItem that did not fit; it stays until ClearPendingItems and is
	/// counted by CheckForPendingItems to size the expand window.
	/// </summary>
	public List<StorageItem> pendingItemsToAdd;
	/// <summary>
	/// This timer handle lets each AddItem kill the previous delayed check; CheckForPendingItems
	/// sets it back to null when the check runs.
	/// </summary>
	private Tween checkPendingItemsDelayedCall = null;
	#endregion

	#region Main Methods
	void Awake()
	{
		type = GlobalPanelType.Storage;
		pendingItemsToAdd = new List<StorageItem>();
	}
	#endregion
	
	#region Storage Methods
	/// <summary>
	/// Returns the entry's count after the add, or 0 when a new item went entirely to pending. For
	/// example, with an existing 150, one empty slot and 300 added: the slot check fails because 3
	/// slots are needed, the loop moves one stack (existing 249, 201 left), the top-up adds 48
	/// (existing 297), 153 go to pending and 297 is returned.
	/// </summary>
	public int AddItem(StorageItemType type, string name, int count = 1, int itemIdx = -1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		// Names are stored spaced, and the slot check and lookups apply the same conversion, so
		// this must happen before the entry is built.
		name = Utilities.AddSpacesToSentence(name);
		
		// The index is derived from type and name by CalculateItemIdx.
		StorageItem item = new StorageItem
							{
								type = type,
								name = name,
								count = count,
                                idx = CalculateItemIdx(type, name)
							};

		// The floating text shows the full requested count even when part of it later goes to
		// pending.
		if (useAnimation && count > 0)
		{
			Core.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(Core.Instance.storageManager.GetStorageItemTextureName(item)) + "+" + Utilities.AddCommas(count), fromPosition);
		}

		if (useAnimation)
		{
			SoundManager.PlayCappedSFX(SoundManager.LoadFromGroup("collect_exp"), "got_item", float.MaxValue, float.MaxValue);
		}

		StorageItem existingItem	= null;
		int emptySlots				= 0;
		bool doSave					= true;

		// This also fills existingItem and emptySlots; emptySlots is 0 when the add only tops up
		// the existing last stack.
		if (HaveEnoughSlotsFor(type, name, count, out existingItem, out emptySlots))
		{
			if (existingItem != null)
			{
                if (Debug.isDebugBuild)
				    Debug.Log("Item " + name + " Exists, count before add : " + existingItem.count);

				existingItem.count += count;
			}
			else
			{
				// A zero or negative count creates no entry, although the save and the event below
				// still run with a result equal to that count.
				if (item.count > 0)
				{
					SaveManager.playerData.storageItems.Add(item);
				}
			}
		}
		else // Not enough slots for all the items
		{
			if (existingItem != null)
            {
                if (Debug.isDebugBuild)
				    Debug.Log("Item " + name + " Exists, count before add: " + existingItem.count);

				// Moves whole 99-item stacks into the existing entry while empty slots remain; the
				// top-up below handles the rest.
				while (item.count > MAX_STACK_COUNT && emptySlots > 0)
				{
					item.count -= MAX_STACK_COUNT;
					emptySlots--;
					existingItem.count += MAX_STACK_COUNT;
				}

				// This is the space left in the existing entry's last partial stack; 99 means the
				// count is a multiple of 99, so there is nothing to top up.
				int remainder = MAX_STACK_COUNT - (existingItem.count % MAX_STACK_COUNT);
				if (remainder >= MAX_STACK_COUNT) // Existing item count is divisible by 99, nothing to top up
				{
					// Skips the save and the change event when no top-up happens and no stacks
					// were moved in the loop above.
					doSave = item.count != count;
				}
				else
				{
					// For example, with existing 249: 249 % 99 = 51, so 48 move across.
					item.count -= remainder;
					existingItem.count += remainder;
				}
			}

			// Whatever did not fit waits here for CheckForPendingItems; for a new item this is the
			// whole count, and nothing is saved.
			pendingItemsToAdd.Add(item);
			if (existingItem == null)
				doSave = false;
		}

		if (checkPendingItemsDelayedCall != null)
			checkPendingItemsDelayedCall.Kill();

		// Restarting the 0.5 s DOTween call on every add means a burst of adds leads to a single
		// check after the last one.
		checkPendingItemsDelayedCall = DOVirtual.DelayedCall(0.5f, () => { CheckForPendingItems(); });

		
		int newItemCount;
		if (existingItem != null)
		{
			newItemCount = existingItem.count;
		}
		else
		{
			// For a new entry the result is the added count, or 0 when the item was only put in
			// pending.
			newItemCount = doSave ? count : 0;
		}
		

		// The event and the notification fire only when something was stored, and the event
		// carries the requested count, not the amount that fit.
		if (doSave)
		{
			SaveManager.SaveGame();

			if (StorageItemCountChanged != null)
				StorageItemCountChanged(this, type, name, count, newItemCount);

			if (type == StorageItemType.WishlistItem)
				Core.Instance.notificationsManager.UpdateNotification(NotificationsID.ItemCollection);
		}
		
		return newItemCount;
	}

    public int AddItem(AmuletID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
        // Helper amulets are stored as Hint and the others as Booster, under the amulets manager's
        // display name.
        StorageItemType type = Core.Instance.amuletsManager.IsHelper(id) ? StorageItemType.Hint : StorageItemType.Booster;
		return AddItem(type, Core.Instance.amuletsManager.GetName(id), count, (int)id, useAnimation, fromPosition);
	}

	public int AddItem(ItemID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		return AddItem(StorageItemType.WishlistItem, Utilities.AddSpacesToSentence(id.ToString()), count, (int) id, useAnimation, fromPosition);
	}

    public int AddItem(ItemCollectionID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        return AddItem(StorageItemType.ItemCollection, Utilities.AddSpacesToSentence(id.ToString()), count, (int)id, useAnimation, fromPosition);
    }

	public int AddItem(EventItemID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		return AddItem(StorageItemType.EventItem, Utilities.AddSpacesToSentence(id.ToString()), count, (int)id, useAnimation, fromPosition);
	}

	public int AddItem(MaterialType id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		return AddItem(StorageItemType.Material, Utilities.AddSpacesToSentence(id.ToString()), count, (int)id, useAnimation, fromPosition);
	}

    /// <summary>
    /// Turns the spaced name back into an enum value and returns its int. Pet items use the
    /// matching CatOutfit row's _No minus one, and all other types stay at -1.
    /// </summary>
    private int CalculateItemIdx(StorageItemType type, string name)
    {
        int idx = -1;
        if (type == StorageItemType.WishlistItem)
        {
            idx = (int)Utilities.ParseEnum<ItemID>(Utilities.RemoveSpacesAndAposthropes(name));
        }
        else if (type == StorageItemType.ItemCollection)
        {
            idx = (int)Utilities.ParseEnum<ItemCollectionID>(Utilities.RemoveSpacesAndAposthropes(name));
        }
        else if (type == StorageItemType.EventItem)
        {
            idx = (int)Utilities.ParseEnum<EventItemID>(Utilities.RemoveSpacesAndAposthropes(name));
        }
        else if (type == StorageItemType.Booster || type == StorageItemType.Hint)
        {
            idx = (int)Utilities.ParseEnum<AmuletID>(Utilities.RemoveSpacesAndAposthropes(name));
        }
        else if (type == StorageItemType.Material)
        {
            idx = (int)Utilities.ParseEnum<MaterialType>(Utilities.RemoveSpacesAndAposthropes(name));
        }
        else if (type == StorageItemType.PetItem)
        {
            // The name match ignores case, as GetExistingItem does.
            idx = Google2u.CatOutfit.Instance.Rows.FirstOrDefault(data => data._Name.Equals(name, StringComparison.OrdinalIgnoreCase))._No - 1;
        }
        
        return idx;
    }

	/// <summary>
	/// Clamps at zero instead of failing: removing 5 from 3 logs a warning in debug builds and
	/// leaves 0, and an entry that reaches 0 is dropped from the list.
	/// </summary>
	public void RemoveItem(StorageItemType type, string name, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		name = Utilities.AddSpacesToSentence(name);

		StorageItem existingItem = GetExistingItem(type, name);
		if (existingItem != null)
		{
			if (useAnimation && count > 0)
			{
				Core.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(Core.Instance.storageManager.GetStorageItemTextureName(existingItem)) + "-" + Utilities.AddCommas(count), fromPosition, Color.red);
			}
			
			if (existingItem.count >= count)
			{
				existingItem.count -= count;
			}
			else
			{
                if (Debug.isDebugBuild)
				    Debug.LogWarning("Not enough item, name: " + name + ". count: " + existingItem.count + ", needed: " + count + ". Setting item count to 0.");

				existingItem.count = 0;	
			}

			if (existingItem.count <= 0)
			{
				// existingItem stays referenced after removal, so the event below still reports
				// its final count of 0.
				SaveManager.playerData.storageItems.Remove(existingItem);
			}

			SaveManager.SaveGame();
			
			int itemCount;
			if (existingItem != null)
			{
				itemCount = existingItem.count;
			}
			else
			{
				itemCount = count;
			}

			if (this.StorageItemCountChanged != null)
				StorageItemCountChanged(this, type, name, -count, itemCount);

			if (type == StorageItemType.WishlistItem)
				Core.Instance.notificationsManager.UpdateNotification(NotificationsID.ItemCollection);
		}
		else
		{
			if (Debug.isDebugBuild)
				Debug.LogWarning("Item not exists: " + name);
		}
	}

    public void RemoveItem(AmuletID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
        StorageItemType type = Core.Instance.amuletsManager.IsHelper(id) ? StorageItemType.Hint : StorageItemType.Booster;
		RemoveItem(type, Core.Instance.amuletsManager.GetName(id), count, useAnimation, fromPosition);
	}

    public void RemoveItem(ItemID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        RemoveItem(StorageItemType.WishlistItem, Utilities.AddSpacesToSentence(id.ToString()), count, useAnimation, fromPosition);
    }

    public void RemoveItem(ItemCollectionID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        RemoveItem(StorageItemType.ItemCollection, Utilities.AddSpacesToSentence(id.ToString()), count, useAnimation, fromPosition);
    }

	public void RemoveItem(EventItemID id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		RemoveItem(StorageItemType.EventItem, Utilities.AddSpacesToSentence(id.ToString()), count, useAnimation, fromPosition);
	}

	public void RemoveItem(MaterialType id, int count = 1, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
	{
		RemoveItem(StorageItemType.Material, Utilities.AddSpacesToSentence(id.ToString()), count, useAnimation, fromPosition);
	}

	/// <summary>
	/// A missing entry counts as 0, so callers can compare the result without a null check.
	/// </summary>
	public int GetItemCount(StorageItemType type, string name)
	{
		name = Utilities.AddSpacesToSentence(name);

		StorageItem existingItem = GetExistingItem(type, name);
		
		if (existingItem != null)
		{
			return existingItem.count;	
		}
		
		return 0;
	}

	public int GetItemCount(AmuletID id)
	{
        StorageItemType type = Core.Instance.amuletsManager.IsHelper(id) ? StorageItemType.Hint : StorageItemType.Booster;
		return GetItemCount(type, Core.Instance.amuletsManager.GetName(id));
	}

	public int GetItemCount(ItemID id)
	{
		return GetItemCount(StorageItemType.WishlistItem, Utilities.AddSpacesToSentence(id.ToString()));
	}

    public int GetItemCount(ItemCollectionID id)
	{
        return GetItemCount(StorageItemType.ItemCollection, Utilities.AddSpacesToSentence(id.ToString()));
	}

	public int GetItemCount(EventItemID id)
	{
		return GetItemCount(StorageItemType.EventItem, Utilities.AddSpacesToSentence(id.ToString()));
	}

	public int GetItemCount(MaterialType id)
	{
		return GetItemCount(StorageItemType.Material, Utilities.AddSpacesToSentence(id.ToString()));
	}

    public int GetCapacity()
	{
		return SaveManager.playerData.storageCapacity;
	}

	/// <summary>
	/// The name match is case-insensitive and the type match is exact; AddItem reuses a found entry
	/// rather than adding another, which keeps one entry per type and name.
	/// </summary>
	public StorageItem GetExistingItem(StorageItemType type, string name)
	{
		return SaveManager.playerData.storageItems
				.FirstOrDefault(item => item.name.Equals(name, StringComparison.OrdinalIgnoreCase) && item.type == type);
	}

	public int GetSumOfType(StorageItemType type)
	{
		// Sums raw counts across all entries of the type, regardless of slots.
		return SaveManager.playerData.storageItems.Where(data => data.type == type).Sum(data => data.count);
	}

	public int SlotsUsedForThisAmount(int amount)
	{
		// Uses float division and then a ceiling: 0 gives 0, 99 gives 1 and 100 gives 2.
		return Mathf.CeilToInt(amount / (float) StorageManager.MAX_STACK_COUNT);
	}

	public int SlotsUsed()
	{
		int slots = 0;

		//Counting item slots
		foreach(var item in SaveManager.playerData.storageItems)
		{
			// Each entry rounds up on its own, so entries of 50 and 60 take two slots.
			slots += SlotsUsedForThisAmount(item.count);
		}

		return slots;
	}

	public int EmptySlots()
	{
		// The result is clamped at 0, so storage already over capacity reports no free slots
		// rather than a negative number.
		return Mathf.Max(0, SaveManager.playerData.storageCapacity - this.SlotsUsed());
	}

	public bool IsStorageMaxed(bool showWindowIfMaxed = false)
	{
		bool isMaxed = SaveManager.playerData.storageCapacity >= MAX_CAPACITY_CAP;

		if (isMaxed && showWindowIfMaxed)
		{
			Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("storage_maxed") + "|" +
													Lean.Localization.LeanLocalization.GetTranslationText("storage_maxed_desc"));
		}

		return isMaxed;
	}

	/// <summary>
	/// With the default count of 0, this is true whether or not the item exists.
	/// </summary>
	public bool HaveEnoughItemFor(StorageItemType type, string name, int count = 0)
	{
		name = Utilities.AddSpacesToSentence(name);

		return this.GetItemCount(type, name) >= count;
	}

	/// <summary>
	/// Wraps the out-parameter overload and drops its out values; on failure it can open the expand
	/// window preset to 10 slots.
	/// </summary>
	public bool HaveEnoughSlotsFor(StorageItemType type, string name, int count, bool showWindowIfFull = false)
	{
		StorageItem existingItem;
		int emptySlots;
		bool haveEnough = HaveEnoughSlotsFor(type, name, count, out existingItem, out emptySlots);

		if(!haveEnough && showWindowIfFull)
		{
			Core.Instance.windowManager.ShowWindow("LevelSelect/WExpandStorage", new WExpandStorageData(10, true), true, null);
		}

		return haveEnough;
	}

    /// <summary>
    /// When an entry exists, the room in its last partial stack is used first and only the rest
    /// needs empty slots. For example, an existing 150 leaves 48, so adding 40 needs no slots and
    /// adding 150 needs ceil(102 / 99) = 2.
    /// </summary>
    public bool HaveEnoughSlotsFor(StorageItemType type, string name, int count, out StorageItem existingItem, out int emptySlots)
    {
        name = Utilities.AddSpacesToSentence(name);

        existingItem = GetExistingItem(type, name);

        if (existingItem != null)
        {
            int addTillMaxStack = MAX_STACK_COUNT - (existingItem.count % MAX_STACK_COUNT);
            // A count that is a multiple of 99 has no partial stack, so there is no room to top
            // up.
            if (addTillMaxStack >= MAX_STACK_COUNT) addTillMaxStack = 0;

            int remaining = 0;

            if (count > addTillMaxStack)
            {
                emptySlots = this.EmptySlots();
                remaining = SlotsUsedForThisAmount(count - addTillMaxStack);
                
                return remaining <= emptySlots;
            }
            else
            {
                // Empty slots are not counted on this path, so callers see 0 here.
                emptySlots = 0;
                return true;
            }
        }

        emptySlots = this.EmptySlots();
        // A new entry needs ceil(count / 99) slots, and a count of 0 needs none, so it always
        // fits.
        int slotsNeeded = SlotsUsedForThisAmount(count);

        return slotsNeeded <= emptySlots;
    }

	/// <summary>
	/// Levels below 30 read the price and currency from that row of ExpandStoragePrice; from level
	/// 30 on, the price is row 29's plus 100 per level past 29, in gems. Beyond 10 slots, each
	/// extra slot adds 500 money or 5 gems; for example, level 32 with 15 slots costs row 29's
	/// price + 300 + 25.
	/// </summary>
	public void GetExpandPrice(int slotsNeeded, out int price, out CurrencyID type)
	{
		int level = SaveManager.playerData.storageCapacityLevel;
		
		if (level < 30)
		{
			price	= Google2u.ExpandStoragePrice.Instance.Rows[level]._Price;
			string data	= Google2u.ExpandStoragePrice.Instance.Rows[level]._Type;
			type	= (data == "money") ? CurrencyID.Money : CurrencyID.Gem;
		}
		else
		{
			string data	= "gem";
			type	= (data == "money") ? CurrencyID.Money : CurrencyID.Gem;
			price = Google2u.ExpandStoragePrice.Instance.Rows[29]._Price;
			price += ((SaveManager.playerData.storageCapacityLevel - 29) * 100);
		}

		if (slotsNeeded > 10)
		{
			int multiplier = (type == CurrencyID.Money) ? 500 : 5;
			price += (multiplier * (slotsNeeded - 10));
		}
	}

	public void ExpandStorage(int slotsExpanded, bool increaseCapacityLevel = true, bool useAnim = true)
	{
		// At the cap this only shows the maxed info; otherwise it adds the slots, saves, and
		// raises StorageExpanded with the new capacity.
		if (SaveManager.playerData.storageCapacity >= MAX_CAPACITY_CAP)
		{
			Core.Instance.windowManager.ShowWindow("AllScene/WInfo", Lean.Localization.LeanLocalization.GetTranslationText("storage_maxed") + "|" +
													Lean.Localization.LeanLocalization.GetTranslationText("storage_maxed_desc"));
			return;
		}

		// Passing false grows capacity without making the next GetExpandPrice more expensive.
		if (increaseCapacityLevel)
		{
			SaveManager.playerData.storageCapacityLevel++;
		}

		SaveManager.playerData.storageCapacity += slotsExpanded;
		SaveManager.SaveGame();

		if (useAnim && slotsExpanded > 0)
		{
			Core.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon("storage") + "+" + slotsExpanded);
		}

		if (this.StorageExpanded != null)
			StorageExpanded(this, SaveManager.playerData.storageCapacity);
	}

	public void CheckForPendingItems()
	{
		// Clearing the handle first means a later AddItem does not kill a timer that has already
		// run.
		checkPendingItemsDelayedCall = null;

		if (pendingItemsToAdd.Count > 0)
		{
			int slotsNeeded = 0;
			foreach(var item in pendingItemsToAdd)
			{
				slotsNeeded += this.SlotsUsedForThisAmount(item.count);
			}

			// The window asks for at least 10 slots, or for the slots all pending items would
			// fill, each item rounded up on its own.
			Core.Instance.windowManager.ShowWindow("LevelSelect/WExpandStorage", new WExpandStorageData(Mathf.Max(10, slotsNeeded), false));
		}
	}

	public void ClearPendingItems()
	{
		pendingItemsToAdd.Clear();
	}
	#endregion

	#region Helper Methods
	public string GetStorageItemTextureName(StorageItem item)
	{
		string result;

		if (item.type == StorageItemType.PetItem)
		{
			// idx serves as the CatOutfit row position here; the 1-based category is shifted down
			// by one to index TEXTURE_NAMES.
			int cat = Google2u.CatOutfit.Instance.Rows[item.idx]._CategoryIdx - 1;
			int subIdx = Google2u.CatOutfit.Instance.Rows[item.idx]._OptionsIdx;

			result = CatCharacterController.TEXTURE_NAMES[cat] + "_" + subIdx + "_icon";
		}
		else if (item.type == StorageItemType.Material)
		{
			// Materials use the lower-cased name, and the other types use the name converted from
			// title case to snake case.
			result = item.name.ToLower();
		}
		else
			result = Utilities.TitleCaseToSnakeCase(item.name);

		return result;
	}

    public void OpenWindow()
    {
        // Before the window opens, a player who has not seen the storage tutorial and owns no
        // ManekiNeko gets one, added without animation; StorageOpened is raised after the window
        // is requested.
        if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Storage_Tutorial) && Core.Instance.amuletsManager.GetOwnedCount(AmuletID.ManekiNeko) <= 0)
        {
            Core.Instance.storageManager.AddItem(AmuletID.ManekiNeko, 1, false);
        }

        Core.Instance.windowManager.ShowWindow("LevelSelect/WStorage");
        Core.Instance.storageManager.TriggerStorageOpened();
    }

	public void TriggerStorageOpened()
	{
		if (StorageOpened != null)
			StorageOpened(this);
	}
	#endregion
}
