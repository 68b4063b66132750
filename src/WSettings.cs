/*
 * Runs the settings window. The music and sound toggles are saved at once, and the login section
 * shows the account ID with a copy button. String-keyed buttons cover scenes, credits, help,
 * tooltips and code redemption. OnEnable and OnDisable attach and detach login event handlers, so
 * the ID text and copy button follow login state only while the window is active. The redeem-code
 * and referral flows share one pattern: open a WInfo window as a non-closeable loading message,
 * call the PlayFab manager with success and error callbacks, and map reply strings to localized
 * titles and messages. On success the info window closes and ShowRedeemWindow lists the items,
 * granting them when that window closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Lean.Localization;
using PlayFab;
using PlayFab.ClientModels;

public class WSettings : MonoBehaviour {

    public TMP_InputField inputCode;
    public TextMeshProUGUI txtUserId;
    public Button btnCopy;
    public TextMeshProUGUI fbBtnText;
    public GameObject playServicesIcon;
    public TextMeshProUGUI playServicesBtnText;
	public Toggle btnSound;
    public Toggle btnMusic;
    public TextMeshProUGUI gameVersionText;

    public Image referralInfoImg;
    public Image inputCodeInfoImg;

    public Button btnDailyCheckIn;
    public Button btnExit;

    private bool isHomeScene;

    void Start() {
		UpdateMusicBtn();
        UpdateSoundBtn ();

        UpdateFBInfo();

        gameVersionText.text = string.Format(LeanLocalization.GetTranslationText("game_version"), Application.version);
        // On the title scene the daily check-in and exit buttons are hidden.
        if (SceneManager.GetActiveScene().name == SceneID.TitleScene.ToString()) {
            btnDailyCheckIn.gameObject.SetActive(false);
            btnExit.gameObject.SetActive(false);
        }
    }

    void OnEnable () {
        // Refreshed on every enable because login changes that happen while disabled are missed:
        // the handlers are removed in OnDisable.
        btnCopy.gameObject.SetActive(Core.Instance.facebookManager.IsLoggedIn);

        Core.Instance.facebookManager.LoggedIn += LoggedInFB;
        Core.Instance.facebookManager.LoggedOut += LoggedOutFB;
    }

    void OnDisable() {
        // if the game is quiting, don't bother
        if (Core.isQuitting) {
            return;
        }

        Core.Instance.facebookManager.LoggedIn -= LoggedInFB;
        Core.Instance.facebookManager.LoggedOut -= LoggedOutFB;
    }

    private void LoggedOutFB() {
        // Passing null makes UpdateFBInfo fall back to the saved ID; it then shows the login
        // prompt, since the login flag decides what is displayed.
        UpdateFBInfo(null);
        btnCopy.gameObject.SetActive(Core.Instance.facebookManager.IsLoggedIn);
    }

    private void LoggedInFB(string facebookID) {
        UpdateFBInfo(facebookID);
        btnCopy.gameObject.SetActive(Core.Instance.facebookManager.IsLoggedIn);
    }

    /// <summary>
    /// btnName comes from the UI button bindings. A name with no matching case only plays the click
    /// sound.
    /// </summary>
    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX("button_click");

		switch (btnName) {
			case "close":
                Core.Instance.windowManager.CloseWindow(GetComponent<WindowController>());
                break;

			case "music":
				// The flag is flipped, written out immediately, then the checkmark and the music
				// mute are updated from the saved value, so all three agree.
				SaveManager.playerData.muteMusic = ! SaveManager.playerData.muteMusic;
                SaveManager.SaveGame(writeImmediately: true);
				UpdateMusicBtn();
				SoundManager.MuteMusic(SaveManager.playerData.muteMusic);
                break;

			case "sound":
				SaveManager.playerData.muteSound = ! SaveManager.playerData.muteSound;
                SaveManager.SaveGame(writeImmediately: true);
				UpdateSoundBtn();
				SoundManager.MuteSFX(SaveManager.playerData.muteSound);
                break;

            case "copy":
                // Copies the saved account ID to the Android clipboard by calling Java through
                // JNI. It gets the current activity, asks it for the "clipboard" system service,
                // wraps the ID in a plain-text ClipData and sets it as the primary clip.
                var userId = SaveManager.playerData.facebookID;

                // let the native app handle that..
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject clipboardManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
                
                AndroidJavaClass ClipData = new AndroidJavaClass("android.content.ClipData");
                AndroidJavaObject clipData = ClipData.CallStatic<AndroidJavaObject>("newPlainText", "label", userId);
                clipboardManager.Call("setPrimaryClip", clipData);

                var confirmation = LeanLocalization.GetTranslationText("referral_id_copied");
                Core.Instance.windowManager.ShowInfo(confirmation);
                break;

			case "facebook":
				// No action beyond the click sound.
				break;

            case "titlescene":
                Core.Instance.LoadScene(SceneID.TitleScene);
                break;

            case "dailycheckin":
                Core.Instance.checkInRewardManager.OpenWindow();
                break;

            case "credits":
                // Resources.Load returns an Object, so the result is cast with "as"; a prefab that
                // is not a GameObject would give null here.
                var go = Instantiate(Resources.Load("TitleScene/Credits Panel"), Core.Instance.overlayCanvas.transform, false) as GameObject;
                go.GetComponent<CreditsController>().Show();
                break;

            case "help":
                Application.OpenURL("http://www.gamestudio.example");
                break;

            case "referral_info":
                var referralInfo = LeanLocalization.GetTranslationText("referral_info");
                // The tooltip has an empty title and is anchored at the info image's position,
                // with the arrow side chosen automatically.
                Core.Instance.tooltipManager.ShowTooltip(string.Empty, referralInfo, referralInfoImg.transform.position, TooltipArrow.AUTO);
                break;

            case "redeem":
                // Trimming makes a whitespace-only code count as empty, which shows a warning
                // instead of a request. Non-empty codes go to ASCManager.RedeemCode, not to this
                // class's RedeemCode.
                var inputRedeemCoupon = inputCode.text.Trim();
                if (!string.IsNullOrEmpty(inputRedeemCoupon)) {
                    Core.Instance.ASCManager.RedeemCode(inputRedeemCoupon);
                } else {
                    var warning = LeanLocalization.GetTranslationText("input_code_please_enter");
                    Core.Instance.windowManager.ShowInfo(warning);
                }
                break;

            case "input_code_info":
                var updateUseVoucherInfo = LeanLocalization.GetTranslationText("update_use_voucher");
                Core.Instance.tooltipManager.ShowTooltip(string.Empty, updateUseVoucherInfo, inputCodeInfoImg.transform.position, TooltipArrow.AUTO);
                break;
        }
    }

    /// <summary>
    /// A null ID falls back to the saved one. While logged out, the text shows a login prompt. The
    /// button shows a yellow "logout" sprite when logged in and a light green "login" sprite
    /// otherwise.
    /// </summary>
    public void UpdateFBInfo (string facebookID = null) {
        if (facebookID == null) {
            facebookID = SaveManager.playerData.facebookID;
        }

        var txt = Core.Instance.facebookManager.IsLoggedIn ? facebookID : LeanLocalization.GetTranslationText("please_login_fb");
        txtUserId.text = txt;

        Debug.Log("UpdatFBLoginButton() : " + Core.Instance.facebookManager.IsLoggedIn);
        fbBtnText.transform.parent.GetComponent<Image>().sprite = Core.Instance.windowAtlas[
            Core.Instance.facebookManager.IsLoggedIn ? "btn_yellow" : "btn_light_green"];
		fbBtnText.text = !Core.Instance.facebookManager.IsLoggedIn ? LeanLocalization.GetTranslationText("login") : LeanLocalization.GetTranslationText("logout");
    }

    public void UpdateMusicBtn() {
        // The checkmark is visible when music is not muted. The toggle needs a child named
        // "checkmark", or Find returns null.
        btnMusic.transform.Find("checkmark").gameObject.SetActive(! SaveManager.playerData.muteMusic);
	}

	public void UpdateSoundBtn () {
        btnSound.transform.Find ("checkmark").gameObject.SetActive (! SaveManager.playerData.muteSound);
	}

    /// <summary>
    /// Redeems a code through a server function and shows the outcome in one WInfo window. When
    /// PlayFab is not logged in, the window only says so and no request is made. Otherwise it stays
    /// non-closeable while loading until a callback sets a final message. The "result" string of
    /// the returned JSON picks the branch.
    /// </summary>
    private void RedeemCode(string code) {
        var wInfo = (WInfo) Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));
        // check if playfab is connected
        if (!PlayfabManager.IsLoggedIn) {
            string conn = LeanLocalization.GetTranslationText("playfab_not_connected");
            wInfo.SetTitle(string.Empty);
            wInfo.SetMessage(conn);
            Core.Instance.windowManager.ShowWindow(wInfo.GetComponent<WindowController>());
            return;
        }

        wInfo.SetTitle(string.Empty);
        wInfo.SetCloseable(false);
        wInfo.SetIsLoading(true);
        var checking = LeanLocalization.GetTranslationText("playfab_connecting_server");
        wInfo.SetMessage(checking);
        Core.Instance.windowManager.ShowWindow(wInfo.GetComponent<WindowController>());
        Core.Instance.playfabManager.RedeemCode(code, result =>
        {
            // Both checks come before parsing, because FunctionResult.ToString() would throw on
            // null.
            if (result.Error != null || result.FunctionResult == null) {
                wInfo.SetIsLoading(false);
                wInfo.SetMessage(LeanLocalization.GetTranslationText("fail_redeem_unknown"));
                wInfo.SetCloseable(true);
                return;
            }
            var response = SimpleJSON.JSON.Parse(result.FunctionResult.ToString());
            var result_str = response["result"].Value;
            switch (result_str) {
                case "granted":
                    wInfo.SetIsLoading(false);
                    wInfo.GetComponent<WindowController>().CloseWindow();
                    
                    // Items come from data.ItemGrantResults. Each non-bundle item becomes "count
                    // itemId"; for example, UsesIncrementedBy 3 with ItemId "gold_coin" gives "3
                    // gold_coin".
                    var granted = response["data"]["ItemGrantResults"];
                    // extract the arrived items for the window
                    List<string> items = new List<string>();
                    foreach (var item in granted.AsArray) {
                        // don't ever include bundle
                        var isBundle = item.Value["BundleContents"] != null;
                        if (isBundle) continue;

                        string itemId = item.Value["ItemId"];
                        string count = item.Value["UsesIncrementedBy"];
                        string name = count + " " + itemId;
                        items.Add(name);
                    }

                    ShowRedeemWindow(items);
                    // The input is cleared only after a grant, so on any failure the typed code
                    // stays for another try.
                    inputCode.text = string.Empty;
                    break;
                case "exceeded":
                    wInfo.SetIsLoading(false);
                    var title_1 = LeanLocalization.GetTranslationText("redeem_code_exceeded");
                    wInfo.SetTitle(title_1);
                    var exceeded = LeanLocalization.GetTranslationText("redeem_code_exceeded_info");
                    wInfo.SetMessage(exceeded);
                    wInfo.SetCloseable(true);
                    break;
                case "expired":
                    wInfo.SetIsLoading(false);
                    var title_2 = LeanLocalization.GetTranslationText("redeem_code_expired");
                    wInfo.SetTitle(title_2);
                    var expired = LeanLocalization.GetTranslationText("redeem_code_expired_info");
                    wInfo.SetMessage(expired);
                    wInfo.SetCloseable(true);
                    break;
                case "claimed":
                    wInfo.SetIsLoading(false);
                    var title_3 = LeanLocalization.GetTranslationText("redeem_code_already_claimed");
                    wInfo.SetTitle(title_3);
                    var claimed = LeanLocalization.GetTranslationText("redeem_code_already_claimed_info");
                    wInfo.SetMessage(claimed);
                    wInfo.SetCloseable(true);
                    break;
                case "try_redeem":
                    // "try_redeem" falls back to PlayFab coupon redemption while the loading
                    // window is still open. On success the window closes and the granted
                    // non-bundle items are listed as "count itemId". On error, "not found" and
                    // "limit exceeded" get their own messages, and "limit exceeded" reuses the
                    // "already claimed" texts; any other error shows an unknown failure.
                    Core.Instance.playfabManager.RedeemCoupon(code, redeemResult => {
                        wInfo.GetComponent<WindowController>().CloseWindow();
                        List<string> redeemedItems = new List<string>();
                        foreach (var item in redeemResult.GrantedItems) {
                            // don't ever include bundle
                            var isBundle = item.BundleContents != null && item.BundleContents.Count > 0;
                            if (isBundle) continue;

                            string itemId = item.ItemId;
                            string count = item.UsesIncrementedBy.ToString();
                            string name = count + " " + itemId;
                            redeemedItems.Add(name);
                        }

                        ShowRedeemWindow(redeemedItems);
                        inputCode.text = string.Empty;
                    }, error => {
                        switch (error.Error) {
                            case PlayFabErrorCode.CouponCodeNotFound:
                                wInfo.SetIsLoading(false);
                                var notFoundTitle = LeanLocalization.GetTranslationText("redeem_code_not_found");
                                wInfo.SetTitle(notFoundTitle);
                                var message = LeanLocalization.GetTranslationText("redeem_code_not_found_info");
                                wInfo.SetMessage(message);
                                wInfo.SetCloseable(true);
                                break;
                            case PlayFabErrorCode.LimitExceeded:
                                wInfo.SetIsLoading(false);
                                var claimedTitle = LeanLocalization.GetTranslationText("redeem_code_already_claimed");
                                wInfo.SetTitle(claimedTitle);
                                var claimedInfo = LeanLocalization.GetTranslationText("redeem_code_already_claimed_info");
                                wInfo.SetMessage(claimedInfo);
                                wInfo.SetCloseable(true);
                                break;
                            default:
                                wInfo.SetIsLoading(false);
                                wInfo.SetMessage(LeanLocalization.GetTranslationText("fail_redeem_unknown"));
                                wInfo.SetCloseable(true);
                                break;
                        }
                    });
                    break;
                // For "not_authenticated" and any unknown result the window shows an unknown
                // failure and can be closed.
                case "not_authenticated":
                default:
                    wInfo.SetIsLoading(false);
                    wInfo.SetMessage(LeanLocalization.GetTranslationText("fail_redeem_unknown"));
                    wInfo.SetCloseable(true);
                    break;
            }
        },

        error =>
        {
            // A failed call leaves the window closeable with a connection failure message, in
            // place of the loading state.
            Debug.LogWarning("WSettings : ClaimCode() : " + error.ErrorMessage);
            wInfo.SetCloseable(true);
            wInfo.SetIsLoading(false);
            var checkingEnd = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
            wInfo.SetMessage(checkingEnd);
        });
    }

    /// <summary>
    /// Rewrites the caller's list in place, turning "3 gold_coin" into "3 gold coin", and shows
    /// those strings in a redeem window. The closedAction parses the same rewritten strings with
    /// the NormalWithAmount format and grants them only when that window closes; ShowWindow runs
    /// before closedAction is assigned.
    /// </summary>
    public void ShowRedeemWindow(List<string> items) {
        string message = LeanLocalization.GetTranslationText("youve_just_got");
        // underscores in the name to space
        for (int i = 0; i < items.Count; i++) {
            items[i] = items[i].Replace('_', ' ');
        }
        var redeemWindow = (WRedeemInfo) Instantiate(Resources.Load<WRedeemInfo>("Windows/AllScene/WRedeemInfo"));
        redeemWindow.SetMessage(message);
        redeemWindow.SetRegularItems(items);
        redeemWindow.GetComponent<WindowController>().ShowWindow();
        redeemWindow.closedAction = () => {
            foreach (var item in items) {
                Utilities.AddRegular(Utilities.ParseRegular(item, ParseRegularFormat.NormalWithAmount));
            }
        };
    }

    /// <summary>
    /// Sets the referrer for this account through a server call and reports the reply in a WInfo
    /// window. It follows the same loading pattern as RedeemCode: a non-closeable loading message,
    /// then one final message per callback.
    /// </summary>
    private void TrySetReferral(string fbId) {
        var wInfo = (WInfo) Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));
        var windowController = wInfo.GetComponent<WindowController>();

        if (!PlayfabManager.IsLoggedIn) {
            string conn = LeanLocalization.GetTranslationText("playfab_not_connected");
            wInfo.SetTitle(string.Empty);
            wInfo.SetMessage(conn);
            Core.Instance.windowManager.ShowWindow(windowController);
            return;
        }

        var title = string.Empty;
        wInfo.SetTitle(title);
        var checking = LeanLocalization.GetTranslationText("playfab_connecting_server");
        wInfo.SetMessage(checking);
        wInfo.SetIsLoading(true);
        wInfo.SetCloseable(false);
        Core.Instance.windowManager.ShowWindow(windowController);
        Core.Instance.playfabManager.SetReferral(fbId,
            result =>
            {
                // after SetReferral has been successfully done, send friendrequest, BUT only if user does not know this person yet
                Core.Instance.playfabManager.SendFriendRequestAfterReferral(fbId);

                wInfo.SetIsLoading(false);

                // error handling on result
                if (result.Error != null) {
                    wInfo.SetTitle(LeanLocalization.GetTranslationText("unknown_error"));
                    wInfo.SetMessage(LeanLocalization.GetTranslationText("referral_error"));
                    wInfo.SetCloseable(true);
                    return;
                }

                // Only "reply" chooses the branch; the parsed "success" flag does not affect what
                // is shown.
                var response = SimpleJSON.JSON.Parse(result.FunctionResult.ToString());
                bool success = response["success"].AsBool;
                string reply = response["reply"];
                switch (reply) {
                    case "referral_success":
                        windowController.CloseWindow();
                        // Rewards arrive as one '|'-separated string, for example "a|b" becomes
                        // two entries. When the string is empty, an error is logged and no redeem
                        // window opens, although the info window has already closed.
                        var rewardsRaw = response["rewards"].Value;
                        if (string.IsNullOrEmpty(rewardsRaw)) {
                            Debug.LogError("WSettings.TrySetReferral().referral_success got empty rewards");
                        } else {
                            var rewards = new List<string>(rewardsRaw.Split('|'));
                            ShowRedeemWindow(rewards);
                            inputCode.text = string.Empty;
                        }
                        break;
                    case "referring_to_own":
                        // title is reused here and in the branches below; each branch assigns it
                        // before calling SetTitle.
                        title = LeanLocalization.GetTranslationText("referral_referring_to_own");
                        wInfo.SetTitle(title);
                        var message = LeanLocalization.GetTranslationText("referral_referring_to_own_info");
                        wInfo.SetMessage(message);
                        wInfo.SetCloseable(true);
                        break;
                    case "already_referred":
                        title = LeanLocalization.GetTranslationText("referral_already_claimed");
                        wInfo.SetTitle(title);
                        var alreadyHasReferrer = LeanLocalization.GetTranslationText("referral_already_claimed_info");
                        wInfo.SetMessage(alreadyHasReferrer);
                        wInfo.SetCloseable(true);
                        break;
                    case "target_id_not_found":
                        title = LeanLocalization.GetTranslationText("referral_id_not_found");
                        wInfo.SetTitle(title);
                        message = LeanLocalization.GetTranslationText("referral_id_not_found_info");
                        wInfo.SetMessage(message);
                        wInfo.SetCloseable(true);
                        break;
                    default:
                        wInfo.SetTitle(LeanLocalization.GetTranslationText("unknown_error"));
                        wInfo.SetMessage(LeanLocalization.GetTranslationText("referral_error"));
                        wInfo.SetCloseable(true);
                        break;
                }
            },
            error =>
            {
                // also send friend request
                Core.Instance.playfabManager.SendFriendRequestAfterReferral(fbId);

                wInfo.SetIsLoading(false);
                wInfo.SetMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
                wInfo.SetCloseable(true);
            });
    }

}
