/*
 * Shows one achievement's detail window and handles its buttons. InitWithData fills in the title,
 * trophy art, the next reward or a completed label, and the star row for one AchievementsData row.
 * It also stores that row in idx, which OnButtonClick later reads. Claiming advances the star
 * progress, grants the reward of the star just claimed, turns the button into a close button and
 * asks an open WAchievements list to redraw that row. Sharing hands a callback to the share
 * service that closes this window and then adds one gem.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;

public class WAchievementView : MonoBehaviour
{
    #region Variables

    public TextMeshProUGUI titleText;
    public Image trophyImg;
    public Image[] starImgs;
    public TextMeshProUGUI rewardText;
    public TextMeshProUGUI descText;
    public Button midBtn;
    public TextMeshProUGUI midBtnText;

    int idx;

    #endregion

    #region Private Methods

    static System.Action abx;

    /// <summary>
    /// idx is a zero-based row in AchievementsData, while localization keys are one-based, so row 0
    /// reads achievement_1.
    /// </summary>
    void InitWithData(int idx){

        titleText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("achievement_"+(idx+1)));

        trophyImg.sprite = Core.Instance.windowAtlas[Google2u.AchievementsData.Instance.Rows[idx]._TextureName];
        trophyImg.SetNativeSize();
        // The sprite is first set to its native size and then scaled to twice that.
        trophyImg.transform.localScale = Vector3.one * 2;

        // The count of claimed stars is also the index of the next reward, so with 2 stars claimed
        // the label shows _Rewards[2].
        int lastClaimedStar = Core.Instance.achievementsManager.GetAchievementClaimedStars(idx);

        if(Core.Instance.achievementsManager.IsAchievementFullyCompleted(idx)){
            rewardText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("complete"));
        }else{
            
            string regularText = Google2u.AchievementsData.Instance.Rows[idx]._Rewards[lastClaimedStar];
            string rewardText = regularText;

            // If the reward string doesn't parse into at least one entry, the exception is
            // swallowed and the raw reward string is shown instead of an icon and amount.
            try{

                List<RegularData> regulars = Utilities.ParseRegular(regularText, ParseRegularFormat.NormalWithAmountPlus);

                string texture = regulars[0].texture;
                int amount = regulars[0].amount;
                
                rewardText = Utilities.GetIcon(texture) +" "+ amount;
                
            }catch{}

            // The local string named rewardText hides the field, so this. is needed to reach the
            // label.
            this.rewardText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("reward_withvalue").Replace("{0}", rewardText));
        }

        
        // The button claims when IsAchievementCompleted is true and otherwise only closes the
        // window. Listeners are removed before adding, so repeated calls leave a single handler.
        if(Core.Instance.achievementsManager.IsAchievementCompleted(idx)){
            midBtnText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("claim"));
            midBtn.onClick.RemoveAllListeners();
            midBtn.onClick.AddListener(()=> OnButtonClick("claim"));
        }else{
            midBtnText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("ok"));
            midBtn.onClick.RemoveAllListeners();
            midBtn.onClick.AddListener(()=> OnButtonClick("ok"));
        }

        descText.gameObject.SetActive(false);
        
        // One star is shown per target, up to five slots, and the first lastClaimedStar of them
        // get the gold sprite.
        for (int i = 0; i < 5; i++)
        {
            starImgs[i].gameObject.SetActive(i < Google2u.AchievementsData.Instance.Rows[idx]._Targets.Count);
        }
        
        for (int i = 0; i < lastClaimedStar; i++)
        {
            starImgs[i].sprite = Core.Instance.iconsAtlas["gold_star"];
        }
        
        this.idx = idx;
    }

    #endregion

    #region Public Methods

    public void OnButtonClick(string btnName){
        
        SoundManager.PlaySFX("button_click");
        
        switch(btnName){
        
            case "close":
            case "ok":
                
                Core.Instance.windowManager.CloseActiveWindow();
                
            break;
            
            case "claim":
                
                // After the increment, the claimed count minus one is the star just earned.
                // Example: with 2 stars claimed, the view offered _Rewards[2]; the count becomes
                // 3, star 2 turns gold and _Rewards[2] is granted.
                Core.Instance.achievementsManager.IncreaseStarProgress(idx);

                int lastClaimedStar = Core.Instance.achievementsManager.GetAchievementClaimedStars(idx)-1;
                starImgs[lastClaimedStar].sprite = Core.Instance.iconsAtlas["gold_star"];
                // From() makes the star grow from zero to its current scale over one second.
                starImgs[lastClaimedStar].transform.DOScale(Vector3.zero, 1).From().SetEase(Ease.OutBack);

                // The reward is lowercased so the checks below match whatever case the data uses.
                string rewardText = Google2u.AchievementsData.Instance.Rows[idx]._Rewards[lastClaimedStar].ToLower();

                if(rewardText.Equals("refill energy to full")){

                    Core.Instance.energyManager.Add(Core.Instance.energyManager.GetMaxValue());
                }
                else if(rewardText.Contains("%")){ //when reward is exp percentage
                    
                    // This reads the digits between the plus and the percent sign and adds that
                    // share of the experience needed. Example: exp+25% gives plusPos 3 and the
                    // substring 25, so with 400 needed it adds 100; integer division drops any
                    // fraction.
                    int plusPos = rewardText.IndexOf('+');

                    int percent = int.Parse(rewardText.Substring(plusPos+1, rewardText.IndexOf('%')-(plusPos+1)));
                    
                    Core.Instance.expManager.Add(Core.Instance.expManager.GetExpNeeded()*percent/100);
                }else{
                    // Any other reward goes through the same parser used for the label and is
                    // added as regular items.
                    Utilities.AddRegular(Utilities.ParseRegular(rewardText, ParseRegularFormat.NormalWithAmountPlus));
                }

                // The button now only closes the window, so a second press can't claim the same
                // star again.
                midBtnText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("ok"));
                midBtn.onClick.RemoveAllListeners();
                midBtn.onClick.AddListener(()=> OnButtonClick("ok"));

                // The list window may not be open; its row is refreshed only when it is.
                WAchievements wAchievements = Core.Instance.windowManager.GetWindowController<WAchievements>();
                
                if(wAchievements != null)
                    wAchievements.UpdateAchievementUI(idx);
                
            break;
                
            case "share":

                // The share service receives this callback. When run, it closes this window and
                // adds one gem in the close callback.
                System.Action action = ()=>{
                
                    Core.Instance.windowManager.CloseWindow(GetComponent<WindowController>(), true, true, 
                    ()=>{ 
                        Core.Instance.gemsManager.Add(1);
                    });
                };

                Core.Instance.ASCManager.ShareAchievement(idx, action);
                
            break;
        }
    }

    #endregion
}
