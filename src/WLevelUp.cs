/*
 * Shows the level-up reward window. InitWithData puts a 100-energy entry at the front of the
 * reward list, fills one row per reward, starts looping light and star tweens and shows the ad
 * bonus button only when that ad is ready. OnWindowClosed kills those tweens, grants the whole
 * list and, in the level select scene, asks for a scene unlock check. The OnRewardGranted
 * subscription made in OnEnable drives OnBonusGranted, which hides the bonus button and offers 3
 * gems through an info popup.
 */
using Elvevan;
using DG.Tweening;
using Lean.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Google2u;


public class WLevelUp : MonoBehaviour
{
    public Transform lightTransform;
    public Image[] starGlowImages;
    public GameObject firstItem;

    public TMPro.TextMeshProUGUI levelText;
    public TMPro.TextMeshProUGUI descText;
    public Toggle shareToggle;
    
    public GameObject bonusButton;
    [HideInInspector]
    public GameObject expPanel;

    /// <summary>
    /// Holds the same list object as WLevelUpData, so the energy entry inserted in InitWithData
    /// also appears in the caller's list.
    /// </summary>
    private List<RegularData> rewards;

    void OnEnable()
    {
        WrapperClass.OnRewardGranted += OnBonusGranted;
    }

    void OnDisable()
    {
        // While the app is quitting, the method returns before touching WrapperClass and leaves
        // the handler subscribed.
        if (Core.isQuitting)
            return;
        WrapperClass.OnRewardGranted -= OnBonusGranted;
    }

    private void InitWithData(WLevelUpData data)
    {
        rewards = data.rewards;

        // Turns -360 degrees every 10 seconds at constant speed with endless loops, so it spins
        // until OnWindowClosed kills it.
        lightTransform.DORotate(new Vector3(0, 0, -360), 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        for (int i = 0; i < starGlowImages.Length; i++)
        {
            // Each glow fades out over 0.5 s and back again, endlessly. Stars 0 and 1 start at
            // once and the rest start after 0.5 s, so with four stars the two pairs pulse in
            // opposite phase.
            starGlowImages[i].DOFade(0, 0.5f)
                                .SetEase(Ease.InOutQuad)
                                .SetLoops(-1, LoopType.Yoyo)
                                .SetDelay(i < 2 ? 0 : 0.5f);
        }

        levelText.SetText(SaveManager.playerData.playerLevel.ToString());
        descText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("reached_level").Replace("{0}", SaveManager.playerData.playerLevel.ToString()) + "\n" 
                    + Lean.Localization.LeanLocalization.GetTranslationText("your_reward"));

        // Placed at index 0, so the template row shows the energy and it is granted with the other
        // rewards on close.
        rewards.Insert(0, new RegularData
        {
            type = RegularType.Energy,
            amount = 100,
            name = "Energy",
            texture = "energy"
        });
        GameObject[] go = new GameObject[rewards.Count];
        for (int i = 0; i < rewards.Count; i++)
        {
            // Index 0 reuses the template object and every later reward gets a clone under the
            // same parent, so three rewards give three rows.
            if (i > 0)
                go[i] = Instantiate(firstItem, firstItem.transform.parent);
            else
                go[i] = firstItem;
            Image img = go[i].transform.Find("Image").GetComponent<Image>();
            TMPro.TextMeshProUGUI count = go[i].transform.Find("Count").GetComponent<TMPro.TextMeshProUGUI>();


            img.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
            img.SetNativeSize();
            Utilities.FitImageIntoRect(img, 70, 70);
            // MaxEnergy reads like "Max +5"; every other type reads like "x100".
            if (rewards[i].type == RegularType.MaxEnergy)
            {
                count.SetText(Lean.Localization.LeanLocalization.GetTranslationText("max") + " +" + rewards[i].amount);
            }
            else
            {
                count.SetText("x" + rewards[i].amount);
            }
        }

        bonusButton.SetActive(WrapperClass.IsAdReady(AdsID.SuccessLevelUp));

        Core.Instance.SetUnblockableObject(this.gameObject);

        SoundManager.PlaySFX("level_up");
    }

    void OnWindowOpened()
    {
        Core.Instance.SetUnblockableObject(this.gameObject);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
            case "ok":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            
            case "bonus":
                if (Debug.isDebugBuild)
                    Debug.Log("free gem!");
                // No gems are added here; OnBonusGranted adds them once the wrapper raises
                // OnRewardGranted.
                WrapperClass.ShowAd(AdsID.SuccessLevelUp);
                break;
        }
    }
    
    void OnWindowClosed()
    {
        Core.Instance.RemoveUnblockableObject(this.gameObject);

        if (expPanel != null)
        {
            expPanel.GetComponent<ExperiencePanelController>().UpdateValue();
        }

        // Kills tweens by target; the DORotate and DOFade shortcuts used the transform and each
        // image as their targets.
        DOTween.Kill(lightTransform);
        for (int i = 0; i < starGlowImages.Length; i++)
        {
            DOTween.Kill(starGlowImages[i]);
        }

        // The rewards, including the inserted energy, are granted on close rather than on open.
        Utilities.AddRegular(rewards, true);
        

        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LevelSelectScene") 
        {
            LevelSelectSceneController levelSelectSceneController = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>();
            levelSelectSceneController.CheckForSceneUnlock();
        }
        
    }
        
    private void OnBonusGranted()
    {
        
        bonusButton.SetActive(false);
        // One local feeds both the popup text and the callback passed to ShowInfo, so the shown
        // amount and the added amount stay equal.
        int gemReward = 3;
        Core.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("you_have_been_rewarded").Replace("{0}", gemReward + " " + Utilities.GetIcon("gem")),
                    null, true, () =>
                    {
                        Core.Instance.gemsManager.Add(gemReward);
                    });
    }
}
