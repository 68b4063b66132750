/*
 * An IAP event window with two layouts. The Purchase layout creates a purchase item for each
 * product id in iapList and refreshes the remaining event time every second. The Received layout
 * lists the given mails as MailItemController entries, keeping a map from each mail to its view.
 * When the mail manager raises MailDeleted, the matching entry is removed, the button controller
 * gets the updated list and the notification is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;
using Newtonsoft.Json;

using PlayFab.ClientModels;

namespace Windows.AllScene
{
    /// <summary>
    /// visitingPlayfabId is read by the Purchase layout, receivedItemsData by the Received one.
    /// </summary>
    public struct WIAPTreatData
    {
        public WIAPTreat.LayoutType layoutType;
        public string visitingPlayfabId;
        public List<Mail> receivedItemsData;
    }

    public class WIAPTreat : MonoBehaviour
    {
        public enum LayoutType {
            Purchase, Received
        }

        // IAPs that are promoted in the IAP event UI
        public static List<string> iapList = new List<string>()
        {
            "pile_of_gems",
            "sack_of_gems",
            "big_box_of_gems",
        };

        public GameObject contentContainer;
        public TextMeshProUGUI infoText;
        public TextMeshProUGUI descText;
        public TextMeshProUGUI noContentText;

        /// <summary>
        /// This field is static, so the value from the most recent InitWithData is shared by every
        /// instance.
        /// </summary>
        public static string visitingPlayfabId;

        private List<Mail> receivedItemsData;
        private Dictionary<Mail, MailItemController> receivedItems = new Dictionary<Mail, MailItemController>();

        private void OnEnable()
        {
            Singleton<Core>.Instance.mailManager.MailDeleted += MailDeletedHandler;
        }

        private void OnDisable()
        {
            if (Core.isQuitting)
            {
                return;
            }

            Singleton<Core>.Instance.mailManager.MailDeleted -= MailDeletedHandler;
        }

        void InitWithData(WIAPTreatData data)
        {
            // The visiting id is stored for both layouts, before the chosen layout is rendered.
            visitingPlayfabId = data.visitingPlayfabId;
            
            noContentText.gameObject.SetActive(false);

            if(data.layoutType == LayoutType.Purchase)
            {
                RenderPurchaseItem();
            } else
            {
                this.receivedItemsData = data.receivedItemsData;
                RenderClaimItem();
            }
        }

        private void RenderPurchaseItem()
        {
            foreach(string iapItem in iapList)
            {
                // FirstOrDefault gives the default value when no row has this product id, and that
                // result is passed to RenderView as it is.
                var iapData = Google2u.IAPData.Instance.Rows.FirstOrDefault(x => x._ProductID == iapItem);
                GameObject go = Instantiate(Resources.Load<GameObject>("AllScene/IAPTreat/IAPTreatPurchaseItem"), contentContainer.transform, false);

                IAPTreatPurchaseItem item = go.GetComponent<IAPTreatPurchaseItem>();
                item.RenderView(iapData);
            }
            
            descText.text = LeanLocalization.GetTranslationText("iaptreat_purchase_info");
            
            // UpdateTimeLeft is called by name, once straight away and then every second; only the
            // Purchase layout starts it.
            InvokeRepeating("UpdateTimeLeft", 0.0f, 1f);
        }

        private void RenderClaimItem()
        {
            // A fresh map is made on each render, so views from an earlier render are not tracked.
            receivedItems = new Dictionary<Mail, MailItemController>();
            foreach (Mail mail in receivedItemsData)
            {
                MailItemController mailItemController = GenerateMailItem(mail);
                mailItemController.transform.SetParent(contentContainer.transform, false);

                receivedItems[mail] = mailItemController;
            }
            noContentText.gameObject.SetActive(receivedItemsData.Count <= 0);

            infoText.text = LeanLocalization.GetTranslationText("iaptreat_expiry_info");
            descText.text = LeanLocalization.GetTranslationText("iaptreat_claim_info");
        }

        private MailItemController GenerateMailItem(Mail mail)
        {
            MailItemController mailItemController = (Instantiate(Resources.Load("AllScene/MailItem") as GameObject)).GetComponent<MailItemController>();
            mailItemController.RenderMail(mail, false);
            return mailItemController;
        }

        private void MailDeletedHandler(Mail mail)
        {
            // The deleted mail's view is looked up, removed from both the map and the list, and
            // then destroyed.
            MailItemController mailItemController = receivedItems[mail];

            receivedItems.Remove(mail);
            receivedItemsData.Remove(mail);

            Destroy(mailItemController.gameObject);

            // The shrunk list is passed to the button controller before the notification refresh,
            // and the empty text shows once no mails remain.
            IAPTreatButtonController.UpdateReceivedItems(receivedItemsData);
            Singleton<Core>.Instance.notificationsManager.UpdateNotification(NotificationsID.IAPTreat);

            noContentText.gameObject.SetActive(receivedItemsData.Count <= 0);
        }

        private void UpdateTimeLeft()
        {
            // The countdown runs to one day after the season's endDate, measured against UTC: an
            // endDate at the start of a day counts down to the start of the next day.
            string timeText = Singleton<Core>.Instance.cooldownManager.GetCooldownTextFromTimeLeft(Singleton<Core>.Instance.seasonalManager.endDate.AddDays(1) - DateTime.UtcNow);
            // The leading "Event will end in" sentence is fixed English; only the trailing line is
            // translated.
            infoText.text = "Event will end in " + timeText + ".\n" + LeanLocalization.GetTranslationText("iaptreat_updatereq_info");
        }
    }
}
