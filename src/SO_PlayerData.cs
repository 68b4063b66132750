/*
 * Serializable data containers. PlayerData holds one player's saved state, grouped by feature into
 * lists, flags, counters and timestamps. The card layout classes describe solitaire levels as
 * lists of placed cards. The classes carry no logic, so any agreement between related fields, such
 * as list lengths, is kept by the code that fills them.
 */
using System.Collections.Generic;
using System;
[Serializable]
public class PlayerData{
	public string gameVersion;
	/// <summary>
	/// Capacity and capacity level are stored apart; nothing here derives one from the other.
	/// </summary>
	public int storageCapacity;
	public int storageCapacityLevel;
	public bool hideHOInfo;
	public int totalCoins;
	public int totalGems;
	public List<AmuletID> pendingAmulets;
	public int totalHoneyCollected;
	public List<ChestData> currentChests;
	public List<WorkingChestData> workingChests;
	public int playerLevel;
	public int HOPlayedCount;
	public string playerName;
	public int currentTicket;
	public int vipLevel;
	public int totalLogoCollected;

	/// <summary>
	/// Quest and task definitions are kept as strings, while their progress lives in the int and
	/// bool lists; the code that writes them decides the string format.
	/// </summary>
	public string quests;
	public List<int> unlockedQuest;
	public List<int> claimedQuest;
	public List<int> dailyQuestIndexes;
	public string dailyQuests;
	public DateTime currentDailyQuestTime;
	public List<int> claimedDailyQuest;
	public string seasonalDailyTasks;
	public bool isSeasonalDailyTasksCompleteAllClaimed;
	public DateTime seasonalDailyTasksDate;
	public List<bool> seasonalDailyTasksCompleteClaimed;

	//decor item
	public List<int> decorItemLevel;
	public List<int> decorItemBought;
	public List<int> decorItemBlueprintBought;
	public List<int> decorItemUnlocked;

	//cat costume
	public List<int> catCostumeLevel;
	public List<int> catCostumeBought;
	/// <summary>
	/// One list of piece states per costume, one level deeper than the other costume lists.
	/// </summary>
	public List<List<int>> catCostumePieceStatus;
	public bool catOwned;

	//social
	public int socialExp;
	public int socialEnergy;
	public int maxSocialEnergy;
	public DateTime firstDayPlayed;
	public List<bool> dialogueShowed;

	//scene
	public List<string> sceneCurrentGameMode;
	public List<string> sceneCurrentGameModeChallenging;
	public List<bool> sceneUnlocked;
	public List<int> sceneCurrentStars;
	public List<int> sceneCurrentLevel;
	public List<int> sceneLastPlayedMode;
	public List<int> sceneLastPlayedModeChallenging;
	public List<string> sceneLastSetUsed;
	public List<string> sceneLastSetUsedChallenging;

	public int energy;
	public int totalSpending;
	public int experience;
	public List<CooldownData> cooldowns;

	/// <summary>
	/// DateTime fields hold DateTime.MinValue until they are set, as a struct default.
	/// </summary>
	public System.DateTime lastSavedToPlayfab;
	public string facebookID;
	public string petName;
	public List<StorageItem> storageItems;
	public List<int> lastNPCRowID;
	public List<int> achievementCounter;
	public List<int> achievementState;
	public int socialLevel;
	public int onetLevel;
	public int onetLastCasual;
	public int onetLastHard;
	public double totalScore;
	public int miniGameMode;

	//ticket stuff
	public int maxTicket;

	//old check in reward
	public DateTime lastTimePlayed;
	public int consecutiveDailyLogin;
	public List<int> skippedDailyBonusDays;
	public int dailyBonusCurrentDay;

	//emma stuff
	public List<EmmaOutfitID> emmaOutfits;
	public EmmaOutfitID emmaCurrentOutfit;

	//limited items
	public List<LimitedItem> limitedItems;

	/// <summary>
	/// Check-in reward state, kept apart from the older daily bonus fields above.
	/// </summary>
	public List<CheckInRewardData> checkInRewards;

	//notifications
	public List<NotificationsID> shownNotifs;
	public List<SpecialOffer> specialOffers;

	public bool doubleValueIapOffered;
	public int energyRestoreValue;
	public string savedSeasonalName;
	public int seasonalItemCount;
	public List<int> seasonalItem;
	public bool playedFirstMinigame;
	public List<IAPPurchaseData> purchasedIAPs;
	public int firstWeekBonusClaimedDay;
	public System.DateTime lastClaimedFirstWeekBonus;
	public bool rateRewardReceived;
	public bool muteSound;
	public bool muteMusic;
}

[Serializable]
public class CardPosition{
	/// <summary>
	/// One card in a layout: x, y and rot give its placement, stored together with its type and
	/// value.
	/// </summary>
	public int no;
	public float x;
	public float y;
	public float rot;
	public string type;
	public int value;
}

[Serializable]
public class SolitaireLayout{
	/// <summary>
	/// Pairs a level number with that level's card placements.
	/// </summary>
	public int level;
	public List<CardPosition> cards;
}

[Serializable]
public class SolitaireLayouts{
	/// <summary>
	/// Wraps the layout list in a class so it can be the single field of a serialized root object.
	/// </summary>
	public List<SolitaireLayout> layouts;
}
