/*
 * Freezes scaled game time while this object exists and restores the earlier scale when it is
 * destroyed.
 */
using UnityEngine;

namespace Elvevan.Match3hexa {
  public class WBoosterInfo : MonoBehaviour {

    private float savedTimeScale;

    private void Start() {
      savedTimeScale = Time.timeScale;
      Time.timeScale = 0;
    }

    private void OnDestroy() {
      Time.timeScale = savedTimeScale;
    }
  }
}
