// Stand-in for UnityEngine.UI.Image: keeps its sprite, type and fill; native size is the sprite's pixel size.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>
        /// Pixels-per-unit and the sliced or tiled cases are ignored; Unity divides the sprite size
        /// by the image's pixels-per-unit.
        /// </summary>
        public float preferredWidth { get { return m_Sprite == null ? 0f : m_Sprite.rect.width; } }
        public float preferredHeight { get { return m_Sprite == null ? 0f : m_Sprite.rect.height; } }

        public override void SetNativeSize()
        {
            if (m_Sprite == null)
                return;
            rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }
}
