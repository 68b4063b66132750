/*
 * Runs tutorial and scripted dialogue popups from table data. An event row in DialogueEventData
 * gives a start and end into the DialogueData rows, and currentDialogueId and
 * currentDialogueCounter track the event and the step within it. The int ShowDialogue overload
 * reads a row, splits its button entries into captions and action lists, places the pointing arrow
 * and click-through objects, then hands off to the text overload that fills and animates the
 * panel. Clicks go through OnButtonClick and ExecuteAction, which fire DialogueActionEvent for
 * each action and then jump with GoToDialogue or advance with NextDialogue. NextDialogue ends the
 * event, hides the panel to wait for a DialogueEvent trigger, or shows the next step.
 * currentDialogueId is -1 when idle and Int32.MaxValue for free text not tied to a row.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System.Text.RegularExpressions;
using Google2u;
using UnityEngine.SceneManagement;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Non-generic subclass of UnityEvent&lt;string&gt;, so the event can be declared as a
    /// serialized field and also created with new in Awake.
    /// </summary>
    public class UnityEventString : UnityEvent<string> { }

    /// <summary>
    /// Signature of DialogueShowed. SetDialogShowed raises it with the event row index that was
    /// just marked as shown.
    /// </summary>
    public delegate void DialogueShownEventHandler(object sender, int dialogueId);

    /// <summary>
    /// Direction the arrow points toward its target. ShowArrow places the arrow on the opposite
    /// side of the target, so RIGHT sits left of the target and points right. AUTO is resolved by
    /// GetArrowAutoPosition.
    /// </summary>
    public enum DialogueArrow
    {
        AUTO,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    public Transform charTransform;
    public TextMeshProUGUI charNameText;
    public TextMeshProUGUI textboxText;
    public Transform textboxBG;
    public RectTransform textbox;
    public RectTransform charBG;
    public RectTransform buttonsPanel;
    public Button firstButton;
    public Button secondButton;
    public TextMeshProUGUI firstButtonText;
    public TextMeshProUGUI secondButtonText;
    public GameObject arrow;
    public UnityEngine.UI.Image characterImg;
    public Button skipButton;

    /// <summary>
    /// The "Container" child looked up in Awake. This is the panel that is shown, scaled and
    /// positioned, not this component's own transform.
    /// </summary>
    private RectTransform rectTransform;

    public CharacterID currentCharacterId;
    /// <summary>
    /// -1 when idle, Int32.MaxValue while free text is shown, otherwise an index into
    /// DialogueEventData rows.
    /// </summary>
    public int currentDialogueId;
    /// <summary>
    /// Step offset from the event's _DialogueStart. The row displayed is DialogueData index
    /// _DialogueStart + counter - 1.
    /// </summary>
    public int currentDialogueCounter;
    /// <summary>
    /// Actions for each button. "action:" entries are stored with the prefix removed, and "goto:N"
    /// entries are kept whole so ExecuteAction can recognise them.
    /// </summary>
    public List<string> firstButtonActions;
    public List<string> secondButtonActions;
    /// <summary>
    /// Records whether the textbox, character background and button panel are currently mirrored.
    /// ShowDialogue flips their x positions only when the requested facing differs from this.
    /// </summary>
    private bool flippedDisplay;

    public event DialogueShownEventHandler DialogueShowed; // event fires when dialogue is shown to the player

    public Action OnDialogueStart; // event invoked when a tutorial dialogue from words is displayed
    public Action OnDialogueEnd; // event invoked when the whole dialogue from words is ended

    // Event triggers ________________________________________________________________________________________
    public UnityEventString DialogueEvent; // Invoke at DialogueEvent.Invoke("string here") for other script that dealing dialogue trigger. The String is Event ID.
    public UnityEventString DialogueActionEvent; // Event invoke(it call ActionManager.ButtonActions(...)) for invoke("action1;action2,action3...")
    // _______________________________________________________________________________________________________

    public bool IsShowing { get { return currentDialogueId >= 0; } }

    private void Awake()
    {
        // Starts idle: arrow, skip button, second button and the container are hidden, and the ids
        // are -1.
        arrow.SetActive(false);
        skipButton.gameObject.SetActive(false);
        secondButton.gameObject.SetActive(false);

        currentCharacterId = CharacterID.None;
        currentDialogueId = -1;
        currentDialogueCounter = -1;

        // Replaces any text reference set in the inspector with the TextMeshProUGUI on each
        // button's "Text" child.
        firstButtonText = firstButton.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        secondButtonText = secondButton.transform.Find("Text").GetComponent<TextMeshProUGUI>();

        if (DialogueEvent == null) DialogueEvent = new UnityEventString();
        if (DialogueActionEvent == null) DialogueActionEvent = new UnityEventString();
        // Routes strings sent through DialogueEvent into OnDialogueEventTriggered, which can
        // resume or hide a waiting step.
        DialogueEvent.AddListener(OnDialogueEventTriggered);

        rectTransform = transform.Find("Container").GetComponent<RectTransform>();
        rectTransform.gameObject.SetActive(false);
        flippedDisplay = false;
        // Unsubscribed again in OnDestroy, so a destroyed manager is not called on later scene
        // changes.
        SceneManager.activeSceneChanged += SceneChangedHandler;
    }

    private void SceneChangedHandler(Scene oriScene, Scene targetScene)
    {
        HideArrow(); // hide arrow if player leave to other place
    }

    private void OnDestroy()
    {
        SceneManager.activeSceneChanged -= SceneChangedHandler;
    }

    //check if dialogue that can shown automatically
    public bool CheckForAvailableTutorial(bool force = false)
    {
        // check if tutorials not blocked
        if (!Elvevan.HM4.Settings.showTutorials)
        {
            return false;
        }

        // dialogue is already shown to the player
        if (currentDialogueId >= 0 || currentDialogueId == Int32.MaxValue)
        {
            return false;
        }

        // Rows are checked in table order. The first one whose requirements pass and which is not
        // yet shown (or any row when forced) is started at step 0.
        foreach (var item in DialogueEventData.Instance.Rows)
        {
            bool requirementsMet = Utilities.CheckRequirements(item._Requirement);

            if (SaveManager.playerData.dialogueShowed[item._Id] && !force) // check if dialogue is already shown
            {
                requirementsMet = false;
            }

            if (requirementsMet)
            {
                // force is passed on, so ShowDialogue's own already-shown check is bypassed as
                // well.
                ShowDialogue(item._Id, 0, force);
                return true; // Do not show more than one dialogue at the same time
            }
        }

        return false;
    }

    public bool ShowDialogueIfMetRequirement(DialogueID id, bool onlyReturnResult = false)
    {
        // check if tutorials not blocked
        if (!Elvevan.HM4.Settings.showTutorials)
        {
            return false;
        }

        // dialogue is already shown to the player
        if (currentDialogueId >= 0 || currentDialogueId == Int32.MaxValue)
        {
            return false;
        }

        // The enum value is used directly as the row index.
        DialogueEventDataRow data = DialogueEventData.Instance.Rows[(int) id];

        // Works on a copy, so removing the "CHECK_FROM_CODE" entry does not change the shared row
        // data. Only this path drops that entry before evaluating.
        List<string> requirements = Utilities.DeepCopy(data._Requirement);

        requirements.Remove("CHECK_FROM_CODE");
        bool requirementsMet = Utilities.CheckRequirements(requirements);

        if (SaveManager.playerData.dialogueShowed[data._Id])
        {
            requirementsMet = false;
        }

        // With onlyReturnResult a caller can test whether the dialogue would show without showing
        // it. The result still counts an already-shown dialogue as not met.
        if (requirementsMet && !onlyReturnResult)
        {
            ShowDialogue(data._Id);
        }

        return requirementsMet;
    }

    public void ShowDialogue(int dialogueId, int dialogueCounter = 0, bool force = false)
    {
        // A completed event is not shown again unless forced. NextDialogue, GoToDialogue and
        // trigger resumes always force.
        if (SaveManager.playerData.dialogueShowed[dialogueId] && !force)
        {
            return;
        }

        currentDialogueId = dialogueId;
        currentDialogueCounter = dialogueCounter;

        // Analytics
        if (dialogueCounter <= 0)
        {
            // A counter of 0 or below is reported as the start of the tutorial, and any later step
            // is reported as a step.
            Core.Instance.analyticsManager.TrackTutorialStart(DialogueEventData.Instance.Rows[currentDialogueId]._Events);
        }
        else
        {
            Core.Instance.analyticsManager.TrackTutorialStep(DialogueEventData.Instance.Rows[currentDialogueId]._Events, dialogueCounter);
        }

        if (OnDialogueStart != null) OnDialogueStart();

        // _DialogueStart is a 1-based row number. For example, a start of 10 and counter 2 give
        // 12, which reads index 11.
        int dialogueIdx = DialogueEventData.Instance.Rows[dialogueId]._DialogueStart + dialogueCounter;
        DialogueDataRow data = DialogueData.Instance.Rows[(dialogueIdx - 1)];

        // Rows whose type is neither "tutorial" nor "script" are skipped. currentDialogueId is
        // already set, so NextDialogue moves on by one step.
        if (!data._Type.Equals("tutorial", StringComparison.OrdinalIgnoreCase) &&
            !data._Type.Equals("script", StringComparison.OrdinalIgnoreCase))
        {
            NextDialogue();
            return;
        }

        string button1Label = string.Empty;
        string button2Label = string.Empty;
        // The lists can be null here after a free-text call that passed no action lists.
        if (firstButtonActions == null) firstButtonActions = new List<string>();
        if (secondButtonActions == null) secondButtonActions = new List<string>();

        firstButtonActions.Clear();
        secondButtonActions.Clear();

        // Entry prefixes work as follows: "label:" sets the caption, "action:" adds the stripped
        // action, "goto:" adds the whole entry, and any other text becomes the caption. A later
        // caption overwrites an earlier one.
        foreach (var label in data._Button_1)
        {
            if (label.StartsWith("label:"))
            {
                button1Label = label.Substring(label.IndexOf(":") + 1);
            }
            else if (label.StartsWith("action:"))
            {
                firstButtonActions.Add(label.Substring(label.IndexOf(":") + 1));
            }
            else if (label.StartsWith("goto:"))
            {
                firstButtonActions.Add(label);
            }
            else
            {
                button1Label = label;
            }
        }

        foreach (var label in data._Button_2)
        {
            if (label.StartsWith("label:"))
            {
                button2Label = label.Substring(label.IndexOf(":") + 1);
            }
            else if (label.StartsWith("action:"))
            {
                secondButtonActions.Add(label.Substring(label.IndexOf(":") + 1));
            }
            else if (label.StartsWith("goto:"))
            {
                secondButtonActions.Add(label);
            }
            else
            {
                button2Label = label;
            }
        }

        // The previous step's arrow is cleared even when this row has no arrow target.
        HideArrow();

        if (!string.IsNullOrEmpty(data._Arrow))
        {
            // GameObject.Find only finds active objects by name. A missing target throws, and the
            // rest of the display is not run.
            GameObject arrowTarget = GameObject.Find(data._Arrow);
            if (arrowTarget == null)
            {
                throw new Exception("Item not found for showing arrow. Item name: " + data._Arrow);
            }
            // Distance from the target's position to the arrow, never less than 0.5.
            float posOffset = 0.5f;

            RectTransform rt = arrowTarget.GetComponent<RectTransform>();
            if (rt != null)
            {
                DialogueArrow dialogueArrow = GetArrowAutoPosition(arrowTarget.transform.position);
                if (dialogueArrow == DialogueArrow.DOWN || dialogueArrow == DialogueArrow.UP)
                {
                    // UI size divided by 200. A height of 300 gives 1.5, and a height of 80 gives
                    // 0.4, which is raised to 0.5.
                    posOffset = rt.rect.height / 200;
                }
                else
                {
                    posOffset = rt.rect.width / 200;
                }
                posOffset = Mathf.Max(0.5f, posOffset);
            }

            // This is evaluated after the RectTransform case, so a BoxCollider2D's half world size
            // wins when both components exist.
            BoxCollider2D bc2d = arrowTarget.GetComponent<BoxCollider2D>();
            if (bc2d != null)
            {
                DialogueArrow dialogueArrow = GetArrowAutoPosition(arrowTarget.transform.position);
                if (dialogueArrow == DialogueArrow.DOWN || dialogueArrow == DialogueArrow.UP)
                {
                    posOffset = bc2d.bounds.size.y / 2;
                }
                else
                {
                    posOffset = bc2d.bounds.size.x / 2;
                }
                posOffset = Mathf.Max(0.5f, posOffset);
            }
            
            ShowArrow(arrowTarget.transform.position, DialogueArrow.AUTO, posOffset);
        }

        // Click-through objects from the previous step are cleared before this step's ones are
        // registered.
        Core.Instance.ClearUnblockableObjects();

        if (!string.IsNullOrEmpty(data._ForceClickObject))
        {
            // FindObjectsOfTypeAll also returns inactive objects and assets. Only matches active
            // in the hierarchy are made unblockable, and each of them is, not just the first.
            var uiElements = Resources.FindObjectsOfTypeAll<GameObject>().Where(obj => obj.name == data._ForceClickObject).ToList();
            foreach (var item in uiElements)
            {
                if (item.activeInHierarchy)
                {
                    Core.Instance.SetUnblockableObject(item);
                }
            }
        }

        if (DialogueEventData.Instance.Rows[dialogueId]._Skippable)
        {
            ShowSkipButton();
        }

        bool aboveWindow = data._AboveWindow;
        // Strips everything except ASCII letters, digits, spaces and tab or newline characters.
        // Spaces are turned into underscores before snake-casing, which forms the "dialog_button_"
        // localization key.
        Regex rex = new Regex("[^A-Za-z 0-9\n\t\r]+");
        string button1Trans = "dialog_button_" + Utilities.TitleCaseToSnakeCase(rex.Replace(button1Label, string.Empty).Replace(" ", "_"));
        string button2Trans = "dialog_button_" + Utilities.TitleCaseToSnakeCase(rex.Replace(button2Label, string.Empty).Replace(" ", "_"));

        // isCustomText is false, so the id and counter stay set and the action lists built above
        // are kept. They are passed back in as the same list objects.
        ShowDialogue(LeanLocalization.GetTranslationText("dialog_" + data._No), Utilities.ParseEnum<CharacterID>(data._Char), data._Expression, LeanLocalization.GetTranslationText(button1Trans), firstButtonActions, LeanLocalization.GetTranslationText(button2Trans), secondButtonActions, data._Position, aboveWindow, data._FlipDisplay, false);

        // Only the first "action:" appear trigger is fired when the step is displayed. Entries
        // without a colon act as wait triggers in NextDialogue and OnDialogueEventTriggered.
        string appearTrigger = data._AppearTrigger.FirstOrDefault(str => str.StartsWith("action:"));
        if (!string.IsNullOrEmpty(appearTrigger))
        {
            DialogueActionEvent.Invoke(appearTrigger.Substring(appearTrigger.IndexOf(':') + 1));
        }
    }

    public void ShowDialogue(DialogueID dialogueId, int dialogueCounter = 0, bool force = false)
    {
        ShowDialogue((int) dialogueId, dialogueCounter, force);
    }

    public void ShowDialogue(string text, CharacterID charId = CharacterID.Emma, string expression = null, string button1Label = "OK", List<string> button1Actions = null, string button2Label = "OK", List<string> button2Actions = null, Vector2 position = default(Vector2), bool aboveWindow = false, bool flipFacing = false, bool isCustomText = true)
    {
        // Game input stays blocked until EndDialogue. HideDialogue does not release it.
        Core.Instance.blockInput = true;
        // Starts at zero scale so the tween below can grow the panel to full size.
        rectTransform.localScale = Vector3.zero;
        rectTransform.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(text)) text = string.Empty;

        // Replaces the name placeholders with the player's and pet's saved names.
        text = text.Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);

        textboxText.SetText(text);

        if (expression != null) expression = expression.ToLower();

        // The portrait prefab is reloaded only when the character changes and is not None (0). The
        // prefab path uses the numeric character id.
        if (charId != currentCharacterId && charId != 0)
        {
            if (characterImg != null)
            {
                Destroy(characterImg.gameObject);
            }

            var obj = Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/dpbig_" + (int) charId), charTransform, false);
            characterImg = obj.GetComponent<UnityEngine.UI.Image>();
            characterImg.raycastTarget = false;
        }
        
        charNameText.SetText(LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(charId.ToString())));

        // Mirrors the x positions of the three panels only when the facing toggles. Applying it
        // twice would put them back.
        if (flipFacing != flippedDisplay)
        {
            textbox.anchoredPosition = new Vector2(-textbox.anchoredPosition.x, textbox.anchoredPosition.y);
            charBG.anchoredPosition = new Vector2(-charBG.anchoredPosition.x, charBG.anchoredPosition.y);
            buttonsPanel.anchoredPosition = new Vector2(-buttonsPanel.anchoredPosition.x, buttonsPanel.anchoredPosition.y);
        }

        if (flipFacing)
        {
            flippedDisplay = true;
            // The portrait and the textbox background always get opposite x scales.
            characterImg.transform.localScale = new Vector3(-1f, 1f, 1f); 
            textboxBG.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            flippedDisplay = false;
            characterImg.transform.localScale = new Vector3(1f, 1f, 1f); 
            textboxBG.localScale = new Vector3(-1f, 1f, 1f);
        }

        bool useDefaultExpression = (expression == null || expression.Equals("normal"));

        // A character of None hides the whole container, even though its text was just set.
        if (charId == 0) // None
        {
            rectTransform.gameObject.SetActive(false);
        }
        else
        {
            // The sprite key is "char big-char_<id>", with "_<expression>" added unless the
            // expression is null or "normal". For example, id 3 with "Happy" gives "char
            // big-char_3_happy".
            characterImg.sprite = Core.Instance.customerAtlas["char big-char_" + (int) charId + (useDefaultExpression ? string.Empty : ("_" + expression))];
            characterImg.SetNativeSize();
        }

        // An empty caption hides that button.
        if (string.IsNullOrEmpty(button1Label))
        {
            firstButton.gameObject.SetActive(false);
        }
        else
        {
            firstButton.gameObject.SetActive(true);
            firstButtonText.SetText(button1Label);
        }

        if (string.IsNullOrEmpty(button2Label))
        {
            secondButton.gameObject.SetActive(false);
        }
        else
        {
            secondButton.gameObject.SetActive(true);
            secondButtonText.SetText(button2Label);
        }

        // The fields take the caller's list references, which may be null. ExecuteAction treats
        // null as having no actions.
        firstButtonActions = button1Actions;
        secondButtonActions = button2Actions;

        rectTransform.anchoredPosition = position;

        // The last sibling is drawn above its siblings, and the first is drawn beneath them.
        if(aboveWindow)
        {
            transform.SetAsLastSibling();
        }
        else
        {
            transform.SetAsFirstSibling();
        }
        
        // Kills any running scale tween so it cannot fight the new one. SetUpdate(true) makes the
        // tween ignore time scale, so it also plays while the game is paused.
        DOTween.Kill(rectTransform, false);
        rectTransform.DOScale(1f, 0.2f).SetEase(Ease.OutSine).SetUpdate(true);

        currentCharacterId = charId;

        // Free text is marked with Int32.MaxValue. The clears act on the caller's lists
        // themselves, since the fields now refer to them. A click then reaches NextDialogue, which
        // ends it.
        if (isCustomText) // please set this at true if this is not dialogue from Game Words.
        {
            currentDialogueId = Int32.MaxValue;
            currentDialogueCounter = -1;
            if (firstButtonActions != null) firstButtonActions.Clear();
            if (secondButtonActions != null) secondButtonActions.Clear();
            HideArrow();
        }
    }

    public void HideDialogue()
    {
        // Hides the panel without touching the ids or the input block. NextDialogue and trigger
        // handling use this to wait between steps.
        rectTransform.gameObject.SetActive(false);
        HideArrow();
        HideSkipButton();
        Core.Instance.ClearUnblockableObjects();
    }

    public void EndDialogue()
    {
        // The range check excludes both -1 and Int32.MaxValue, so only table events are saved as
        // shown.
        if (currentDialogueId >= 0 && currentDialogueId < DialogueEventData.Instance.Rows.Count)
        {
            SetDialogShowed(currentDialogueId);
        }
        HideDialogue();
        Core.Instance.blockInput = false;
        currentDialogueId = -1;
        currentDialogueCounter = -1;
        // Listeners run after the ids are reset, so IsShowing is already false inside them.
        if (OnDialogueEnd != null) OnDialogueEnd();
    }

    public void NextDialogue()
    {
        // Because _DialogueStart is 1-based, start + counter is the 0-based index of the next row.
        // For example, with start 10 and counter 2 the current row is index 11 and dialogueNow is
        // 12.
        if (currentDialogueId >= 0 && currentDialogueId != Int32.MaxValue) // Dialogue showing from Game Words
        {
            int dialogueStart = DialogueEventData.Instance.Rows[currentDialogueId]._DialogueStart;
            int dialogueNow = dialogueStart + currentDialogueCounter;
            int dialogueEnd = DialogueEventData.Instance.Rows[currentDialogueId]._DialogueEnd;

            // _DialogueEnd acts as the 1-based number of the last row. Reaching it ends the event.
            if (dialogueNow >= dialogueEnd)
            {
                EndDialogue();
            }
            else if (DialogueData.Instance.Rows[dialogueNow]._AppearTrigger.Any(str => !str.Contains(":")))
            {
                // The next row has a wait trigger, which is an entry without a colon. The panel
                // hides until OnDialogueEventTriggered receives that string.
                HideDialogue();
            }
            else
            {
                ShowDialogue(currentDialogueId, dialogueNow - dialogueStart + 1, true);
            }
        }
        else
        {
            EndDialogue();
        }
    }

    public void GoToDialogue(int idx, bool relative = true)
    {
        // An absolute index is a row number. With a start of 10, "goto:12" becomes counter 2,
        // which displays index 11.
        if (!relative)
        {
            idx -= DialogueEventData.Instance.Rows[currentDialogueId]._DialogueStart;
        }        

        ShowDialogue(currentDialogueId, idx, true);
    }

    private void OnDialogueEventTriggered(string evt)
    {
        // Only table events react to triggers. Free text and the idle state ignore them.
        if (currentDialogueId >= 0 && currentDialogueId != Int32.MaxValue)
        {
            int dialogueStart = DialogueEventData.Instance.Rows[currentDialogueId]._DialogueStart;
            int dialogueNow = dialogueStart + currentDialogueCounter;

            string appearTrigger = DialogueData.Instance.Rows[dialogueNow]._AppearTrigger.FirstOrDefault(str => !str.Contains(":"));
            // A string matching the next row's wait trigger advances to that row.
            if (!string.IsNullOrEmpty(appearTrigger) && appearTrigger.Equals(evt))
            {
                ShowDialogue(currentDialogueId, dialogueNow - dialogueStart + 1, true);
            }

            // The hide check uses the current row (index dialogueNow - 1) and the values computed
            // before any advance above. A matching hide trigger ends the event on the last row, or
            // otherwise only hides the panel.
            string hideTrigger = DialogueData.Instance.Rows[dialogueNow - 1]._HideTrigger;
            if (!string.IsNullOrEmpty(hideTrigger) && hideTrigger.Equals(evt))
            {
                int dialogueEnd = DialogueEventData.Instance.Rows[currentDialogueId]._DialogueEnd;
                if (dialogueNow >= dialogueEnd)
                {
                    EndDialogue();
                }
                else
                {
                    HideDialogue();
                }
            }
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "button1":
                // Button names come from the UI wiring. Unknown names only play the click sound.
                ExecuteAction(firstButtonActions);
                break;

            case "button2":
                ExecuteAction(secondButtonActions);
                break;

            case "skip":
                // Analytics
                Core.Instance.analyticsManager.TrackTutorialSkip(DialogueEventData.Instance.Rows[currentDialogueId]._Events);

                {
                    // When skipping, the "action:" of the last row's first button is still fired,
                    // and the last such entry wins. EndDialogue then marks the event as shown.
                    int dialogueEnd = DialogueEventData.Instance.Rows[currentDialogueId]._DialogueEnd;
                    DialogueDataRow data = DialogueData.Instance.Rows[(dialogueEnd - 1)];
                    string actionName = null;

                    foreach (var label in data._Button_1)
                    {
                        if (label.StartsWith("action:"))
                        {
                            actionName = label.Substring(label.IndexOf(":") + 1);
                        }
                    }
                    if (!string.IsNullOrEmpty(actionName))
                    {
                        DialogueActionEvent.Invoke(actionName);
                    }
                }

                EndDialogue();
                break;
        }
    }

    public DialogueArrow GetArrowAutoPosition(Vector2 position)
    {
        DialogueArrow arrowDir;

        // Uses fixed world-coordinate bands. Horizontal extremes are checked before vertical ones,
        // and the centre falls back to the sign of x. For example, (-5, 3) gives LEFT, (1, -3)
        // gives DOWN, and (1, 1) gives RIGHT.
        if (position.x < -4f) arrowDir = DialogueArrow.LEFT;
        else if (position.x > 4f) arrowDir = DialogueArrow.RIGHT;
        else if (position.y < -2.5f) arrowDir = DialogueArrow.DOWN;
        else if (position.y > 2.5f) arrowDir = DialogueArrow.UP;
        else
        {
            if (position.x < 0f) arrowDir = DialogueArrow.LEFT;
            else arrowDir = DialogueArrow.RIGHT;
        }

        return arrowDir;
    }

    public void ShowArrow(Vector2 position, DialogueArrow arrowDir = DialogueArrow.AUTO, float posOffset = 0.5f)
    {
        if (arrowDir == DialogueArrow.AUTO)
        {
            arrowDir = GetArrowAutoPosition(position);
        }

        // Bob offset of 0.2 units toward the target, used by the looping tween.
        Vector3 anim = Vector3.zero;
        if(arrowDir == DialogueArrow.RIGHT)
        {
            arrow.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            arrow.transform.position = new Vector2(position.x - posOffset, position.y);
            anim.x = 0.2f;
        }
        else if(arrowDir == DialogueArrow.UP)
        {
            arrow.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            arrow.transform.position = new Vector2(position.x, position.y - posOffset);
            anim.y = 0.2f;
        }
        else if(arrowDir == DialogueArrow.LEFT)
        {
            arrow.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
            arrow.transform.position = new Vector2(position.x + posOffset, position.y);
            anim.x = -0.2f;
        }
        else if(arrowDir == DialogueArrow.DOWN)
        {
            arrow.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
            arrow.transform.position = new Vector2(position.x, position.y + posOffset);
            anim.y = -0.2f;
        }

        arrow.SetActive(true);

        // Kills the previous loop first, so tweens do not stack and the new loop starts from the
        // freshly set position.
        DOTween.Kill(arrow.transform);
        // Loops forever back and forth, ignoring time scale, until HideArrow kills it.
        arrow.transform.DOMove(arrow.transform.position + anim, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    public void HideArrow()
    {
        DOTween.Kill(arrow.transform);
        arrow.SetActive(false);
    }

    public void ShowSkipButton()
    {
        skipButton.gameObject.SetActive(true);
    }

    public void HideSkipButton()
    {
        skipButton.gameObject.SetActive(false);
    }

    public void SetDialogShowed(int dialogueId)
    {
        // The shown flag is saved to disk immediately.
        SaveManager.playerData.dialogueShowed[dialogueId] = true;
        SaveManager.SaveGame();

        if (DialogueShowed != null) DialogueShowed(this, dialogueId);

        // Analytics
        Core.Instance.analyticsManager.TrackTutorialComplete(currentDialogueId);
    }

    public void SetDialogShowed(DialogueID dialogueId)
    {
        SetDialogShowed((int) dialogueId);
    }

    public bool IsDialogueShown(int dialogueId)
    {
        return SaveManager.playerData.dialogueShowed[dialogueId];
    }

    public bool IsDialogueShown(DialogueID dialogueId)
    {
        // With tutorials turned off, this reports the dialogue as already shown, so callers treat
        // it as done. The int overload does not check this setting.
        if (!Elvevan.HM4.Settings.showTutorials)
        {
            return true;
        }

        return IsDialogueShown((int) dialogueId);
    }

    // use this function to check if Tutorial is showing.
    public bool IsAnyDialogueShowing()
    {
        // Also true while free text is shown, because its id is Int32.MaxValue.
        return currentDialogueId >= 0;
    }

    // use this function to check if Tutorial [index] is showing.
    public bool IsDialogueShowing(DialogueID id)
    {
        return currentDialogueId == (int) id;
    }

    public void ExecuteAction(List<string> actions)
    {
        // Stays -1 unless a goto entry is found. If several are present, the last one wins.
        int gotoDialogue = -1;

        if (actions != null)
        {
            foreach (string action in actions)
            {
                if (action.StartsWith("goto"))
                {
                    // Int32.Parse throws if the text after the colon is not an integer. The parsed
                    // value is a row number, converted in GoToDialogue.
                    gotoDialogue = Int32.Parse(action.Substring(action.IndexOf(':') + 1));
                }
                else
                {
                    // Other actions fire in list order before the jump or advance below, and empty
                    // strings are skipped.
                    if (string.IsNullOrEmpty(action)) continue;

                    DialogueActionEvent.Invoke(action);
                }
            }
        }

        if (gotoDialogue >= 0)
        {
            GoToDialogue(gotoDialogue, false);
        }
        else
        {
            NextDialogue();
        }
    }
}
