/*
 * Animates a window in and out by scaling its transform, and hands show and close requests to the
 * core window manager. isTweening is true while either scale animation runs. The escape
 * interceptor reads it to ignore Escape mid-animation.
 */
using DG.Tweening;
using UnityEngine;

public class WindowController : MonoBehaviour
{
    [HideInInspector]
    private bool _isTweening = false;
    public bool isTweening
    {
        get
        {
            return _isTweening;
        }
    }
    public bool closableByPressingBack = true;

    public void AnimateShowWindow(Vector2 windowPosition = default(Vector2), System.Action onComplete = null)
    {
        // A zero position means keep the current one, so this cannot move a window to exactly the
        // origin.
        if (windowPosition != Vector2.zero) transform.position = windowPosition;
        transform.localScale = new Vector3(0.001f, 0.001f, 1f);
        gameObject.SetActive(true);
        _isTweening = true;
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
        // is 0.
        transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true).OnComplete(() => {
            _isTweening = false;
            if (onComplete != null) onComplete();
        });
    }

    public void AnimateCloseWindow(System.Action onComplete = null, System.Action onDeactivate = null)
    {
        _isTweening = true;
        transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad).SetUpdate(true).OnComplete(() => {
            _isTweening = false;
            if (onComplete != null) onComplete();
            // onComplete runs while the window is still active; onDeactivate runs after it is
            // hidden.
            gameObject.SetActive(false);
            if (onDeactivate != null) onDeactivate();
        });
    }

    public void ShowWindow(Vector2 position = default(Vector2), bool useAnim = true, System.Action activatedAction = null)
    {
        Singleton<Core>.Instance.windowManager.ShowWindow(this, position, useAnim, activatedAction);
    }

    public void CloseWindow(bool useAnim = true, bool destroyOnClose = true, System.Action closedAction = null)
    {
        Singleton<Core>.Instance.windowManager.CloseWindow(this, useAnim, destroyOnClose, closedAction);
    }

    public void CloseWindow()
    {
        CloseWindow(true);
    }
}
