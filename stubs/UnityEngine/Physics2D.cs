// Stand-in for UnityEngine's Camera, 2D colliders and Physics2D ray casts over box colliders (world bounds from size, offset, position and scale).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Set once from the screen size when the camera is made, so later screen size changes
        /// don't affect it; in Unity, aspect follows the current screen or view size unless it is
        /// set.
        /// </summary>
        public float aspect { get; set; } = (float)Screen.width / Screen.height;

        // The enabled camera tagged "MainCamera".
        public static Camera main =>
            Engine.SceneObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // Screen and world points are the same numbers here (nothing is drawn).
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public Collider2D()
        {
            Engine.colliders.Add(this);
        }

        internal virtual Vector2 LocalSize => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                var t = transform;
                if (t == null) return new Bounds(offset, LocalSize);
                var s = t.lossyScale;
                // The size ignores rotation, so a rotated box keeps its unrotated extent here, and
                // ray casts test that axis-aligned box; Unity's bounds enclose the rotated shape,
                // and its casts test the real shape.
                var size = new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), 0);
                var center = t.TransformPoint(offset);
                return new Bounds(new Vector3(center.x, center.y, t.position.z), size);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // Added beside a sprite, it takes the sprite's size, as Unity does.
        public BoxCollider2D()
        {
            var sr = m_GameObject != null ? m_GameObject.FindComponent(typeof(SpriteRenderer)) as SpriteRenderer : null;
            if (sr != null && sr.sprite != null) size = sr.sprite.bounds.size;
        }

        internal override Vector2 LocalSize => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);

        // Hits on enabled colliders of active objects, nearest first (a ray starting inside a box hits it at distance 0).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.normalized;
            foreach (var c in Engine.colliders.ToArray())
            {
                if (c.destroyed || !c.enabled || c.m_GameObject == null || !c.m_GameObject.activated) continue;
                if ((layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
                var b = c.bounds;
                if (Slab(origin, dir, b, out float t) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(Vector2 o, Vector2 d, Bounds b, out float tHit)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            tHit = 0f;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y;
                float lo = i == 0 ? b.min.x : b.min.y, hi = i == 0 ? b.max.x : b.max.y;
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi) return false;
                }
                else
                {
                    float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    tmin = Math.Max(tmin, t1);
                    tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) return false;
                }
            }
            tHit = tmin;
            return true;
        }
    }
}
