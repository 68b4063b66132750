using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using Lean.Localization;
using Google2u;

/// <summary>
/// Trade window for a visiting NPC: shows the items it demands with the amounts the player holds,
/// the rewards it gives, and performs the exchange on close.
/// </summary>
public class WTradeItem : MonoBehaviour {
  #region PUBLIC VARIABLES
  public Transform charIconTr;
  public TextMeshProUGUI charName;
  public TextMeshProUGUI textbox;
  public GameObject firstItem;
  public Transform rewardsContainerTr;
  public Button tradeButton;
  #endregion

  #region PRIVATE VARIABLES
  private NPCDataRow npcData;
  private List<GameObject> demandGOs;
  private List<GameObject> rewardGOs;
  private List<RegularData> demandRegularData;
  private List<RegularData> rewardRegularData;
  private LevelSelectSceneController lsController;

  private bool canTrade;
  private bool tradeCompleted;
  #endregion

  #region GENERAL
  private void Awake() {
    demandGOs = new List<GameObject>();
    rewardGOs = new List<GameObject>();
    demandRegularData = new List<RegularData>();
    rewardRegularData = new List<RegularData>();
    lsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>();
  }
  #endregion

  private void InitWithData(NPCDataRow data) {
    // NPC movement tweens stay paused while the window is open and resume in OnWindowClosed.
    DOTween.Pause("npc move");

    npcData = data;
    // The template item in the layout serves as the first demand slot; further demand and reward
    // slots are cloned from it.
    demandGOs.Add(firstItem);

    Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/dp_" + data._UsePic), charIconTr, false);
    charName.text = LeanLocalization.GetTranslationText(data._Character.TitleCaseToSnakeCase());
    textbox.text = LeanLocalization.GetTranslationText("npc_data_text_" + data._No);

    // Initializes demands list with corresponding items
    for(int i = 0; i < data._Demands.Count; i++) {
      RegularData demand = Utilities.ParseRegular(data._Demands[i], ParseRegularFormat.NormalWithAmount)[0];

      // Instantiate Demand UI if there are not enough sprites already
      if(i >= demandGOs.Count) {
        GameObject demandUI = Instantiate(firstItem, firstItem.transform.parent, false);
        demandGOs.Add(demandUI);
      }

      Image itemImgCp = demandGOs[i].transform.Find("Item Image").GetComponent<Image>();
      TextMeshProUGUI itemTextCp = demandGOs[i].transform.Find("Item Text").GetComponent<TextMeshProUGUI>();

      itemImgCp.sprite = Singleton<Core>.Instance.iconsAtlas[demand.texture];
      itemImgCp.SetNativeSize();
      itemImgCp.FitImageIntoRect(45, 45); // Resize images to maintain aspect ratio without going over a particular size

      // Set item text display to include amount of item held
      bool nonInteger = demand.type == RegularType.Money;
      double itemOwned = demand.GetRegularOwned();
      string commaItemOwned = nonInteger ? itemOwned.AddCommas() : ((int)itemOwned).AddCommas();
      string displayText = "x" + demand.amount.AddCommas() + " (" + string.Format(LeanLocalization.GetTranslationText("you_have"), commaItemOwned) + ")";

      // Demands the player cannot cover are shown in red.
      if(itemOwned < demand.amount) {
        displayText = "<color=red>" + displayText + "</color>";
      }

      itemTextCp.SetText(displayText);
      demandRegularData.Add(demand);
    }

    // Initializes rewards list with corresponding items
    for(int i = 0; i < data._Rewards.Count; i++) {
      RegularData reward = Utilities.ParseRegular(data._Rewards[i], ParseRegularFormat.NormalWithAmount)[0];

      // Instantiate Reward UI if there are not enough sprites already
      if(i >= rewardGOs.Count) {
        GameObject rewardUI = Instantiate(firstItem, rewardsContainerTr, false);
        rewardGOs.Add(rewardUI);
      }

      Image itemImgCp = rewardGOs[i].transform.Find("Item Image").GetComponent<Image>();
      TextMeshProUGUI itemTextCp = rewardGOs[i].transform.Find("Item Text").GetComponent<TextMeshProUGUI>();

      itemImgCp.sprite = Singleton<Core>.Instance.iconsAtlas[reward.texture];
      itemImgCp.SetNativeSize();
      itemImgCp.FitImageIntoRect(45, 45); // Resize images to maintain aspect ratio without going over a particular size

      // Set item text display to include amount given
      itemTextCp.text = "x" + reward.amount.AddCommas();
      rewardRegularData.Add(reward);
    }

    // Check if we can trade, then activate our trade button and green/red button based on that
    canTrade = lsController.npcManager.CheckHaveEnoughItemsToTrade(npcData);
    // With too few items the trade button's first persistent listener is switched off and the
    // button turns red, so clicking it does nothing.
    if( !canTrade) {
      tradeButton.onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
      tradeButton.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_red"];
    }
  }

  public void OnButtonClick(string btnName) {
    SoundManager.PlaySFX("button_click");

    switch(btnName) {
      case "close":
        Singleton<Core>.Instance.windowManager.CloseActiveWindow();
        break;
      case "trade":
        // Reroll this NPC into another NPC
        lsController.npcManager.RegenerateNPCWithEventId(npcData._No);

        // Close window
        tradeCompleted = true;
        Singleton<Core>.Instance.windowManager.CloseActiveWindow();
        break;
    }
  }

  /// <summary>
  /// Items change hands only after the window closes and only when trade was pressed; closing any
  /// other way leaves the inventory unchanged.
  /// </summary>
  private void OnWindowClosed() {
    if(tradeCompleted) {
      // Rewards are added before demands are subtracted.
      Utilities.AddRegular(rewardRegularData);
      Utilities.SubtractRegular(demandRegularData);

      Singleton<Core>.Instance.tradeManager.TriggerTradePerformed(rewardRegularData);
    }

    DOTween.Play("npc move");
  }
}
