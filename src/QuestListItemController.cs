/*
 * Binds one row of a quest list to a MainQuest: AssignQuest loads a character portrait, fills the
 * title, description and progress percentage from localization, and wires a click that opens the
 * quest view window. The row then subscribes to the quest's StateChanged event and to each task's
 * ProgressChanged event, so the status icons, text and percentage stay current. OnDestroy removes
 * those same subscriptions through the stored quest. Until AssignQuest has run, OnDestroy has
 * nothing to remove.
 */
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestListItemController : MonoBehaviour {
    public GameObject charIcon;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDescription;
    public TextMeshProUGUI txtProgress;

    /// <summary>
    /// Set by AssignQuest. OnDestroy uses it to unsubscribe, and TaskProgressChangedHandler uses it
    /// because that event passes only the task.
    /// </summary>
    private MainQuest quest;

    public void AssignQuest(MainQuest quest) {
        this.quest = quest;

        //ATTACH ON CLICK EVENT
        GetComponent<Button>().onClick.AddListener(() => {
            // The lambda captures the parameter, so a click always opens the quest passed to this
            // call.
            ShowQuest(quest);
        });

        //ICON
        string charName = quest.charName;
        // The prefab path comes from the numeric character id, e.g. id 3 gives
        // "AllScene/CharacterIcons/dp_3". A failure in the lookup, load or instantiate is caught
        // and logged, so the texts and subscriptions below are still set up.
        try {
            int charId = (int)Utilities.GetCharacterIDbyName(charName);
            GameObject icon = Object.Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/dp_" + charId));
            // Passing false keeps the prefab's local layout under the "Character" child instead of
            // preserving its world position.
            icon.transform.SetParent(charIcon.transform.Find("Character").transform, false);
        } catch {
            Debug.LogError("QuestPanelController.CreateIcon : Quest no " + quest.no + " error creating displayPic with charName " + charName);
        }

        //TEXTS
        txtTitle.text = Lean.Localization.LeanLocalization.GetTranslationText("quest_title_" + quest.no);
        if ((int) quest.questState < (int) MainQuest.QuestState.COMPLETE_NOT_READ) {
            // The "(player_name)" and "(cat_name)" placeholders in the localized text are replaced
            // with the saved player and pet names.
            string questDesc = Lean.Localization.LeanLocalization.GetTranslationText("quest_text_" + quest.no).Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);
            txtDescription.text = questDesc;
        } else {
            string questDesc = Lean.Localization.LeanLocalization.GetTranslationText("quest_text_" + quest.no).Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);
            txtDescription.text = questDesc;
        }
        txtProgress.text = GenerateProgressPercentageString(quest);

        //SUBSCRIBE TO CHANGED EVENTS
        quest.StateChanged += QuestStateChangedHandler;
        // Every task is subscribed, so a progress change on any of them recomputes the percentage.
        foreach (IQuestTask task in quest.tasks) {
            task.ProgressChanged += TaskProgressChangedHandler;
        }
    }

    void OnDestroy() {
        // Handlers are left in place while the application quits. A null quest means AssignQuest
        // never ran and nothing was subscribed.
        if (Core.isQuitting)
            return;
        if (quest == null)
            return;

        //UNSUBSCRIBE TO CHANGED EVENTS
        quest.StateChanged -= QuestStateChangedHandler;
        // This mirrors the subscriptions in AssignQuest; method-group delegates compare equal, so
        // -= removes the ones added there.
        foreach (IQuestTask task in quest.tasks) {
            task.ProgressChanged -= TaskProgressChangedHandler;
        }
    }

    private void ShowQuest(MainQuest quest) {
        SoundManager.PlaySFX("button_click");
        Core.Instance.windowManager.ShowWindow("AllScene/WQuestView", quest);
        if (!Quest.IsStateRead(quest.questState))
            quest.SetAsRead();
    }

    /// <summary>
    /// Returns an empty string for complete quests. Otherwise it returns the mean of the task
    /// progress ratios, each capped at 1, floored to a whole percent. Example: ratios 1.5, 0.25 and
    /// 0.5 become 1 + 0.25 + 0.5 = 1.75; divided by 3 that is 0.583, giving "58%".
    /// </summary>
    private string GenerateProgressPercentageString(Quest quest) {
        //QUEST COMPLETE?
        if (Quest.IsStateComplete(quest.questState)) {
            return string.Empty;
        }

        //TASK PROGRESS?
        float totalWeight = 0;
        foreach (IQuestTask task in quest.tasks) {
            float weight = task.GetProgressRatio();
            // The cap stops an overfilled task from covering for others: ratios 2.0 and 0 give 50%
            // rather than 100%.
            if (weight > 1f)
                weight = 1f;
            totalWeight += weight;
        }
        float weightPercent = totalWeight / quest.tasks.Count;

        //PERCENRAGE STRING
        return Mathf.FloorToInt(weightPercent * 100f) + "%";
    }

    /// <summary>
    /// The first two branches exclude each other, so a change that both activates and completes
    /// runs only the activation handler. The read check is separate and can run alongside either.
    /// </summary>
    void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState) {
        if (Quest.IsStateActive(quest.questState) && !Quest.IsStateActive(prevState)) {
            QuestActivatedHandler(quest);
        } else if (Quest.IsStateComplete(quest.questState) && !Quest.IsStateComplete(prevState)) {
            QuestCompletedHandler(quest);
        } else if (quest.questState == Quest.QuestState.CLAIMED) {
        }

        if (Quest.IsStateRead(quest.questState) && !Quest.IsStateRead(prevState)) {
            QuestReadHandler(quest);
        }
    }

    ////////////////////////
    // OWN EVENT HANDLERS //
    ////////////////////////

    public void QuestActivatedHandler(Quest quest) {
        // The Find paths are relative to charIcon, and the two status icons are toggled so only
        // the "new" one shows.
        charIcon.transform.Find("Status/IconComplete").gameObject.SetActive(false);
        charIcon.transform.Find("Status/IconNew").gameObject.SetActive(true);

        // The event passes a Quest, so it is cast to MainQuest to reach its number for the
        // localization key.
        string questDesc = Lean.Localization.LeanLocalization.GetTranslationText("quest_text_" + ((MainQuest) quest).no).Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);
        txtDescription.text = questDesc;
        txtProgress.text = GenerateProgressPercentageString(quest);
    }


    void QuestCompletedHandler(Quest quest) {
        charIcon.transform.Find("Status/IconNew").gameObject.SetActive(false);
        charIcon.transform.Find("Status/IconComplete").gameObject.SetActive(true);

        string questDesc = Lean.Localization.LeanLocalization.GetTranslationText("quest_text_" + ((MainQuest) quest).no).Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);
        txtDescription.text = questDesc;
        txtProgress.text = GenerateProgressPercentageString(quest);
    }


    void QuestReadHandler(Quest quest) {
        charIcon.transform.Find("Status/IconNew").gameObject.SetActive(false);
    }


    void TaskProgressChangedHandler(IQuestTask task, int prevProgress) {
        // The event carries only the task, so the stored quest is used to recompute the whole
        // percentage.
        txtProgress.text = GenerateProgressPercentageString(quest);
    }
}
