// Stand-in for Spine's Unity components (Spine.Unity): skeleton components whose animation state runs in Update on the frame clock.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>
    /// Components build their skeleton and animation state on first use. Skeleton data is blank and
    /// named after its asset. A placeholder with no asset gets such data and a blank looping
    /// animation on track 0.
    /// </summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
        [NonSerialized] SkeletonData data;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return data ?? (data = new SkeletonData(name));
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] protected Skeleton m_Skeleton;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
        public Skeleton skeleton { get { Initialize(false); return m_Skeleton; } }
        public Skeleton Skeleton { get { return skeleton; } }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (m_Skeleton != null && !overwrite) return;
            skeletonDataAsset = SkeletonAnimation.BlankData(skeletonDataAsset, gameObject);
            m_Skeleton = new Skeleton(skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(true));
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] AnimationState m_State;

        public AnimationState state { get { Initialize(false); return m_State; } }

        // The name of the animation on track 0; an empty name clears the track.
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                // Setting a name here always loops, unlike Spine, which uses the component's loop
                // setting.
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, true);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (m_State != null && !overwrite) return;
            base.Initialize(true);
            m_State = new AnimationState(new AnimationStateData(m_Skeleton.Data));
            StartBlank(m_State, gameObject);
        }

        // The skeleton data and starting animation are set in the prefab, which is not here: a placeholder's skeleton
        // has blank data named after its object and starts on a blank looping animation (no name), as a placeholder's
        // sprite is a blank one.
        internal static void StartBlank(AnimationState state, GameObject go)
        {
            if (go != null && go.isPlaceholder) state.SetAnimation(0, string.Empty, true);
        }

        internal static SkeletonDataAsset BlankData(SkeletonDataAsset asset, GameObject go)
        {
            return asset == null && go != null && go.isPlaceholder ? new SkeletonDataAsset { name = go.name } : asset;
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] Skeleton m_Skeleton;
        [NonSerialized] AnimationState m_State;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
        public Skeleton Skeleton { get { Initialize(false); return m_Skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return m_State; } }
        public Material material { get; set; }

        public void Clear()
        {
            m_Skeleton = null;
            m_State = null;
        }

        public void Initialize(bool overwrite)
        {
            if (m_State != null && !overwrite) return;
            skeletonDataAsset = SkeletonAnimation.BlankData(skeletonDataAsset, gameObject);
            SkeletonData data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(true);
            m_Skeleton = new Skeleton(data);
            m_State = new AnimationState(new AnimationStateData(data));
            SkeletonAnimation.StartBlank(m_State, gameObject);
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachment : Attribute
    {
        public SpineAttachment(bool currentSkinOnly = true, bool returnAttachmentPath = false, bool placeholdersOnly = false, string slotField = "", string dataField = "")
        {
        }

        // An attachment path is "slot/attachment" or a bare attachment name.
        public static Attachment GetAttachment(string attachmentPath, SkeletonData skeletonData)
        {
            if (skeletonData == null || string.IsNullOrEmpty(attachmentPath)) return null;
            // Any path gives a new attachment named by its part after the last slash, while Spine
            // looks that name up in the skeleton data and gives null when it is absent.
            return new Attachment(attachmentPath.Substring(attachmentPath.LastIndexOf('/') + 1));
        }

        public static Attachment GetAttachment(string attachmentPath, SkeletonDataAsset skeletonDataAsset)
        {
            return GetAttachment(attachmentPath, skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(true));
        }
    }
}
