using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using Lean.Localization;

/// <summary>
/// One row in a player list; FriendStatus decides which of the two buttons show and which backend
/// call each one makes.
/// </summary>
public class PlayerListItemController : MonoBehaviour
{
    public Image imgDisplayPic;
    public TextMeshProUGUI txtDisplayName;

    public Button btnFriendAdd;
    public Button btnFriendRemove;
    public TextMeshProUGUI txtFriendAdd;
    public TextMeshProUGUI txtFriendRemove;

    public PlayfabVisitDelegate playfabVisitDelegate;

    private FriendActionDelegate friendAddActionDelegate;

    private FriendActionDelegate friendRemoveActionDelegate;

    private Sprite displayPicSprite;

    private PlayfabManager.FRIEND_STATUS friendStatus;

    private string FRIEND_ACTION_REQUEST_TEXT = "add";

    private string FRIEND_ACTION_UNFRIEND_TEXT = "remove";

    private string FRIEND_ACTION_PENDING_TEXT = "cancel";

    private string FRIEND_ACTION_ACCEPT_TEXT = "accept";

    private string FRIEND_ACTION_DECLINE_TEXT = "decline";

    private string playfabId = string.Empty;
    private string playfabName = string.Empty;

    private string fbId = string.Empty;
    private string fbName = string.Empty;

    /// <summary>
    /// Setting this swaps both button labels and both click handlers together, so a row never shows
    /// a label for an action it will not perform.
    /// </summary>
    public PlayfabManager.FRIEND_STATUS FriendStatus
    {
        get
        {
            return friendStatus;
        }
        set
        {
            friendStatus = value;
            // A status not listed here leaves the buttons and handlers as they were.
            switch (friendStatus)
            {
                case PlayfabManager.FRIEND_STATUS.NOT_FRIEND:
                    btnFriendAdd.gameObject.SetActive(true);
                    txtFriendAdd.text = LeanLocalization.GetTranslationText(FRIEND_ACTION_REQUEST_TEXT);
                    friendAddActionDelegate = TrySendFriendRequest;
                    btnFriendRemove.gameObject.SetActive(false);
                    txtFriendRemove.text = string.Empty;
                    friendRemoveActionDelegate = null;
                    break;
                case PlayfabManager.FRIEND_STATUS.PENDING:
                    btnFriendAdd.gameObject.SetActive(false);
                    txtFriendAdd.text = string.Empty;
                    friendAddActionDelegate = null;
                    btnFriendRemove.gameObject.SetActive(true);
                    txtFriendRemove.text = LeanLocalization.GetTranslationText(FRIEND_ACTION_PENDING_TEXT);
                    friendRemoveActionDelegate = TryCancelFriendRequest;
                    break;
                case PlayfabManager.FRIEND_STATUS.TO_CONFIRM:
                    btnFriendAdd.gameObject.SetActive(true);
                    txtFriendAdd.text = LeanLocalization.GetTranslationText(FRIEND_ACTION_ACCEPT_TEXT);
                    friendAddActionDelegate = TryAcceptFriend;
                    btnFriendRemove.gameObject.SetActive(true);
                    txtFriendRemove.text = LeanLocalization.GetTranslationText(FRIEND_ACTION_DECLINE_TEXT);
                    friendRemoveActionDelegate = TryDeclineFriend;
                    break;
                case PlayfabManager.FRIEND_STATUS.FRIEND:
                    btnFriendAdd.gameObject.SetActive(false);
                    txtFriendAdd.text = string.Empty;
                    friendAddActionDelegate = null;
                    btnFriendRemove.gameObject.SetActive(true);
                    txtFriendRemove.text = LeanLocalization.GetTranslationText(FRIEND_ACTION_UNFRIEND_TEXT);
                    friendRemoveActionDelegate = TryRemoveFriend;
                    break;
                // Facebook friends get no buttons, so only the visit action is left for them.
                case PlayfabManager.FRIEND_STATUS.FACEBOOK_FRIEND:
                    btnFriendAdd.gameObject.SetActive(false);
                    txtFriendAdd.text = string.Empty;
                    friendAddActionDelegate = null;
                    btnFriendRemove.gameObject.SetActive(false);
                    txtFriendRemove.text = string.Empty;
                    friendRemoveActionDelegate = null;
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the ids used by every later button click; the name falls back to the Facebook name
    /// when the PlayFab name is null or empty.
    /// </summary>
    public void SetId(string playfabId, string fbId, string playfabName = null, string fbName = null)
    {
        this.playfabId = playfabId;
        this.fbId = fbId;
        this.playfabName = playfabName;
        this.fbName = fbName;

        if (!string.IsNullOrEmpty(playfabName))
        {
            // Strips a trailing " (123)" or "()" suffix, so "Anna (42)" is shown as "Anna".
            txtDisplayName.text = Regex.Replace(playfabName, @"\s?\((\d+)?\)?$", string.Empty);
        }
        else
        {
            txtDisplayName.text = this.fbName;
        }
         
        // Both actions are empty, so the no-data and picture paths change nothing on screen yet.
        Action noDataAction = delegate
        {

        };

        Action fetchProfilePicAction = delegate
        {

        };

        if (!String.IsNullOrEmpty(fbId) && !String.IsNullOrEmpty(fbName))
        {

            fetchProfilePicAction();

        }
        else if (!String.IsNullOrEmpty(playfabId))
        {
            // Runs only when no Facebook id and name were passed in, to look them up through the
            // profile's linked accounts.
            Core.Instance.playfabManager.GetPlayerProfile(playfabId, delegate (GetPlayerProfileResult result) {

                // The row can be destroyed while the request is in flight; Unity's overloaded ==
                // reports a destroyed object as null, so this stops writes to dead UI.
                if (this == null)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.LogWarning("PlayerListItemController.SetFBId().GetPlayerProfile() request has finished, but the controller itself == null (no longer exist), it might be destroyed before the async request ended");
                    }

                    return;
                }

                if (result != null && result.PlayerProfile != null && result.PlayerProfile.LinkedAccounts != null)
                {

                    foreach (LinkedPlatformAccountModel account in result.PlayerProfile.LinkedAccounts)
                    {
                        // Every Facebook account found overwrites the ids, so the last one in the
                        // list wins.
                        if (account.Platform == LoginIdentityProvider.Facebook)
                        {
                            this.fbId = account.PlatformUserId;
                            this.fbName = account.Username;

                            // An empty Facebook username keeps the PlayFab name already on screen.
                            if (!String.IsNullOrEmpty(this.fbName))
                            {
                                txtDisplayName.text = this.fbName;
                            }

                            fetchProfilePicAction();
                        }
                    }

                }

            }, delegate (PlayFabError error) {

                noDataAction();

            });

        }
        else
        {
            noDataAction();
        }

    }

    /// <summary>
    /// The name comes from the button's click event; an unknown name only plays the click sound.
    /// </summary>
    public void OnButtonClick(string name)
    {
        SoundManager.PlaySFX("button_click");

        switch(name)
        {
            case "visit":
                // Tells the visit screen whether it should offer an add-friend action, which is
                // true for strangers and Facebook-only friends.
                bool isAddExists = (friendStatus == PlayfabManager.FRIEND_STATUS.NOT_FRIEND || friendStatus == PlayfabManager.FRIEND_STATUS.FACEBOOK_FRIEND);

                if (playfabVisitDelegate != null)
                {
                    playfabVisitDelegate(playfabId, playfabName, fbId, fbName, displayPicSprite, isAddExists);
                }

                break;
            case "friend_add":

                // The handler is null in states whose button is hidden, so a stray click does
                // nothing.
                if (friendAddActionDelegate != null)
                {
                    friendAddActionDelegate(playfabId);
                }

                break;
            case "friend_remove":

                if (friendRemoveActionDelegate != null)
                {
                    friendRemoveActionDelegate(playfabId);
                }

                break;
        }
    }

    #region Add Friend Related
    /// <summary>
    /// Shows a blocking loading dialog that cannot be closed until the request ends.
    /// </summary>
    private void TrySendFriendRequest(string playfabId)
    {
        WInfo wInfo = CreateAndShowMessageDialog(string.Empty, false, true);

        Core.Instance.playfabManager.SendFriendRequest(playfabId, delegate (ExecuteCloudScriptResult result) {

            wInfo.GetComponent<WindowController>().CloseWindow();

            // The status becomes pending before the reply is read, even when the reply reports
            // failure.
            FriendStatus = PlayfabManager.FRIEND_STATUS.PENDING;

            JSONNode resultNode = JSON.Parse(result.FunctionResult.ToString());

            bool isSuccess = resultNode["success"].AsBool;
            string message = (string)resultNode["reply"];

            // This reply means the other player had already asked, so the request became a
            // friendship and the row is removed.
            if (message == "accepted as friend")
            {
                Destroy(this.gameObject);
            }

            if (!isSuccess)
            {
                Debug.LogWarning(message);
            }

        }, delegate (PlayFabError error) {

            // On a transport error the dialog stays open, showing the error and now closable, and
            // the status is left unchanged.
            wInfo.SetIsLoading(false);
            wInfo.SetCloseable(true);

            wInfo.SetMessage(error.ErrorMessage);

        });

    }

    private void TryCancelFriendRequest(string playfabId)
    {
        WInfo wInfo = CreateAndShowMessageDialog(string.Empty, false, true);

        Core.Instance.playfabManager.CancelFriendRequest(playfabId, delegate (ExecuteCloudScriptResult result) {

            wInfo.GetComponent<WindowController>().CloseWindow();

            FriendStatus = PlayfabManager.FRIEND_STATUS.NOT_FRIEND;

        }, delegate (PlayFabError error) {

            wInfo.SetIsLoading(false);
            wInfo.SetCloseable(true);

            wInfo.SetMessage(error.ErrorMessage);

        });

    }

    /// <summary>
    /// Checks the cloud script error and the script's own success flag before removing the row;
    /// both failures keep the dialog open.
    /// </summary>
    private void TryAcceptFriend(string playfabId)
    {
        WInfo wInfo = CreateAndShowMessageDialog(string.Empty, false, true);

        Core.Instance.playfabManager.AcceptFriend(playfabId, delegate (ExecuteCloudScriptResult result) {

            if (result.Error == null)
            {

                JSONNode resultNode = JSON.Parse(result.FunctionResult.ToString());

                bool isSuccess = resultNode["success"].AsBool;
                string message = (string)resultNode["reply"];

                if (!isSuccess)
                {
                    // The backend refuses when the friend limit is reached; this gets its own
                    // localized message.
                    if (message == "friend_count_limited")
                    {
                        wInfo.SetIsLoading(false);

                        string friendLimitText = LeanLocalization.GetTranslationText("add_friend_limit_info");
                        wInfo.SetMessage(friendLimitText);

                        wInfo.SetCloseable(true);

                    }
                    else
                    {
                        if (Debug.isDebugBuild)
                        {
                            Debug.LogWarning(message);
                        }

                        wInfo.SetIsLoading(false);

                        string acceptFriendFailedText = LeanLocalization.GetTranslationText("accept_friend_failed");
                        wInfo.SetMessage(acceptFriendFailedText);

                        wInfo.SetCloseable(true);

                    }
                }
                else
                {
                    wInfo.GetComponent<WindowController>().CloseWindow();

                    // An accepted friend leaves this list, so the row is destroyed.
                    Destroy(this.gameObject);
                }

            }
            else
            {

                Debug.LogException(new System.Exception(result.Error.Error));

                wInfo.SetIsLoading(false);

                string acceptFriendFailedText = LeanLocalization.GetTranslationText("accept_friend_failed");
                wInfo.SetMessage(acceptFriendFailedText);

                wInfo.SetCloseable(true);

            }

        }, delegate (PlayFabError error) {

            wInfo.SetIsLoading(false);
            wInfo.SetCloseable(true);

            wInfo.SetMessage(error.ErrorMessage);

        });

    }

    /// <summary>
    /// Declining uses the same remove call as unfriending, but keeps the row and shows it as a
    /// stranger.
    /// </summary>
    private void TryDeclineFriend(string playfabId)
    {
        WInfo wInfo = CreateAndShowMessageDialog(string.Empty, false, true);

        Core.Instance.playfabManager.RemoveFriend(playfabId, delegate (ExecuteCloudScriptResult result) {

            wInfo.GetComponent<WindowController>().CloseWindow();

            FriendStatus = PlayfabManager.FRIEND_STATUS.NOT_FRIEND;

        }, delegate (PlayFabError error) {

            wInfo.SetIsLoading(false);
            wInfo.SetCloseable(true);

            wInfo.SetMessage(error.ErrorMessage);

        });

    }

    private void TryRemoveFriend(string playfabId)
    {
        WInfo wInfo = CreateAndShowMessageDialog(string.Empty, false, true);

        Core.Instance.playfabManager.RemoveFriend(playfabId, delegate (ExecuteCloudScriptResult result) {

            wInfo.GetComponent<WindowController>().CloseWindow();

            // A removed friend leaves the list, so the row is destroyed rather than shown as a
            // stranger.
            Destroy(this.gameObject);

        }, delegate (PlayFabError error) {

            wInfo.SetIsLoading(false);
            wInfo.SetCloseable(true);

            wInfo.SetMessage(error.ErrorMessage);
        });
    }
    #endregion

    /// <summary>
    /// Builds a new dialog from Resources on every call; the caller owns closing it.
    /// </summary>
    public WInfo CreateAndShowMessageDialog(string message, bool closeable = true, bool isLoading = false)
    {
        WInfo wInfo = Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));

        wInfo.SetTitle(string.Empty);

        wInfo.SetMessage(message);
        wInfo.SetCloseable(closeable);
        wInfo.SetIsLoading(isLoading);

        WindowController windowController = wInfo.gameObject.GetComponent<WindowController>();
        windowController.ShowWindow();

        return wInfo;
    }
}
