/*
 * Runs the level-complete window. On Start it binds the ticket panel to the ticket manager and
 * labels the replay button with its one-ticket cost, and OnWindowClosed clears that panel again.
 * The map button loads the level-select scene. Replay spends a ticket, closes the window and only
 * then resets the game.
 */
using DG.Tweening;
using Lean.Localization;
using Elvevan.Onet;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Elvevan.Onet
{
    public class WLevelComplete : MonoBehaviour
    {
        private const float MAX_ANIMATE_VALUE_DURATION = 2.0f;

        public GameObject ticketPanel;
        public OnetGameDataController onetGameDataController;
        public TextMeshProUGUI playAgainText;
        public GameObject mapButton;
        public TextMeshProUGUI txtTilesRemoved;
        public TextMeshProUGUI txtChestEarned;
        // Start is called before the first frame update
        void Start()
        {
            Core.Instance.ticketManager.SetPanel(ticketPanel, false, true);
            playAgainText.SetText(LeanLocalization.GetTranslationText("play_again") + Utilities.GetIcon("ticket") + " -1");
        }

        void OnWindowClosed()
        {
            Core.Instance.ticketManager.SetPanelToNull(true);
        }

        public void btnMapClicked()
        {

            Core.Instance.LoadScene(SceneID.LevelSelectScene, null, null);
        }
        public void btnPlayAgainClicked()
        {
            // If the ticket cannot be subtracted, nothing else happens and the window stays open.
            if (Core.Instance.ticketManager.TrySubtract(1, true))
            {
                WindowController windowController = GetComponent<WindowController>();
                // ResetGame runs in the close callback, so the board resets only after the window
                // has finished closing.
                windowController.CloseWindow(true, true, () =>
                {
                    onetGameDataController.ResetGame();
                });

            }
        }
    }
}
