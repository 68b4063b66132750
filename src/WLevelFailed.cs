/*
 * Shows the solitaire loss summary with a smaller energy reward. InitWithData fills the text,
 * builds the reward list and starts the per-frame reveal in AnimationCor. The map button passes
 * that list through LoadScene so AddItemAfterLoad grants it after level select loads. Play again
 * costs one ticket and reloads solitaire after one second with input blocked. The ticket panel is
 * registered in Start and released when the window closes.
 */
using DG.Tweening;
using Lean.Localization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

public class WLevelFailed : MonoBehaviour
{
    public GameObject ticketPanel;
    public TextMeshProUGUI summaryText;
    public TextMeshProUGUI playAgainText;

    private List<RegularData> dropItemList;

    private void Start()
    {
        Singleton<Core>.Instance.ticketManager.SetPanel(ticketPanel, true);
        // The "-1" plus ticket icon matches the single ticket TrySubtract(1) takes on replay.
        playAgainText.text = LeanLocalization.GetTranslationText("play_again") + " -1" + Utilities.GetIcon("ticket");
    }

    private void InitWithData(SolitaireCompleteData data)
    {
        int bonus = 1;
        if (Singleton<Core>.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
        {
            bonus *= 2;
        }

        summaryText.maxVisibleCharacters = 0;
        // 15% of the max, truncated by the int cast: a max of 30 gives 4.5, which becomes 4, or 8
        // when DoubleMinigameReward is active.
        int energy = (int)(Singleton<Core>.Instance.energyManager.GetMaxValue() * 0.15f);
        energy *= bonus;

        StringBuilder stringBuilder = new StringBuilder(50);
        stringBuilder.AppendLine(LeanLocalization.GetTranslationText("card_solved").Replace("{0}", data.solve.ToString()))
            .AppendLine(LeanLocalization.GetTranslationText("max_combo").Replace("{0}", data.combo.ToString()))
            .AppendLine("-----------------------------------")
            .AppendLine(LeanLocalization.GetTranslationText("energy_earned").Replace("{0}", Utilities.GetIcon("energy") + energy.ToString()));
        summaryText.SetText(stringBuilder);

        dropItemList = new List<RegularData>();
        // The energy is written as "<n> Energy" and parsed into RegularData so AddRegular can
        // grant it like any item.
        dropItemList.AddRange(Utilities.ParseRegular(energy.ToString() + " Energy", ParseRegularFormat.NormalWithAmount));
        
        StartCoroutine("AnimationCor");
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "map":
                // Only this path hands dropItemList on, so the energy is granted only when leaving
                // to the map.
                Singleton<Core>.Instance.LoadScene(SceneID.LevelSelectScene, AddItemAfterLoad, dropItemList);
                break;
            case "play again":
                if (Singleton<Core>.Instance.ticketManager.TrySubtract(1))
                {
                    StartCoroutine("PlayAgainCor");
                }
                break;
        }
    }

    public void AddItemAfterLoad(object items)
    {
        // AddRegular runs 0.1 s after the scene-load callback fires. The cast expects the list
        // passed by the map button.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            Utilities.AddRegular((List<RegularData>)items, true);
        });
    }

    public IEnumerator PlayAgainCor()
    {
        // The ticket was already taken by TrySubtract. Input is blocked during the one-second wait
        // and released just before the solitaire scene loads.
        Singleton<Core>.Instance.blockInput = true;
        yield return new WaitForSeconds(1);
        Singleton<Core>.Instance.blockInput = false;
        Singleton<Core>.Instance.LoadScene(SceneID.SolitaireScene, null, null);
    }

    public IEnumerator AnimationCor()
    {
        // One frame is skipped so characterCount reflects the newly set summary before counting
        // starts.
        yield return null;
        int summaryTextLength = summaryText.textInfo.characterCount;

        // maxVisibleCharacters starts at 0 and grows by one per frame until the whole text is
        // shown.
        while (summaryText.maxVisibleCharacters < summaryTextLength)
        {
            yield return null;
            summaryText.maxVisibleCharacters++;
        }
    }

    private void OnWindowClosed()
    {
        Singleton<Core>.Instance.ticketManager.SetPanelToNull(true);
    }
}
