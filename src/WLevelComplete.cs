/*
 * Shows the solitaire win summary and its energy reward. InitWithData writes the summary, builds
 * the reward list and starts AnimationCor, which reveals the text one character per frame. The
 * reward is granted only on the map path: the list goes through LoadScene to AddItemAfterLoad once
 * level select has loaded. Play again spends one ticket and reloads solitaire after a one-second
 * input block. Start registers the ticket panel and OnWindowClosed releases it.
 */
using DG.Tweening;
using Lean.Localization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

public class WLevelComplete : MonoBehaviour
{
    public GameObject ticketPanel;
    public TextMeshProUGUI summaryText;
    public TextMeshProUGUI playAgainText;

    private List<RegularData> dropItemList;

    private void Start()
    {
        Singleton<Core>.Instance.ticketManager.SetPanel(ticketPanel, true);
        // The label advertises the one-ticket cost that TrySubtract(1) charges below.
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
        // Uses integer division, so it truncates: with a max of 30, 30 * 1 / 4 is 7, and 14 while
        // the booster doubles it.
        int energy = Singleton<Core>.Instance.energyManager.GetMaxValue() * 1 / 4;
        energy *= bonus;

        StringBuilder stringBuilder = new StringBuilder(50);
        stringBuilder.AppendLine(LeanLocalization.GetTranslationText("card_solved").Replace("{0}", data.solve.ToString()))
            .AppendLine(LeanLocalization.GetTranslationText("max_combo").Replace("{0}", data.combo.ToString()))
            .AppendLine("-----------------------------------")
            .AppendLine(LeanLocalization.GetTranslationText("energy_earned").Replace("{0}", Utilities.GetIcon("energy") + energy.ToString()));
        summaryText.SetText(stringBuilder);

        dropItemList = new List<RegularData>();
        // The amount is written as text such as "7 Energy" and parsed back, so it goes through the
        // same RegularData path as other rewards.
        dropItemList.AddRange(Utilities.ParseRegular(energy.ToString() + " Energy", ParseRegularFormat.NormalWithAmount));

        StartCoroutine("AnimationCor");
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "map":
                // dropItemList becomes the callback argument, and only this button grants it.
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
        // The grant runs 0.1 s after the load callback. items must be the List<RegularData> from
        // the map button, or the cast throws.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            Utilities.AddRegular((List<RegularData>)items, true);
        });
    }

    public IEnumerator PlayAgainCor()
    {
        // The ticket is already spent. Input stays blocked for the one-second wait so no other
        // button acts before the scene load starts.
        Singleton<Core>.Instance.blockInput = true;
        yield return new WaitForSeconds(1);
        Singleton<Core>.Instance.blockInput = false;
        Singleton<Core>.Instance.LoadScene(SceneID.SolitaireScene, null, null);
    }

    public IEnumerator AnimationCor()
    {
        // Waits one frame so textInfo reflects the text set in InitWithData. maxVisibleCharacters
        // was reset to 0 there, so nothing shows early.
        yield return null;
        int summaryTextLength = summaryText.textInfo.characterCount;

        // One character is revealed per frame, so a 60-character summary takes about 60 frames.
        while (summaryText.maxVisibleCharacters < summaryTextLength)
        {
            yield return null;
            summaryText.maxVisibleCharacters++;
        }
    }

    /// <summary>
    /// Unregisters the ticket panel that Start registered with the ticket manager.
    /// </summary>
    private void OnWindowClosed()
    {
        Singleton<Core>.Instance.ticketManager.SetPanelToNull(true);
    }
}
