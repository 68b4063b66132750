/*
 * Plays a pop-in scale animation on a notification object. Show records the current scale as the
 * target, activates the object and starts the coroutine. The coroutine grows the scale from zero
 * past the target and back, holds it for one second, then deactivates the object. Hide stops the
 * animation early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvevan.HM4.Onet {
  public class NotificationController : MonoBehaviour {

    Vector3 savedScale;
    Coroutine showingCoroutine;

    void Start() {

    }

    void Update() {

    }

    public void Show() {
      if (showingCoroutine != null) {
        StopCoroutine(showingCoroutine);
        transform.localScale = savedScale;
      }
      gameObject.SetActive(true);
      // Read before the coroutine starts, so the scale at call time becomes the target; a call
      // made mid-animation first restores the saved scale.
      savedScale = transform.localScale;
      showingCoroutine = StartCoroutine(ScaleEaseOutBack(transform, 0.3f));
    }

    /// <summary>
    /// Stops the animation, restores the saved scale and deactivates the object.
    /// </summary>
    public void Hide() {
      if (showingCoroutine != null) {
        StopCoroutine(showingCoroutine);
        showingCoroutine = null;
        transform.localScale = savedScale;
        gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Lerping between two lerps traces a curve from zero toward twice the target and then down to
    /// the target: scale is (4t - 3t²) times the target, so t = 0.5 gives 1.0, t = 2/3 gives a 4/3
    /// overshoot, and t = 1 gives 1.0.
    /// </summary>
    IEnumerator ScaleEaseOutBack(Transform transform, float duration) {
      float startTime = Time.time;

      Vector3 startScale = new Vector3(0, 0, 0);
      Vector3 targetScale = savedScale;
      Vector3 easeBackRefScale = Vector3.Scale(savedScale, new Vector3(2, 2, 2));

      bool repeatFlag = true;

      while (repeatFlag) {
        // Time.time and WaitForSeconds both follow Time.timeScale, so the animation and the hold
        // stop advancing while the time scale is zero.
        float elapsedTime = Time.time - startTime;
        float t = elapsedTime / duration;

        Vector3 startToTargetScale = Vector3.Lerp(startScale, targetScale, t);
        Vector3 easeBackToTargetScale = Vector3.Lerp(easeBackRefScale, targetScale, t);

        transform.localScale = Vector3.Lerp(startToTargetScale, easeBackToTargetScale, t);
        if (elapsedTime > duration) {
          repeatFlag = false;
          yield return new WaitForSeconds(1);

          transform.gameObject.SetActive(false);
          transform.localScale = savedScale;

        } else {
          yield return null;
        }
      }
    }
  }
}
