/*
 * Shows the match-3 result screen and applies its rewards in three modes. InitWithData scales the
 * counts in the given data by active boosters and stores it for UpdateSummaryText. It then fills
 * the material slots, rearranges the layout by mode and grants rewards at once. Material mode adds
 * materials to storage and an achievement counter, Drop mode adds money and broadcasts the sack
 * count, and Flower mode removes the ticket panel and the play-again button. The map button loads
 * level select with no callback.
 */
using DG.Tweening;
using Lean.Localization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Windows.M3
{
    public class WLevelComplete : MonoBehaviour
    {
        public GameObject ticketPanel;
        public TextMeshProUGUI summaryText;
        
        public Image[] materialCollectedImages;
        public TextMeshProUGUI[] materialCollectedTexts;

        public TextMeshProUGUI playAgainText;

        public GameObject playAgainButton, mapButton;

        private M3LevelCompleteData data;

        private void Start()
        {
            Singleton<Core>.Instance.ticketManager.SetPanel(ticketPanel, true);
        }

        private void InitWithData(M3LevelCompleteData data)
        {
            // DoubleMinigameReward gives a multiplier of 2, which both material and drop rewards
            // use.
            int bonus = 1;
            if (Singleton<Core>.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
            {
                bonus *= 2;
            }

            if (data.mode == Match3Mode.Material)
            {
                // Both boosters stack: with DoubleMaterials and DoubleMinigameReward active, the
                // multiplier is 4, so 3 lumber becomes 12.
                var materialMultiply = 1;
                if (Singleton<Core>.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMaterials))
                {
                    materialMultiply = 2;
                }

                materialMultiply *= bonus;

                data.mat1 *= materialMultiply;
                data.mat2 *= materialMultiply;
                data.mat3 *= materialMultiply;
                data.mat4 *= materialMultiply;
                data.mat5 *= materialMultiply;
            }
            else if (data.mode == Match3Mode.Drop)
            {
                // Drop mode doubles money and sacks only through the minigame booster.
                data.moneyEarned *= bonus;
                data.coinSacksCollected *= bonus;
            }

            // Stored before UpdateSummaryText, which reads this field rather than a parameter.
            this.data = data;
            // The first three text slots are always filled. Slots 3 and 4 are filled only in
            // Material mode.
            materialCollectedTexts[0].SetText(data.mat1.ToString());
            materialCollectedTexts[1].SetText(data.mat2.ToString());
            materialCollectedTexts[2].SetText(data.mat3.ToString());
            
            if (data.mode == Match3Mode.Material)
            {
                materialCollectedTexts[3].SetText(data.mat4.ToString());
                materialCollectedTexts[4].SetText(data.mat5.ToString());
            }

            UpdateSummaryText();

            if (data.mode == Match3Mode.Material)
            {
                materialCollectedImages[0].sprite = Singleton<Core>.Instance.iconsAtlas["lumber"];
                materialCollectedImages[1].sprite = Singleton<Core>.Instance.iconsAtlas["nails"];
                materialCollectedImages[2].sprite = Singleton<Core>.Instance.iconsAtlas["brick"];
                materialCollectedImages[3].sprite = Singleton<Core>.Instance.iconsAtlas["iron"];
                materialCollectedImages[4].sprite = Singleton<Core>.Instance.iconsAtlas["paint"];

                // Material rewards go to storage as soon as the window initialises, not when it is
                // left.
                Singleton<Core>.Instance.storageManager.AddItem(MaterialType.Lumber, data.mat1, true);
                Singleton<Core>.Instance.storageManager.AddItem(MaterialType.Nails, data.mat2, true);
                Singleton<Core>.Instance.storageManager.AddItem(MaterialType.Brick, data.mat3, true);
                Singleton<Core>.Instance.storageManager.AddItem(MaterialType.Iron, data.mat4, true);
                Singleton<Core>.Instance.storageManager.AddItem(MaterialType.Paint, data.mat5, true);

                // The counter gets the sum of all five boosted amounts, for example 4 + 2 + 0 + 6
                // + 0 = 12.
                Singleton<Core>.Instance.achievementsManager.IncreaseCounter(AchievementID.MaterialGirl, data.mat1 + data.mat2 + data.mat3 + data.mat4 + data.mat5);
            }
            else if (data.mode == Match3Mode.Flower)
            {
                // Flower mode has no replay. The panel is destroyed and unregistered, play again
                // is hidden, and the map button is moved to world x = 0.
                Destroy(ticketPanel);
                Singleton<Core>.Instance.ticketManager.SetPanelToNull(true);
                playAgainButton.SetActive(false);
                mapButton.transform.position = new Vector3(0, mapButton.transform.position.y, 0);
                summaryText.rectTransform.anchoredPosition = new Vector2(0, -120);

                // Icons come from the first three entries of LevelManager.THIS.ingrs, so it needs
                // at least three items.
                materialCollectedImages[0].sprite = LevelManager.THIS.ingrs[0].GetComponent<Image>().sprite;
                materialCollectedImages[1].sprite = LevelManager.THIS.ingrs[1].GetComponent<Image>().sprite;
                materialCollectedImages[2].sprite = LevelManager.THIS.ingrs[2].GetComponent<Image>().sprite;
                materialCollectedImages[3].gameObject.SetActive(false);
                materialCollectedImages[4].gameObject.SetActive(false);

                // Only the world y changes, to -0.5; each image keeps its x.
                materialCollectedImages[0].transform.position = new Vector2(materialCollectedImages[0].transform.position.x, -0.5f);
                materialCollectedImages[1].transform.position = new Vector2(materialCollectedImages[1].transform.position.x, -0.5f);
                materialCollectedImages[2].transform.position = new Vector2(materialCollectedImages[2].transform.position.x, -0.5f);
            }
            else if (data.mode == Match3Mode.Drop)
            {
                // Drop mode hides the parent of the material images, meaning the whole slot row,
                // and moves the summary to the world origin.
                summaryText.transform.position = Vector3.zero;
                materialCollectedImages[0].transform.parent.gameObject.SetActive(false);
            }

            // SetNativeSize runs on all five images, hidden ones included, so
            // materialCollectedImages needs five entries in every mode.
            for (int i = 0; i < 5; i++)
            {
                materialCollectedImages[i].SetNativeSize();
            }

            playAgainText.SetText(LeanLocalization.GetTranslationText("play_again") + " -1" + Utilities.GetIcon("ticket"));

            // Drop-mode money is credited immediately, already scaled by the bonus.
            if (data.mode == Match3Mode.Drop)
            {
                Singleton<Core>.Instance.coinsManager.Add(data.moneyEarned);
            }

            if (data.mode == Match3Mode.Drop)
            {
                // Listeners receive the boosted sack count under this message key.
                Singleton<Core>.Instance.messageBus.Send("MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", data.coinSacksCollected);
            }
        }

        public void OnButtonClick(string btnName)
        {
            SoundManager.PlaySFX("button_click");

            switch (btnName)
            {
                case "map":
                    Singleton<Core>.Instance.LoadScene(SceneID.LevelSelectScene, null, null);
                    break;
                case "play again":
                    if (Singleton<Core>.Instance.ticketManager.TrySubtract(1))
                    {
                        StartCoroutine("PlayAgainCor");
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the summary from the stored data: the matched-items line always, then one
        /// mode's block. Drop mode formats money with commas and the money icon.
        /// </summary>
        public void UpdateSummaryText(bool bonusCoins = false)
        {
            StringBuilder sb = new StringBuilder(50);
            sb.AppendLine(LeanLocalization.GetTranslationText("items_matched").Replace("{0}", data.itemsMatched.ToString()));

            if (data.mode == Match3Mode.Material)
            {
                // This line appends the count after a space instead of replacing "{0}" as the
                // other keys do.
                sb.Append(LeanLocalization.GetTranslationText("materials_collected")).Append(" ").AppendLine(data.materialsCollected.ToString());
            }
            else if (data.mode == Match3Mode.Drop)
            {
                sb.AppendLine(LeanLocalization.GetTranslationText("items_dropped").Replace("{0}", data.coinSacksCollected.ToString()))
                .AppendLine(LeanLocalization.GetTranslationText("money_earned").Replace("{0}", Utilities.GetIcon("money") + Utilities.AddCommas(data.moneyEarned)));
            }
            else if (data.mode == Match3Mode.Flower)
            {
                sb.AppendLine(LeanLocalization.GetTranslationText("flowers_collected").Replace("{0}", data.flowersCollected.ToString()));
            }

            summaryText.SetText(sb);
        }

        /// <summary>
        /// Input stays blocked during the one-second wait after the ticket was taken, then the
        /// match-3 scene reloads.
        /// </summary>
        public IEnumerator PlayAgainCor()
        {
            Singleton<Core>.Instance.blockInput = true;
            yield return new WaitForSeconds(1);
            Singleton<Core>.Instance.blockInput = false;
            Singleton<Core>.Instance.LoadScene(SceneID.Match3Scene, null, null);
        }

        /// <summary>
        /// Releases the ticket panel. In Flower mode it was already set to null in InitWithData.
        /// </summary>
        private void OnWindowClosed()
        {
            Singleton<Core>.Instance.ticketManager.SetPanelToNull(true);
        }
    }
}
