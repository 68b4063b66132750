/*
 * Reads "newest_version_android" from RemoteSettings into newestVersion, falling back to
 * Application.version, and raises OnNewestVersionUpdated each time settings arrive. Because
 * settingsFetched is static, an instance created after a fetch can copy the value right away in
 * Awake. CheckForUpdateReward clears the static giveUpdateReward flag when the dialogue manager's
 * current dialogue id is below zero.
 */
using UnityEngine;

public class VersionManager : MonoBehaviour {

    public static bool giveUpdateReward = false;
    public string newestVersion;

    public static string OnAppOpenedSavedGameVersion = null;

    public System.Action OnNewestVersionUpdated;

    void Awake()
    {
        RemoteSettings.Updated += OnSettingsUpdated;
        if (settingsFetched) newestVersion = RemoteSettings.GetString("newest_version_android", Application.version);
    }

    static bool settingsFetched = false;
    void OnSettingsUpdated()
    {
        settingsFetched = true;
        newestVersion = RemoteSettings.GetString("newest_version_android", Application.version);
        if (Debug.isDebugBuild)
            Debug.Log("Newest version in server: " + newestVersion);

        if (OnNewestVersionUpdated != null)
            OnNewestVersionUpdated();
    }

    // Check if player gets update reward
    public void CheckForUpdateReward()
    {
        if (giveUpdateReward)
        {
            if (Singleton<Core>.Instance.dialogueManager.currentDialogueId < 0)
                giveUpdateReward = false;
        }
    }
}
