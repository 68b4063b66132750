/*
 * Connects the game client to the PlayFab backend: it syncs the player's save with the cloud, and
 * it reaches friends, wishlist, social help, referral, title news, IAP treat and statistics data
 * through PlayFab user data or named cloud script functions. Cloud saving runs on two PlayerPrefs
 * stamps. The first is the server timestamp returned by the last upload or load, written by
 * SavePlayerDataToCloud and ReinitCoreWithData. The second is the local clock time of the last
 * sync, which throttles AutoSaveHandler. CompareLocalToCloudAndAct compares the stored server
 * timestamp with the cloud's latest date and picks one of five branches. Login, logout and
 * autosave build on that comparison. The shouldAutoSaveToCloud flag is cleared while a comparison
 * or upload is pending, so SaveManager's save events do not start another one.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using SimpleJSON;
using Lean.Localization;
using Elvevan.HM4.QuestSystem;
using UnityEngine.Events;
using System.Net;
using System.Net.Security;
using Newtonsoft.Json;

public class PlayfabManager : MonoBehaviour
{
	/// <summary>
	/// Length bounds applied by FbNameUpdateHandler to the title display name it builds from the
	/// Facebook name and id.
	/// </summary>
	public const int TITLE_DISPLAY_NAME_MIN_LENGTH = 3;
	public const int TITLE_DISPLAY_NAME_MAX_LENGTH = 25;
	public const string PLAYERDATA_PREFIX = "playerData";
    public const string PLAYERDATA_SEPARATOR = "_";
    /// <summary>
    /// User data key holding the current save: the PlayerData JSON after
    /// SaveManager.CompressAndEncodeString. LoadPlayerDataFromCloud falls back to the old-version
    /// key when this key is absent.
    /// </summary>
    public const string PLAYERDATA_LATEST_KEY = "playerData_latest";
    /// <summary>
    /// User data key whose string value GetPlayerDataLatestDate returns and
    /// CompareLocalToCloudAndAct parses as the cloud save time.
    /// </summary>
    public const string PLAYERDATA_LATESTDATE_KEY = "playerData_latestDate";
	// old version of player data
	public const string PLAYERDATA_OLD_VERSION_KEY = "playerData";
	/// <summary>
	/// Keys 26 to 32 name per-player user data entries. The wishlist, decor and cat keys are read
	/// together by GetVisitingData, and the social help key is read by GetSocialHelpReceived and
	/// merged in OnLoggedIn.
	/// </summary>
	public const string WISHLIST_KEY = "wishlist";
	public const string DECOR_DATA_KEY = "decorItemLevel";
	public const string CAT_ITEM_KEY = "catItem";
	public const string SOCIAL_HELP_KEY = "socialHelp";
	public const string REFERRAL_KEY = "referral";
	public const string IAP_TREAT_KEY = "iapTreat";
    public const string SEASONAL_ITEM_COUNT = "seasonalItemCount";
	/// <summary>
	/// PlayerPrefs key holding the server timestamp of the last save this device uploaded or
	/// loaded. An empty value is read back as null and compares as DateTime.MinValue.
	/// </summary>
	public const string CLOUD_SAVE_TIME_ON_SERVER_KEY = "cloud_save_time_on_server";
	/// <summary>
	/// PlayerPrefs key holding DateTime.Now.ToString() at the last successful sync. AutoSaveHandler
	/// parses it back with DateTime.Parse to enforce a one-minute gap between cloud saves.
	/// </summary>
	public const string LAST_SYNC_PLAYERDATA_TO_CLOUD_TIME_KEY = "last_sync_player_data_to_cloud_time";

	/// <summary>
	/// Lean Localization keys for the connecting, cloud-check and save-result messages shown in
	/// WInfo and WCloudSave dialogs.
	/// </summary>
	public const string NOT_CONNECTED_LOCALIZATION_KEY = "playfab_not_connected";
	public const string CONNECTING_LOCALIZATION_KEY = "playfab_connecting_server";
	public const string CONNECTING_FAIL_LOCALIZATION_KEY = "playfab_connecting_server_fail";
	public const string CONNECTING_FAIL_ASK_RETRY_LOCALIZATION_KEY = "playfab_connecting_server_fail_ask_retry";
	public const string CHECKING_CLOUD_SAVE_LOCALIZATION_KEY = "playfab_checking_cloud_save";
	public const string CHOOSE_LOAD_LOCALIZATION_KEY = "playfab_choose_load";
	public const string CHOOSE_SAVE_LOCALIZATION_KEY = "playfab_choose_save";
	public const string DATA_SAVED_TO_CLOUD_LOCALIZATION_KEY = "playfab_saved_to_cloud";
	public const string DATA_SAVED_TO_CLOUD_FAILED_LOCALIZATION_KEY = "playfab_saved_to_cloud_fail";

	public const string ADD_FRIEND_LIMITED_LOCALIZATION_KEY = "add_friend_limit_info";
	public const string ACCEPT_FRIEND_FAILED_LOCALIZATION_KEY = "accept_friend_failed";

	/// <summary>
	/// True only when the PlayFab SDK reports a client login and the static _loggedIn flag is also
	/// set. Logout clears just the flag, which is enough to make this false without touching the
	/// SDK session.
	/// </summary>
	public static bool IsLoggedIn
	{
		get
		{
			return PlayFabClientAPI.IsClientLoggedIn() && _loggedIn;
		}
	}

	public enum FRIEND_STATUS
	{
		FRIEND,
		FACEBOOK_FRIEND,
		PENDING,
		TO_CONFIRM,
		NOT_FRIEND
	}

	/// <summary>
	/// Static, so it is shared by every PlayfabManager instance; Logout is the method here that
	/// writes it.
	/// </summary>
	private static bool _loggedIn = false;

	public delegate void LoggedInHandler(LoginResult loginResult);
	/// <summary>
	/// Subscribed to by OnLoggedIn in OnEnable, so the social help migration runs each time the
	/// event is raised while this component is enabled.
	/// </summary>
	public event LoggedInHandler LoggedIn;

	public delegate void UpdatedWishlistHandler(string wishlistString);
	/// <summary>
	/// Raised by AddToWishlist and RemoveFromWishlist with the wishlist string that the cloud
	/// script returns in its wishlistResult field.
	/// </summary>
	public event UpdatedWishlistHandler UpdatedWishlist;

	/// <summary>
	/// Cleared before a cloud comparison or upload starts and set back in that operation's
	/// completion branches. AutoSaveHandler returns early while it is false, so a SaveManager save
	/// event cannot start a second comparison that races the first.
	/// </summary>
	public bool shouldAutoSaveToCloud = true;

	private string _playfabId;
    public string PlayfabId
    {
        get
        {
            return _playfabId;
        }
    }

	void Awake()
	{
        // Replaces the process-wide certificate check used by System.Net connections: a server
        // certificate is accepted exactly when validation reported SslPolicyErrors.None.
        System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
	}

	public void OnEnable()
	{
		// These three subscriptions are undone one for one in OnDisable. Both methods reach
		// Core.Instance.facebookManager, so Core must exist before this component is enabled or
		// disabled.
		SaveManager.SavePerformed += AutoSaveHandler;
		Core.Instance.facebookManager.FacebookNameUpdated += FbNameUpdateHandler;
		LoggedIn += OnLoggedIn;
	}

	public void OnDisable()
	{
		SaveManager.SavePerformed -= AutoSaveHandler;
		Core.Instance.facebookManager.FacebookNameUpdated -= FbNameUpdateHandler;
		LoggedIn -= OnLoggedIn;
	}

	private void OnLoggedIn(PlayFab.ClientModels.LoginResult loginResult)
	{
		// A non-empty value under this PlayerPrefs key means locally stored social help items
		// still have to be merged into the cloud entry; an empty string skips the whole migration.
		string oldSocialHelpItemsString = PlayerPrefs.GetString("oldSocialHelpItem");
		// check if old social help data exist
		if (!string.IsNullOrEmpty(oldSocialHelpItemsString))
		{
			Debug.Log("PlayfabManager.OnLoggedIn() | Social Help Convertion section : found old social help data, now trying save those data to the cloud");
			// if we did get old social help data, then copy what newer social help data that we already have, and then do combine and save it to the cloud
			GetUserDataRequest getUserDataRequest = new GetUserDataRequest()
			{
				Keys = new List<string>()
			};
			getUserDataRequest.Keys.Add(SOCIAL_HELP_KEY);
			PlayFabClientAPI.GetUserData(getUserDataRequest,
			(getResult) =>
			{
				if (getResult.Data.ContainsKey(SOCIAL_HELP_KEY))
				{
					// The cloud value is appended after a semicolon, for example local "A" and
					// cloud "B" become "A;B". GetSocialHelpReceived later turns these semicolons
					// into commas inside a JSON array.
					oldSocialHelpItemsString += ";" + getResult.Data[SOCIAL_HELP_KEY].Value;
				}
				var request = new UpdateUserDataRequest()
				{
					Data = new Dictionary<string, string>()
				};
				request.Data.Add(SOCIAL_HELP_KEY, oldSocialHelpItemsString);
				PlayFabClientAPI.UpdateUserData(request,
					(updateResult) =>
					{
						// The local copy is deleted only after the cloud update succeeds. If the
						// read or the write fails, the key stays and the merge is tried again at
						// the next LoggedIn event.
						PlayerPrefs.DeleteKey("oldSocialHelpItem");
					},
					(error) =>
					{
						Debug.LogError("PlayfabManager.OnLoggedIn() | Social Help Convertion section : was trying to save old player data's (starling's) social help items that was stored locally to the cloud, but an error occured. Should automatically try saving at another login event || Error Message : " + error.ErrorMessage);
					});

			},
			(error) =>
			{
				Debug.LogError("PlayfabManager.OnLoggedIn() | Social Help Convertion section : was trying to get social help items stored in the cloud before overwritting social help data | Error Message : " + error.ErrorMessage);
			});
		}
	}

    public void EnsureLoggedIn(System.Action action = null, System.Action failAction = null, bool askToLogin = true)
	{
		// Runs action at once when already logged in. Otherwise it logs in through the Facebook
		// session if there is one, or asks the user to log in, or reports failure; askToLogin
		// picks between the last two.
		if (PlayfabManager.IsLoggedIn)
		{
			if (action != null)
			{
				action();
			}
			return;
		}
		// not connected yet
		if (Core.Instance.facebookManager.IsLoggedIn)
		{
			// action runs when the comparison finds equal saves, when the player keeps local data,
			// or when the cloud has no save. The cloud-chosen branch does nothing here because
			// LoginWithCloudChecking reinitializes Core with the cloud data right after that
			// callback.
			Core.Instance.playfabManager.LoginWithCloudChecking(
				// on player data are equals
				equalsAction: (playfabLoginResult) =>
				{
					if (action != null)
					{
						action();
					}
				},
				// on local player data are fresher
				choosesLocalAction: (playfabLoginResult) =>
				{
					if (action != null)
					{
						action();
					}
				},
				// on cloud player data are fresher
				choosesCloudAction: (playfabLoginResult) =>
				{

				},
				// on no player data in cloud
				noDataAction: (playfabLoginResult) =>
				{
					if (action != null)
					{
						action();
					}
				},
				failAction: (playfabError) =>
				{
					if (failAction != null)
					{
						failAction();
					}
				}
			);
		}
		else if (askToLogin)
		{
			// The login-required window receives action and failAction and decides which to call.
			Core.Instance.facebookManager.ShowLoginRequiredWindow(null, action, failAction);
		}
		else if (failAction != null)
		{
			failAction();
		}
	}

	public void Login(UnityAction<LoginResult> action = null, UnityAction<PlayFabError> failAction = null, System.Action completeAction = null, bool withRetry = true)
	{
		// With a Facebook login, this creates and shows a localized "connecting" message dialog.
		// Without one, it only logs an error.
		if (Core.Instance.facebookManager.IsLoggedIn)
		{
			string text = LeanLocalization.GetTranslationText(CONNECTING_LOCALIZATION_KEY);
			WInfo wInfo = Core.Instance.windowManager.CreateAndShowMessageDialog(text, false, true);
		}
		else
		{
			Debug.LogError("PlayfabManager.Login() : Facebook not logged in");
		}
	}

	public void LoginWithCloudChecking(System.Action<LoginResult> equalsAction,
									   System.Action<LoginResult> choosesLocalAction,
									   System.Action<LoginResult> choosesCloudAction,
									   System.Action<LoginResult> noDataAction,
									   System.Action<PlayFabError> failAction,
									   System.Action completeAction = null)
	{
		// Autosave is blocked for the whole login plus comparison, so a save event cannot upload
		// local data before the player has chosen between local and cloud. Every branch below sets
		// it back to true.
		shouldAutoSaveToCloud = false;
		Login(
			(result) => {
				// The comparison shows the loading window and, when the saves differ, the
				// WCloudSave chooser. Its five callbacks map to equal, keep local, take cloud, no
				// cloud data and failure.
				CompareLocalToCloudAndActWithUI(
					() => {
						shouldAutoSaveToCloud = true;
						if (equalsAction != null)
						{
							equalsAction(result);
						}
					},
					(localData) => {
						// Uploads SaveManager.playerData, not the localData argument.
						// choosesLocalAction gets the login result whether the upload succeeds or
						// fails, since the local game state is already in place.
						SavePlayerDataToCloud(
							SaveManager.playerData,
							(executeCloudScriptResult) => {
								if (Debug.isDebugBuild)
								{
									Debug.Log("Saved to cloud. By PlayfabManager.LoginWithCloudChecking() for player chooses local save data.");
								}
								shouldAutoSaveToCloud = true;
								if (choosesLocalAction != null)
								{
									choosesLocalAction(result);
								}
							},
							(error) => {
								if (Debug.isDebugBuild)
								{
									Debug.Log("Fail saving to Cloud. By PlayfabManager.LoginWithCloudChecking(). Player chooses local save data, tried to perform saved to cloud but failed");
								}
								shouldAutoSaveToCloud = true;
								if (choosesLocalAction != null)
								{
									choosesLocalAction(result);
								}
							});
					},
					(cloudData, cloudTimestamp) => {
						shouldAutoSaveToCloud = true;
						if (choosesCloudAction != null)
						{
							choosesCloudAction(result);
						}
						// The caller's callback runs before the reinit starts. ReinitCoreWithData
						// then replaces the running game state with the chosen cloud data and
						// stores its timestamp.
						ReinitCoreWithData(cloudData, cloudTimestamp);
					},
					() => {
						shouldAutoSaveToCloud = true;
						if (noDataAction != null)
						{
							noDataAction(result);
						}
					},
					(error) => {
						// A failed comparison ends the session flag, and the caller receives null
						// instead of a PlayFabError, because the comparison reports only a string.
						Logout();
						shouldAutoSaveToCloud = true;
						if (failAction != null)
						{
							failAction(null);
						}
					});
			},
			(error) => {
				shouldAutoSaveToCloud = true;
				if (failAction != null)
				{
					failAction(error);
				}
			},
			() =>
			{
				if (completeAction != null)
				{
					completeAction();
				}
			},
			withRetry: true
		);
	}

	public void ReinitCoreWithData(PlayerData playerData, string cloudTimestamp, System.Action afterReinitAction = null)
	{
		// The steps in the callback run after Core.ReInit finishes with the new data, so the
		// stamps below describe the state that is actually loaded.
		Core.ReInit(playerData, () =>
		{
			// Setting the last sync time to now makes AutoSaveHandler wait at least a minute
			// before its next cloud comparison.
			PlayerPrefs.SetString(LAST_SYNC_PLAYERDATA_TO_CLOUD_TIME_KEY, System.DateTime.Now.ToString());
			if (!string.IsNullOrEmpty(cloudTimestamp))
			{
				// Storing the cloud's own timestamp makes the next CompareLocalToCloudAndAct find
				// the two times equal, so autosave uploads without asking the player.
				PlayfabManager.StoreServerCloudSaveTimeLocally(cloudTimestamp);
			}
			else
			{
				// Without a cloud timestamp, the freshly loaded data is uploaded. On success
				// SavePlayerDataToCloud stores the timestamp the server returns, which brings
				// local and cloud back in step.
				Core.Instance.playfabManager.SavePlayerDataToCloud(SaveManager.playerData,
					(executeCloudScriptResult) => {
						if (Debug.isDebugBuild)
						{
							Debug.Log("Saved to Cloud. By PlayfabManager.ReinitCoreWithData() using data with no cloudtimestamp, and it's data has been successfully saved to cloud to assure consistency");
						}
					},
					(error) => {
						if (Debug.isDebugBuild)
						{
							Debug.LogWarning("Fail saving to Cloud. By PlayfabManager.ReinitCoreWithData() using data with no cloudtimestamp, attemping to save to cloud to assure consistency but failed. It is save to ignore this since we can wait till the next autosave event");
						}
						// Storing an empty string makes GetServerCloudSaveTimeStoredLocally return
						// null. The stored time then counts as DateTime.MinValue, and the next
						// comparison takes the "local is earlier" path and offers the chooser.
						PlayfabManager.StoreServerCloudSaveTimeLocally(string.Empty);
					});
			}
			// Runs as soon as the upload has been started, without waiting for its result.
			if (afterReinitAction != null)
			{
				afterReinitAction();
			}
		});
	}

	private void FbNameUpdateHandler(string fbName)
	{
		if (PlayfabManager.IsLoggedIn)
		{
			UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest();

			// The name comes from facebookManager.FbName and FbId, not from the fbName argument,
			// and takes the form "name|id".
			string combinedName = Core.Instance.facebookManager.FbName + "|" + Core.Instance.facebookManager.FbId;

			// Cuts the name down to TITLE_DISPLAY_NAME_MAX_LENGTH characters. For example, a
			// 30-character "name|id" string keeps its first 25 characters, which can drop part of
			// the id.
			if (combinedName.Length > TITLE_DISPLAY_NAME_MAX_LENGTH)
			{
				combinedName = combinedName.Substring(0, TITLE_DISPLAY_NAME_MAX_LENGTH);
			}

			// Names shorter than the minimum get three spaces appended. For example, an empty name
			// and id give "|", which becomes "|   " with length 4.
			if (combinedName.Length < TITLE_DISPLAY_NAME_MIN_LENGTH)
			{
				combinedName += "   ";
			}

			request.DisplayName = combinedName;

			// Both the success and the error callback are empty, so the display name update is
			// fire-and-forget.
			PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) =>
			{

			}, (error) => {

			});
		}
	}

	public void Logout()
	{
		// Only the local flag is cleared and the PlayFab SDK session is left alone. IsLoggedIn
		// still turns false, and every method that checks it stops making calls.
		_loggedIn = false;
	}

	public void LogoutWithCloudChecking()
	{
		// This check reads the raw flag, not IsLoggedIn, so it passes even when the SDK itself
		// reports no login.
		if (!_loggedIn)
		{
			Debug.LogError("PlayfabManager.Logout() being called when not logged in");
			return;
		}

		// The loading window can't be closed while the comparison runs. Every outcome below ends
		// by turning it into a closeable result message or by closing it.
		WInfo loadingInfo = Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));
		string loadingInformTitle = string.Empty;
		string loadingInformMessage = LeanLocalization.GetTranslationText(CHECKING_CLOUD_SAVE_LOCALIZATION_KEY);
		loadingInfo.SetTitle(loadingInformTitle);
		loadingInfo.SetMessage(loadingInformMessage);
		loadingInfo.SetIsLoading(true);
		loadingInfo.SetCloseable(false);
		loadingInfo.GetComponent<WindowController>().ShowWindow(default(Vector2), true);

		// Used when the cloud is equal to local or has no save: current data is uploaded, and the
		// session flag is cleared whether the upload succeeds or fails.
		System.Action saveAndInform = () =>
		{
			Core.Instance.playfabManager.SavePlayerDataToCloud(SaveManager.playerData,
			(result) =>
			{
				// Logout runs before the message changes, so IsLoggedIn is already false when the
				// player can close the dialog.
				Logout();

				string savedToCloudInformMessage = LeanLocalization.GetTranslationText(DATA_SAVED_TO_CLOUD_LOCALIZATION_KEY);
				loadingInfo.SetMessage(savedToCloudInformMessage);
				loadingInfo.SetIsLoading(false);
				loadingInfo.SetCloseable(true);
			},
			(error) =>
			{
				Logout();

				string title = LeanLocalization.GetTranslationText("warning");
				loadingInfo.SetTitle(title);

				string unableToSaveToCloudMessage = LeanLocalization.GetTranslationText(DATA_SAVED_TO_CLOUD_FAILED_LOCALIZATION_KEY);
				loadingInfo.SetMessage(unableToSaveToCloudMessage);
				loadingInfo.SetIsLoading(false);
				loadingInfo.SetCloseable(true);
			});
		};

		// Used when the stored server time differs from the cloud time. It asks the player which
		// copy to keep before logging out.
		System.Action inconsistentAction = () =>
		{
			WCloudSave wCloudSave = Instantiate(Resources.Load<WCloudSave>("Windows/AllScene/WCloudSave"));
			wCloudSave.txtMessage.text = LeanLocalization.GetTranslationText(PlayfabManager.CHOOSE_SAVE_LOCALIZATION_KEY);
			wCloudSave.cloudSelect.SetActive(false);

			// Autosave stays blocked while the chooser is open. For the local choice it comes back
			// only through the loading window's closedAction, that is, once the player closes the
			// result dialog.
			Core.Instance.playfabManager.shouldAutoSaveToCloud = false;
			// Choosing the cloud copy only logs out and closes the loading window. The cloud data
			// passed in is not loaded into the game here.
			wCloudSave.choosesCloudAction = (cloudData, cloudTimestamp) => {
				Logout();
				Core.Instance.playfabManager.shouldAutoSaveToCloud = true;
				loadingInfo.GetComponent<WindowController>().CloseWindow();
			};
			wCloudSave.choosesLocalAction = (localData) => {
				// Uploads SaveManager.playerData, the current in-memory state, not the localData
				// argument the chooser passes.
				Core.Instance.playfabManager.SavePlayerDataToCloud(SaveManager.playerData, (result) =>
				{
					Logout();

					string savedToCloudInformMessage = LeanLocalization.GetTranslationText(PlayfabManager.DATA_SAVED_TO_CLOUD_LOCALIZATION_KEY);
					loadingInfo.SetMessage(savedToCloudInformMessage);
					loadingInfo.SetIsLoading(false);
					loadingInfo.SetCloseable(true);

					// closedAction is set only after the upload finishes, so autosave stays
					// blocked while the result message is on screen.
					loadingInfo.closedAction = () =>
					{
						Core.Instance.playfabManager.shouldAutoSaveToCloud = true;
					};
				},
				(error) =>
				{
					Logout();

					string title = LeanLocalization.GetTranslationText("warning");
					loadingInfo.SetTitle(title);

					string unableToSaveToCloudMessage = LeanLocalization.GetTranslationText(PlayfabManager.DATA_SAVED_TO_CLOUD_FAILED_LOCALIZATION_KEY);
					loadingInfo.SetMessage(unableToSaveToCloudMessage);
					loadingInfo.SetIsLoading(false);
					loadingInfo.SetCloseable(true);

					loadingInfo.closedAction = () =>
					{
						Core.Instance.playfabManager.shouldAutoSaveToCloud = true;
					};
				});
			};
			Core.Instance.windowManager.ShowWindow(wCloudSave.GetComponent<WindowController>());
		};

		// Both the "local is newer" and the "local is earlier" outcome go to the chooser. The
		// equal and no-cloud-data outcomes save straight away.
		Core.Instance.playfabManager.CompareLocalToCloudAndAct((cloudTimeString) => {
			// case local is newer
			inconsistentAction();
		}, () => {
			// case equals
			// immedietaly save and then logout
			saveAndInform();
		}, (cloudtimestring) => {
			inconsistentAction();
		}, () => {
			// case cloud has no data
			saveAndInform();
		}, (error) => {
			// If the comparison itself fails, the user is logged out anyway and shown the
			// save-failed warning.
			Logout();

			string title = LeanLocalization.GetTranslationText("warning");
			loadingInfo.SetTitle(title);

			string unableToSaveToCloudMessage = LeanLocalization.GetTranslationText(PlayfabManager.DATA_SAVED_TO_CLOUD_FAILED_LOCALIZATION_KEY);
			loadingInfo.SetMessage(unableToSaveToCloudMessage);
			loadingInfo.SetIsLoading(false);
			loadingInfo.SetCloseable(true);
		});
	}

	public void GetPlayerProfile(string playfabId, System.Action<GetPlayerProfileResult> successAction, System.Action<PlayFabError> failAction)
	{
		// Asks the profile call to include the display name and linked accounts.
		GetPlayerProfileRequest request = new GetPlayerProfileRequest()
		{
			PlayFabId = playfabId,
			ProfileConstraints = new PlayerProfileViewConstraints
			{
				ShowDisplayName = true,
				ShowLinkedAccounts = true
            }
		};
		// Both callbacks are invoked without a null check, so callers must pass non-null
		// delegates.
		PlayFabClientAPI.GetPlayerProfile(request, (result) =>
		{
			successAction(result);
		}, (error) =>
		{
			failAction(error);
		});
	}

	public void GetVisitingData(string playfabId, UnityAction<GetUserDataResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		GetUserDataRequest request = new GetUserDataRequest();
		// A null playfabId leaves PlayFabId unset, and PlayFab then returns the calling player's
		// own data. A non-null id reads another player's data, which only shows entries whose
		// permission allows it.
		if (playfabId != null)
		{
			request.PlayFabId = playfabId;
		}
		// Fetches the three entries needed to show another player's place: wishlist, decor levels
		// and cat items.
		request.Keys = new List<string>();
		request.Keys.Add(WISHLIST_KEY);
		request.Keys.Add(DECOR_DATA_KEY);
		request.Keys.Add(CAT_ITEM_KEY);

		PlayFabClientAPI.GetUserData(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager.FriendData() " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void UpdateDecorData(List<int> decorItemsLevel, UnityAction<UpdateUserDataResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		// Builds one comma-separated value per decor index, in list order, with no trailing comma.
		// An empty list gives an empty string.
		StringBuilder decorDataStringBuilder = new StringBuilder();
		for (int i = 0; i < decorItemsLevel.Count; i++)
		{
			if (i > 0)
			{
				decorDataStringBuilder.Append(",");
			}

			// Index i is both the position in decorItemsLevel and the decor id passed to
			// DecorManager, so the list must be ordered by decor id.
			bool isDecorHasDefault = DecorManager.IsDecorHasDefault(i);
			int amount = Core.Instance.decorManager.GetBoughtDecorCount(i);

			// Decor that was never bought and has no default is written as -1 instead of its
			// level. For example, levels [2,0,3], bought counts [1,0,0] and defaults
			// [false,false,true] give "2,-1,3".
			if (amount == 0 && !isDecorHasDefault)
			{
				decorDataStringBuilder.Append((-1).ToString());
			}
			else
			{
				decorDataStringBuilder.Append(decorItemsLevel[i].ToString());
			}
		}

		string decorDataString = decorDataStringBuilder.ToString();

		UpdateUserDataRequest request = new UpdateUserDataRequest();
		request.Data = new Dictionary<string, string>();
		request.Data.Add(DECOR_DATA_KEY, decorDataString);
		// Public permission lets other players read this entry through GetVisitingData.
		request.Permission = UserDataPermission.Public;
		PlayFabClientAPI.UpdateUserData(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void UpdateCatData(List<int> catItemsLevel, UnityAction<UpdateUserDataResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		StringBuilder catDataStringBuilder = new StringBuilder();
		for (int i = 0; i < catItemsLevel.Count; i++)
		{
			if (i > 0)
			{
				catDataStringBuilder.Append(",");
			}

			// Each stored value is the given level minus one, for example [1,3] becomes "0,2". A
			// zero input becomes -1.
			int catDataIndex = catItemsLevel[i] - 1;
			catDataStringBuilder.Append(catDataIndex.ToString());
		}

		string catDataString = catDataStringBuilder.ToString();

		UpdateUserDataRequest request = new UpdateUserDataRequest();
		request.Data = new Dictionary<string, string>();
		request.Data.Add(CAT_ITEM_KEY, catDataString);
		// Public, like the decor entry, so visitors can read it through GetVisitingData.
		request.Permission = UserDataPermission.Public;
		PlayFabClientAPI.UpdateUserData(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void AddToWishlist(string item, UnityAction<ExecuteCloudScriptResult> action, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "addToWishlist";
		request.FunctionParameter = new
		{
			item = item
		};
		// The cloud script addToWishlist receives the item. Its FunctionResult is expected to be
		// JSON with a success flag and a wishlistResult string.
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// action runs before the script error check, so it also receives results that carry a
			// cloud script error.
			if (action != null)
			{
				action(result);
			}

			if (result.Error == null)
			{
				JSONNode response = JSON.Parse(result.FunctionResult.ToString());
				bool isSuccess = response["success"].AsBool;
				string updatedWishlistString = (string)response["wishlistResult"];

				// Subscribers are notified only when the script reports success, and they receive
				// the updated wishlist string from the server.
				if (isSuccess && UpdatedWishlist != null)
				{
					UpdatedWishlist(updatedWishlistString);
				}
			}
			else
			{
				Debug.LogError("PlayfabManager.AddToWishlist() result contains PlayfabError. With ErrorCode : " + result.Error.Error + " and ErrorMessage : " + result.Error.Message);
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetWishlist(UnityAction<GetUserDataResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		// The request sets no PlayFabId, so it reads the calling player's own wishlist entry.
		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = new List<string>();
		request.Keys.Add(WISHLIST_KEY);

		PlayFabClientAPI.GetUserData(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager.GetWishlit() " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void RemoveFromWishlist(int slotIdx, UnityAction<ExecuteCloudScriptResult> action, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "removeFromWishlist";
		request.FunctionParameter = new
		{
			itemIdx = slotIdx
		};
		// The slot index is passed as itemIdx, so the server script decides which entry to drop.
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}

			if (result.Error == null)
			{
				JSONNode response = JSON.Parse(result.FunctionResult.ToString());
				string updatedWishlistString = (string)response["wishlistResult"];
				// Unlike AddToWishlist, this raises UpdatedWishlist whenever the script ran
				// without error, without reading a success flag.
				if (UpdatedWishlist != null)
				{
					UpdatedWishlist(updatedWishlistString);
				}
			}
			else
			{
				Debug.LogError("PlayfabManager.RemoveFromWishlist() result contains PlayfabError. With ErrorCode : " + result.Error.Error + " and ErrorMessage : " + result.Error.Message);
			}
		}, (error) => {
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetFriendsList(UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "getFriendsList";
		// The state of quest 90 decides whether addPlayer = true is sent; when that quest is
		// locked the script runs with no parameter.
		Elvevan.HM4.QuestSystem.Quest.QuestState stateFriendRiver = Core.Instance.questManager.GetQuestState(90);
        if (!Elvevan.HM4.QuestSystem.Quest.IsStateLocked(stateFriendRiver)){
			request.FunctionParameter = new
			{
				addPlayer = true
			};
		}
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: GetFriendsList() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetPlayersToAddList(UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "getPlayersToAddList";
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: GetPlayersToAddList() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void SendFriendRequest(string playfabId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "sendFriendRequest";
		request.FunctionParameter = new
		{
			friendId = playfabId
		};

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: sendFriendRequest() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void CancelFriendRequest(string playfabId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		// Cancelling an outgoing request uses the same removeFriend cloud script as removing a
		// friend.
		RemoveFriend(playfabId, action, failAction);
	}

	public void AcceptFriend(string playfabId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "acceptFriend";
		request.FunctionParameter = new
		{
			friendId = playfabId
		};

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: AcceptFriend() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void DeclineFriend(string playfabId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		// Declining a request also goes through RemoveFriend, so the server treats cancel, decline
		// and remove alike.
		RemoveFriend(playfabId, action, failAction);
	}

	public void RemoveFriend(string playfabId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "removeFriend";
		request.FunctionParameter = new
		{
			friendId = playfabId
		};

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: RemoveFriend() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void SendSocialHelp(string receiverPlayfabId, string helpType, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "sendSocialHelp";
		request.FunctionParameter = new
		{
			receiverId = receiverPlayfabId,
			type = helpType
		};

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// check success
			if(result.Error == null)
            {
				// FunctionResult is expected to be JSON with a boolean success field.
				JSONNode root = JSON.Parse(result.FunctionResult.ToString());
				bool bSuccess = root["success"].AsBool;
				if(bSuccess)
                {
					// On success, the message bus is sent "SOCIAL_HELP" with "energy" and 1 for
					// whatever listens on it.
					Core.Instance.messageBus.Send("SOCIAL_HELP", "energy", 1);
				}
				// action runs for every result without a script error, including ones where
				// success is false, so callers must read the flag themselves.
				if (action != null)
				{
					action(result);
				}
			}
            else
            {
				string errorMessage = "PlayfabManager.SendSocialHelp() result contains PlayfabError. With ErrorCode : " + result.Error.Error + " and ErrorMessage : " + result.Error.Message;
				Debug.LogError(errorMessage);
				if (failAction != null)
				{
					// A cloud script error is passed on as a new PlayFabError that carries only
					// the combined message, and action is not called.
					failAction(new PlayFabError()
					{
						ErrorMessage = errorMessage
					});
				}
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: SendSocialHelp() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetCanSendItemTo(string receiverPlayfabId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "getCanSendItemTo";
		request.FunctionParameter = new
		{
			receiverId = receiverPlayfabId
		};
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: GetCanSendItemTo() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void SetAlreadySendItemTo(string playfabId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "setAlreadySendItemTo";
		request.FunctionParameter = new
		{
			receiverId = playfabId
		};
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// On a script error, failAction runs and then action still runs below, so a caller
			// passing both receives both.
			if (result.Error != null)
			{
				string errorMessage = "PlayfabManager: SetAlreadySendItemTo() with script execution error : " + result.Error.Error;
				Debug.LogError(errorMessage);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = errorMessage
					});
				}
			}

			// Reached for every successful HTTP call, whether or not the script reported an error.
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager: SetAlreadySendItemTo() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public static void StoreServerCloudSaveTimeLocally(string timeInString)
	{
		// PlayerPrefs.Save writes to disk at once, so the stamp survives even if the app stops
		// before Unity's next automatic save.
		PlayerPrefs.SetString(CLOUD_SAVE_TIME_ON_SERVER_KEY, timeInString);
		PlayerPrefs.Save();
	}

	public static string GetServerCloudSaveTimeStoredLocally()
	{
		// Returns null both when the key is missing and when it holds an empty string. Callers
		// such as CompareLocalToCloudAndAct then treat the time as DateTime.MinValue.
		string timeInString = string.Empty;
		if (PlayerPrefs.HasKey(CLOUD_SAVE_TIME_ON_SERVER_KEY))
		{
			timeInString = PlayerPrefs.GetString(CLOUD_SAVE_TIME_ON_SERVER_KEY);
		}

		if (!string.IsNullOrEmpty(timeInString))
		{
			return timeInString;
		}
		return null;
	}

	private void AutoSaveHandler(PlayerData playerData)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("PlayfabManager.AutoSaveHandler() : invoked with isLoggedIn = " + PlayfabManager.IsLoggedIn + " and shouldAutoSave = " + shouldAutoSaveToCloud);
		}

		// Autosave is skipped when not logged in, or while another comparison or upload has
		// cleared the flag.
		if (!PlayfabManager.IsLoggedIn)
		{
			return;
		}

		if (!shouldAutoSaveToCloud)
		{
			return;
		}

		// With no stored sync time, the last sync counts as DateTime.MinValue, so the elapsed
		// minutes are huge and the save goes ahead.
		System.DateTime lastCloudSaveExecutionTime = DateTime.MinValue;
		string lastCloudSaveExecutionTimeString = PlayerPrefs.GetString(LAST_SYNC_PLAYERDATA_TO_CLOUD_TIME_KEY);
		if (!string.IsNullOrEmpty(lastCloudSaveExecutionTimeString))
		{
			// The stored value was written with DateTime.Now.ToString(), so it parses back under
			// the same culture settings.
			lastCloudSaveExecutionTime = System.DateTime.Parse(lastCloudSaveExecutionTimeString);
		}
		System.DateTime currentTime = System.DateTime.Now;
		double totalMinutes = currentTime.Subtract(lastCloudSaveExecutionTime).TotalMinutes;

		if (Debug.isDebugBuild)
		{
			Debug.Log("PlayfabManager.AutoSaveHandler() : lastCloudSaveExecutionTimeString = " + lastCloudSaveExecutionTimeString + ", currentTime = " + currentTime.ToString() + " totalMinutes = " + totalMinutes);
		}

		// Throttles cloud saves to at most one per minute. For example, a last sync at 10:00:30
		// and a save at 10:01:10 give about 0.67 minutes, and nothing is uploaded.
		if (totalMinutes >= 1)
		{
			// Cleared before the asynchronous comparison so that save events arriving meanwhile
			// return early. Each branch below restores it, and the chooser branch does so only
			// after the player picks.
			shouldAutoSaveToCloud = false;
			// First branch: the stored server time is later than the cloud's, so the upload is
			// cancelled without asking the player.
			CompareLocalToCloudAndAct((cloudTimeString) =>
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("PlayfabManager.AutoSaveHandler() : Compared localcloudsave time to servercloudsave time, result shows that local is newer, autosave cancelled");
				}
				shouldAutoSaveToCloud = true;
			},
			() =>
			{
				// The times are equal, so this device holds the latest cloud save and the data
				// from the save event can overwrite it.
				SavePlayerDataToCloud(playerData,
				(result) =>
				{
					if (Debug.isDebugBuild)
					{
						Debug.Log("PlayfabManager.AutoSaveHandler() : Saved to cloud for local and cloud are equals");
					}
					shouldAutoSaveToCloud = true;
				},
				(error) =>
				{
					Debug.LogError("Encounter error while PlayfabManager.AutoSaveHandler() was trying to save to Cloud");
					shouldAutoSaveToCloud = true;
				});
			},
			(cloudTimeString) =>
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("PlayfabManager.AutoSaveHandler() : Compared localcloudsave time to servercloudsave time, result shows that local is earlier, showing WCloudSave");
				}

				// The cloud has a newer save than the one this device last synced, so the player
				// picks which copy wins before anything is uploaded.
				WCloudSave wCloudSave = Instantiate(Resources.Load<WCloudSave>("Windows/AllScene/WCloudSave"));
				wCloudSave.txtMessage.text = LeanLocalization.GetTranslationText(PlayfabManager.CHOOSE_SAVE_LOCALIZATION_KEY);
				wCloudSave.cloudSelect.SetActive(false);
				// Choosing cloud replaces the running game with the cloud data and stores its
				// timestamp through ReinitCoreWithData.
				wCloudSave.choosesCloudAction = (cloudData, cloudTimestamp) => {
					shouldAutoSaveToCloud = true;
					ReinitCoreWithData(cloudData, cloudTimestamp);
				};
				// Choosing local uploads the localData the chooser passes, which gives the cloud a
				// new timestamp that becomes the stored one.
				wCloudSave.choosesLocalAction = (localData) => {
					SavePlayerDataToCloud(localData,
					(result) =>
					{
						if (Debug.isDebugBuild)
						{
							Debug.Log("Saved to cloud. PlayfabManager.AutoSaveHandler(), player chooses to use local data, and the data was automatically saved to cloud for consistency");
						}
						shouldAutoSaveToCloud = true;
					},
					(error) =>
					{
						Debug.LogError("Failed save to cloud. PlayfabManager.AutoSaveHandler() was trying to save to Cloud for player chooses to use local data");
						shouldAutoSaveToCloud = true;
					});
				};
				Core.Instance.windowManager.ShowWindow(wCloudSave.GetComponent<WindowController>());

			},
			() =>
			{
				// No latest date exists on the cloud, so the first upload creates it.
				SavePlayerDataToCloud(playerData,
				(result) =>
				{
					if (Debug.isDebugBuild)
					{
						Debug.Log("Saved to cloud. PlayfabManager.AutoSaveHandler(), for no data on the cloud");
					}
					shouldAutoSaveToCloud = true;
				},
				(error) =>
				{
					Debug.LogError("Failed save to cloud. PlayfabManager.AutoSaveHandler() was trying to save to Cloud for there isn't any data on the cloud");
					shouldAutoSaveToCloud = true;
				});
			},
			(error) =>
			{
				Debug.LogError("Failed save to cloud. PlayfabManager.AutoSaveHandler() was trying to save to Cloud, but we got playfab error : " + error);
				shouldAutoSaveToCloud = true;
			});
		}
	}

	public void SavePlayerDataToCloud(PlayerData playerData, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		// The save is serialized with Newtonsoft.Json and then compressed and encoded by
		// SaveManager. LoadPlayerDataFromCloud reverses both steps with
		// SaveManager.DecodeAndUncompressString and JsonConvert.DeserializeObject.
		string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(playerData);
		string editedJsonString = SaveManager.CompressAndEncodeString(jsonString);

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "saveGame";
		request.FunctionParameter = new
		{
			playerData = editedJsonString
		};

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error == null)
			{
				JSONNode root = JSON.Parse(result.FunctionResult.ToString());
				bool success = root["success"].AsBool;
				string timeResult = (string)root["timestamp"];
				// A result counts as success only when the call, the script and its success flag
				// all succeed; the other cases reach failAction.
				if (success)
				{
					if (timeResult != null)
					{
						// The server timestamp of this upload becomes the local reference time
						// that later comparisons test against the cloud's latest date.
						PlayfabManager.StoreServerCloudSaveTimeLocally(timeResult.ToString());
					}
					// Stamps the local clock for AutoSaveHandler's one-minute throttle.
					PlayerPrefs.SetString(LAST_SYNC_PLAYERDATA_TO_CLOUD_TIME_KEY, System.DateTime.Now.ToString());

					if (action != null)
					{
						action(result);
					}
				}
				else
				{
					Debug.LogError("PlayfabManager.SavePlayerDataToCloud() : finished with cloudscript execution without error, but the 'success' param we got from server is false, something must be wrong. Most likely server side error");
					if (failAction != null)
					{
						// Script-level failures reach callers as an empty PlayFabError with no
						// message; the detail is only in the log.
						failAction(new PlayFabError());
					}
				}
			}
			else
			{
				Debug.LogError("PlayfabManager.SavePlayerDataToCloud() : error : " + result.Error.Error + " : " + result.Error.Message);
				if (failAction != null)
				{
					failAction(new PlayFabError());
				}
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.SavePlayerDataToCloud() : error : " + error.ErrorMessage);

			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void LoadPlayerDataFromCloud(string playerDataKey, System.Action<PlayerData> action, System.Action noDataAction, System.Action<string> failAction)
	{
		// Not being logged in is reported through failAction with a fixed string, and no request
		// is sent.
		if (!PlayfabManager.IsLoggedIn)
		{
			if (failAction != null)
			{
				failAction("Not Logged In");
			}
			return;
		}

		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = new List<string>();
		request.Keys.Add(playerDataKey);

		PlayFabClientAPI.GetUserData(request, (result) =>
		{
			// Only one key is requested, so an empty Data dictionary means that key does not exist
			// for this player.
			if (result.Data == null || result.Data.Count == 0)
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("PlayfabManager : LoadPlayerDataFromCloud() : Success but no Data");
				}
				// A missing latest-format save falls back to the old-format key, whose data
				// LoadOldPlayerDataFromCloud converts into a PlayerData.
				if (playerDataKey == PlayfabManager.PLAYERDATA_LATEST_KEY)
                {
					// check for old player data (starling game player data)
					if (Debug.isDebugBuild)
					{
						Debug.Log("PlayfabManager: was trying to load latest data, now trying old playerdata (starling version)");
					}
					Core.Instance.playfabManager.LoadOldPlayerDataFromCloud((oldData) =>
					{
						if (action != null)
						{
							action.Invoke(oldData);
						}
					}, () =>
					{
						// noDataAction is invoked without a null check here and on the non-latest
						// path, so callers must pass it.
						noDataAction();
					}, (error) =>
					{
						if (failAction != null)
						{
							failAction.Invoke(error);
						}
					});
                }
                else
                {
					// player data doesnt exist
					noDataAction();
				}
			}
			else
			{
				// Reverses SavePlayerDataToCloud's encoding: decode and uncompress the string,
				// then deserialize the JSON into PlayerData.
				string resultString = result.Data[playerDataKey].Value;
				string decodedString = SaveManager.DecodeAndUncompressString(resultString);

				PlayerData playerData = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerData>(decodedString);

				action(playerData);
			}
		}, (error) =>
		{
			failAction(error.ErrorMessage);
		});
	}

	public void LoadOldPlayerDataFromCloud(System.Action<PlayerData> action, System.Action noDataAction, System.Action<string> failAction)
	{
		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = new List<string>();
		request.Keys.Add(PlayfabManager.PLAYERDATA_OLD_VERSION_KEY);

		PlayFabClientAPI.GetUserData(request, (result) =>
		{
			// A missing old-format entry is reported through noDataAction, which is skipped when
			// null.
			if (result.Data == null || result.Data.Count == 0)
			{
				Debug.Log("PlayfabManager.LoadOldPlayerDataFromCloud() : no data retrieved");
				if (noDataAction != null)
				{
					noDataAction();
				}
			}
			else
			{
				string resultString = result.Data[PlayfabManager.PLAYERDATA_OLD_VERSION_KEY].Value;

				// Old-format saves use their own string layout, which
				// SaveManager.ReadFromOldPlayerData turns into the current PlayerData.
				PlayerData localData = SaveManager.ReadFromOldPlayerData(resultString);

				action(localData);
			}
		}, (error) =>
		{
			failAction(error.ErrorMessage);
		});
	}

	// action param is playerdatalatestDate in string, if the playerdata doesnt exist then returns string.Empty, if error then return error message string
	public void GetPlayerDataLatestDate(System.Action<string> action, System.Action<string> failAction = null)
	{
		// Not being logged in is reported as the localized "not_logged_in" text through
		// failAction.
		if (!PlayfabManager.IsLoggedIn)
		{
			if (failAction != null)
			{
				failAction(LeanLocalization.GetTranslationText("not_logged_in"));
			}
			return;
		}

		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = new List<string>();
		request.Keys.Add(PlayfabManager.PLAYERDATA_LATESTDATE_KEY);

		PlayFabClientAPI.GetUserData(request, (result) =>
		{
			System.DateTime oldCloudDateTime = System.DateTime.MinValue;

			// A missing date entry is a normal case and is reported as an empty string.
			// CompareLocalToCloudAndAct maps it to "no data on cloud".
			if (result.Data == null || result.Data.Count == 0)
			{
				if (action != null)
				{
					// playerData doesnt exist, fine
					action(string.Empty);
				}
			}
			else
			{
				string stringCloudDate = result.Data[PlayfabManager.PLAYERDATA_LATESTDATE_KEY].Value;

				if (action != null)
				{
					action(stringCloudDate);
				}
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error.ErrorMessage);
			}
		});
	}

	public void GetPlayerDataBackupDateString(System.Action<string> action, System.Action<string> failAction = null)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			if (failAction != null)
			{
				failAction(LeanLocalization.GetTranslationText("not_logged_in"));
			}
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "getBackupDates";

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// A null FunctionResult is swapped for an empty string so that ToString below still
			// runs; action then receives an empty string.
			if (result.FunctionResult == null)
			{
				result.FunctionResult = string.Empty;
			}

			if (action != null)
			{
				action(result.FunctionResult.ToString());
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error.ErrorMessage);
			}
		});
	}

	public void CompareLocalToCloudAndAct(System.Action<string> localIsNewerAction,
											System.Action equalsAction,
											System.Action<string> localIsEarlierAction,
											System.Action noDataOnCloudAction,
											System.Action<string> failAction = null)
	{
		// Comparing without a login reports the localized "not_logged_in" text, so none of the
		// four result callbacks run.
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.CompareLocalToCloudAndAct() : error, called when not logged in");
			if (failAction != null)
			{
				failAction(LeanLocalization.GetTranslationText("not_logged_in"));
			}
			return;
		}

		// Decides from timestamps alone, without downloading the save. The cloud's latest date is
		// compared with the server timestamp this device stored at its last upload or load.
		GetPlayerDataLatestDate((cloudTimeString) =>
		{
			if (string.IsNullOrEmpty(cloudTimeString))
			{
				// cloud data doesn't exist
				if (noDataOnCloudAction != null)
				{
					noDataOnCloudAction();
				}
			}
			else
			{
				// The cloud string is parsed outside any try block, so an unparsable value throws
				// inside this callback instead of reaching failAction.
				System.DateTime cloudTime = System.DateTime.Parse(cloudTimeString);
				System.DateTime localCloudSaveTime = System.DateTime.MinValue;
				string timeTxt = GetServerCloudSaveTimeStoredLocally();
				// A missing, empty or unparsable stored time leaves DateTime.MinValue. Any real
				// cloud date is later than that, so the result is "local is earlier".
				if (!string.IsNullOrEmpty(timeTxt))
				{
					try
					{
						localCloudSaveTime = DateTime.Parse(timeTxt);
					}
					catch
					{
						Debug.LogError("PlayfabManager.CompareLocalToCloudAndAct(), can't parse locally saved cloudsavetime: " + timeTxt + ", assuming it is Date.MinValue");
					}
				}

				// compare the locally stored cloud save time with the cloud time
				int comparisonResult = localCloudSaveTime.CompareTo(cloudTime);
				// The branches match the exact values -1, 0 and 1. For example, stored time T and
				// cloud time T give 0 and the equals path; a stored MinValue against cloud time T
				// gives -1 and the earlier path.
				if (comparisonResult == -1)
				{
					// local is earlier
					if (localIsEarlierAction != null)
					{
						localIsEarlierAction(cloudTimeString);
					}
				}
				else if (comparisonResult == 0)
				{
					// if dates are equals, proceed for normal login
					if (equalsAction != null)
					{
						equalsAction();
					}
				}
				else if (comparisonResult == 1)
				{
					// if local is new, should not be happened
					Debug.LogException(new Exception("PlayfabManager.CompareLocalToCloudAndAct() : result in 'local is newer' this shouldn't have happened. LocalCloudSaveTime in UTC : " + localCloudSaveTime.ToString() + " . CloudTime in UTC : " + cloudTime.ToString()));
					if (localIsNewerAction != null)
					{
						localIsNewerAction(cloudTimeString);
					}
				}
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void CompareLocalToCloudAndActWithUI(System.Action equalsAction, WCloudSave.ChoosesLocalActionHandler choosesLocalAction, WCloudSave.ChoosesCloudActionHandler choosesCloudAction, System.Action noDataOnCloudAction, System.Action<string> failAction = null)
	{
		// The loading window opens before the network call and cannot be closed. Every outcome
		// below closes it first and runs the next step from the close callback.
		WInfo loadingInfo = Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));
		string loadingInformTitle = string.Empty;
		string loadingInformMessage = LeanLocalization.GetTranslationText(CHECKING_CLOUD_SAVE_LOCALIZATION_KEY);
		loadingInfo.SetTitle(loadingInformTitle);
		loadingInfo.SetMessage(loadingInformMessage);
		loadingInfo.SetIsLoading(true);
		loadingInfo.SetCloseable(false);
		loadingInfo.GetComponent<WindowController>().ShowWindow(default(Vector2), true);

		// The chooser is shown with the "choose load" text and is handed the caller's local and
		// cloud handlers unchanged.
		System.Action showWCloudSave = () =>
		{
			WCloudSave wCloudSave = Instantiate(Resources.Load<WCloudSave>("Windows/AllScene/WCloudSave"));
			wCloudSave.txtMessage.text = LeanLocalization.GetTranslationText(PlayfabManager.CHOOSE_LOAD_LOCALIZATION_KEY);
			wCloudSave.cloudSelect.SetActive(false);

			wCloudSave.choosesCloudAction = choosesCloudAction;
			wCloudSave.choosesLocalAction = choosesLocalAction;
			Core.Instance.windowManager.ShowWindow(wCloudSave.GetComponent<WindowController>());
		};

		CompareLocalToCloudAndAct(
		(cloudTimeString) =>
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("PlayfabManager.CompareLocalToCloudAndActWithUI() : Compared localcloudsave time to servercloudsave time, result shows that local is newer, showing WCloudSave");
			}

			// Both "local is newer" and "local is earlier" lead to the same chooser.
			loadingInfo.GetComponent<WindowController>().CloseWindow(true, true, () =>
			{
				showWCloudSave();
			});
		}, () =>
		{
			loadingInfo.GetComponent<WindowController>().CloseWindow(true, true, () =>
			{
				if (equalsAction != null)
				{
					equalsAction();
				}
			});
		},
		(cloudTimeString) =>
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("PlayfabManager.CompareLocalToCloudAndActWithUI() : Compared localcloudsave time to servercloudsave time, result shows that local is earlier, showing WCloudSave");
			}
			
			loadingInfo.GetComponent<WindowController>().CloseWindow(true, true, () =>
			{
				showWCloudSave();
			});
		}, () => {

			if (Debug.isDebugBuild)
			{
				Debug.Log("PlayfabManager.CompareLocalToCloudAndActWithUI() : trying to compare localcloudsave time to servercloudsave time, but found no severcloudsavetime");
			}

			if (Debug.isDebugBuild)
			{
				Debug.Log("PlayfabManager.CompareLocalToCloudAndActWithUI() : now attemping to check for old version of player data");
			}
			// With no latest date on the cloud, the old-format key is checked before reporting no
			// data, so an old-format cloud save can still be offered.
			GetUserDataRequest request = new GetUserDataRequest();
			request.Keys = new List<string>();
			request.Keys.Add(PlayfabManager.PLAYERDATA_OLD_VERSION_KEY);

			PlayFabClientAPI.GetUserData(request, (result) =>
			{
				if (result.Data == null || result.Data.Count == 0)
				{
					loadingInfo.GetComponent<WindowController>().CloseWindow(true, true, () =>
					{
						if (noDataOnCloudAction != null)
						{
							noDataOnCloudAction();
						}
					});
				}
				else
				{
					// An old-format save exists, so the chooser is shown instead of the no-data
					// callback.
					loadingInfo.GetComponent<WindowController>().CloseWindow(true, true, () =>
					{
						showWCloudSave();
					});
				}
			}, (error) =>
			{
				loadingInfo.GetComponent<WindowController>().CloseWindow(true, true, () =>
				{
					if (failAction != null)
					{
						failAction(error.ErrorMessage);
					}
				});
			});
		}, (error) => {
			loadingInfo.GetComponent<WindowController>().CloseWindow(true, true, () =>
			{
				if (failAction != null)
				{
					failAction(error);
				}
			});
		});
	}

	public void RedeemCode(string code, System.Action<ExecuteCloudScriptResult> action, System.Action<PlayFabError> failAction)
	{
		// Without a login, this logs and returns without calling either callback, as do several
		// methods below.
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.RedeemCode() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "redeemCode";
		// Sends the player's own PlayFab id along with the code to the redeemCode cloud script.
		request.FunctionParameter = new
		{
			playfabId = Core.Instance.playfabManager.PlayfabId,
			code = code
		};

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void RedeemCoupon(string code, System.Action<RedeemCouponResult> action, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.RedeemCoupon() : error, called when not logged in");
			return;
		}

		// Uses PlayFab's built-in coupon redemption instead of a cloud script.
		RedeemCouponRequest request = new RedeemCouponRequest()
		{
			CouponCode = code
		};

		PlayFabClientAPI.RedeemCoupon(request, (redeemResult) =>
		{
			if (action != null)
			{
				action(redeemResult);
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetReferralRewardInfo(System.Action<string> action, System.Action failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.GetReferralReward() : error, called when not logged in");
			if (failAction != null)
			{
				failAction();
			}
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "getReferralRewardInfo";
		// Asks PlayFab to emit a PlayStream event for this script run. The same is done for claim,
		// social help and IAP treat calls below.
		request.GeneratePlayStreamEvent = true;

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error != null)
			{
				Debug.LogError(result.Error.Message);
				if (failAction != null)
				{
					failAction();
				}
			}
			else
			{
				if (action != null)
				{
					action(result.FunctionResult.ToString());
				}
			}
		}, (error) =>
		{
			Debug.LogError(error.ErrorMessage);
			if (failAction != null)
			{
				failAction();
			}
		});
	}

	public void SetReferral(string targetFacebookId, System.Action<ExecuteCloudScriptResult> action, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.SetReferral() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "setReferrer";
		request.FunctionParameter = new
		{
			selfFacebookId = Core.Instance.facebookManager.FbId,
			referrerFacebookId = targetFacebookId
		};
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// On a script error, failAction runs and then action still runs below, so both can
			// fire for one call.
			if (result.Error != null)
			{
				string errorMessage = "PlayfabManager: SetReferral() with script execution error : " + result.Error.Message;
				Debug.LogError(errorMessage);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = errorMessage
					});
				}
			}

			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.SetReferral() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetReferralData(System.Action<GetUserDataResult> action, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.GetReferralData() : error, called when not logged in");
			return;
		}

		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = new List<string>();
		request.Keys.Add(REFERRAL_KEY);

		PlayFabClientAPI.GetUserData(request, (result) =>
		{
			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			if (failAction != null)
			{
				// The failure callback receives null instead of the PlayFabError.
				failAction(null);
			}
		});
	}

	public void ClaimReferralReward(string fbId, System.Action<string> action, System.Action failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.GetReferralReward() : error, called when not logged in");
			if (failAction != null)
			{
				failAction();
			}
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "claimReferralReward";
		request.FunctionParameter = new
		{
			claimerFbId = fbId
		};
		// The claiming player's Facebook id goes to the script as claimerFbId; action receives the
		// raw FunctionResult text.
		request.GeneratePlayStreamEvent = true;

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error != null)
			{
				Debug.LogError(result.Error.Message);
				if (failAction != null)
				{
					failAction();
				}
			}
			else
			{
				if (action != null)
				{
					action(result.FunctionResult.ToString());
				}
			}
		}, (error) =>
		{
			Debug.LogError(error.ErrorMessage);
			if (failAction != null)
			{
				failAction();
			}
		});
	}

	public void GetTitleNews(System.Action<ExecuteCloudScriptResult> action, System.Action<PlayFabError> failAction)
	{
		// Unlike most methods here, a missing login is reported through failAction, as an empty
		// PlayFabError.
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.GetTitleNews() : error, called when not logged in");
			if (failAction != null)
			{
				failAction(new PlayFabError());
			}
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "getTitleNews";

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error != null)
			{
				Debug.LogError(result.Error);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = result.Error.Message
					});
				}
			}
			else
			{
				if (action != null)
				{
					action(result);
				}
			}
		}, (error) =>
		{
			Debug.LogError(error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void InvalidateTitleNews(string newsId, System.Action<ExecuteCloudScriptResult> action, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.InvalidateTitleNews() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "setTitleNewsAsInvalid";
		request.FunctionParameter = new
		{
			newsId = newsId
		};
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// A script error reaches failAction as a new PlayFabError, and action below still runs
			// with the same result.
			if (result.Error != null)
			{
				Debug.LogError("PlayfabManager: InvalidateTitleNews() with script execution error : " + result.Error.Error);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = "PlayfabManager: InvalidateTitleNews() with script execution error message :" + result.Error.Message
					});
				}
			}

			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.InvalidateTitleNews() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void SetTitleNewsAsRead(string newsId, System.Action<ExecuteCloudScriptResult> action = null, System.Action<PlayFabError> failAction = null)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.SetTitleNewsAsRead() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "setTitleNewsAsRead";
		request.FunctionParameter = new
		{
			newsId = newsId
		};
		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// Same pattern as InvalidateTitleNews: failAction on a script error, then action
			// regardless.
			if (result.Error != null)
			{
				Debug.LogError("PlayfabManager: SetTitleNewsAsRead() with script execution error : " + result.Error.Error);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = "PlayfabManager: SetTitleNewsAsRead() with script execution error message : " + result.Error.Message
					});
				}
			}

			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.SetTitleNewsAsRead() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetSocialHelpReceived(System.Action<string> successAction, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.GetSocialhelpReceived() : error, called when not logged in");
			return;
		}

		GetUserDataRequest request = new GetUserDataRequest();
		request.Keys = new List<string>();
		request.Keys.Add(SOCIAL_HELP_KEY);

		PlayFabClientAPI.GetUserData(request, (result) => {
			// A missing entry becomes an empty string, so callers always get at least "[]".
			string socialHelpItemsString = null;
			if (result.Data != null && result.Data.Count > 0)
			{
				socialHelpItemsString = result.Data[SOCIAL_HELP_KEY].Value;
			}

			if(socialHelpItemsString == null)
            {
				socialHelpItemsString = string.Empty;
			}

			// replaces the legacy hint type with magnifier
			socialHelpItemsString = socialHelpItemsString.Replace("\"type\":\"hint\"", "\"type\":\"magnifier\"");
			// The semicolon-joined items become one JSON array. For example,
			// {"type":"hint"};{"type":"coin"} becomes [{"type":"magnifier"},{"type":"coin"}] after
			// the type replacement above.
			string fixedJsonString = "[" + (string.IsNullOrEmpty(socialHelpItemsString) ? "" : socialHelpItemsString.Trim().Replace(';', ',')) + "]";

			if (successAction != null)
			{
				successAction(fixedJsonString);
			}
		}, (error) => {
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void SetSocialHelpAsRead(string senderId, System.DateTime time, System.Action<ExecuteCloudScriptResult> action = null, System.Action<PlayFabError> failAction = null)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.SetSocialHelpAsRead() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "setSocialHelpAsRead";
		// The time is converted with Utilities.DateTimeToAS3Date before it is sent, while
		// DeleteSocialHelp and DeleteIAPTreat pass their date strings as they are.
		request.FunctionParameter = new
		{
			senderId = senderId,
			date = Utilities.DateTimeToAS3Date(time)
		};
		request.GeneratePlayStreamEvent = true;

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error != null)
			{
				Debug.LogError("PlayfabManager: SetSocialHelpAsRead() with script execution error : " + result.Error.Error);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = "PlayfabManager: SetSocialHelpAsRead() with script execution error message: " + result.Error.Message
					});
				}
			}

			if (action != null)
			{
				action(result);
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.SetSocialHelpAsRead() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void DeleteSocialHelp(string senderId, string date, System.Action<ExecuteCloudScriptResult> action, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.DeleteSocialHelp() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "deleteSocialHelp";
		// senderId and date are sent as received.
		request.FunctionParameter = new
		{
			senderId = senderId,
			date = date
		};
		request.GeneratePlayStreamEvent = true;

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error != null)
			{
				Debug.LogError("PlayfabManager: DeleteSocialHelp() with script execution error : " + result.Error.Error);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = "PlayfabManager: DeleteSocialHelp() with script execution error message: " + result.Error.Message
					});
				}
			}
			else
			{
				if (action != null)
				{
					action(result);
				}
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.DeleteSocialHelp() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void GetIAPTreatReceived(System.Action<ExecuteCloudScriptResult> action, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.GetIAPTreatReceived() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		// Only the script error path is logged here; failAction and action are mutually exclusive.
		request.FunctionName = "getIAPTreat";
		request.GeneratePlayStreamEvent = true;

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error != null)
			{
				Debug.LogError("PlayfabManager: GetIAPTreatReceived() with script execution error : " + result.Error.Error);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = "PlayfabManager: GetIAPTreatReceived() with script execution error message: " + result.Error.Message
					});
				}
			}
			else
			{
				if (action != null)
				{
					action(result);
				}
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.GetIAPTreatReceived() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void SendIAPTreat(string receiverPlayfabId, string productId, UnityAction<ExecuteCloudScriptResult> action = null, UnityAction<PlayFabError> failAction = null)
	{
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		request.FunctionName = "sendIAPTreat";
		request.FunctionParameter = new
		{
			receiverPlayfabId = receiverPlayfabId,
			productId = productId
		};

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			// action is called only when the script ran without error; a script error is passed to
			// failAction as a PlayFabError carrying the combined message.
			if (result.Error == null)
			{
				if (action != null)
				{
					action(result);
				}
			}
			else
			{
				string errorMessage = "PlayfabManager.SendIAPTreat() result contains PlayfabError. With ErrorCode : " + result.Error.Error + " and ErrorMessage : " + result.Error.Message;
				Debug.LogError(errorMessage);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = errorMessage
					});
				}
			}
		}, (error) =>
		{
			Debug.Log("PlayfabManager: SendIAPTreat() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void DeleteIAPTreat(string senderId, string date, System.Action<ExecuteCloudScriptResult> action, System.Action<PlayFabError> failAction)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			Debug.LogError("PlayfabManager.DeleteIAPTreat() : error, called when not logged in");
			return;
		}

		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
		// Uses the same senderId and date parameters as DeleteSocialHelp but calls the
		// deleteIAPTreat script.
		request.FunctionName = "deleteIAPTreat";
		request.FunctionParameter = new
		{
			senderId = senderId,
			date = date
		};
		request.GeneratePlayStreamEvent = true;

		PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
		{
			if (result.Error != null)
			{
				Debug.LogError("PlayfabManager: DeleteIAPTreat() with script execution error : " + result.Error.Error);
				if (failAction != null)
				{
					failAction(new PlayFabError()
					{
						ErrorMessage = "PlayfabManager: DeleteIAPTreat() with script execution error message: " + result.Error.Message
					});
				}
			}
			else
			{
				if (action != null)
				{
					action(result);
				}
			}
		}, (error) =>
		{
			Debug.LogError("PlayfabManager.DeleteIAPTreat() : " + error.ErrorMessage);
			if (failAction != null)
			{
				failAction(error);
			}
		});
	}

	public void AddToStatistic(string statisticName, int amount)
	{
		if (!PlayfabManager.IsLoggedIn)
		{
			return;
		}

		// Sends one statistic update with amount as its Value. How the server combines it with the
		// stored value depends on the statistic's settings there.
		UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest();
		request.Statistics = new List<StatisticUpdate>();
		request.Statistics.Add(new StatisticUpdate()
		{
			StatisticName = statisticName,
			Value = amount
		});

		PlayFabClientAPI.UpdatePlayerStatistics(request, onComplete => {
			Debug.Log("Added Statistic Success");
		}, onError => {
			Debug.Log("Added Statistic Error: " + onError.ErrorMessage);
		});
	}

	public void SendFriendRequestAfterReferral(string fbID)
	{
		// An empty loading dialog stays on screen until the friend request finishes or an error
		// message replaces it.
		WInfo loadingInfo = Core.Instance.windowManager.CreateAndShowMessageDialog("", false, true);

		GetPlayFabIDsFromFacebookIDsRequest getIdRequest = new GetPlayFabIDsFromFacebookIDsRequest()
		{
			FacebookIDs = new List<string>() { fbID }
		};

		// PlayFab maps the Facebook id to a PlayFab id before the friend request can be sent.
		PlayFabClientAPI.GetPlayFabIDsFromFacebookIDs(getIdRequest, onComplete => {
			Debug.Log("Get PlayFabID Success");

			if (onComplete != null)
			{
				// Reads the first mapping entry, matching the single Facebook id in the request.
				string playfabID = onComplete.Data[0].PlayFabId;
				SendFriendRequest(playfabID, (result) =>
				{
					loadingInfo.GetComponent<WindowController>().CloseWindow();

					JSONNode response = JSON.Parse(result.FunctionResult.ToString());

					// The sendFriendRequest script replies with JSON holding success and reply.
					// When success is false, the reply is only logged as a warning, because the
					// dialog has already closed.
					bool success = response["success"].AsBool;
					string reply = (string)response["reply"];
					if (!success)
					{
						Debug.LogWarning(reply);
					}

				}, (error) => {
					// On failure the loading dialog becomes a closeable message showing the error
					// text.
					loadingInfo.SetIsLoading(false);
					loadingInfo.SetCloseable(true);
					loadingInfo.SetMessage(error.ErrorMessage);
				});
			}
		}, (onError) => {
			loadingInfo.SetIsLoading(false);
			loadingInfo.SetCloseable(true);
			loadingInfo.SetMessage(onError.ErrorMessage);
		});
	}
}
