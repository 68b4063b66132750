// Stand-in for UnityEngine.RectTransformUtility: a plain test of a screen point against a RectTransform's world rect.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // The canvas maps world units to screen pixels one to one; the camera is not used.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null)
                return false;
            Rect r = rect.rect;
            Vector3 p = rect.position;
            Vector3 s = rect.lossyScale;
            float xMin = p.x + r.xMin * s.x, xMax = p.x + r.xMax * s.x;
            float yMin = p.y + r.yMin * s.y, yMax = p.y + r.yMax * s.y;
            return screenPoint.x >= Mathf.Min(xMin, xMax) && screenPoint.x <= Mathf.Max(xMin, xMax)
                && screenPoint.y >= Mathf.Min(yMin, yMax) && screenPoint.y <= Mathf.Max(yMin, yMax);
        }
    }
}
