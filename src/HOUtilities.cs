/*
 * Provides static helpers for hidden-object rounds. They turn short mode codes into game and
 * search modes, size a round's item count, time limit and money multiplier, and track per-scene
 * mastery in the saved player data. Each scene keeps two parallel sets of progress, chosen by
 * sceneCurrentLevel: 0 selects the first tier and any other value selects the Challenging tier.
 * One shared star count serves both tiers, with the first five stars going to the first tier.
 * GetModeCode reads a per-scene counter to pick the next mode, AddLastPlayedCounter advances that
 * counter after a round and grants a star when a mode row runs out, and IncreaseSceneStar saves
 * and raises the mastery events. The Set methods that write player data save at once.
 */
using Lean.Localization;
using Google2u;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HOUtilities
{
    private static Dictionary<string, int> searchWordScores;


    /// <summary>
    /// Returns -1 for null, empty or "any", and also when nothing matches. Otherwise it returns the
    /// first row index whose internal _Name or translated "scene_N" text equals the argument. N is
    /// one-based, so row 0 is checked against "scene_1". The translation is fetched on every pass,
    /// even when the internal name already matches.
    /// </summary>
    public static int GetHOSceneIdxFromName(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName) || sceneName == "any") { return -1; }
        for (int i = 0; i < SceneInfo.Instance.Rows.Count; ++i)
        {
            var sceneLoc = LeanLocalization.GetTranslationText("scene_" + (i + 1));
            if (SceneInfo.Instance.Rows[i]._Name.Equals(sceneName)) { return i; }
            if (sceneLoc.Equals(sceneName))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Builds the key as scene, set and item joined by underscores, lowercases it and replaces
    /// spaces with underscores before converting and looking it up. For example, "Old Hall", "A"
    /// and "Red Cup" become "old_hall_a_red_cup".
    /// </summary>
    public static string GetItemLocalizationText(string itemName, string sceneName, string sceneSet)
    {
        var locationText = sceneName + "_" + sceneSet + "_" + itemName;
        var returnText = LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(locationText.ToLower().Replace(' ', '_')));
        return returnText;
    }

    /// <summary>
    /// Has no bounds check, so an index outside SceneInfo rows throws.
    /// </summary>
    public static string GetHOSceneNameFromIdx(int sceneIdx)
    {
        return SceneInfo.Instance.Rows[sceneIdx]._Name;
    }

    /// <summary>
    /// Works out how many items a round asks for. The very first round (played count 0) always uses
    /// 5. The scene star is read for the current scene before the mode check, even though only the
    /// non-Memory branch uses it.
    /// </summary>
    public static int GetTotalItems()
    {
        if (HOUtilities.GetHOPlayedCount() == 0)
        {
            return 5;
        }

        var localLevelStar = GetSceneLevelStar(HOGameplayManager.HOSceneIdx);
        if (HOGameplayManager.HOGameMode == HOGameMode.Memory)
        {
            // In story mode, Memory scales with total rounds played: fewer than 35 gives 6, fewer
            // than 65 gives 7, and 65 or more gives 8. Outside story mode, the difficulty decides:
            // Casual 5, Normal 6, anything else 7.
            if (HOGameplayManager.storyMode) { if (HOUtilities.GetHOPlayedCount() < 35) { return 6; } else if (HOUtilities.GetHOPlayedCount() < 65) { return 7; } else return 8; }
            if (HOGameplayManager.HODifficulty == GameDifficulty.Casual) { return 5; } else if (HOGameplayManager.HODifficulty == GameDifficulty.Normal) { return 6; } else { return 7; }
        }
        else
        {
            // Classic Mode
            if (SaveManager.playerData.HOPlayedCount <= 1)
            {
                // A played count of exactly 1 also lands here, because 0 has already returned 5
                // above.
                return 7;
            }
            // Zero means the scene is on its first tier, and any other value means the Challenging
            // tier.
            var currentRepeatCount = SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx];
            if (currentRepeatCount == 0)
            {
                // At 4 or more stars, Difference rounds cap at 12 and other modes at 15. Below
                // that, the count grows by two per star: 0 stars gives 6 and 3 stars gives 12.
                if (localLevelStar >= 4) { if (HOGameplayManager.HOGameMode == HOGameMode.Difference) return 12; else return 15; }
                return 6 + localLevelStar * 2;
            }
            else
            {
                // On the Challenging tier, 4 or more stars gives 16 for Difference and 20
                // otherwise, and 2–3 stars gives 15. 0 or 1 star gives 8 or 10.
                if (localLevelStar >= 4) { if (HOGameplayManager.HOGameMode == HOGameMode.Difference) return 16; else return 20; }
                else if (localLevelStar >= 2) { return 15; }
                else return 8 + localLevelStar * 2;
            }
        }
    }

    /// <summary>
    /// Survival rounds always last 300 seconds whatever the item count.
    /// </summary>
    public static float GetTotalTime(int totalItem)
    {
        if (HOGameplayManager.HOGameMode == HOGameMode.Survival) { return 300f; }

        // The base time steps with item count: up to 10 items gives 100, 11–15 gives 120, and more
        // than that gives 150.
        var time = (totalItem <= 10) ? 100f : (totalItem <= 15) ? 120f : 150f;

        // Only the first matching branch of this chain applies. Search modes are tested before
        // game modes, so a Night round with Word search gets +10, not +20. Express, MultiExpress
        // and Memory only take effect when none of the listed search modes is set.
        if (HOGameplayManager.HOSearchMode == HOSearchMode.Word)
        {
            time += 10f;
        }
        else if (HOGameplayManager.HOSearchMode == HOSearchMode.HalfBaked)
        {
            time += 10f;
        }
        else if (HOGameplayManager.HOSearchMode == HOSearchMode.Mystery)
        {
            time += 10f;
        }
        else if (HOGameplayManager.HOSearchMode == HOSearchMode.Anagram)
        {
            time += 20f;
        }
        else if (HOGameplayManager.HOGameMode == HOGameMode.Night)
        {
            time += 20f;
        }
        else if (HOGameplayManager.HOGameMode == HOGameMode.MagicLens)
        {
            time += 20f;
        }
        else if (HOGameplayManager.HOGameMode == HOGameMode.Difference)
        {
            // Difference subtracts from the base, so 12 items gives 120 − 30 = 90 seconds.
            time -= 30f;
        }
        else if (HOGameplayManager.HOGameMode == HOGameMode.Express) { time = 6f; }
        else if (HOGameplayManager.HOGameMode == HOGameMode.MultiExpress) { time = 30f; }
        else if (HOGameplayManager.HOGameMode == HOGameMode.Memory) { time = totalItem * 10f; }

        return time;
    }




    /// <summary>
    /// Splits a mode code into a game-mode prefix and a search-mode letter, and writes both into
    /// HOGameplayManager. An empty string throws on gamemode[0].
    /// </summary>
    public static void SetGameMode(string gamemode)
    {
        var gamemodeShort = gamemode;

        // A second character that is 'd' or higher (a lowercase letter from d onward) marks a
        // two-letter game code. Uppercase letters sort below 'd', so "CP" gives prefix "C" with
        // 'P' left over, while "Mr" keeps "Mr" whole.
        if (gamemode.Length > 1 && gamemode[1] >= 'd')
        {
            gamemode = gamemode.Substring(0, 2); // First two letters
        }
        else
        {
            gamemode = gamemode[0].ToString(); //First Letter
        }

        HOGameplayManager.HOGameMode = GetHOGameMode(gamemode);

        // When the prefix is the whole code, there is no search letter. The listed codes pass
        // themselves to GetHOSearchMode, which maps "Hi" and "Ne" to their search modes and the
        // rest to Picture by default. Every other bare code uses "P".
        if (gamemodeShort.Length == gamemode.Length)
        {
            if (gamemode == "A" || gamemode == "Mr" || gamemode == "Ni" || gamemode == "Hi" || gamemode == "My" || gamemode == "Ne" || gamemode == "L")
            {
                gamemodeShort = gamemode;
            }
            else
            {
                gamemodeShort = "P";
            }
        }
        else
        {
            // Only the single character right after the prefix is used, so "MW" gives Word search
            // and "CPx" gives "P".
            gamemodeShort = gamemodeShort.Substring(gamemode.Length, 1);
        }
        HOGameplayManager.HOSearchMode = GetHOSearchMode(gamemodeShort);
    }

    /// <summary>
    /// Several codes that are not Classic by name ("A", "Hi", "My", "Ne") still map to Classic.
    /// They differ only in search mode or texture. Any unknown code also falls back to Classic.
    /// </summary>
    public static HOGameMode GetHOGameMode(string mode)
    {
        if (mode == "C" || mode == "A" || mode == "Hi" || mode == "My" || mode == "Ne") return HOGameMode.Classic;
        if (mode == "M") return HOGameMode.Memory;
        if (mode == "B") return HOGameMode.OneByOne;
        if (mode == "H") return HOGameMode.ItemHunt;
        if (mode == "F") return HOGameMode.MemoryFlash;
        if (mode == "E") return HOGameMode.Express;
        if (mode == "Me") return HOGameMode.MultiExpress;
        if (mode == "Cl") return HOGameMode.ClueSearch;
        if (mode == "Pf") return HOGameMode.PuzzleFill;
        if (mode == "D") return HOGameMode.Difference;
        if (mode == "Up") return HOGameMode.UpsideDown;
        if (mode == "Mo") return HOGameMode.Monochrome;
        if (mode == "Mr") return HOGameMode.Mirror;
        if (mode == "Ni") return HOGameMode.Night;
        if (mode == "L") return HOGameMode.MagicLens;
        return HOGameMode.Classic;
    }

    /// <summary>
    /// Takes either a single letter or a whole bare code from SetGameMode. Anything not listed,
    /// including "A", "My", "Mr" and "L", yields Picture.
    /// </summary>
    public static HOSearchMode GetHOSearchMode(string mode)
    {
        if (mode == "P") return HOSearchMode.Picture;
        if (mode == "S") return HOSearchMode.Silhouette;
        if (mode == "T") return HOSearchMode.Tint;
        if (mode == "W") return HOSearchMode.Word;
        if (mode == "Hi") return HOSearchMode.HalfBaked;
        if (mode == "Ne") return HOSearchMode.NegativeFilm;
        return HOSearchMode.Picture;
    }

    /// <summary>
    /// Sums a per-mode base and the decor bonus tier. Game modes with their own case ignore the
    /// search mode. Classic, OneByOne and any other unlisted game mode fall to the default branch.
    /// There, the oneByOneMode flag forces 6, and otherwise the search mode sets the base.
    /// </summary>
    public static float GetMoneyModifier()
    {
        float moneyModifier = 0f;

        switch (HOGameplayManager.HOGameMode)
        {
            case HOGameMode.Express:
                moneyModifier += 6f;
                break;
            case HOGameMode.MultiExpress:
                moneyModifier += 10f;
                break;
            case HOGameMode.Memory:
                moneyModifier += 10f;
                break;
            case HOGameMode.ItemHunt:
                moneyModifier += 5f;
                break;
            case HOGameMode.MemoryFlash:
                moneyModifier += 5f;
                break;
            case HOGameMode.Difference:
                moneyModifier += 6f;
                break;
            case HOGameMode.UpsideDown:
                moneyModifier += 6f;
                break;
            case HOGameMode.Monochrome:
                moneyModifier += 6f;
                break;
            case HOGameMode.ClueSearch:
                moneyModifier += 6f;
                break;
            case HOGameMode.PuzzleFill:
                moneyModifier += 6f;
                break;
            case HOGameMode.Mirror:
                moneyModifier += 4f;
                break;
            case HOGameMode.Night:
                moneyModifier += 6f;
                break;
            case HOGameMode.MagicLens:
                moneyModifier += 6f;
                break;
            default:
                if (HOSystem.oneByOneMode)
                {
                    moneyModifier += 6f;
                    break;
                }
                switch (HOGameplayManager.HOSearchMode)
                {
                    case HOSearchMode.Picture:
                        moneyModifier += 4f;
                        break;
                    case HOSearchMode.Silhouette:
                        moneyModifier += 5f;
                        break;
                    case HOSearchMode.Tint:
                        moneyModifier += 5f;
                        break;
                    case HOSearchMode.Word:
                        moneyModifier += 6f;
                        break;
                    case HOSearchMode.Anagram:
                        moneyModifier += 7f;
                        break;
                    case HOSearchMode.HalfBaked:
                        moneyModifier += 5f;
                        break;
                    case HOSearchMode.Mystery:
                        moneyModifier += 6f;
                        break;
                    case HOSearchMode.NegativeFilm:
                        moneyModifier += 5f;
                        break;
                }
                break;
        }

        // For example, Classic with Word search and 12 bought decor items gives 6 + 0.5 = 6.5.
        moneyModifier += HOUtilities.GetMoneyBonusTier();

        return moneyModifier;
    }

    /// <summary>
    /// Integer division gives one tier for every full five decor items bought, so 14 items give
    /// tier 2. Each tier adds 0.25, rounded to two decimals.
    /// </summary>
    public static float GetMoneyBonusTier()
    {
        var tierDiscovered = Core.Instance.decorManager.GetBoughtDecorCount(false) / 5;

        return (float)Math.Round(tierDiscovered * 0.25f, 2);
    }

    /// <summary>
    /// Picks one of five chance lists from the scene row by the star level for the scene's saved
    /// tier. Levels 0–3 map to lists 1–4, and 4 or higher uses list 5.
    /// </summary>
    public static List<float> GetSceneDropChance(int sceneIdx)
    {
        List<float> drop;
        var localLevelStar = HOUtilities.GetSceneLevelStar(sceneIdx);
        if (localLevelStar == 0)
        {
            drop = SceneInfo.Instance.Rows[sceneIdx]._DropItemChance1;
        }
        else if (localLevelStar == 1)
        {
            drop = SceneInfo.Instance.Rows[sceneIdx]._DropItemChance2;
        }
        else if (localLevelStar == 2)
        {
            drop = SceneInfo.Instance.Rows[sceneIdx]._DropItemChance3;
        }
        else if (localLevelStar == 3)
        {
            drop = SceneInfo.Instance.Rows[sceneIdx]._DropItemChance4;
        }
        else
        {
            drop = SceneInfo.Instance.Rows[sceneIdx]._DropItemChance5;
        }
        return drop;
    }

    /// <summary>
    /// Maps a mode code to a texture name and returns "error" for codes not listed. The switch
    /// matches exact case, so "Cl" and "CS" are separate codes.
    /// </summary>
    public static string GetModeTexture(string mode)
    {
        switch (mode)
        {
            case "A":
            case "My":
            case "CP":
            case "Mo":
            case "Up":
                return "picture_mode";
            case "CS":
                return "silhoutte_mode";
            case "CW":
                return "word_mode";
            case "Mr":
                return "mirror_mode";
            case "Ne":
                return "negative_mode";
            case "L":
                return "lens_mode";
            case "MP":
                return "memory_picture";
            case "Hi":
                return "half_info";
            case "Ni":
                return "night_mode";
            case "MW":
                return "memory_word";
            case "F":
                return "memory_flash";
            case "B":
                return "bonus_mode";
            case "E":
                return "express_mode";
            case "Cl":
                return "clue_search";
            case "H":
                return "item_hunt";
            case "D":
                return "find_difference";
        }

        return "error";
    }

    /// <summary>
    /// Chooses the next mode code for a scene from SceneStarData. The scene's own counter indexes a
    /// row that depends on tier and star level. First-tier rows are indexed by star level, and
    /// Challenging rows by star level plus 6.
    /// </summary>
    public static string GetModeCode(int currentSceneID)
    {
        var localLevelMastery = HOUtilities.GetSceneLevelStar(currentSceneID);

        if (SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0)
        {
            if (localLevelMastery == 5)
            {
                // At 5 stars, every third counter value (3, 6, 9…) returns a random bonus mode.
                // Random.Range with ints excludes the upper bound, so one of the first four
                // entries is used. Counter 0 never takes this path.
                if (SaveManager.playerData.sceneLastPlayedMode[currentSceneID] > 0 && SaveManager.playerData.sceneLastPlayedMode[currentSceneID] % 3 == 0) { return SceneStarData.Instance.GetRow(SceneStarData.rowIds.BonusMode)._HOGameMode[UnityEngine.Random.Range(0, 4)]; }
                else
                {
                    // Wraps the counter back to 0 once it passes the end of the AllGameMode list,
                    // writing the reset into player data without saving.
                    if (SaveManager.playerData.sceneLastPlayedMode[currentSceneID] >= SceneStarData.Instance.GetRow(SceneStarData.rowIds.AllGameMode)._HOGameMode.Count) { SaveManager.playerData.sceneLastPlayedMode[currentSceneID] = 0; }
                    return SceneStarData.Instance.GetRow(SceneStarData.rowIds.AllGameMode)._HOGameMode[SaveManager.playerData.sceneLastPlayedMode[currentSceneID]];
                }
            }
            else
            {
                // When the counter has run past this star's mode list, the BonusMode entry at the
                // star level's index is played instead. AddLastPlayedCounter lets the counter sit
                // exactly at the list length for one round, which makes that round the bonus
                // round.
                if (SaveManager.playerData.sceneLastPlayedMode[currentSceneID] >= SceneStarData.Instance.Rows[localLevelMastery]._HOGameMode.Count) { return SceneStarData.Instance.GetRow(SceneStarData.rowIds.BonusMode)._HOGameMode[localLevelMastery]; }
                return SceneStarData.Instance.Rows[localLevelMastery]._HOGameMode[SaveManager.playerData.sceneLastPlayedMode[currentSceneID]];
            }
        }
        else
        {
            // Mirrors the first-tier logic above using the Challenging counter and the rows offset
            // by 6.
            if (localLevelMastery == 5)
            {
                if (SaveManager.playerData.sceneLastPlayedModeChallenging[currentSceneID] > 0 && SaveManager.playerData.sceneLastPlayedModeChallenging[currentSceneID] % 3 == 0) { return SceneStarData.Instance.GetRow(SceneStarData.rowIds.BonusMode)._HOGameMode[UnityEngine.Random.Range(0, 4)]; }
                else
                {
                    if (SaveManager.playerData.sceneLastPlayedModeChallenging[currentSceneID] >= SceneStarData.Instance.GetRow(SceneStarData.rowIds.AllGameMode)._HOGameMode.Count) { SaveManager.playerData.sceneLastPlayedModeChallenging[currentSceneID] = 0; }
                    return SceneStarData.Instance.GetRow(SceneStarData.rowIds.AllGameMode)._HOGameMode[SaveManager.playerData.sceneLastPlayedModeChallenging[currentSceneID]];
                }
            }
            else
            {
                if (SaveManager.playerData.sceneLastPlayedModeChallenging[currentSceneID] >= SceneStarData.Instance.Rows[localLevelMastery + 6]._HOGameMode.Count) { return SceneStarData.Instance.GetRow(SceneStarData.rowIds.BonusMode)._HOGameMode[localLevelMastery]; }
                return SceneStarData.Instance.Rows[localLevelMastery + 6]._HOGameMode[SaveManager.playerData.sceneLastPlayedModeChallenging[currentSceneID]];
            }
        }
    }

    /// <summary>
    /// Converts the shared star count into stars for the scene's current tier. The first tier caps
    /// at 5, and the Challenging tier counts only stars above 5, so 7 stars on the Challenging tier
    /// gives 2. Passing allModes returns the raw total.
    /// </summary>
    public static int GetSceneLevelStar(int sceneIdx, bool allModes = false)
    {
        var currentStar = SaveManager.playerData.sceneCurrentStars[sceneIdx];

        if (allModes) return currentStar;

        if (SaveManager.playerData.sceneCurrentLevel[sceneIdx] == 0)
        {
            return Mathf.Min(currentStar, 5);
        }
        else
        {
            return Mathf.Max(currentStar - 5, 0);
        }
    }

    /// <summary>
    /// Sums every scene's first-tier stars when difficulty is 0. Any other value sums only the
    /// stars above 5 in each scene.
    /// </summary>
    public static int GetGlobalLevelStar(int difficulty = 0)
    {
        var total = 0;

        for (int i = 0; i < SaveManager.playerData.sceneCurrentStars.Count; i++)
        {
            if(difficulty == 0)
            {
                total += Mathf.Min(SaveManager.playerData.sceneCurrentStars[i], 5);
            }
            else
            {
                total += Mathf.Max(SaveManager.playerData.sceneCurrentStars[i] - 5, 0);
            }
        }

        return total;
    }

    public static int GetLastPlayedCounter(int sceneID)
    {
        if (SaveManager.playerData.sceneCurrentLevel[sceneID] == 0)
        {
            return SaveManager.playerData.sceneLastPlayedMode[sceneID];
        }
        else
        {
            return SaveManager.playerData.sceneLastPlayedModeChallenging[sceneID];
        }
    }

    public static bool justAddedMasteryStar = false;
    /// <summary>
    /// Advances the scene's mode counter after a round and reports whether a star was earned. The
    /// result is also kept in justAddedMasteryStar until the next call.
    /// </summary>
    public static bool AddLastPlayedCounter(int sceneID)
    {
        var localLevelMastery = HOUtilities.GetSceneLevelStar(sceneID);
        var increaseSceneMastery = false;

        if (SaveManager.playerData.sceneCurrentLevel[sceneID] == 0)
        {
            SaveManager.playerData.sceneLastPlayedMode[sceneID]++;
            // At 5 or more stars, the counter only cycles through AllGameMode and never grants a
            // star. Below 5 stars, the check is strictly greater than the list length. With 3
            // modes, counters 0–2 play them, 3 plays the bonus mode, and the increment to 4 resets
            // to 0 and grants a star.
            if (localLevelMastery >= 5) { if (SaveManager.playerData.sceneLastPlayedMode[sceneID] >= SceneStarData.Instance.GetRow(SceneStarData.rowIds.AllGameMode)._HOGameMode.Count) { SaveManager.playerData.sceneLastPlayedMode[sceneID] = 0; } }
            else { if (SaveManager.playerData.sceneLastPlayedMode[sceneID] > Google2u.SceneStarData.Instance.Rows[localLevelMastery]._HOGameMode.Count) { SaveManager.playerData.sceneLastPlayedMode[sceneID] = 0; increaseSceneMastery = true; } }
        }
        else
        {
            SaveManager.playerData.sceneLastPlayedModeChallenging[sceneID]++;
            if (localLevelMastery >= 5) { if (SaveManager.playerData.sceneLastPlayedModeChallenging[sceneID] >= SceneStarData.Instance.GetRow(SceneStarData.rowIds.AllGameMode)._HOGameMode.Count) { SaveManager.playerData.sceneLastPlayedModeChallenging[sceneID] = 0; } }
            else { if (SaveManager.playerData.sceneLastPlayedModeChallenging[sceneID] > Google2u.SceneStarData.Instance.Rows[localLevelMastery + 6]._HOGameMode.Count) { SaveManager.playerData.sceneLastPlayedModeChallenging[sceneID] = 0; increaseSceneMastery = true; } }
        }

        if (increaseSceneMastery)
        {
            IncreaseSceneStar(sceneID);
        }
        // Saves even when nothing else changed, so the counter increment is always persisted.
        justAddedMasteryStar = increaseSceneMastery;
        SaveManager.SaveGame(true);
        return increaseSceneMastery;
    }

    /// <summary>
    /// Overwrites the counter for the scene's current tier and saves. The default value 0 restarts
    /// that tier's mode cycle.
    /// </summary>
    public static void SetLastPlayedCounter(int sceneID, int value = 0)
    {
        if (SaveManager.playerData.sceneCurrentLevel[sceneID] == 0)
        {
            SaveManager.playerData.sceneLastPlayedMode[sceneID] = value;
        }
        else
        {
            SaveManager.playerData.sceneLastPlayedModeChallenging[sceneID] = value;
        }
        SaveManager.SaveGame(true);
    }


    public static void SetCurrentPlayedGameMode(int sceneID, string value)
    {
        if (SaveManager.playerData.sceneCurrentLevel[sceneID] == 0)
        {
            SaveManager.playerData.sceneCurrentGameMode[sceneID] = value;
        }
        else
        {
            SaveManager.playerData.sceneCurrentGameModeChallenging[sceneID] = value;
        }
        SaveManager.SaveGame(true);
    }

    public static string GetCurrentPlayedGameMode(int sceneID)
    {
        if (SaveManager.playerData.sceneCurrentLevel[sceneID] == 0)
        {
            return SaveManager.playerData.sceneCurrentGameMode[sceneID];
        }
        else
        {
            return SaveManager.playerData.sceneCurrentGameModeChallenging[sceneID];
        }
    }



    /// <summary>
    /// Gives 1 for stars below the current level. Every star at or above it gets the same fraction:
    /// counter divided by the mode count of the current row. For example, a counter of 2 over 4
    /// modes gives 0.5. The row offset of 6 is added only when sceneCurrentLevel is exactly 1.
    /// </summary>
    public static float GetStarFillAmount(int sceneIdx, int starIdx)
    {
        var localStarLevel = HOUtilities.GetSceneLevelStar(sceneIdx);
        var temp = 0;
        if (SaveManager.playerData.sceneCurrentLevel[sceneIdx] == 1) { temp += 6; }

        if (starIdx >= localStarLevel)
        {
            return (float)HOUtilities.GetLastPlayedCounter(sceneIdx) / (float)SceneStarData.Instance.Rows[localStarLevel + temp]._HOGameMode.Count;
        }
        else
        {
            return 1f;
        }
    }

    /// <summary>
    /// starIdx is zero-based within a tier. On the Challenging tier the first star counts as
    /// mastered only once the shared total reaches 6.
    /// </summary>
    public static bool IsMasteredStar(int sceneIdx, int starIdx)
    {
        if (SaveManager.playerData.sceneCurrentLevel[sceneIdx] == 0)
        {
            return SaveManager.playerData.sceneCurrentStars[sceneIdx] >= starIdx + 1;
        }
        else
        {
            return SaveManager.playerData.sceneCurrentStars[sceneIdx] >= starIdx + 5 + 1;
        }
    }

    /// <summary>
    /// Saves before the events fire, so handlers read the new star count. The global event uses the
    /// first-tier sum and passes one less as the previous value. The scene event passes the raw
    /// star total.
    /// </summary>
    public static void IncreaseSceneStar(int sceneIdx)
    {
        Core.Instance.achievementsManager.IncreaseCounter(AchievementID.HiddenObjectJedi, 1);
        SaveManager.playerData.sceneCurrentStars[sceneIdx] += 1;
        SaveManager.SaveGame(true);

        var newGlobalStarLevel = GetGlobalLevelStar();
        Core.Instance.hoGameplayManager.TriggerGlobalMasteryStarChangedEvent(newGlobalStarLevel, newGlobalStarLevel - 1);

        var newSceneStarLevel = GetSceneLevelStar(sceneIdx, true);
        Core.Instance.hoGameplayManager.TriggerSceneMasteryStarChangedEvent(sceneIdx, newSceneStarLevel, newSceneStarLevel - 1);
    }

    public static int GetHOPlayedCount()
    {
        return SaveManager.playerData.HOPlayedCount;
    }

    /// <summary>
    /// The analytics call fires on every fifth round (5, 10, 15…), while the ASCManager call fires
    /// on every round.
    /// </summary>
    public static void IncreaseHOPlayedCount()
    {
        if (Debug.isDebugBuild) { Debug.Log("INCREASE HO PLAYED COUNT!"); }
        SaveManager.playerData.HOPlayedCount += 1;
        Core.Instance.achievementsManager.IncreaseCounter(AchievementID.BiggestJumbleSaleEver, 1);
        SaveManager.SaveGame(true);
        if (SaveManager.playerData.HOPlayedCount % 5 == 0)
        {
            Core.Instance.analyticsManager.TrackLevelComplete(SaveManager.playerData.HOPlayedCount);
        }

        Core.Instance.ASCManager.TrackLevelComplete(SaveManager.playerData.HOPlayedCount);
    }


    /// <summary>
    /// Returns the set name recorded for the scene's current tier, read from the same tier flag as
    /// the counters.
    /// </summary>
    public static string GetLastSetPlayed(int sceneIdx)
    {
        if (SaveManager.playerData.sceneCurrentLevel[sceneIdx] == 0)
        {
            return SaveManager.playerData.sceneLastSetUsed[sceneIdx];
        }
        else
        {
            return SaveManager.playerData.sceneLastSetUsedChallenging[sceneIdx];
        }
    }

    public static void SetLastSetPlayed(int sceneIdx, string value)
    {
        if (SaveManager.playerData.sceneCurrentLevel[sceneIdx] == 0)
        {
            SaveManager.playerData.sceneLastSetUsed[sceneIdx] = value;
        }
        else
        {
            SaveManager.playerData.sceneLastSetUsedChallenging[sceneIdx] = value;
        }
        SaveManager.SaveGame(true);
    }


    /// <summary>
    /// Checks whether an item may drop at the scene's current star level. The item list is chosen
    /// by the sceneLevel argument. It is deep-copied so that trimming does not alter the shared
    /// table row, then cut to the length of the current drop-chance list, so only the first N items
    /// qualify. The name is lowercased before the lookup, so matches depend on lowercase entries.
    /// RemoveRange throws if the chance list is longer than the item list.
    /// </summary>
    public static bool CanSceneDropThisItem(int sceneIdx, int sceneLevel, string itemName)
    {
        List<string> itemDrop;
        if (sceneLevel == 0) { itemDrop = Utilities.DeepCopy(SceneInfo.Instance.Rows[sceneIdx]._ItemDrop); }
        else { itemDrop = Utilities.DeepCopy(SceneInfo.Instance.Rows[sceneIdx]._ItemDrop2); }
        var dropChance = GetSceneDropChance(sceneIdx);

        var countDifference = dropChance.Count;
        itemDrop.RemoveRange(countDifference, itemDrop.Count - countDifference);

        return itemDrop.Contains(itemName.ToLower());
    }

    /// <summary>
    /// The row is chosen by the sceneLevel argument, but the star level comes from the scene's
    /// saved tier, so the two should agree.
    /// </summary>
    public static int GetSceneExpReward(int sceneIdx, int sceneLevel)
    {
        var localStarLevel = HOUtilities.GetSceneLevelStar(sceneIdx);
        return SceneStarData.Instance.Rows[(sceneLevel == 0) ? localStarLevel : localStarLevel + 6]._ExpReward;
    }

    /// <summary>
    /// Uses the same row choice as GetSceneExpReward, returning that row's visible item count.
    /// </summary>
    public static int GetSceneVisibleItems(int sceneIdx, int sceneLevel)
    {
        var localStarLevel = HOUtilities.GetSceneLevelStar(sceneIdx);
        return SceneStarData.Instance.Rows[(sceneLevel == 0) ? localStarLevel : localStarLevel + 6]._VisibleItems;
    }
}
