/*
 * Shows the player's stored items as a grid of reusable slot controllers, filtered by a dropdown,
 * and keeps the capacity label current. A dropdown change or a storage-manager event goes through
 * OnFilterChanged, which builds a filtered list and hands it to UpdateDisplay. UpdateDisplay then
 * starts UpdateDisplayCor, which fills the slots over several frames. The stControllers pool is
 * shared across refreshes, so slot index N always reuses the same controller. When a refresh
 * finishes, the dialogue system gets a "storage_refresh_complete" event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Lean.Localization;

public class WStorage : MonoBehaviour {
  #region PUBLIC VARIABLES
  public Transform content;
  public TextMeshProUGUI capacityText;
  public GameObject useButton;
  public GameObject sellButton;
  public ScrollRect scrollRect;
  public TMP_Dropdown filterDropdown;
  public StorageItem selectedItem;
  #endregion

  #region PRIVATE VARIABLES
  /// <summary>
  /// Slots filled per frame before yielding; the "expand" button also uses it as the largest number
  /// of slots to offer at once.
  /// </summary>
  private const int ITEMS_PER_FRAME = 10;

  private bool isStorageTutorial;
  /// <summary>
  /// Pooled slot controllers in grid order; the list only grows, and each refresh reinitialises or
  /// hides entries instead of destroying them.
  /// </summary>
  private List<StorageItemController> stControllers = new List<StorageItemController>();

  /// <summary>
  /// The first filter change, which comes from the initial refresh, plays no click sound; later
  /// changes do.
  /// </summary>
  private bool firstFilterChange = true;
  #endregion

  #region HELPER PREFABS
  [HideInInspector] public GameObject storageItemPF;
  #endregion

  #region GENERAL
  private void OnEnable() {
    // Any change in item counts or capacity triggers a full refresh of the current filter while
    // the window is enabled.
    Singleton<Core>.Instance.storageManager.StorageItemCountChanged += StorageItemCountChanged;
    Singleton<Core>.Instance.storageManager.StorageExpanded += StorageExpanded;
  }

  private void OnDisable() {
    // Unsubscribing is skipped while Core.isQuitting is set, so the singleton is not touched
    // during shutdown.
    if(Core.isQuitting) return;
    Singleton<Core>.Instance.storageManager.StorageItemCountChanged -= StorageItemCountChanged;
    Singleton<Core>.Instance.storageManager.StorageExpanded -= StorageExpanded;
  }

  private void Start() {
    for(int i = 0; i < filterDropdown.options.Count; i++) {
      // Each option's label text is turned into a snake_case translation key and replaced with the
      // localized text; the dropdown values stay the same.
      filterDropdown.options[i].text = LeanLocalization.GetTranslationText(filterDropdown.options[i].text.TitleCaseToSnakeCase());
    }
    filterDropdown.captionText.text = filterDropdown.options[0].text;
    useButton.SetActive(false);
    sellButton.SetActive(false);
    capacityText.SetText(LeanLocalization.GetTranslationText("capacity") + " : " + Singleton<Core>.Instance.storageManager.SlotsUsed() + " / " + SaveManager.playerData.storageCapacity);
  }
  #endregion

  public void OnWindowOpened() {
    if(Singleton<Core>.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Storage_Tutorial)) isStorageTutorial = true;
    UpdateDisplay();
  }

  public void OnButtonClick(string btnName) {
    SoundManager.PlaySFX("button_click");

    switch(btnName) {
      case "close":
        Singleton<Core>.Instance.windowManager.CloseActiveWindow();
        break;
      case "expand":
        // The offered expansion is capped by both the constant and the remaining room: with a cap
        // of 100 and a capacity of 95, Min(10, 5) offers 5.
        if(!Singleton<Core>.Instance.storageManager.IsStorageMaxed()) Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WExpandStorage", new WExpandStorageData(Mathf.Min(ITEMS_PER_FRAME, StorageManager.MAX_CAPACITY_CAP - Singleton<Core>.Instance.storageManager.GetCapacity())));
        break;
      case "sell":
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WSellStorageItem", selectedItem);
        break;
      case "use":
        // Only boosters respond to "use"; other item types do nothing here.
        if(selectedItem.type == StorageItemType.Booster) Singleton<Core>.Instance.amuletsManager.ValidateThenApplyEffect((AmuletID)selectedItem.idx);
        break;
    }

    Singleton<Core>.Instance.tooltipManager.HideTooltipImmediately();
  }

  public void OnFilterChanged(bool scrollToTop = true) {
    if(!firstFilterChange) SoundManager.PlaySFX("button_click");
    firstFilterChange = false;

    // Any refresh still running is stopped first, so two coroutines never write to the same pooled
    // slots at once.
    StopCoroutine("AddItemsCor");
    StopCoroutine("UpdateDisplayCor");

    switch(filterDropdown.value) {
      case 0: // All
        // "All" keeps every item and only sorts by type. Its list is the same size as
        // storageItems, so UpdateDisplayCor treats it as unfiltered.
        UpdateDisplay(SaveManager.playerData.storageItems.OrderBy(item => item.type).ToList(), scrollToTop);
        break;
      case 1: // Materials
        UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.Material).ToList(), scrollToTop);
        break;
      case 2: // Pet items
        UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.PetItem).ToList(), scrollToTop);
        break;
      case 3: // Item collection
        UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.ItemCollection).ToList(), scrollToTop);
        break;
      case 4: // Wishlist items
        UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.WishlistItem).ToList(), scrollToTop);
        break;
      case 5: // Hints
        UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.Hint).ToList(), scrollToTop);
        break;
      case 6: // Boosters
        UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.Booster).ToList(), scrollToTop);
        break;
      case 7: // Event
        UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.EventItem).ToList(), scrollToTop);
        break;
    }
  }

  public void OnScrollChanged(float value) {
    if(Singleton<Core>.Instance.tooltipManager.tooltipWidget.activeSelf) Singleton<Core>.Instance.tooltipManager.HideTooltipImmediately();
  }

  #region UPDATE DISPLAY
  /// <summary>
  /// A null list means "re-apply the current filter". OnFilterChanged then calls back here with a
  /// real list, and event-driven refreshes keep the scroll position because scrollToTop defaults to
  /// false.
  /// </summary>
  public void UpdateDisplay(List<StorageItem> itemList = null, bool scrollToTop = false) {
    if(itemList == null) { // Refreshes the current filter, or display all
      OnFilterChanged(scrollToTop);
      return;
    }

    if(scrollToTop) scrollRect.verticalNormalizedPosition = 1;
    StartCoroutine("UpdateDisplayCor", itemList);
    capacityText.SetText(LeanLocalization.GetTranslationText("capacity") + " : " + Singleton<Core>.Instance.storageManager.SlotsUsed() + " / " + SaveManager.playerData.storageCapacity);
  }

  /// <summary>
  /// The first pass splits each item into stacks and fills slots in order. The second pass runs up
  /// to storageCapacity and turns the remaining slots into empty slots or hides them.
  /// </summary>
  private IEnumerator UpdateDisplayCor(List<StorageItem> itemList) {
    int itemsPerFrameCounter = ITEMS_PER_FRAME;
    // If the list size differs from the full storage, the view counts as filtered; a filter that
    // happens to match every item counts as unfiltered.
    bool filtered = itemList.Count != SaveManager.playerData.storageItems.Count;

    useButton.SetActive(false);
    sellButton.SetActive(false);

    int slotsUsed = 0;
    // Fill out item slots
    foreach(StorageItem item in itemList) {
      int count = item.count;
      while(count > 0) {
        // Large counts span several slots: with a stack limit of 10 and a count of 25, three slots
        // show 10, 10 and 5.
        int amountToShow = Mathf.Min(count, StorageManager.MAX_STACK_COUNT);
        count -= amountToShow;
        StorageItemController stController;
        if(slotsUsed < stControllers.Count) {
          stController = stControllers[slotsUsed];
        } else{
          GameObject newSlot = Instantiate(storageItemPF);
          newSlot.transform.SetParent(content, false);
          stController = newSlot.GetComponent<StorageItemController>();
          stController.wStorage = this;
          stControllers.Add(stController);
          // The slot is renamed only when it is created during the storage tutorial or while
          // dialogue 19 is current; reused slots keep their names.
          if(isStorageTutorial && item.name == "Maneki Neko") newSlot.name = "Storage Item (Maneki Neko)";
          if(Singleton<Core>.Instance.dialogueManager.currentDialogueId == 19 && item.name == "Rory's Sandwich") newSlot.name = "Storage Item (Rory's Sandwich)";
        }

        stController.Init(item, amountToShow);
        slotsUsed++;

        // Yields after every ITEMS_PER_FRAME slots, so large storages spread the instantiation
        // over several frames.
        if(--itemsPerFrameCounter == 0) {
          itemsPerFrameCounter = ITEMS_PER_FRAME;
          yield return null;
        }
      }
    }

    // Turn off remaining slots
    while(slotsUsed < SaveManager.playerData.storageCapacity) {
      StorageItemController stController = null;
      if(slotsUsed < stControllers.Count) {
        stController = stControllers[slotsUsed];
      } else if( !filtered) {
          GameObject newSlot = Instantiate(storageItemPF);
          newSlot.transform.SetParent(content, false);
          stController = newSlot.GetComponent<StorageItemController>();
          stController.wStorage = this;
          stControllers.Add(stController);
      } else{
        if(--itemsPerFrameCounter == 0) {
          itemsPerFrameCounter = ITEMS_PER_FRAME;
          yield return null;
        }
      }
      if(stController != null) {
        if( !filtered) {
          stController.Init(null, 0);
        }else{
          stController.gameObject.SetActive(false);
        }
      }
      slotsUsed++;
    }
    // One more frame passes before the dialogue event fires, after the last slot has been
    // initialised.
    yield return null;

    // Invoke dialogue event after updating storage window
    Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("storage_refresh_complete");
  }

  private void StorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result) {
    UpdateDisplay();
  }

  private void StorageExpanded(object sender, int newCapacity) {
    UpdateDisplay();
  }
  #endregion

  private void OnWindowClosed() {
    Singleton<Core>.Instance.tooltipManager.HideTooltipImmediately();
  }
}
