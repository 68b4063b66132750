/*
 * Sets up and runs the match-3 scene's UI and its link to the dialogue/tutorial system. Awake
 * initialises the Core singleton and fills the localized mode and energy labels. Unity calls Awake
 * before OnEnable and Start, so Core is initialised before the dialogue listeners are attached and
 * before the play message and tutorial check. Escape or the pause button opens the pause window.
 * Dialogue events switch LevelManager.THIS.gameFieldUnblockable on and off and can release Core's
 * input block.
 */
using UnityEngine;
using Lean.Localization;
using TMPro;

public class Match3SceneController : MonoBehaviour {

    public TextMeshProUGUI modeText;
    public TextMeshProUGUI energyText;
    public M3TutorialManager m3TutManager;

    #region Match3LevelGeneration
    public static int[,] woodMatchableTilesPreset = new int[,]{
        { 5,  0,  4,  5,  3,  5,  4,  1,  0,  2},
        { 2,  2,  5,  1,  1,  5,  3,  2,  2,  3},
        { 4,  3,  3,  0,  4,  3,  4,  1,  0,  0},
        { 1,  4,  5,  3,  2,  5,  1,  4,  2,  0},
        { 2,  2,  4,  2,  5,  0,  0,  2,  4,  5},
        { 2,  5,  5,  1,  4,  1,  5,  0,  2,  4},
        { 5,  1,  2,  3,  5,  5,  2,  1,  4,  3},
        { 1,  5,  5,  3,  1,  3,  5,  2,  1,  3}
    };

    #endregion
    private void Awake()
    {
        // Runs before anything else in this class reads Core members; OnEnable and Start on this
        // component only run after Awake has finished.
        Singleton<Core>.Instance.Init();

        // The lookup key is the enum name of the current mode plus " Mode", passed through
        // Utilities.TitleCaseToSnakeCase.
        modeText.text = LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(Core.M3GameMode.ToString() + " Mode"));
        energyText.SetText(LeanLocalization.GetTranslationText("energy") + ":");
    }
    void OnEnable()
    {
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.AddListener(OnDialogueEventTriggered);
        Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);
    }
    private void OnDisable()
    {
        // Once Core.isQuitting is set, the listeners are left attached so the Core singleton is
        // not touched during shutdown.
        if (Core.isQuitting) return;

        // Removes the same method groups added in OnEnable, so disable/enable cycles do not stack
        // duplicate listeners.
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.RemoveListener(OnDialogueEventTriggered);
        Singleton<Core>.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
    }
    /// <summary>
    /// Only Drop and Material modes send a play message; other modes send nothing but still trigger
    /// the tutorial check.
    /// </summary>
    void Start()
    {
        // Send to funnel
        if (Core.M3GameMode == Match3Mode.Drop)
            Singleton<Core>.Instance.messageBus.Send("MATCH3_COIN_PLAY");
        else if (Core.M3GameMode == Match3Mode.Material)
            Singleton<Core>.Instance.messageBus.Send("MATCH3_MATERIAL_PLAY");

        Singleton<Core>.Instance.dialogueManager.CheckForAvailableTutorial();
    }
    void Update()
    {
        // Escape pauses only when input is not blocked and no window is open. With a window open,
        // WindowManager.Update uses Escape to close that window instead.
        if(!Singleton<Core>.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) && Singleton<Core>.Instance.windowManager.currentActiveWindow == null)
        {
            PauseGame();
        }
    }

    public void OnButtonClick(string btnName)
    {
        // The click sound plays for every name, including names that match no case.
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "pause":
                PauseGame();
                break;
            case "info":
                Singleton<Core>.Instance.windowManager.ShowWindow("M3/WBoosterInfo");
                break;
        }
    }

    // Show window pause game when playing game
    public void PauseGame()
    {
        Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WPauseGame");
    }


    void OnDialogueEventTriggered(string evt)
    {
        if(evt.Equals("items_matched"))
        {
            // "items_matched" clears the flag that "make_a_match" sets.
            LevelManager.THIS.gameFieldUnblockable = false;
        }
    }

    void OnDialogueActionTriggered(string action)
    {
        if(action == "make_a_match")
        {
            // Starts the combine check as a coroutine on this component, so it stops if this
            // object is disabled.
            StartCoroutine(AI.THIS.CheckPossibleCombines(true));
            m3TutManager.CheckNewTarget();
            LevelManager.THIS.gameFieldUnblockable = true;
        }
        else if(action == "unblock")
        {
            // Clears Core's unblockable objects and lifts the input block that both this Update
            // and WindowManager.Update check.
            Singleton<Core>.Instance.ClearUnblockableObjects();
            Singleton<Core>.Instance.blockInput = false;
        }
    }
}
