/*
 * Builds two overlay UI elements in Awake, both under Core's topLayerCanvas and placed behind its
 * other children. The first is a pool of floating "got something" texts; the second is a single
 * tooltip widget loaded from Resources. ShowGotSomethingText takes a pooled text and puts it
 * either at the given point or in a stacked slot based on how many texts are visible. It clamps
 * the text inside a fixed world-space box, tweens it a short distance and hides it again.
 * ShowTooltip fills and sizes the widget, picks an arrow side from the screen position when asked
 * for AUTO, then anchors and rotates the arrow. It offsets the widget away from the point and
 * fades it in, then out after tooltipDuration. All tweens carry the id "global".
 */
using UnityEngine;
using UnityEngine.UI;
using EZObjectPools;
using DG.Tweening;
using TMPro;

public class TooltipManager : MonoBehaviour {

    EZObjectPools.EZObjectPool textPool;
    public GameObject tooltipWidget;
    RectTransform tooltipRectTransform;
    RectTransform tooltipArrowRectTransform;
    RectTransform tooltipDescRectTransform;
    TextMeshProUGUI tooltipTitle;
    TextMeshProUGUI tooltipDescription;
    CanvasGroup tooltipCG;
    /// <summary>
    /// Number of floating texts started and not yet finished. It rises in ShowGotSomethingText,
    /// falls in the tween's completion and never goes below zero. It picks the vertical slot for
    /// texts shown without a position.
    /// </summary>
    int totalGotSomethingTextVisible = 0;

    public float tooltipDuration = 4f;
    public float gotSomethingTextDuration = 2f;

    // Awake, not Start: Core.ReInit adds this component and adds the offline energy in the same frame.
    private void Awake()
    {
        // Template for the pool; it is hidden once the pool has been created from it.
        GameObject gotSomethingTextGO = new GameObject("Got Something Text Info");

        TextMeshProUGUI text3d = gotSomethingTextGO.AddComponent<TextMeshProUGUI>();
        text3d.transform.SetParent(Singleton<Core>.Instance.topLayerCanvas.transform, false);
        // First sibling under topLayerCanvas, so it renders behind later children of that canvas.
        text3d.transform.SetAsFirstSibling();
        text3d.fontSize = 24;
        text3d.rectTransform.sizeDelta = new Vector2(300, 30);
        text3d.alignment = TextAlignmentOptions.Midline;
        // Floating texts do not catch pointer raycasts, so they never block clicks on the UI
        // beneath.
        text3d.raycastTarget = false;

        ContentSizeFitter textSizeFitter = gotSomethingTextGO.AddComponent<ContentSizeFitter>();
        // Height follows the text's preferred height while the width stays at the 300 set above.
        textSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        textPool = EZObjectPool.CreateObjectPool(gotSomethingTextGO, "Got Something Text Pool", 20, true, true, true);
        textPool.transform.SetParent(Singleton<Core>.Instance.topLayerCanvas.transform, false);
        textPool.transform.SetAsFirstSibling();

        gotSomethingTextGO.SetActive(false);

        // The widget is also sent behind its siblings and stays hidden until ShowTooltip runs.
        tooltipWidget = Instantiate(Resources.Load<GameObject>("AllScene/Tooltip Widget"), Singleton<Core>.Instance.topLayerCanvas.transform, false);
        tooltipWidget.transform.SetAsFirstSibling();
        tooltipWidget.SetActive(false);

        // These child names must exist in the prefab; if Find returns null, the GetComponent call
        // throws.
        tooltipArrowRectTransform = tooltipWidget.transform.Find("Tooltip Arrow").GetComponent<RectTransform>();
        tooltipTitle = tooltipWidget.transform.Find("Tooltip Title Text").GetComponent<TextMeshProUGUI>();
        tooltipDescription = tooltipWidget.transform.Find("Tooltip Text").GetComponent<TextMeshProUGUI>();
        tooltipDescRectTransform = tooltipDescription.gameObject.GetComponent<RectTransform>();
        tooltipRectTransform = tooltipWidget.GetComponent<RectTransform>();
        tooltipCG = tooltipWidget.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Defaults work as markers. A zero position means "use the next stacked slot", so an explicit
    /// (0,0) cannot be requested. A default Color equals Color.clear, which is shown as white.
    /// </summary>
    public void ShowGotSomethingText(string text, Vector2 position = default(Vector2), Color color = new Color(), int fontSize = 24)
    {
        GameObject gotSomethingTextGO;
        // When TryGetNextObject returns false, nothing is shown and the visible counter stays
        // unchanged.
        if (textPool.TryGetNextObject(position, Quaternion.identity, out gotSomethingTextGO))
        {
            TextMeshProUGUI text3d = gotSomethingTextGO.GetComponent<TextMeshProUGUI>();

            if(position == Vector2.zero)
            {
                // Stacked slots step down 0.3 per visible text at x = 0. For example, with two
                // texts visible the new one goes to y = 0.5 − 0.6 = −0.1.
                position = new Vector2(0, 0.5f - (totalGotSomethingTextVisible*0.3f));
            }
            text3d.fontSize = fontSize;
            text3d.text = text;

            float width = text3d.rectTransform.sizeDelta.x, height = text3d.rectTransform.sizeDelta.y;
            // Keeps the text inside x in [−5.12, 5.12] and y in [−3, 3], shrunk by half its size
            // at 100 units per world unit. For width 300, x is limited to ±3.62 (5.12 − 1.5); for
            // height 30, y is limited to ±2.85.
            position = new Vector2(Mathf.Clamp(position.x, -5.12f + (width / 200), 5.12f - (width / 200)), Mathf.Clamp(position.y, -3f + (height / 200), 3f - (height / 200)));
            text3d.rectTransform.position = position;

            if (color.Equals(Color.clear))
            {
                text3d.color = Color.white;
            }
                
            else
                text3d.color = color;

            gotSomethingTextGO.SetActive(true);
            // Drifts 0.35 upward, except that a text above y = 2 drifts downward instead.
            // SetUpdate(true) lets it run independently of Time.timeScale.
            text3d.rectTransform.DOMoveY(position.y + (position.y > 2 ? -0.35f : 0.35f), gotSomethingTextDuration)
                .SetEase(Ease.OutCubic)
                .SetId("global")
                .SetUpdate(true)
                .OnComplete(() => { 
                    gotSomethingTextGO.SetActive(false);
                    // Guards against going negative if the counter was already at zero.
                    if(totalGotSomethingTextVisible > 0)
                        totalGotSomethingTextVisible--;
                });
            totalGotSomethingTextVisible++;
        }
    }

    public void ShowTooltip(string title = "", string desc = "", Vector2 position = default(Vector2), TooltipArrow tooltipArrow = TooltipArrow.AUTO, float width = 200, float tooltipOffset = 0.5f)
    {
        // DOFade uses the CanvasGroup as its tween target, so this cancels a previous tooltip's
        // fades, including the delayed fade-out that would otherwise hide this one early.
        DOTween.Kill(tooltipCG);

        tooltipTitle.SetText(title);
        tooltipDescription.SetText(desc);
        // Only the width comes from the caller; the height is left for the layout rebuild to set.
        tooltipRectTransform.sizeDelta = new Vector2(width, tooltipRectTransform.sizeDelta.y);
        tooltipWidget.SetActive(true);
        // An empty title or description hides that child, so the layout collapses around the
        // remaining text.
        tooltipTitle.gameObject.SetActive(!string.IsNullOrEmpty(title));
        tooltipDescRectTransform.gameObject.SetActive(!string.IsNullOrEmpty(desc));

        // Rebuilds the layout now so that sizeDelta reflects the new text before the offsets are
        // computed from it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(tooltipRectTransform);
        Vector2 sizeDelta = tooltipRectTransform.sizeDelta;

        // AUTO chooses only side, top or bottom arrows. Points with y > 0 get a top arrow (widget
        // below the point); y ≤ 0 gets a bottom arrow. Beyond x = ±4 a corner arrow is used, or a
        // side arrow while |y| < 2. For example, (−4.5, 1) gives LEFT, (−4.5, 2.5) gives TOP_LEFT
        // and (0, −1) gives BOTTOM.
        if (tooltipArrow == TooltipArrow.AUTO)
        {
            if(position.y > 0)
            {
                if (position.x < -4 && position.y < 2)
                    tooltipArrow = TooltipArrow.LEFT;
                else if (position.x > 4 && position.y < 2)
                    tooltipArrow = TooltipArrow.RIGHT;
                else if (position.x < -4)
                    tooltipArrow = TooltipArrow.TOP_LEFT;
                else if (position.x > 4)
                    tooltipArrow = TooltipArrow.TOP_RIGHT;
                else
                    tooltipArrow = TooltipArrow.TOP;
            }
            else
            {
                if (position.x < -4 && position.y > -2)
                    tooltipArrow = TooltipArrow.LEFT;
                else if (position.x > 4 && position.y > -2)
                    tooltipArrow = TooltipArrow.RIGHT;
                else if (position.x < -4)
                    tooltipArrow = TooltipArrow.BOTTOM_LEFT;
                else if (position.x > 4)
                    tooltipArrow = TooltipArrow.BOTTOM_RIGHT;
                else
                    tooltipArrow = TooltipArrow.BOTTOM;
            }
        }

        float xAnchor;
        float yAnchor;
        float xOffset;
        float yOffset;

        // The anchor places the arrow as a fraction of the widget's width. The offset moves the
        // widget's position away from the point: half the width at 1/100 scale plus tooltipOffset.
        // For example, width 200 with LEFT gives 1 + 0.5 = 1.5. Corner arrows use 0.004, which is
        // the 0.4-width distance from the centre to the 0.1/0.9 anchor, so with a centred pivot
        // the arrow sits over the point.
        if (tooltipArrow == TooltipArrow.LEFT || tooltipArrow == TooltipArrow.LEFT_BOTTOM || tooltipArrow == TooltipArrow.LEFT_TOP)
        {
            xAnchor = 0;
            xOffset = (sizeDelta.x * 0.005f) + tooltipOffset;
        }
        else if (tooltipArrow == TooltipArrow.BOTTOM_LEFT || tooltipArrow == TooltipArrow.TOP_LEFT)
        {
            xAnchor = 0.1f;
            xOffset = sizeDelta.x * 0.004f;
        }
        else if (tooltipArrow == TooltipArrow.TOP || tooltipArrow == TooltipArrow.BOTTOM)
        {
            xAnchor = 0.5f;
            xOffset = 0f;
        }
        else if (tooltipArrow == TooltipArrow.BOTTOM_RIGHT || tooltipArrow == TooltipArrow.TOP_RIGHT)
        {
            xAnchor = 0.9f;
            xOffset = -sizeDelta.x * 0.004f;
        }
        else
        {
            xAnchor = 1;
            xOffset = -(sizeDelta.x * 0.005f) - tooltipOffset;
        }

        // Mirrors the x logic vertically; LEFT_/RIGHT_ variants use a 0.2/0.8 anchor, which lies
        // 0.3 of the height from the centre, hence 0.003. The final branch covers the TOP family
        // and places the widget below the point.
        if (tooltipArrow == TooltipArrow.BOTTOM || tooltipArrow == TooltipArrow.BOTTOM_LEFT || tooltipArrow == TooltipArrow.BOTTOM_RIGHT)
        {
            yAnchor = 0;
            yOffset = (sizeDelta.y * 0.005f) + tooltipOffset;
        }
        else if (tooltipArrow == TooltipArrow.LEFT_BOTTOM || tooltipArrow == TooltipArrow.RIGHT_BOTTOM)
        {
            yAnchor = 0.2f;
            yOffset = sizeDelta.y * 0.003f;
        }
        else if (tooltipArrow == TooltipArrow.RIGHT || tooltipArrow == TooltipArrow.LEFT)
        {
            yAnchor = 0.5f;
            yOffset = 0f;
        }
        else if (tooltipArrow == TooltipArrow.LEFT_TOP || tooltipArrow == TooltipArrow.RIGHT_TOP)
        {
            yAnchor = 0.8f;
            yOffset = -sizeDelta.y * 0.003f;
        }
        else
        {
            yAnchor = 1;
            yOffset = -(sizeDelta.y * 0.005f) - tooltipOffset;
        }

        RectTransform arrowRectTransform = tooltipArrowRectTransform;
        tooltipArrowRectTransform.anchorMin = tooltipArrowRectTransform.anchorMax
            = new Vector2(xAnchor, yAnchor);

        // The position is in world space, like the offsets computed above.
        tooltipRectTransform.position = position + new Vector2(xOffset, yOffset);
        
        // Bottom arrows keep 0°, top arrows 180°, left arrows −90°, and the remaining right-side
        // arrows 90°.
        if(tooltipArrow == TooltipArrow.TOP || tooltipArrow == TooltipArrow.TOP_LEFT || tooltipArrow == TooltipArrow.TOP_RIGHT)
            tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        else if (tooltipArrow == TooltipArrow.BOTTOM || tooltipArrow == TooltipArrow.BOTTOM_LEFT || tooltipArrow == TooltipArrow.BOTTOM_RIGHT)
            tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        else if (tooltipArrow == TooltipArrow.LEFT || tooltipArrow == TooltipArrow.LEFT_BOTTOM || tooltipArrow == TooltipArrow.LEFT_TOP)
            tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
        else
            tooltipArrowRectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));


        // Both fades start now. The fade-out waits tooltipDuration, so by default the tooltip is
        // fully visible from 0.5 s to 4 s, gone by 4.5 s, and then deactivated.
        tooltipCG.alpha = 0;
        tooltipCG.DOFade(1, 0.5f).SetId("global");
        tooltipCG.DOFade(0, 0.5f).SetDelay(tooltipDuration).SetId("global").OnComplete(OnFadeTooltipComplete);
        
        
    }

    public void HideTooltipImmediately()
    {
        // Returns early when the widget was never created or has been destroyed.
        if (!tooltipWidget) return;

        tooltipWidget.SetActive(false);
        tooltipCG.alpha = 0;
    }

    void OnFadeTooltipComplete()
    {
        tooltipWidget.SetActive(false);
    }
}
