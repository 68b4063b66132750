/*
 * Manages the social account login for the game through identity properties, delegate fields and
 * events for logins and shares, and login-guarded helpers. EnsureLoggedIn either runs an action or
 * falls back to a login prompt or a failure callback. Logout clears the cached profile data and
 * raises LoggedOut once no login is reported. TakeScreenshot is a coroutine that stages a logo,
 * captures the screen and hands the image to PostScreenshot. OnHideUnity pauses and resumes game
 * time.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Localization;

public class FacebookManager : MonoBehaviour
{
#region Public Vars

    // Identification
    public bool IsLoggedIn
    {
        // Returns a constant false, so EnsureLoggedIn always takes its not-logged-in branch.
        get { return false; }
    }

    public string FbId
    {
        get { return string.Empty; }
    }

    public string FbName
    {
        get { return _fbName; }
    }

    #endregion

    private string _fbName;

    public Sprite displayPicSprite;

    /// <summary>
    /// These are plain delegate fields rather than events, so any class can assign or invoke them,
    /// not only add or remove handlers.
    /// </summary>
    public delegate void LoggedInHandler(string fbId);
    public LoggedInHandler LoggedIn;

    public delegate void LoggedOutHandler();
    public LoggedOutHandler LoggedOut;

    public delegate void FacebookNameUpdatedHandler(string fbname);
    public FacebookNameUpdatedHandler FacebookNameUpdated;

    public delegate void PictureUpdatedHandler(Sprite profilePicture);
    public PictureUpdatedHandler PictureUpdated;

    public delegate void InvitedFriendsHandler(int invitationCount);
    public event InvitedFriendsHandler InvitedFriends;

    public delegate void HOPlaySharedHandler(int sceneIdx);
    public event HOPlaySharedHandler HOPlayShared;

    public delegate void CurrentLevelSharedHandler();
    public event CurrentLevelSharedHandler CurrentLevelShared;

    public delegate void MasteryStarSharedHandler(int sceneIdx);
    public event MasteryStarSharedHandler MasteryStarShared;

    public delegate void DecorBoughtSharedHandler(string decorName);
    public event DecorBoughtSharedHandler DecorBoughtShared;

    public delegate void ItemCraftedSharedHandler(string itemName);
    public event ItemCraftedSharedHandler ItemCraftedShared;

    public delegate void WishlistSharedHandler();
    public event WishlistSharedHandler WishlishShared;

    public delegate void AchievementsSharedHandler(int achievementIdx);
    public event AchievementsSharedHandler AchievementShared;

    public delegate void ScreenshotSharedHandler();
    public event ScreenshotSharedHandler ScreenshotShared;

    public const string LOGIN_REQUIRED_LOCALIZATION_KEY = "facebook_login_required";
    public const string SEND_ITEM_TITLE_LOCALIZATION_KEY = "received_gift";
    public const string NOT_CONNECTED_LOCALIZATION_KEY = "facebook_not_connected";
    public const string LOGIN_FB_CONFIRMATION_KEY = "login_fb_confirmation";
    public const string DATA_LINKED_TO_ANOTHER_ACCOUNT_LOCALIZATION_KEY = "data_linked_to_another_account";
    public const string DATA_LINKED_TO_ANOTHER_ACCOUNT_WITH_ACTION_LOCALIZATION_KEY = "data_linked_to_another_account_with_action";
    public const string FACEBOOK_FAIL_TO_CONNECT_LOCALIZATION_KEY = "facebook_fail_to_connect";

    void Start()
    {
    }

    void InitCallback()
    {
    }

    /// <summary>
    /// Setting timeScale to 1 on return does not restore an earlier value. A game that was slowed
    /// before hiding comes back at normal speed.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// When logged in, action runs at once. Otherwise, if askToLogin is set, action and failAction
    /// go to the login-required window with null as its second callback. If askToLogin is false,
    /// failAction runs directly. Either callback may be null.
    /// </summary>
    public void EnsureLoggedIn(
        System.Action action = null, 
        System.Action failAction = null,
        bool askToLogin = true)
    {
        if(IsLoggedIn) 
        {
            if(action != null)action();
        }
        else 
        {
            if(askToLogin)
            {
                ShowLoginRequiredWindow(action, null, failAction, true);
            }
            else
            {
                if(failAction != null)failAction();
            }

        }
    }

    public void ShowLoginRequiredWindow(
        System.Action action = null, 
        System.Action playfabAction = null, 
        System.Action failAction = null,
        bool askToLogin = true)
    {
    }

    /// <summary>
    /// The cached name and picture are cleared before the coroutine starts. When PlayfabManager
    /// reports a login, Core's playfabManager is also asked to log out with its cloud check.
    /// </summary>
    public void Logout()
    {
        _fbName = null;
        displayPicSprite = null;

        StartCoroutine(InvokeLogoutTweaked());

        if (PlayfabManager.IsLoggedIn)
        {
            Core.Instance.playfabManager.LogoutWithCloudChecking();
        }
    }

    /// <summary>
    /// Polls once per frame until Core's facebookManager stops reporting a login, so LoggedOut
    /// listeners run only after that state.
    /// </summary>
    IEnumerator InvokeLogoutTweaked()
    {
        while(Core.Instance.facebookManager.IsLoggedIn)
        {
            yield return null;
        }

        if(LoggedOut != null)
            LoggedOut();
    }

    public void GetFBData()
    {
    }

    public void SendInviteRequest()
    {
    }

    public void SendItem(string fbId, string itemName, int amount, UnityEngine.Events.UnityAction<IDictionary<string, object>> action, UnityEngine.Events.UnityAction<string> failAction)
    {
        string message = "You have got an item";
        List<string> recipients = new List<string>();
        // A null or empty fbId leaves the recipient list empty rather than adding a blank entry.
        if (fbId != null && fbId != string.Empty)
        {
            recipients.Add(fbId);
        }

        string title = LeanLocalization.GetTranslationText(SEND_ITEM_TITLE_LOCALIZATION_KEY);
    }

    public void ShareLink(string title, string desc, string pictureUrl, System.Action successAction = null)
    {
    }

    public void ShareScreenshot(System.Action successAction = null)
    {
    }

    /// <summary>
    /// Blocks input, then places the logo under the overlay canvas, sliding in from one unit below
    /// over one second. It waits that same second before capturing. The capture callback destroys
    /// the logo and posts the stored texture data and file name. Input is unblocked right after the
    /// post starts, without waiting for it. successAction runs only from the post's completion
    /// callback.
    /// </summary>
    public IEnumerator TakeScreenshot(System.Action successAction = null)
    {
        Core.Instance.blockInput = true;
        GameObject hm4LogoForScreenshot = (GameObject)Instantiate(Resources.Load<GameObject>("HomeScene" + "/" + "HM4LogoForScreenshot"), Core.Instance.overlayCanvas.transform, false);
        hm4LogoForScreenshot.transform.DOMoveY(hm4LogoForScreenshot.transform.position.y - 1f, 1f).From();

        yield return new WaitForSeconds(1f);

        Core.Instance.screenshot.TakeScreenshot(
            delegate()
            {
                Destroy(hm4LogoForScreenshot);

                PostScreenshot(
                    Core.Instance.screenshot.lastScreenshotTextureData,
                    Core.Instance.screenshot.lastScreenshotFileName,
                    delegate()
                    {
                        if(successAction != null)
                            successAction();
                    });
                Core.Instance.blockInput = false;
            });
    }

    public void PostScreenshot(byte[] imageByteArray, string imgName, UnityEngine.Events.UnityAction successAction = null)
    {
    }

    public void CheckPublishPermission(UnityAction action)
    {
    }

    public void CheckFriendsPermission(UnityAction action)
    {
    }

    public void GetAppRequestsItems(UnityAction<string> successAction = null, UnityAction<string> failAction = null)
    {
    }

    public void DeleteAppRequest(string appRequestId, UnityAction successAction = null, UnityAction failAction = null)
    {
    }
}
