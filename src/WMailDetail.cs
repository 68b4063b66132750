/*
 * Shows one mail: its translated title, sender, optional message and an icon for each reward
 * parsed from its items, plus the claim and delete buttons. Claim and delete both require a
 * PlayFab login and both delete the mail through the mail manager while a dialog is shown. On
 * success, claim grants the parsed items, and then the mail window closes. On failure, the dialog
 * turns into a closeable error message. Rendering marks an unread mail as read.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using System.Collections.Generic;
using Elvevan.HM4;
using Lean.Localization;

public class WMailDetail : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtSender;
    public TextMeshProUGUI txtMessage;
    public GameObject itemsContainer;
    public TextMeshProUGUI txtFooterMessage;

    public Button btnClaim;
    public Button btnDelete;
	
	Mail mail;

    public void RenderMail(Mail mail, bool allowDelete = true)
    {
        this.mail = mail;
        // The title is translated using a snake-case key derived from mail.title.
        txtTitle.text = LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(mail.title));
        txtSender.text = mail.senderName;

        if (string.IsNullOrEmpty(mail.message))
        {
            txtMessage.gameObject.SetActive(false);
            txtMessage.text = string.Empty;
        }
        else
        {
            txtMessage.gameObject.SetActive(true);
            txtMessage.text = mail.message;
        }

        // Previous item views are destroyed, so rendering another mail does not keep the old
        // icons.
        for (int i = itemsContainer.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(itemsContainer.transform.GetChild(i).gameObject);
        }

        bool hasUnknwonItems = false;
        if (mail.items == null || mail.items.Count <= 0)
        {
            itemsContainer.SetActive(false);
            btnClaim.gameObject.SetActive(false);
        } else
        {
            foreach (var item in mail.items)
            {
                // Each item string is parsed with the amount format. If a string yields no
                // rewards, the mail is flagged as having an unknown item.
                List<RegularData> rewards = Utilities.ParseRegular(item, ParseRegularFormat.NormalWithAmount);

                if (rewards.Count == 0)
                {
                    hasUnknwonItems = true;
                }

                foreach (RegularData reward in rewards)
                {
                    var mailDetailItem = Instantiate(Resources.Load<GameObject>("AllScene/MailDetailItem"));
                    mailDetailItem.transform.Find("Icon").GetComponent<Image>().sprite = Singleton<Core>.Instance.iconsAtlas[reward.texture];
                    mailDetailItem.transform.Find("TextAmount").GetComponent<TextMeshProUGUI>().text = Utilities.AddCommas(reward.amount);
                    mailDetailItem.transform.SetParent(itemsContainer.transform, false);
                }
            }
        }
        
        txtFooterMessage.gameObject.SetActive(false);
        txtFooterMessage.text = string.Empty;

        if(hasUnknwonItems)
        {
            txtFooterMessage.gameObject.SetActive(true);
            string textFooter = LeanLocalization.GetTranslationText("received_gift_not_supported");
            txtFooterMessage.text = textFooter;

            // Disable claim btn to enforce the player to delete mail first
            btnClaim.gameObject.SetActive(false);
        } else if(mail.items != null && mail.items.Count > 0)
        {
            // Claim is shown only when there is at least one item and every item string parsed
            // into rewards.
            btnClaim.gameObject.SetActive(true);
        }
        
        btnDelete.gameObject.SetActive(allowDelete);
		
		if(!mail.read)
		{
			Singleton<Core>.Instance.mailManager.SetMailAsRead(mail);
		}
    }
    

    public void OnButtonClick(string message)
    {
        SoundManager.PlaySFX("button_click");
        
        // Without a login, every button, delete included, only shows the login message and
        // returns.
        if (!PlayfabManager.IsLoggedIn)
        {
            string msg = LeanLocalization.GetTranslationText("facebook_login_required");
            WInfo winfo = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(msg);
            return;
        }

        switch (message)
        {
            case "claim":
                // A dialog is shown while the deletion is pending; the failure path turns off its
                // spinner, makes it closeable and shows the error text.
                WInfo winfo = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
                // Claiming deletes the mail first, and items are granted only in the success
                // callback, so a failed deletion grants nothing.
                Singleton<Core>.Instance.mailManager.DeleteMail(mail, () =>
                {
                    winfo.GetComponent<WindowController>().CloseWindow();
                    AcceptItem();
                    MailDeletedHandler();
                }, (string error) =>
                {
                    winfo.SetIsLoading(false);
                    winfo.SetCloseable(true);
                    winfo.SetMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
                });

                break;
            case "delete":
                string title = LeanLocalization.GetTranslationText("confirm");
                string desc = LeanLocalization.GetTranslationText("confirm_delete_mail");
                // Delete first asks for confirmation through WConfirmation, and ConfirmDeleteMail
                // does the actual deletion.
                Action confirmAction = ConfirmDeleteMail;
                Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(title, desc, confirmAction), true);
                break;
        }
    }

    void MailDeletedHandler()
    {
        GetComponent<WindowController>().CloseWindow();
    }
	
	/// <summary>
	/// Parses the items again in the same format used for rendering and grants each parsed reward;
	/// item strings that parse to nothing add nothing.
	/// </summary>
	private void AcceptItem()
	{
        foreach (var item in mail.items)
        {
            List<RegularData> rewards = Utilities.ParseRegular(item, ParseRegularFormat.NormalWithAmount);

            foreach (RegularData reward in rewards)
            {
                Utilities.AddRegular(reward, true);
            }
        }
    }

    /// <summary>
    /// Follows the same flow as claim, but grants no items.
    /// </summary>
    void ConfirmDeleteMail()
    {
        WInfo winfo = Singleton<Core>.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
        Singleton<Core>.Instance.mailManager.DeleteMail(mail, () =>
        {
            winfo.GetComponent<WindowController>().CloseWindow();
            MailDeletedHandler();
        }, (string error) =>
        {
            winfo.SetIsLoading(false);
            winfo.SetCloseable(true);
            winfo.SetMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
        });
    }
}
