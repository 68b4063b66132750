/*
 * Keeps a static list of IAP treats that other players sent, and shows or hides this button's
 * child objects according to PlayFab login and the seasonal event. ShowReceivedIAPTreat fetches
 * the treats from PlayFab, rebuilds the list through ParseIAPTreatData, refreshes the IAPTreat
 * notification and opens the received-treats window. ShowNotif reads that same list. Facebook
 * login and logout events, subscribed while the object is enabled, re-run UpdateView. A looping
 * fade plays on the glow image while the object is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LZ4;
using Lean.Localization;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Windows.AllScene;

public class IAPTreatButtonController : MonoBehaviour
{
    public Image glow;
    /// <summary>
    /// Shared by every instance; stays null until UpdateReceivedItems or a successful fetch assigns
    /// it.
    /// </summary>
    static List<Mail> receivedItems;

    public static void CheckReceivedItemsInBackground()
    {
    }

    public static bool ShowNotif()
    {
        // Before any fetch there is no list, so no notification is shown.
        if (receivedItems == null)
            return false;
        return receivedItems.Count > 0;
    }

    public static void UpdateReceivedItems(List<Mail> mailItems)
    {
        receivedItems = mailItems;
    }

    static void ParseIAPTreatData(ExecuteCloudScriptResult data)
    {
        // The list is replaced on each parse, so earlier results are dropped, not merged.
        receivedItems = new List<Mail>();
        JSONNode parsedJsonObject = JSON.Parse(data.FunctionResult.ToString());
        JSONArray reply = parsedJsonObject["reply"].AsArray;

        for (var i = 0; i < reply.Count; i++)
        {
            // The mail title comes from this row, so each productId in the reply needs a matching
            // IAPData row.
            Google2u.IAPDataRow iapData = Google2u.IAPData.Instance.Rows.FirstOrDefault(x => x._ProductID == reply[i]["productId"]);

            Mail message = new Mail()
            {
                title = iapData._Name,
                senderId = (string)reply[i]["senderId"],
                senderName = (string)reply[i]["senderName"],
                time = System.DateTime.Parse((string)reply[i]["date"]),
                type = MailType.IAP_TREAT
            };

            receivedItems.Add(message);
        }
    }

    void Start()
    {
        UpdateView();
    }

    public void ShowReceivedIAPTreat()
    {
        // The loading dialog is kept so that either callback can close it or turn it into an error
        // message.
        WInfo winfo = Core.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);

        Core.Instance.playfabManager.GetIAPTreatReceived(result =>
        {
            ParseIAPTreatData(result);
            Core.Instance.notificationsManager.UpdateNotification(NotificationsID.IAPTreat);
            winfo.GetComponent<WindowController>().CloseWindow();

            WIAPTreatData data = new WIAPTreatData();
            data.layoutType = WIAPTreat.LayoutType.Received;
            data.receivedItemsData = receivedItems;
            Core.Instance.windowManager.ShowWindow("AllScene/WIAPTreat", data);
        },
        error =>
        {
            Debug.LogWarning("IAPTreatPurchaseItem.GetIAPTreatReceived() Error : " + error);
            // On error the same dialog is reused as a closeable message, and the old list is left
            // as it was.
            winfo.SetIsLoading(false);
            string message = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
            winfo.SetMessage(message);
            winfo.SetCloseable(true);
        });
    }

    void OnEnable()
    {
        Core.Instance.facebookManager.LoggedIn += LoggedInFB;
        Core.Instance.facebookManager.LoggedOut += LoggedOutFB;
        // Fades the glow's alpha to 0.5 over 2 seconds and back, forever (-1 loops).
        glow.DOFade(0.5f, 2f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
    }

    new void OnDisable()
    {
        // While the app quits, Core.Instance is not touched.
        if (!Core.isQuitting)
        {
            Core.Instance.facebookManager.LoggedIn -= LoggedInFB;
            Core.Instance.facebookManager.LoggedOut -= LoggedOutFB;
            glow.DOPause();
        }
    }

    void LoggedOutFB()
    {
        UpdateView();
    }

    void LoggedInFB(string fbId)
    {
        UpdateView();
    }

    public void UpdateView()
    {
        DateTime startDate = Core.Instance.seasonalManager.startDate;
        // For example, if the event ends on the 10th, the button stays visible until the same time
        // on the 17th. Both bounds are inclusive.
        DateTime endDate = Core.Instance.seasonalManager.endDate.AddDays(7); // allow the user to access the IAPTreat up to 1 week after the event ends
        // Only the children are toggled, so this component stays active and still gets the login
        // events.
        foreach (Transform child in transform)
        {
            GameObject childGameObject = child.gameObject;
            childGameObject.SetActive(PlayfabManager.IsLoggedIn
                && DateTime.Now.CompareTo(startDate) >= 0
                && DateTime.Now.CompareTo(endDate) <= 0
            );
        }
    }

    /// <summary>
    /// A plain UpdateView() call, as in Start, picks the parameterless overload above, not this
    /// one.
    /// </summary>
    public void UpdateView(bool allowShowBtn = true)
    {
        foreach (Transform child in transform)
        {
            GameObject childGameObject = child.gameObject;
            childGameObject.SetActive(PlayfabManager.IsLoggedIn && allowShowBtn && SeasonalManager.HasEvent);
        }
    }

    void Destroy()
    {
        DOTween.Kill(glow);
    }
}
