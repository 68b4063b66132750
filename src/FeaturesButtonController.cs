/*
 * Makes a feature button look and act locked or unlocked according to
 * featuresManager.IsUnlocked(id). The state is checked at Start, and again when a quest moves from
 * LOCKED to ACTIVE_NOT_READ or when the experience or influence level rises. A locked button is
 * greyed out and shows a tooltip with the feature's locked description instead of running its
 * normal action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Elvevan.HM4.QuestSystem;

[RequireComponent(typeof(Button))]
public class FeaturesButtonController : MonoBehaviour, IDeselectHandler
{
    public FeaturesID id;

    void Awake()
    {
        Core.Instance.questManager.QuestStateChanged += QuestStateChangedHandler;
        Core.Instance.expManager.LevelReached += LevelReachedHandler;
        Core.Instance.influenceManager.LevelReached += LevelReachedHandler;
    }

    void OnDestroy()
    {
        if (Core.isQuitting)
        {
            return;
        }

        Core.Instance.questManager.QuestStateChanged -= QuestStateChangedHandler;
        Core.Instance.expManager.LevelReached -= LevelReachedHandler;
        Core.Instance.influenceManager.LevelReached -= LevelReachedHandler;
        Core.Instance.tooltipManager.HideTooltipImmediately();
    }

    void Start()
    {
        CheckAndSetButtonEnabled();
    }

    void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
    {
        if (prevState == Quest.QuestState.LOCKED && quest.questState == Quest.QuestState.ACTIVE_NOT_READ)
        {
            CheckAndSetButtonEnabled();
        }
    }

    void LevelReachedHandler(object sender, int level)
    {
        CheckAndSetButtonEnabled();
    }

    void CheckAndSetButtonEnabled()
    {
        bool unlocked = Core.Instance.featuresManager.IsUnlocked(id);
        SetButtonEnabled(unlocked);
    }

    /// <summary>
    /// Relies on the button's first persistent onClick listener, the one set in the Inspector,
    /// being its real action. Unlocking switches that listener back on and drops the tooltip
    /// listener; locking switches it off and adds the tooltip listener.
    /// </summary>
    void SetButtonEnabled(bool state)
    {
        if (state)
        {
            Utilities.RemoveGrayscaleEffect(gameObject);

            Button button = gameObject.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
        }
        else
        {
            Utilities.AddGrayscaleEffect(gameObject);

            Button button = gameObject.GetComponent<Button>();
            button.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
            // Clearing runtime listeners before adding one keeps repeated locked checks from
            // stacking tooltip handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnClick());
        }
    }

    void OnClick()
    {
        Core.Instance.tooltipManager.ShowTooltip(Core.Instance.featuresManager.GetFeatureName(id), Core.Instance.featuresManager.GetLockedDescription(id), transform.position, TooltipArrow.AUTO, 200f, 0.5f);
    }

    /// <summary>
    /// Hides the tooltip when selection leaves the button.
    /// </summary>
    public void OnDeselect(BaseEventData data)
    {
        if (Core.isQuitting)
        {
            return;
        }

        Core.Instance.tooltipManager.HideTooltipImmediately();
    }
}
