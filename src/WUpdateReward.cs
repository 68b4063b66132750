/*
 * Shows and grants a reward configured remotely. Start reads the "update_reward" remote setting,
 * splits it on '|', and parses the parts into reward entries. It fills one UI row per entry by
 * reusing a template row and cloning it. The "claim" button only closes the window. The rewards
 * are actually added when OnWindowClosed runs, using the list that Start stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WUpdateReward : MonoBehaviour
{
    public GameObject firstRewardItem;
    private List<RegularData> rewards;

    // Use this for initialization
    void Start ()
	{
        // The fallback "500 money" is used when the remote key has no value, so the default string
        // yields a single entry.
        var rewardStr = RemoteSettings.GetString("update_reward", "500 money");
        rewards = Utilities.ParseRegular(new List<string>(rewardStr.Split('|')), ParseRegularFormat.NormalWithAmount); 
        for (int i = 0; i < rewards.Count; i++)
        {
            // One entry without an icon hides the whole reward container and stops filling. Rows
            // filled earlier stay inside that hidden parent.
            if (rewards[i].texture == null)
            {
                firstRewardItem.transform.parent.gameObject.SetActive(false);
                break;
            }
            GameObject rewardItem;
            // The first entry reuses the template row itself. Each later entry is a clone placed
            // under the same parent.
            if (i>0)
            {
                rewardItem = Instantiate(firstRewardItem, firstRewardItem.transform.parent);
            } else
            {
                rewardItem = firstRewardItem;
            }
            var img = rewardItem.transform.Find("Image").GetComponent<Image>();
            var count = rewardItem.transform.Find("Count").GetComponent<TMPro.TextMeshProUGUI>();
            img.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
            img.SetNativeSize();
            // The sprite is first set to its native size so the fit into a 70 by 70 box starts
            // from its real proportions.
            Utilities.FitImageIntoRect(img, 70, 70);
            count.SetText("x" + rewards[i].amount);
        }
	}

	public void OnButtonClick(string btnName)
	{
		SoundManager.PlaySFX("button_click");
		switch (btnName) 
		{
		case "claim":
			Core.Instance.windowManager.CloseActiveWindow();
			break;
		}
	}

	void OnWindowClosed()
    {
        // The rewards go to AddRegular here rather than on "claim", so they are added on whatever
        // path closes the window.
        Utilities.AddRegular(rewards, true);
	}
}
