using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

/// <summary>
/// Asks the player to confirm using an amulet as a booster. It shows the amulet's name, description
/// and icon, and consumes one amulet only if "yes" was pressed before the window closed.
/// </summary>
public class WUseBooster : MonoBehaviour {
  public TextMeshProUGUI desc;
  public TextMeshProUGUI boosterDesc;
  public TextMeshProUGUI yesBtnText;
  public Button yesBtn;
  public Image boosterImg;

  #region PRIVATE VARIABLES
  private AmuletID amuletID;

  private bool useBooster;
  #endregion

  private void InitWithData(AmuletID id) {
    amuletID = id;
    desc.SetText(
      LeanLocalization.GetTranslationText("confirm_use")
      .Replace("{0}", LeanLocalization.GetTranslationText(Singleton<Core>.Instance.amuletsManager.GetName(id).TitleCaseToSnakeCase().Replace("'", string.Empty))) // Replace apostrophe key in amulets with empty string 
    );

    var boosterText = Singleton<Core>.Instance.amuletsManager.GetDescription(id);
    boosterDesc.SetText(boosterText);

    boosterImg.sprite = Singleton<Core>.Instance.iconsAtlas[Singleton<Core>.Instance.amuletsManager.GetName(id).TitleCaseToSnakeCase()];
    boosterImg.SetNativeSize();
  }

  public void OnButtonClick(string btnName) {
    SoundManager.PlaySFX("button_click");

    switch(btnName) {
      case "close":
        GetComponent<WindowController>().CloseWindow();
        break;
      case "yes":
        // Only sets a flag; the amulet is used in OnWindowClosed, so "close" exits without
        // consuming anything.
        useBooster = true;
        GetComponent<WindowController>().CloseWindow();
        break;
    }
  }

  private void OnWindowClosed() {
    // Consumes exactly one amulet of the chosen ID.
    if(useBooster) Singleton<Core>.Instance.amuletsManager.UseAsBooster(amuletID, 1);
  }
}
