/*
 * Summary window shown at the end of a round. The game data controller sets its four stat
 * properties right after instantiation, and each setter restarts a coroutine that counts its label
 * up from the number already shown. Start strips "{0}" placeholders from the descriptions,
 * attaches the ticket panel and labels Play Again with its one-ticket cost. Play Again spends a
 * ticket and resets the round once the window has closed, and the map button returns to level
 * select.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System;
using Lean.Localization;

namespace Elvevan.Match3hexa
{
    public class WLevelComplete : MonoBehaviour
    {
        /// <summary>
        /// Each unit of difference takes 0.1 s up to this cap: a difference of 12 takes 1.2 s, and
        /// 40 is capped at 2 s.
        /// </summary>
        private const float MAX_ANIMATE_VALUE_DURATION = 2f;

        public GameObject ticketPanel;
        public Match3HexagonalGameDataController match3HexagonalGameDataController;
        public TextMeshProUGUI playAgainText;
        public TextMeshProUGUI descHoneyCollected;
        public TextMeshProUGUI descLongestMatch;
        public TextMeshProUGUI descMatchedCount;
        public TextMeshProUGUI descMoneyEarned;
        public TextMeshProUGUI txtHoneyCollected;
        public TextMeshProUGUI txtLongestMatch;
        public TextMeshProUGUI txtMatchedCount;
        public TextMeshProUGUI txtMoneyEarned;
        private Coroutine corHoneyCollected;
        private Coroutine corLongestMatch;
        private Coroutine corMatchedCount;
        private Coroutine corMoneyEarned;

        private int honeyCollected;
        public int HoneyCollected
        {
            get { return honeyCollected; }
            // The previous animation is stopped so two coroutines never write the same label.
            set {
                honeyCollected = value;
                if (corHoneyCollected != null)
                    StopCoroutine(corHoneyCollected);
                corHoneyCollected = StartCoroutine(AnimateText(value, txtHoneyCollected));
            }
        }

        private int longestMatch;
        public int LongestMatch
        {
            get { return longestMatch; }
            set
            {
                longestMatch = value;
                if (corLongestMatch != null)
                    StopCoroutine(corLongestMatch);
                corLongestMatch = StartCoroutine(AnimateText(value, txtLongestMatch));
            }
        }

        private int matchedCount;
        public int MatchedCount
        {
            get { return matchedCount; }
            set
            {
                matchedCount = value;
                if (corMatchedCount != null)
                    StopCoroutine(corMatchedCount);
                corMatchedCount = StartCoroutine(AnimateText(value, txtMatchedCount));
            }
        }

        private float moneyEarned;
        /// <summary>
        /// Used as the start value when the money label's text cannot be parsed as a number.
        /// </summary>
        private float lastShownMoney;
        public float MoneyEarned
        {
            get { return moneyEarned; }
            set
            {
                moneyEarned = value;
                if (corMoneyEarned != null)
                    StopCoroutine(corMoneyEarned);
                corMoneyEarned = StartCoroutine(AnimateText(value, txtMoneyEarned));
            }
        }

        void Start()
        {
            descHoneyCollected.text = descHoneyCollected.text.Replace("{0}", string.Empty);
            descLongestMatch.text = descLongestMatch.text.Replace("{0}", string.Empty);
            descMatchedCount.text = descMatchedCount.text.Replace("{0}", string.Empty);
            descMoneyEarned.text = descMoneyEarned.text.Replace("{0}", string.Empty);

            Core.Instance.ticketManager.SetPanel(ticketPanel, true, true);
            playAgainText.SetText(LeanLocalization.GetTranslationText("play_again") + " -1" + Utilities.GetIcon("ticket"));
        }
        public IEnumerator AnimateText(int newValue, TextMeshProUGUI theText)
        {
            // The label's current text is the start value, so the prefab label must hold an
            // integer.
            var displayingValue = int.Parse(theText.text);

            var duration = Mathf.Abs(newValue - displayingValue) * 0.1f;
            if (duration > MAX_ANIMATE_VALUE_DURATION) { duration = MAX_ANIMATE_VALUE_DURATION; }

            float startTime = Time.time;
            float t = 0;
            // Equal values give a duration of 0, so the loop is skipped and the label is left
            // unchanged.
            while (t < 1f && duration > 0f)
            {
                // t can pass 1 on the last frame; Mathf.Lerp clamps it, so the final frame shows
                // newValue exactly.
                t = (Time.time - startTime) / duration;

                var value = Mathf.Lerp(displayingValue, newValue, t);
                // The shown value is truncated, not rounded.
                theText.text = ((int)value).ToString();
                yield return null;
            }
        }
        public IEnumerator AnimateText(float newValue, TextMeshProUGUI theText)
        {
            float displayingValue;
            // Once this method has written the label with the icon prefix, parsing may fail, so
            // the last value it showed is used instead.
            if (!float.TryParse(theText.text, out displayingValue))
                displayingValue = lastShownMoney;

            var duration = Mathf.Abs(newValue - displayingValue) * 0.1f;
            if (duration > MAX_ANIMATE_VALUE_DURATION) { duration = MAX_ANIMATE_VALUE_DURATION; }

            float startTime = Time.time;
            float t = 0;
            while (t < 1f && duration > 0f)
            {
                t = (Time.time - startTime) / duration;

                var value = Mathf.Lerp(displayingValue, newValue, t);
                lastShownMoney = value;
                // The "N" format adds group separators and two decimals.
                theText.text = Utilities.GetIcon("money") + " " + value.ToString("N");
                yield return null;
            }
        }

        void OnWindowClosed()
        {
            // Releases the ticket panel that Start attached.
            Core.Instance.ticketManager.SetPanelToNull(true);
        }
        public void btnMapClicked()
        {
            Core.Instance.LoadScene(SceneID.LevelSelectScene);
        }
        public void btnPlayAgainClicked()
        {
            // Clicks are ignored while the board is not ready.
            if (match3HexagonalGameDataController.isGameReady() == false)
            {
                return;
            }

            // The round resets only if a ticket was actually spent, and the reset runs in the
            // close callback after the window has closed.
            if (Core.Instance.ticketManager.TrySubtract(1))
            {
                WindowController window = GetComponent<WindowController>();
                window.CloseWindow(true, true, () =>
                {
                    match3HexagonalGameDataController.ResetGame();
                });
            }
        }
    }
}
