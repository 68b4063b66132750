/*
 * Sets up and runs one solitaire round. Awake fills a sprite dictionary keyed by name and picks a
 * level. Start reads the JSON layouts and initializes the field and draw controllers, which both
 * reach back into this object for prefabs, sprites and counters. Taps on cardContainer go through
 * onCardTouch to either a draw or a solve attempt, and DrawController calls CheckForLevelComplete
 * when a solve animation ends. Combo and solved counts sit behind properties whose setters refresh
 * the localized labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lean.Localization;
using TMPro;
using TouchScript.Gestures;
using UnityEngine;

public class SolitaireSceneController : MonoBehaviour
{
    public GameObject cardContainer;
    public GameObject prefabCard, prefabSandCard, prefabWaterCard, prefabStoneCard, prefabWoodCard, brokenStoneObject, waterParticle;
    public TextMeshProUGUI comboText,cardSolvedText;
    public DrawController drawController;
    public FieldCardController fieldCardContainer;
    public CanvasGroup endButton;
    private TapGesture tapGesture;
    public Dictionary<string, Sprite> solitaireAtlas;
    public int currentLevel;

    public bool undoEnable;
    /// <summary>
    /// Change these through the properties so the labels stay current.
    /// </summary>
    private int comboCount, cardSolvedCount;
    private List<string> cardVariant = new List<string>{
        "Spade",
        "Club",
        "Love",
        "Diamond"
    };
    private bool helperUsed;
    private GameObject tutorialPlayfieldHighlight;

    private void Awake() {
        // Core is initialized first because the dialogue check below uses it.
        Singleton<Core>.Instance.Init();
        
        solitaireAtlas = new Dictionary<string, Sprite>();
        Sprite[] sprites = Resources.LoadAll<Sprite>("SolitaireScene/SolitaireScreen");
        foreach(Sprite spr in sprites) {
            // Dictionary.Add throws if two sprites share a name.
            solitaireAtlas.Add(spr.name, spr);
        }
        Array.Clear(sprites, 0, sprites.Length);
        comboCount = 0; cardSolvedCount = 0;

        // Integer Range excludes 21, giving levels 1 to 20.
        currentLevel = UnityEngine.Random.Range(1,21);
        // enforce in case user exit out without playing the tutorial
        if (!Singleton<Core>.Instance.dialogueManager.IsDialogueShown(14)) {
            currentLevel = 3;    
        }
    }

    void Start()
    {
        SolitaireLayouts solitaireLayouts = JsonUtility.FromJson<SolitaireLayouts>(Resources.Load<TextAsset>("JSONs/SolitaireLeveling").text);
        // Layouts are zero-based, so level 1 reads index 0.
        fieldCardContainer.InitFieldCard(solitaireLayouts.layouts[currentLevel-1]);
        // Each round gets twenty draws and ten undos.
        drawController.InitDrawCardController(20, 10);
        UpdateText();
        Singleton<Core>.Instance.messageBus.Send("SOLITAIRE_PLAY", null);

        Singleton<Core>.Instance.dialogueManager.CheckForAvailableTutorial();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape pauses only when input is not blocked and no window is open.
        if (!Singleton<Core>.Instance.blockInput && (Input.GetKeyDown(KeyCode.Escape)) && Singleton<Core>.Instance.windowManager.currentActiveWindow == null) {
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WPauseGame");
        }
    }

    void OnEnable() {
        tapGesture = cardContainer.GetComponent<TapGesture>();
        tapGesture.Tapped += onCardTouch;

        Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
    }

    void OnDisable() {
        // Unsubscribing is skipped while Core.isQuitting is set.
        if (Core.isQuitting) return;

        tapGesture.Tapped -= onCardTouch;

        Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
    }

    public void UpdateText() {
        comboText.text = String.Format(LeanLocalization.GetTranslationText("combo_with_value"), ComboCount);
        cardSolvedText.text = String.Format(LeanLocalization.GetTranslationText("cardsolved_with_value"), cardSolvedCount);
    }

    private void OnCardMove(System.Object sender, EventArgs e) {
    }

    private void onCardTouch(System.Object sender, EventArgs e) {
        var hitData = (sender as TapGesture).GetScreenPositionHitData();
        // Taps that hit no 2D collider are ignored; any collider that is hit is expected to carry
        // a CardObject.
        var col = hitData.RaycastHit2D.collider;

        if (col == null) {
            return;
        }

        GameObject tappedCard = col.gameObject;
        undoEnable = true; //reenable undo
        SoundManager.PlaySFX("card_clicked");
        if (tappedCard.GetComponent<CardObject>().type == CardObject.Type.DrawSlot) {
            drawController.drawCard();
        } else if (fieldCardContainer.CheckIfCardSolvable(tappedCard.GetComponent<CardObject>())) {
            // If the solved count equals the field's card count after this solve, input is blocked
            // during the final animation; CheckForLevelComplete lifts the block.
            if (cardSolvedCount == fieldCardContainer.cards.Count) {
                Singleton<Core>.Instance.blockInput = true;
            }
        }
    }

    public void CheckForLevelComplete() {
        // Runs after each solve animation, and the win only goes through once the solved count
        // matches the number of field cards.
        if (cardSolvedCount == fieldCardContainer.cards.Count) {
            Singleton<Core>.Instance.blockInput = false;
            Singleton<Core>.Instance.achievementsManager.IncreaseCounter(AchievementID.SolitaireMania, 1);
            Singleton<Core>.Instance.messageBus.Send("SOLITAIRE_WIN", cardSolvedCount, comboCount);
            Singleton<Core>.Instance.windowManager.ShowWindow("Solitaire/WLevelComplete", new SolitaireCompleteData {
                solve = cardSolvedCount,
                combo = comboCount
            });
        }
    }

    public void OnButtonClicked(String btnName) {
        SoundManager.PlaySFX("button_click");
        switch (btnName) {
            case "pause_button":
                Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WPauseGame");
                break;
            case "undo_button":
                // Undo is ignored until undoEnable is set, which each card tap does.
                if (!undoEnable) {
                    return;
                }
                drawController.undo();
                break;
            case "end_game":
                LevelFailed();
                break;
            default:
                break;
        }
    }

    public void LevelFailed() {
        Singleton<Core>.Instance.windowManager.ShowWindow("Solitaire/WLevelFailed", new SolitaireCompleteData {
            solve = cardSolvedCount,
            combo = comboCount
        });
    }

    public void showEndGameButton() {
        // The button takes raycasts only after the fade ends; hideEndGameButton clears both at
        // once.
        endButton.DOFade(1f, 0.5f).OnComplete(()=>{
            endButton.blocksRaycasts = true;
        });
    }

    public void hideEndGameButton() {
        endButton.alpha = 0f;
        endButton.blocksRaycasts = false;
    }

    public string getRandomCardVariant() {
        // Returns a suit prefix such as Love_; callers append a number to form an atlas key like
        // Love_7.
        return cardVariant[UnityEngine.Random.Range(0, cardVariant.Count)] + "_";
    }

    /// <summary>
    /// drawCard resets the combo through this setter.
    /// </summary>
    public int ComboCount {
        get {
            return comboCount;
        } set {
            comboCount = value;
            UpdateText();
        }
    }

    public int CardSolvedCount {
        get {
            return cardSolvedCount;
        } set {
            cardSolvedCount = value;
            UpdateText();
        }
    }

    private void OnDialogueActionTriggered(string action) {
        // Each action shows or removes a tutorial highlight, and only the latest instance is
        // tracked.
        if (action == "show_playfield") {
            tutorialPlayfieldHighlight = Instantiate(Resources.Load<GameObject>("SolitaireScene/Tutorial Playfield Highlight"));
        } else if (action == "hide_playfield") {
            Destroy(tutorialPlayfieldHighlight);
        }
    }
}
