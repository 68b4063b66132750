/*
 * Shows one mail entry in a list and handles its two buttons. RenderMail must run first, because
 * it stores the mail that the detail and delete actions use later. It fills in the title, sender,
 * age and unread marker, and picks the item and sender icons by mail type from the shared sprite
 * atlases on Core. A click plays a sound, then either opens a detail window for the same mail or,
 * after a login check and a confirmation, asks the mail manager to delete it behind a loading
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean.Localization;

public class MailItemController : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtSender;
    public TextMeshProUGUI txtTime;
    public Image imgSender;
    public Image imgItem;
    public Button btnDefault;
    public Button btnRemove;
    public Image iconNew;

    /// <summary>
    /// Stores the mail from the last RenderMail call; ShowDetail and DeleteMail act on it.
    /// </summary>
    Mail mail;

    /// <summary>
    /// allowDelete only shows or hides the remove button. Types without a case change no sprite,
    /// and only TITLE_NEWS and REFERRAL set imgSender, so other types keep whatever sender sprite
    /// the object already had.
    /// </summary>
    public void RenderMail(Mail mail, bool allowDelete = true)
    {
        this.mail = mail;

        // The title is converted with TitleCaseToSnakeCase and used as a localization key, not
        // shown as it is.
        txtTitle.text = LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(mail.title));
        txtSender.text = mail.senderName;
        // DateTime.MinValue means the mail has no time, so the label is left blank rather than
        // showing an age.
        txtTime.text = mail.time != DateTime.MinValue ? Utilities.TimeFrom(DateTime.Now, mail.time) : string.Empty;
        btnRemove.gameObject.SetActive(allowDelete);

        iconNew.gameObject.SetActive(!mail.read);

        Action<string> setFacebookPicture = delegate (string fbId)
        {
            return;
        };

        switch (mail.type)
        {
            case MailType.TITLE_NEWS:
                imgItem.sprite = Singleton<Core>.Instance.windowAtlas["menu_notice"];
                imgSender.sprite = Singleton<Core>.Instance.windowAtlas["mail"];
                break;

            case MailType.SOCIAL_HELP:

                // Takes a single leading digit and a space off the first item, so "3 Bread"
                // becomes the key "Bread". The mail must have at least one item. Unknown keys fall
                // back to the closed-gift sprite.
                string consumableKey = System.Text.RegularExpressions.Regex.Replace(mail.items[0], "^\\d ", string.Empty);
                if (Singleton<Core>.Instance.iconsAtlas.ContainsKey(consumableKey))
                {
                    imgItem.sprite = Singleton<Core>.Instance.iconsAtlas[consumableKey];
                }
                else
                {
                    imgItem.sprite = Singleton<Core>.Instance.windowAtlas["gift_closed"];
                }

                setFacebookPicture(mail.senderId);
                break;

            case MailType.IAP_TREAT:
                // The title becomes the atlas key: "Gold Pack" turns into "gold_pack".
                string giftKey = mail.title.Replace(' ', '_').ToLower();
                if (Singleton<Core>.Instance.windowAtlas.ContainsKey(giftKey))
                {
                    imgItem.sprite = Singleton<Core>.Instance.windowAtlas[giftKey];
                }
                else
                {
                    imgItem.sprite = Singleton<Core>.Instance.windowAtlas["gift_closed"];
                }

                setFacebookPicture(mail.senderId);
                break;

            case MailType.APPREQUEST_ITEMS:

                // Same prefix stripping as SOCIAL_HELP, but the key is also snake-cased. A missing
                // icon is logged instead of thrown, and imgItem keeps its previous sprite.
                string key = System.Text.RegularExpressions.Regex.Replace(mail.items[0], "^\\d ", string.Empty);

                try
                {
                    imgItem.sprite = Singleton<Core>.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(key)];
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    Debug.LogException(new Exception("MailItemController.RenderMail.APPREQUEST_ITEMS. KeyNotFoundException on iconAtlas for : " + key));
                }

                setFacebookPicture(mail.senderId);
                break;

            case MailType.REFERRAL:
                imgItem.sprite = Singleton<Core>.Instance.windowAtlas["gift_closed"];
                imgSender.sprite = Singleton<Core>.Instance.windowAtlas["mail"];
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// message comes from the button setup: "default" opens the details and "delete" removes the
    /// mail. Any other value only plays the click sound.
    /// </summary>
    public void OnButtonClick(string message)
    {
        SoundManager.PlaySFX("button_click");
        switch (message)
        {
            case "default":
                ShowDetail();
                break;

            case "delete":
                DeleteMail();
                break;
        }
    }

    private void ShowDetail()
    {
        GameObject window = (GameObject)GameObject.Instantiate(Resources.Load("Windows/AllScene/WMailDetail"));
        // The second argument is false only for IAP_TREAT mails.
        window.GetComponent<WMailDetail>().RenderMail(mail, mail.type != MailType.IAP_TREAT);
        window.GetComponent<WindowController>().ShowWindow();
    }

    private void DeleteMail()
    {
        // Deleting needs a PlayFab login. Without one, only an information dialog is shown and
        // nothing is sent.
        if (!PlayfabManager.IsLoggedIn)
        {
            string msg = LeanLocalization.GetTranslationText("facebook_login_required");
            WInfo info = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(msg, true);
            return;
        }

        string title = LeanLocalization.GetTranslationText("confirm");
        string message = LeanLocalization.GetTranslationText("confirm_delete_mail");
        Action onYes = delegate
        {
            // A loading dialog with no message stays open until the delete call reports back.
            // Success closes it. Failure turns it into a closable error message, so the user can
            // dismiss it.
            var loadingDialog = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
            Singleton<Core>.Instance.mailManager.DeleteMail(mail, delegate
            {
                loadingDialog.GetComponent<WindowController>().CloseWindow();
            }, delegate (string error)
            {
                loadingDialog.SetIsLoading(false);
                loadingDialog.SetCloseable(true);
                loadingDialog.SetMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
            });
        };
        Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(title, message, onYes, null), true, null);
    }
}
