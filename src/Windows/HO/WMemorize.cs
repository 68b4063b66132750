/*
 * Lays out the items to memorize in a centered grid, shows a countdown, and closes the window when
 * the countdown ends or start is pressed. The countdown is 3 s per item and is set one frame after
 * Start. Update ticks it on unscaled time, so time scale does not slow it.
 */
using UnityEngine;
using TMPro;
using System.Collections;

namespace Windows.HO
{
    public class WMemorize : MonoBehaviour
    {
        public TextMeshProUGUI memorizeTimerText;

        /// <summary>
        /// The starting value of 100 keeps Update from closing the window before the coroutine sets
        /// the real duration.
        /// </summary>
        private float memorizeTimer = 100;

        private void InitWithData (System.Collections.Generic.List<GameObject> data) {
            int dataCount = data.Count;
            if (HOGameplayManager.HOSearchMode == HOSearchMode.Word) {
                for (int i = 0; i < dataCount; i++) {
                    // Word mode uses two columns 200 apart, and a lone last item on an odd count
                    // shifts 100 to center it. Rows are 60 apart and centered vertically.
                    data [i].transform.position = new Vector2 (
                        i % 2 * 200f - 112f + (i == dataCount - 1 && i % 2 == 0 ? 100 : 0),
                        (Mathf.Floor ((dataCount - 1) / 2) * 30f) - (Mathf.Floor (i / 2) * 60f) + 30f
                    );
                    data [i].transform.SetParent (transform, false);
                }
            } else {
                int x = 0;
                int y = 0;
                for (int i = 0; i < dataCount; i++) {
                    // Other modes use three columns 180 apart, and a short last row shifts 90 per
                    // missing slot, e.g. with 4 items the fourth sits at x 8.
                    data [i].transform.position = new Vector2 (
                        x * 180 - 172 + ((dataCount % 3 != 0 && Mathf.Floor (dataCount / 3) == y) ? 90f * (3 - dataCount % 3) : 0),
                        y * -100f + (Mathf.Floor ((dataCount - 1) / 3) * 50f) + 30f);
                    x++;
                    if (x > 2) {
                        x = 0;
                        y++;
                    }
                    data [i].transform.SetParent (transform, false);
                }
            }
        }

        void Start()
        {
            StartCoroutine(UpdateTimerText());
        }

        void Update()
        {
            // The window closes once the timer drops past -1, so the label shows 0 for about one
            // second first.
            if (memorizeTimer > -1f)
                memorizeTimer -= Time.unscaledDeltaTime;
            else
                Core.Instance.windowManager.CloseActiveWindow();
        }

        private IEnumerator UpdateTimerText()
        {
            yield return null;
            memorizeTimer = 3f * HOUtilities.GetTotalItems();
            while (memorizeTimer > -1f)
            {
                memorizeTimerText.text = string.Format(Lean.Localization.LeanLocalization.GetTranslationText("game_timer"), Mathf.CeilToInt(memorizeTimer));
                yield return new WaitForSeconds(0.2f);
            }
        }

        private void OnWindowClosed()
        {
            StopCoroutine(UpdateTimerText());
        }

        public void OnButtonClick(string btnName)
        {
            SoundManager.PlaySFX("button_click");
            switch (btnName)
            {
                case "start":
                    Core.Instance.windowManager.CloseActiveWindow();
                    break;
                default:
                    break;
            }
        }
    }
}
