// Stand-in for the Spine runtime (Spine): animation tracks whose entries last a fixed time on the frame clock, raising Start/Complete/End; skeleton values are kept.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Animations exist for any name and last one second, and Update moves each track on and raises
    /// Start, End and Complete in queue order. SetAnimation and AddAnimation accept any name here,
    /// whereas Spine throws for an animation missing from the skeleton data. SetMix only stores
    /// durations, which never blend two entries or shorten a queued entry's delay as Spine's mixes
    /// do.
    /// </summary>
    public class Animation
    {
        // There is no skeleton data here, so every animation lasts one second.
        public const float FixedDuration = 1f;

        public readonly string name;

        public Animation(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }
        public float Duration { get { return FixedDuration; } }
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal float delay, trackTime;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }
        public bool Loop { get; }
        public float timeScale = 1f;
        public float TimeScale { get { return timeScale; } set { timeScale = value; } }
        public float AnimationEnd { get { return Animation.Duration; } }
        public float AnimationTime { get { return Loop ? trackTime % AnimationEnd : Math.Min(trackTime, AnimationEnd); } }

        public event AnimationState.TrackEntryDelegate Complete;

        internal void RaiseComplete()
        {
            if (Complete != null) Complete(this);
        }

        public override string ToString()
        {
            return Animation == null ? "<none>" : Animation.Name;
        }
    }

    public class AnimationStateData
    {
        readonly Dictionary<(string, string), float> mixes = new Dictionary<(string, string), float>();

        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; }

        public void SetMix(string fromName, string toName, float duration)
        {
            mixes[(fromName, toName)] = duration;
        }
    }

    /// <summary>
    /// Tracks of entries. A non-looping entry completes once and stays current until replaced; a looping one
    /// completes every cycle. Replacing an entry ends it. Events run in order, handlers may change the tracks.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        enum Kind { Start, End, Complete }

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<(Kind kind, TrackEntry entry)> queue = new List<(Kind, TrackEntry)>();
        bool draining;

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; }
        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start, End, Complete;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, new Animation(animationName), loop);
            SetCurrent(trackIndex, entry);
            Drain();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.delay = delay;
                return first;
            }
            while (last.next != null) last = last.next;
            TrackEntry entry = new TrackEntry(trackIndex, new Animation(animationName), loop);
            if (delay <= 0)
                delay += last.Loop ? last.AnimationEnd * (1 + (int)(last.trackTime / last.AnimationEnd)) : Math.Max(last.AnimationEnd, last.trackTime);
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            queue.Add((Kind.End, current));
            Drain();
        }

        // Moves every track on by delta seconds (scaled by the state's and the entry's time scale).
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                float d = delta * current.timeScale;
                if (current.delay > 0)
                {
                    current.delay -= d;
                    if (current.delay > 0) continue;
                    d = -current.delay;
                    current.delay = 0;
                }
                float before = current.trackTime, duration = current.AnimationEnd;
                current.trackTime += d;
                if (current.Loop)
                {
                    for (int n = (int)(current.trackTime / duration) - (int)(before / duration); n > 0; n--) queue.Add((Kind.Complete, current));
                }
                else if (before < duration && current.trackTime >= duration)
                {
                    queue.Add((Kind.Complete, current));
                }
                TrackEntry next = current.next;
                if (next != null && current.trackTime >= next.delay)
                {
                    next.trackTime = current.trackTime - next.delay;
                    next.delay = 0;
                    current.next = null;
                    tracks[i] = next;
                    queue.Add((Kind.End, current));
                    queue.Add((Kind.Start, next));
                }
            }
            Drain();
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry old = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (old != null)
            {
                old.next = null;
                queue.Add((Kind.End, old));
            }
            queue.Add((Kind.Start, entry));
        }

        void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                for (int i = 0; i < queue.Count; i++)
                {
                    TrackEntry entry = queue[i].entry;
                    switch (queue[i].kind)
                    {
                        case Kind.Start:
                            if (Start != null) Start(entry);
                            break;
                        case Kind.End:
                            if (End != null) End(entry);
                            break;
                        case Kind.Complete:
                            entry.RaiseComplete();
                            if (Complete != null) Complete(entry);
                            break;
                    }
                }
            }
            finally
            {
                queue.Clear();
                draining = false;
            }
        }
    }

    public class SkeletonData
    {
        public SkeletonData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Attachment
    {
        public Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Slot
    {
        public Slot(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Attachment Attachment { get; set; }
    }

    public class Bone
    {
        public Bone(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
    }

    /// <summary>Slots and bones are made on first look-up by name and keep what is set on them.</summary>
    public class Skeleton
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; }
        public bool FlipX { get; set; }
        public float a = 1f;

        /// <summary>
        /// Any name gives a slot, made once and then kept; Spine returns null for a slot its
        /// skeleton data lacks.
        /// </summary>
        public Slot FindSlot(string slotName)
        {
            if (slotName == null) return null;
            if (!slots.TryGetValue(slotName, out Slot slot)) slots[slotName] = slot = new Slot(slotName);
            return slot;
        }

        /// <summary>
        /// As with slots, an unknown bone name makes a bone here instead of giving null as Spine
        /// does.
        /// </summary>
        public Bone FindBone(string boneName)
        {
            if (boneName == null) return null;
            if (!bones.TryGetValue(boneName, out Bone bone)) bones[boneName] = bone = new Bone(boneName);
            return bone;
        }
    }
}
