/*
 * Lets the player pick between the local save and a cloud save, optionally one of several cloud
 * backups. Start wires six backup buttons, renders the local save with its age, then starts
 * LoadDataFromCloud. That coroutine fires up to four PlayFab requests at once and polls their
 * flags each frame. It drops its result if a newer call has started; otherwise it renders the
 * cloud save with its age and, when asked, fills the buttons with one backup key per age slot.
 * Clicking a button shows cached data or loads that key, and either choice closes the window and
 * hands the data to the matching delegate.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Lean.Localization;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab;

public class WCloudSave : MonoBehaviour {

    /// <summary>
    /// Receives the chosen cloud data and its timestamp string, which is empty when the time could
    /// not be determined.
    /// </summary>
    public delegate void ChoosesCloudActionHandler(PlayerData cloud, string cloudTimestamp);

    public delegate void ChoosesLocalActionHandler(PlayerData localData);

    public TextMeshProUGUI txtMessage;
    public GameObject cloudSelect;

    public PlayerDataView cloudView;
    public PlayerDataView localView;

    public ChoosesLocalActionHandler choosesLocalAction;
    public ChoosesCloudActionHandler choosesCloudAction;

    public bool showBackupsOnStart;

    /// <summary>
    /// date0 opens the latest save; date1 to date5 hold the today, yesterday, within-a-week,
    /// within-two-weeks and older backups.
    /// </summary>
    Transform date0;
    Transform date1;
    Transform date2;
    Transform date3;
    Transform date4;
    Transform date5;

    /// <summary>
    /// Incremented by every LoadDataFromCloud call. A coroutine whose id no longer matches after
    /// its requests finish exits without rendering, e.g. a load with id 1 still waiting when id 2
    /// starts is discarded.
    /// </summary>
    int lastCloudRequestId;

    /// <summary>
    /// Updated only by loads of "playerData_latest", so loading a backup leaves the latest save's
    /// timestamp intact for dateClickedHandler.
    /// </summary>
    string latestCloudTimestamp = string.Empty;

    /// <summary>
    /// Maps each backup button to the save key it opens; an empty key means the slot has no backup
    /// and its button is hidden.
    /// </summary>
    Dictionary<Transform, string> keysDict = new Dictionary<Transform, string>();
    /// <summary>
    /// Caches the data loaded through each button, so a second click renders it without another
    /// request.
    /// </summary>
    Dictionary<Transform, PlayerData> playerDateDicts = new Dictionary<Transform, PlayerData>();

    void Start() {
        date0 = cloudSelect.transform.Find("date (0)");
        date1 = cloudSelect.transform.Find("date (1)");
        date2 = cloudSelect.transform.Find("date (2)");
        date3 = cloudSelect.transform.Find("date (3)");
        date4 = cloudSelect.transform.Find("date (4)");
        date5 = cloudSelect.transform.Find("date (5)");

        // Each lambda captures its own field, so the handler receives the button that was clicked.
        date0.GetComponent<Button>().onClick.AddListener(() => dateClickedHandler(date0));
        date1.GetComponent<Button>().onClick.AddListener(() => dateClickedHandler(date1));
        date2.GetComponent<Button>().onClick.AddListener(() => dateClickedHandler(date2));
        date3.GetComponent<Button>().onClick.AddListener(() => dateClickedHandler(date3));
        date4.GetComponent<Button>().onClick.AddListener(() => dateClickedHandler(date4));
        date5.GetComponent<Button>().onClick.AddListener(() => dateClickedHandler(date5));

        var localSaveTimeString = PlayerPrefs.GetString("local_save_time");
        // A missing value becomes DateTime.MinValue; otherwise the stored string is read with
        // DateTime.Parse.
        var localSaveTime = string.IsNullOrEmpty(localSaveTimeString) ? DateTime.MinValue : DateTime.Parse(localSaveTimeString);
        var localPlayerData = SaveManager.playerData;
        localView.RenderData(Utilities.TimeFrom(DateTime.Now, localSaveTime), localPlayerData, () => {
            // The local data captured above is what choosesLocalAction receives, after the window
            // has closed.
            GetComponent<WindowController>().CloseWindow(true, true, () => {
                if (choosesLocalAction != null) {
                    choosesLocalAction.Invoke(localPlayerData);
                }
            });
        });

        // Backups are requested on start only when showBackupsOnStart is set.
        StartCoroutine(LoadDataFromCloud("playerData_latest", showBackupsOnStart));
    }

    void OnGUI() {
        // Debug builds only: two on-screen buttons reload the latest cloud save, with or without
        // the backup list.
        if (Debug.isDebugBuild) {
            if (GUI.Button(new Rect(10, 60, 100, 50), "w/ Backups")) {
                cloudSelect.SetActive(true);
                StartCoroutine(LoadDataFromCloud("playerData_latest", true));
            }
            if (GUI.Button(new Rect(10, 110, 100, 50), "w/o Backups")) {
                cloudSelect.SetActive(false);
                StartCoroutine(LoadDataFromCloud("playerData_latest"));
            }
        }
    }

    string TryParseKeyToDateString(string key) {
        // "_"[0] is the char '_'. The second piece is returned, so "playerData_latest" gives
        // "latest", and a key with no '_' throws an IndexOutOfRangeException.
        var keyArray = key.Split("_"[0]);
        return keyArray[1];
    }

    /// <summary>
    /// Any failure yields DateTime.MinValue, e.g. "playerData_latest", whose second piece is not a
    /// date.
    /// </summary>
    DateTime TryParseKeyToDate(string key) {
        try {
            var keyArray = key.Split("_"[0]);
            return DateTime.Parse(keyArray[1]);
        } catch (Exception) {
            return DateTime.MinValue;
        }
    }

    IEnumerator LoadDataFromCloud(string playerDataKey, bool shouldLoadBackups = false, Action<PlayerData> cloudLoadedAction = null) {
        //show message for cloud view
        cloudView.SetState(1);

        GameObject icon = cloudSelect.transform.Find("icon").gameObject;
        GameObject backupsLoadingSpinner = cloudSelect.transform.Find("loading_spinner").gameObject;
        // While backups load, the spinner replaces the buttons and the icon.
        if (shouldLoadBackups) {
            backupsLoadingSpinner.SetActive(true);
            date0.gameObject.SetActive(false);
            date1.gameObject.SetActive(false);
            date2.gameObject.SetActive(false);
            date3.gameObject.SetActive(false);
            date4.gameObject.SetActive(false);
            date5.gameObject.SetActive(false);
            icon.SetActive(false);
        }

        bool isCloudDataLoading = false;
        string cloudDataError = string.Empty;
        bool isLatestDateLoading = false;
        string latestDateError = string.Empty;
        bool isBackupDatesKeysLoading = false;
        string backupDatesKeysError = string.Empty;
        bool isServerTimeRequesting = false;
        string serverTimeError = string.Empty;

        // Taken before any request, so a later call can supersede this one.
        int cloudRequestId = ++lastCloudRequestId;

        DateTime servertime = DateTime.MinValue;
        // Each flag is set before its request and cleared in both its success and error callbacks;
        // the wait loop below ends when all four are clear.
        isServerTimeRequesting = true;
        if (!PlayfabManager.IsLoggedIn) {
            // Without a login the server-time request is marked done at once with an error, which
            // makes every displayed cloud age unknown.
            isServerTimeRequesting = false;
            serverTimeError = LeanLocalization.GetTranslationText("not_logged_in");
        } else {
            PlayFabClientAPI.GetTime(new GetTimeRequest(), (GetTimeResult result) => {
                isServerTimeRequesting = false;
                // Converted to local time before it is compared with the save dates.
                servertime = result.Time.ToLocalTime();
            }, (PlayFabError error) => {
                isServerTimeRequesting = false;
                serverTimeError = LeanLocalization.GetTranslationText("no_server_time");
            });
        }


        PlayerData cloudDataResult = null;
        isCloudDataLoading = true;
        // Three outcomes: data arrives and is also passed to cloudLoadedAction, which
        // dateClickedHandler uses for caching; no data exists; or an error message comes back.
        Core.Instance.playfabManager.LoadPlayerDataFromCloud(playerDataKey, data => {
            isCloudDataLoading = false;
            cloudDataResult = data;
            if (cloudLoadedAction != null) {
                cloudLoadedAction(cloudDataResult);
            }
        }, () => {
            isCloudDataLoading = false;
            cloudDataError = LeanLocalization.GetTranslationText("no_data");
        }, error => {
            isCloudDataLoading = false;
            cloudDataError = error;
        });

        string latestDateString = string.Empty;
        DateTime latestDate = DateTime.MinValue;
        isLatestDateLoading = true;
        Core.Instance.playfabManager.GetPlayerDataLatestDate(dateString => {
            isLatestDateLoading = false;
            latestDateString = dateString;
            // An empty date string leaves latestDate at MinValue, which later shows the age as
            // unknown and hides date0.
            if (!string.IsNullOrEmpty(latestDateString)) {
                latestDate = DateTime.Parse(latestDateString);
            }
        }, error => {
            isLatestDateLoading = false;
            latestDateError = error;
        });

        string backupDatesKeysResult = string.Empty;
        // Without backups this flag stays false, so the wait loop does not wait on it.
        if (shouldLoadBackups) {
            isBackupDatesKeysLoading = true;
            Core.Instance.playfabManager.GetPlayerDataBackupDateString(result => {
                isBackupDatesKeysLoading = false;
                backupDatesKeysResult = result;
            }, error => {
                isBackupDatesKeysLoading = false;
                backupDatesKeysError = error;
            });
        }

        //wait for all requests being done
        while (isCloudDataLoading || isLatestDateLoading || isBackupDatesKeysLoading || isServerTimeRequesting) {
            yield return null;
        }

        // cancel load if there're any newer result
        if (cloudRequestId != lastCloudRequestId) {
            yield break;
        }

        //show data for cloud view
        if (string.IsNullOrEmpty(cloudDataError)) {
            string cloudTimestamp;
            string timeStampText;
            var unknownText = LeanLocalization.GetTranslationText("unknown_time");
            // Every age needs the server time. The latest save takes its date from the separate
            // date request, a backup takes it from its own key, and cloudTimestamp stays empty
            // whenever the age is unknown.
            if (!string.IsNullOrEmpty(serverTimeError) || servertime == DateTime.MinValue) {
                timeStampText = unknownText;
                cloudTimestamp = string.Empty;
            } else if (playerDataKey == "playerData_latest") {
                if (!string.IsNullOrEmpty(latestDateError) || latestDate == DateTime.MinValue) {
                    timeStampText = unknownText;
                    cloudTimestamp = string.Empty;
                } else {
                    timeStampText = Utilities.TimeFrom(servertime, latestDate);
                    cloudTimestamp = latestDateString;
                }
            } else {
                timeStampText = Utilities.TimeFrom(servertime, TryParseKeyToDate(playerDataKey));
                cloudTimestamp = TryParseKeyToDateString(playerDataKey);
            }
            if (playerDataKey == "playerData_latest") {
                latestCloudTimestamp = cloudTimestamp;
            }
            // The button closes the window and then passes this data and timestamp to
            // choosesCloudAction.
            cloudView.RenderData(timeStampText, cloudDataResult, () => {
                GetComponent<WindowController>().CloseWindow(true, true, () => {
                    if (choosesCloudAction != null) {
                        choosesCloudAction.Invoke(cloudDataResult, cloudTimestamp);
                    }
                });
            });
        } else {
            // Both the no-data case and request errors end here, with the message shown in place
            // of the save.
            cloudView.ShowMessage(cloudDataError);
        }

        //show data for select cloud backup
        if (shouldLoadBackups) {
            //show data
            icon.SetActive(true);
            backupsLoadingSpinner.SetActive(false);
            // Restores the buttons from the previous keysDict before it is rebuilt; on the first
            // load the dictionary is empty and nothing changes.
            foreach (var pair in keysDict) {
                pair.Key.gameObject.SetActive(!string.IsNullOrEmpty(pair.Value));
            }

            //reset all button text
            if (string.IsNullOrEmpty(backupDatesKeysError)) {
                // A fresh dictionary, so slots from an earlier load do not survive.
                keysDict = new Dictionary<Transform, string>();
                keysDict[date0] = string.Empty;
                // date0 opens the latest save only when its date is known.
                if (latestDate != DateTime.MinValue) {
                    keysDict[date0] = "playerData_latest";
                }

                // An empty result splits into one empty key. That key parses to MinValue and falls
                // in the oldest slot, and because it is empty it still leaves that button hidden.
                var backupDatesKeys = backupDatesKeysResult.Split(new[] { "," }, StringSplitOptions.None);
                var latestWithinOneDay = string.Empty;
                var yesterday = string.Empty;
                var latestWithinOneWeek = string.Empty;
                var latestWithinTwoWeeks = string.Empty;
                var latestBeyondTwoWeeks = string.Empty;

                foreach (var backupDatesKey in backupDatesKeys) {
                    var date = TryParseKeyToDate(backupDatesKey);
                    // timeSpan.Days counts whole days, truncated. E.g. a server time on the 10th
                    // at 09:00 and a backup on the 9th at 22:00 give 11 hours, Days 0 and a
                    // different day of month, so the backup fills the yesterday slot.
                    var timeSpan = servertime.Subtract(date);
                    // The today and yesterday slots keep the first matching key in list order; the
                    // other three slots keep the newest date.
                    if (timeSpan.Days <= 1 && date.Day == servertime.Day && string.IsNullOrEmpty(latestWithinOneDay)) {
                        latestWithinOneDay = backupDatesKey;
                    } else if (timeSpan.Days <= 1 && date.Day != servertime.Day && string.IsNullOrEmpty(yesterday)) {
                        yesterday = backupDatesKey;
                    } else if (timeSpan.Days > 1 && timeSpan.Days <= 7) {
                        if (string.IsNullOrEmpty(latestWithinOneWeek)) {
                            latestWithinOneWeek = backupDatesKey;
                        } else {
                            var tmpDate = TryParseKeyToDate(latestWithinOneWeek);
                            // CompareTo returns -1, 0 or 1, so "> 0" keeps only a later date.
                            // Each bucket therefore ends on its newest key.
                            if (date.CompareTo(tmpDate) > 0) {
                                latestWithinOneWeek = backupDatesKey;
                            }
                        }
                    } else if (timeSpan.Days > 7 && timeSpan.Days <= 14) {
                        if (string.IsNullOrEmpty(latestWithinTwoWeeks)) {
                            latestWithinTwoWeeks = backupDatesKey;
                        } else {
                            var tmpDate = TryParseKeyToDate(latestWithinTwoWeeks);
                            if (date.CompareTo(tmpDate) > 0) {
                                latestWithinTwoWeeks = backupDatesKey;
                            }
                        }
                    } else if (timeSpan.Days > 14) {
                        if (string.IsNullOrEmpty(latestBeyondTwoWeeks)) {
                            latestBeyondTwoWeeks = backupDatesKey;
                        } else {
                            var tmpDate = TryParseKeyToDate(latestBeyondTwoWeeks);
                            if (date.CompareTo(tmpDate) > 0) {
                                latestBeyondTwoWeeks = backupDatesKey;
                            }
                        }
                    }
                }

                keysDict[date1] = latestWithinOneDay;
                keysDict[date2] = yesterday;
                keysDict[date3] = latestWithinOneWeek;
                keysDict[date4] = latestWithinTwoWeeks;
                keysDict[date5] = latestBeyondTwoWeeks;

                foreach (var pair in keysDict) {
                    var date = pair.Key;
                    var saveDataKey = pair.Value;

                    try {
                        if (!string.IsNullOrEmpty(saveDataKey)) {
                            date.gameObject.SetActive(true);
                            if (saveDataKey == "playerData_latest") {
                                // The latest save's age comes from latestDate, since its key holds
                                // no date.
                                date.Find("text").GetComponent<TextMeshProUGUI>().text = Utilities.TimeFrom(servertime, latestDate);
                            } else {
                                date.Find("text").GetComponent<TextMeshProUGUI>().text = Utilities.TimeFrom(servertime, TryParseKeyToDate(saveDataKey));
                            }
                        } else {
                            date.gameObject.SetActive(false);
                            date.Find("text").GetComponent<TextMeshProUGUI>().text = string.Empty;
                        }
                    } catch (NullReferenceException) {
                        if (Debug.isDebugBuild) {
                            Debug.LogWarning("WCloudSave : object might have been destroy when trying to render updates");
                        }
                    } catch (MissingReferenceException) {
                        if (Debug.isDebugBuild) {
                            Debug.LogWarning("WCloudSave : object might have been destroy when trying to render updates");
                        }
                    }
                }
            } else {
                // The backup list error replaces whatever the cloud view showed above.
                cloudView.ShowMessage(backupDatesKeysError);
                icon.SetActive(false);
            }
        }
    }

    void dateClickedHandler(Transform date) {
        var dataKey = keysDict[date];
        // The "playerData_latest" key holds no date, so it uses the timestamp from its last load.
        var cloudTimestampText = dataKey == "playerData_latest" ? latestCloudTimestamp : TryParseKeyToDateString(dataKey);
        var datetext = date.Find("text").GetComponent<TextMeshProUGUI>().text;

        // The cache is filled only by a load started from this handler: the first click loads and
        // renders, and later clicks render from the cache using the button's own text as the age.
        if (playerDateDicts.ContainsKey(date)) {
            var data = playerDateDicts[date];
            cloudView.RenderData(datetext, data, () => {
                GetComponent<WindowController>().CloseWindow(true, true, () => {
                    if (choosesCloudAction != null) {
                        choosesCloudAction.Invoke(data, cloudTimestampText);
                    }
                });
            });
        } else {
            // Loads without backups; this call takes a new request id, so it supersedes any load
            // still pending.
            StartCoroutine(LoadDataFromCloud(dataKey, false, (data) => {
                playerDateDicts[date] = data;
            }));
        }
    }
}
