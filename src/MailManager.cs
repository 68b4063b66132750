/*
 * Collects mailbox entries from four remote sources into one list of Mail objects, sorted newest
 * first: title news, social help gifts, app-request items and referral rewards. It also marks
 * entries read or deletes them through the remote call that matches each entry's type. FetchMails
 * starts a coroutine that fires all four requests at once, then checks once per frame until each
 * request has cleared its flag, and only then publishes the list. A fetch starts each time the
 * player manager raises LoggedIn while this component is enabled. Fetch and delete share
 * requestStatus and RequestStatusChanged, so listeners see whichever request last changed the
 * status.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Lean.Localization;
using UnityEngine.Events;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine.UI;


public class MailManager : MonoBehaviour
{
	/// <summary>
	/// Stays at MinValue until a fetch completes while logged in, and is stamped with local time,
	/// not UTC.
	/// </summary>
	public DateTime lastFetch = DateTime.MinValue;
	/// <summary>
	/// A successful fetch replaces this with a new list rather than clearing it, so code holding
	/// the old reference keeps the old contents; deletes remove from whichever list is current.
	/// </summary>
	public List<Mail> mails = new List<Mail>();

	/// <summary>
	/// Every call in this class passes only the status, so message arrives as null.
	/// </summary>
	public delegate void RequestStatusChangedHandler (REQUEST_STATUS status, string message = null);
	public event RequestStatusChangedHandler RequestStatusChanged;
	public delegate void MailsFetchedHandler (List<Mail> mails);
	public event MailsFetchedHandler MailsFetched;
	public delegate void MailReadHandler (Mail mail);
	public event MailReadHandler MailRead;
	public delegate void MailDeletedHandler (Mail mail);
	public event MailDeletedHandler MailDeleted;

	public enum REQUEST_STATUS
	{
		IDLE,
		REQUESTING,
		ERROR
	}

	/// <summary>
	/// A failed fetch or delete leaves this at ERROR until a later request changes it.
	/// </summary>
	public REQUEST_STATUS requestStatus = REQUEST_STATUS.IDLE;


	#region Events Register and Deregister

	private void OnEnable ()
	{
		// Subscribing here and unsubscribing in OnDisable pairs the handler, so a disabled manager
		// does not fetch on login.
		Singleton<Core>.Instance.playfabManager.LoggedIn += PlayfabLoggedInHandler;
	}

	private void OnDisable ()
	{
		Singleton<Core>.Instance.playfabManager.LoggedIn -= PlayfabLoggedInHandler;
	}

	private void PlayfabLoggedInHandler (LoginResult loginResult)
	{
		Singleton<Core>.Instance.mailManager.FetchMails ();
	}

	#endregion

	public void FetchMails ()
	{
		// Only REQUESTING blocks, so a retry after ERROR goes through; a pending delete also sets
		// REQUESTING, so a fetch asked for during a delete is dropped.
		if (requestStatus == REQUEST_STATUS.REQUESTING) {
			Debug.LogWarning ("MailManger.FetchMails() ignored. Called when fetching");
			return;
		}

		requestStatus = REQUEST_STATUS.REQUESTING;
		if (RequestStatusChanged != null) {
			RequestStatusChanged (requestStatus);
		}

		// The fail callback runs only when the player is not logged in; a single source failing is
		// just logged, and the fetch still ends IDLE with fewer mails.
		StartCoroutine (FetchMailsEnumerator (
			delegate {
				requestStatus = REQUEST_STATUS.IDLE;
				lastFetch = DateTime.Now;
				if (RequestStatusChanged != null) {
					RequestStatusChanged (requestStatus);
				}
			}, delegate {
				requestStatus = REQUEST_STATUS.ERROR;
				if (RequestStatusChanged != null) {
					RequestStatusChanged (requestStatus);
				}
			}
		));
	}

	/// <summary>
	/// Only title news is reported to the server; the other types change just the local flag, and
	/// the next fetch replaces these objects with new ones.
	/// </summary>
	public void SetMailAsRead (Mail mail)
	{
		if (!PlayfabManager.IsLoggedIn) {
			return;
		}

		switch (mail.type) {
			case MailType.TITLE_NEWS:
				// Both callbacks are null, so the local flag below is set whatever the server
				// answers.
				Singleton<Core>.Instance.playfabManager.SetTitleNewsAsRead (mail.id, null, null);
				break;
			case MailType.SOCIAL_HELP:
				break;
			case MailType.APPREQUEST_ITEMS:
				break;
			case MailType.REFERRAL:
				break;
		}

		mail.read = true;
		if (MailRead != null) {
			MailRead (mail);
		}

		Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.Mailbox);
	}

	/// <summary>
	/// True as soon as one mail is unread; a null or empty list gives false.
	/// </summary>
	public bool ShouldShowNotification ()
	{
		if (mails == null) return false;
		if (mails.Count == 0) {
			return false;
		}

		foreach (var mail in mails) {
			if (mail.read == false) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The local list shadows the field and is assigned to it only after all requests finish, so
	/// listeners never see a partial list.
	/// </summary>
	IEnumerator FetchMailsEnumerator (Action successAction = null, Action failAction = null)
	{
		var mails = new List<Mail> ();
		if (PlayfabManager.IsLoggedIn) {
			bool checkingTitleNews = true;
			Singleton<Core>.Instance.playfabManager.GetTitleNews (delegate (ExecuteCloudScriptResult result) {
				checkingTitleNews = false;
				if (result.Error != null) {
					Debug.LogError (result.Error);
				} else {
					// The cloud-script result is turned back into text and parsed as an array of
					// news items.
					var data = JSON.Parse (result.FunctionResult.ToString ()).AsArray;
					foreach (JSONNode newsItem in data) {
						string body;
						string url;
						string items;
						// Body is expected to be JSON holding desc, url and items; if parsing or a
						// cast throws, the raw Body text becomes the message and url and items are
						// left empty.
						try {
							JSONNode bodyJSON = JSON.Parse ((string)newsItem ["Body"]);
							body = (string)bodyJSON ["desc"];
							url = (string)bodyJSON ["url"];
							items = (string)bodyJSON ["items"];
						} catch {
							// body is ok for now. Just that it doesn't have items and url
							body = newsItem ["Body"].Value;
							url = string.Empty;
							items = string.Empty;
						}

						Mail mail = new Mail ();
						mail.type = MailType.TITLE_NEWS;
						mail.id = (string)newsItem ["NewsId"];
						mail.title = (string)newsItem ["Title"];
						mail.time = DateTime.Parse ((string)newsItem ["Timestamp"]);
						mail.read = newsItem ["read"].AsBool;
						mail.senderName = "System";
						mail.message = body;
						mail.url = url;

						// Items are comma separated, so "a,b" becomes two entries and an empty
						// value gives an empty list.
						if (string.IsNullOrEmpty (items)) {
							mail.items = new List<string> ();
						} else {
							mail.items = new List<string> (items.Split (new [] { ',' }));
						}


						mails.Add (mail);
					}
				}
			}, delegate (PlayFabError error) {
				Debug.Log (error.ErrorMessage);
				checkingTitleNews = false;
			});

			bool checkingSocialHelp = true;
			Singleton<Core>.Instance.playfabManager.GetSocialHelpReceived (delegate (string result) {
				// The flag clears before parsing, so the coroutine can move on even if parsing
				// below throws.
				checkingSocialHelp = false;
				var socialHelps = JSON.Parse (result).AsArray;
				foreach (JSONNode socialHelp in socialHelps) {
					Mail mail = new Mail ();
					mail.type = MailType.SOCIAL_HELP;
					mail.id = string.Empty;
					mail.title = "Social Help";
					mail.read = socialHelp ["read"].AsBool;
					// The standard parse is tried first and then the AS3 format; if both throw
					// FormatException, time keeps the default that Mail gives it.
					try {
						// C# DateTime Format
						mail.time = DateTime.Parse (socialHelp ["date"].Value);
					} catch (FormatException) {
						try {
							// AS3 DateTime Format
							mail.time = Utilities.AS3DateToDateTime (socialHelp ["date"].Value, false);
						} catch (FormatException) {
						}
					}
					string socialHelpType = (string) socialHelp ["type"];
					// Quantity comes from GetQuantityForSocialHelp, so type "energy" gives "5
					// energy" and an unknown type gives "1 " plus the type.
					string itemStr = GetQuantityForSocialHelp (socialHelpType) + " " + socialHelpType;
					mail.items = new List<string> (new [] { itemStr });
					mail.senderId = (string)socialHelp ["senderId"];
					mail.senderName = (string)socialHelp ["senderName"];
					// The "{0}" placeholder is stripped rather than filled in.
					mail.message = LeanLocalization.GetTranslationText ("your_friend_sent_gift").Replace ("{0}", string.Empty);
					mail.url = string.Empty;
					mails.Add (mail);
				}
			}, delegate (PlayFabError error) {
				Debug.Log (error.ErrorMessage);
				checkingSocialHelp = false;
			});

			bool checkingFacebookAppRequestItems = true;
			Singleton<Core>.Instance.facebookManager.GetAppRequestsItems (delegate (string result) {
				checkingFacebookAppRequestItems = false;
				var appRequestItems = JSON.Parse (result).AsArray;
				foreach (JSONNode appRequestItem in appRequestItems) {
					Mail mail = new Mail ();
					mail.type = MailType.APPREQUEST_ITEMS;
					mail.items = new List<string> (new [] { "1 " + (string)appRequestItem ["item"] });
					mail.senderId = (string)appRequestItem ["senderId"];
					mail.senderName = (string)appRequestItem ["senderName"];
					mail.id = (string)appRequestItem ["id"];
					mail.time = DateTime.Parse ((string)appRequestItem ["date"]);
					mail.title = LeanLocalization.GetTranslationText ("item");
					mail.message = LeanLocalization.GetTranslationText ("hello_you_got");

					mails.Add (mail);
				}
			}, delegate (string error) {
				Debug.Log (error);
				checkingFacebookAppRequestItems = false;
			});

			bool checkingReferrals = true;
			// Unlike the other sources, checkingReferrals is cleared only in the nested
			// reward-info callbacks or in the branches with no reward, so the wait covers both
			// requests.
			Singleton<Core>.Instance.playfabManager.GetReferralData ((GetUserDataResult result) => {
				if (result.Data.ContainsKey ("referral")) {
					List<string> fbIds = new List<string>();
					// Get the Fb Ids from the player having this Referral Data
					// NOTE: this data might be overwritten when several referrals are submitted
					string data = result.Data["referral"].Value;
					// Picks each run of word characters that ends in "falsec" and drops that
					// suffix, so "abc123falsec" yields "abc123".
					for (var match = System.Text.RegularExpressions.Regex.Match(data, "\\w+falsec"); match.Success; match = match.NextMatch()) {
						string fbId = match.Value.Replace("falsec", string.Empty);
						fbIds.Add (fbId);
					}
					// Create the reward mail if there's any reward found
					if (fbIds.Count >= 0) {
						Singleton<Core>.Instance.playfabManager.GetReferralRewardInfo((rewardInfo) =>
						{
							string rewardItems = JSONNode.Parse(rewardInfo)["refereeReward"];
							checkingReferrals = false;
							// refereeReward is pipe separated, so "a|b" gives two items, and every
							// referral mail shares this one list instance.
							var items = new List<string>(rewardItems.Split(new[] { '|' }));
							foreach (string fbId in fbIds) {
								Mail mail = new Mail ();
								mail.type = MailType.REFERRAL;
								mail.senderId = fbId;
								mail.senderName = fbId;
								mail.title = LeanLocalization.GetTranslationText ("referral_reward");
								mail.message = LeanLocalization.GetTranslationText ("friend_referred_info");
								mail.items = items;
								mails.Add (mail);
							}
						},
						() =>
						{
							checkingReferrals = false;
						});
					}
					else
					{
						checkingReferrals = false;
					}
				} else {
					checkingReferrals = false;
				}
				
					
			}, delegate (PlayFabError error) {
				Debug.Log (error);
				checkingReferrals = false;
			});

			// Wait until all the requests finish
			while (checkingTitleNews || checkingSocialHelp || checkingFacebookAppRequestItems || checkingReferrals) {
				// Yields one frame per check until all four flags are false.
				yield return null;
			}

			// order list of mails from newest to oldest
			mails.Sort (
				delegate (Mail x, Mail y) {
					// Comparing y to x reverses the usual order, so later times come first.
					return y.time.CompareTo (x.time);
				}
			);

			// Published only after every source has answered, then listeners and the mailbox
			// notification are updated.
			this.mails = mails;
			if (MailsFetched != null) {
				MailsFetched (mails);
			}
			Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.Mailbox);

			if (successAction != null) {
				successAction ();
			}
		} else if (failAction != null) {
			failAction ();
		}
	}

	/// <summary>
	/// Each mail type goes to its own remote call; only on success is the mail removed, MailDeleted
	/// raised, the notification refreshed and successAction called. When not logged in it fails
	/// with "restricted" and leaves the status unchanged.
	/// </summary>
	public void DeleteMail (Mail mail, Action successAction = null, Action<string> failAction = null)
	{
		if (!PlayfabManager.IsLoggedIn) {
			if (failAction != null) {
				failAction ("restricted");
			}
			return;
		}

		requestStatus = REQUEST_STATUS.REQUESTING;
		if (RequestStatusChanged != null) {
			RequestStatusChanged (requestStatus);
		}
		switch (mail.type) {
			case MailType.TITLE_NEWS:
				Singleton<Core>.Instance.playfabManager.InvalidateTitleNews (mail.id, delegate(ExecuteCloudScriptResult result) {
					if (result.Error == null) {
						var data = JSON.Parse(result.FunctionResult.ToString());
						requestStatus = REQUEST_STATUS.IDLE;
						if (RequestStatusChanged != null) {
							RequestStatusChanged (requestStatus);
						}
						// The request counts as finished (IDLE) even when the server returns
						// success false; in that case failAction gets the server's reply text.
						if (data["success"].AsBool) {
							mails.Remove (mail);
							if (MailDeleted != null) {
								MailDeleted (mail);
							}
							Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.Mailbox);
							if (successAction != null) {
								successAction ();
							}
						} else {
							if (failAction != null) {
								failAction((string)data["reply"]);
							}
						}
					} else {
						requestStatus = REQUEST_STATUS.ERROR;
						if (RequestStatusChanged != null) {
							RequestStatusChanged (requestStatus);
						}
						if (failAction != null) {
							failAction (result.Error.Error);
						}
					}
					
				}, delegate(PlayFabError error) {
					requestStatus = REQUEST_STATUS.ERROR;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					if (failAction != null) {
						failAction (error.ErrorMessage);
					}
				});
				break;
			case MailType.APPREQUEST_ITEMS:
				Singleton<Core>.Instance.facebookManager.DeleteAppRequest (mail.id, delegate {
					requestStatus = REQUEST_STATUS.IDLE;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					mails.Remove (mail);
					if (MailDeleted != null) {
						MailDeleted (mail);
					}
					Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.Mailbox);
					if (successAction != null) {
						successAction ();
					}
				},
				delegate {
					requestStatus = REQUEST_STATUS.ERROR;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					if (failAction != null) {
						failAction ("Error Deleting AppRequest in MailManager");
					}
				});
				break;
			case MailType.SOCIAL_HELP:
				Singleton<Core>.Instance.playfabManager.DeleteSocialHelp (
					mail.senderId, Utilities.DateTimeToAS3Date (mail.time), delegate(ExecuteCloudScriptResult result) {
						if (result.Error == null) {
							var data = JSON.Parse(result.FunctionResult.ToString());
							requestStatus = REQUEST_STATUS.IDLE;
							if (RequestStatusChanged != null) {
								RequestStatusChanged (requestStatus);
							}
							if (data["success"].AsBool) {
								mails.Remove (mail);
								if (MailDeleted != null) {
									MailDeleted (mail);
								}
								Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.Mailbox);
								if (successAction != null) {
									successAction ();
								}
							} else {
								if (failAction != null) {
									failAction((string)data["reply"]);
								}
							}
						} else {
							requestStatus = REQUEST_STATUS.ERROR;
							if (RequestStatusChanged != null) {
								RequestStatusChanged (requestStatus);
							}
							if (failAction != null) {
								failAction (result.Error.Error);
							}
						}
					
				}, delegate(PlayFabError error) {
					requestStatus = REQUEST_STATUS.ERROR;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					if (failAction != null) {
						failAction (error.ErrorMessage);
					}
				});
				break;
			case MailType.REFERRAL:
				// delete the referral data after receiving the reward
				Singleton<Core>.Instance.playfabManager.ClaimReferralReward (mail.senderId, (result) => {
					requestStatus = REQUEST_STATUS.IDLE;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					mails.Remove (mail);
					if (MailDeleted != null) {
						MailDeleted (mail);
					}
					Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.Mailbox);
					if (successAction != null) {
						successAction ();
					}
				}, () => {
					requestStatus = REQUEST_STATUS.ERROR;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					if (failAction != null) {
						failAction ("Error claim referral reward");
					}
				});
				break;
			case MailType.IAP_TREAT:
				// The time is sent in round-trip "o" format, and on success the IAPTreat
				// notification is refreshed rather than the mailbox one.
				Singleton<Core>.Instance.playfabManager.DeleteIAPTreat (mail.senderId, mail.time.ToString("o"), delegate (ExecuteCloudScriptResult result) {
					requestStatus = REQUEST_STATUS.IDLE;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					mails.Remove (mail);
					if (MailDeleted != null) {
						MailDeleted (mail);
					}
					Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.IAPTreat);
					if (successAction != null) {
						successAction ();
					}
				}, delegate (PlayFabError error) {
					requestStatus = REQUEST_STATUS.ERROR;
					if (RequestStatusChanged != null) {
						RequestStatusChanged (requestStatus);
					}
					if (failAction != null) {
						failAction ("Error Deleting AppRequest in MailManager");
					}
				});
				break;
			// Any other type fails at once, sets ERROR and sends no request.
			default:
				requestStatus = REQUEST_STATUS.ERROR;
				if (RequestStatusChanged != null) {
					RequestStatusChanged (requestStatus);
				}
				if (failAction != null) {
					failAction ("Type not being handled");
				}
				break;
		}
	}

	/// <summary>
	/// Gives the gift count shown for a social help type: 5 for energy, 2 for magnifier, 1 for
	/// anything else.
	/// </summary>
	int GetQuantityForSocialHelp (string help)
	{
		switch (help) {
			case "energy":
				return 5;
			case "magnifier":
				return 2;
			default:
				return 1;
		}
	}
}
