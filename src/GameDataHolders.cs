/*
 * Declares the serializable shapes used for saved game state. The AS3-prefixed classes hold a flat
 * player record whose dates are strings, and AS3SaveData carries sound and ad-quota preferences;
 * the remaining classes hold similar data with System.DateTime values and enum identifiers. Only
 * StorageItem has behaviour: it packs its four fields into one pipe-delimited string for
 * ISerializable formatters and unpacks them when read back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

#region AS3 PlayerData
[System.Serializable]
public class AS3VipEffect
{
    public double energyCooldown;
    public double max_energy;
    public double drop_item;
    public double exp;
}

[System.Serializable]
public class AS3MailItem
{
    public string sender;
    public string objectId;
    /// <summary>
    /// Kept as a string here, while MailItem stores date as System.DateTime, so moving between the
    /// two needs a parse or format step.
    /// </summary>
    public string date;
    public bool status;
    public string desc;
    public string title;
    public string type;
}

[System.Serializable]
public class AS3CostumePieceStatus
{
    /// <summary>
    /// Unity's serializer does not handle a List&lt;List&lt;bool&gt;&gt;, but it does handle a List
    /// of this wrapper, which is how AS3PlayerData holds nested flags.
    /// </summary>
    public List<bool> status;
}

/// <summary>
/// Carries texture and type as strings plus decor indexes and price, unlike StorageItem, which
/// reduces an item to an enum type, name, idx and count.
/// </summary>
[System.Serializable]
public class AS3StorageItem
{
    public int decorCategory;
    public int idx;
    public int price;
    public int decorIndex;
    public int count;
    public string texture;
    public string name;
    public string type;
}

[System.Serializable]
public class AS3SocialHelpItem
{
    public string type;
    public string senderId;
    public string senderName;
    public string date;
}

/// <summary>
/// Every reference field here (each List and vipEffect) is null on a freshly constructed instance
/// until assigned, so code reading a new record must check before indexing.
/// </summary>
[System.Serializable]
public class AS3PlayerData
{
    public List<int> costumePiece;
    public List<int> questState;
    public int honeyLevel;
    public int storageCapacity;
    public List<int> newQuest;
    public bool showHOInfo;
    public double totalCoins;
    public int totalGems;
    public List<int> inUsedAmulet;
    /// <summary>
    /// Time-like fields such as lastSaved and lastEnergyRefill are strings, while lastPhoenixRefill
    /// and lastTortoiseRefill are ints, so each kind needs its own conversion.
    /// </summary>
    public string lastSaved;
    public int totalLumber;
    public int BackTodecorTimes;
    public int PlayedLevelArcadeTimes;
    public List<double> chestCooldown;
    public int totalNail;
    public int totalPaint;
    public int totalBrick;
    public int totalIron;
    public List<bool> monthlyIAP;
    public int totalHoneyCollected;
    public List<int> sceneCurrentScore;
    public List<int> currentChest;
    public List<int> workingChestLevel;
    public int TotalDaysPlayed;
    public List<int> dailyQuestStatus;
    public bool betterFlashlight;
    public List<string> chestPreset;
    public int playerLevel;
    public string lastPlayedCleanAisle;
    public int currentLevelArcade;
    public List<int> chestWorkerStatus;
    public string playerName;
    public int lastPhoenixRefill;
    public string lastPlayedGetMaterial;
    public string lastPlayedDailyBonus;
    public string lastPlayedDailyQuest;
    public string lastCompletedSpecialQuest;
    public string lastPlayedCupcake;
    public string lastEnergyRefill;
    public int counterToGetItemCollection;
    public int totalStarGained;
    public int totalEmeraldGained;
    public int lastPlayedScene;
    public bool dailyQuestCompleted;
    public int solitaireHelper;
    public int accumulatedEnergy;
    public List<int> lastPlayedMode;
    public List<int> lastPlayedChallengingMode;
    public AS3VipEffect vipEffect;
    public int currentTicket;
    public int accumulatedExp;
    public bool relaxMode;
    public int vipLevel;
    public int stampCardLevel;
    public int currentCardLogoCollected;
    public bool catOwned;
    public int maxSocialEnergy;
    public List<int> questCount;
    public bool openingShowed;
    public List<string> socialHelpSkill;
    public bool dailyBonusAvailable;
    public int consecutiveDailyLogin;
    public int socialmaxExp;
    public List<int> decorItemBought;
    public List<int> decorItemBlueprintBought;
    public string lastTicketPurchased;
    public List<int> decorItemLevel;
    public List<int> decorItemUnlocked;
    public string lastTimePlayed;
    public List<int> dailyQuestID;
    public int socialExp;
    public List<int> dailyQuestTask;
    public int socialEnergy;
    public int maxEnergy;
    public string FirstDaysPlayed;
    public List<string> currentGameMode;
    public List<string> currentChallengingGameMode;
    public List<int> freeGemStatus;
    public List<bool> tutorialShowed;
    public List<int> dailyQuestCount;
    public List<bool> sceneUnlocked;
    public List<AS3SocialHelpItem> socialHelpItem;
    public List<int> sceneCurrentStars;
    public int energy;
    public List<int> itemsMaterial;
    public double vipExp;
    public int expNeeded4LvlUpPrev;
    public List<AS3MailItem> mailItem;
    public List<int> currentAmulet;
    public int currentFreeGemDay;
    public int sellItemAt;
    public List<string> wishList;
    public List<int> itemsCollection;
    public int experience;
    public string startFreeGemDate;
    public int playerRank;
    public string lastClaimedFreeGem;
    public List<AS3CostumePieceStatus> costumePieceStatus;
    public int dialogueCheckPoint;
    public List<double> cooldowns;
    public int princeChallengeIdx;
    public int usersInvited;
    public string lastSavedToPlayfab;
    public int lastTutorialID;
    public List<int> lastSavedDecorToParse;
    public List<string> hasVisitedFriend;
    public int currentEventID;
    public string lastSocialEnergyRefill;
    public string lastDecorEventEnergyRefill;
    public string facebookID;
    public int lastSpecialQuestSceneID;
    public string facebookName;
    public string petName;
    public List<AS3StorageItem> storageItems;
    public int lastSpecialQuestEvent;
    public int match3LevelClean;
    public int bonusInspire;
    public int match3LevelDrop;
    public List<int> lastNPCEvent;
    public List<string> lastSetUsed;
    public List<string> lastChallengingSet;
    public List<int> achievementCounter;
    public string lastTicketRefill;
    public int socialLevel;
    public List<int> achievementState;
    public int playHOCount;
    public int achievementStarsEarned;
    public int storageCapcityLevel;
    public int decorItemBoughtTotal;
    public int costumeItemBoughtTotal;
    public List<int> costumeItemBought;
    public int onetLevel;
    public int lastTortoiseRefill;
    public List<int> costumeItemLevel;
    public List<int> onceIAP;
    public double totalScore;
    public string questSet;
    public bool minigameRelaxMode;
    public int maxTicket;
    public List<int> emmaOutfit;
    public int emmaCurrentOutfit;
    public string lastStartedSpecialDeal;
    public List<int> limitedBoosterBought;
    public int dailyDay;
    public List<int> claimedDailyDay;
    public List<int> skippedDailyDay;
    public int skippedDays;
    public List<bool> specialDealShowed;
    public int lastSpecialDealID;
    public bool specialDealAccepted;
    public bool isRewardedGemsProfile;
    public bool chestGratitudeReward;
    public bool thanksgivingGiftReceived;
    public List<bool> logTrackerSent;
    public int sessionsPlayed;
    public int tradeMade;
    public int inAppShopViewed;
    public List<string> promoIAP;
    public List<double> eventEffectCooldowns;
    public List<int> eventEffectStatus;
    public List<int> eventEffectType;
    public List<int> eventItems;
    public List<int> eventCurrentStars;
    public List<int> eventCurrentScore;
    public List<int> eventLastPlayed;
    public List<string> eventCurrentGameMode;
    public List<double> sceneLastSpawnEventItem;
    public List<bool> newMinigameNotif;
    public List<int> sceneCurrentLevel;
    public string doubleMaterial;
    public int energyRestoreValue;
    public string gameVersion;
}

#endregion

#region Player Preferences
/// <summary>
/// Kept apart from AS3PlayerData; the two ad quotas are plain ints with no bounds enforced here.
/// </summary>
[Serializable]
public class AS3SaveData
{
    public bool muteSound;
    public bool muteMusic;
    public int rescueAdQuota;
    public int rewardAdQuota;
}
#endregion

#region Mail Item
[Serializable]
public class MailItem
{
    public string sender;
    public string objectId;
    public System.DateTime date;
    public bool status;
    public string desc;
    public string title;
    public string type;
}
#endregion

#region Storage Item
/// <summary>
/// Implementing ISerializable replaces field-by-field serialization: formatters that honour it
/// write only the single string built in GetObjectData and rebuild the item through the special
/// constructor.
/// </summary>
[Serializable]
public class StorageItem : ISerializable
{
    public StorageItemType type;
    public string name;
    public int idx;
    public int count;

    /// <summary>
    /// Needed because declaring the serialization constructor removes the implicit parameterless
    /// one, and ordinary code still has to create empty items.
    /// </summary>
    public StorageItem() {}

    public StorageItem(SerializationInfo info, StreamingContext context)
    {
        // Reads the one string stored under the key "_" and splits it on '|'; for example
        // "2|Chair|5|3" gives type 2, name "Chair", idx 5 and count 3.
        string[] parameters = ((string)info.GetValue("_", typeof(string))).Split('|');

        // The enum is rebuilt from its integer value, so saved data survives renaming
        // StorageItemType members but not renumbering them. Fewer than four parts throws
        // IndexOutOfRangeException, and a non-numeric part makes int.Parse throw FormatException.
        type = (StorageItemType)int.Parse(parameters[0]);
        name = parameters[1];
        idx = int.Parse(parameters[2]);
        count = int.Parse(parameters[3]);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // The field order must match the constructor's parse order, and name must not contain '|',
        // because the constructor splits on every '|'.
        info.AddValue("_", (int)type + "|" + name + "|" + idx + "|" + count, typeof(string));
    }
}
#endregion

#region Social Help Item
[Serializable]
public class SocialHelpItem
{
    public string type;
    public string senderId;
    public string senderName;
    public System.DateTime date;
}
#endregion

#region Working Chest
[Serializable]
public class ChestData
{
    public ChestID id;
    public int level;
    public string tag;
}

[Serializable]
public class WorkingChestData
{
    /// <summary>
    /// Null on a new instance until assigned; isOpened starts false.
    /// </summary>
    public ChestData chest;
    public bool isOpened;
}
#endregion

#region Extra IAP
[Serializable]
public class LimitedItem
{
    public string id;
    public LimitedItemType type;
    /// <summary>
    /// Nothing here keeps count at or below limit; a new LimitedItem has both at 0.
    /// </summary>
    public int limit;
    public int count;
}
#endregion

#region DailyCheckIn
[Serializable]
public class CheckInRewardData
{
    public System.DateTime startDate;
    public int totalDays;
    /// <summary>
    /// Nothing in this class ties totalDays or totalDaysClaimed to the number of entries in
    /// rewards.
    /// </summary>
    public List<string> rewards;
    public int totalDaysClaimed;
}
#endregion

#region SpecialOffer (Promo Deal)
[Serializable]
public class SpecialOffer
{
    public int offerID;
    /// <summary>
    /// Defaults to DateTime.MinValue, so an offer never shown reads as shown at the earliest
    /// representable moment.
    /// </summary>
    public System.DateTime lastShown;
    public int boughtCount;
}
#endregion

#region Cooldowns
[Serializable]
public class CooldownData
{
    public CooldownID id;
    public System.DateTime startDate;
    /// <summary>
    /// A start plus a float length rather than an end time, so the end must be computed from both.
    /// </summary>
    public float duration;
}
#endregion

#region Promo IAP
[Serializable]
public class IAPPurchaseData
{
    public string id;
    public System.DateTime purchaseDate;
}
#endregion
