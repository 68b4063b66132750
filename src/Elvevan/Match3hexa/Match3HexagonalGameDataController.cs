/*
 * Runs the scoring, timer and booster side of a hexagonal match-three round, working on top of the
 * board component on the same GameObject. OnEnable subscribes to the board's events (matches,
 * honey arrivals, bomb state, readiness), to the timer's empty event, to storage count changes and
 * to dialogue actions, and OnDisable removes those subscriptions. Start reads the timer's default
 * maximum, calls GenerateBoard(10, 8) and resets the round through PrepareForNewGame. Hard mode
 * starts the timer when the board reports ready and ends when the timer empties, while Casual ends
 * when collected honey reaches the target. Ending saves results and then spawns a summary window
 * filled with the round's stats, which can call ResetGame to play again.
 */
using Elvevan.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StorageManager;

namespace Elvevan.Match3hexa
{
    /// <summary>
    /// OnEnable fetches this component and throws if it is absent, so the attribute keeps the pair
    /// together.
    /// </summary>
    [RequireComponent(typeof(Match3HexagonalController))]
    public class Match3HexagonalGameDataController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in OnEnable, which Unity runs before Start, so Start and PrepareForNewGame can
        /// use it.
        /// </summary>
        private Match3HexagonalController match3HexagonalController;
        /// <summary>
        /// Cast from the saved miniGameMode integer by enum order: 0 is Casual and 1 is Hard.
        /// </summary>
        private enum GameMode { Casual, Hard }
        private GameMode gameMode;
        public GameTimerController gameTimerController;
        /// <summary>
        /// Captured once in Start before any amulet bonus is added, so every round can restore it
        /// and Chronograph's extra time does not pile up across replays.
        /// </summary>
        private float defaultTimerDuration;

        /// <summary>
        /// Win condition for Casual mode, also shown after the honey count, as in "12/25".
        /// </summary>
        public const int casualModeHoneyCountTarget = 25;
        /// <summary>
        /// Counted when a match is executed and used for saving and for the Casual win check.
        /// </summary>
        private int honeyCollected;
        /// <summary>
        /// Counted per HoneyReceived event and used only for the label, so the label can trail
        /// honeyCollected.
        /// </summary>
        private int honeyDisplayed;
        private int longestMatch;
        private int matchedCount;
        /// <summary>
        /// Grows by 2 per match.
        /// </summary>
        private float moneyEarned;
        public TextMeshProUGUI coinText;
        private bool helperUsed;
        private int jumlahBom;
        private int jumlahShuffle;
        public Button tombolBom;
        public Button tombolShuffle;
        public TextMeshProUGUI jumlahBomText;
        public TextMeshProUGUI jumlahShuffleText;
        public TextMeshProUGUI honeyCollectedText;
        public Button butBombIndicator;
        private WLevelComplete wLevelComplete;
        private WBoosterInfo wBoosterInfo;

        private void Awake()
        {
            // Core is initialised in Awake because OnEnable, which runs next, subscribes to Core's
            // managers.
            Core.Instance.Init();

            gameMode = (GameMode)SaveManager.playerData.miniGameMode;
        }
        private void Start()
        {
            // Read before PrepareForNewGame can raise the maximum with the Chronograph bonus.
            defaultTimerDuration = gameTimerController.getMaxValue();
            match3HexagonalController.GenerateBoard(10, 8);

            PrepareForNewGame();

            Core.Instance.dialogueManager.CheckForAvailableTutorial();
            // While the tutorial dialogue has not been shown, a time scale of 0 freezes the timer;
            // the "resume_timer" dialogue action sets a negative scale again in Hard mode.
            if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Match3Hex_Tutorial))
            {
                gameTimerController.SetTimeScale(0);
            }
        }
        private void OnEnable()
        {
            // Throws at once if the board is missing, because every handler below depends on it.
            match3HexagonalController = transform.gameObject.GetComponent<Match3HexagonalController>();
            if (match3HexagonalController != null)
            {
                match3HexagonalController.tilesExecutedEvent.AddListener(TilesExecuted);
                match3HexagonalController.honeyReceivedEvent.AddListener(HoneyReceived);
                match3HexagonalController.bomSetEnabledEvent.AddListener(BombSetEnabled);
                match3HexagonalController.bombUsedEvent.AddListener(BombUsed);
                match3HexagonalController.gameReadyEvent.AddListener(GameReady);
                if (gameTimerController != null)
                {
                    gameTimerController.TimerEmptyEvent.AddListener(TimerEmptied);
                }
            }
            else
            {
                throw new Exception("Match3HexagonalController tidak ditemukan");
            }

            Core.Instance.storageManager.StorageItemCountChanged += new StorageItemCountChangedHandler(OnStorageItemCountChanged);
            Core.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
        }
        private void OnDisable()
        {
            // During application quit, nothing is unsubscribed, so Core.Instance is not touched
            // during teardown.
            if (Core.isQuitting)
            {
                return;
            }
            if (match3HexagonalController != null)
            {
                match3HexagonalController.tilesExecutedEvent.RemoveListener(TilesExecuted);
                match3HexagonalController.honeyReceivedEvent.RemoveListener(HoneyReceived);
                match3HexagonalController.bomSetEnabledEvent.RemoveListener(BombSetEnabled);
                match3HexagonalController.bombUsedEvent.RemoveListener(BombUsed);
                match3HexagonalController.gameReadyEvent.RemoveListener(GameReady);

                if (gameTimerController != null)
                {
                    gameTimerController.TimerEmptyEvent.RemoveListener(TimerEmptied);
                }
            }
            // Removal works with a new delegate because delegate equality compares target and
            // method, not instance.
            Core.Instance.storageManager.StorageItemCountChanged -= new StorageItemCountChangedHandler(OnStorageItemCountChanged);
            Core.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
        }
        private void Update()
        {
            // Escape opens pause only when input is not blocked and no window is open, so it
            // cannot stack on the summary or purchase windows.
            if (Core.Instance.blockInput == false && Input.GetKeyDown(KeyCode.Escape) && Core.Instance.windowManager.currentActiveWindow == null)
            {
                PauseGame();
            }
        }

        /// <summary>
        /// Clears all per-round counters and restores the timer and booster counts; used both at
        /// Start and by ResetGame.
        /// </summary>
        private void PrepareForNewGame()
        {
            honeyCollected = 0;
            honeyDisplayed = 0;
            // Casual shows "0/25", Hard shows just "0".
            honeyCollectedText.SetText(honeyDisplayed + (gameMode == GameMode.Casual ? "/" + casualModeHoneyCountTarget : string.Empty));
            matchedCount = 0;
            longestMatch = 0;
            moneyEarned = 0;
            coinText.text = moneyEarned.ToString();
            SetJumlahBom(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb));
            SetJumlahShuffle(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.ShuffleOrb));
            // The default maximum is restored and the timer stopped before the amulet bonuses are
            // applied on top.
            gameTimerController.setMaxValue(defaultTimerDuration);
            gameTimerController.StopTimer();
            match3HexagonalController.SetBombEnabled(false);

            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Chronograph))
            {
                // Chronograph adds 60 to the default, so a default of 120 becomes 180.
                gameTimerController.setMaxValue(gameTimerController.getMaxValue() + 60);
            }
            // The timer starts each round full at the possibly extended maximum.
            gameTimerController.setValue(gameTimerController.getMaxValue());
            if (gameMode == GameMode.Hard && Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
            {
                // With Hourglass, the drain rate is half of the -1 rate used on "resume_timer".
                gameTimerController.SetTimeScale(-0.5f);
            }
        }
        public void GameReady()
        {
            // Casual mode never starts the timer.
            if (gameMode == GameMode.Hard)
            {
                gameTimerController.StartTimer();
            }
        }
        private void TimerEmptied()
        {
            // Only Hard mode ends on timer expiry; the stop, end, save and summary order matches
            // the Casual ending.
            if (gameMode == GameMode.Hard)
            {
                if (gameTimerController != null)
                {
                    gameTimerController.StopTimer();
                }
                match3HexagonalController.EndGame();
                PushResultToSaveGame();
                ShowCompletedSummary();
            }
        }
        private void TilesExecuted(TilesExecutionEventArgument argument)
        {
            // Tile color 0 is honey, and each honey tile in the match adds one.
            foreach (int color in argument.tileColors)
            {
                // If the color is honey,
                if(color == 0)
                {
                    AddHoney(1);
                }
            }

            if (gameMode == GameMode.Hard)
            {
                // Reward bonus time for bigger than 3 matches
                int count = argument.tileIndexes.Length;
                if (count > 3)
                {
                    // Integer division gives bonus time in steps of 2: 4 tiles gives 0, 5 or 6
                    // give 2, and 7 gives 4.
                    gameTimerController.AddTime(((count - 3) / 2) * 2);
                }
            }

            matchedCount++;
            // Longest match is measured by the color count, while the time bonus uses the tile
            // index count.
            var colorCount = argument.tileColors.Length;
            if (colorCount > longestMatch)
            {
                longestMatch = colorCount;
            }
            var prevMoneyEarned = moneyEarned;
            // A flat 2 per match, whatever its size.
            moneyEarned += 2;
            StopCoroutine(AnimateMoneyEarnedTo(0, 0));
            // The coin label counts up from the old total to the new one.
            StartCoroutine(AnimateMoneyEarnedTo(prevMoneyEarned, moneyEarned));

            if (gameMode == GameMode.Casual)
            {
                // Checked after this match's honey is added, so the match that reaches 25 ends the
                // round.
                if (honeyCollected >= casualModeHoneyCountTarget)
                {
                    match3HexagonalController.EndGame();
                    PushResultToSaveGame();
                    ShowCompletedSummary();
                }
            }
        }
        public void AddHoney(int count)
        {
            honeyCollected += count;
        }
        /// <summary>
        /// Each honey arrival event advances the shown count by one.
        /// </summary>
        public void HoneyReceived()
        {
            honeyDisplayed++;
            honeyCollectedText.SetText(honeyDisplayed + (gameMode == GameMode.Casual ? "/" + casualModeHoneyCountTarget : string.Empty));
        }

        IEnumerator AnimateMoneyEarnedTo(float prevValue, float targetValue)
        {
            // The count-up lasts 0.5 seconds.
            float duration = 0.05f * 10;
            for (float timer = 0; timer < duration; timer += Time.deltaTime)
            {
                float progress = timer / duration;
                // The value is shown with two decimals, such as "3.20".
                coinText.SetText(Mathf.Lerp(prevValue, targetValue, progress).ToString("0.00"));

                yield return null;
            }
            // The exact target is written at the end, since the loop can exit before progress
            // reaches 1.
            coinText.SetText(targetValue.ToString("0.00"));
        }

        private void PushResultToSaveGame()
        {
            if (moneyEarned != 0)
            {
                // Coins go in unmultiplied; any double-reward multiplier applies only in the
                // summary display.
                Core.Instance.coinsManager.Add(moneyEarned, true, new Vector2(0, -15));
            }

            // Add the honey to total
            if (honeyCollected != 0)
            {
                SaveManager.playerData.totalHoneyCollected += honeyCollected;
            }

            // Increment achievement
            Core.Instance.achievementsManager.IncreaseCounter(AchievementID.SweetBeekeeper, honeyCollected);

            // Saved once after the coin, honey and achievement updates.
            SaveManager.SaveGame();
        }
        private void ShowCompletedSummary()
        {
            if (gameMode == GameMode.Hard)
            {
                // In Hard mode the timer amulets' effects end with the round.
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Chronograph);
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Hourglass);
            }

            // The multiplier is 1 or 2 and scales only the honey and money shown in the summary
            // window.
            int doubleRewardMultiplier = 1;
            if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
            {
                doubleRewardMultiplier *= 2;
            }

            // The summary prefab is loaded from Resources and instantiated fresh for each ending.
            var wLevelComplete = GameObject.Instantiate(Resources.Load<GameObject>("Match3Hexagonal/WLevelComplete"));
            WindowController window = wLevelComplete.GetComponent<WindowController>();
            window.ShowWindow();
            this.wLevelComplete = wLevelComplete.GetComponent<WLevelComplete>();
            // This back-reference lets the window's Play Again button call ResetGame and
            // isGameReady.
            this.wLevelComplete.match3HexagonalGameDataController = this;
            // Each setter starts a count-up animation on its label.
            this.wLevelComplete.HoneyCollected = honeyCollected * doubleRewardMultiplier;
            this.wLevelComplete.LongestMatch = longestMatch;
            this.wLevelComplete.MatchedCount = matchedCount;
            this.wLevelComplete.MoneyEarned = moneyEarned * doubleRewardMultiplier;

            // The message carries the unmultiplied honey count.
            Core.Instance.messageBus.Send("COLLECT_HONEY", honeyCollected);
        }
        /// <summary>
        /// Toggles bomb mode: turns it off if on, turns it on only when bombs are owned, and
        /// otherwise opens the purchase window.
        /// </summary>
        public void TriggerBomb()
        {
            var isCurrentlyInBombMode = match3HexagonalController.IsBombEnabled();
            if (isCurrentlyInBombMode)
            {
                match3HexagonalController.SetBombEnabled(false);
            }
            else
            {
                if (jumlahBom > 0)
                {
                    match3HexagonalController.SetBombEnabled(true);
                }
                else
                {
                    AskToPurchaseBomb();
                }
            }
        }

        public void AskToPurchaseBomb()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.Bomb);
        }

        private void BombSetEnabled(bool status)
        {
            // The indicator mirrors bomb mode through the board's bomSetEnabledEvent.
            butBombIndicator.gameObject.SetActive(status);
        }
        private void BombUsed()
        {
            // Spends one bomb, then leaves bomb mode so each bomb clears once.
            Core.Instance.amuletsManager.UseInGame(AmuletID.Bomb, 1, true, tombolBom.transform.position);
            match3HexagonalController.SetBombEnabled(false);
        }
        private void SetJumlahBom(int jumlah)
        {
            jumlahBom = jumlah;
            // A count of zero shows "+", since tapping then opens the purchase window.
            if (jumlahBom > 0)
            {
                jumlahBomText.SetText(jumlah.ToString());
            }
            else
            {
                jumlahBomText.SetText("+");
            }
        }
        /// <summary>
        /// The guards run in order: a purchase prompt if none are owned (even before the board is
        /// ready), then nothing until the board is ready, then nothing while a shuffle is running.
        /// </summary>
        public void UseShuffleOrb()
        {
            if (jumlahShuffle <= 0)
            {
                AskToPurchaseShuffleOrb();
                return;
            }

            if (match3HexagonalController.isGameReady() == false)
            {
                return;
            }
            else
            {
                if (match3HexagonalController.IsShuffling())
                {
                    return;
                }
                match3HexagonalController.ResetTiles();

                Core.Instance.amuletsManager.UseInGame(AmuletID.ShuffleOrb, 1, true, tombolShuffle.transform.position);
            }
        }

        private void AskToPurchaseShuffleOrb()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.ShuffleOrb);
        }

        private void SetJumlahShuffle(int jumlah)
        {
            jumlahShuffle = jumlah;
            if (jumlahShuffle > 0)
            {
                jumlahShuffleText.SetText(jumlah.ToString());
            }
            else
            {
                jumlahShuffleText.SetText("+");
            }
        }
        public bool isGameReady()
        {
            return match3HexagonalController.isGameReady();
        }
        /// <summary>
        /// The board is reset before the counters so the new round starts on fresh tiles.
        /// </summary>
        public void ResetGame()
        {
            match3HexagonalController.ResetGame();
            PrepareForNewGame();
            helperUsed = false;
        }
        public void PauseGame()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WPauseGame");
        }
        public void ShowBoosterInfo()
        {
            GameObject popup = GameObject.Instantiate(Resources.Load("Match3Hexagonal/WBoosterInfo")) as GameObject;
            WindowController window = popup.GetComponent<WindowController>();
            window.ShowWindow();
        }
        void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
        {
            // Only hint and booster items matter; the item name, with spaces and apostrophes
            // removed, is parsed into an AmuletID.
            if (type == StorageItemType.Hint || type == StorageItemType.Booster)
            {
                AmuletID amulet = Utilities.ParseEnum<AmuletID>(Utilities.RemoveSpacesAndAposthropes(name));

                if(amulet == AmuletID.Bomb)
                {
                    // The label is refreshed from the amulet manager's owned count rather than the
                    // event's count arguments.
                    var bombJumlah = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb);
                    SetJumlahBom(bombJumlah);
                }
                if (amulet == AmuletID.ShuffleOrb)
                {
                    var orbJumlah = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.ShuffleOrb);
                    SetJumlahShuffle(orbJumlah);
                }
            }
        }
        /// <summary>
        /// Tutorial steps: each action lets named tile colliders take input through the input block
        /// and points an arrow at one of them.
        /// </summary>
        private void OnDialogueActionTriggered(string action)
        {
            if (action == "click_tile_1")
            {
                var collider = GameObject.Find("tile_collider_57");
                Core.Instance.SetUnblockableObject(collider);

                Core.Instance.dialogueManager.ShowArrow(collider.transform.position, DialogueManager.DialogueArrow.RIGHT, 0.5f);
            }
            else if(action == "make_a_match")
            {
                var pathColliderObj = GameObject.Find("tile_collider_57");
                Core.Instance.SetUnblockableObject(pathColliderObj);

                var attackColliderObj = GameObject.Find("tile_collider_48");
                Core.Instance.SetUnblockableObject(attackColliderObj);

                var outranColliderObj = GameObject.Find("tile_collider_59");
                Core.Instance.SetUnblockableObject(outranColliderObj);

                Core.Instance.dialogueManager.ShowArrow(outranColliderObj.transform.position, DialogueManager.DialogueArrow.LEFT, 0.5f);
            }
            else if(action == "resume_timer")
            {
                // In Casual mode the timer is left as it is.
                if (gameMode == GameMode.Hard)
                {
                    // if amulet hourglass is active, the timer becomes half!
                    if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
                    {
                        gameTimerController.SetTimeScale(-0.5f);
                    }
                    else
                    {
                        gameTimerController.SetTimeScale(-1f);
                    }
                }
            }
        }
    }
}
