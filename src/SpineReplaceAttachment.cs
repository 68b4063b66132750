using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineReplaceAttachment : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataSource;
    [SpineAttachment(false, true, false, "", "skeletonDataSource")]
    public string attachmentPath;
    [SpineSlot]
    public string targetSlot;

    // Use this for initialization
    void Start()
    {
        SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();
        Skeleton skeleton = skeletonRenderer.skeleton;
        Slot slot = skeleton.FindSlot(targetSlot);

        // The skeletonDataSource asset must contain attachmentPath; the slot is looked up on the
        // renderer's own skeleton.
        Attachment attachment = SpineAttachment.GetAttachment(attachmentPath, skeletonDataSource);

        slot.Attachment = attachment;
    }
}
