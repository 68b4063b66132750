/*
 * Fills one row of an achievement list from the achievements data table and the achievements
 * manager, and sends its button to the achievement view window. Init must run before any click,
 * because the click handler reads the index that Init stores. The row can be initialized more than
 * once, so Init clears old button listeners and tweens each time, and OnDestroy kills the tween as
 * well.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class AchievementItemController : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descText;

    public Image trophyImg;

    public Button viewBtn;
    public TextMeshProUGUI viewBtnText;

    public Image[] starImgs;
    public Slider progressSlider;
    public TextMeshProUGUI progressText;

    int idx;

    public void Init(int idx)
    {
        this.idx = idx;

        // Assumes starImgs holds at least five images; only as many as the row has targets are
        // shown, e.g. 3 targets shows stars 0 to 2 and hides 3 and 4.
        for (int i = 0; i < 5; i++)
        {
            starImgs[i].gameObject.SetActive(i < Google2u.AchievementsData.Instance.Rows[idx]._Targets.Count);
        }

        // Localization keys are 1-based, so idx 0 reads "achievement_1" and "achievement_desc_1".
        titleText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("achievement_" + (idx + 1)));
        descText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("achievement_desc_" + (idx + 1)));
        trophyImg.sprite = Core.Instance.windowAtlas[Google2u.AchievementsData.Instance.Rows[idx]._TextureName];
        trophyImg.SetNativeSize();
        // Stops any punch tween left from an earlier Init so a new one cannot stack on it.
        viewBtn.transform.DOKill(false);

        int starState = Core.Instance.achievementsManager.GetAchievementStars(idx);

        // Zero stars means locked: red button, no click listener and a black trophy; otherwise a
        // completed row gets a green claim button with a punch tween and the rest a blue view
        // button.
        if (starState > 0)
        {
            if (Core.Instance.achievementsManager.IsAchievementCompleted(idx))
            {
                viewBtn.image.sprite = Core.Instance.windowAtlas["btn_light_green"];
                viewBtnText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("claim"));
                // Listeners are cleared before adding so a re-initialized row fires only one click
                // handler.
                viewBtn.onClick.RemoveAllListeners();
                viewBtn.onClick.AddListener(() => OnButtonClick("claim"));
                Utilities.TweenPunchScaleButton(viewBtn.transform);
            }
            else
            {
                viewBtn.image.sprite = Core.Instance.windowAtlas["btn_blue"];
                viewBtnText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("view"));
                viewBtn.onClick.RemoveAllListeners();
                viewBtn.onClick.AddListener(() => OnButtonClick("view"));
            }
            trophyImg.color = Color.white;
        }
        else
        {
            viewBtn.image.sprite = Core.Instance.windowAtlas["btn_red"];
            viewBtnText.SetText(Lean.Localization.LeanLocalization.GetTranslationText("view"));
            viewBtn.onClick.RemoveAllListeners();
            trophyImg.color = Color.black;
        }

        if (Core.Instance.achievementsManager.IsAchievementFullyCompleted(idx))
            progressText.text = Lean.Localization.LeanLocalization.GetTranslationText("max");
        else
            progressText.text = Core.Instance.achievementsManager.GetAchievementProgress(idx).AddCommas() + " / " + Core.Instance.achievementsManager.GetCurrentAchievementTarget(idx).AddCommas();

        // Progress divided by the current target, e.g. 250 of 1000 sets the slider to 0.25.
        progressSlider.value = (float)Core.Instance.achievementsManager.GetAchievementProgress(idx) / (float)Core.Instance.achievementsManager.GetCurrentAchievementTarget(idx);

        int starCollectedState = Core.Instance.achievementsManager.GetAchievementClaimedStars(idx);

        // Only the first starCollectedState stars are switched to the gold sprite.
        for (int i = 0; i < starCollectedState; i++)
        {
            starImgs[i].sprite = Core.Instance.iconsAtlas["gold_star"];
        }
    }

    private void OnDestroy()
    {
        viewBtn.transform.DOKill(false);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        if (Debug.isDebugBuild)
            Debug.Log("clicked: " + btnName);

        // Both cases open the same view window with this row's index; no claim is made here.
        switch (btnName)
        {
            case "view":
                Core.Instance.windowManager.ShowWindow("Home/WAchievementView", idx);
                break;
            case "claim":
                Core.Instance.windowManager.ShowWindow("Home/WAchievementView", idx);
                break;
        }
    }
}
