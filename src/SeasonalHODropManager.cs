/*
 * Loads a drop chance and a maximum drop count from a JSON text resource while a seasonal event is
 * running, and loads them again on every season change. isActive reports whether values were
 * loaded.
 */
using UnityEngine;
using SimpleJSON;

public class SeasonalHODropManager
{
    public bool isActive = false;

    public int dropChance = 0;

    public int maxDropCount = 0;

    public void RunInitialSetup()
    {
        Reset();
        Core.Instance.seasonalManager.OnSeasonChanged += OnSeasonChanged;
    }

    private void OnSeasonChanged(string currentSeason, string prevSeason)
    {
        Reset();
    }

    public void Reset()
    {
        string file;
        if (SeasonalManager.shouldUseSeasonal)
        {
            TextAsset csv = Resources.Load<TextAsset>("Seasonal/SeasonalHODrop/SeasonalHODropInfo");
            file = csv.text;
        }
        else
        {
            file = string.Empty;
        }

        // When no event is running or the text is empty, isActive becomes false, but the previous
        // dropChance and maxDropCount keep their values.
        if (string.IsNullOrEmpty(file))
        {
            isActive = false;
            return;
        }

        JSONNode parsedData = JSONNode.Parse(file);
        dropChance = parsedData["dropChance"];
        maxDropCount = parsedData["maxDropCount"];

        isActive = true;
    }
}
