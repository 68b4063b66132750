/*
 * Drives the level info window for one hidden-object scene: title and preview, the
 * normal/challenge difficulty toggle, the game-mode icon, star progress, droppable items and the
 * play button. Init stores the scene index here and in HOGameplayManager. When the toggle is on or
 * hidden, Init calls ToggleChangeHandler, which writes the chosen difficulty to save data, works
 * out the mode code and energy cost, and refreshes the icon, stars, item list and button. Pressing
 * play may first show a one-time offer; it then spends energy and runs a particle tween that loads
 * the scene when it ends. Closing unbinds the energy and exp panels and stops the star tweens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Google2u;
using Lean.Localization;
using Elvevan.HM4;
using Elvevan.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Windows.LevelSelect {
  public class WLevelInfo : MonoBehaviour
  {
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI expText;
    public TextMeshProUGUI playBtnText;
    public Image playBtnImg;
    public GameObject itemList;
    public GameObject firstItem;
    public Image modeImage;
    public ParticleSystem playPS;
    public GameObject difficultyToggle;
    public Image[] starImages;
    public GameObject nextButton;
    public GameObject prevButton;
    // Needed components
    public Dictionary<string, Sprite> levelSelectAtlas;
    public Image previewBackground;
    public GameObject expPanel;
    public GameObject energyPanel;
    /// <summary>
    /// Index into the per-scene save arrays and SceneInfo rows; Init sets it before any other
    /// method reads it.
    /// </summary>
    private int currentSceneID;
    /// <summary>
    /// Item icon views; firstItem is the template and first entry, and clones follow it.
    /// </summary>
    private List<GameObject> itemGOs;
    private bool canPlay = true;
    /// <summary>
    /// True until the first ToggleChangeHandler run ends; that run skips saving, and its item-list
    /// pass skips the locked-mode tooltip.
    /// </summary>
    private bool fromInit = true;
    /// <summary>
    /// Set once the unlimited-pack offer has been shown, so one window instance shows it at most
    /// once.
    /// </summary>
    private bool hasShowedOffer;

    void Awake () {
      levelSelectAtlas = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>().levelSelectAtlas;
      itemGOs = new List<GameObject>();
    }

    public void Init (int sceneIdx, bool specialQuest = false) {
      currentSceneID = sceneIdx;
      HOGameplayManager.HOSceneIdx = currentSceneID;
      Core.Instance.energyManager.SetPanel(energyPanel);
      Core.Instance.expManager.SetPanel(expPanel);

      var levelSelectController = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>();
      previewBackground.sprite = levelSelectController.previewBackgroundSprites[sceneIdx];

      // Setting up texts
      titleText.SetText(LeanLocalization.GetTranslationText($"scene_{currentSceneID + 1}"));
      itemGOs.Add(firstItem);

      // The difficulty toggle appears only once the scene's star level reaches 5; otherwise it is
      // hidden and the normal level (0) is forced.
      if (HOUtilities.GetSceneLevelStar(sceneIdx, true) >= 5) {
        Toggle diffToggle = difficultyToggle.GetComponent<Toggle>();
        // Toggle on means the normal level, 0, and off means challenge, 1; the handler is called
        // directly only when the toggle is on.
        diffToggle.isOn = SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0;
        if (diffToggle.isOn) {
          ToggleChangeHandler(diffToggle.isOn);
        }
        if (!SceneInfo.Instance.Rows[sceneIdx]._ChallengingModeAvailable) {
          // Where challenge mode is not offered, the toggle is turned into a plain button that
          // shows a coming-soon tooltip.
          StartCoroutine(DestroyToggleScripts());
        }
      }
      else {
        difficultyToggle.SetActive(false);
        ToggleChangeHandler(true);
      }
    }

    IEnumerator DestroyToggleScripts () {
      yield return null;
      Transform yellowBtn = difficultyToggle.transform.Find("Background/yellow_button");
      yellowBtn.gameObject.AddComponent<_2dxFX_GrayScale>();
      Destroy(difficultyToggle.GetComponent<ToggleController>());
      Destroy(difficultyToggle.GetComponent<Toggle>());
      // Destroy takes effect at the end of the frame, so this second wait lets the Toggle go
      // before a Button is added to the same object.
      yield return null;
      Button togBtn = difficultyToggle.AddComponent<UnityEngine.UI.Button>();
      togBtn.onClick.AddListener(() => OnToggleDisabledClick());
    }

    public void OnButtonClick (string btnName) {
      SoundManager.PlaySFX("button_click");
      switch (btnName) {
        case "close":
          Core.Instance.windowManager.CloseActiveWindow();
          break;
        case "play":
          // The offer window takes the first qualifying press; declining it calls CallPlay, which
          // re-enters here with hasShowedOffer set, so play goes ahead.
          if (!ShowUnlimitedGamePack())
          {
            if (canPlay)
            {
              // Deduct the energy here
              if (Core.Instance.hoGameplayManager.GetHOPlayedCount() <= 1 || Core.Instance.energyManager.TrySubtract(HOGameplayManager.energyCost))
              {
                // Reached only for the first two plays (played count 0 or 1) or after TrySubtract
                // takes energyCost. Input stays blocked until OnParticleTweenComplete loads the
                // scene.
                Core.Instance.blockInput = true;
                HOGameplayManager.storyMode = true;
                // The particle follows a 1.5 second Catmull-Rom path through three points, and its
                // completion loads the gameplay scene.
                playPS.transform.DOPath(new Vector3[] { new Vector2 (-2, -0.3f), new Vector2(2, 0.3f), new Vector2(0, -2.5f) }, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10)
                  .OnComplete(() => OnParticleTweenComplete());
                playPS.Play();
                Core.Instance.dialogueManager.DialogueEvent.Invoke("clicked_play");
                SoundManager.PlaySFX("title_animation");
              }
            }
            else
            {
              // canPlay is false on the challenge level with fewer than five stars, so the press
              // only shows the locked tooltip.
              Core.Instance.tooltipManager.ShowTooltip("", LeanLocalization.GetTranslationText("challenge_mode_locked"), playBtnImg.transform.position, TooltipArrow.AUTO, 200f, 0.5f);
            }
          }
          break;
        case "mode":
          if (Settings.unlockAllFeatures) {
            Core.Instance.windowManager.ShowWindow("LevelSelect/WSelectHOGameMode");
          }
          else {
            string tooltipStr;
            // In Classic mode the tooltip key names the search mode instead of the game mode.
            if (HOGameplayManager.HOGameMode == HOGameMode.Classic) {
              tooltipStr = HOGameplayManager.HOSearchMode.ToString();
            }
            else {
              tooltipStr = HOGameplayManager.HOGameMode.ToString();
            }
            Core.Instance.tooltipManager.ShowTooltip(LeanLocalization.GetTranslationText(((tooltipStr.PascalCaseToSnakeCase()) + " Mode").TitleCaseToSnakeCase()), "", modeImage.transform.position, TooltipArrow.AUTO, 200f, 0.5f);
          }
          break;
      }
    }

    bool ShowUnlimitedGamePack()
    {
      if (hasShowedOffer)
        return false;

      // Any IAP record with this id counts as purchased.
      bool hasPurchasedUnlmtedPack = SaveManager.playerData.purchasedIAPs.FirstOrDefault(x => x.id == "unlimited_game_pack") != null;
      // The offer needs no purchase, no dialogue on screen and at least one global mastery star.
      if (!hasPurchasedUnlmtedPack && !Core.Instance.dialogueManager.IsShowing && Core.Instance.hoGameplayManager.GetGlobalMasteryStarCount() >= 1)
      {
        Core.Instance.windowManager.ShowWindow("LevelSelect/WUnlimitedGameOffer", new WUnlimitedGameOffer.Data()
        {
          declineAction = CallPlay
        });
        hasShowedOffer = true;

        return true;
      }

      return false;
    }

    void CallPlay()
    {
      OnButtonClick("play");
    }

    public void OnParticleTweenComplete()
    {
      Core.Instance.LoadScene(SceneID.HiddenObjectScene);
      Core.Instance.blockInput = false;
    }

    public void ChangeHOGameMode (string mode, string searchMode = "") {
      string modeCode = mode;
      // Resize image back to normal
      modeImage.transform.localScale = Vector3.one;
      // Only "C" and "M" pick their icon by mode plus search letter, so "C" with "W" looks up
      // "CW".
      if (mode == "C" || mode == "M") {
        modeCode = modeCode + searchMode;
      }

      // An unknown code falls back to the "CW" icon, and "CW" is then also what gets stored unless
      // the search step below rebuilds the code.
      if (HOUtilities.GetModeTexture(modeCode) != "error") {
        modeImage.sprite = levelSelectAtlas[HOUtilities.GetModeTexture(modeCode)];
      } else {
        modeCode = "CW";
        modeImage.sprite = levelSelectAtlas[HOUtilities.GetModeTexture(modeCode)];
      }

      modeImage.SetNativeSize();

      // Resize modeImage that are too wide
      if (modeImage.preferredWidth > 45f) {
        // Icons wider than 45 are scaled down evenly; a 90-wide icon gets scale 0.5.
        modeImage.transform.localScale = new Vector3 (45f / modeImage.preferredWidth, 45f / modeImage.preferredWidth, 1);
      }

      // Only "Mo" keeps a grayscale filter; any other code removes one left by an earlier call.
      _2dxFX_GrayScale lockedFilter = modeImage.gameObject.GetComponent<_2dxFX_GrayScale>();
      if (modeCode != "Mo")	{
        if (lockedFilter) {
          Destroy (lockedFilter);
        }
      }

      if (modeCode == "Mo") {
        if (!lockedFilter) {
          modeImage.gameObject.AddComponent<_2dxFX_GrayScale>();
        }
      }	else if (modeCode == "Up") {
        // "Up" is drawn flipped vertically, and this replaces any width scaling set above.
        modeImage.transform.localScale = new Vector3(1, -1, 1);
      }

      // Handle search
      if (searchMode != string.Empty) {
        // The stored code is built from the mode and search letter, so it can differ from the
        // sprite code.
        if (mode == "C" || mode == "M" || mode == "Mr") {
          // "Mr" is included here too, so its stored code carries the search letter while its icon
          // lookup did not.
          modeCode = mode + searchMode;
        }
      }
      HOUtilities.SetGameMode(modeCode);
    }

    public void UpdateStarDisplay () {
      int starLength;
      // The normal level shows stars + 1, up to 5. Challenge first subtracts the five normal
      // stars, so 7 stars there shows 3 and 3 stars on normal shows 4. Negative results clamp to
      // 0.
      if (SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0) {
        starLength = Mathf.Min(5, SaveManager.playerData.sceneCurrentStars[currentSceneID] + 1);
      } else {
        starLength = Mathf.Min(5, SaveManager.playerData.sceneCurrentStars[currentSceneID] + 1 - 5);
      }
      if (starLength < 0) {
        starLength = 0;
      }

      // Every star's pulse tween is killed and its scale reset before any is restarted, so
      // repeated calls don't stack tweens.
      for (int i = 0; i < 5; i++) {
        DOTween.Kill(starImages[i].transform);
        starImages[i].transform.localScale = Vector3.one;
      }

      for (int i = 0; i < starLength; i++) {
        starImages[i].fillAmount = HOUtilities.GetStarFillAmount(currentSceneID, i);
        if (HOUtilities.IsMasteredStar(currentSceneID, i)) {
          // Mastered stars use gold on normal and emerald on challenge; the others use the silver
          // variants.
          starImages[i].sprite = Core.Instance.iconsAtlas[SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? "gold_star" : "emerald_star"];
        } else {
          starImages[i].sprite = Core.Instance.iconsAtlas[SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? "silver_star" : "silver_emerald_star"];
        }
        // Full stars pulse between scale 1 and 1.1 forever and shimmer; partial stars lose any
        // shine component.
        if (Mathf.Approximately(starImages[i].fillAmount, 1f)) {
          starImages[i].transform.DOScale(1.1f, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine);
          Utilities.AddShimmerEffect(starImages[i].gameObject);
        } else {
          Destroy(starImages[i].gameObject.GetComponent<_2dxFX_Shiny_Reflect>());
        }
      }

      for (int i = starLength; i < 5; i++) {
        starImages[i].fillAmount = 0f;
      }
    }

    public IEnumerator UpdateItemList (bool fromInit = false) {
      // Get the item images with correct amount
      List<string> itemNames = new List<string>();
      // The number of drops comes from the drop-chance list; names are read at the same indices
      // from _ItemDrop for normal or _ItemDrop2 for challenge.
      int totalItems = HOUtilities.GetSceneDropChance(HOGameplayManager.HOSceneIdx).Count;
      for (int i = 0; i < totalItems; i++) {
        if (SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx] == 0) {
          itemNames.Add(SceneInfo.Instance.Rows[HOGameplayManager.HOSceneIdx]._ItemDrop[i]);
        } else {
          itemNames.Add(SceneInfo.Instance.Rows[HOGameplayManager.HOSceneIdx]._ItemDrop2[i]);
        }
      }
      
      // Instantiate items
      for (int i = 1; i < totalItems; i++) {
        // firstItem is cloned under the same parent until there is one view per item.
        if (itemGOs.Count <= i) {
          GameObject go = Instantiate(firstItem, firstItem.transform.parent, false);
          itemGOs.Add(go);
        }
      }

      // Show and set the items.
      for (int i = 0; i < itemGOs.Count; i++) {
        if (i < totalItems) {
          itemGOs[i].SetActive(true);
          Image imgComp = itemGOs[i].GetComponent<Image>();
          imgComp.sprite = Core.Instance.iconsAtlas[itemNames[i].TitleCaseToSnakeCase()];
          imgComp.SetNativeSize();
          Utilities.FitImageIntoRect(imgComp, 60, 60);
        }
        else {
          // Surplus views are removed and destroyed, and i steps back so the next view is not
          // skipped; with no drops this removes firstItem as well.
          GameObject go = itemGOs[i];
          itemGOs.Remove(go);
          Destroy(go);
          i--;
        }
      }
      yield return null;
      // Any existing snapper is removed. Seven or more items get a new one wired to the next and
      // previous buttons; fewer items turn off horizontal scrolling and reset it to the start.
      HorizontalScrollSnap snapper = itemList.GetComponent<HorizontalScrollSnap>();
      if (snapper != null) {
        Destroy(snapper);
      }
      if (totalItems < 7) {
        prevButton.SetActive(false);
        nextButton.SetActive(false);
        itemList.GetComponent<ScrollRect>().horizontal = false;
        itemList.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
      } else {
        prevButton.SetActive(true);
        nextButton.SetActive(true);
        snapper = itemList.AddComponent<HorizontalScrollSnap>();
        snapper.NextButton = nextButton;
        snapper.PrevButton = prevButton;
        snapper.pagesOffset = 5;
        snapper.UseFastSwipe = false;
        itemList.GetComponent<ScrollRect>().horizontal = true;
      }

      // The tooltip shows only after a user toggle, when challenge is chosen but the scene has
      // fewer than five stars.
      if (!fromInit && SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 1 && SaveManager.playerData.sceneCurrentStars[currentSceneID] < 5) {
        Core.Instance.tooltipManager.ShowTooltip("", LeanLocalization.GetTranslationText("challenge_mode_locked"), difficultyToggle.transform.position, TooltipArrow.AUTO, 200f, 0.5f);
      } else {
        Core.Instance.tooltipManager.HideTooltipImmediately();
      }
    }

    // Event Listener
    public void ToggleChangeHandler (bool isOn) {
      // The choice is written straight into save data: on is normal (0) and off is challenge (1).
      SaveManager.playerData.sceneCurrentLevel[currentSceneID] = isOn ? 0 : 1;

      string modeCode;

      // A saved mode for this scene is reused; without one, the default from GetModeCode is stored
      // first.
      if (SaveManager.playerData.sceneCurrentGameMode == null || string.IsNullOrEmpty(HOUtilities.GetCurrentPlayedGameMode(currentSceneID))) {
        modeCode = HOUtilities.GetModeCode(currentSceneID);
        HOUtilities.SetCurrentPlayedGameMode(currentSceneID, modeCode);
      } else {
        modeCode = HOUtilities.GetCurrentPlayedGameMode(currentSceneID);
      }

      // A mode code may carry its energy cost after an underscore, so "CW_40" costs 40 and plays
      // as "CW".
      int underscoreIndex = modeCode.IndexOf("_");
      int lvl = HOUtilities.GetSceneLevelStar(currentSceneID, false);
      if (underscoreIndex < 0) {
        // Set energy cost. For mastered levels we don't have stage data.
        if (lvl == 5) {
          HOGameplayManager.energyCost = SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? 60 : 75;
        } else {
          // Other levels read the cost from SceneStarData at row lvl for normal or lvl + 6 for
          // challenge.
          HOGameplayManager.energyCost = SceneStarData.Instance.Rows[SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? lvl : lvl + 6]._BonusModeEnergyCost;
        }
      } else {
        HOGameplayManager.energyCost = System.Convert.ToInt32(modeCode.Substring(underscoreIndex + 1));
      }
      if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.FairyPendant)) {
        // FairyPendant takes 20% off, rounded down: 75 becomes 60 and 45 becomes 36.
        HOGameplayManager.energyCost = Mathf.FloorToInt(HOGameplayManager.energyCost * 0.8f);
      }
      if (underscoreIndex >= 0) {
        modeCode = modeCode.Substring(0, modeCode.IndexOf("_"));
      }

      // Picturesque forces the "CP" mode after the cost is set, so the cost still comes from the
      // saved mode.
      if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Picturesque)) {
        modeCode = "CP";
      }

      // No search letter is passed, so the stored code is the code resolved here, or "CW" if it
      // has no icon.
      ChangeHOGameMode(modeCode);

      UpdateStarDisplay();
      // Started by name with the fromInit field, so the item-list pass knows whether this is the
      // setup call.
      StartCoroutine("UpdateItemList", fromInit);

      if (SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 1 && SaveManager.playerData.sceneCurrentStars[currentSceneID] < 5) {
        // Challenge mode, cannot play.
        canPlay = false;
        playBtnImg.sprite = Core.Instance.windowAtlas["btn_red"];
      } else {
        canPlay = true;
        playBtnImg.sprite = Core.Instance.windowAtlas["btn_blue"];
      }

      // The exp shown includes bonuses, and the play button shows the final energy cost.
      double xpReward = Core.Instance.expManager.GetExpWithBonusApplied(HOUtilities.GetSceneExpReward(currentSceneID, SaveManager.playerData.sceneCurrentLevel[currentSceneID]));
      expText.SetText("x" + xpReward);
      playBtnText.SetText(LeanLocalization.GetTranslationText("play") + " -" + HOGameplayManager.energyCost + Utilities.GetIcon("energy"));

      // Save now!
      if (!fromInit) {
        SaveManager.SaveGame();
      }

      fromInit = false;
    }

    void OnToggleDisabledClick () {
      Core.Instance.tooltipManager.ShowTooltip("", LeanLocalization.GetTranslationText("coming_soon"), difficultyToggle.transform.position, TooltipArrow.AUTO, 200f, 0.5f);
    }

    void OnWindowClosed () {
      // Unbinds the panels set in Init and stops the star pulse tweens so they do not run past the
      // window's close.
      Core.Instance.energyManager.SetPanelToNull();
      Core.Instance.expManager.SetPanelToNull();
      // Clean up
      for (int i = 0; i < starImages.Length; i++) {
        starImages[i].transform.DOKill();
      }
    }
  }
}
