using Elvevan.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StorageManager;

namespace Elvevan.Onet
{
    /// <summary>
    /// RequireComponent keeps the OnetGameController that OnEnable looks up on this object present;
    /// without it OnEnable throws.
    /// </summary>
    [RequireComponent(typeof(OnetGameController))]
    public class OnetGameDataController : MonoBehaviour
    {
        private OnetGameController onetGameController;
        /// <summary>
        /// The saved miniGameMode integer is cast straight to this enum, so the order Casual = 0,
        /// Hard = 1 must match the stored values.
        /// </summary>
        private enum GameMode { Casual, Hard }
        private GameMode gameMode;
        public GameTimerController gameTimerController;
        private float defaultTimerDuration;

        private float moneyEarned;
        public TextMeshProUGUI coinText;
        private int jumlahBom;
        private int jumlahHint;
        public Button tombolBom;
        public Button tombolHint;
        public TextMeshProUGUI jumlahBomText;
        public TextMeshProUGUI jumlahHintText;
        public Button butBombIndicator;
        private WLevelComplete wLevelComplete;

        private void Awake()
        {
            // Core is initialised here because Awake runs before OnEnable, and OnEnable subscribes
            // to Core's storage manager.
            Core.Instance.Init();

            gameMode = (GameMode)SaveManager.playerData.miniGameMode;
        }
        private void Start()
        {
            // The base duration is read once, before any Chronograph bonus, so each new game
            // starts from it and the bonus never stacks across replays.
            defaultTimerDuration = gameTimerController.getMaxValue();

            PrepareForNewGame();
            onetGameController.StartGame(GetBoardName());

            Core.Instance.dialogueManager.CheckForAvailableTutorial();
        }
        private void OnEnable()
        {
            // The controller is fetched here rather than in Start because OnEnable runs first and
            // subscribes to its events.
            onetGameController = transform.gameObject.GetComponent<OnetGameController>();
            if (onetGameController != null)
            {
                onetGameController.GameReadyEvent += GameReady;
                onetGameController.CardsMatched += CardsMatched;
                onetGameController.CardsBombed += CardsBombed;
                onetGameController.BombStateChanged += BombSetEnabled;
                onetGameController.GameEnded += GameEnded;
                if (gameTimerController != null)
                {
                    gameTimerController.TimerEmptyEvent.AddListener(TimerEmptied);
                }
            }
            else
            {
                throw new Exception("OnetGameController tidak ditemukan");
            }

            Core.Instance.storageManager.StorageItemCountChanged += new StorageItemCountChangedHandler(OnStorageItemCountChanged);
        }
        private void OnDisable()
        {
            // While quitting, the Core objects may already be torn down, so unsubscribing is
            // skipped.
            if (Core.isQuitting)
            {
                return;
            }
            if (onetGameController != null)
            {
                onetGameController.GameReadyEvent -= GameReady;
                onetGameController.CardsMatched -= CardsMatched;
                onetGameController.CardsBombed -= CardsBombed;
                onetGameController.BombStateChanged -= BombSetEnabled;
                onetGameController.GameEnded -= GameEnded;

                if (gameTimerController != null)
                {
                    gameTimerController.TimerEmptyEvent.RemoveListener(TimerEmptied);
                }
            }
            Core.Instance.storageManager.StorageItemCountChanged -= new StorageItemCountChangedHandler(OnStorageItemCountChanged);
        }
        private void Update()
        {
            // Pause opens only when input is not blocked and no window is showing, so it cannot
            // stack on top of the summary or another dialog.
            if (Core.Instance.blockInput == false && Input.GetKeyDown(KeyCode.Escape) && Core.Instance.windowManager.currentActiveWindow == null)
            {
                PauseGame();
            }
        }

        /// <summary>
        /// Board files are named by level, board_0 for the first; past the last file the levels
        /// start again from board_0.
        /// </summary>
        private string GetBoardName()
        {
            int boardCount = Resources.LoadAll<TextAsset>("Onet/board_data").Length;
            return "board_" + (SaveManager.playerData.onetLevel % boardCount);
        }

        private void PrepareForNewGame()
        {
            moneyEarned = 0;
            coinText.text = moneyEarned.ToString();
            SetJumlahBom(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Detonator));
            SetJumlahHint(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Magnifier));
            // The max is reset to the base first so the Chronograph bonus below is applied once
            // per game.
            gameTimerController.setMaxValue(defaultTimerDuration);
            gameTimerController.StopTimer();
            gameTimerController.SetTimeScale(-1f);
            onetGameController.SetBombEnabled(false);

            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Chronograph))
            {
                gameTimerController.setMaxValue(gameTimerController.getMaxValue() + AmuletsManager.CHRONOGRAPH_TIMER_EXTEND_DURATION);
            }
            // The timer is filled only after the max is final, so it starts full including any
            // bonus.
            gameTimerController.setValue(gameTimerController.getMaxValue());
            if (gameMode == GameMode.Hard && Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
            {
                // -1 is the normal rate; Hourglass halves it in Hard mode.
                gameTimerController.SetTimeScale(-AmuletsManager.HOURGLASS_AMOUNT);
            }
        }
        private void GameReady(bool state)
        {
            // Only Hard mode runs the timer, and only once the cards have finished appearing.
            if (state && gameMode == GameMode.Hard)
            {
                gameTimerController.StartTimer();
            }
        }
        private void TimerEmptied()
        {
            // In Casual mode an empty timer is ignored. Ending with -1 means no chest and no
            // cleared board, so the level stays where it is.
            if (gameMode == GameMode.Hard && onetGameController.IsGameReady)
            {
                onetGameController.EndGame(-1);
            }
        }
        private void CardsMatched(int originId, int targetId, int content, Direction[] directions)
        {
            // Every matched pair pays a flat 2 coins.
            moneyEarned += 2;
            coinText.SetText(moneyEarned.ToString());
        }
        private void CardsBombed(List<int> ids, int content)
        {
            Core.Instance.amuletsManager.UseInGame(AmuletID.Detonator, 1, true, tombolBom.transform.position);
            // Bomb mode is switched off after each use, so each activation spends at most one
            // detonator.
            onetGameController.SetBombEnabled(false);
        }
        private void GameEnded(int chestType)
        {
            gameTimerController.StopTimer();
            // A chest pair ends the game as a win; without a chest only a cleared board is one.
            bool isCleared = chestType > -1 || onetGameController.TotalCardsDestroyedCount >= onetGameController.TotalPlayingCards;
            PushResultToSaveGame(isCleared, chestType);
            ShowCompletedSummary(chestType);
        }

        private void PushResultToSaveGame(bool isCleared, int chestType)
        {
            // Nothing is added when no coins were earned.
            if (moneyEarned != 0)
            {
                Core.Instance.coinsManager.Add(moneyEarned, true, new Vector2(0, -15));
            }
            if (isCleared)
            {
                SaveManager.playerData.onetLevel++;
            }
            // Chest ids start at 1000 in OnetGameController; 1000 is the first ChestID (Wood).
            if (chestType > -1)
            {
                Core.Instance.chestManager.Add(new ChestData() { id = (ChestID)(chestType - 1000) });
            }

            // One save after all totals are updated.
            SaveManager.SaveGame();
        }
        private void ShowCompletedSummary(int chestType)
        {
            if (gameMode == GameMode.Hard)
            {
                // In Hard mode the timer amulets' effects end with the round; in Casual they are
                // left active.
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Chronograph);
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Hourglass);
            }

            // A new summary window is instantiated each time a round ends.
            var wLevelComplete = GameObject.Instantiate(Resources.Load<GameObject>("Onet/WLevelComplete"));
            WindowController window = wLevelComplete.GetComponent<WindowController>();
            window.ShowWindow();
            this.wLevelComplete = wLevelComplete.GetComponent<WLevelComplete>();
            // The window calls back through this reference to replay the game.
            this.wLevelComplete.onetGameDataController = this;
            this.wLevelComplete.txtTilesRemoved.SetText(onetGameController.TotalCardsDestroyedCount.ToString());
            this.wLevelComplete.txtChestEarned.SetText(chestType > -1 ? Utilities.GetIcon(((ChestID)(chestType - 1000)).ToString().ToLower() + "_chest") : "-");
        }
        public void TriggerBomb()
        {
            // Pressing the bomb button toggles bomb mode; with no detonators it opens the purchase
            // window instead.
            if (onetGameController.IsBombEnabling())
            {
                onetGameController.SetBombEnabled(false);
            }
            else
            {
                if (jumlahBom > 0)
                {
                    onetGameController.SetBombEnabled(true);
                }
                else
                {
                    Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.Detonator);
                }
            }
        }

        private void BombSetEnabled(bool status)
        {
            butBombIndicator.gameObject.SetActive(status);
        }
        private void SetJumlahBom(int jumlah)
        {
            jumlahBom = jumlah;
            // "+" marks an empty stock, matching the purchase prompt the button opens when nothing
            // is owned.
            jumlahBomText.SetText(jumlahBom > 0 ? jumlah.ToString() : "+");
        }
        public void UseHint()
        {
            if (jumlahHint <= 0)
            {
                Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.Magnifier);
                return;
            }
            // A hint already showing is only redrawn, and a board with no move takes no magnifier.
            if (!onetGameController.IsGameReady || onetGameController.possibleMove == null)
            {
                return;
            }
            if (!onetGameController.IsHintShowing())
            {
                Core.Instance.amuletsManager.UseInGame(AmuletID.Magnifier, 1, true, tombolHint.transform.position);
            }
            onetGameController.ShowHint();
        }
        private void SetJumlahHint(int jumlah)
        {
            jumlahHint = jumlah;
            jumlahHintText.SetText(jumlahHint > 0 ? jumlah.ToString() : "+");
        }
        public void ResetGame()
        {
            PrepareForNewGame();
            // The board follows pd.onetLevel, so a cleared level is replayed on the next board.
            onetGameController.StartGame(GetBoardName());
        }
        public void PauseGame()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WPauseGame");
        }
        void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
        {
            // Only Hint and Booster items map to amulets; spaces and apostrophes are stripped from
            // the name before it is parsed as an AmuletID.
            if (type == StorageItemType.Hint || type == StorageItemType.Booster)
            {
                AmuletID amulet = Utilities.ParseEnum<AmuletID>(Utilities.RemoveSpacesAndAposthropes(name));

                if (amulet == AmuletID.Detonator)
                {
                    SetJumlahBom(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Detonator));
                }
                if (amulet == AmuletID.Magnifier)
                {
                    SetJumlahHint(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Magnifier));
                }
            }
        }
    }
}
