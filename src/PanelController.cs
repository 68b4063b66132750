/*
 * Slides a RectTransform panel in and out along one direction over half a second, relative to the
 * anchored position recorded in Awake. TweenIn starts hideDistance out in the hide direction and
 * moves to the rest position, or the same distance past it when startInside is set. TweenOut moves
 * back out, or to the rest position when startInside is set. Raycasts are blocked while the panel
 * moves. Global panels register their tween in Core's list, and each completion raises a
 * "panel_in" or "panel_out" dialogue event.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent (typeof (RectTransform))]
public class PanelController : MonoBehaviour {

    public PanelDirection hideDirection;
    public bool startInside;
    /// <summary>
    /// Measured in anchored-position units. A value of 200 with RIGHT gives an offset of (200, 0).
    /// </summary>
    public int hideDistance = 200;
    /// <summary>
    /// Only TweenOut's completion reads this, deactivating the object after it slides out.
    /// </summary>
    public bool disableOnTweenIn = true;
    public bool isGlobal;
    public bool isTweening;
    public bool tweenedIn;
    public bool timeScaleDependent;

    CanvasGroup canvasGroup;
    Vector2 v2Dir;
    /// <summary>
    /// Captured once in Awake, so every slide is relative to that position.
    /// </summary>
    Vector2 initialPosition;
    RectTransform rectTransform;

    void Awake () {
        v2Dir = GetDirectionFromPanelDirection (hideDirection);
        canvasGroup = GetComponent<CanvasGroup> ();
        rectTransform = GetComponent<RectTransform> ();
        initialPosition = rectTransform.anchoredPosition;
    }

    public void TweenIn () {
        isTweening = true;
        // Killing without completion stops an in-flight slide from later deactivating the panel or
        // raising its event.
        DOTween.Kill (rectTransform);

        gameObject.SetActive (true);

        // The panel always jumps to the hidden offset first, so TweenIn animates from outside even
        // if the panel was already in.
        rectTransform.anchoredPosition = initialPosition + v2Dir * hideDistance;

        if (canvasGroup != null) {
            canvasGroup.blocksRaycasts = false;
        }

        Vector2 vec = Vector2.zero;
        if (startInside) {
            vec = -v2Dir * hideDistance;
        }
        
        rectTransform.DOAnchorPos (initialPosition + vec, 0.5f).SetEase (Ease.OutSine).OnComplete (() => {
            if (canvasGroup != null) {
                canvasGroup.blocksRaycasts = true;
            }

            if (isGlobal) {
                Core.Instance.globalTweens.Remove (rectTransform);
            }

            Core.Instance.dialogueManager.DialogueEvent.Invoke("panel_in");
            tweenedIn = true;
            isTweening = false;
        }).SetId (rectTransform).SetUpdate (!timeScaleDependent);

        if (isGlobal) {
            Core.Instance.globalTweens.Add (rectTransform);
        }
    }

    public void TweenOut () {
        isTweening = true;

        if (!gameObject.activeSelf) {
            gameObject.SetActive (true);
        }

        DOTween.Kill (rectTransform);
        
        if (canvasGroup != null) {
            canvasGroup.blocksRaycasts = false;
        }

        Vector2 vec = Vector2.zero;
        if (!startInside) {
            vec = v2Dir * hideDistance;
        }

        rectTransform.DOAnchorPos (initialPosition + vec, 0.5f).SetEase (Ease.InSine).OnComplete (() => {
            if (disableOnTweenIn) {
                gameObject.SetActive (false);
            }

            if (canvasGroup != null) {
                canvasGroup.blocksRaycasts = true;
            }

            if (isGlobal) {
                Core.Instance.globalTweens.Remove (rectTransform);
            }

            Core.Instance.dialogueManager.DialogueEvent.Invoke("panel_out");
            tweenedIn = false;
            isTweening = false;
        }).SetId (rectTransform).SetUpdate (!timeScaleDependent);

        if (isGlobal) {
            Core.Instance.globalTweens.Add (rectTransform);
        }
    }

    /// <summary>
    /// The switch uses the hideDirection field rather than dir. Awake passes that field anyway. An
    /// unmatched value gives zero, so the panel does not move.
    /// </summary>
    Vector2 GetDirectionFromPanelDirection (PanelDirection dir) {
        switch (hideDirection) {
            case PanelDirection.UP:
                return Vector2.up;
            case PanelDirection.DOWN:
                return Vector2.down;
            case PanelDirection.LEFT:
                return Vector2.left;
            case PanelDirection.RIGHT:
                return Vector2.right;
        }

        return Vector2.zero;
    }

    void OnDestroy () {
        if (Core.isQuitting) {
            return;
        }

        // A killed tween skips the OnComplete that would remove the entry, so it is removed here
        // if still present.
        if (Core.Instance.globalTweens.Contains (rectTransform)) {
            Core.Instance.globalTweens.Remove (rectTransform);
        }
        
        DOTween.Kill (rectTransform);
    }
}
