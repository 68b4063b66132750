/*
 * Connects the game to ASCSDKInterface: it registers SDK callbacks, builds a product table from
 * IAPData rows, starts payments and applies their results. It also forwards logins, shares, gift
 * codes, rating prompts and level tracking to the SDK. Awake attaches the shop's static purchase
 * handlers, and Start then registers the SDK callbacks and fills allProducts, so BuyProduct works
 * only after Start. A purchase first runs BuyProduct, which records currentPurchasing and sends
 * the product's enum number. OnPayComplete then maps that number back, notifies listeners, tracks
 * revenue and saves the purchase. AchievementsManager keeps per-achievement counters and
 * claimed-star counts in SaveManager.playerData and checks them against target lists from
 * AchievementsData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Google2u;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



public class ASCManager : MonoBehaviour
{
    /// <summary>
    /// Holds product details copied from an IAPData row. productIndex is the PurchaseIndex value
    /// that BuyProduct sends to the SDK and that OnPayComplete receives back as an int.
    /// </summary>
    public struct PurchaseData
    {
        public string productName;
        public string productDesc;
        public int productPrice;
        public int productIndex;            // Used for ASC SDK identification
    }

    /// <summary>
    /// Members are numbered by position from 0, and those numbers go to and come back from the SDK,
    /// so inserting or reordering members changes which number a product is paid under. Each name
    /// must also match a product ID from IAPData after the conversion in Start, for instance an ID
    /// written monthly_starter_pack ending up as MonthlyStarterPack.
    /// </summary>
    public enum PurchaseIndex
    {
        MonthlyStarterPack = 0,
        MonthlyBonusPack,
        MonthlyMegaPack,

        BunchOfMoney,
        HandfulMoney,
        MoneyBundle,
        PileOfMoney,
        SackOfMoney,
        MoneySafe,
        BunchOfGems,
        HandfulGems,
        BundleOfGems,
        PileOfGems,
        SackOfGems,
        BigBoxOfGems,

        HintPack1,
        HintPack2,
        HintPack3,

        UnlimitedGamePack,
    }

    /// <summary>
    /// Keyed by IAPData product ID and filled once in Start, so it is empty until Start has run.
    /// </summary>
    public Dictionary<string, PurchaseData> allProducts = new Dictionary<string, PurchaseData>();

    /// <summary>
    /// Both delegates receive the SDK's integer product number, which is a PurchaseIndex value, not
    /// the product ID string.
    /// </summary>
    public Action<int> OnProductPurchaseFailed = null;
    public Action<int> OnProductPurchaseSuccess = null;

    /// <summary>
    /// Set true after a successful login or an account switch, and false after a failed login or a
    /// logout.
    /// </summary>
    public bool IsLoggedIn = false;

    private void Awake()
    {
        // Clearing the delegates first means each Awake leaves exactly one subscription of each
        // shop handler and drops anything added earlier.
        OnProductPurchaseSuccess = null;
        OnProductPurchaseFailed = null;

        OnProductPurchaseSuccess += ShopItemController.ProductPurchaseSuccessHandler;
        OnProductPurchaseFailed += ShopItemController.ProductPurchaseFailedHandler;
    }

    void Start()
    {
        currentPurchasing = string.Empty;

        // The callbacks are assigned rather than added, so they replace any handler the SDK
        // instance held before.
        ASCSDKInterface.Instance.OnPayCallBack = new ASCSDKInterface.PayHandler(OnPayComplete);
        ASCSDKInterface.Instance.OnLoginSuc = new ASCSDKInterface.LoginSucHandler(OnLoginSuccess);
        ASCSDKInterface.Instance.OnLogout = new ASCSDKInterface.LogoutHandler(OnLogout);
        ASCSDKInterface.Instance.OnGetGiftInfo = new ASCSDKInterface.GetGiftInfo(OnGetGiftInfo);

        // Dictionary.Add throws on a duplicate _ProductID. To get the enum index, underscores
        // become spaces, the text goes through ToTitleCase and the spaces are stripped, so the
        // result must be a PurchaseIndex member name for ParseEnum. productDesc joins the _Info
        // entries with commas, so ["a","b"] becomes "a,b".
        for (int i = 0; i < IAPData.Instance.Rows.Count; i++)
        {
            allProducts.Add(IAPData.Instance.Rows[i]._ProductID, new PurchaseData()
            {
                productName = IAPData.Instance.Rows[i]._ProductName,
                productDesc = string.Join(",", IAPData.Instance.Rows[i]._Info.ToArray()),
                productIndex = (int)Utilities.ParseEnum<PurchaseIndex>(Utilities.ToTitleCase(IAPData.Instance.Rows[i]._ProductID.Replace('_', ' ')).Replace(" ", string.Empty)),
                productPrice = IAPData.Instance.Rows[i]._Price,
            });
        }
    }

    /// <summary>
    /// Starts the SDK and then reports game data with type 3. CallExitApp reports type 5 instead,
    /// just before exiting.
    /// </summary>
    public void Initialize()
    {
        ASCSDKInterface.Instance.Init();

        SubmitGameDataAfferent(3);
    }

    /// <summary>
    /// type is passed through unchanged as dataType. The remaining fields are fixed values, the
    /// saved player name and level, and the current second of the clock (0 to 59) as text.
    /// </summary>
    public void SubmitGameDataAfferent(int type)
    {
        ASCExtraGameData data = new ASCExtraGameData();
        data.dataType = type;
        data.roleID = "role01";
        data.roleName = SaveManager.playerData.playerName;
        data.roleLevel = SaveManager.playerData.playerLevel.ToString();
        data.serverID = 1;
        data.serverName = SaveManager.playerData.playerLevel.ToString();
        data.moneyNum = 1;
        data.roleCreateTime = DateTime.Now.Second.ToString();
        data.roleLevelUpTime = DateTime.Now.Second.ToString();
        ASCSDKInterface.Instance.SubmitGameData(data);
    }

    /// <summary>
    /// isSuc is checked before isSwitchAccount, so a result flagged as both counts as a normal
    /// login. Only that branch uploads the played count and the coin total.
    /// </summary>
    void OnLoginSuccess(ASCLoginResult data)
    {
        if (data.isSuc)             // Player has successfully logged in.
        {
            Debug.Log("Login Success");
            IsLoggedIn = true;

            ASCSDKInterface.Instance.UploadUserInfo(SaveManager.playerData.HOPlayedCount.ToString(), string.Empty, SaveManager.playerData.totalCoins.ToString());
        }
        else if (data.isSwitchAccount)
        {
            Debug.Log("Switch Account Success");
            IsLoggedIn = true;
        }
        else
        {
            Debug.Log("Login Failed");
            IsLoggedIn = false;
        }
    }

    void OnLogout()
    {
        Debug.Log("Logout!");
        IsLoggedIn = false;
    }

    /// <summary>
    /// Every share method follows the same pattern: it fills ShareParams, takes a localized
    /// template, replaces its placeholders, appends the fixed hashtag suffix and calls Share.
    /// successAction runs as soon as Share returns, and no share result is awaited here. In this
    /// method {0} becomes the scene name.
    /// </summary>
    public void ShareHOPlay(int sceneIdx, System.Action successAction = null)
    {
        Debug.Log("ShareHO");

        ShareParams sp = new ShareParams();
        sp.title = "美女侦探历险记";
        sp.sourceName = "Share HO Complete";
        sp.imgUrl = "http://www.share-images.example/Attachments/hm4/hm4-fb-levelcomplete.jpg";
        sp.dialogMode = true; // true - DialogMode, false - FeedMode
        var comment = LeanLocalization.GetTranslationText("just_complete_jumble_sale");
        sp.comment = comment.Replace("{0}", HOUtilities.GetHOSceneNameFromIdx(sceneIdx)) + " #homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    /// <summary>
    /// {0} becomes the scene's star level from GetSceneLevelStar and {1} becomes the scene name;
    /// the two are replaced in that order.
    /// </summary>
    public void ShareStarAchieved(int sceneIdx, System.Action successAction = null)
    {
        Debug.Log("ShareMasteryStar");

        ShareParams sp = new ShareParams();
        sp.title = "美女侦探历险记";
        sp.sourceName = "Share HO Mastery Star";
        sp.imgUrl = "http://www.share-images.example/Attachments/hm4/hm4-fb-mastery.jpg";
        sp.dialogMode = true; // true - DialogMode, false - FeedMode
        var comment = LeanLocalization.GetTranslationText("just_reached_star");
        sp.comment = comment.Replace("{0}", HOUtilities.GetSceneLevelStar(sceneIdx, false).ToString()).Replace("{1}", HOUtilities.GetHOSceneNameFromIdx(sceneIdx)) + " #homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    /// <summary>
    /// {0} gets decorName exactly as passed in; it is not localized here.
    /// </summary>
    public void ShareDecorBought(string decorName, System.Action successAction = null)
    {
        Debug.Log("ShareDecorBought");

        ShareParams sp = new ShareParams();
        sp.title = "美女侦探历险记";
        sp.sourceName = "Share Decor Bought";
        sp.imgUrl = "http://www.share-images.example/Attachments/hm4/hm4-fb-decor.jpg";
        sp.dialogMode = true; //true - DialogMode, false - FeedMode
        var comment = LeanLocalization.GetTranslationText("just_bought_new");
        sp.comment = comment.Replace("{0}", decorName) + " #homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    public void ShareItemCrafted(string itemName, System.Action successAction = null)
    {
        Debug.Log("ShareItemCrafted");

        ShareParams sp = new ShareParams();
        sp.title = "美女侦探历险记";
        sp.sourceName = "Share Item Crafted";
        sp.imgUrl = "http://www.share-images.example/Attachments/hm4/hm4-fb-collection.jpg";
        sp.dialogMode = true; // true - DialogMode, false - FeedMode
        var comment = LeanLocalization.GetTranslationText("just_completed");
        sp.comment = comment.Replace("{0}", itemName) + " #homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    /// <summary>
    /// achievementIdx indexes the AchievementsData rows directly, so it must be in range. The
    /// comment is the filled template, a space, the localized word for achievements and a period,
    /// followed by the hashtags.
    /// </summary>
    public void ShareAchievement(int achievementIdx, System.Action successAction = null)
    {
        Debug.Log("ShareAchievement");

        ShareParams sp = new ShareParams();
        sp.title = "美女侦探历险记";
        sp.sourceName = "Share Achievement";
        sp.imgUrl = "http://www.share-images.example/Attachments/hm4/hm4-fb-achievement.jpg";
        sp.dialogMode = true; // true - DialogMode, false - FeedMode
        var comment = LeanLocalization.GetTranslationText("ive_just_got");
        sp.comment = comment.Replace("{0}", AchievementsData.Instance.Rows[achievementIdx]._Name) + " " + LeanLocalization.GetTranslationText("achievements") + ". #homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    /// <summary>
    /// Unlike the other shares, the title comes from localization. itemNames is inserted as given,
    /// so joining several names is left to the caller.
    /// </summary>
    public void ShareWishlist(string itemNames, System.Action successAction = null)
    {
        Debug.Log("ShareWishlist");

        ShareParams sp = new ShareParams();
        sp.title = LeanLocalization.GetTranslationText("my_wishlist");
        sp.sourceName = "Share Wishlist";
        sp.imgUrl = "http://www.share-images.example/Attachments/hm4/hm4-fb-wishlist.jpg";
        sp.dialogMode = true; // true - DialogMode, false - FeedMode
        var comment = LeanLocalization.GetTranslationText("hope_someone_give");
        sp.comment = comment.Replace("{0}", itemNames) + " #homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    /// <summary>
    /// The level is read from expManager at call time rather than taken as a parameter.
    /// </summary>
    public void ShareCurrentLevel(System.Action successAction = null)
    {
        Debug.Log("SharePlayerLevel");

        ShareParams sp = new ShareParams();
        sp.title = "美女侦探历险记";
        sp.sourceName = "Share Level Up";
        sp.imgUrl = "http://www.share-images.example/Attachments/hm4/hm4-fb-levelup.jpg";
        sp.dialogMode = true; // true - DialogMode, false - FeedMode

        var comment = LeanLocalization.GetTranslationText("i_reached_level");
        sp.comment = comment.Replace("{0}", Core.Instance.expManager.GetLevel().ToString()) + " #homemakeover4 #hm4levelup #hm4decor #HM4 #homemakeovergame #emma";
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    /// <summary>
    /// No image URL is set and the comment is empty, so only the title, source name and dialog mode
    /// reach the SDK.
    /// </summary>
    public void ShareBonusEnergy(System.Action successAction = null)
    {
        Debug.Log("ShareBonusEnergy");

        ShareParams sp = new ShareParams();
        sp.title = "美女侦探历险记";
        sp.sourceName = "Share Bonus Energy";
        sp.dialogMode = true; // true - DialogMode, false - FeedMode

        sp.comment = string.Empty;
        ASCSDKInterface.Instance.Share(sp);

        if (successAction != null)
        {
            successAction();
        }
    }

    public void LogoutASC()
    {
        Debug.Log("Logout Click");
        ASCSDKInterface.Instance.Logout();
    }

    public void LoginASC()
    {
        Debug.Log("Login Click");
        ASCSDKInterface.Instance.Login();
    }

    /// <summary>
    /// Product ID from the latest BuyProduct call. OnPayComplete uses it as the allProducts key for
    /// revenue and for the saved purchase record.
    /// </summary>
    string currentPurchasing = string.Empty;
    public void BuyProduct(string productId)
    {
        currentPurchasing = productId;

        // An unknown productId throws KeyNotFoundException here, before anything reaches the SDK.
        PurchaseData purchaseData = allProducts[productId];

        ASCPayParams payParams = new ASCPayParams();
        // The SDK gets the enum number as text, so BunchOfMoney is sent as "3". The product name
        // fills both the name and the description fields.
        payParams.productId = purchaseData.productIndex + string.Empty;
        payParams.price = purchaseData.productPrice;
        payParams.productName = purchaseData.productName;
        payParams.productDesc = purchaseData.productName;
        ASCSDKInterface.Instance.Pay(payParams);
    }

    /// <summary>
    /// On PAY_SUCCESS with a non-negative number, it notifies listeners, makes sure
    /// currentPurchasing holds a key, logs, tracks revenue in RMB, appends the purchase to
    /// playerData and saves. Any other status only logs and calls the failure handler. A success
    /// status with a negative number goes no further than the first log.
    /// </summary>
    void OnPayComplete(CallBackStatus status, int productId)
    {
        if (status == CallBackStatus.PAY_SUCCESS)  // ASC SDK will return PAY_SUCCESS if the payment succeeds
        {
            ASCSDKInterface.Instance.NativeLog("CallbackStatus:" + status);
            PurchaseIndex purchaseIdx = (PurchaseIndex)productId;

            if (productId >= 0)
            {
                if (OnProductPurchaseSuccess != null)
                {
                    OnProductPurchaseSuccess(productId);
                }
                // When no key is set, it is rebuilt from the enum name through AddSpacesToSentence
                // and TitleCaseToSnakeCase. The result must equal an allProducts key, or the
                // lookup below throws.
                if (string.IsNullOrEmpty(currentPurchasing))
                {
                    currentPurchasing = Utilities.TitleCaseToSnakeCase(Utilities.AddSpacesToSentence(purchaseIdx.ToString()));
                }
                ASCSDKInterface.Instance.NativeLog(string.Format("Succeed, productId: '{0}' '{1}'", productId, currentPurchasing));
                // Revenue uses the table price converted to float, so a price of 6 is tracked as
                // 6.0.
                Core.Instance.analyticsManager.TrackRevenue("RMB", allProducts[currentPurchasing].productPrice * 1f, currentPurchasing);
                // The record is stamped with the time manager's server time, and the SaveGame call
                // right after persists it.
                SaveManager.playerData.purchasedIAPs.Add(new IAPPurchaseData() { id = currentPurchasing, purchaseDate = Core.Instance.timeManager.serverTime });
                SaveManager.SaveGame();
            }
        }
        else
        {
            ASCSDKInterface.Instance.NativeLog(string.Format("ProcessPurchase: FAILED. Product: '{0}'", productId));
            if (OnProductPurchaseFailed != null)
            {
                OnProductPurchaseFailed(productId);
            }
        }
    }

    public void RedeemCode(string code)
    {
        ASCSDKInterface.Instance.ExchangeGift(code);
    }

    /// <summary>
    /// Rewards are granted only when msg is not "0". Golds become "&lt;n&gt; money" and Diamonds
    /// become "&lt;n&gt; gem", so 50 golds gives "50 money", which ParseRegular turns into rewards
    /// for AddRegular. Any other gift type leaves the list empty, and that empty list still goes
    /// through both calls.
    /// </summary>
    private void OnGetGiftInfo(int propNumber, string msg, GiftBagType type)
    {
        Debug.Log("PropNumber:" + propNumber + ",msg:" + msg + ",type:" + type.ToString());

        List<string> rewards = new List<string>();
        if(msg != "0")
        {
            switch (type)
            {
                case GiftBagType.Golds:
                    rewards.Add(propNumber + " money");
                    break;
                case GiftBagType.Diamonds:
                    rewards.Add(propNumber + " gem");
                    break;
            }

            Utilities.AddRegular(Utilities.ParseRegular(rewards, ParseRegularFormat.NormalWithAmount));
        }
    }

    /// <summary>
    /// Opens the rate-reward window only when the SDK's rate flag is set. AgreeToRate then hands
    /// over to the SDK's evaluation call.
    /// </summary>
    public void ShowRateWindow()
    {
        if (ASCSDKInterface.Instance.GetRateFlag())
        {
            Core.Instance.windowManager.ShowWindow("LevelSelect/WRateReward", null);
        }
    }

    public void AgreeToRate()
    {
        ASCSDKInterface.Instance.Evaluation();
    }

    public void TrackLevelStart(int level)
    {
        // Debug.isDebugBuild is true in the editor and in development builds, so level tracking
        // reaches the SDK only from release builds.
        if (Debug.isDebugBuild)
        {
            return;
        }

        ASCSDKInterface.Instance.StartLevel(level.ToString());
    }

    public void TrackLevelComplete(int level)
    {
        if (Debug.isDebugBuild)
        {
            return;
        }
        ASCSDKInterface.Instance.FinishLevel(level.ToString());
    }

    /// <summary>
    /// Local notifications are scheduled and game data type 5 is submitted before SDKExit, which is
    /// called last.
    /// </summary>
    public void CallExitApp()
    {
        Core.Instance.localNotificationManager.ScheduleLocalNotifications();

        SubmitGameDataAfferent(5);
        ASCSDKInterface.Instance.SDKExit();
    }

}

/// <summary>
/// Tracks achievements by index. achievementCounter holds progress and achievementState holds the
/// number of claimed stars, and each star needs the next value in that row's _Targets. With targets
/// [10, 50, 100], a counter of 60 and one claimed star, the current target is 50 and a star is
/// claimable.
/// </summary>
public class AchievementsManager
{
    public delegate void AchievementClaimedHandler(int achievementId);
    public event AchievementClaimedHandler AchievementClaimed;

    public void IncreaseCounter(AchievementID id, int amount = 1)
    {
        IncreaseCounter((int)id, amount);
    }

    /// <summary>
    /// Once every star is claimed, counting stops and the counter stays where IncreaseStarProgress
    /// left it. Otherwise amount is added (a negative amount subtracts), the game is saved and the
    /// achievement notification is refreshed.
    /// </summary>
    public void IncreaseCounter(int idx, int amount = 1)
    {
        if (IsAchievementFullyCompleted(idx))
        {
            return;
        }

        SaveManager.playerData.achievementCounter[idx] += amount;
        SaveManager.SaveGame();

        Core.Instance.notificationsManager.UpdateNotification(NotificationsID.Achievement);
    }

    /// <summary>
    /// Scans indices from 0 up to the AchievementID entry count, while the totals below scan
    /// AchievementsData rows, so only achievements covered by AchievementID are checked here.
    /// </summary>
    public bool IsAnyAchievementClaimable()
    {
        int count = Utilities.GetEnumEntries<AchievementID>();
        for (int i = 0; i < count; i++)
        {
            if (IsAchievementCompleted(i))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the target of the next unclaimed star is reached. A fully claimed achievement
    /// returns false even though its counter equals the last target.
    /// </summary>
    public bool IsAchievementCompleted(int idx)
    {
        int targetCounter = GetCurrentAchievementTarget(idx);
        if (IsAchievementFullyCompleted(idx))
        {
            return false;
        }

        return (SaveManager.playerData.achievementCounter[idx]) >= targetCounter;
    }

    public bool IsAchievementFullyCompleted(int idx)
    {
        int claimedStars = GetAchievementClaimedStars(idx);
        if (claimedStars >= AchievementsData.Instance.Rows[idx]._Targets.Count)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts targets reached in order and stops at the first unmet one, regardless of how many
    /// stars were claimed. A counter of 60 with targets [10, 50, 100] gives 2.
    /// </summary>
    public int GetAchievementStars(int idx)
    {
        int stars = 0;
        for (int i = 0; i < AchievementsData.Instance.Rows[idx]._Targets.Count
                && AchievementsData.Instance.Rows[idx]._Targets[i] <= SaveManager.playerData.achievementCounter[idx]; i++)
        {
            stars++;
        }

        return stars;
    }

    public int GetAchievementClaimedStars(int idx)
    {
        return SaveManager.playerData.achievementState[idx];
    }

    public int GetAchievementProgress(int idx)
    {
        return SaveManager.playerData.achievementCounter[idx];
    }

    /// <summary>
    /// Once all stars are claimed, the last target is returned, for example 100 for [10, 50, 100]
    /// with 3 claimed.
    /// </summary>
    public int GetCurrentAchievementTarget(int idx)
    {
        int currentStar = GetAchievementClaimedStars(idx);

        return currentStar < AchievementsData.Instance.Rows[idx]._Targets.Count
            ? AchievementsData.Instance.Rows[idx]._Targets[currentStar]
            : AchievementsData.Instance.Rows[idx]._Targets[AchievementsData.Instance.Rows[idx]._Targets.Count - 1];
    }

    public string GetAchievementTexture(int idx)
    {
        return AchievementsData.Instance.Rows[idx]._TextureName;
    }

    /// <summary>
    /// Claims one star. After the final claim the counter is clamped to the last target, so 130
    /// becomes 100. Listeners are told about the claim before the game is saved.
    /// </summary>
    public void IncreaseStarProgress(int idx)
    {
        SaveManager.playerData.achievementState[idx]++;
        if (IsAchievementFullyCompleted(idx))
        {
            SaveManager.playerData.achievementCounter[idx] = GetCurrentAchievementTarget(idx);
        }

        if (AchievementClaimed != null)
        {
            AchievementClaimed(idx);
        }

        SaveManager.SaveGame();

        Core.Instance.notificationsManager.UpdateNotification(NotificationsID.Achievement);
    }

    public int GetTotalClaimedAchievementsStar()
    {
        int count = 0;

        for(int i = 0; i < AchievementsData.Instance.Rows.Count; i++)
        {
            count += GetAchievementClaimedStars(i);
        }

        return count;
    }

    /// <summary>
    /// Counts achievements with at least one claimed star; progress alone does not count.
    /// </summary>
    public int GetUnlockedAchievementCount()
    {
        int count = 0;

        for (int i = 0; i < AchievementsData.Instance.Rows.Count; i++)
        {
            if(GetAchievementClaimedStars(i) > 0)
            {
                count += 1;
            }
        }

        return count;
    }
}
