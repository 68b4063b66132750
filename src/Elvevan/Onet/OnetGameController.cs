/*
 * Runs one round of a tile-pairing board game in Unity. StartGame clears any old cards and loads a
 * board from a JSON resource. It then shuffles until a move exists and spawns one sprite card per
 * occupied slot, raising GameReadyEvent once every grow-in animation has finished. Update turns
 * pointer input into a highlight while pressed, then into a selection or a bomb on release; two
 * selections go through TryMatch, and TryBombCard removes every card sharing a content. Both paths
 * end in AfterDestroyRoutine, which may reveal a hidden chest card in an emptied slot, ends the
 * game or refreshes the cached possibleMove, and reshuffles when no move is left. The board holds
 * slot contents and the cards dictionary holds the GameObjects by slot id, so the two are always
 * changed together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvevan;
using Elvevan.HM4.Onet;
using SimpleJSON;
using UnityEngine;

namespace Elvevan.Onet
{
    public class OnetGameController : MonoBehaviour
    {
        public delegate void GameReadyEventHandler(bool state);

        public delegate void GamePausedEventHandler(bool state);

        /// <summary>
        /// Receives the two slot ids, the content value they shared and the route that
        /// board.GetRoute found between them.
        /// </summary>
        public delegate void CardsMatchedHandler(int originId, int targetId, int content, Direction[] directions);

        public delegate void BombStateChangedHandler(bool state);

        public delegate void CardsBombedEventHandler(List<int> ids, int content);

        public delegate void HintStateChangedHandler(bool state);

        public delegate void GameEndedHandler(int chestType);

        /// <summary>
        /// Parent of every card; CreateCard attaches with worldPositionStays false and then sets
        /// the world position from slotPositions.
        /// </summary>
        public GameObject slotsContainer;

        private Board board;

        private Dictionary<string, Sprite> sprites;

        private Dictionary<int, string> spriteNames;

        /// <summary>
        /// World-space distance between neighbouring slot centres; LoadBoard uses it with
        /// tileHeight to lay out and centre the grid.
        /// </summary>
        private const float tileWidth = 0.59f;

        private const float tileHeight = 0.54f;

        private float firstXPosition;

        /// <summary>
        /// Shifts the whole grid vertically; it is added to firstYPosition.
        /// </summary>
        private float offsetHeight = -0.3f;

        private float firstYPosition;

        /// <summary>
        /// World position of each slot, indexed by slot id in row-major order and filled by
        /// LoadBoard.
        /// </summary>
        private Vector3[] slotPositions;

        private float cardCenterXCorrection = 0f;

        /// <summary>
        /// Offset from a slot position to the visual centre of its card; used for line points and
        /// for placing the glow.
        /// </summary>
        private float cardCenterYCorrection = 0.155f;

        /// <summary>
        /// Cards currently on screen, keyed by slot id. DestroyCard removes an entry at once even
        /// though the GameObject keeps fading for half a second.
        /// </summary>
        private Dictionary<int, GameObject> cards;

        /// <summary>
        /// Slot id of the first pick of a pair, or -1 when nothing is selected.
        /// </summary>
        private int selectedCard1 = -1;

        private Color COLOR_SELECTED = new Color(0.5f, 1f, 0.25f);

        /// <summary>
        /// Slot id of the card under the pressed pointer, or -1.
        /// </summary>
        private int highlightedCard = -1;

        private Color COLOR_HIGHLIGHT = Color.yellow;

        public Sprite spriteHighlightGlow;

        private Color COLOR_GLOW = new Color(0.2f, 0.3f, 1f);

        /// <summary>
        /// Child name under which AddGlow places the glow; AddGlow and RemoveGlow find it by this
        /// name, and AddGlow skips the card when it is already there.
        /// </summary>
        private string glowName = "glow";

        /// <summary>
        /// Kept so ShowLine can stop a running fade before starting a new one on the same
        /// LineRenderer.
        /// </summary>
        private Coroutine lineAnimationCoroutine;

        /// <summary>
        /// Cached move known to be playable. It is cleared when a destroyed slot affects it and set
        /// to null at game end or when no move can be found.
        /// </summary>
        public Move possibleMove;

        private bool bombState;

        private bool hintState;

        /// <summary>
        /// Content id of this board's chest (1000 to 1003 from ChestNameToId), or -1 when the board
        /// has none.
        /// </summary>
        private int chestType = -1;

        private bool isGameReady;

        private bool isPaused;

        /// <summary>
        /// Slot ids whose cards, once removed, are replaced by a chest card in the same slot.
        /// </summary>
        private List<int> hiddenChestSlots;

        /// <summary>
        /// Board cards plus hidden chests, since each revealed chest is one more card to clear.
        /// </summary>
        private int totalPlayingCards;

        private int totalMatchedCount;

        private int totalBombedCount;

        /// <summary>
        /// Compared with totalPlayingCards in AfterDestroyRoutine to detect a cleared board.
        /// </summary>
        private int totalCardsDestroyedCount;

        public bool IsGameReady
        {
            get
            {
                return this.isGameReady;
            }
        }

        public bool IsPaused
        {
            get
            {
                return this.isPaused;
            }
        }

        public int TotalPlayingCards
        {
            get
            {
                return this.totalPlayingCards;
            }
        }

        /// <summary>
        /// Counts matched pairs, not cards.
        /// </summary>
        public int TotalMactchedCount
        {
            get
            {
                return this.totalMatchedCount;
            }
        }

        public int TotalBombedCount
        {
            get
            {
                return this.totalBombedCount;
            }
        }

        public int TotalCardsDestroyedCount
        {
            get
            {
                return this.totalCardsDestroyedCount;
            }
        }

        public event GameReadyEventHandler GameReadyEvent;

        public event GamePausedEventHandler GamePausedEvent;

        public event CardsMatchedHandler CardsMatched;

        public event CardsBombedEventHandler CardsBombed;

        public event BombStateChangedHandler BombStateChanged;

        public event HintStateChangedHandler HintStateChanged;

        public event GameEndedHandler GameEnded;

        /// <summary>
        /// The dictionary and sprites must exist before StartGame, which iterates cards and looks
        /// up sprites.
        /// </summary>
        private void Awake()
        {
            this.cards = new Dictionary<int, GameObject>();
            this.sprites = this.LoadSprites();
        }

        /// <summary>
        /// Resets the round. Cards are created only after the shuffle, so each sprite shows the
        /// shuffled content; ready is signalled from the animation callbacks.
        /// </summary>
        public void StartGame(string boardName)
        {
            Core.Instance.messageBus.Send("ONET_PLAY", null);
            this.isGameReady = false;
            if (this.GameReadyEvent != null)
            {
                this.GameReadyEvent(this.isGameReady);
            }
            // Copies the keys because DestroyCard removes entries from the dictionary being
            // iterated.
            List<int> ids = new List<int>(this.cards.Keys);
            foreach (int id in ids)
            {
                this.DestroyCard(id, null);
            }
            this.LoadBoard(boardName);
            // Up to 100 shuffles; the result can be null when none of them yields a move, and the
            // board keeps its loaded layout in that case.
            this.possibleMove = this.ShuffleToPossibleMove(100);
            Dictionary<int, int> bContents = this.board.GetContentsCopy();
            // Countdown shared by every card's closure: with 40 cards, the 40th one-second
            // SwimUpCard completion sets ready. With no contents no callback runs, so no ready
            // event is raised here.
            int cardsToAnimate = bContents.Count;
            foreach (KeyValuePair<int, int> pair in bContents)
            {
                this.CreateCard(pair.Key, pair.Value, delegate
                {
                    cardsToAnimate--;
                    if (cardsToAnimate <= 0)
                    {
                        this.isGameReady = true;
                        if (this.GameReadyEvent != null)
                        {
                            this.GameReadyEvent(this.isGameReady);
                        }
                    }
                });
            }
            // chestType is set by LoadBoard just above, so two occupied slots become hidden chests
            // only on boards that name a chest.
            if (this.chestType != -1)
            {
                this.hiddenChestSlots = this.RandomFromList(new List<int>(this.board.GetContentsCopy().Keys), 2);
            }
            else
            {
                this.hiddenChestSlots = new List<int>();
            }
            this.totalMatchedCount = 0;
            this.totalBombedCount = 0;
            this.totalCardsDestroyedCount = 0;
            // For example 40 cards and 2 hidden chests give 42, the count AfterDestroyRoutine
            // waits for.
            this.totalPlayingCards = bContents.Count + this.hiddenChestSlots.Count;
        }

        /// <summary>
        /// Picks up to count distinct elements at random without replacement. If count exceeds the
        /// list it logs a warning and returns all elements in random order; count of zero or below
        /// returns an empty list.
        /// </summary>
        private List<int> RandomFromList(List<int> source, int count = 1)
        {
            if (count > source.Count)
            {
                Debug.LogWarning("GetRandomIds : the list contains less number of element than you need, you won't get the size you wanted");
            }
            List<int> copy = new List<int>(source);
            List<int> result = new List<int>(Math.Max(count, 0));
            for (int i = 0; i < count && copy.Count > 0; i++)
            {
                int existing = copy[UnityEngine.Random.Range(0, copy.Count)];
                result.Add(existing);
                // Remove drops the first equal value; slot ids are unique, so it drops exactly the
                // picked one.
                copy.Remove(existing);
            }
            if (Debug.isDebugBuild)
            {
                string resultString = "Onet's Hidden chest at";
                foreach (int i2 in result)
                {
                    resultString = resultString + " " + i2;
                }
                Debug.Log(resultString);
            }
            return result;
        }

        /// <summary>
        /// Hides cards by deactivating them, which also takes their colliders out of the Update
        /// raycast. Animations run as coroutines on this component, so they keep going.
        /// </summary>
        public void PauseGame()
        {
            foreach (GameObject card in this.cards.Values)
            {
                card.SetActive(false);
            }
            this.isPaused = true;
            if (this.GamePausedEvent != null)
            {
                this.GamePausedEvent(this.isPaused);
            }
        }

        public void UnpauseGame()
        {
            foreach (GameObject card in this.cards.Values)
            {
                card.SetActive(true);
            }
            this.isPaused = false;
            if (this.GamePausedEvent != null)
            {
                this.GamePausedEvent(this.isPaused);
            }
        }

        /// <summary>
        /// Indexes every sprite in the resource folder by name; a later sprite with a repeated name
        /// overwrites the earlier one. It also stores the result in the field.
        /// </summary>
        public Dictionary<string, Sprite> LoadSprites()
        {
            this.sprites = new Dictionary<string, Sprite>();
            Sprite[] preSprites = Resources.LoadAll<Sprite>("Onet/OnetScreen");
            foreach (Sprite s in preSprites)
            {
                this.sprites[s.name] = s;
            }
            return this.sprites;
        }

        /// <summary>
        /// Reads col_count, row_count, slot_types, variations and chest from the board JSON.
        /// slot_types and variations are handed to BoardReader as raw JSON text.
        /// </summary>
        private void LoadBoard(string filename)
        {
            string textData = Resources.Load<TextAsset>("Onet/board_data/" + filename).text;
            JSONNode data = JSON.Parse(textData);
            int colCount = data["col_count"].AsInt;
            int rowCount = data["row_count"].AsInt;
            int totalSlot = colCount * rowCount;
            Path path = BoardReader.GeneratePath(colCount, rowCount);
            string slotTypesString = data["slot_types"].ToString();
            Dictionary<int, int> slotTypes = BoardReader.ParseSlotTypes(slotTypesString);
            string variationTexts = data["variations"].ToString();
            Dictionary<int, string> variations = BoardReader.ParseVariations(variationTexts);
            // spriteNames maps a content id to the sprite name CreateCard looks up.
            this.spriteNames = new Dictionary<int, string>();
            foreach (KeyValuePair<int, string> variation in variations)
            {
                this.spriteNames[variation.Key] = variation.Value;
            }
            string chestString = (string)data["chest"];
            this.chestType = this.ChestNameToId(chestString);
            // The chest's sprite is registered under its content id, using the chest name itself
            // as the sprite name.
            if (this.chestType > -1)
            {
                this.spriteNames[this.chestType] = chestString;
            }
            this.board = new Board(slotTypes, path, variations.Count);
            // Slot type -1 becomes a blocked slot and 1 a non-chainable one; other values leave
            // the slot as Board created it. Every index below colCount*rowCount must be a key in
            // slotTypes.
            for (int i = 0; i < totalSlot; i++)
            {
                if (slotTypes[i] == -1)
                {
                    this.board.SetBlock(i, true);
                }
                else if (slotTypes[i] == 1)
                {
                    this.board.SetChainable(i, false);
                }
            }
            // Centres columns on x = 0: with 8 columns, (-0.59*8 + 0.59)/2 = -2.065 for the first
            // column and -2.065 + 7*0.59 = 2.065 for the last.
            this.firstXPosition = (0f - tileWidth * (float)colCount + tileWidth) / 2f;
            // Centres rows, then shifts them: with 6 rows, (0.54*6 - 0.54)/2 - 0.3 = 1.05 for the
            // top row.
            this.firstYPosition = (tileHeight * (float)rowCount - tileHeight) / 2f + this.offsetHeight;
            this.slotPositions = new Vector3[totalSlot];
            for (int j = 0; j < totalSlot; j++)
            {
                // Slot j sits in column j % colCount and row j / colCount (integer division, so
                // Floor changes nothing). With 8 columns, slot 10 is column 2, row 1.
                float xPosition = this.firstXPosition + (float)(j % colCount) * tileWidth;
                float yPosition = this.firstYPosition - Mathf.Floor(j / colCount) * tileHeight;
                // Each later slot gets a slightly smaller z, so overlapping cards have a fixed
                // depth order.
                float zPosition = (float)j * -0.001f;
                this.slotPositions[j] = new Vector3(xPosition, yPosition, zPosition);
            }
        }

        /// <summary>
        /// Chest content ids start at 1000, which ContentIsChest relies on. Any other name, null
        /// included, maps to -1.
        /// </summary>
        private int ChestNameToId(string chestName)
        {
            switch (chestName)
            {
                case "chest_0":
                    return 1000;
                case "chest_1":
                    return 1001;
                case "chest_2":
                    return 1002;
                case "chest_3":
                    return 1003;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Builds a card on layer 8, matching mask 256 (1 &lt;&lt; 8) in Update. Its name carries
        /// the slot id for ParseIdFromCardName, and its sorting order is 1000 plus the id. It grows
        /// from zero scale over one second and then runs action. An existing entry for the id is
        /// overwritten, not destroyed.
        /// </summary>
        private GameObject CreateCard(int id, int content, UnityEngine.Events.UnityAction action = null)
        {
            GameObject card = new GameObject();
            card.name = "card_" + id;
            card.layer = 8;
            card.AddComponent(typeof(SpriteRenderer));
            string spriteName = this.spriteNames[content];
            card.GetComponent<SpriteRenderer>().sprite = this.sprites[spriteName];
            card.AddComponent(typeof(BoxCollider2D));
            card.transform.SetParent(this.slotsContainer.transform, false);
            card.transform.position = this.slotPositions[id];
            card.GetComponent<SpriteRenderer>().sortingOrder = 1000 + id;
            this.cards[id] = card;
            card.transform.localScale = new Vector3(0f, 0f, 0f);
            this.StartCoroutine(this.SwimUpCard(card, 1f, action));
            return card;
        }

        /// <summary>
        /// Drops the dictionary entry at once, so a chest card can be created in the same slot
        /// right away, then shrinks and fades the card for 0.5 seconds before destroying it and
        /// calling action. An unknown id does nothing and action is never called.
        /// </summary>
        public void DestroyCard(int id, UnityEngine.Events.UnityAction action = null)
        {
            if (this.cards.ContainsKey(id))
            {
                GameObject card = this.cards[id];
                this.cards.Remove(id);
                this.StartCoroutine(this.DiveDownCard(card, 0.5f, delegate
                {
                    UnityEngine.Object.Destroy(card);
                    if (action != null)
                    {
                        action();
                    }
                }));
            }
        }

        public int ParseIdFromCardName(GameObject card)
        {
            // Throws if the name is not "card_" followed by an integer.
            return int.Parse(card.name.Replace("card_", string.Empty));
        }

        /// <summary>
        /// Two phases. While the pointer is pressed, the card under it is highlighted. On release,
        /// the highlighted card is selected or bombed. All input is ignored before ready, after
        /// EndGame, or while a window or dialogue button is showing.
        /// </summary>
        private void Update()
        {
            if (!this.isGameReady)
            {
                return;
            }
            if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended))
            {
                if (Core.Instance.windowManager.currentActiveWindow != null || Core.Instance.dialogueManager.firstButton.isActiveAndEnabled)
                {
                    return;
                }
                Vector2 fingerPos;
                if (Input.touchCount > 0)
                {
                    fingerPos = Input.touches[0].position;
                }
                else
                {
                    fingerPos = Input.mousePosition;
                }
                RaycastHit2D[] hit;
                // When Core blocks input, only the "Unblockable" layer is hit; otherwise 256
                // targets the card layer 8.
                int layer = Core.Instance.blockInput ? (1 << LayerMask.NameToLayer("Unblockable")) : 256;
                // A zero-direction cast works as a point test at the pointer's world position.
                hit = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(fingerPos), Vector2.zero, 10f, layer);
                if (hit.Length > 0)
                {
                    GameObject hittedTile = hit[0].collider.gameObject;
                    int hittedCardId = this.ParseIdFromCardName(hittedTile);
                    // Cards still fading out keep their colliders but their slots are emptied, so
                    // this check keeps them from being highlighted.
                    if (this.board.GetContent(hittedCardId) > -1)
                    {
                        this.HighlightCard(hittedCardId);
                    }
                    return;
                }
                // Dragging onto empty space clears the highlight, so the release will do nothing.
                if (this.highlightedCard != -1)
                {
                    this.RemoveHighlight(this.highlightedCard);
                }
                return;
            }
            // Goes on only when the mouse button was released this frame, when a single touch
            // ended, or when more than one touch is down.
            if (!Input.GetMouseButtonUp(0) && (Input.touchCount != 1 || !(Input.GetTouch(0).phase == TouchPhase.Ended)) && Input.touchCount <= 1)
            {
                return;
            }
            if (Core.Instance.windowManager.currentActiveWindow != null || Core.Instance.dialogueManager.firstButton.isActiveAndEnabled)
            {
                return;
            }
            // The highlight is cleared before acting, so a release acts once per card. In bomb
            // mode any pending selection is dropped first.
            if (this.highlightedCard != -1)
            {
                int hId = this.highlightedCard;
                this.RemoveHighlight(hId);
                if (this.bombState)
                {
                    this.Unselect();
                    this.TryBombCard(hId);
                }
                else
                {
                    this.Select(hId);
                }
            }
        }

        /// <summary>
        /// Clears the previous highlight before tinting the new card yellow; the same card repeated
        /// each frame is a no-op.
        /// </summary>
        private void HighlightCard(int id)
        {
            if (this.highlightedCard == id)
            {
                return;
            }
            if (this.highlightedCard != -1)
            {
                this.RemoveHighlight(this.highlightedCard);
            }
            this.cards[id].GetComponent<SpriteRenderer>().color = this.COLOR_HIGHLIGHT;
            this.highlightedCard = id;
        }

        /// <summary>
        /// Restores the selected green instead of white when the card is the current first pick.
        /// </summary>
        private void RemoveHighlight(int id)
        {
            SoundManager.PlaySFX("card_clicked");
            Color color = ((id == this.selectedCard1) ? this.COLOR_SELECTED : Color.white);
            this.cards[id].GetComponent<SpriteRenderer>().color = color;
            this.highlightedCard = -1;
        }

        /// <summary>
        /// A first pick is stored and tinted. Picking the same card again unselects it. A different
        /// second pick un-tints the first, tries the match and clears the selection whether or not
        /// the match succeeds.
        /// </summary>
        private void Select(int id)
        {
            Core.Instance.dialogueManager.DialogueEvent.Invoke("selected_tile");
            if (this.selectedCard1 == -1 && id != this.selectedCard1)
            {
                this.selectedCard1 = id;
                this.cards[id].GetComponent<SpriteRenderer>().color = this.COLOR_SELECTED;
                return;
            }
            if (this.selectedCard1 != -1 && id == this.selectedCard1)
            {
                this.Unselect();
                return;
            }
            this.cards[this.selectedCard1].GetComponent<SpriteRenderer>().color = Color.white;
            int originId = this.selectedCard1;
            int targetId = id;
            this.TryMatch(originId, targetId);
            this.selectedCard1 = -1;
        }

        public void Unselect()
        {
            if (this.selectedCard1 != -1)
            {
                this.cards[this.selectedCard1].GetComponent<SpriteRenderer>().color = Color.white;
                this.selectedCard1 = -1;
            }
        }

        /// <summary>
        /// Each hidden chest is revealed only once: its slot is removed from the list when it pops.
        /// </summary>
        private int TryPopChestFor(int id)
        {
            if (this.hiddenChestSlots.Contains(id))
            {
                this.hiddenChestSlots.Remove(id);
                return this.chestType;
            }
            return -1;
        }

        private bool ContentIsChest(int content)
        {
            return content >= 1000;
        }

        /// <summary>
        /// Returns an empty array when either slot is empty, the contents differ or no route
        /// exists, and leaves the board unchanged. Contents are cleared before AfterDestroyRoutine
        /// so a hidden chest can take an emptied slot.
        /// </summary>
        public Direction[] TryMatch(int originId, int targetId)
        {
            Direction[] result = new Direction[0];
            int originContent = this.board.GetContent(originId);
            int targetContent = this.board.GetContent(targetId);
            if (originContent == -1 || targetContent == -1)
            {
                return result;
            }
            if (originContent != targetContent)
            {
                return result;
            }
            result = this.board.GetRoute(originId, targetId);
            if (result.Length > 0)
            {
                this.board.SetContent(originId, -1);
                this.DestroyCard(originId);
                this.board.SetContent(targetId, -1);
                this.DestroyCard(targetId);
                if (this.CardsMatched != null)
                {
                    this.CardsMatched(originId, targetId, originContent, result);
                }
                this.totalMatchedCount++;
                this.totalCardsDestroyedCount += 2;
                List<int> destroyedSlots = new List<int>();
                destroyedSlots.Add(originId);
                destroyedSlots.Add(targetId);
                this.AfterDestroyRoutine(destroyedSlots, originContent);
                // The line is drawn from the route even though both cards are already fading out.
                this.ShowLine(originId, result, base.GetComponent<LineRenderer>(), 1f);
            }
            return result;
        }

        /// <summary>
        /// For each emptied slot, places the chest content or -1 and creates a chest card when one
        /// pops. It marks still-empty slots as chainable so later routes can pass through them, and
        /// invalidates the cached move. It then decides between game over, keeping the move,
        /// searching again and reshuffling.
        /// </summary>
        private void AfterDestroyRoutine(List<int> destroyedSlots, int destroyedContent)
        {
            foreach (int slotId in destroyedSlots)
            {
                int content = this.TryPopChestFor(slotId);
                this.board.SetContent(slotId, content);
                // TryPopChestFor returns either chestType or -1, so only chest cards are created
                // here.
                if (content >= 0)
                {
                    this.CreateCard(slotId, content);
                }
                if (this.board.GetContent(slotId) < 0)
                {
                    this.board.SetChainable(slotId, true);
                }
                if (this.possibleMove != null)
                {
                    this.possibleMove.Invalidate(slotId);
                }
            }
            // The game ends when every counted card is gone, or as soon as the destroyed content
            // was a chest, whether it was matched or bombed.
            bool gameOver = false;
            if (this.totalCardsDestroyedCount >= this.totalPlayingCards)
            {
                gameOver = true;
            }
            else if (this.ContentIsChest(destroyedContent))
            {
                gameOver = true;
            }
            if (gameOver)
            {
                // The move and hint are cleared before EndGame so no hint outlives the round.
                this.possibleMove = null;
                if (this.hintState)
                {
                    this.hintState = false;
                    if (this.HintStateChanged != null)
                    {
                        this.HintStateChanged(this.hintState);
                    }
                }
                this.EndGame(this.chestType);
                return;
            }
            // A cached move that reports -1 after invalidation is stale: its glow is removed, the
            // hint is turned off and the move is dropped so a new one is searched below.
            if (this.possibleMove != null && this.possibleMove.Contains(-1))
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Onet board : Match interfere possible move, will try to search for possible move");
                }
                if (this.possibleMove.originId > 0)
                {
                    this.RemoveGlow(this.possibleMove.originId);
                }
                if (this.possibleMove.targetId > 0)
                {
                    this.RemoveGlow(this.possibleMove.targetId);
                }
                this.hintState = false;
                if (this.HintStateChanged != null)
                {
                    this.HintStateChanged(this.hintState);
                }
                this.possibleMove = null;
            }
            // The cached move is still valid, so no search is needed.
            if (this.possibleMove != null)
            {
                return;
            }
            this.possibleMove = this.board.GetFirstPossibleMove();
            if (this.possibleMove == null)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Got no possible Move, will try to shuffle");
                }
                // No move on the current layout, so up to 100 shuffles are tried. If all fail the
                // board is left as it is, with possibleMove null.
                this.possibleMove = this.ShuffleToPossibleMove();
                if (this.possibleMove == null)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.LogWarning("Onet Board : WARNING!! No possible move after shuffle");
                    }
                    return;
                }
                // After a shuffle each card keeps its slot but shows its new content and pulses to
                // half size and back over one second. Every content key must have a card in cards.
                foreach (KeyValuePair<int, int> slot in this.board.GetContentsCopy())
                {
                    int value = slot.Value;
                    GameObject card = this.cards[slot.Key];
                    card.GetComponent<SpriteRenderer>().sprite = this.sprites[this.spriteNames[value]];
                    this.StartCoroutine(this.PulseCard(card, 0.5f, 1f));
                }
                Dictionary<int, int> currentContents = this.board.GetContentsCopy();
                List<int> ids = new List<int>(currentContents.Keys);
                // Hidden chests are re-picked among the new non-chest slots, keeping the same
                // count. Chest cards are excluded so no chest is hidden under another chest.
                ids.RemoveAll((int id) => this.ContentIsChest(currentContents[id]));
                int hiddenChestCount = this.hiddenChestSlots.Count;
                this.hiddenChestSlots = this.RandomFromList(ids, hiddenChestCount);
            }
        }

        /// <summary>
        /// Shuffles a copy of the contents and checks it, writing it into the board only when a
        /// move exists. On failure the board is unchanged and null is returned.
        /// </summary>
        public Move ShuffleToPossibleMove(int maxShuffleTimes = 100)
        {
            int i = 0;
            bool found = false;
            Move newMove = null;
            while (!found && i < maxShuffleTimes)
            {
                Dictionary<int, int> newSlot = Board.Shuffle(this.board.GetContentsCopy(), 1);
                i++;
                newMove = Board.GetFirstPossibleMove(newSlot, this.board.GetPath(), this.board.TurnsLimit);
                if (newMove != null)
                {
                    found = true;
                    foreach (KeyValuePair<int, int> slot in newSlot)
                    {
                        this.board.SetContent(slot.Key, slot.Value);
                    }
                }
            }
            return newMove;
        }

        /// <summary>
        /// Builds a polyline starting at the origin's card centre, with one more point per
        /// direction, each found from the previous slot by board.GetDirection; three directions
        /// give four points. Order 2001 draws it above glows (2000) and cards (1000 + id).
        /// </summary>
        private void ShowLine(int originId, Direction[] directions, LineRenderer lineRenderer, float duration)
        {
            Vector3[] points = new Vector3[directions.Length + 1];
            int index = 0;
            points[index] = this.CenterOfSlot(this.slotPositions[originId]);
            int blockPosition = originId;
            foreach (Direction direction in directions)
            {
                index++;
                blockPosition = this.board.GetDirection(blockPosition, direction);
                Vector3 nextPoint = this.CenterOfSlot(this.slotPositions[blockPosition]);
                points[index] = nextPoint;
            }
            lineRenderer.positionCount = points.Length;
            lineRenderer.SetPositions(points);
            lineRenderer.sortingOrder = 2001;
            // Stops any running fade so two coroutines never write to the same LineRenderer
            // colours.
            if (this.lineAnimationCoroutine != null)
            {
                this.StopCoroutine(this.lineAnimationCoroutine);
            }
            this.lineAnimationCoroutine = this.StartCoroutine(this.AnimateLine(lineRenderer, duration));
        }

        private Vector3 CenterOfSlot(Vector3 slotPosition)
        {
            return new Vector3(slotPosition.x + this.cardCenterXCorrection, slotPosition.y + this.cardCenterYCorrection, slotPosition.z);
        }

        /// <summary>
        /// Shrinks the card to zero and fades it to clear over duration, stepping about every 0.01
        /// s. Lerp clamps t, so overshooting the last step ends exactly at zero and clear before
        /// action runs.
        /// </summary>
        private IEnumerator DiveDownCard(GameObject go, float duration, UnityEngine.Events.UnityAction action = null)
        {
            float startTime = Time.time;
            Vector3 originalScale = go.transform.localScale;
            Vector3 targetScale = default(Vector3);
            targetScale = new Vector3(0f, 0f, 0f);
            SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
            Color originalColor = spriteRenderer.color;
            Color targetColor = Color.clear;
            bool repeatFlag = true;
            while (repeatFlag)
            {
                float passedTime = Time.time - startTime;
                float t = passedTime / duration;
                go.transform.localScale = Vector3.Lerp(originalScale, targetScale, t);
                spriteRenderer.color = Color.Lerp(originalColor, targetColor, t);
                if (t >= 1f)
                {
                    repeatFlag = false;
                }
                yield return new WaitForSeconds(0.01f);
            }
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Grows to full scale and fades from clear to white over duration. The colour always
        /// starts from clear, whatever the card's current colour.
        /// </summary>
        private IEnumerator SwimUpCard(GameObject go, float duration, UnityEngine.Events.UnityAction action = null)
        {
            float startTime = Time.time;
            Vector3 originalScale = go.transform.localScale;
            Vector3 targetScale = default(Vector3);
            targetScale = new Vector3(1f, 1f, 1f);
            SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
            Color originalColor = Color.clear;
            Color targetColor = Color.white;
            bool repeatFlag = true;
            while (repeatFlag)
            {
                float passedTime = Time.time - startTime;
                float t = passedTime / duration;
                go.transform.localScale = Vector3.Lerp(originalScale, targetScale, t);
                spriteRenderer.color = Color.Lerp(originalColor, targetColor, t);
                if (t >= 1f)
                {
                    repeatFlag = false;
                }
                yield return new WaitForSeconds(0.01f);
            }
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Five equal phases: with duration 1, each lasts 0.2 s. The start fades in, then the end
        /// fades in, both hold, the start fades out and the end fades out. The last frame has t4 of
        /// at least 1, so the line ends fully transparent.
        /// </summary>
        private IEnumerator AnimateLine(LineRenderer lineRenderer, float duration)
        {
            float startTime = Time.time;
            Color opaq = new Color(1f, 1f, 1f, 1f);
            Color trans = new Color(1f, 1f, 1f, 0f);
            bool repeatFlag = true;
            while (repeatFlag)
            {
                float passedTime = Time.time - startTime;
                float phaseDuration = duration / 5f;
                if (passedTime < phaseDuration)
                {
                    float t = passedTime / phaseDuration;
                    lineRenderer.startColor = Color.Lerp(trans, opaq, t);
                    lineRenderer.endColor = trans;
                }
                else if (passedTime < phaseDuration * 2f)
                {
                    float t2 = (passedTime - phaseDuration) / phaseDuration;
                    lineRenderer.startColor = opaq;
                    lineRenderer.endColor = Color.Lerp(trans, opaq, t2);
                }
                else if (passedTime < phaseDuration * 3f)
                {
                    lineRenderer.startColor = opaq;
                    lineRenderer.endColor = opaq;
                }
                else if (passedTime < phaseDuration * 4f)
                {
                    float t3 = (passedTime - phaseDuration * 3f) / phaseDuration;
                    lineRenderer.startColor = Color.Lerp(opaq, trans, t3);
                    lineRenderer.endColor = opaq;
                }
                else
                {
                    float t4 = (passedTime - phaseDuration * 4f) / phaseDuration;
                    lineRenderer.startColor = trans;
                    lineRenderer.endColor = Color.Lerp(opaq, trans, t4);
                }
                if (passedTime >= duration)
                {
                    repeatFlag = false;
                }
                yield return null;
            }
        }

        /// <summary>
        /// PingPong over half the period gives t going 0 to 1 to 0 once per period. It stops after
        /// repeat periods, or when the card is destroyed; with repeat of zero or less only
        /// destruction stops it.
        /// </summary>
        private IEnumerator PulseCard(GameObject card, float scale, float pulsePeriod, int repeat = 1)
        {
            float startTime = Time.time;
            Vector3 originalScale = card.transform.localScale;
            Vector3 targetScale = Vector3.Scale(originalScale, new Vector3(scale, scale, 1f));
            bool repeatFlag = true;
            while (card != null && repeatFlag)
            {
                float passedTime = Time.time - startTime;
                float t = Mathf.PingPong(passedTime, pulsePeriod / 2f) / (pulsePeriod / 2f);
                card.transform.localScale = Vector3.Lerp(originalScale, targetScale, t);
                if (repeat > 0 && passedTime / pulsePeriod > (float)repeat)
                {
                    repeatFlag = false;
                }
                yield return null;
            }
        }

        public bool IsHintShowing()
        {
            return this.hintState;
        }

        /// <summary>
        /// The line is replayed on every call, but the glows and HintStateChanged happen only when
        /// the hint is not already showing.
        /// </summary>
        public void ShowHint()
        {
            if (this.possibleMove == null)
            {
                Debug.LogWarning("Show Hint ignored, reason : no possible move");
                return;
            }
            this.ShowLine(this.possibleMove.originId, this.possibleMove.directions, base.GetComponent<LineRenderer>(), 1f);
            if (this.hintState)
            {
                Debug.Log("OnetGameController : Using Show Hint while the hint is already showing");
                return;
            }
            this.AddGlow(this.possibleMove.originId);
            this.AddGlow(this.possibleMove.targetId);
            this.hintState = true;
            if (this.HintStateChanged != null)
            {
                this.HintStateChanged(this.hintState);
            }
        }

        /// <summary>
        /// Adds a tinted glow child above the card at its visual centre; a card that already has
        /// one, or an id with no card, is left alone.
        /// </summary>
        public void AddGlow(int id)
        {
            if (!this.cards.ContainsKey(id))
            {
                Debug.LogWarning("AddGlow : card does not exist, id : " + id);
                return;
            }
            GameObject card = this.cards[id];
            if (card.transform.Find(this.glowName) != null)
            {
                return;
            }
            GameObject glow = new GameObject();
            glow.name = this.glowName;
            SpriteRenderer spriteRenderer = glow.AddComponent(typeof(SpriteRenderer)) as SpriteRenderer;
            spriteRenderer.sprite = this.spriteHighlightGlow;
            spriteRenderer.sortingOrder = 2000;
            spriteRenderer.color = this.COLOR_GLOW;
            glow.transform.SetParent(card.transform, false);
            glow.transform.localPosition = new Vector3(this.cardCenterXCorrection, this.cardCenterYCorrection, 0f);
            this.StartCoroutine(this.AnimateGlow(glow, card, 1.05f, 1f));
        }

        /// <summary>
        /// Reads the parent's scale each frame, so the glow follows the card as it grows or
        /// shrinks. It ends once the glow is destroyed, directly or along with its parent card.
        /// </summary>
        private IEnumerator AnimateGlow(GameObject glow, GameObject parent, float scale, float pulsePeriod)
        {
            float startTime = Time.time;
            while (glow != null)
            {
                float passedTime = Time.time - startTime;
                float t = Mathf.PingPong(passedTime, pulsePeriod / 2f) / (pulsePeriod / 2f);
                Vector3 originalScale = parent.transform.localScale;
                Vector3 targetScale = Vector3.Scale(originalScale, new Vector3(scale, scale, 1f));
                glow.transform.localScale = Vector3.Lerp(originalScale, targetScale, t);
                yield return null;
            }
        }

        public void RemoveGlow(int id)
        {
            if (!this.cards.ContainsKey(id))
            {
                return;
            }
            GameObject card = this.cards[id];
            Transform glowTransform = card.transform.Find(this.glowName);
            if (glowTransform != null)
            {
                GameObject glow = glowTransform.gameObject;
                if (glow != null)
                {
                    UnityEngine.Object.Destroy(glow);
                }
            }
        }

        public bool IsBombEnabling()
        {
            return this.bombState;
        }

        /// <summary>
        /// Only stores the flag and raises the event; Update reads the flag when the next release
        /// acts.
        /// </summary>
        public void SetBombEnabled(bool state)
        {
            this.bombState = state;
            if (this.BombStateChanged != null)
            {
                this.BombStateChanged(state);
            }
        }

        /// <summary>
        /// Returns null, with a warning, for an empty slot.
        /// </summary>
        public List<int> TryBombCard(int cardId)
        {
            int content = this.board.GetContent(cardId);
            if (content > -1)
            {
                return this.TryBombContent(content);
            }
            Debug.LogWarning("Bomb slotId : " + cardId + " but it has no content");
            return null;
        }

        /// <summary>
        /// Removes every card holding this content, but only when their count is positive and even.
        /// Four matching cards are all destroyed and add 4 to both counters; an odd count returns
        /// null and changes nothing.
        /// </summary>
        public List<int> TryBombContent(int content)
        {
            List<int> destroyedSlots = new List<int>();
            foreach (KeyValuePair<int, int> slot in this.board.GetContentsCopy())
            {
                if (slot.Value == content)
                {
                    destroyedSlots.Add(slot.Key);
                }
            }
            if (destroyedSlots.Count > 0 && destroyedSlots.Count % 2 == 0)
            {
                foreach (int slotId in destroyedSlots)
                {
                    this.board.SetContent(slotId, -1);
                    this.DestroyCard(slotId);
                }
                if (this.CardsBombed != null)
                {
                    this.CardsBombed(destroyedSlots, content);
                }
                this.totalBombedCount += destroyedSlots.Count;
                this.totalCardsDestroyedCount += destroyedSlots.Count;
                this.AfterDestroyRoutine(destroyedSlots, content);
                return destroyedSlots;
            }
            return null;
        }

        /// <summary>
        /// Clearing ready makes Update ignore all later input.
        /// </summary>
        public void EndGame(int chestType)
        {
            this.isGameReady = false;
            if (this.GameEnded != null)
            {
                this.GameEnded(chestType);
            }
        }

        public GameObject GetCard(int cardNumber)
        {
            // Throws KeyNotFoundException for a slot with no card.
            return this.cards[cardNumber];
        }
    }
}
