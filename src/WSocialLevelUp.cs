/*
 * Shows the social level-up popup. Start spins the light image, writes the level and description,
 * and builds a reward list holding one MaxSocialEnergy entry. It fills one row per reward, cloning
 * firstItem for every reward after the first. Closing the window grants the rewards through
 * Utilities.AddRegular, adds social energy equal to the maximum, updates the influence panel and
 * stops the tween.
 */
using Lean.Localization;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WSocialLevelUp : MonoBehaviour
{
    public Transform lightTransform;
    public GameObject firstItem;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI descText;
    public GameObject influencePanel;

    /// <summary>
    /// Built in Start and granted in OnWindowClosed, so Start must run before the window closes.
    /// </summary>
    private List<RegularData> rewards;

    void Start()
    {
        rewards = new List<RegularData>();
        
        // Adds -360 degrees on the local z axis every 10 seconds with linear easing and loops
        // forever. OnWindowClosed kills the tween.
        lightTransform.DORotate(new Vector3(0, 0, -360f), 10f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        levelText.SetText(SaveManager.playerData.socialLevel.ToString());
        descText.SetText(LeanLocalization.GetTranslationText("reached_level").Replace("{0}", SaveManager.playerData.socialLevel.ToString()) + "\n" + LeanLocalization.GetTranslationText("your_reward"));

        var addedEnergy = Singleton<Core>.Instance.influenceManager.GetMaxSocialEnergyChange();

        rewards.Insert(0, new RegularData()
        {
            type = RegularType.MaxSocialEnergy,
            amount = addedEnergy,
            name = "Max Social Energy",
            texture = "social_energy"
        });

        GameObject[] rewardItemObj = new GameObject[rewards.Count];

        // The first reward reuses firstItem and later rewards clone it under the same parent. With
        // the single reward built here, no clone is made.
        for (int i = 0; i < rewards.Count; i++)
        {
            if (i > 0)
            {
                rewardItemObj[i] = Instantiate(firstItem, firstItem.transform.parent);
            }
            else
            {
                rewardItemObj[i] = firstItem;
            }

            var image = rewardItemObj[i].transform.Find("Image").GetComponent<Image>();
            var count = rewardItemObj[i].transform.Find("Count").GetComponent<TextMeshProUGUI>();
            image.sprite = Singleton<Core>.Instance.iconsAtlas[rewards[i].texture];
            image.SetNativeSize();
            Utilities.FitImageIntoRect(image, 70, 70);
            // The max-energy reward reads as "max +N", while other rewards read as "xN".
            if (rewards[i].type == RegularType.MaxSocialEnergy)
            {
                count.SetText(LeanLocalization.GetTranslationText("max") + " +" + rewards[i].amount);
            }
            else
            {
                count.SetText("x" + rewards[i].amount);
            }
        }
        
        // Paired with RemoveUnblockableObject in OnWindowClosed.
        Singleton<Core>.Instance.SetUnblockableObject(gameObject);
    }

    public void OnButtonClick(string btnName)
    {
        
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "close":
            case "ok":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }

    void OnWindowClosed()
    {
        Singleton<Core>.Instance.RemoveUnblockableObject(gameObject);

        if (influencePanel != null)
        {
            influencePanel.GetComponent<InfluencePanelController>().UpdateValue();
        }
        
        DOTween.Kill(lightTransform);

        Utilities.AddRegular(rewards, true);

        // Adds the full GetMaxValue amount to social energy.
        Singleton<Core>.Instance.socialEnergyManager.Add(Singleton<Core>.Instance.socialEnergyManager.GetMaxValue());
    }
}
