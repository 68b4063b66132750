/*
 * Shows progress toward the next VIP level as a slider and a text label. It refreshes on Start and
 * whenever the VIP reward manager reports added spending or a level increase.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

using Google2u;
using Lean.Localization;

public class VIPPanelController : MonoBehaviour
{
    public Slider slider;
    public TextMeshProUGUI progressText;

    private void OnEnable()
    {
        Core.Instance.vipRewardManager.OnSpendingAdded += UpdateDisplay;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased += UpdateDisplay;
    }

    private void OnDisable()
    {
        // Unsubscribing is skipped during quit, so Core.Instance is not touched then.
        if (Core.isQuitting) return;

        Core.Instance.vipRewardManager.OnSpendingAdded -= UpdateDisplay;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased -= UpdateDisplay;
    }

    private void Start()
    {
        UpdateDisplay();
    }

    /// <summary>
    /// Progress is measured from the previous level's threshold. With thresholds of 100 and 300 and
    /// total spending of 180, the text reads $ 80 / $ 200 and the slider shows 0.4.
    /// </summary>
    public void UpdateDisplay()
    {
        int previousSpending = Core.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel - 1);

        if (Core.Instance.vipRewardManager.IsLevelMaxed())
        {
            progressText.text = LeanLocalization.GetTranslationText("maxed");
            slider.value = 1f;
        }
        else
        {
            int spending = SaveManager.playerData.totalSpending - previousSpending;
            int maxValue = Core.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel) - previousSpending;

            progressText.text = "$ " + spending.ToString("N0") + " / $ " + maxValue.ToString("N0");
            slider.value = ((float)spending / (float)maxValue);
        }
    }
}
