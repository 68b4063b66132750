/*
 * Drives a Spine-animated character who chooses weighted random actions, walks to numbered stand
 * points, plays an action animation on arrival and triggers speech lines drawn from the
 * EmmaDecorMovement table through a MiniDialogManager. DoRandomAction or DoAction queues an action
 * in moveCompletedAction and starts MoveToPoint. When the base mover calls MoveCompleted, the
 * queued action's animation plays and OnBeginDoingAction is raised. Spine Complete events routed
 * to OnAnimComplete return currentAction to ACTION_IDLE, or chain the next leg of the dusting and
 * watering loops. Walk, idle and action events raised by the base class are subscribed in
 * OnEnable; each handler filters table rows by category, action, destination, condition and
 * linkage, then shows a random match. The class also keeps the cat's draw order relative to her
 * and swaps costume textures and hats.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

public class EmmaCharacterController : CharacterMoveController
{
    /// <summary>
    /// These keys serve as values of currentAction and moveCompletedAction and as the _Action text
    /// matched against table rows in OnBeginActionHandler and OnBeginDoingActionHandler, so
    /// renaming one changes which rows match.
    /// </summary>
    public const string ACTION_DUSTING = "dusting";
    public const string ACTION_SIT = "sit";
    public const string ACTION_SIT_SOFA = "sit_sofa";
    public const string ACTION_WATER_PLANT = "water_plant";
    public const string ACTION_FEED_CAT = "feeding_cat";
    public const string ACTION_GRAB_TELEPHONE = "grab_telephone";
    public const string ACTION_PET_CAT = "pet_cat";
    public const string ACTION_WAVE_HAND = "wave_hand";
    public const string ACTION_IDLE_2 = "idle_2";
    public const string ACTION_IDLE_3 = "idle_3";
    /// <summary>
    /// Raised from OnAnimComplete when a clip whose name starts with "closed telephone" finishes;
    /// OnEnable subscribes OnTelephoneClosedHandler to it.
    /// </summary>
    public System.Action OnTelephoneClosed;
    /// <summary>
    /// Particle object spawned for the current action (dust, water or cat food), parented to this
    /// transform; it is stopped, destroyed or cleared when that action's clip ends.
    /// </summary>
    GameObject actionsPS;
    [HideInInspector]
    public DecorItemsController decorItemsController;
    public MiniDialogManager miniDialogManager;
    private CatCharacterController catController;
    private Transform catTransform;
    public GameObject hatHD;
    public GameObject hatHB;
    public Texture[] normalCostumeTextures;
    public Texture[] halloweenCostumeTextures;
    public Texture[] christmasCostumeTextures;
    public Texture[] independenceCostumeTextures;
    public bool hideHeadGear;
    /// <summary>
    /// A just-purchased row set by OnDecorJustPurchasedHandler; FadeSkeletons shows it once alpha
    /// is back at 1, then clears it.
    /// </summary>
    private Google2u.EmmaDecorMovementRow willShowJustPurchasedDialog;

    public EmmaCharacterController()
    {
    }

    public override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        // With no skeletonGraphic, every entry of skeletonsAnimations is set up, using _HD names
        // for index 0 and _HB names for index 1; otherwise only the single skeletonGraphic gets
        // the headgear and event setup.
        if (skeletonGraphic == null)
        {
            if (hideHeadGear)
            {
                // Headgear is hidden by scaling its bone to zero; index 0 uses "headgear_HD" and
                // every other index uses "headgear_HB".
                for (var i = 0; i < skeletonsAnimations.Length; i++)
                {
                    var bone = skeletonsAnimations[i].Skeleton.FindBone(i == 0 ? "headgear_HD" : "headgear_HB");
                    bone.ScaleX = 0;
                    bone.ScaleY = 0;
                }
            }
            // Start and Complete from each skeleton feed OnAnimStart and OnAnimComplete, which
            // drive the idle timer and the chaining of actions.
            for (var i = 0; i < skeletonsAnimations.Length; i++)
            {
                skeletonsAnimations[i].state.Start += OnAnimStart;
                skeletonsAnimations[i].state.Complete += OnAnimComplete;
            }
            // A zero mix duration makes the sit-down, seated loop and stand-up clips cut straight
            // into one another instead of blending.
            skeletonsAnimations[0].state.Data.SetMix("idle to sit_HD", "idle sit_HD", 0.0f);
            skeletonsAnimations[0].state.Data.SetMix("idle sit_HD", "idle sit to idle_HD", 0.0f);
            if (skeletonsAnimations.Length > 1)
            {
                skeletonsAnimations[1].state.Data.SetMix("idle to sit_HB", "idle sit_HB", 0.0f);
                skeletonsAnimations[1].state.Data.SetMix("idle sit_HB", "idle sit to idle_HB", 0.0f);
            }
        }
        else
        {
            if (hideHeadGear)
            {
                var bone = skeletonGraphic.Skeleton.FindBone("headgear_HD");
                bone.ScaleX = 0;
                bone.ScaleY = 0;
            }
            skeletonGraphic.AnimationState.Start += OnAnimStart;
            skeletonGraphic.AnimationState.Complete += OnAnimComplete;
        }
        // Starts on the first armature; the SwitchArmature override below also shows hatHD or
        // hatHB according to facing.
        SwitchArmature(0);
    }

    public override void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so these handlers run only
        // while the object is enabled.
        var tapGesture = GetComponent<TapGesture>();
        if (tapGesture != null)
        {
            tapGesture.Tapped += OnTapped;
        }
        OnBeginWalk += OnBeginWalkHandler;
        OnBeginWalkFromTo += OnBeginWalkFromToHandler;
        OnBeginIdle += OnBeginIdleHandler;
        OnBeginAction += OnBeginActionHandler;
        OnBeginDoingAction += OnBeginDoingActionHandler;
        if (miniDialogManager != null)
        {
            miniDialogManager.OnDialogEnded += OnDialogEndedHandler;
        }
        OnTelephoneClosed += OnTelephoneClosedHandler;
        Singleton<Core>.Instance.decorManager.DecorItemOwned += OnDecorJustPurchasedHandler;
        base.OnEnable();
    }

    public override void OnDisable()
    {
        var tapGesture = GetComponent<TapGesture>();
        if (tapGesture != null)
        {
            tapGesture.Tapped -= OnTapped;
        }
        OnBeginWalk -= OnBeginWalkHandler;
        OnBeginWalkFromTo -= OnBeginWalkFromToHandler;
        OnBeginIdle -= OnBeginIdleHandler;
        OnBeginAction -= OnBeginActionHandler;
        OnBeginDoingAction -= OnBeginDoingActionHandler;
        OnTelephoneClosed -= OnTelephoneClosedHandler;
        // The Core singleton is not touched while Core.isQuitting is set.
        if (!Core.isQuitting)
        {
            Singleton<Core>.Instance.decorManager.DecorItemOwned -= OnDecorJustPurchasedHandler;
        }
        base.OnDisable();
    }

    protected override void Update()
    {
        base.Update();
        // Orders the cat against her by height. When the cat's y is at or below hers, its offset
        // becomes 1; otherwise it becomes -1. SetSkeletonsSortingOrder runs only when the offset
        // actually changes, so the cat is re-sorted once per crossing and not every frame.
        if (catController != null)
        {
            if (catTransform.position.y <= transform.position.y)
            {
                if (catController.sortingOrderOffset != 1)
                {
                    catController.sortingOrderOffset = 1;
                    catController.SetSkeletonsSortingOrder(-9999);
                }
            }
            else if (catController.sortingOrderOffset != -1)
            {
                catController.sortingOrderOffset = -1;
                catController.SetSkeletonsSortingOrder(-9999);
            }
        }
    }

    protected override void MoveCompleted()
    {
        // Only a queued action runs here. It moves into currentAction and the queue is cleared
        // before the switch, so the DoAction calls made inside the switch can queue the next leg.
        if (moveCompletedAction != string.Empty)
        {
            // This flag stays true when the action really begins at this point. The dusting and
            // watering branches that only pick up or put down a tool clear it, so
            // OnBeginDoingAction is not raised for those legs.
            var callItConquered = true;
            currentAction = moveCompletedAction;
            moveCompletedAction = string.Empty;
            switch (currentAction)
            {
                case ACTION_SIT:
                    // She is turned only if she arrives facing back. Then the sit-down clip plays
                    // once and the seated clip loops after it.
                    if (facingBack)
                    {
                        ChangeFacing("SE");
                    }
                    currentActiveSkeleton.state.SetAnimation(0, "idle to sit_HD", false);
                    currentActiveSkeleton.state.AddAnimation(0, "idle sit_HD", true, 0);
                    break;
                case ACTION_SIT_SOFA:
                    ChangeFacing("NW");
                    currentActiveSkeleton.state.SetAnimation(0, "idle to sit_HB", false);
                    currentActiveSkeleton.state.AddAnimation(0, "idle sit_HB", true, 0);
                    break;
                // Dusting is a loop through point 0. Trace: DoAction from any other point sends
                // her to 0. She arrives with a plain walk clip, so the duster walk clips are set
                // and DoAction sends her to 5. At 5, "cleaning duster_HB" plays; on completion
                // DoAction sends her back to 0. There the current clip contains "duster", so the
                // plain walk clips return and she walks to 3.
                case ACTION_DUSTING:
                    if (currentPositionIndex == 0)
                    {
                        // currentAction is reset first because DoAction and MoveToPoint both
                        // return at once unless she is at ACTION_IDLE.
                        currentAction = ACTION_IDLE;
                        if (currentActiveSkeleton.state.GetCurrent(0).ToString().Contains("duster"))
                        {
                            walkAnims[0] = "walk_HD";
                            walkAnims[1] = ACTION_WALK;
                            StartCoroutine(MoveToPoint(3));
                        }
                        else
                        {
                            walkAnims[0] = "walk duster_HD";
                            walkAnims[1] = "walk duster";
                            DoAction(ACTION_DUSTING, false);
                        }
                        callItConquered = false;
                    }
                    else
                    {
                        ChangeFacing("NE");
                        var track = currentActiveSkeleton.state.SetAnimation(0, "cleaning duster_HB", false);
                        actionsPS = Instantiate(Resources.Load<GameObject>("HomeScene/Dust Particle"), transform, false);
                        // When the one-shot cleaning clip finishes, emission stops and the
                        // ParticleSystem is destroyed after its start lifetime, so dust already
                        // emitted can play out. actionsPS is then released.
                        track.Complete += (entry) =>
                        {
                            var ps = actionsPS.GetComponent<ParticleSystem>();
                            ps.Stop();
                            Destroy(ps, ps.main.startLifetime.constant);
                            actionsPS = null;
                        };
                    }
                    break;
                case ACTION_WATER_PLANT:
                    // Watering loops through tool points 0 and 17. Trace from point 3: DoAction
                    // sends her to 0, where the can walk clips are set and she goes to 1. At 1,
                    // "spread water" plays facing NW with the particles shifted left. On
                    // completion DoAction returns her to 0, where the current clip contains
                    // "watering", so the can is put away and she walks to 3. From points at 7 or
                    // above, the same loop runs through 17 and 13 and ends at 7.
                    if (currentPositionIndex == 17 || currentPositionIndex == 0)
                    {
                        currentAction = ACTION_IDLE;
                        if (currentActiveSkeleton.state.GetCurrent(0).ToString().Contains("watering"))
                        {
                            walkAnims[0] = "walk_HD";
                            walkAnims[1] = ACTION_WALK;
                            if (currentPositionIndex < 7)
                            {
                                StartCoroutine(MoveToPoint(3));
                            }
                            else
                            {
                                StartCoroutine(MoveToPoint(7));
                            }
                            // A leftover water particle object is destroyed when the can is put
                            // away.
                            if (actionsPS)
                            {
                                Destroy(actionsPS);
                            }
                            actionsPS = null;
                        }
                        else
                        {
                            walkAnims[0] = "walk watering can_HD";
                            walkAnims[1] = "walk watering can";
                            DoAction(ACTION_WATER_PLANT, false);
                        }
                        callItConquered = false;
                    }
                    else
                    {
                        actionsPS = Instantiate(Resources.Load<GameObject>("HomeScene/Water Particle"), transform, false);
                        if (currentPositionIndex < 7)
                        {
                            ChangeFacing("NW");
                            actionsPS.transform.Translate(Vector3.left);
                        }
                        else
                        {
                            ChangeFacing("SE");
                        }
                        // A TimeScale of 0.7 plays "spread water" at 70% of its authored speed.
                        currentActiveSkeleton.state.SetAnimation(0, "spread water", false).TimeScale = 0.7f;
                    }
                    break;
                case ACTION_FEED_CAT:
                    // FillCatFood runs on arrival, not when the clip ends. The "feeding cat" case
                    // in OnAnimComplete later removes the particles, sends her to 7 and tells the
                    // cat to eat.
                    actionsPS = Instantiate(Resources.Load<GameObject>("HomeScene/Cat Food Particle"), transform, false);
                    ChangeFacing("NE");
                    currentActiveSkeleton.state.SetAnimation(0, "feeding cat", false);
                    decorItemsController.FillCatFood();
                    break;
                case ACTION_GRAB_TELEPHONE:
                    // Clip names come from the variant in use for decor 18, plus one; variant 0
                    // plays "grab telephone 1" and then loops "idle telephone 1". currentAction
                    // stays ACTION_GRAB_TELEPHONE until OnDialogEndedHandler starts the closing
                    // clip and that clip completes.
                    var variant = Singleton<Core>.Instance.decorManager.GetVariantInUse(18) + 1;
                    currentActiveSkeleton.state.SetAnimation(0, "grab telephone " + variant, false);
                    currentActiveSkeleton.state.AddAnimation(0, "idle telephone " + variant, true, 0);
                    // The handle object is hidden 0.35 s after the grab clip starts, through a
                    // DOTween delayed call.
                    DOVirtual.DelayedCall(0.35f, () =>
                    {
                        decorItemsController.telephoneHandle.SetActive(false);
                    });
                    break;
                case ACTION_PET_CAT:
                    ChangeFacing("SE");
                    currentActiveSkeleton.state.SetAnimation(0, "idle to touch cat_HD", false);
                    currentActiveSkeleton.state.AddAnimation(0, "touch cat_HD", true, 0);
                    // Her normal idle is queued 3.6 s after the looping touch clip, which ends the
                    // petting on its own.
                    currentActiveSkeleton.state.AddAnimation(0, idleAnims[currentActiveSkeletonIdx], true, 3.6f);
                    // The cat's currentAction is set to ACTION_IDLE just before
                    // DoAction("spoiled"), replacing the "to be spoiled" value that DoAction set
                    // before the walk.
                    catController.currentAction = ACTION_IDLE;
                    catController.DoAction("spoiled", false);
                    break;
            }
            // Handlers receive the action name; OnBeginDoingActionHandler looks it up as "<action>
            // DOING" rows.
            if (callItConquered && OnBeginDoingAction != null)
            {
                OnBeginDoingAction(currentAction);
            }
        }
        else if (catController && currentPositionIndex == catController.currentPositionIndex)
        {
            catController.WalkRandomPoints();
        }
    }

    protected override bool DoRandomAction()
    {
        // Returns false and does nothing while she is busy. Once past this check it returns true,
        // even if the candidate list is empty and nothing runs.
        if (currentAction != ACTION_IDLE)
        {
            return false;
        }
        // Candidates pair an action with an integer weight; the walk option and the house actions
        // are offered only when standPointContainer is set.
        var l = new List<KeyValuePair<string, int>>();
        if (standPointContainer != null)
        {
            l.Add(new KeyValuePair<string, int>(ACTION_WALK, 40));
        }
        string anim;
        if (skeletonGraphic == null)
        {
            anim = currentActiveSkeleton.state.GetCurrent(0).ToString();
        }
        else
        {
            anim = skeletonGraphic.AnimationState.GetCurrent(0).ToString();
        }
        // The idle variants and the wave are offered only while the current clip is exactly
        // "idle_HD" or "idle lihat player". The wave also needs one of three things: no
        // decorItemsController, an idle time above 60, or more than 4 play sessions.
        if (anim == "idle_HD" || anim == "idle lihat player")
        {
            if (decorItemsController == null || decorItemsController.homeSceneController.idleTime > 60 || Singleton<Core>.Instance.hoGameplayManager.sessionPlayCount > 4)
            {
                l.Add(new KeyValuePair<string, int>(ACTION_WAVE_HAND, 40));
            }
            l.Add(new KeyValuePair<string, int>(ACTION_IDLE_2, 30));
            l.Add(new KeyValuePair<string, int>(ACTION_IDLE_3, 30));
        }
        if (standPointContainer != null)
        {
            // Sitting is not offered while the current clip name contains "sit", for example "idle
            // sit_HD".
            if (!anim.Contains(ACTION_SIT))
            {
                l.Add(new KeyValuePair<string, int>(ACTION_SIT, 10));
                l.Add(new KeyValuePair<string, int>(ACTION_SIT_SOFA, 10));
            }
            l.Add(new KeyValuePair<string, int>(ACTION_DUSTING, 5));
            l.Add(new KeyValuePair<string, int>(ACTION_GRAB_TELEPHONE, 5));
            // Watering is offered only after at least one SMALL_PLANT decor has been bought.
            if (SaveManager.playerData.decorItemBought[(int)DecorID.SMALL_PLANT] > 0)
            {
                l.Add(new KeyValuePair<string, int>(ACTION_WATER_PLANT, 5));
            }
        }
        // Weighted pick. Example at "idle_HD" with the wave allowed and no plant: walk 40, wave
        // 40, idle_2 30, idle_3 30, sit 10, sit_sofa 10, dusting 5, telephone 5, for a total of
        // 170. A roll of 85 passes the running sums 40 and 80 and lands under 110, so
        // ACTION_IDLE_2 runs.
        int total = 0;
        for (var i = 0; i < l.Count; i++)
        {
            total += l[i].Value;
        }
        // The integer Random.Range excludes the maximum, so rand lies between 0 and total minus 1.
        // That keeps every roll under the final running sum.
        int rand = Random.Range(0, total);
        int idx = 0;
        for (var i = 0; i < l.Count; i++)
        {
            idx += l[i].Value;
            if (rand < idx)
            {
                switch (l[i].Key)
                {
                    case ACTION_WALK:
                        WalkRandomPoints();
                        break;
                    default:
                        DoAction(l[i].Key);
                        break;
                }
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Accepted only at ACTION_IDLE. It queues the action and starts a walk to that action's point;
    /// MoveCompleted then plays the action on arrival. triggerBeginAction is false for the
    /// follow-up legs of the dusting and watering loops, so OnBeginAction and its dialog are raised
    /// only for the first leg.
    /// </summary>
    public void DoAction(string action, bool triggerBeginAction = true)
    {
        if (currentAction != ACTION_IDLE)
        {
            return;
        }
        moveCompletedAction = action;
        Spine.AnimationState state;
        // The state is taken from the UI skeleton when one exists. Only the in-place cases below
        // use it.
        if (skeletonGraphic == null)
        {
            state = currentActiveSkeleton.state;
        }
        else
        {
            state = skeletonGraphic.AnimationState;
        }
        switch (action)
        {
            case ACTION_SIT:
                StartCoroutine(MoveToPoint(18));
                break;
            case ACTION_SIT_SOFA:
                StartCoroutine(MoveToPoint(14));
                break;
            case ACTION_DUSTING:
                if (currentPositionIndex == 0)
                {
                    StartCoroutine(MoveToPoint(5));
                }
                else
                {
                    StartCoroutine(MoveToPoint(0));
                }
                break;
            case ACTION_WATER_PLANT:
                if (currentPositionIndex == 17 || currentPositionIndex == 0)
                {
                    // At a tool point she heads to the watering spot on that side: 17 goes to 13
                    // and 0 goes to 1. From anywhere else she fetches the can from her side's tool
                    // point: below 7 goes to 0, otherwise to 17.
                    StartCoroutine(MoveToPoint(currentPositionIndex == 17 ? 13 : 1));
                }
                else
                {
                    StartCoroutine(MoveToPoint(currentPositionIndex < 7 ? 0 : 17));
                }
                break;
            case ACTION_FEED_CAT:
                // Without a cat, the queue is cleared and the method returns before OnBeginAction
                // is raised.
                if (!catController)
                {
                    moveCompletedAction = string.Empty;
                    return;
                }
                StartCoroutine(MoveToPoint(19));
                break;
            case ACTION_GRAB_TELEPHONE:
                StartCoroutine(MoveToPoint(10));
                break;
            case ACTION_PET_CAT:
                // The offset of (-0.2, 0.15, 0) is set only when she is not already on the cat's
                // point. The cat is marked "to be spoiled" before she walks to its current point.
                if (currentPositionIndex != catController.currentPositionIndex)
                {
                    movePositionOffset = new Vector3(-0.2f, 0.15f, 0);
                }
                catController.currentAction = "to be spoiled";
                StartCoroutine(MoveToPoint(catController.currentPositionIndex));
                break;
            case ACTION_WAVE_HAND:
                // The wave is the only in-place action that sets currentAction, so she stays busy
                // until "melambai" completes in OnAnimComplete.
                currentAction = action;
                state.SetAnimation(0, "melambai", false);
                state.AddAnimation(0, "idle lihat player", true, 0);
                moveCompletedAction = string.Empty;
                break;
            case ACTION_IDLE_2:
                // Idle variants leave currentAction at ACTION_IDLE. The looping variant gives way
                // to the normal idle clip of the active armature 3.7 s later.
                state.SetAnimation(0, "idle_HD 2", true);
                state.AddAnimation(0, idleAnims[currentActiveSkeletonIdx], true, 3.7f);
                moveCompletedAction = string.Empty;
                break;
            case ACTION_IDLE_3:
                state.SetAnimation(0, "idle_HD 3", true);
                state.AddAnimation(0, idleAnims[currentActiveSkeletonIdx], true, 3.7f);
                moveCompletedAction = string.Empty;
                break;
        }
        if (triggerBeginAction && OnBeginAction != null)
        {
            OnBeginAction(action);
        }
    }

    /// <summary>
    /// Any clip whose name contains ACTION_IDLE restarts the action timer. With a 15% chance,
    /// OnIdling is also scheduled at a random delay between 0.5 s and actionTimer minus 0.5 s; with
    /// actionTimer at 6, the delay falls between 0.5 and 5.5.
    /// </summary>
    void OnAnimStart(Spine.TrackEntry entry)
    {
        var anim = entry.Animation.Name;
        if (anim.Contains(ACTION_IDLE))
        {
            ResetActionTimer();
            if (Random.Range(0, 100) < 15)
            {
                Invoke("OnIdling", Random.Range(0.5f, actionTimer - 0.5f));
            }
        }
    }

    void OnAnimComplete(Spine.TrackEntry entry)
    {
        var anim = entry.Animation.Name;
        // OnTelephoneClosed is raised before currentAction returns to ACTION_IDLE, because
        // OnTelephoneClosedHandler only acts while currentAction is still ACTION_GRAB_TELEPHONE.
        // After that she walks to point 7.
        if (anim.StartsWith("closed telephone"))
        {
            if (OnTelephoneClosed != null)
            {
                OnTelephoneClosed();
            }
            currentAction = ACTION_IDLE;
            StartCoroutine(MoveToPoint(7));
        }
        else
        {
            switch (anim)
            {
                // Finishing the sit-down clip frees her while the seated loop keeps playing. A
                // later MoveToPoint makes her stand up first.
                case "idle to sit_HD":
                    currentAction = ACTION_IDLE;
                    break;
                case "idle to sit_HB":
                    currentAction = ACTION_IDLE;
                    break;
                // After a cleaning or watering pass she is freed. DoAction then sends her to the
                // next point of the loop without raising OnBeginAction, and the particles stop
                // emitting.
                case "cleaning duster_HB":
                    currentAction = ACTION_IDLE;
                    DoAction(ACTION_DUSTING, false);
                    if (actionsPS)
                    {
                        actionsPS.GetComponent<ParticleSystem>().Stop();
                    }
                    break;
                case "spread water":
                    currentAction = ACTION_IDLE;
                    DoAction(ACTION_WATER_PLANT, false);
                    if (actionsPS)
                    {
                        actionsPS.GetComponent<ParticleSystem>().Stop();
                    }
                    break;
                case "feeding cat":
                    if (actionsPS)
                    {
                        Destroy(actionsPS);
                    }
                    currentAction = ACTION_IDLE;
                    StartCoroutine(MoveToPoint(7));
                    catController.DoAction("eat_food", true);
                    break;
                case "touch cat_HD":
                    currentAction = ACTION_IDLE;
                    break;
                case "melambai":
                    currentAction = ACTION_IDLE;
                    break;
            }
        }
    }

    public override IEnumerator MoveToPoint(int pointIndex)
    {
        // Requires ACTION_IDLE. Only an exact match of track 0's current clip name with a seated
        // loop triggers a stand-up; the sit-down clip itself does not.
        if (currentAction != ACTION_IDLE)
        {
            yield break;
        }
        if (currentActiveSkeleton.state != null)
        {
            var curAnim = currentActiveSkeleton.state.GetCurrent(0).ToString();
            if (curAnim != null)
            {
                if (curAnim == "idle sit_HD")
                {
                    // "stand up" makes DoAction and MoveToPoint reject other calls while the clip
                    // plays. The loop waits one frame at a time until AnimationTime reaches
                    // AnimationEnd.
                    currentAction = "stand up";
                    var track = currentActiveSkeleton.state.SetAnimation(0, "idle sit to idle_HD", false);
                    while (track.AnimationTime < track.AnimationEnd)
                    {
                        yield return null;
                    }
                    // currentAction becomes string.Empty here, not ACTION_IDLE, before the base
                    // walk starts.
                    currentAction = string.Empty;
                }
                else if (curAnim == "idle sit_HB")
                {
                    currentAction = "stand up";
                    var track = currentActiveSkeleton.state.SetAnimation(0, "idle sit to idle_HB", false);
                    while (track.AnimationTime < track.AnimationEnd)
                    {
                        yield return null;
                    }
                    currentAction = string.Empty;
                }
            }
        }
        // The base walk runs as a separate coroutine, so this one finishes as soon as the walk is
        // started.
        StartCoroutine(base.MoveToPoint(pointIndex));
    }

    public void OnTapped(object sender, System.EventArgs e)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Clicked Emma");
        }
        // A tap on her goes through the same lookup as decor taps, under the item name "emma".
        OnDecorItemClick("emma");
    }

    public void SetCatDependencies(CatCharacterController catController)
    {
        // catTransform is set only for a non-null cat. Update checks catController before it reads
        // catTransform.
        this.catController = catController;
        if (catController != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("CATCOT " + catController);
            }
            catTransform = catController.gameObject.transform;
        }
    }

    public override void FadeSkeletons(float alpha)
    {
        base.FadeSkeletons(alpha);
        // The dialog canvas group and both hat sprites fade to the same alpha over 0.5 s.
        miniDialogManager.GetComponent<CanvasGroup>().DOFade(alpha, 0.5f);
        var hatHBSr = hatHB.GetComponentInChildren<SpriteRenderer>();
        if (hatHBSr != null)
        {
            hatHBSr.DOFade(alpha, 0.5f);
        }
        var hatHDSr = hatHD.GetComponentInChildren<SpriteRenderer>();
        if (hatHDSr != null)
        {
            hatHDSr.DOFade(alpha, 0.5f);
        }
        // A purchase line waiting in willShowJustPurchasedDialog is shown only once she fades back
        // to full alpha. It is then cleared, so it appears once.
        if (Mathf.Approximately(alpha, 1) && willShowJustPurchasedDialog != null)
        {
            miniDialogManager.Show(willShowJustPurchasedDialog, true);
            willShowJustPurchasedDialog = null;
        }
    }

    void OnDialogEndedHandler()
    {
        // Runs when a dialog ends while she is on the telephone. It plays the closing clip with
        // the same variant number used by the grab clip, and shows the handle again 0.35 s later.
        if (currentAction == ACTION_GRAB_TELEPHONE)
        {
            var variant = Singleton<Core>.Instance.decorManager.GetVariantInUse(18) + 1;
            currentActiveSkeleton.state.SetAnimation(0, "closed telephone " + variant, false);
            DOVirtual.DelayedCall(0.35f, () =>
            {
                decorItemsController.telephoneHandle.SetActive(true);
            });
        }
    }

    void OnIdling()
    {
        // Runs only where stand points exist. It picks a random ACTION_IDLE row that passes the
        // condition and linkage checks.
        if (standPointContainer == null)
        {
            return;
        }
        var gDatas = Google2u.EmmaDecorMovement.Instance.Rows.Where(
                    (Google2u.EmmaDecorMovementRow data) =>
                    {
                        return data._Action == ACTION_IDLE && miniDialogManager.CheckCondition(data._Condition) && miniDialogManager.CheckLinkage(data._Linkage);
                    }).ToList();
        if (gDatas.Count > 0)
        {
            var gData = gDatas[Random.Range(0, gDatas.Count)];
            var speechTime = miniDialogManager.Show(gData);
            // The action timer is stretched so the speech can finish. Example: speech of 4 s and
            // actionTimer 3 gives 4.5; with actionTimer 6 it stays 6.
            actionTimer = Mathf.Max(speechTime + 0.5f, actionTimer);
        }
    }

    public void OnDecorItemClick(string itemName)
    {
        switch (itemName)
        {
            // Tapping the cat bed starts feeding only while the catFood object is inactive.
            case "cat bed":
                if (!decorItemsController.catFood.activeSelf)
                {
                    DoAction(ACTION_FEED_CAT);
                }
                break;
        }
        if (standPointContainer == null)
        {
            return;
        }
        var gDatas = Google2u.EmmaDecorMovement.Instance.Rows.Where(
                    (Google2u.EmmaDecorMovementRow data) =>
                    {
                        // The row's action is lowercased before comparison but itemName is not, so
                        // callers must pass itemName in lowercase.
                        return data._Category == "Tap Response" &&
                                data._Action.ToLower().Equals(itemName) &&
                                miniDialogManager.CheckCondition(data._Condition) &&
                                miniDialogManager.CheckLinkage(data._Linkage);
                    }).ToList();
        if (gDatas.Count > 0)
        {
            var gData = gDatas[Random.Range(0, gDatas.Count)];
            miniDialogManager.Show(gData);
        }
    }

    void OnBeginWalkHandler(string destination)
    {
        // Skipped 60% of the time, and whenever a dialog is already showing.
        if (Random.value < 0.6f || miniDialogManager.isShowing)
        {
            return;
        }
        IEnumerable<Google2u.EmmaDecorMovementRow> wData = Google2u.EmmaDecorMovement.Instance.Rows.Where(
            (Google2u.EmmaDecorMovementRow data) =>
            {
                return data._Category == "Monologue" &&
                        data._Action == ACTION_WALK &&
                        miniDialogManager.CheckCondition(data._Condition) &&
                        miniDialogManager.CheckLinkage(data._Linkage);
            });
        // Rows for the exact destination win. Only when there are none do rows with an empty
        // destination serve as the fallback pool.
        var gDatas = wData.Where((Google2u.EmmaDecorMovementRow data) =>
        {
            return data._Destination == destination;
        });
        if (gDatas.Count() <= 0)
        {
            gDatas = wData.Where((Google2u.EmmaDecorMovementRow data) =>
            {
                return data._Destination == string.Empty;
            });
        }
        List<Google2u.EmmaDecorMovementRow> gDataList = (from data in gDatas select data).ToList<Google2u.EmmaDecorMovementRow>();
        if (gDataList.Count > 0)
        {
            var gData = gDataList[Random.Range(0, gDataList.Count)];
            miniDialogManager.Show(gData);
        }
    }

    void OnBeginWalkFromToHandler(int from, int to)
    {
        bool isUpstairs = false;
        // Only two transitions speak: 7 to 18 counts as upstairs and 3 to 15 as downstairs. Rows
        // with either that direction or ACTION_WALK as their action and "STAIRS" as their
        // destination qualify. Unlike the other walk handler, there is no random skip and no
        // isShowing check.
        if (((from == 7) && (to == 18)) || ((from == 3) && (to == 15)))
        {
            isUpstairs = ((from == 7) && (to == 18)) ? true : false;
            var action = isUpstairs ? "upstairs" : "downstairs";
            var gDatas = Google2u.EmmaDecorMovement.Instance.Rows.Where(
                (Google2u.EmmaDecorMovementRow data) =>
                {
                    return data._Category.Equals("Passing Decor") &&
                            (data._Action.Equals(action) || data._Action.Equals(ACTION_WALK)) &&
                            data._Destination.Equals("STAIRS") &&
                            miniDialogManager.CheckCondition(data._Condition) &&
                            miniDialogManager.CheckLinkage(data._Linkage);
                }).ToList();
            if (gDatas.Count > 0)
            {
                var gData = gDatas[Random.Range(0, gDatas.Count)];
                miniDialogManager.Show(gData);
            }
        }
    }

    void OnBeginIdleHandler(string destination)
    {
        // Skipped half of the time and while a dialog is showing. It matches "walk ENDED"
        // monologue rows whose destination equals the point just reached.
        if (Random.value < 0.5f || miniDialogManager.isShowing)
        {
            return;
        }
        if (standPointContainer == null)
        {
            return;
        }
        var gDatas = Google2u.EmmaDecorMovement.Instance.Rows.Where(
                    (Google2u.EmmaDecorMovementRow data) =>
                    {
                        return data._Category == "Monologue" &&
                                data._Action == "walk ENDED" &&
                                data._Destination == destination &&
                                miniDialogManager.CheckCondition(data._Condition) &&
                                miniDialogManager.CheckLinkage(data._Linkage);
                    }).ToList();
        if (gDatas.Count > 0)
        {
            var gData = gDatas[Random.Range(0, gDatas.Count)];
            miniDialogManager.Show(gData);
        }
    }

    void OnBeginActionHandler(string action)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("begin action: " + action);
        }
        if (standPointContainer == null)
        {
            return;
        }
        // Any row whose _Action equals the action qualifies, whatever its category.
        var gDatas = Google2u.EmmaDecorMovement.Instance.Rows.Where(
            (Google2u.EmmaDecorMovementRow data) =>
            {
                return data._Action.Equals(action) &&
                        miniDialogManager.CheckCondition(data._Condition) &&
                        miniDialogManager.CheckLinkage(data._Linkage);
            }).ToList();
        if (gDatas.Count > 0)
        {
            var gData = gDatas[Random.Range(0, gDatas.Count)];
            miniDialogManager.Show(gData);
        }
    }

    void OnBeginDoingActionHandler(string action)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("begin DOING action: " + action);
        }
        if (standPointContainer == null)
        {
            return;
        }
        var gDatas = Google2u.EmmaDecorMovement.Instance.Rows.Where(
            (Google2u.EmmaDecorMovementRow data) =>
            {
                // Only actions made of exactly two space-separated words qualify, in the form
                // "<action> DOING"; for example, "sit_sofa DOING" matches ACTION_SIT_SOFA.
                var ss = data._Action.Split(' ');
                if (ss.Length == 2)
                {
                    return ss[0].Equals(action) &&
                            ss[1].Equals("DOING") &&
                            miniDialogManager.CheckCondition(data._Condition) &&
                            miniDialogManager.CheckLinkage(data._Linkage);
                }
                return false;
            }).ToList();
        if (gDatas.Count > 0)
        {
            var gData = gDatas[Random.Range(0, gDatas.Count)];
            var forceDone = false;
            // For the telephone action, forceDone is passed as true to Show.
            if (action.Equals(ACTION_GRAB_TELEPHONE))
            {
                forceDone = true;
            }
            miniDialogManager.Show(gData, forceDone);
        }
    }

    void OnTelephoneClosedHandler()
    {
        // Runs only while she is still on the telephone and the current row's linkage is "after".
        // It then shows the row found at index _No of the current row.
        if (currentAction == ACTION_GRAB_TELEPHONE && miniDialogManager.currentDialogRow._Linkage == "after")
        {
            miniDialogManager.Show(Google2u.EmmaDecorMovement.Instance.Rows[miniDialogManager.currentDialogRow._No], true);
        }
    }

    void OnDecorJustPurchasedHandler(object sender, int category, int variant, bool ownOrGiveUp)
    {
        // The category number is turned into its DecorID name and compared with _Destination. Rows
        // with an empty destination are used only when nothing matches. The chosen row is stored
        // rather than shown; FadeSkeletons shows it later.
        var categoryStr = ((DecorID)category).ToString();
        var wData = Google2u.EmmaDecorMovement.Instance.Rows.Where(
            (Google2u.EmmaDecorMovementRow data) =>
            {
                return data._Action.Equals("Just Purchase") &&
                        miniDialogManager.CheckCondition(data._Condition) &&
                        miniDialogManager.CheckLinkage(data._Linkage);
            }).ToList();
        var gDatas = wData.Where((Google2u.EmmaDecorMovementRow data) =>
        {
            return data._Destination == categoryStr;
        });
        if (gDatas.Count() <= 0)
        {
            gDatas = wData.Where((Google2u.EmmaDecorMovementRow data) =>
            {
                return data._Destination == string.Empty;
            });
        }
        List<Google2u.EmmaDecorMovementRow> gDataList = (from data in gDatas select data).ToList<Google2u.EmmaDecorMovementRow>();
        if (gDataList.Count > 0)
        {
            var gData = gDataList[Random.Range(0, gDataList.Count)];
            willShowJustPurchasedDialog = gData;
        }
    }

    public void ChangeCostume(EmmaOutfitID id)
    {
        // Outfits other than the three special ones keep the normal textures and get no hat.
        var textures = normalCostumeTextures;
        // Existing hat children are destroyed before any new hat is added. The hatHB side is
        // skipped when it is not assigned.
        foreach (Transform child in hatHD.transform)
        {
            Destroy(child.gameObject);
        }
        if (hatHB != null)
        {
            foreach (Transform child in hatHB.transform)
            {
                Destroy(child.gameObject);
            }
        }
        if (id == EmmaOutfitID.Halloween)
        {
            var hatGo = "Halloween Hat HD";
            // Without standPointContainer, the "DressUp" version of the front hat prefab is
            // loaded; the back hat has no such version.
            if (standPointContainer == null)
            {
                hatGo += " DressUp";
            }
            Instantiate(Resources.Load<GameObject>("HomeScene/Emma Hats/" + hatGo), hatHD.transform, false);
            if (hatHB != null)
            {
                Instantiate(Resources.Load<GameObject>("HomeScene/Emma Hats/Halloween Hat HB"), hatHB.transform, false);
            }
            textures = halloweenCostumeTextures;
        }
        else if (id == EmmaOutfitID.Christmas)
        {
            var hatGo = "Christmas Hat HD";
            if (standPointContainer == null)
            {
                hatGo += " DressUp";
            }
            Instantiate(Resources.Load<GameObject>("HomeScene/Emma Hats/" + hatGo), hatHD.transform, false);
            if (hatHB != null)
            {
                Instantiate(Resources.Load<GameObject>("HomeScene/Emma Hats/Christmas Hat HB"), hatHB.transform, false);
            }
            textures = christmasCostumeTextures;
        }
        else if (id == EmmaOutfitID.Independence)
        {
            var hatGo = "Independence Hat HD";
            if (standPointContainer == null)
            {
                hatGo += " DressUp";
            }
            Instantiate(Resources.Load<GameObject>("HomeScene/Emma Hats/" + hatGo), hatHD.transform, false);
            if (hatHB != null)
            {
                Instantiate(Resources.Load<GameObject>("HomeScene/Emma Hats/Independence Hat HB"), hatHB.transform, false);
            }
            textures = independenceCostumeTextures;
        }
        // A MaterialPropertyBlock swaps the main texture per renderer without editing the shared
        // material. textures[0] goes to the first skeleton and textures[1] to the second, so each
        // array needs two entries when two skeletons exist.
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        mpb.SetTexture("_MainTex", textures[0]);
        skeletonsAnimations[0].GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
        if (skeletonsAnimations.Length > 1)
        {
            mpb = new MaterialPropertyBlock();
            mpb.SetTexture("_MainTex", textures[1]);
            skeletonsAnimations[1].GetComponent<MeshRenderer>().SetPropertyBlock(mpb);
        }
        // Hat visibility follows facing, and sorting is reapplied so the new hat sprites are
        // ordered against the body.
        hatHD.SetActive(!facingBack);
        if (hatHB != null)
        {
            hatHB.SetActive(facingBack);
        }
        SetSkeletonsSortingOrder(skeletonsMeshRenderers[0].sortingOrder);
    }

    protected override void SwitchArmature(int idx)
    {
        base.SwitchArmature(idx);
        // After the armature switch, hatHD is shown when she is not facing back and hatHB when she
        // is.
        hatHD.SetActive(!facingBack);
        if (hatHB != null)
        {
            hatHB.SetActive(facingBack);
        }
    }

    public override void SetSkeletonsSortingOrder(int sortingOrder = -9999)
    {
        // After the base sets the order, both hat sprites are placed one above the first
        // skeleton's renderer; a body order of 20 puts the hats at 21.
        base.SetSkeletonsSortingOrder(sortingOrder);
        var spriteRenderer = hatHD.GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = skeletonsMeshRenderers[0].sortingOrder + 1;
        }
        if (hatHB != null)
        {
            spriteRenderer = hatHB.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = skeletonsMeshRenderers[0].sortingOrder + 1;
            }
        }
    }
}
