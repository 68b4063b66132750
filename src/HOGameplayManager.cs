/*
 * Keeps static settings for the next HO session (game mode, search mode, difficulty, scene index,
 * quest, extras and story flags, energy cost). Instances raise events when a play result is
 * assigned or a mastery star count changes. Star and play counts are read through HOUtilities
 * rather than stored here. sessionPlayCount only counts AssignPlayResult calls on this instance.
 */
using Google2u;
using Lean.Localization;
using Elvevan.HM4;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HOGameplayManager
{
    public static bool extrasMode;

    public static bool hoIsQuest;

    public static GameDifficulty HODifficulty;

    public List<string> forceDropItems = new List<string>();

    public static HOGameMode HOGameMode;

    public static HOSearchMode HOSearchMode;

    public delegate void GamePlayedHandler(object sender, HOGameplayData data);
    public event GamePlayedHandler GamePlayed;

    public delegate void GlobalMasteryStarAchievedEventHandler(object sender, int masteryStarCount, int prevMasteryStarCount);
    public event GlobalMasteryStarAchievedEventHandler GlobalMasteryStarAchieved;

    public delegate void MasteryStarAchievedEventHandler(object sender, int sceneIdx, int masteryStarCount, int prevMasteryStarCount);
    public event MasteryStarAchievedEventHandler MasteryStarAchieved;

    public HOGameplayManager()
    {
        // The field is static, so building any new manager resets the count for every holder of
        // it.
        oriLogoQuestTaskCount = 0;
    }

    public static int HOSceneIdx = 0;

    public static bool storyMode = false;

    public int GetGlobalMasteryStarCount()
    {
        return HOUtilities.GetGlobalLevelStar(0);
    }

    public int GetMasteryStarCount(int sceneIdx)
    {
        return HOUtilities.GetSceneLevelStar(sceneIdx, true);
    }

    public int GetHOPlayedCount()
    {
        return HOUtilities.GetHOPlayedCount();
    }

    public int sessionPlayCount;

    public void TriggerGlobalMasteryStarChangedEvent(int masteryStar, int prevMasteryStar)
    {
        if (GlobalMasteryStarAchieved != null)
            GlobalMasteryStarAchieved(this, masteryStar, prevMasteryStar);
    }

    public void TriggerSceneMasteryStarChangedEvent(int sceneIdx, int masteryStar, int prevMasteryStar)
    {
        if (MasteryStarAchieved != null)
            MasteryStarAchieved(this, sceneIdx, masteryStar, prevMasteryStar);
    }

    public static int energyCost = 0;

    public void AssignPlayResult(HOGameplayData data)
    {
        if (GamePlayed != null)
            GamePlayed(this, data);

        // The count goes up after subscribers have run, so a GamePlayed handler that reads
        // sessionPlayCount still sees the count from before this play.
        sessionPlayCount++;
    }

    public static int oriLogoQuestTaskCount = 0;
}
