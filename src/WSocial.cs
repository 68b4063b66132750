/*
 * Runs a Unity window that shows the player's Facebook picture and name, a row of wishlist icons
 * and a scrollable list of players fetched from PlayFab, either current friends or players to add.
 * Start renders the name and picture from the core singleton's Facebook manager, starts the
 * wishlist and friend fetches, and attaches the social energy and influence panels. OnEnable
 * subscribes handlers that re-render parts of the window when the managers raise events, and
 * OnDisable removes them. Both tabs clear the list and start a new fetch, and a shared request
 * counter lets only the newest fetch fill the list. Fetch callbacks may run after the window's
 * objects are gone, so their UI updates catch missing-reference errors and log warnings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using Elvevan.UI.LoadingSpinner;
using PlayFab;
using PlayFab.ClientModels;
using System;
using TMPro;

public class WSocial : MonoBehaviour {

    public GameObject scrollViewContent;
    public Image displayPic;
    public Sprite blankDisplayPicSprite;
    public TextMeshProUGUI txtFacebookName;
    public Button btnInventory;
    public LoadingSpinnerController spinnerFriendlist;
    public LoadingSpinnerController spinnerWishlist;
    public TextMeshProUGUI txtFriendListMessage;
    public Sprite tabEnabledSprite;
    public Sprite tabDisabledSprite;
    public Image imgTabFriends;
    public Image imgTabAddFriends;
    /// <summary>
    /// The i-th comma-separated wishlist entry goes to the i-th image here. DisableAllSlotImages
    /// indexes entries 0 to 4 directly, so this list needs at least five images.
    /// </summary>
    public List<Image> slotImages = new List<Image>();
    public SocialEnergyPanelController socialEnergyPanelController;
    public InfluencePanelController influencePanelController;
    public PlayfabVisitDelegate playfabVisitDelegate;

    /// <summary>
    /// Localization key. Only the error callback of RetrieveFriends shows it; the players-to-add
    /// error only logs.
    /// </summary>
    static string ERROR_LOADING_FRIEND_LIST_MESSAGE = "fail_retrieve_friends";

    /// <summary>
    /// Each friends or players-to-add request increments this and captures its new value. A
    /// callback whose captured value is below the current one returns at once. Example: the Friends
    /// tab starts request 1 and Add Friends starts request 2; when request 1 answers, 1 &lt; 2, so
    /// its results never reach the list.
    /// </summary>
    int requestPlayersCounter = 0;

    /// <summary>
    /// The wishlist and friend fetches are asynchronous, so Start returns before either list is
    /// filled.
    /// </summary>
    public void Start () {
        this.RenderFacebookDisplayPic ();
        this.RenderFacebookName ();
        this.RetrieveWishlist();
        this.RetrieveFriends();

        // These panels are released again by SetPanelToNull in OnWindowClosed.
        Singleton<Core>.Instance.socialEnergyManager.SetPanel(socialEnergyPanelController.gameObject, true, true);
        Singleton<Core>.Instance.influenceManager.SetPanel(influencePanelController.gameObject, true, true);
    }

    /// <summary>
    /// The button passes btnName. An unrecognised name only plays the click sound.
    /// </summary>
    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX ("button_click");
        switch (btnName) {
        case "close":
            this.GetComponent<WindowController> ().CloseWindow ();
            break;
        case "wishlist":
            // The collection window is created under the overlay canvas with local placement kept,
            // then given a fixed name. It is shown through the window manager rather than
            // activated here.
            GameObject wItemCollectionObj = Instantiate(Resources.Load("Windows/LevelSelect/WItemCollection"), Singleton<Core>.Instance.overlayCanvas.transform, false) as GameObject;
            wItemCollectionObj.name = "WItemCollection_by_WSocial";
            WindowController windowController = wItemCollectionObj.GetComponent<WindowController> ();
            Singleton<Core>.Instance.windowManager.ShowWindow (windowController);
            break;
        case "invite":
            Singleton<Core>.Instance.facebookManager.SendInviteRequest ();
            break;
        case "friends_list_info":
            var message = LeanLocalization.GetTranslationText ("friends_list_info");
            Singleton<Core>.Instance.windowManager.ShowInfo (message);
            break;
        }
    }

    /// <summary>
    /// Undoes the two SetPanel calls made in Start.
    /// </summary>
    private void OnWindowClosed() {
        Singleton<Core>.Instance.socialEnergyManager.SetPanelToNull(true);
        Singleton<Core>.Instance.influenceManager.SetPanelToNull(true);
    }

    /// <summary>
    /// Uses the blank sprite while the Facebook manager has no picture.
    /// FacebookPictureUpdatedHandler replaces it when the picture arrives.
    /// </summary>
    void RenderFacebookDisplayPic() {
        Sprite sprite = Singleton<Core>.Instance.facebookManager.displayPicSprite;

        if (sprite == null)
            sprite = blankDisplayPicSprite;

        displayPic.sprite = sprite;
    }

    void RenderFacebookName() {
        txtFacebookName.text = Singleton<Core>.Instance.facebookManager.FbName;
    }

    /// <summary>
    /// RenderWishlist takes the wishlist string straight from the PlayFab manager's event. The
    /// login handler exists because the friend fetch gives up while the client is not logged in.
    /// </summary>
    void OnEnable() {
        Singleton<Core>.Instance.facebookManager.PictureUpdated += FacebookPictureUpdatedHandler;
        Singleton<Core>.Instance.facebookManager.FacebookNameUpdated += FacebookNameUpdatedHandler;
        Singleton<Core>.Instance.playfabManager.UpdatedWishlist += this.RenderWishlist;
        Singleton<Core>.Instance.playfabManager.LoggedIn += this.PlayfabLoggedInHandler;
    }

    void OnDisable() {
        // While Core reports that it is quitting, the singleton is not touched, and the handlers
        // stay attached.
        if (Core.isQuitting)
            return;

        Singleton<Core>.Instance.facebookManager.PictureUpdated -= FacebookPictureUpdatedHandler;
        Singleton<Core>.Instance.facebookManager.FacebookNameUpdated -= FacebookNameUpdatedHandler;
        Singleton<Core>.Instance.playfabManager.UpdatedWishlist -= this.RenderWishlist;
        Singleton<Core>.Instance.playfabManager.LoggedIn -= this.PlayfabLoggedInHandler;
    }

    void FacebookPictureUpdatedHandler(Sprite profilePicture) {
        // The picture is assigned as given, with no fallback to the blank sprite.
        displayPic.sprite = profilePicture;
    }

    void FacebookNameUpdatedHandler(string fbname) {
        txtFacebookName.text = fbname;
    }

    /// <summary>
    /// Retries the friend fetch once the login succeeds. Before login, RetrieveFriends only shows a
    /// connection message.
    /// </summary>
    void PlayfabLoggedInHandler(LoginResult loginResult) {
        this.RetrieveFriends();
    }

    /// <summary>
    /// The order matters. The old items are cleared before the new fetch, and the new fetch raises
    /// the request counter, so a reply still pending from the other tab is dropped.
    /// </summary>
    public void TabFriendsClicked() {
        this.imgTabFriends.sprite = this.tabEnabledSprite;
        this.imgTabAddFriends.sprite = this.tabDisabledSprite;
        this.ClearPlayerList();
        this.RetrieveFriends();
    }

    public void TabAddFriendsClicked() {
        this.imgTabFriends.sprite = this.tabDisabledSprite;
        this.imgTabAddFriends.sprite = this.tabEnabledSprite;
        this.ClearPlayerList();
        this.RetrievePlayersToAdd();
    }

    /// <summary>
    /// The children are collected into a list before anything is detached. Once detached, the
    /// content has no children. Destroy itself happens later in the frame, so the detach is what
    /// empties the list right away, before new items are added.
    /// </summary>
    private void ClearPlayerList() {
        List<GameObject> gameObjectsToDestroy = new List<GameObject>();
        for(int i = 0;i < this.scrollViewContent.transform.childCount;i++){
            gameObjectsToDestroy.Add(this.scrollViewContent.transform.GetChild(i).gameObject);
        }
        this.scrollViewContent.transform.DetachChildren ();
        foreach (var childGameObject in gameObjectsToDestroy) {
            Destroy (childGameObject);
        }
    }

    /// <summary>
    /// True shows the wishlist spinner and hides the inventory button; false does the reverse. Both
    /// exceptions are caught because a PlayFab callback can arrive after the window's objects have
    /// been destroyed.
    /// </summary>
    private void SetIsLoadingWishList(bool state) {

        try {
            this.spinnerWishlist.gameObject.SetActive (state);
            this.btnInventory.gameObject.SetActive (!state);
        } catch (MissingReferenceException eMissingReference) {
            Debug.LogWarning ("WSocial, MissingReferenceException, loading spinner for wishlist does not exist, window must have been close before some async actions finished and stop the spinner");
        }catch(NullReferenceException eNullReference){
            Debug.LogWarning ("WSocial, NullReferenceException, loading spinner for friendlist does not exist, window must have been close before some async actions finished and stop the spinner");
        }
    }

    /// <summary>
    /// Toggles only the friend list spinner and swallows missing-reference errors from late
    /// callbacks.
    /// </summary>
    private void SetIsLoadingFriendList(bool state) {
        try{
            this.spinnerFriendlist.gameObject.SetActive (state);
        }catch(MissingReferenceException eMissingReference){
            Debug.LogWarning ("WSocial, MissingReferenceException, loading spinner for friendlist does not exist, window must have been close before some async actions finished and stop the spinner");
        }catch(NullReferenceException eNullReference){
            Debug.LogWarning ("WSocial, NullReferenceException, loading spinner for friendlist does not exist, window must have been close before some async actions finished and stop the spinner");
        }
    }

    /// <summary>
    /// The slots are hidden first, so if the client is not logged in they stay hidden and no
    /// spinner appears. On success the "wishlist" key of the returned data is read. A missing key
    /// becomes an empty string, which hides every slot. On error the spinner just stops.
    /// </summary>
    private void RetrieveWishlist () {
        this.DisableAllSlotImages ();
        if (!PlayFabClientAPI.IsClientLoggedIn ()) {
            Debug.LogWarning ("WSocial.RetrieveWishlist() : Not logged in, aborting this function");
            return;
        }

        this.SetIsLoadingWishList (true);
        Singleton<Core>.Instance.playfabManager.GetWishlist (res => {
            this.SetIsLoadingWishList (false);
            string wishListString = string.Empty;
            if(res.Data.ContainsKey("wishlist")){
                wishListString = res.Data ["wishlist"].Value;    
            }
            try {
                this.RenderWishlist (wishListString);
            }catch (MissingReferenceException eMissingReference) {
                Debug.LogWarning ("WSocial, MissingReferenceException, loading spinner for retrieve wishlist does not exist, window must have been close before some async actions finished and stop the spinner");
            }catch(NullReferenceException eNullReference){
                Debug.LogWarning ("WSocial, NullReferenceException, loading spinner for friendlist does not exist, window must have been close before some async actions finished and stop the spinner");
            }
        }, error => {
            this.SetIsLoadingWishList (false);
        });
    }

    /// <summary>
    /// Hides only the first five slots. Any later slots keep their current state.
    /// </summary>
    private void DisableAllSlotImages() {
        this.slotImages [0].gameObject.SetActive (false);
        this.slotImages [1].gameObject.SetActive (false);
        this.slotImages [2].gameObject.SetActive (false);
        this.slotImages [3].gameObject.SetActive (false);
        this.slotImages [4].gameObject.SetActive (false);
    }

    /// <summary>
    /// Example: "A,,B" splits into ["A", "", "B"]. Slots 0 and 2 get their atlas icons, while slot
    /// 1 and all slots from 3 on are hidden. If an entry's converted key is missing from the atlas,
    /// that slot is left unchanged.
    /// </summary>
    private void RenderWishlist (string wishliststring) {
        if(string.IsNullOrEmpty(wishliststring)){
            // ",,,," splits into five empty entries, so every slot is cleared and hidden.
            wishliststring = ",,,,";
        }
        string[] wishlist = wishliststring.Split (',');
        for (int i = 0; i < this.slotImages.Count; i++) {
            if (i >= wishlist.Length || string.IsNullOrEmpty (wishlist [i])) {
                this.slotImages [i].sprite = null;
                this.slotImages [i].gameObject.SetActive (false);
            } else {
                string wishlistTitleCase = Utilities.TitleCaseToSnakeCase (wishlist [i]);
                if (Singleton<Core>.Instance.iconsAtlas.ContainsKey (wishlistTitleCase)) {
                    this.slotImages [i].sprite = Singleton<Core>.Instance.iconsAtlas [wishlistTitleCase];
                    this.slotImages [i].SetNativeSize ();
                    // SetNativeSize runs first so the sprite's real size is what gets scaled to
                    // fit the 65 by 65 box.
                    Utilities.FitImageIntoRect (this.slotImages [i], 65, 65);
                    this.slotImages [i].gameObject.SetActive (true);
                }
            }
        }
    }

    /// <summary>
    /// A null or empty message hides the text object; any other message shows it with that text.
    /// </summary>
    private void SetFriendListMessage(string message) {
        try{
            var state = message != null && message != string.Empty;
            this.txtFriendListMessage.gameObject.SetActive (state);
            this.txtFriendListMessage.text = message;
        }catch(MissingReferenceException eMissingReference){
            Debug.LogWarning ("WSocial, MissingReferenceException, loading spinner for friendlist does not exist, window must have been close before some async actions finished and stop the spinner");
        }catch(NullReferenceException eNullReference){
            Debug.LogWarning ("WSocial, NullReferenceException, loading spinner for friendlist does not exist, window must have been close before some async actions finished and stop the spinner");
        }    
    }

    /// <summary>
    /// The message is cleared on every call. When not logged in, a localized connection message is
    /// shown and the counter is not incremented. This method does not clear earlier items itself;
    /// TabFriendsClicked does that first.
    /// </summary>
    private void RetrieveFriends () {
        this.SetFriendListMessage (string.Empty);
        if (!PlayFabClientAPI.IsClientLoggedIn ()) {
            Debug.LogWarning ("WSocial.RetrieveFriendList() : Not logged in, aborting this function");
            this.SetFriendListMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
            return;
        }
        int validationCounter = ++this.requestPlayersCounter;
        this.SetIsLoadingFriendList (true);
        Singleton<Core>.Instance.playfabManager.GetFriendsList (res => {
            // A newer request has started since this one, so the result is dropped and the spinner
            // is left to the newer request.
            if (validationCounter < this.requestPlayersCounter)
                return;
            this.SetIsLoadingFriendList (false);
            // FunctionResult is parsed as a JSON array with one object per player. If an error is
            // reported or there is no result, the spinner stops and nothing is added, with no
            // message shown.
            if (res.Error == null && res.FunctionResult != null) {
                var j = SimpleJSON.JSON.Parse (res.FunctionResult.ToString ()).AsArray;
                for (var i = 0; i < j.Count; i++) {
                    var playerId = (string)j [i] ["PlayerId"];
                    var playerDisplayName = (string)j [i] ["DisplayName"];
                    var FbId = (string)j [i] ["FbId"];
                    var FbName = (string)j [i] ["FbName"];
                    PlayfabManager.FRIEND_STATUS friendStatus = PlayfabManager.FRIEND_STATUS.FRIEND;
                    // A true isFacebookFriend marks the item FACEBOOK_FRIEND; otherwise it stays
                    // FRIEND.
                    var isfbfriend = j [i] ["isFacebookFriend"]
                        .AsBool;
                    if (isfbfriend) {
                        friendStatus = PlayfabManager.FRIEND_STATUS.FACEBOOK_FRIEND;
                    }
                    this.AddPlayerListItem (playerId, playerDisplayName, FbId, FbName, friendStatus);
                }
            }
        }, error => {
            if (validationCounter < this.requestPlayersCounter)
                return;
            this.SetIsLoadingFriendList (false);
            this.SetFriendListMessage(LeanLocalization.GetTranslationText(ERROR_LOADING_FRIEND_LIST_MESSAGE));
            Debug.LogWarning ("WSocial.RetrieveFriends() : " + error.ErrorMessage);
        });
    }

    /// <summary>
    /// Follows the same login check, counter and spinner steps as RetrieveFriends. The difference
    /// is that each entry's friend status comes from its pendingStatus field.
    /// </summary>
    private void RetrievePlayersToAdd () {
        this.SetFriendListMessage (string.Empty);
        if (!PlayFabClientAPI.IsClientLoggedIn ()) {
            Debug.LogWarning ("WSocial.RetrieveFriendList() : Not logged in, aborting this function");
            this.SetFriendListMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
            return;
        }
        int validationCounter = ++this.requestPlayersCounter;
        this.SetIsLoadingFriendList (true);
        Singleton<Core>.Instance.playfabManager.GetPlayersToAddList (res => {
            if (validationCounter < this.requestPlayersCounter)
                return;
            this.SetIsLoadingFriendList (false);
            if (res.Error == null && res.FunctionResult != null) {
                var j = SimpleJSON.JSON.Parse (res.FunctionResult.ToString ()).AsArray;
                for (var i = 0; i < j.Count; i++) {
                    var playerId = (string)j [i] ["PlayerId"];
                    var playerDisplayName = (string)j [i] ["DisplayName"];
                    var FbId = (string)j [i] ["FbId"];
                    var FbName = (string)j [i] ["FbName"];
                    // "requestee" gives PENDING and "requester" gives TO_CONFIRM. An absent or any
                    // other value leaves NOT_FRIEND.
                    var pendingStatus = (string)j [i] ["pendingStatus"];
                    PlayfabManager.FRIEND_STATUS friendStatus = PlayfabManager.FRIEND_STATUS.NOT_FRIEND;
                    if (pendingStatus != null) {
                        if (pendingStatus == "requestee") {
                            friendStatus = PlayfabManager.FRIEND_STATUS.PENDING;
                        } else if (pendingStatus == "requester") {
                            friendStatus = PlayfabManager.FRIEND_STATUS.TO_CONFIRM;
                        }
                    }
                    this.AddPlayerListItem (playerId, playerDisplayName, FbId, FbName, friendStatus);
                }
            }
        }, error => {
            // Unlike RetrieveFriends, a failure here only stops the spinner and logs; no message
            // is shown in the list.
            if (validationCounter < this.requestPlayersCounter)
                return;
            this.SetIsLoadingFriendList (false);
            Debug.LogWarning ("WSocial.RetrieveRandomNonFriendPlayers() : " + error.ErrorMessage);
        });
    }

    /// <summary>
    /// Builds the item, then parents it under the scroll content without keeping its world
    /// position, so it takes the content's layout. If the content has been destroyed by a late
    /// callback, the error is logged instead of thrown.
    /// </summary>
    private void AddPlayerListItem (string playfabId, string playfabName, string fbId, string fbName, PlayfabManager.FRIEND_STATUS friendStatus) {
        try {
            PlayerListItemController playerListItemController = this.CreatePlayerListItem (playfabId, playfabName, fbId, fbName, friendStatus);
            playerListItemController.gameObject.transform.SetParent (this.scrollViewContent.transform, false);
        }catch(MissingReferenceException eMissingReference){
            Debug.LogWarning ("WSocial, MissingReferenceException, scroll view content does not exist, window must have been close before some async actions finished and stop the spinner");
        }catch(NullReferenceException eNullReference){
            Debug.LogWarning ("WSocial, NullReferenceException, loading spinner for friendlist does not exist, window must have been close before some async actions finished and stop the spinner");
        }
    }

    /// <summary>
    /// The prefab is loaded from Resources and instantiated at the scene root on each call. The
    /// caller then parents it. Each item shares this window's playfabVisitDelegate.
    /// </summary>
    private PlayerListItemController CreatePlayerListItem (string playfabId, string playfabName, string fbId, string fbName, PlayfabManager.FRIEND_STATUS friendStatus) {
        var playerListItem = GameObject.Instantiate (Resources.Load ("HomeScene/PlayerListItem") as GameObject).GetComponent<PlayerListItemController> ();
        playerListItem.SetId (playfabId, fbId, playfabName, fbName);
        playerListItem.FriendStatus = friendStatus;
        playerListItem.playfabVisitDelegate = this.playfabVisitDelegate;
        return playerListItem;
    }
}
