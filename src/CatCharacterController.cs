/*
 * Extends the shared mover with cat behaviour: weighted random idle actions, a run to the food
 * point, timed spoiled and sleep states, costume attachments on the Spine skeletons, and tap
 * handling that asks Emma to pet the cat. Actions enter through DoAction, which is called from
 * DoRandomAction, from the queue, or after a walk via MoveCompleted. currentAction works as a
 * lock: any value other than idle blocks new actions. Spine start events on idle animations
 * release a queued action and restart the random-action timer, and end events on the spoiled and
 * sleep animations release the lock. The food run raises the walk speeds and MoveCompleted lowers
 * them again, so the two must stay paired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class CatCharacterController : CharacterMoveController
{
    /// <summary>
    /// Indexed by the category passed to SetItem, so index 3 selects the collar slots; the order
    /// must match the category indices callers pass to RenderCostumeWithData.
    /// </summary>
    public static string[] ITEM_NAMES = { "hat", "glasses", "bow", "collar", "costum", "bell" };
    public static string[] TEXTURE_NAMES = { "hat", "glasses", "bow", "necklace", "clothes", "bell" };

    public const string ACTION_SIT = "sit";
    public const string ACTION_EAT_FOOD = "eat_food";
    public const string ACTION_SPOILED = "spoiled";
    public const string ACTION_CLEAN_FACE = "clean_face";
    public const string ACTION_LICK = "lick";
    public const string ACTION_SLEEP = "sleep";

    /// <summary>
    /// Highest level SetItem accepts; levels run from 0 to 5, and 0 clears the slot.
    /// </summary>
    public const int TOTAL_DRESSUP_VARIATION = 5;
    /// <summary>
    /// Number of categories SetItem accepts, one per ITEM_NAMES entry.
    /// </summary>
    public const int TOTAL_CATEGORY = 6;

    public HomeSceneController homeSceneController;
    /// <summary>
    /// Action to run after the current one; set by DoAction when allowQueue is true, and consumed
    /// by MoveCompleted or by the next idle animation start.
    /// </summary>
    public string queuedAction;
    /// <summary>
    /// Invoked once the cat reaches the food point and starts its eating loop.
    /// </summary>
    public UnityEngine.Events.UnityAction afterCatEatAction;
    public bool isClickable = true;

    void Start()
    {
        // The per-skeleton states and the UI graphic all forward animation start and end to the
        // same handlers, which drive queued actions and release the spoiled and sleep locks.
        for (int i = 0; i < skeletonsAnimations.Length; i++)
        {
            skeletonsAnimations[i].state.Start += OnAnimStart;
            skeletonsAnimations[i].state.End += OnAnimComplete;
        }
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.Start += OnAnimStart;
            skeletonGraphic.AnimationState.End += OnAnimComplete;
        }

        // Starts on the front armature, index 0, which also sets currentActiveSkeleton.
        SwitchArmature(0);
    }

    /// <summary>
    /// List position is the category and the value is the level. For example, [1,0,2] puts hat
    /// level 1, clears the glasses and puts bow level 2; entries past the sixth are rejected by
    /// SetItem.
    /// </summary>
    public void RenderCostumeWithData(List<int> costumeLevel)
    {
        for (int i = 0; i < costumeLevel.Count; i++)
        {
            SetItem(i, costumeLevel[i]);
        }
    }

    public override void OnEnable()
    {
        // The tap subscription is added on enable and removed on disable, so a disabled cat
        // ignores taps and the handler is never attached twice.
        TouchScript.Gestures.TapGesture tapGesture = GetComponent<TouchScript.Gestures.TapGesture>();
        if (tapGesture != null)
        {
            tapGesture.Tapped += OnTapped;
        }

        base.OnEnable();
    }

    public override void OnDisable()
    {
        TouchScript.Gestures.TapGesture tapGesture = GetComponent<TouchScript.Gestures.TapGesture>();
        if (tapGesture != null)
        {
            tapGesture.Tapped -= OnTapped;
        }

        base.OnDisable();
    }

    protected override void MoveCompleted()
    {
        // A pending move action means this walk was the food run started in DoAction; its name
        // becomes currentAction, so random actions stay blocked while the cat eats.
        if (moveCompletedAction != string.Empty)
        {
            currentAction = moveCompletedAction;

            switch (moveCompletedAction)
            {
                case ACTION_EAT_FOOD:
                    ChangeFacing("NE");
                    // Undoes the running setup from DoAction: the walk animations return and all
                    // three time scales drop by the same 0.5 they were raised.
                    walkAnims[0] = "walk_HD";
                    walkAnims[1] = "walk_HB";

                    movingSpeedTimeScale -= 0.5f;
                    moveBackTimeScale -= 0.5f;
                    moveFrontTimeScale -= 0.5f;

                    currentActiveSkeleton.state.SetAnimation(0, "idle eat_HB", true);
                    if (afterCatEatAction != null)
                        afterCatEatAction();
                    break;
            }

            moveCompletedAction = string.Empty;
        }
        else if (queuedAction != string.Empty)
        {
            // With no move action pending, a queued action gets its turn now that the walk is
            // over.
            DoAction(queuedAction);
            queuedAction = string.Empty;
        }
        else if (currentPositionIndex == homeSceneController.emmaController.currentPositionIndex)
        {
            // Reaching the same stand point as Emma sends the cat off to another random point.
            WalkRandomPoints();
        }
    }

    protected override bool DoRandomAction()
    {
        // Returning false makes the base Update park the timer at 100 seconds, until an idle
        // animation start resets it.
        if (currentAction != ACTION_IDLE)
        {
            return false;
        }

        // Weighted choices. With stand points present and idle_HD playing, walk weighs 40 and sit,
        // clean face, lick and sleep weigh 30 each, for a total of 160. Random.Range(0,160) then
        // maps 0–39 to walk, 40–69 to sit, 70–99 to clean face, 100–129 to lick and 130–159 to
        // sleep.
        List<KeyValuePair<string, int>> choices = new List<KeyValuePair<string, int>>();

        if (standPointContainer != null)
            choices.Add(new KeyValuePair<string, int>(ACTION_WALK, 40));

        string currentAnimName;
        // Compares the string form of the track 0 entry against idle_HD, so the extra actions are
        // offered only while the front idle loop plays.
        if (skeletonGraphic == null)
            currentAnimName = currentActiveSkeleton.state.GetCurrent(0).ToString();
        else
            currentAnimName = skeletonGraphic.AnimationState.GetCurrent(0).ToString();

        if (currentAnimName == "idle_HD")
        {
            if (standPointContainer != null)
                choices.Add(new KeyValuePair<string, int>(ACTION_SIT, 30));
            choices.Add(new KeyValuePair<string, int>(ACTION_CLEAN_FACE, 30));
            choices.Add(new KeyValuePair<string, int>(ACTION_LICK, 30));
            choices.Add(new KeyValuePair<string, int>(ACTION_SLEEP, 30));
        }

        int totalPower = 0;
        for (int i = 0; i < choices.Count; i++)
        {
            totalPower += choices[i].Value;
        }

        // With no stand points and another animation playing, choices is empty and the total is 0.
        // Nothing runs, yet true is still returned, so the timer simply resets.
        int rand = Random.Range(0, totalPower);
        int currCount = 0;

        for (int i = 0; i < choices.Count; i++)
        {
            currCount += choices[i].Value;
            if (rand < currCount)
            {
                switch (choices[i].Key)
                {
                    case ACTION_WALK:
                        WalkRandomPoints();
                        break;
                    default:
                        DoAction(choices[i].Key);
                        break;
                }
                break;
            }
        }

        return true;
    }

    public void DoAction(string action, bool allowQueue = false)
    {
        // When the cat is busy, the request is dropped, or it is kept as the single queued action
        // if allowQueue is set; a newer queued request overwrites an older one.
        if (currentAction != ACTION_IDLE)
        {
            if (allowQueue)
            {
                queuedAction = action;
            }
            return;
        }

        // Set first so the food walk carries it to MoveCompleted. The immediate actions below
        // clear it again, and any name not handled here stays pending for the next MoveCompleted.
        moveCompletedAction = action;

        Spine.AnimationState state;
        if (skeletonGraphic == null)
            state = currentActiveSkeleton.state;
        else
            state = skeletonGraphic.AnimationState;

        switch (action)
        {
            case ACTION_SIT:
                // A back-facing cat is first turned to SE, which switches to the front armature.
                if (facingBack)
                {
                    ChangeFacing("SE");
                }
                state.SetAnimation(0, "idle sit_HD", true);
                moveCompletedAction = string.Empty;
                break;
            case ACTION_EAT_FOOD:
                // Running animations plus a 0.5 boost to the speeds: movingSpeedTimeScale 1
                // becomes 1.5, so a 3-unit leg takes 2 seconds instead of 3. MoveCompleted
                // reverses this on arrival.
                walkAnims[0] = "running_HD";
                walkAnims[1] = "run_HB";

                movingSpeedTimeScale += 0.5f;
                moveBackTimeScale += 0.5f;
                moveFrontTimeScale += 0.5f;

                // MoveCompleted picks up the still-set moveCompletedAction once the cat reaches
                // the food point.
                StartCoroutine(MoveToPoint((int)StandPoint.CAT_FOOD));
                break;
            case ACTION_SPOILED:
                ChangeFacing("SW");
                // Setting currentAction blocks random and new actions until OnAnimComplete sees
                // spoiled_HD end. That happens when the idle queued with a 3.6 second delay takes
                // over.
                currentAction = action;
                state.SetAnimation(0, "spoiled_HD", true);
                state.AddAnimation(0, idleAnims[currentActiveSkeletonIdx], true, 3.6f);
                moveCompletedAction = string.Empty;
                break;
            case ACTION_CLEAN_FACE:
                if (facingBack)
                {
                    ChangeFacing("SE");
                }
                // Clean face and lick leave currentAction at idle; each one-shot animation is
                // followed by the looping idle of the active armature.
                state.SetAnimation(0, "clean the face_HD", false);
                state.AddAnimation(0, idleAnims[currentActiveSkeletonIdx], true, 0);
                moveCompletedAction = string.Empty;
                break;
            case ACTION_LICK:
                if (facingBack)
                {
                    ChangeFacing("SE");
                }
                state.SetAnimation(0, "idle lick_HD", false);
                state.AddAnimation(0, idleAnims[currentActiveSkeletonIdx], true, 0);
                moveCompletedAction = string.Empty;
                break;
            case ACTION_SLEEP:
                if (facingBack)
                {
                    ChangeFacing("SE");
                }
                // Same lock as spoiled, released when sleep_HD ends as the queued idle takes over
                // after its 10 second delay.
                currentAction = action;
                state.SetAnimation(0, "sleep_HD", true);
                state.AddAnimation(0, idleAnims[currentActiveSkeletonIdx], true, 10);
                moveCompletedAction = string.Empty;
                break;
        }
    }

    private void OnAnimStart(TrackEntry entry)
    {
        string action = entry.Animation.Name;

        // Any animation whose name contains idle counts here, including idle sit_HD and idle
        // eat_HB.
        if (action.Contains(ACTION_IDLE))
        {
            if (queuedAction != string.Empty)
            {
                // Copied because queuedAction is cleared at once, while the lambda runs 0.5
                // seconds later.
                string tmpAction = queuedAction;
                DOVirtual.DelayedCall(0.5f, () => { DoAction(tmpAction); });
                queuedAction = string.Empty;
            }

            // Each idle start restarts the countdown, so the cat idles for actionTimerMinValue to
            // actionTimerMaxValue seconds before Update tries another random action.
            ResetActionTimer();
        }
    }

    private void OnAnimComplete(TrackEntry entry)
    {
        string anim = entry.Animation.Name;

        switch (anim)
        {
            // End fires when the looping animation is replaced, here by the idle queued in
            // DoAction, which releases the action lock.
            case "spoiled_HD":
                currentAction = ACTION_IDLE;
                break;

            case "sleep_HD":
                currentAction = ACTION_IDLE;
                break;
        }
    }

    public override IEnumerator MoveToPoint(int pointIndex)
    {
        // A busy character ignores move requests; the food run passes this check because DoAction
        // only proceeds while idle.
        if (currentAction != ACTION_IDLE)
            yield break;

        string currentAnimName;
        if (currentActiveSkeleton.state != null)
        {
            currentAnimName = currentActiveSkeleton.state.GetCurrent(0).ToString();
            switch (currentAnimName)
            {
                case "idle sit_HD":
                    break;
            }
        }

        // Runs the base movement as its own coroutine, so this one ends without waiting for it.
        StartCoroutine(base.MoveToPoint(pointIndex));
    }

    public void SetItem(int itemIdx, int level)
    {
        // Both checks log an error and return without touching any slot.
        if (itemIdx < 0 || itemIdx >= TOTAL_CATEGORY)
        {
            Debug.LogError("CatCharacterController.SetItem() : category to be set  : " + itemIdx + " does not exist");
            return;
        }

        if (level < 0 || level > TOTAL_DRESSUP_VARIATION)
        {
            Debug.LogError("CatCharacterController.SetItem() : level to be set  : " + level + " does not exist");
            return;
        }

        string itemName = ITEM_NAMES[itemIdx];

        // Two skins means the item goes on both the front armature (_HD, skeletonsAnimations[0])
        // and the back armature (_HB, index 1); a UI SkeletonGraphic only gets the _HD one.
        int totalSkin = 2;
        if (skeletonGraphic != null)
        {
            totalSkin = 1;
        }

        for (int skinOffset = 0; skinOffset < totalSkin; skinOffset++)
        {
            int totalPart = 1;
            // The bow is split over three attachments, parts 1 to 3, each in its own slot.
            if (itemName.Equals("bow"))
            {
                totalPart = 3;
            }

            for (int currPart = 1; currPart <= totalPart; currPart++)
            {
                string slotName = itemName + (skinOffset == 0 ? "_HD" : "_HB");
                string attachmentDataNameSuffix;
                string attachmentName;

                if (totalPart > 1)
                {
                    string part = " part " + currPart;
                    // For example, bow at level 3 on the front armature, part 2, gives the path
                    // bow_HD 3 part 2/bow_HD part 2/bow_HD part 2 for the slot bow_HD part 2.
                    attachmentDataNameSuffix = slotName + " " + level + part + "/" + slotName + part + "/" + slotName + part;
                    attachmentName = slotName + part;
                }
                else
                {
                    // For example, hat at level 1 on the back armature gives the path hat_HB
                    // 1/hat_HB/hat_HB for the slot hat_HB; the level appears only in the first
                    // segment.
                    attachmentDataNameSuffix = slotName + " " + level + "/" + slotName + "/" + slotName;
                    attachmentName = slotName;
                }

                if (skeletonGraphic == null)
                {
                    // Level 0 clears the slot's attachment; any other level looks the attachment
                    // up in the skeleton data.
                    skeletonsAnimations[skinOffset].skeleton.FindSlot(attachmentName).Attachment = level > 0 ?
                    SpineAttachment.GetAttachment(attachmentDataNameSuffix, skeletonsAnimations[skinOffset].SkeletonDataAsset.GetSkeletonData(false))
                    : null;
                }
                else
                {
                    skeletonGraphic.Skeleton.FindSlot(attachmentName).Attachment = level > 0 ?
                    SpineAttachment.GetAttachment(attachmentDataNameSuffix, skeletonGraphic.SkeletonDataAsset.GetSkeletonData(false))
                    : null;
                }
            }
        }
    }

    public void OnTapped(object sender, System.EventArgs e)
    {
        // isClickable gates taps without unsubscribing.
        if (!isClickable)
            return;

        // Only an idle cat with Emma visible reacts; Emma's controller is asked to pet the cat,
        // passing true as the second argument.
        if (homeSceneController.IsEmmaVisible() && currentAction == ACTION_IDLE)
            homeSceneController.emmaController.DoAction("pet_cat", true);
    }
}
