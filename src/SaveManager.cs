/*
 * Stores the game's PlayerData as Base64 text of LZ4-compressed JSON under
 * Application.persistentDataPath, and builds a PlayerData from AS3PlayerData store files (pd.bin,
 * sd.bin) found on the device. Init sets the live object: it takes a given PlayerData or, when
 * none is passed, clears PlayerPrefs and converts any store file it finds. It then fills null
 * fields, pads lists to current table sizes and deep-copies the result into a revert snapshot.
 * Game code edits the live object through playerData; SaveGame schedules a write of a fresh
 * snapshot half a second later, and RevertSaveGame restores the live object from that snapshot.
 * LoadGame only reads and decodes the file; it neither applies defaults nor sets the live object.
 */
using UnityEngine;
using System.IO;
using DG.Tweening;
using System.Collections.Generic;
using Elvevan.HM4;
using Google2u;
using SimpleJSON;
using System.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine.UI;

/// <summary>
/// Responsible for saving / loading playerdata
/// </summary>
public static class SaveManager
{
	#region Migration Key

	/// <summary>
	/// The live, mutable PlayerData. A null backing field triggers Core.Instance.Init before the
	/// read. The getter never assigns the field itself, so it returns whatever that call leaves in
	/// _playerData.
	/// </summary>
	public static PlayerData playerData
	{
		get
		{
			if(_playerData == null)
			{
				Core.Instance.Init();
			}

			return _playerData;
		}
	}

	/// <summary>
	/// PlayerPrefs key under which the conversion stores socialHelpItem entries as JSON objects
	/// joined by ';'. Init clears PlayerPrefs before converting, so this key is written after that
	/// clear and survives it.
	/// </summary>
	public const string OLD_PLAYERDATA_SOCIAL_HELP_KEY = "oldSocialHelpItem";

	/// <summary>
	/// Set only by Init and RevertSaveGame, and set to null by a successful DeleteSaveGame.
	/// </summary>
	static PlayerData _playerData;

	/// <summary>
	/// Snapshot that WriteSaveGameToDisk serializes and RevertSaveGame copies back. It changes only
	/// in Init and in writes with copyFromPlayerData true, so a revert discards exactly the live
	/// edits made after the last such point.
	/// </summary>
	public static PlayerData playerDataNotReversible;

	#endregion

	public delegate void SavePerformedHandler(PlayerData playerData);	

	/// <summary>
	/// Handlers receive the snapshot that was just serialized, not the live object.
	/// </summary>
	public static event SavePerformedHandler SavePerformed;

	/// <summary>
	/// Just a tween, see it as overthinking things too much
	/// </summary>
	static Tween saveDelayedCall;

	/// <summary>
	/// Holds DateTime.Now.ToString() from the last disk write. Formatting here and DateTime.Parse
	/// in GetLocalSaveTime both use the current culture, so the two stay paired.
	/// </summary>
	public const string LOCAL_SAVE_TIME_KEY = "local_save_time";

    /// <summary>
    /// Sets the live PlayerData. An object that is passed in is used as it is. Without one, a fresh
    /// PlayerData is used, replaced by converted store data when a file parses. Both paths then
    /// fill defaults, pad lists and take the revert snapshot; nothing is written to disk here.
    /// </summary>
    public static void Init(PlayerData playerData = null)
	{
        if (playerData == null)
        {
			// migration stuff
			playerData = new PlayerData();
			// The conversion path wipes every PlayerPrefs key first, including the local save
			// time, so only keys written afterwards remain.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
            string storeDirectory = "/";
            string storeUserDataDirectoryLocation = "/";
            // Pulls the numeric user folder from an emulated-storage path: for
            // .../emulated/0/Android/... the lookbehind and lookahead leave just "0", giving
            // /data/user/0/<identifier>/... . Without a match storeDirectory stays "/", and the
            // first candidate becomes "/pd.bin".
            Match match = Regex.Match(Application.persistentDataPath, @"(?<=\/emulated\/)\d+(?=\/)");
            if (match.Success)
            {
                storeDirectory = "/data/user/" + match.Captures[0] + "/" + Application.identifier + "/com.meldazo.hmfourfree/Local Store/";
            }
            // The second candidate is always built, but it is tried only when the first pd.bin is
            // absent.
            storeUserDataDirectoryLocation = "/data/data/" + Application.identifier + "/com.meldazo.hmfourfree/Local Store/";
            string oldFilePath = storeDirectory + "pd.bin";
            string oldFileAlternative = storeUserDataDirectoryLocation + "pd.bin";
            string oldSaveDataPath = storeDirectory + "sd.bin";
            PlayerData oldPlayerData = null;
            // The first directory holding pd.bin wins. After a successful parse the file is
            // renamed to pd2.bin, so the next Init without an argument finds nothing to convert.
            // If parsing throws, the exception is logged, the file stays in place and the fresh
            // empty PlayerData continues.
            if (File.Exists(oldFilePath))
            {
                string oldData = File.ReadAllText(oldFilePath);
                try
                {
                    Debug.Log("Read from dir 1...");
                    oldPlayerData = SaveManager.ReadFromOldPlayerData(oldData);
                    File.Move(oldFilePath, storeDirectory + "pd2.bin");
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            else if (File.Exists(oldFileAlternative))
            {
                string oldData = File.ReadAllText(oldFileAlternative);
                try
                {
                    Debug.Log("Read from dir 2...");
                    oldPlayerData = SaveManager.ReadFromOldPlayerData(oldData);
                    File.Move(oldFileAlternative, storeUserDataDirectoryLocation + "pd2.bin");
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            // sd.bin is looked up only in the first directory and only after player data was
            // converted. It supplies the mute settings and is then renamed to sd2.bin.
            if (File.Exists(oldSaveDataPath) && oldPlayerData != null)
            {
                string oldSaveData = File.ReadAllText(oldSaveDataPath);
                try
                {
                    SaveManager.InsertDataFromOldSaveData(oldPlayerData, oldSaveData);
                    File.Move(oldSaveDataPath, storeDirectory + "sd2.bin");
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            // Without a converted result, the empty PlayerData created above goes on through
            // defaults and padding.
            if (oldPlayerData != null)
            {
                playerData = oldPlayerData;
            }
        }
        else
        {
            // When data for a different facebookID replaces loaded data, all PlayerPrefs are
            // wiped. On the first Init, with _playerData still null, prefs are kept. Example: with
            // "a" loaded, Init called with facebookID "b" deletes the prefs, while a second Init
            // with "a" keeps them.
            if(_playerData != null && _playerData.facebookID != playerData.facebookID)
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();                
            }
        }

        // The order matters: defaults turn null lists into sized lists before
        // ModifyLoadedVariables reads their Count.
        SetDefaultPlayerDataValue(playerData);
        ModifyLoadedVariables(playerData);

        _playerData = playerData;

        // The snapshot starts equal to the loaded data, so a RevertSaveGame before any write
        // restores this state.
        playerDataNotReversible = _playerData.DeepCopy();
    }

	/// <summary>
	/// Call this to save game
	/// </summary>
	/// <param name="copyFromPlayerData"></param>
	public static void SaveGame(bool copyFromPlayerData = true, bool forceSaveToCloud = false, bool writeImmediately = false)
	{
		// Debounce: any pending delayed write is killed, so a burst of calls collapses into one
		// write 0.5 s after the last call, using that call's flags. Example: calls at 0.0, 0.2 and
		// 0.3 s write once, at about 0.8 s.
		if(saveDelayedCall != null)
		{
			saveDelayedCall.Kill();
		}

		// writeImmediately skips the delay and writes synchronously before SaveGame returns; any
		// pending delayed write has already been killed above.
		if(writeImmediately)
		{
			WriteSaveGameToDisk(copyFromPlayerData, forceSaveToCloud);
		}
        else
		{			
			// ignoreTimeScale keeps the delay running while Time.timeScale is 0. The id "global"
			// means DOTween operations aimed at that id also reach this pending write.
			saveDelayedCall = DOVirtual.DelayedCall(0.5f, () => 
			{
				WriteSaveGameToDisk(copyFromPlayerData, forceSaveToCloud);
			},
			ignoreTimeScale: true).SetId("global");
		}
	}

	/// <summary>
	/// Writes a snapshot to playerData.sav. With copyFromPlayerData true, the live object is
	/// deep-copied first. With false, the existing snapshot is written unchanged, so live edits
	/// made since it was taken are not in the file.
	/// </summary>
	public static void WriteSaveGameToDisk(bool copyFromPlayerData = true, bool forceSaveToCloud = false)
	{
		if(Debug.isDebugBuild)
		{			
			Debug.Log("SAVE GAME!!");
		}
        // The version is stamped on the live object before copying, so the snapshot taken below
        // carries it.
        playerData.gameVersion = Application.version;
        // Clearing the handle keeps the next SaveGame from killing a tween that has already fired.
        saveDelayedCall = null;

		if(copyFromPlayerData)
		{
			playerDataNotReversible = playerData.DeepCopy();
		}

        string fullPath = GetSavePath("playerData");
        // The file is the JSON from Newtonsoft.Json, turned into UTF-8 bytes, LZ4-wrapped and
        // Base64-encoded. LoadGame undoes these steps in reverse order.
        string rawData = JsonConvert.SerializeObject(playerDataNotReversible);
        string encryptedData = CompressAndEncodeString(rawData);
        File.WriteAllText(fullPath, encryptedData);

		PlayerPrefs.SetString(LOCAL_SAVE_TIME_KEY, System.DateTime.Now.ToString());
		PlayerPrefs.Save();

		// Handlers run only after both the file and the PlayerPrefs time have been written.
		if(SavePerformed != null)
		{
			SavePerformed(playerDataNotReversible);
		}
	}

    /// <summary>
    /// Inverse of DecodeAndUncompressString, so a string survives the round trip unchanged. Base64
    /// keeps the binary LZ4 output as plain text for File.WriteAllText.
    /// </summary>
    public static string CompressAndEncodeString(string text)
    {
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(text);
        byte[] compressedBuffer = LZ4.LZ4Codec.Wrap(buffer);
        string convertedText = System.Convert.ToBase64String(compressedBuffer);

        return convertedText;
    }

    /// <summary>
    /// Convert.FromBase64String throws FormatException on text that is not Base64, and LoadGame
    /// lets that exception reach its caller.
    /// </summary>
    public static string DecodeAndUncompressString(string text)
    {
        byte[] buffer = System.Convert.FromBase64String(text);
        byte[] compressedBuffer = LZ4.LZ4Codec.Unwrap(buffer);
        string convertedText = System.Text.Encoding.UTF8.GetString(compressedBuffer);

        return convertedText;
    }    

    /// <summary>
    /// Returns DateTime.MinValue when nothing has been written since PlayerPrefs were last cleared,
    /// so it compares earlier than any real save time.
    /// </summary>
    public static System.DateTime GetLocalSaveTime()
	{
		if(PlayerPrefs.HasKey(LOCAL_SAVE_TIME_KEY))
		{
			string time = PlayerPrefs.GetString(LOCAL_SAVE_TIME_KEY);

			return System.DateTime.Parse(time);
		}

		return System.DateTime.MinValue;
	}	

    /// <summary>
    /// Reads and decodes playerData.sav without applying defaults or touching the live object. It
    /// returns null when the file is missing or when its JSON is the literal null.
    /// </summary>
    public static PlayerData LoadGame()
    {
		if(DoesSaveGameExist("playerData"))
		{
			string fullPath = GetSavePath("playerData");
            string file = File.ReadAllText(fullPath);
            string decodedData = DecodeAndUncompressString(file);

            var playerData = JsonConvert.DeserializeObject<PlayerData>(decodedData);
            if (playerData != null)
            {
				// Records the version stored in the file before anything rewrites gameVersion.
				VersionManager.OnAppOpenedSavedGameVersion = playerData.gameVersion;
			}

			return playerData;
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log("Save Game Not Exist");
			}
            return null;
        }
    }

    /// <summary>
    /// File.Delete does not throw for a missing file, so a missing save still returns true. On
    /// success the live data is dropped and the next playerData access runs Core.Instance.Init. On
    /// failure the live data is kept and false is returned.
    /// </summary>
    public static bool DeleteSaveGame(string name)
    {
        try
        {
            File.Delete(GetSavePath(name));
        }
        catch (System.Exception e)
        {
            Debug.Log(e.StackTrace);
            return false;
        }

		_playerData = null;

		return true;
    }

    public static bool DoesSaveGameExist(string name)
    {
        return File.Exists(GetSavePath(name));
    }

    /// <summary>
    /// Example: the name "playerData" gives &lt;persistentDataPath&gt;/playerData.sav.
    /// </summary>
    private static string GetSavePath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".sav");
    }

    /// <summary>
    /// Fills fields that are null or zero. Lists get one default entry per table row or constant,
    /// and numbers get starting values. A stored 0 cannot be told apart from an unset field, so it
    /// is replaced too. Lists that already exist keep their length; growing them is left to
    /// ModifyLoadedVariables.
    /// </summary>
    public static void SetDefaultPlayerDataValue(PlayerData playerData)
    {
        int totalDecorCount = DecorManager.TOTAL_DECOR_COUNT;
        // set default PlayerData value
        if (playerData.decorItemLevel == null)
            playerData.decorItemLevel = new List<int>(new int[totalDecorCount]);
        if (playerData.decorItemBought == null)
            playerData.decorItemBought = new List<int>(new int[totalDecorCount]);
        if (playerData.decorItemBlueprintBought == null)
            playerData.decorItemBlueprintBought = new List<int>(new int[totalDecorCount]);
        if (playerData.decorItemUnlocked == null)
            playerData.decorItemUnlocked = new List<int>(new int[totalDecorCount]);
        int totalMapCount = SceneInfo.Instance.Rows.Count;
        if (playerData.sceneUnlocked == null)
            playerData.sceneUnlocked = new List<bool>(new bool[totalMapCount]);
        // Runs on every call, so the first scene is unlocked even in loaded data. This needs the
        // list to hold at least one entry.
        playerData.sceneUnlocked[0] = true;
        if (playerData.sceneCurrentGameMode == null)
            playerData.sceneCurrentGameMode = new List<string>(new string[totalMapCount]);
        if (playerData.sceneCurrentGameModeChallenging == null)
            playerData.sceneCurrentGameModeChallenging = new List<string>(new string[totalMapCount]);
        if (playerData.sceneLastSetUsed == null)
            playerData.sceneLastSetUsed = new List<string>(new string[totalMapCount]);
        if (playerData.sceneLastSetUsedChallenging == null)
            playerData.sceneLastSetUsedChallenging = new List<string>(new string[totalMapCount]);
        if (playerData.sceneCurrentStars == null)
            playerData.sceneCurrentStars = new List<int>(new int[totalMapCount]);
        if (playerData.sceneCurrentLevel == null)
            playerData.sceneCurrentLevel = new List<int>(new int[totalMapCount]);
        if (playerData.sceneLastPlayedMode == null)
            playerData.sceneLastPlayedMode = new List<int>(new int[totalMapCount]);
        if (playerData.sceneLastPlayedModeChallenging == null)
            playerData.sceneLastPlayedModeChallenging = new List<int>(new int[totalMapCount]);
        // Only an exact 0 is replaced. Example: playerLevel 0 becomes 1, maxSocialEnergy 0 becomes
        // 10, maxTicket 0 becomes 5, storageCapacity 0 becomes 30.
        if (playerData.playerLevel == 0)
            playerData.playerLevel = 1;
        if (playerData.socialLevel == 0)
            playerData.socialLevel = 1;
        if (playerData.cooldowns == null)
            playerData.cooldowns = new List<CooldownData>();
        if (playerData.maxSocialEnergy == 0)
            playerData.maxSocialEnergy = 10;
        if (playerData.maxTicket == 0)
            playerData.maxTicket = 5;
        if (playerData.storageCapacity == 0)
            playerData.storageCapacity = 30;
        if (playerData.storageItems == null)
            playerData.storageItems = new List<StorageItem>();
        if (playerData.currentChests == null)
            playerData.currentChests = new List<ChestData>();
        if (playerData.workingChests == null)
            playerData.workingChests = new List<WorkingChestData>();
        // A newly created outfit list starts with Normal. An existing list, even an empty one, is
        // kept as it is.
        if (playerData.emmaOutfits == null)
        {
            playerData.emmaOutfits = new List<EmmaOutfitID>();
            playerData.emmaOutfits.Add(EmmaOutfitID.Normal);
        }
        if (playerData.catCostumeLevel == null)
            playerData.catCostumeLevel = new List<int>(new int[CatCharacterController.TOTAL_CATEGORY]);
        if (playerData.catCostumeBought == null)
            playerData.catCostumeBought = new List<int>(new int[CatCharacterController.TOTAL_CATEGORY]);
        if (playerData.catCostumePieceStatus == null)
        {
            // The array constructor leaves every category slot null. The loop replaces each slot
            // with a zero-filled list of TOTAL_DRESSUP_VARIATION entries, giving a TOTAL_CATEGORY
            // by TOTAL_DRESSUP_VARIATION grid.
            playerData.catCostumePieceStatus = new List<List<int>>(new List<int>[CatCharacterController.TOTAL_CATEGORY]);
            for (int i = 0; i < CatCharacterController.TOTAL_CATEGORY; i++)
                playerData.catCostumePieceStatus[i] = new List<int>(new int[CatCharacterController.TOTAL_DRESSUP_VARIATION]);
        }
        if(playerData.skippedDailyBonusDays == null)
            playerData.skippedDailyBonusDays = new List<int>();
        if (playerData.achievementCounter == null)
            playerData.achievementCounter = new List<int>(new int[AchievementsData.Instance.Rows.Count]);
        if (playerData.achievementState == null)
            playerData.achievementState = new List<int>(new int[AchievementsData.Instance.Rows.Count]);
        if (playerData.lastNPCRowID == null)
            playerData.lastNPCRowID = new List<int>(new int[NPCManager.NPC_COUNT]);
        if (playerData.dialogueShowed == null)
            playerData.dialogueShowed = new List<bool>(new bool[DialogueEventData.Instance.Rows.Count]);
        if (playerData.pendingAmulets == null)
            playerData.pendingAmulets = new List<AmuletID>();
        if (playerData.unlockedQuest == null)
            playerData.unlockedQuest = new List<int>();
        if (playerData.quests == null)
            playerData.quests = string.Empty;
        // Both quest claim lists are filled when missing.
        if (playerData.claimedQuest == null)
            playerData.claimedQuest = new List<int>();
        if (playerData.claimedDailyQuest == null)
            playerData.claimedDailyQuest = new List<int>();
        if (playerData.limitedItems == null)
            playerData.limitedItems = new List<LimitedItem>();
        if (playerData.checkInRewards == null)
            playerData.checkInRewards = new List<CheckInRewardData>();
        if (playerData.shownNotifs == null)
            playerData.shownNotifs = new List<NotificationsID>();
        if (playerData.specialOffers == null)
            playerData.specialOffers = new List<SpecialOffer>();
        if (playerData.energyRestoreValue == 0)
            playerData.energyRestoreValue = 1;
        // Uses <= so a negative day is also reset to day 1.
        if (playerData.dailyBonusCurrentDay <= 0)
            playerData.dailyBonusCurrentDay = 1;
        if (playerData.savedSeasonalName == null)
            playerData.savedSeasonalName = string.Empty;
        if (playerData.purchasedIAPs == null)
			playerData.purchasedIAPs = new List<IAPPurchaseData>();
        if (playerData.seasonalDailyTasksCompleteClaimed == null)
            playerData.seasonalDailyTasksCompleteClaimed = new List<bool>();
    }

    /// <summary>
    /// Lengthens lists so every index used by the current tables exists. Lists are never trimmed,
    /// and existing entries are kept. SetDefaultPlayerDataValue must run first, because every list
    /// here is read without a null check.
    /// </summary>
    public static void ModifyLoadedVariables(PlayerData playerData)
    {
        // newer version with more items in decorations
        while (playerData.decorItemBought.Count < DecorManager.TOTAL_DECOR_COUNT)
        {
            // Only decorItemBought's length drives this loop, and all four decor lists grow
            // together, which keeps them the same length. Example: 100 saved entries with
            // TOTAL_DECOR_COUNT 105 add five zeros to each list.
            playerData.decorItemBought.Add(0);
            playerData.decorItemBlueprintBought.Add(0);
            playerData.decorItemLevel.Add(0);
            playerData.decorItemUnlocked.Add(0);
        }
        // For each decor that IsDecorHasDefault reports, SetBinaryIntValue with 0 is applied to
        // bought, blueprint and unlocked whenever TestBinaryIntValue finds 0 unset in bought.
        // Entries that already pass the test are left alone.
        for (int i = 0; i < DecorManager.TOTAL_DECOR_COUNT; i++)
        {
            if (DecorManager.IsDecorHasDefault(i) && !Utilities.TestBinaryIntValue(playerData.decorItemBought[i], 0))
            {
                playerData.decorItemBought[i] = Utilities.SetBinaryIntValue(playerData.decorItemBought[i], 0);
                playerData.decorItemBlueprintBought[i] = Utilities.SetBinaryIntValue(playerData.decorItemBlueprintBought[i], 0);
                playerData.decorItemUnlocked[i] = Utilities.SetBinaryIntValue(playerData.decorItemUnlocked[i], 0);
            }
        }
        // new maps added
        while (playerData.sceneCurrentGameMode.Count < SceneInfo.Instance.Rows.Count)
        {
            // Padded mode and set names are empty strings, while lists created in
            // SetDefaultPlayerDataValue start with null entries, so readers can meet either.
            playerData.sceneCurrentGameMode.Add(string.Empty);
        }
        while (playerData.sceneCurrentGameModeChallenging.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneCurrentGameModeChallenging.Add(string.Empty);
        }
        while (playerData.sceneLastSetUsed.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneLastSetUsed.Add(string.Empty);
        }
        while (playerData.sceneLastSetUsedChallenging.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneLastSetUsedChallenging.Add(string.Empty);
        }
        while (playerData.sceneCurrentStars.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneCurrentStars.Add(0);
        }
        while (playerData.sceneUnlocked.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneUnlocked.Add(false);
        }
        while (playerData.sceneCurrentLevel.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneCurrentLevel.Add(0);
        }
        while (playerData.sceneLastPlayedMode.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneLastPlayedMode.Add(0);
        }
        while (playerData.sceneLastPlayedModeChallenging.Count < SceneInfo.Instance.Rows.Count)
        {
            playerData.sceneLastPlayedModeChallenging.Add(0);
        }
        // Null slots stand for empty working chests. Padding up to WORKING_CHEST_CAPACITY lets
        // code index workingChests directly up to capacity-1, as the chest conversion below does.
        while (playerData.workingChests.Count < ChestManager.WORKING_CHEST_CAPACITY)
        {
            playerData.workingChests.Add(null);
        }
        // new pets added
        while (playerData.catCostumeLevel.Count < CatCharacterController.TOTAL_CATEGORY)
        {
            // New categories get an empty piece list here. The next loop fills it with
            // TOTAL_DRESSUP_VARIATION zeros, along with any short existing lists.
            playerData.catCostumeLevel.Add(0);
            playerData.catCostumeBought.Add(0);
            playerData.catCostumePieceStatus.Add(new List<int>());
        }
        for (int i = 0; i < CatCharacterController.TOTAL_CATEGORY; i++)
        {
            while (playerData.catCostumePieceStatus[i].Count < CatCharacterController.TOTAL_DRESSUP_VARIATION)
            {
                playerData.catCostumePieceStatus[i].Add(0);
            }
        }
        while (playerData.lastNPCRowID.Count < NPCManager.NPC_COUNT)
        {
            playerData.lastNPCRowID.Add(0);
        }
        while (playerData.dialogueShowed.Count < DialogueEventData.Instance.Rows.Count)
        {
            playerData.dialogueShowed.Add(false);
        }
    }

    /// <summary>
    /// Replaces the live object with a deep copy of the last snapshot, discarding changes since
    /// Init or since the last write that copied live data. Copying leaves the snapshot itself
    /// untouched for later reverts.
    /// </summary>
    public static void RevertSaveGame()
    {
        _playerData = playerDataNotReversible.DeepCopy();
    }

	#region Migration code

	/// <summary>
	/// Builds a PlayerData from AS3PlayerData. Defaults and padding run first so the index writes
	/// below land on existing slots. Many fields are then replaced by oldData's own list instances,
	/// so defaults and padding run again at the end to fill any of those that are null or short.
	/// Any exception aborts the whole conversion.
	/// </summary>
	private static PlayerData ReadFromOldPlayerData(AS3PlayerData oldData)
	{
		PlayerData newData = new PlayerData();
		SetDefaultPlayerDataValue(newData);
		ModifyLoadedVariables(newData);

        newData.playerName = oldData.playerName;
        newData.petName = oldData.petName;
        newData.HOPlayedCount = oldData.currentLevelArcade;
        newData.sceneLastSetUsed = oldData.lastSetUsed;
        newData.sceneLastSetUsedChallenging = oldData.lastChallengingSet;
        newData.achievementCounter = oldData.achievementCounter;
        newData.achievementState = oldData.achievementState;
        // use original data for decoration
        newData.decorItemLevel = oldData.decorItemLevel;
        newData.decorItemBought = oldData.decorItemBought;
        newData.decorItemBlueprintBought = oldData.decorItemBlueprintBought;
        newData.decorItemUnlocked = oldData.decorItemUnlocked;
        newData.catCostumeBought = oldData.costumeItemBought;
        // A costume gets level+1 when TestBinaryIntValue finds its level in the bought value, and
        // 0 otherwise. Example: level 2 passing the test gives 3.
        for (int i = 0; i < oldData.costumeItemLevel.Count; i++)
        {
            if (Utilities.TestBinaryIntValue(oldData.costumeItemBought[i], oldData.costumeItemLevel[i]))
            {
                newData.catCostumeLevel[i] = oldData.costumeItemLevel[i] + 1;
            }
            else
            {
                newData.catCostumeLevel[i] = 0;
            }
        }
        // cat costume piece logic
        if (oldData.costumePiece.Count == 18)
        {
            // With 18 pieces, three per pet, piece i maps to CatOutfit row i + 2*(i/3), which
            // equals 5*pet + piece. The division is integer division done before FloorToInt.
            // Example: i=4 is pet 1, piece 1, row 6.
            for (int i = 0; i < oldData.costumePiece.Count; i++)
            {
                if (oldData.costumePiece[i] > 0)
                {
                    StorageItem si = new StorageItem();
                    si.type = StorageItemType.PetItem;
                    int count = Mathf.FloorToInt(i / 3) * 2;
                    si.name = CatOutfit.Instance.Rows[i + count]._Name;
                    si.count = oldData.costumePiece[i];
                    si.idx = i + count;
                    newData.storageItems.Add(si);
                }
            }
            for (int i = 0; i < 18; i++)
            {
                // Each status list becomes a bit mask, where true at position j sets bit j.
                // Example: [true, false, true] gives 1 | 4 = 5, stored at [pet i/3][piece i%3].
                int idxPet = i / 3;
                int idx = i % 3;
                int cpieceStatus = 0;
                for (int j = 0; j < oldData.costumePieceStatus[i].status.Count; j++)
                { // its a loop because sizes differ
                    if (oldData.costumePieceStatus[i].status[j]) // do binary test on the position
                        cpieceStatus |= 1 << j;
                }
                newData.catCostumePieceStatus[idxPet][idx] = cpieceStatus;
            }
        }
        else if (oldData.costumePiece.Count == 24)
        {
            // With 24 pieces, four per pet, the row is i + i/4, again 5*pet + piece. Example: i=9
            // is pet 2, piece 1, row 11.
            for (int i = 0; i < oldData.costumePiece.Count; i++)
            {
                if (oldData.costumePiece[i] > 0)
                {
                    StorageItem si = new StorageItem();
                    si.type = StorageItemType.PetItem;
                    int count = Mathf.FloorToInt(i / 4);
                    si.name = CatOutfit.Instance.Rows[i + count]._Name;
                    si.count = oldData.costumePiece[i];
                    si.idx = i + count;
                    newData.storageItems.Add(si);
                }
            }
            for (int i = 0; i < 24; i++)
            {
                int idxPet = i / 4;
                int idx = i % 4;
                int cpieceStatus = 0;
                for (int j = 0; j < oldData.costumePieceStatus[i].status.Count; j++)
                { // its a loop because sizes differ
                    if (oldData.costumePieceStatus[i].status[j]) // do binary test on the position
                        cpieceStatus |= 1 << j;
                }
                newData.catCostumePieceStatus[idxPet][idx] = cpieceStatus;
            }
        }
        else
        {
            // default
            for (int i = 0; i < CatOutfit.Instance.Rows.Count; i++)
            {
                // Otherwise pieces map one to one onto CatOutfit rows, and the statuses fill a 6
                // by 5 grid from 30 entries.
                if (oldData.costumePiece[i] > 0)
                {
                    StorageItem si = new StorageItem();
                    si.type = StorageItemType.PetItem;
                    si.name = CatOutfit.Instance.Rows[i]._Name;
                    si.count = oldData.costumePiece[i];
                    si.idx = i;
                    newData.storageItems.Add(si);
                }
            }
            for (int i = 0; i < 30; i++)
            {
                int idxPet = i / 5;
                int idx = i % 5;
                int cpieceStatus = 0;
                for (int j = 0; j < oldData.costumePieceStatus[i].status.Count; j++)
                { // its a loop because sizes differ
                    if (oldData.costumePieceStatus[i].status[j]) // do binary test on the position
                        cpieceStatus |= 1 << j;
                }
                newData.catCostumePieceStatus[idxPet][idx] = cpieceStatus;
            }
        }
        // quest
        newData.unlockedQuest = new List<int>();
        newData.claimedQuest = new List<int>();
        newData.quests = string.Empty;
        // Quest states are rebuilt as a JSON array of state objects. Old states 0 and 3 add no
        // object. Definitions come from the HM4_Main_Quest text asset in Resources, keyed by quest
        // number.
        JSONNode jNode = JSON.Parse("[]");
        var mainQuestData = UnityEngine.Resources.Load<TextAsset>("JSONs/HM4_Main_Quest").text;
        var questList = MainQuestReader.GenerateQuestListFromText(mainQuestData);
        for (int i = 0; i < oldData.questState.Count; i++)
        {
            // questState is zero-based while quest numbers start at 1, so questState[0] is quest
            // 1. Numbers missing from the definitions are skipped entirely.
            int no = i + 1;
            if (!questList.ContainsKey(no))
                continue;
            int state = oldData.questState[i];
            switch (state)
            {
                case 3: // finished quest, since its finished and it's state, no need to push any data
                    newData.unlockedQuest.Add(no);
                    newData.claimedQuest.Add(no);
                    break;
                case 1: // idle
                case 2: // new, unread
                    newData.unlockedQuest.Add(no);
                    JSONNode jQuestData = JSON.Parse(questList[no]);
                    JSONNode jQuestState = JSON.Parse("{}");
                    jQuestState["no"] = jQuestData["no"];
                    jQuestState["questName"] = jQuestData["questName"];
                    if (state == 2) 
                        jQuestState["state"] = (int)Elvevan.HM4.QuestSystem.Quest.QuestState.ACTIVE_NOT_READ;
                    else if (state == 1)
                    {
                        // newQuest is checked for the zero-based index i, not the quest number.
                        if (oldData.newQuest.Contains(i))
                            jQuestState["state"] = (int)Elvevan.HM4.QuestSystem.Quest.QuestState.ACTIVE_NOT_READ;
                        else
                            jQuestState["state"] = (int)Elvevan.HM4.QuestSystem.Quest.QuestState.ACTIVE_AND_READ;
                    }
                    // Each task in the definition gets its label copied. Progress comes from
                    // questCount for IProgressSetForQuestTask tasks and from item counts for
                    // grouped tasks.
                    for (int j = 0; j < jQuestData["tasks"].Count; j++)
                    {
                        string taskName = (string)jQuestData["tasks"][j]["label"];
                        jQuestState["tasks"][j]["label"] = taskName;
                        var task = MainQuestReader.CreateTask(jQuestData["tasks"][j]);
                        if (task is IProgressSetForQuestTask)
                        {
                            try
                            {
                                // The label's QuestTaskLabel value indexes questCount. Any
                                // exception while parsing the label or indexing the list is
                                // caught, which logs an error and sets progress to 0.
                                int taskTarget = (int)Utilities.ParseEnum<QuestTaskLabel>(taskName);
                                int taskProgress = oldData.questCount[taskTarget];
                                jQuestState["tasks"][j]["progress"] = taskProgress;
                            }
                            catch
                            {
                                Debug.LogError("SaveManager.ReadFromOldPlayerData() : Retrieving progress for Quest error. Quest no : " + (string)jQuestState["no"] + " with task label " + taskName + ". Progress will be set to 0");
                                jQuestState["tasks"][j]["progress"] = 0;
                            }
                        }
                        else if (task is IGroupedQuestTask)
                        {
                            var groupedTask = (IGroupedQuestTask)task;
                            var innerTasks = groupedTask.GetTasks();
                            foreach (var innerTask in innerTasks)
                            {
                                if (innerTask is ItemCollectionFindQuestTask)
                                {
                                    // The inner task's position pairs it with the items entry at
                                    // the same index in the JSON. The item name, passed through
                                    // RemoveSpacesAndAposthropes, is parsed as an ItemID to index
                                    // itemsMaterial. Craft tasks below use ItemCollectionID and
                                    // itemsCollection instead.
                                    int idx = innerTasks.IndexOf(innerTask);
                                    string itemName = (string)jQuestData["tasks"][j]["items"][idx]["name"];
                                    int targetItemId = (int)Utilities.ParseEnum<ItemID>(Utilities.RemoveSpacesAndAposthropes(itemName));
                                    int progress = oldData.itemsMaterial[targetItemId];
                                    jQuestState["tasks"][j]["items"][idx]["name"] = itemName;
                                    jQuestState["tasks"][j]["items"][idx]["progress"] = progress;
                                }
                                else if (innerTask is ItemCollectionCraftQuestTask)
                                {
                                    int idx = innerTasks.IndexOf(innerTask);
                                    string itemName = (string)jQuestData["tasks"][j]["items"][idx]["name"];
                                    int targetItemId = (int)Utilities.ParseEnum<ItemCollectionID>(Utilities.RemoveSpacesAndAposthropes(itemName));
                                    int progress = oldData.itemsCollection[targetItemId];
                                    jQuestState["tasks"][j]["items"][idx]["name"] = itemName;
                                    jQuestState["tasks"][j]["items"][idx]["progress"] = progress;
                                }
                            }
                        }
                    }
                    jNode.Add(jQuestState);
                    break;
                case 0: // locked
                    break;
            }
        }
        // The finished array is stored as text through JSONNode.ToString.
        newData.quests = jNode.ToString();
        newData.totalCoins = (int)oldData.totalCoins;
        newData.totalGems = oldData.totalGems;
        // storage
        for (int i = 0; i < oldData.currentAmulet.Count; i++)
        {
            // Each positive amulet count becomes a storage item. Its row is the BoosterData row
            // whose _Idx equals the old index, and it is typed Hint when _Type is "helper",
            // otherwise Booster.
            if (oldData.currentAmulet[i] > 0)
            {
                StorageItem si = new StorageItem();
                var bdr = BoosterData.Instance.Rows.FirstOrDefault(data => data._Idx == i);
                si.type = (bdr._Type == "helper") ? StorageItemType.Hint : StorageItemType.Booster;
                si.name = bdr._Name;
                si.count = oldData.currentAmulet[i];
                si.idx = i;
                newData.storageItems.Add(si);
            }
        }
        // pending amulets
        oldData.inUsedAmulet.ForEach((boosterIdx) =>
        {
            // inUsedAmulet values are cast straight to AmuletID, keeping their order.
            newData.pendingAmulets.Add((AmuletID)boosterIdx);
        });

        // Each of the five material totals becomes one Material storage item, only when positive,
        // named and indexed by its MaterialType.
        if (oldData.totalLumber > 0)
        {
            newData.storageItems.Add(new StorageItem()
            {
                type = StorageItemType.Material,
                name = MaterialType.Lumber.ToString(),
                count = oldData.totalLumber,
                idx = (int)MaterialType.Lumber
            });
        }
        if (oldData.totalBrick > 0)
        {
            newData.storageItems.Add(new StorageItem()
            {
                type = StorageItemType.Material,
                name = MaterialType.Brick.ToString(),
                count = oldData.totalBrick,
                idx = (int)MaterialType.Brick
            });
        }
        if (oldData.totalNail > 0)
        {
            newData.storageItems.Add(new StorageItem()
            {
                type = StorageItemType.Material,
                name = MaterialType.Nails.ToString(),
                count = oldData.totalNail,
                idx = (int)MaterialType.Nails
            });
        }
        if (oldData.totalPaint > 0)
        {
            newData.storageItems.Add(new StorageItem()
            {
                type = StorageItemType.Material,
                name = MaterialType.Paint.ToString(),
                count = oldData.totalPaint,
                idx = (int)MaterialType.Paint
            });
        }
        if (oldData.totalIron > 0)
        {
            newData.storageItems.Add(new StorageItem()
            {
                type = StorageItemType.Material,
                name = MaterialType.Iron.ToString(),
                count = oldData.totalIron,
                idx = (int)MaterialType.Iron
            });
        }
        newData.totalHoneyCollected = oldData.totalHoneyCollected;
        // chests
        for (int i = 0; i < oldData.currentChest.Count; i++)
        {
            // The level is the single character after "level:" in the preset. TryParse leaves 0
            // when that character is not a digit, and an empty preset also keeps 0. Example: a
            // preset containing "level:3" gives level 3.
            int level = 0;
            if (!string.IsNullOrEmpty(oldData.chestPreset[i]))
            {
                var preset = oldData.chestPreset[i];
                int.TryParse(preset.Substring(preset.IndexOf("level:") + 6, 1), out level);
            }
            newData.currentChests.Add(new ChestData()
            {
                id = (ChestID)oldData.currentChest[i],
                level = level
            });
        }
        for (int i = 0; i < oldData.workingChestLevel.Count; i++)
        {
            int level = 0;
            // Working-chest presets start at chestPreset index 7, so slot i reads entry 7+i.
            if (!string.IsNullOrEmpty(oldData.chestPreset[7 + i]))
            {
                var presetData = oldData.chestPreset[7 + i];
                int.TryParse(presetData.Substring(presetData.IndexOf("level:") + 6, 1), out level);
            }
            // A worker status of 0 leaves the padded null slot. 1 fills the slot, and any value
            // above 1 also marks it opened; for example, status 2 gives isOpened true.
            if (oldData.chestWorkerStatus[i] > 0)
            {
                newData.workingChests[i] = new WorkingChestData()
                {
                    chest = new ChestData()
                    {
                        id = (ChestID)oldData.workingChestLevel[i],
                        level = level
                    },
                    isOpened = oldData.chestWorkerStatus[i] > 1
                };
            }
        }
        // daily bonus
        if (oldData.questState[15] > 0)
        {
            System.DateTime lastPlayedDailyBonus = Utilities.AS3DateToDateTime(oldData.lastPlayedDailyBonus);
            if (oldData.dailyBonusAvailable)
            {
                lastPlayedDailyBonus = lastPlayedDailyBonus.AddDays(-1);
            }
            newData.cooldowns.Add(new CooldownData()
            {
                id = CooldownID.DailyBonus,
                startDate = lastPlayedDailyBonus,
                duration = -1
            });
            newData.dailyBonusCurrentDay = oldData.dailyDay;
            // Skipped days are stored shifted up by one, so an old 0 becomes 1.
            oldData.skippedDailyDay.ForEach((day) =>
            {
                newData.skippedDailyBonusDays.Add(day + 1);
            });
        }
        // energy and ticket
        float energyRestoration = 3;
        // Without VIP the energy cooldown lasts 3. With VIP, the VIPData row at vipLevel-1 gives
        // _EnergyRestoreRate divided by 60. Example: vipLevel 2 reads Rows[1], and a rate of 120
        // gives 2.
        if (oldData.vipLevel > 0)
        {
            energyRestoration = VIPData.Instance.Rows[oldData.vipLevel - 1]._EnergyRestoreRate / 60f;
        }
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.Energy,
            startDate = Utilities.AS3DateToDateTime(oldData.lastEnergyRefill, true),
            duration = energyRestoration
        });
		System.DateTime ticketResetTime = Utilities.AS3DateToDateTime(oldData.lastTicketRefill, true);
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.Ticket,
            startDate = ticketResetTime,
            duration = 180
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.SocialEnergy,
            startDate = Utilities.AS3DateToDateTime(oldData.lastSocialEnergyRefill, true),
            duration = 5 // minutes
        });
        // checkin reward
        if (oldData.freeGemStatus.Count > 0)
        {
            var startCheckInDate = Utilities.AS3DateToDateTime(oldData.startFreeGemDate);
            var dateDiff = System.DateTime.UtcNow.Subtract(startCheckInDate);
            if (dateDiff.TotalDays < 8) // do not give one if its more than 7 days 
            {
                int i = 0;
                int claimedCount = 0;
                // claimedCount is one past the last positive status, found by scanning from the
                // end. Example: [1,1,0,1,0,0,0] gives 4, and a list with no positive entry gives
                // 0.
                for (i = (oldData.freeGemStatus.Count - 1); i >= 0; i--)
                {
                    if (oldData.freeGemStatus[i] > 0)
                    {
                        claimedCount = i + 1;
                        break;
                    }
                }
                newData.checkInRewards.Add(new CheckInRewardData()
                {
                    startDate = startCheckInDate,
                    totalDays = 7,
                    rewards = new List<string>(new string[] { "10 gem" }),
                    totalDaysClaimed = claimedCount
                });
            }
        }
        newData.firstDayPlayed = Utilities.AS3DateToDateTime(oldData.FirstDaysPlayed);
        newData.lastTimePlayed = Utilities.AS3DateToDateTime(oldData.lastTimePlayed);
        // limited booster
        if (oldData.limitedBoosterBought.Count > 0 && oldData.limitedBoosterBought[0] > 0)
        {
            // Bought counts at index 0 and 1 become daily limited items with limits 1 and 5. The
            // length checks let shorter lists through.
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.ExpressPass2.ToString(),
                count = oldData.limitedBoosterBought[0],
                type = LimitedItemType.Daily,
                limit = 1
            });
        }
        if (oldData.limitedBoosterBought.Count > 1 && oldData.limitedBoosterBought[1] > 0)
        {
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.RegularPass.ToString(),
                count = oldData.limitedBoosterBought[1],
                type = LimitedItemType.Daily,
                limit = 5
            });
        }
        newData.consecutiveDailyLogin = oldData.consecutiveDailyLogin;
        newData.catOwned = oldData.catOwned;
        // dialogueShowed takes the tutorialShowed list instance itself, so the later
        // tutorialShowed reads use the same list.
        newData.dialogueShowed = oldData.tutorialShowed;
        // hidden hidden
        newData.sceneLastPlayedMode = oldData.lastPlayedMode;
        newData.sceneLastPlayedModeChallenging = oldData.lastPlayedChallengingMode;
        // The mode lists assigned above share instances with oldData, so these writes also change
        // oldData's lists. A scene is adjusted when its stars are below score/100 in integer
        // division. Example: stars 2 and score 350 give 2 < 3, so sceneLastPlayedMode[i] becomes
        // Rows[2]._HOGameMode.Count. Stars of 5 or more set the challenging mode from row stars+1.
        for (int i = 0; i < oldData.lastPlayedMode.Count; i++)
        {
            if (oldData.sceneCurrentStars[i] < (oldData.sceneCurrentScore[i] / 100))
            {
                if (oldData.sceneCurrentStars[i] < 5)
                {
                    newData.sceneLastPlayedMode[i] = SceneStarData.Instance.Rows[oldData.sceneCurrentStars[i]]._HOGameMode.Count;
                }
                else
                {
                    newData.sceneLastPlayedModeChallenging[i] = SceneStarData.Instance.Rows[oldData.sceneCurrentStars[i] + 1]._HOGameMode.Count;
                }
            }
        }
        newData.sceneCurrentGameMode = oldData.currentGameMode;
        newData.sceneCurrentGameModeChallenging = oldData.currentChallengingGameMode;
        newData.miniGameMode = (oldData.minigameRelaxMode) ? 0 : 1;
        newData.playerLevel = oldData.playerLevel;
        newData.socialLevel = oldData.socialLevel;
        newData.experience = oldData.experience;
        newData.energy = oldData.energy;
        newData.socialEnergy = oldData.socialEnergy;
        newData.socialExp = oldData.socialExp;
        // Social levels 1 to 11 take _Stamina from SocialLevel row socialLevel-1, and any other
        // level gets 10. Example: level 3 reads Rows[2].
        if (oldData.socialLevel > 0 && oldData.socialLevel < 12)
        {
            newData.maxSocialEnergy = SocialLevel.Instance.Rows[oldData.socialLevel - 1]._Stamina;
        }
        else
        {
            newData.maxSocialEnergy = 10;
        }
        newData.totalLogoCollected = oldData.currentCardLogoCollected;
        // Accumulated experience is added only below player level 80, while accumulated energy is
        // always added.
        if (oldData.playerLevel < 80)
        {
            newData.experience += oldData.accumulatedExp;
        }
        newData.energy += oldData.accumulatedEnergy;
        newData.currentTicket = oldData.currentTicket;
        // special offers
        if(oldData.lastSpecialDealID >= 0)
        {
            // Offers 1 to 3 are added up to lastSpecialDealID + 1. The offer matching that id gets
            // lastStartedSpecialDeal as lastShown and a bought count of 1 if accepted; earlier
            // offers get MinValue and 0. Example: id 1 adds offer 1 with MinValue and offer 2 with
            // the start date, while a negative id adds none.
            System.DateTime lastShownZero;
            int boughtCountZero = 0;
            if (oldData.lastSpecialDealID == 0)
            {
                lastShownZero = Utilities.AS3DateToDateTime(oldData.lastStartedSpecialDeal, true);
                if (oldData.specialDealAccepted)
                    boughtCountZero += 1;
            }
            else
                lastShownZero = System.DateTime.MinValue;
            newData.specialOffers.Add(new SpecialOffer()
            {
                offerID = 1,
                lastShown = lastShownZero,
                boughtCount = boughtCountZero
            });
        }
        if(oldData.lastSpecialDealID >= 1)
        {
            System.DateTime lastShownZero;
            int boughtCountZero = 0;
            if (oldData.lastSpecialDealID == 1)
            {
                lastShownZero = Utilities.AS3DateToDateTime(oldData.lastStartedSpecialDeal, true);
                if (oldData.specialDealAccepted)
                    boughtCountZero += 1;
            }
            else
                lastShownZero = System.DateTime.MinValue;
            newData.specialOffers.Add(new SpecialOffer()
            {
                offerID = 2,
                lastShown = lastShownZero,
                boughtCount = boughtCountZero
            });
        }
        if (oldData.lastSpecialDealID >= 2)
        {
            System.DateTime lastShownZero;
            int boughtCountZero = 0;
            if (oldData.lastSpecialDealID == 2)
            {
                lastShownZero = Utilities.AS3DateToDateTime(oldData.lastStartedSpecialDeal, true);
                if (oldData.specialDealAccepted)
                    boughtCountZero += 1;
            }
            else
                lastShownZero = System.DateTime.MinValue;
            newData.specialOffers.Add(new SpecialOffer()
            {
                offerID = 3,
                lastShown = lastShownZero,
                boughtCount = boughtCountZero
            });
        }
        if(oldData.promoIAP != null && oldData.promoIAP.Count > 0)
        {
            // promoIAP entries 0 to 3 become offers 4 to 7 when their date passes the year check.
            // lastShown is moved back by _Duration hours, taken from the first SpecialOfferData
            // row with that offer id and a non-empty _ButtonID. Example: a duration of 24 turns
            // noon into noon of the previous day.
            System.DateTime lastDateZero = Utilities.AS3DateToDateTime(oldData.promoIAP[0], true);
            if (lastDateZero.Year > 2010) 
            {
                var data = SpecialOfferData.Instance.Rows.FirstOrDefault(data_data => data_data._OfferID == 4 && !string.IsNullOrEmpty(data_data._ButtonID));
                newData.specialOffers.Add(new SpecialOffer()
                {
                    offerID = 4,
                    lastShown = lastDateZero.AddHours(-data._Duration),
                    boughtCount = 0
                });
            }

        }
        if (oldData.promoIAP != null && oldData.promoIAP.Count > 1)
        {
            System.DateTime lastDateZero = Utilities.AS3DateToDateTime(oldData.promoIAP[1], true);
            if (lastDateZero.Year > 2010)
            {
                var data = SpecialOfferData.Instance.Rows.FirstOrDefault(data_data => data_data._OfferID == 5 && !string.IsNullOrEmpty(data_data._ButtonID));
                newData.specialOffers.Add(new SpecialOffer()
                {
                    offerID = 5,
                    lastShown = lastDateZero.AddHours(-data._Duration),
                    boughtCount = 0
                });
            }
        }
        if (oldData.promoIAP != null && oldData.promoIAP.Count > 2)
        {
            System.DateTime lastDateZero = Utilities.AS3DateToDateTime(oldData.promoIAP[2], true);
            if (lastDateZero.Year > 2010)
            {
                var data = SpecialOfferData.Instance.Rows.FirstOrDefault(data_data => data_data._OfferID == 6 && !string.IsNullOrEmpty(data_data._ButtonID));
                newData.specialOffers.Add(new SpecialOffer()
                {
                    offerID = 6,
                    lastShown = lastDateZero.AddHours(-data._Duration),
                    boughtCount = 0
                });
            }
        }
        if (oldData.promoIAP != null && oldData.promoIAP.Count > 3)
        {
            System.DateTime lastDateZero = Utilities.AS3DateToDateTime(oldData.promoIAP[3], true);
            if (lastDateZero.Year > 2010)
            {
                var data = SpecialOfferData.Instance.Rows.FirstOrDefault(data_data => data_data._OfferID == 7 && !string.IsNullOrEmpty(data_data._ButtonID));
                newData.specialOffers.Add(new SpecialOffer()
                {
                    offerID = 7,
                    lastShown = lastDateZero.AddHours(-data._Duration),
                    boughtCount = 0
                });
            }
        }
        // event storage items
        for (int i = 0; i < oldData.eventItems.Count; i++)
        {
            // Names come from AddSpacesToSentence over the EventItemID name, and idx keeps the old
            // position.
            if (oldData.eventItems[i] > 0)
            {
                StorageItem si = new StorageItem();
                si.type = StorageItemType.EventItem;
                si.name = Utilities.AddSpacesToSentence(((EventItemID)i).ToString());
                si.count = oldData.eventItems[i];
                si.idx = i;
                newData.storageItems.Add(si);
            }
        }
        // show mini game tutorial on top of main one
        if (oldData.tutorialShowed[5])
        {   // material
            newData.shownNotifs.Add(NotificationsID.MG_Material);
        }
        if (oldData.questState[28] > 0)
        {   // honey booster
            newData.shownNotifs.Add(NotificationsID.MG_Honey);
        }
        if(oldData.questState[42] > 0)
        {
            // solitaire booster
            newData.shownNotifs.Add(NotificationsID.MG_Solitaire);
        }
        // Both thresholds are inclusive, so exactly 20 stars or 50 arcade levels already count.
        if(oldData.totalStarGained >= 20)
        {
            // onet booster
            newData.shownNotifs.Add(NotificationsID.MG_Onet);
        }
        if(oldData.currentLevelArcade >= 50)
        {
            // coin booster
            newData.shownNotifs.Add(NotificationsID.MG_DropCoin);
        }
        // scenes
        newData.sceneUnlocked = oldData.sceneUnlocked;
        // Positive material counts become WishlistItem entries and positive collection counts
        // become ItemCollection entries, each named from its enum and indexed by old position.
        for (int i = 0; i < oldData.itemsMaterial.Count; i++)
        {
            if (oldData.itemsMaterial[i] > 0)
            {
                StorageItem si = new StorageItem();
                si.type = StorageItemType.WishlistItem;
                si.name = Utilities.AddSpacesToSentence(((ItemID)i).ToString());
                si.count = oldData.itemsMaterial[i];
                si.idx = i;
                newData.storageItems.Add(si);
            }
        }
        for (int i = 0; i < oldData.itemsCollection.Count; i++)
        {
            if (oldData.itemsCollection[i] > 0)
            {
                StorageItem si = new StorageItem();
                si.type = StorageItemType.ItemCollection;
                si.name = Utilities.AddSpacesToSentence(((ItemCollectionID)i).ToString());
                si.count = oldData.itemsCollection[i];
                si.idx = i;
                newData.storageItems.Add(si);
            }
        }
        // Stars are copied element by element, bounded by both lengths, so this list keeps one
        // entry per SceneInfo row, unlike the lists replaced wholesale.
        for (int i = 0; i < SceneInfo.Instance.Rows.Count && i < oldData.sceneCurrentStars.Count; i++)
        {
            newData.sceneCurrentStars[i] = oldData.sceneCurrentStars[i];
        }
        newData.sceneCurrentLevel = oldData.sceneCurrentLevel;
        // Old cooldown entries 6 to 13 feed fixed-duration cooldowns in this order, so the old
        // list needs at least 14 entries. Entries 14 and 15 are read only when present.
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.ManekiNeko,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[6], true),
            duration = 15
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.GraduationCap,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[7], true),
            duration = 30
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.OwlToken,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[8], true),
            duration = 30
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.FairyPendant,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[9], true),
            duration = 30
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.CoinBox,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[10], true),
            duration = 30
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.PhoenixToken,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[11], true),
            duration = 60
        });
        // The refill start is the phoenix cooldown start plus floor((3600 - lastPhoenixRefill) /
        // 60) minutes. Example: 1500 leaves 2100 s, or 35 minutes. A value above 3600 moves the
        // start earlier; 3630 gives -1 minute.
        int pState = oldData.lastPhoenixRefill;
        int pSpawnSeconds = Mathf.FloorToInt(3600) - pState;
        int pSpawnMinutes = Mathf.FloorToInt(pSpawnSeconds / 60f);
        var petCD = newData.cooldowns.FirstOrDefault(data => data.id == CooldownID.PhoenixToken);
        var petStartTime = petCD.startDate;
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.PhoenixTokenRefill,
            startDate = petStartTime.AddMinutes(pSpawnMinutes),
            duration = 1 // small number to trigger cooldown, the data contains minute data
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.SheepToken,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[12], true),
            duration = 30
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.TortoiseToken,
            startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[13], true),
            duration = 120
        });
        // Same calculation as the phoenix refill, but from 7200 seconds. Example:
        // lastTortoiseRefill 600 leaves 6600 s, so the refill starts 110 minutes after the
        // tortoise start.
        int tState = oldData.lastTortoiseRefill;
        int tSpawnSeconds = Mathf.FloorToInt(7200) - tState;
        int tSpawnMinutes = Mathf.FloorToInt(tSpawnSeconds / 60f);
        var turtleCD = newData.cooldowns.FirstOrDefault(data => data.id == CooldownID.TortoiseToken);
        var turtleStartTime = turtleCD.startDate;
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.TortoiseTokenRefill,
            startDate = turtleStartTime.AddMinutes(tSpawnMinutes),
            duration = 1 // small number to trigger cooldown, the data contains minute data
        });
        if (oldData.cooldowns.Count > 14)
        {
            newData.cooldowns.Add(new CooldownData()
            {
                id = CooldownID.FourLeafClover,
                startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[14], true),
                duration = 30
            });
        }
        if (oldData.cooldowns.Count > 15)
        {
            newData.cooldowns.Add(new CooldownData()
            {
                id = CooldownID.UnlimitedEnergy,
                startDate = Utilities.AS3DateToDateTime(oldData.cooldowns[15], true),
                duration = 1440 // 1 day
            });
        }
        // Only opened working chests get a cooldown, dated from that slot's chestCooldown entry
        // and lasting ChestManager.GetOpenDuration of the chest. Slots left null by padding are
        // skipped.
        if (newData.workingChests[0] != null && newData.workingChests[0].isOpened)
        {
            newData.cooldowns.Add(new CooldownData()
            {
                id = CooldownID.Chest1,
                startDate = Utilities.AS3DateToDateTime(oldData.chestCooldown[0]),
                duration = ChestManager.GetOpenDuration(newData.workingChests[0].chest)
            });
        }
        if (newData.workingChests[1] != null && newData.workingChests[1].isOpened)
        {
            newData.cooldowns.Add(new CooldownData()
            {
                id = CooldownID.Chest2,
                startDate = Utilities.AS3DateToDateTime(oldData.chestCooldown[1]),
                duration = ChestManager.GetOpenDuration(newData.workingChests[1].chest)
            });
        }
        if (newData.workingChests[2] != null && newData.workingChests[2].isOpened)
        {
            newData.cooldowns.Add(new CooldownData()
            {
                id = CooldownID.Chest3,
                startDate = Utilities.AS3DateToDateTime(oldData.chestCooldown[2]),
                duration = ChestManager.GetOpenDuration(newData.workingChests[2].chest)
            });
        }
        newData.hideHOInfo = !oldData.showHOInfo;
        newData.onetLevel = oldData.onetLevel;
        // NPC row ids shift up by one, so an old 4 becomes 5.
        for (int i = 0; i < oldData.lastNPCEvent.Count; i++)
        {
            newData.lastNPCRowID[i] = (oldData.lastNPCEvent[i] + 1);
        }
        newData.storageCapacity = oldData.storageCapacity;
        newData.storageCapacityLevel = oldData.storageCapcityLevel;
        newData.facebookID = oldData.facebookID;
        newData.lastSavedToPlayfab = Utilities.AS3DateToDateTime(oldData.lastSavedToPlayfab, true);
        // A future doubleMaterial expiry becomes a cooldown that starts now and lasts the
        // remaining minutes. Example: an expiry 90 minutes ahead gives a duration of 90, while a
        // past or equal expiry adds nothing.
        if (!string.IsNullOrEmpty(oldData.doubleMaterial))
        {
            System.DateTime syncDate = System.DateTime.UtcNow;
            System.DateTime expiryDate = Utilities.AS3DateToDateTime(oldData.doubleMaterial, true);
            if(expiryDate > syncDate)
            {
                double remainingDuration = expiryDate.Subtract(syncDate).TotalMinutes;
                newData.cooldowns.Add(new CooldownData()
                {
                    id = CooldownID.DoubleMaterials,
                    startDate = syncDate,
                    duration = (float)remainingDuration
                });
            }
        }
        newData.totalSpending = (int)oldData.vipExp;
        newData.vipLevel = oldData.vipLevel;
        // monthly iap
        if (!oldData.monthlyIAP[0])
        {
            // Each false monthlyIAP flag adds a monthly limited item whose count already equals
            // its limit of 1, and a true flag adds nothing.
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.MonthlyIAP1.ToString(),
                count = 1,
                type = LimitedItemType.Monthly,
                limit = 1
            });
        }
        if (!oldData.monthlyIAP[1])
        {
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.MonthlyIAP2.ToString(),
                count = 1,
                type = LimitedItemType.Monthly,
                limit = 1
            });
        }
        if (!oldData.monthlyIAP[2])
        {
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.MonthlyIAP3.ToString(),
                count = 1,
                type = LimitedItemType.Monthly,
                limit = 1
            });
        }
        // hint pack
        if (oldData.onceIAP.Contains(15))
        {
            // Each of the three checked onceIAP ids adds a Forever limited item whose count
            // already equals its limit of 1.
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.HintPack1.ToString(),
                count = 1,
                type = LimitedItemType.Forever,
                limit = 1
            });
        }
        if (oldData.onceIAP.Contains(16))
        {
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.HintPack2.ToString(),
                count = 1,
                type = LimitedItemType.Forever,
                limit = 1
            });
        }
        if (oldData.onceIAP.Contains(17))
        {
            newData.limitedItems.Add(new LimitedItem()
            {
                id = LimitedItemID.HintPack3.ToString(),
                count = 1,
                type = LimitedItemType.Forever,
                limit = 1
            });
        }
        newData.totalScore = oldData.totalScore;
        // Every stored outfit id must map to Halloween or Christmas. Any other id throws and
        // aborts the whole conversion, so Init logs the exception and keeps the empty PlayerData.
        // Converted outfits follow the default Normal entry added by the first defaults pass.
        for (int i = 0; i < oldData.emmaOutfit.Count; i++)
        {
            EmmaOutfitID id = EmmaOutfitID.Normal;
            if (oldData.emmaOutfit[i] == 115)
            {
                id = EmmaOutfitID.Halloween;
            }
            else if (oldData.emmaOutfit[i] == 197)
            {
                id = EmmaOutfitID.Christmas;
            }
            if (id == EmmaOutfitID.Normal)
            {
                throw new System.Exception("Emma Outfit ID not found! ID: " + oldData.emmaOutfit[i]);
            }
            newData.emmaOutfits.Add(id);
        }
        {
            // The current outfit uses the same mapping but falls back to Normal instead of
            // throwing.
            EmmaOutfitID id = EmmaOutfitID.Normal;
            if (oldData.emmaCurrentOutfit == 115)
            {
                id = EmmaOutfitID.Halloween;
            }
            else if (oldData.emmaCurrentOutfit == 197)
            {
                id = EmmaOutfitID.Christmas;
            }
            newData.emmaCurrentOutfit = id;
        }
        newData.energyRestoreValue = oldData.energyRestoreValue;
        newData.maxTicket = oldData.maxTicket;
        newData.gameVersion = oldData.gameVersion;
        // Both reset cooldowns start at today's UTC midnight.
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.DailyLimitedReset,
            startDate = System.DateTime.UtcNow.Date,
            duration = -1.0f
        });
        newData.cooldowns.Add(new CooldownData()
        {
            id = CooldownID.MonthlyLimitedReset,
            startDate = System.DateTime.UtcNow.Date,
            duration = -2.0f
        });
        // migration social help item
        StringBuilder socialHelpStringBuilder = new StringBuilder();
        // Each item becomes one JSON object, and objects are joined by ';' with no leading
        // separator. Example: two items give "{...};{...}".
        oldData.socialHelpItem.ForEach((as3SocialHelpItem) =>
        {
            JSONNode node = JSON.Parse("{}");
            node["senderId"] = as3SocialHelpItem.senderId;
            node["date"] = as3SocialHelpItem.date;
            node["senderName"] = as3SocialHelpItem.senderName;
            node["type"] = as3SocialHelpItem.type;
            socialHelpStringBuilder.Append(((socialHelpStringBuilder.Length > 0) ? ";" : string.Empty ) + node.ToString());
        });
        PlayerPrefs.SetString(OLD_PLAYERDATA_SOCIAL_HELP_KEY, socialHelpStringBuilder.ToString());

		// Second pass: lists taken from oldData may be null or shorter than the current tables.
		SetDefaultPlayerDataValue(newData);
		ModifyLoadedVariables(newData);

        return newData;
    }

    /// <summary>
    /// Accepts compressed or plain text: if decompression throws, the input is parsed as JSON
    /// unchanged. Exceptions from JsonUtility or from the conversion are not caught here and reach
    /// Init.
    /// </summary>
    public static PlayerData ReadFromOldPlayerData(string oldData)
    {
        try
        {
            oldData = DecompressStarlingData(oldData);
        }
        catch(System.Exception e)
        {
            if(Debug.isDebugBuild)
                Debug.LogWarning("Decompress error: " + e);
        }
        AS3PlayerData deData = JsonUtility.FromJson<AS3PlayerData>(oldData);
        return ReadFromOldPlayerData(deData);
    }

    /// <summary>
    /// Only the two mute flags are taken from the settings data.
    /// </summary>
    private static void InsertDataFromOldSaveData(PlayerData data, AS3SaveData as3SaveData)
    {
        data.muteMusic = as3SaveData.muteMusic;
        data.muteSound = as3SaveData.muteSound;
    }


    private static void InsertDataFromOldSaveData(PlayerData data, string as3SaveData)
    {
        AS3SaveData deData = JsonUtility.FromJson<AS3SaveData>(as3SaveData);
        InsertDataFromOldSaveData(data, deData);
    }

    /// <summary>
    /// Decodes Base64, reads and drops the first two bytes, then inflates the rest with
    /// DeflateStream and reads it as UTF-8 text.
    /// </summary>
    public static string DecompressStarlingData(string data)
    {
        var starlingMemoryStream = new MemoryStream(System.Convert.FromBase64String(data));
        System.Byte[] f = new System.Byte[2];
        starlingMemoryStream.Read(f, 0, 2);
        var defStarlingData = new Unity.IO.Compression.DeflateStream(starlingMemoryStream, Unity.IO.Compression.CompressionMode.Decompress);
        var extractedStarlingData = new StreamReader(defStarlingData, Encoding.UTF8).ReadToEnd();
        return extractedStarlingData;
    }

	#endregion
}
