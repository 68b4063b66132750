/*
 * Shows the rewards just granted and adds them to the player when the window closes. InitWithData
 * fills the template item for the first reward and clones it under the same parent for each later
 * one. It also registers the window as unblockable; OnWindowClosed removes that registration and
 * passes the stored list to Utilities.AddRegular.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WGotRewards : MonoBehaviour
{
    public GameObject firstRewardItem;

    private List<RegularData> rewards;

    void InitWithData(List<RegularData> rewards)
    {
        this.rewards = rewards;
        for (int i = 0; i < rewards.Count; i++)
        {
            // A reward with no texture hides the whole item row and stops the loop, so rewards
            // after it are not shown, but the full list is still stored and granted on close.
            if(rewards[i].texture == null)
            {
                firstRewardItem.transform.parent.gameObject.SetActive(false);
                break;
            }

            GameObject go;
            if (i > 0)
            {
                go = Instantiate(firstRewardItem, firstRewardItem.transform.parent);
            } else
            {
                go = firstRewardItem;
            }
            Image imageItem = go.transform.Find("Image").GetComponent<Image>();
            TextMeshProUGUI tmpCount = go.transform.Find("Count").GetComponent<TextMeshProUGUI>();
            imageItem.sprite = Singleton<Core>.Instance.iconsAtlas[rewards[i].texture];
            imageItem.SetNativeSize();
            // The icon is first set to its native size and then fitted within 70 by 70.
            Utilities.FitImageIntoRect(imageItem, 70, 70);
            tmpCount.SetText("x" + rewards[i].amount);
        }

        Singleton<Core>.Instance.SetUnblockableObject(gameObject);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "claim":
                // Claim only closes the window; the rewards are granted in OnWindowClosed.
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }

    private void OnWindowClosed()
    {
        Singleton<Core>.Instance.RemoveUnblockableObject(gameObject);
        Utilities.AddRegular(rewards, true);
    }
}
