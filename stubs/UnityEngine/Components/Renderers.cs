// Stand-in for UnityEngine renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer) and materials: kept values, nothing drawn; leaving the main camera's view sends OnBecameInvisible.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Renderer : Component
    {
        MaterialPropertyBlock propertyBlock;
        // In the main camera's view at the last frame's end (the engine sends OnBecameInvisible when it leaves).
        [System.NonSerialized] internal bool visible;

        public Renderer()
        {
            Engine.renderers.Add(this);
        }

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { propertyBlock = properties; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        // The sprite's own bounds placed at the transform's position and scaled by its scale.
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                    return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 center = Vector3.Scale(local.center, scale);
                Vector3 size = Vector3.Scale(local.size, scale);
                size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
                return new Bounds(transform.position + center, size);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Length; i++)
                positions[i] = newPositions[i];
        }
    }
}
