/*
 * Builds one task row in a quest view. SetTask writes the localized description with progress
 * details, adds item icon rows for grouped own or find collection tasks and for contribute tasks,
 * and adds an action button for tasks with an action while the quest is not complete. Each
 * progress handler it attaches is also recorded as a pair of lambdas in binds and unbinds.
 * OnEnable and OnDisable invoke those lambdas to re-add and remove the handlers as the row is
 * shown and hidden. SetQuestNumber and GetStateOfQuest are read inside SetTask, so they belong
 * before it.
 */
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestTaskItemController : MonoBehaviour {
    public delegate void BindUnbindHandler();
    public delegate Quest.QuestState GetStateOfQuestHandler();

    public TextMeshProUGUI textDescription;

    /// <summary>
    /// Selects the localization key "quest_task_description_" + questNo. It stays 0 until
    /// SetQuestNumber is called.
    /// </summary>
    int questNo;
    public IQuestTask task;
    /// <summary>
    /// Reports the owning quest's current state. GenerateDescription treats null as not active, but
    /// the action branch of SetTask calls it without a check.
    /// </summary>
    public GetStateOfQuestHandler GetStateOfQuest;

    /// <summary>
    /// Multicast delegates that grow with each handler SetTask attaches: binds re-adds every
    /// handler, and unbinds removes every handler.
    /// </summary>
    public BindUnbindHandler binds;
    public BindUnbindHandler unbinds;

    private void OnEnable() {
        // The null-conditional covers rows where SetTask has not yet recorded any handlers.
        binds?.Invoke();
    }

    private void OnDisable() {
        // A hidden row stops receiving progress updates from its tasks.
        unbinds?.Invoke();
    }

    public void SetQuestNumber(int _no) {
        questNo = _no;
    }

    public void SetTask(IQuestTask task) {
        // The task is stored even when null; in that case the row's text and children are left
        // untouched.
        this.task = task;
        if (task == null)
            return;

        //TEXT
        textDescription.text = GenerateDescription(task);
        // The handler ignores its arguments and regenerates the whole description from the
        // captured task.
        ProgressChangedHandler texthandler = (t, progress) => {
            textDescription.text = GenerateDescription(task);
        };
        // Both lambdas capture the same handler instance, so -= removes exactly what += added.
        binds += () => { task.ProgressChanged += texthandler; };
        unbinds += () => { task.ProgressChanged -= texthandler; };
        task.ProgressChanged += texthandler;

        //ITEMS OWNED
        if (task.GetType() == typeof(GroupedItemCollectionOwnQuestTask)) {
            GroupedItemCollectionOwnQuestTask groupedTask = (GroupedItemCollectionOwnQuestTask) task;
            // A container is instantiated, filled with one "ItemForQuestTask" per sub-task, and
            // then parented under this row.
            GameObject itemListContainer = Instantiate(Resources.Load("AllScene/ItemListContainerForQuestTask")) as GameObject;

            foreach (var subTask in groupedTask.GetTasks()) {
                // The cast requires every sub-task to be an ItemCollectionOwnQuestTask; any other
                // type throws InvalidCastException.
                ItemCollectionOwnQuestTask itemTask = (ItemCollectionOwnQuestTask) subTask;

                GameObject newItem = Instantiate(Resources.Load<GameObject>("AllScene/ItemForQuestTask"));
                {
                    // The sprite key is the item name converted from title case to snake case.
                    newItem.transform.Find("icon").GetComponent<Image>().sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(itemTask.name)];
                    newItem.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(itemTask.GetProgressString());
                    newItem.transform.SetParent(itemListContainer.transform, false);

                    //TEXT
                    ProgressChangedHandler handler = (t, progress) => {
                        newItem.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(itemTask.GetProgressString());
                    };
                    binds += () => { itemTask.ProgressChanged += handler; };
                    unbinds += () => { itemTask.ProgressChanged -= handler; };
                    itemTask.ProgressChanged += handler;
                }
            }
            itemListContainer.transform.SetParent(transform, false);

        //ITEMS FOUND
        } else if (task.GetType() == typeof(GroupedItemCollectionFindQuestTask)) {
            GroupedItemCollectionFindQuestTask groupedTask = (GroupedItemCollectionFindQuestTask)task;
            GameObject itemListContainer = Instantiate(Resources.Load("AllScene/ItemListContainerForQuestTask")) as GameObject;

            foreach (var subTask in groupedTask.GetTasks()) {
                // Same layout as the owned-items branch, for find tasks; the cast likewise
                // requires each sub-task to be an ItemCollectionFindQuestTask.
                ItemCollectionFindQuestTask itemTask = (ItemCollectionFindQuestTask)subTask;

                GameObject newItem = Instantiate(Resources.Load<GameObject>("AllScene/ItemForQuestTask"));
                {
                    newItem.transform.Find("icon").GetComponent<Image>().sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(itemTask.name)];
                    newItem.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(itemTask.GetProgressString());
                    newItem.transform.SetParent(itemListContainer.transform, false);

                    //TEXT
                    ProgressChangedHandler handler = (t, progress) => {
                        newItem.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(itemTask.GetProgressString());
                    };
                    binds += () => { itemTask.ProgressChanged += handler; };
                    unbinds += () => { itemTask.ProgressChanged -= handler; };
                    itemTask.ProgressChanged += handler;
                }
            }
            itemListContainer.transform.SetParent(transform, false);


            //ITEMS CONTRIBUTED
        } else if (task.GetType() == typeof(ContributeQuestTask)) {
            ContributeQuestTask contributeTask = (ContributeQuestTask) task;
            GameObject itemListContainer = Instantiate(Resources.Load("AllScene/ItemListContainerForQuestTask")) as GameObject;
            // Contributed items show a fixed amount with no progress handler, so these labels
            // change only when SetTask runs again.
            foreach (RegularData contributedItem in contributeTask.GetItems()) {
                GameObject newItem = Instantiate(Resources.Load<GameObject>("AllScene/ItemForQuestTask"));
                {
                    newItem.transform.Find("icon").GetComponent<Image>().sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(contributedItem.name)];
                    newItem.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(contributedItem.amount.ToString());
                    newItem.transform.SetParent(itemListContainer.transform, false);
                }
            }
            itemListContainer.transform.SetParent(transform, false);
        }

        //ACTION
        if (task is IQuestTaskWithAction) {
            // GetStateOfQuest must be set for tasks with actions, since it is invoked here
            // directly.
            bool iscomplete = Quest.IsStateComplete(GetStateOfQuest());
            if (!iscomplete) { //only view action button when quest is not complete and action hasnt finished
                IQuestTaskWithAction taskWithActionButton = (IQuestTaskWithAction) task;
                GameObject goButton = Instantiate(Resources.Load("AllScene/ButtonForQuestTaskWithAction")) as GameObject;
                goButton.transform.SetParent(transform, false);
                string actionLabel = taskWithActionButton.GetActionLabel();
                // If the lookup yields null, the unlocalized label stays on the button.
                string localizedActionLabel = Lean.Localization.LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(actionLabel));
                if (localizedActionLabel != null)
                    actionLabel = localizedActionLabel;
                goButton.transform.Find("txtAction").GetComponent<TextMeshProUGUI>().text = actionLabel;

                //CLICK
                goButton.GetComponent<Button>().onClick.AddListener(() => {
                    // GetAction returns a delegate that is invoked at once; the button then hides
                    // if the task is complete at its current progress.
                    taskWithActionButton.GetAction()();
                    if (task.IsComplete(task.GetProgress())) {
                        goButton.SetActive(false);
                    }
                });

                //HIDE ON COMPLETE
                ProgressChangedHandler handler = (t, progress) => {
                    if (task.IsComplete(task.GetProgress())) {
                        goButton.SetActive(false);
                    }
                };
                binds += () => { task.ProgressChanged += handler; };
                unbinds += () => { task.ProgressChanged -= handler; };
                task.ProgressChanged += handler;
            }
        }
    }

    public void SetDescription(string desc) {
        textDescription.text = desc;
    }

    /// <summary>
    /// Progress detail is appended when the quest is active or the task asks to retain it. Example:
    /// with questNo 5 and a progress string of "2/5", the result is the text of
    /// "quest_task_description_5" followed by " (2/5)". A null or empty progress string adds
    /// nothing.
    /// </summary>
    private string GenerateDescription(IQuestTask task) {
        string desc = Lean.Localization.LeanLocalization.GetTranslationText("quest_task_description_" + questNo);

        //SHOW DETAIL?
        bool showDetail = false;
        if (GetStateOfQuest != null) {
            showDetail = Quest.IsStateActive(GetStateOfQuest());
        }
        // ShouldRetainInComplete forces the detail even when the quest is not active.
        bool alwaysShowDetail = task.ShouldRetainInComplete();

        //SHOW
        if (showDetail || alwaysShowDetail) {
            string taskProgress = task.GetProgressString();
            if (!string.IsNullOrEmpty(taskProgress)) {
                desc += " (" + taskProgress + ")";
            }
        }
        return desc;
    }
}
