// Stand-in for TouchScript (input): gesture components whose events the host raises through Tap/Press/Move/Drag.
using System;
using System.Collections.Generic;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript.Hit
{
    /// <summary>What a pointer hit: the 2D raycast result the host made for the tap.</summary>
    public struct HitData
    {
        public HitData(RaycastHit2D raycastHit2D)
        {
            RaycastHit2D = raycastHit2D;
        }

        public RaycastHit2D RaycastHit2D { get; }
    }
}

namespace TouchScript.Layers
{
    public class StandardLayer : MonoBehaviour
    {
        public LayerMask LayerMask { get; set; } = -1;
    }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        readonly List<Gesture> friendlyGestures = new List<Gesture>();
        protected HitData hit;

        public Vector2 NormalizedScreenPosition { get; protected set; } = new Vector2(0.5f, 0.5f);
        public Vector2 PreviousNormalizedScreenPosition { get; protected set; }

        public void AddFriendlyGesture(Gesture gesture)
        {
            if (gesture != null && !friendlyGestures.Contains(gesture)) friendlyGestures.Add(gesture);
        }

        public HitData GetScreenPositionHitData()
        {
            return hit;
        }

        // A gesture recognizes only while its component is enabled on an active object.
        protected bool Raise(EventHandler<EventArgs> handler)
        {
            if (!isActiveAndEnabled) return false;
            if (handler != null) handler(this, EventArgs.Empty);
            return true;
        }
    }

    public class TapGesture : Gesture
    {
        public float TimeLimit { get; set; } = float.PositiveInfinity;
        public float DistanceLimit { get; set; } = float.PositiveInfinity;

        public event EventHandler<EventArgs> Tapped;

        /// <summary>Host entry: a tap that hit what the given data says; raises Tapped.</summary>
        public bool Tap(HitData hitData)
        {
            hit = hitData;
            return Raise(Tapped);
        }
    }

    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        /// <summary>Host entry: a pointer went down on the object; raises Pressed.</summary>
        public bool Press()
        {
            return Raise(Pressed);
        }
    }

    public class MetaGesture : Gesture
    {
        public event EventHandler<EventArgs> PointerPressed;
        public event EventHandler<EventArgs> PointerUpdated;

        /// <summary>Host entry: a pointer went down at a screen position (0..1 each way); raises PointerPressed.</summary>
        public bool Press(Vector2 normalizedScreenPosition)
        {
            PreviousNormalizedScreenPosition = NormalizedScreenPosition = normalizedScreenPosition;
            return Raise(PointerPressed);
        }

        /// <summary>Host entry: the pointer moved to a screen position (0..1 each way); raises PointerUpdated.</summary>
        public bool Move(Vector2 normalizedScreenPosition)
        {
            PreviousNormalizedScreenPosition = NormalizedScreenPosition;
            NormalizedScreenPosition = normalizedScreenPosition;
            return Raise(PointerUpdated);
        }
    }
}

namespace TouchScript.Gestures.TransformGestures
{
    public class TransformGesture : Gesture
    {
        public Vector3 DeltaPosition { get; private set; }
        public float DeltaScale { get; private set; } = 1f;

        public event EventHandler<EventArgs> Transformed;

        /// <summary>Host entry: one drag step of delta world units, optionally scaling (pinch) by scale; raises Transformed.</summary>
        public bool Drag(Vector3 delta, float scale = 1f)
        {
            DeltaPosition = delta;
            DeltaScale = scale;
            PreviousNormalizedScreenPosition = NormalizedScreenPosition;
            // The main camera shows orthographicSize * 2 world units high and aspect times that wide.
            Camera cam = Camera.main;
            float height = cam != null ? cam.orthographicSize * 2f : 10f, width = height * (cam != null ? cam.aspect : 1f);
            NormalizedScreenPosition += new Vector2(delta.x / width, delta.y / height);
            bool raised = Raise(Transformed);
            DeltaPosition = Vector3.zero;
            DeltaScale = 1f;
            return raised;
        }
    }
}

namespace TouchScript.Gestures.TransformGestures.Clustered
{
    public class ClusteredTransformGesture : TransformGesture
    {
    }
}
