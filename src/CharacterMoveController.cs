/*
 * Moves a Spine character between stand points, which are the child transforms of
 * standPointContainer; their StandPointController connections form a graph. MoveToPoint runs a
 * depth-first search from currentPositionIndex, then builds a DOTween sequence of straight legs.
 * The start of each leg turns the character and starts the walk loop, and the end of each leg
 * adjusts the sorting order; the last leg also idles and calls MoveCompleted. Facing chooses
 * between a front armature (index 0) and a back armature (index 1) and mirrors them with FlipX.
 * Update counts down a random timer and calls the DoRandomAction hook, which subclasses override
 * along with MoveCompleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using Spine;
using Spine.Unity;

public class CharacterMoveController : MonoBehaviour
{
    /// <summary>
    /// Sorting orders for the three depths; AfterTweenToPoint applies them when the character
    /// reaches certain points.
    /// </summary>
    protected enum Layer
    {
        UPSTAIRS = 100,
        BEHIND_SOFA = 200,
        OVER_SOFA = 300
    }

    /// <summary>
    /// Values are child indices of standPointContainer. Unnamed indices still exist, and ToString
    /// on them yields the number, so (StandPoint)8 gives 8.
    /// </summary>
    public enum StandPoint
    {
        FLOOR_2_OUT = 0,
        FLOOR_2_LEFT_PLANT = 1,
        UPSTAIRS = 3,// sortingOrder = 100
        WINDOW = 5,
        DOOR = 6,
        DOWNSTAIRS = 7,
        TELEPHONE = 10,
        TREE_FRONT = 11,// sortingOrder = 200
        NEAR_BARTENDER = 12,// sortingOrder = 300
        FLOOR_1_RIGHT_PLANT = 13,
        SOFA = 14,
        RUGS = 16,
        FLOOR_1_OUT = 17,
        STAIRS_SITTING_SPOT = 18,
        CAT_FOOD = 19,// CAT EAT FOOD
        SOFA_SIDE = 20,
    }

    /// <summary>
    /// Destinations for WalkRandomPoints; each must be below the number of stand points.
    /// </summary>
    public static int[] RANDOM_WALK_POINTS = new int[] { 2, 3, 4, 5, 6, 7, 8, 11, 12, 13 };
    
    public GameObject standPointContainer;
    protected List<Vector2> standPointPositions;
    protected List<StandPointController> standPoints;
    /// <summary>
    /// Parallel to standPointPositions; the depth-first search marks points here while they are on
    /// the route being tried.
    /// </summary>
    List<bool> visitedPositions;
    
    public int startingPositionIndex;
    public bool defaultFacingLeft;
    protected MeshRenderer[] skeletonsMeshRenderers;
    /// <summary>
    /// Indexed by armature: 0 holds the front walk and 1 the back walk; idleAnims follows the same
    /// indexing.
    /// </summary>
    [Tooltip("Walk animation name. Length depends on skeletons length.")]
    public string[] walkAnims;
    public string[] idleAnims;
    protected SkeletonAnimation[] skeletonsAnimations;
    protected SkeletonAnimation currentActiveSkeleton;
    [HideInInspector]
    public SkeletonGraphic skeletonGraphic;

    public const string ACTION_IDLE = "idle";
    public const string ACTION_WALK = "walk";

    public string currentAction;

    public int currentPositionIndex;
    public int sortingOrderOffset;

    /// <summary>
    /// Set by TweenToPoint when the target is reached; movePath then holds the node list from start
    /// to target that the per-leg callbacks read.
    /// </summary>
    bool foundPath;
    List<int> movePath;
    
    protected bool facingBack;
    protected int currentActiveSkeletonIdx;
    /// <summary>
    /// Added only to the target of the last leg, then reset to zero, so it applies to a single
    /// move.
    /// </summary>
    protected Vector3 movePositionOffset;

    protected float actionTimer;
    public float movingSpeedTimeScale = 1;
    public float moveFrontTimeScale = 1;
    public float moveBackTimeScale = 1;
    public float actionTimerMinValue = 1;
    public float actionTimerMaxValue = 3;

    /// <summary>
    /// Base sorting order without sortingOrderOffset, reapplied when SetSkeletonsSortingOrder is
    /// called with no argument.
    /// </summary>
    protected int sortingOrderBeforeOffset;

    /// <summary>
    /// Subclass action to perform on arrival; while it is non-empty, AfterTweenToPoint skips the
    /// automatic idle.
    /// </summary>
    protected string moveCompletedAction = string.Empty;
    public Action<string> OnBeginWalk;
    public Action<int,int> OnBeginWalkFromTo;
    public Action<string> OnBeginIdle;
    public Action<string> OnBeginDoingAction;
    public Action<string> OnBeginAction;

    public virtual void Awake()
    {
        standPointPositions = new List<Vector2>(); 
        standPoints = new List<StandPointController>();
        visitedPositions = new List<bool>();

        if (standPointContainer != null)
        {
            InitStandPoints();
        }

        currentPositionIndex = startingPositionIndex;
        currentAction = ACTION_IDLE;

        // Passing true includes inactive children, so both armatures are found even though
        // SwitchArmature keeps only one active.
        skeletonsMeshRenderers = GetComponentsInChildren<MeshRenderer>(true);
        skeletonsAnimations = GetComponentsInChildren<SkeletonAnimation>(true);
        skeletonGraphic = GetComponentInChildren<SkeletonGraphic>();
        // With a UI SkeletonGraphic, no current SkeletonAnimation is set and no renderer order is
        // read.
        if (skeletonGraphic == null)
            currentActiveSkeleton = skeletonsAnimations[0];

        currentActiveSkeletonIdx = 0;

        movePositionOffset = Vector3.zero;

        if (skeletonGraphic == null)
            sortingOrderBeforeOffset = skeletonsMeshRenderers[0].sortingOrder;

        ResetActionTimer();
    }

    protected virtual void Update()
    {
        // On expiry, a hidden character just restarts the timer, a refused random action parks it
        // at 100 seconds, and an accepted one restarts it.
        actionTimer -= Time.deltaTime;
        if (actionTimer <= 0)
        {
            if (!IsHidden())
            {
                if (!DoRandomAction())
                {
                    actionTimer = 100;
                }
                else
                {
                    ResetActionTimer();
                }
            }
            else
            {
                ResetActionTimer();
            }
        }
    }

    public void InitStandPoints()
    {
        // Child order defines each stand point's index; positions are read once here, so moving a
        // child later does not change paths.
        foreach (Transform child in standPointContainer.transform)
        {
            standPointPositions.Add(new Vector2(child.position.x, child.position.y));
            standPoints.Add(child.GetComponent<StandPointController>());
            visitedPositions.Add(false);
        }
    }

    public virtual void OnEnable()
    {
        // The move sequence uses this transform as its id and DOMove targets it, so a walk freezes
        // while the object is disabled and resumes when it is enabled again.
        transform.DOPlay();
    }

    public virtual void OnDisable()
    {
        transform.DOPause();
    }

    public virtual IEnumerator MoveToPoint(int pointIndex)
    {
        // Clears the previous search so points left marked cannot block this one.
        foundPath = false;

        for (int i = 0; i < standPointPositions.Count; i++)
        {
            visitedPositions[i] = false;
        }

        // The search runs synchronously; if the character already stands on the target,
        // MoveCompleted has run before this call returns.
        TweenToPoint(pointIndex, currentPositionIndex,new List<int>());

        if (!foundPath)
        {
            if(Debug.isDebugBuild)
            Debug.LogWarning("Moving Path Not Found! From " + currentPositionIndex + " to " + pointIndex);
        }
        else
        {
            // currentPositionIndex already equals the target at this point: it is set when the
            // path is found, not when the walk ends.
            if (movePath.Count > 1)
            {
                // OnBeginWalk receives the target's StandPoint name.
                currentAction = ACTION_WALK;
                if(OnBeginWalk != null)
                    OnBeginWalk(((StandPoint)pointIndex).ToString());
            }
            else if (currentAction == string.Empty)
            {
                SetToIdle();
            }
        }

        // Yields once only; the walk itself is driven by the tween sequence.
        yield return null;
    }

    void TweenToPoint(int targetPos, int currentPos, List<int> path)
    {
        // Once a route is found, the rest of the search unwinds without further work, so the first
        // route in connection order is the one walked.
        if (foundPath)
        {
            return;
        }

        // Example from 3 to 5, with 3 linked to 7 and 7 linked to 5: the path grows to [3], then
        // [3,7], then the target 5 is appended. That gives movePath [3,7,5] and two legs.
        if (targetPos == currentPos)
        {
            path.Add(targetPos);
            currentPositionIndex = targetPos;
            foundPath = true;

            movePath = new List<int>(path);

            // Reset so BeforeTweenToPoint starts reading movePath at leg 0.
            tweenCompleteCounter = 0;

            if (path.Count <= 1)
            {
                MoveCompleted();
            }
            else
            {
                float tImer = 0f;
                seq = DOTween.Sequence();

                seq.SetEase(Ease.Linear);
                seq.SetId(transform);

                for (int k = 1; k < path.Count; k++)
                {
                    // Duration is distance divided by speed: a 3-unit leg at movingSpeedTimeScale
                    // 1.5 lasts 2 seconds.
                    float tDuration = Vector2.Distance(standPointPositions[path[k]], standPointPositions[path[k - 1]]) / movingSpeedTimeScale;
                    Vector3 target = new Vector3(standPointPositions[path[k]].x, standPointPositions[path[k]].y, transform.transform.position.z);
                    
                    if (k == path.Count - 1)
                    {
                        target += movePositionOffset;
                        movePositionOffset = Vector3.zero;
                    }

                    // The OnStart and OnComplete of each leg drive facing, animation, sorting
                    // order and arrival.
                    seq.Append(transform.DOMove(target, tDuration).SetEase(Ease.Linear).OnComplete(() => AfterTweenToPoint()).OnStart(() => BeforeTweenToPoint()));

                    tImer += tDuration;
                }

            }

            return;
        }

        // Marked while on the current route and unmarked by the caller after returning, so a point
        // can be reused on another branch but never twice on one route.
        visitedPositions[currentPos] = true;

        for (int i = 0; i < standPoints[currentPos].connections.Length; i++)
        {
            if (!visitedPositions[standPoints[currentPos].connections[i].index])
            {
                path.Add(currentPos);
                TweenToPoint(targetPos, standPoints[currentPos].connections[i].index, path);
                visitedPositions[standPoints[currentPos].connections[i].index] = false;
                path.RemoveAt(path.Count - 1);
            }
        }
    }

    void BeforeTweenToPoint()
    {   
            // tweenCompleteCounter is the index of the leg now starting; the previous leg's
            // OnComplete advanced it.
            int valueFrom = movePath[tweenCompleteCounter];
            int valueTo = movePath[tweenCompleteCounter + 1];

                // Facing comes first because it may switch armatures, which clears the other
                // armature's AnimationName; the check below then restarts the walk on the newly
                // active armature.
                ChangeFacing(standPointPositions[valueFrom],standPointPositions[valueTo]);

                if (currentActiveSkeleton.AnimationName != walkAnims[currentActiveSkeletonIdx])
                {
                    TrackEntry entry = currentActiveSkeleton.state.SetAnimation(0, walkAnims[currentActiveSkeletonIdx], true);
                    if (facingBack)
                    {
                        entry.timeScale = moveBackTimeScale;
                    }
                    else
                    {
                        entry.timeScale = moveFrontTimeScale;
                    }
                }

            // The leg from UPSTAIRS to point 15 changes the sorting order to 200 when it starts,
            // not on arrival.
            if (valueFrom == (int)StandPoint.UPSTAIRS && valueTo == 15)
            {
                SetSkeletonsSortingOrder(200);
            }
            if(OnBeginWalkFromTo != null)
                OnBeginWalkFromTo(valueFrom,valueTo);
    }

    int tweenCompleteCounter;

    void AfterTweenToPoint()
    {
        // Advancing first makes movePath[nextIndex] the point just reached; with [3,7,5], the
        // first completion gives 7 and the second gives 5.
        int nextIndex = (++tweenCompleteCounter);
        int currentPos = movePath[nextIndex];

        // Only these points change the sorting order; all others keep the last value.
        if (currentPos == (int)StandPoint.UPSTAIRS)
        {
            SetSkeletonsSortingOrder((int)Layer.UPSTAIRS);
        }
        else if (currentPos == 21 || currentPos == (int)StandPoint.TREE_FRONT)
        {
            SetSkeletonsSortingOrder((int)Layer.BEHIND_SOFA);
        }
        else if (currentPos == 8 || currentPos == (int)StandPoint.NEAR_BARTENDER)
        {
            SetSkeletonsSortingOrder((int)Layer.OVER_SOFA);
        }

        // Last point reached: without a pending action, the character turns to the front if needed
        // and idles. MoveCompleted runs either way.
        if ((tweenCompleteCounter == movePath.Count - 1 ))
        {
            if (moveCompletedAction == string.Empty)
            {
                if (facingBack)
                {
                    ChangeFacing("SE");
                }
                SetToIdle();
            }

            MoveCompleted();
        }
    }

    protected virtual void MoveCompleted()
    {
        // do specific action after emma completed moving from a point to our destination point
    }

    protected virtual bool DoRandomAction()
    {
        return false;
    }

    /// <summary>
    /// -9999 is a sentinel meaning reuse the stored base. For example, 200 with an offset of 5
    /// gives 205 and stores 200, and a later call with no argument gives 205 again.
    /// </summary>
    public virtual void SetSkeletonsSortingOrder(int sortingOrder = -9999)
    {
        for (int i = 0; i < skeletonsMeshRenderers.Length; i++)
        {
            skeletonsMeshRenderers[i].sortingOrder = (sortingOrder == -9999 ? sortingOrderBeforeOffset : sortingOrder) + sortingOrderOffset;
        }

        if (sortingOrder != -9999)
        {
            sortingOrderBeforeOffset = sortingOrder;
        }
    }

    protected void ChangeFacing(Vector2 posFrom, Vector2 posTo)
    {
        // A target no more than 0.2 above the start counts as downward, which means facing front.
        // For example, (0,0) to (1,0.1) gives SE, and (0,0) to (-1,1) gives NW.
        if (posFrom.y >= posTo.y - 0.2f)
        {
            if (posFrom.x <= posTo.x)
            {
                
                ChangeFacing("SE");
            }
            else
            {
                ChangeFacing("SW");
            }
        }
        else
        {
            if (posFrom.x >= posTo.x)
            {
                ChangeFacing("NW");
            }
            else
            {
                ChangeFacing("NE");
            }
        }
    }

    protected void ChangeFacing(string dir)
    {
        // Only the first two characters matter. S selects the front armature 0 and anything else
        // selects the back armature 1, which must exist; armatures switch only when facingBack
        // changes.
        if (dir[0] == 'S')
        {
            if (facingBack)
            {
                facingBack = false;
                SwitchArmature(0);
            }

            if (dir[1] == 'E')
            {
                // The mirror sense is reversed between armatures: SE and NW use defaultFacingLeft,
                // while SW and NE use its opposite.
                skeletonsAnimations[0].skeleton.FlipX = defaultFacingLeft;
            }
            else
            {
                skeletonsAnimations[0].skeleton.FlipX = !defaultFacingLeft;
            }
        }
        else
        {
            if (!facingBack)
            {
                facingBack = true;
                SwitchArmature(1);
            }

            if (dir[1] == 'W')
            {
                skeletonsAnimations[1].skeleton.FlipX = defaultFacingLeft;
            }
            else
            {
                skeletonsAnimations[1].skeleton.FlipX = !defaultFacingLeft;
            }
        }
    }

    protected virtual void SwitchArmature(int idx)
    {
        for (int i = 0; i < skeletonsAnimations.Length; i++)
        {
            // Only idx stays active; an idx past the end deactivates all armatures and leaves the
            // current skeleton unchanged.
            skeletonsAnimations[i].gameObject.SetActive(idx == i);

            if (idx == i)
            {
                currentActiveSkeleton = skeletonsAnimations[i];
                currentActiveSkeletonIdx = i;
            }
            else
            {
                // Clearing the name makes the walk check see a change when this armature is
                // reactivated, so its animation restarts.
                skeletonsAnimations[i].AnimationName = string.Empty;
            }
        }
    }

    public virtual void FadeSkeletons(float alpha)
    {
        for (int i = 0; i < skeletonsAnimations.Length; i++)
        {
            // Copied per iteration so each closure tweens its own skeleton's alpha over 0.5
            // seconds.
            int ii = i;
            DOTween.To(() => skeletonsAnimations[ii].skeleton.a, x => skeletonsAnimations[ii].skeleton.a = x, alpha, 0.5f);
        }
    }

    public bool IsHidden()
    {
        if (skeletonsAnimations.Length <= 0)
        {
            return false;
        }

        // Any alpha under 1 on the first armature counts as hidden, including partway through a
        // fade in either direction.
        return skeletonsAnimations[0].skeleton.a < 1f;
    }

    protected void SetToIdle()
    {
        // idleAnims is read at the current armature index, which stays 0 with a SkeletonGraphic.
        if (skeletonGraphic == null)
            currentActiveSkeleton.state.SetAnimation(0, idleAnims[currentActiveSkeletonIdx], true);
        else
            skeletonGraphic.AnimationState.SetAnimation(0, idleAnims[currentActiveSkeletonIdx], true);

        currentAction = ACTION_IDLE;

        if(OnBeginIdle != null)
            OnBeginIdle(((StandPoint)currentPositionIndex).ToString());
    }

    protected void ResetActionTimer()
    {
        // The float Range includes both bounds, so the defaults give a wait of 1 to 3 seconds.
        actionTimer = UnityEngine.Random.Range(actionTimerMinValue, actionTimerMaxValue);
    }

    public void WalkRandomPoints()
    {
        if (currentAction != ACTION_IDLE)
        {
            return;
        }

        if (standPointContainer == null)
        {
            return;
        }
        int point;
        // Draws again until the point differs from the current one; the table holds ten distinct
        // points, so a different one is always available.
        do
        {
            point = UnityEngine.Random.Range(0, RANDOM_WALK_POINTS.Length);
            point = RANDOM_WALK_POINTS[point];
        } while (point == currentPositionIndex);

        StartCoroutine(MoveToPoint(point));
    }

    private Sequence seq;

    void OnDestroy()
    {
        // Kills the last move sequence so its callbacks do not run after destruction.
        if(seq != null)
            seq.Kill();
    }
}
