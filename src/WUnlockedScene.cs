using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

/// <summary>
/// Announces a newly unlocked scene with its description, localized name and preview image. The
/// unlock itself happens only when the window closes.
/// </summary>
public class WUnlockedScene : MonoBehaviour {
  public TextMeshProUGUI descText;
  public TextMeshProUGUI sceneNameText;
  public Image sceneImg;

  #region PRIVATE VARIABLES
  private LevelSelectSceneController lsController;
  private int sceneIdx;
  #endregion

  #region GENERAL
  private void InitWithData(int sceneIdx) {
    var lsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>();
    this.lsController = lsController;
    this.sceneIdx = sceneIdx;
    descText.SetText(lsController.GetUnlockedDescription(sceneIdx));
    // Translation keys are numbered from one, so scene index 0 reads "scene_1".
    sceneNameText.SetText(LeanLocalization.GetTranslationText("scene_" + (sceneIdx + 1)));
    sceneImg.sprite = lsController.previewBackgroundSprites[sceneIdx];
    // Registered here and removed in OnWindowClosed; the two calls must stay paired.
    Singleton<Core>.Instance.SetUnblockableObject(gameObject);
  }
  #endregion

  public void OnButtonClick(string btnName) {
    SoundManager.PlaySFX("button_click");

    switch(btnName) {
      case "close":
      case "ok":
        GetComponent<WindowController>().CloseWindow();
        break;
    }
  }

  private void OnWindowClosed() {
    Singleton<Core>.Instance.RemoveUnblockableObject(gameObject);
    // Runs after either "close" or "ok", so dismissing the window in either way unlocks the scene.
    lsController.UnlockScene(sceneIdx);
  }
}
