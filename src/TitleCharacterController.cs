/*
 * Plays a one-shot greeting on the first SkeletonAnimation found under this object, inactive
 * children included, then loops idle.
 */
using Spine.Unity;
using UnityEngine;

public class TitleCharacterController : MonoBehaviour
{
    protected MeshRenderer[] skeletonsMeshRenderers;
    protected SkeletonAnimation[] skeletonsAnimations;
    protected SkeletonAnimation currentActiveSkeleton;
    public SkeletonGraphic skeletonGraphic;

    // Start is called before the first frame update
    void Start()
    {
        skeletonsAnimations = GetComponentsInChildren<SkeletonAnimation>(true);
        currentActiveSkeleton = skeletonsAnimations[0];
        // set mixing for hello->idle
        skeletonsAnimations[0].state.Data.SetMix("say hello", "idle", 0);
        currentActiveSkeleton.state.SetAnimation(0, "say hello", false);
        // A delay of 0 starts idle as soon as the non-looping greeting ends.
        currentActiveSkeleton.state.AddAnimation(0, "idle", true, 0f);
    }
}
