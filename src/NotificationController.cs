/*
 * Shows or hides its object depending on whether the notifications manager has a notification for
 * the assigned id. It refreshes on Start and on each notificationUpdated event for that id. The
 * subscription is made in Awake, not OnEnable, so events still arrive while the object is hidden.
 * Each enable plays a punch-scale, and disabling kills tweens targeting the transform.
 */
using UnityEngine;
using DG.Tweening;

public class NotificationController : MonoBehaviour {

    public NotificationsID notificationID;

    void Awake () {
        Core.Instance.notificationsManager.notificationUpdated += NotificationUpdated;
    }

    void OnDestroy () {
        if (Core.isQuitting) {
            return;
        }

        Core.Instance.notificationsManager.notificationUpdated -= NotificationUpdated;
    }

    void OnEnable () {
        Utilities.TweenPunchScaleButton (transform);
    }

    void OnDisable () {
        if (Core.isQuitting) {
            return;
        }

        DOTween.Kill (transform);
    }

    void Start () {
        RefreshNotification ();
    }

    void NotificationUpdated (NotificationsID id) {
        if (id == notificationID) {
            RefreshNotification ();
        }
    }

    public void RefreshNotification () {
        gameObject.SetActive(Core.Instance.notificationsManager.HasNotification (notificationID));
    }
}
