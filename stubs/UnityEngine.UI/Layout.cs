// Stand-in for UnityEngine.UI scroll, scaler, fitters, masks and layout: kept values (nothing is drawn or laid out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode verticalFit { get; set; }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    public class Mask : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour
    {
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        // There is no layout pass here: positions and sizes are the values code sets.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
