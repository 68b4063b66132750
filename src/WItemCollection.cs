/*
 * Shows the item collection as a scrolling list that uses at most three recycled item views.
 * Regenerate picks the rows for the active tab and puts craftable rows first. It then sizes the
 * container for every row and restarts UpdateListCor, which fills the pooled views from the top
 * and hides spare ones. As a view leaves the viewport, OnScrollChanged moves it from one end of
 * the pool to the other and rebinds it, keeping topIdx and bottomIdx as the rows shown.
 * OnWindowOpened must run before the others, since it measures the item height and viewport bounds
 * they use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Google2u;
using PlayFab.ClientModels;
using UnityEngine.UI;

public class WItemCollection : MonoBehaviour
{
  public Transform itemListContainer;
  public Image itemCollectionTabImg;
  public Image evenTabImg;
  public ScrollRect scrollRect;
  public ItemCollectionTooltip tooltipItemCol;
  public RectTransform itemListScrollView;

  /// <summary>
  /// Pooled item views, kept in on-screen order: index 0 is the top row shown, and scroll recycling
  /// reorders this list.
  /// </summary>
  private List<Transform> itemControllers = new List<Transform>();
  private bool filtered;
  /// <summary>
  /// Tab 1 lists "normal" rows and any other value lists "event" rows; ClearSearch turns a negative
  /// value positive before rebuilding.
  /// </summary>
  private int _currentTabIdx = 1;
  /// <summary>
  /// First and last rows of currentItemList that are bound to the pool; OnScrollChanged always
  /// moves both together.
  /// </summary>
  private int topIdx;
  private int bottomIdx;
  private float itemHeight;
  private float containerTopPos;
  private float containerBottomPos;
  public string cachedWishlist;
  public GameObject itemPf;

  /// <summary>
  /// UpdateListCor yields after every ITEMS_PER_FRAME views, but it never sets up more than
  /// ITEMS_POOLED (3) views, so the counter never reaches zero and the whole pool is set in one
  /// frame.
  /// </summary>
  const int ITEMS_PER_FRAME = 5;
  const int ITEMS_POOLED = 3;

  private int currentTabIdx {
    get => _currentTabIdx;
    set {
      _currentTabIdx = value;
      // The active tab is drawn fully opaque and the other at 0.7 alpha.
      itemCollectionTabImg.color = value == 1 ? new Color(1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.7f);
      evenTabImg.color = value == 2 ? new Color(1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.7f);
    }
  }

  void Start () {
    currentTabIdx = 1;
  }

  void OnWindowOpened () {
    itemHeight = itemPf.GetComponent<RectTransform>().sizeDelta.y;
    // World-space bounds are half the viewport height (sizeDelta / 200) above and below its
    // centre, plus one item height / 100 on top. For a centre at y = 0, a 600-high view and
    // 200-high items, top is 0 + 3 + 2 = 5 and bottom is -3.
    containerTopPos = itemListScrollView.position.y + (itemListScrollView.sizeDelta.y / 200) + (itemHeight / 100);
    containerBottomPos = itemListScrollView.position.y - (itemListScrollView.sizeDelta.y / 200);
    Regenerate();
  }

  public List<ItemCollectionDataRow> currentItemList;
  public void Regenerate (List<ItemCollectionDataRow> itemList = null) {
    // Jumps to the top so that the rows laid out from index 0 are the ones in view.
    scrollRect.verticalNormalizedPosition = 1f;

    if (itemList == null) {
      if (currentTabIdx == 1) {
        itemList = ItemCollectionData.Instance.Rows.Where(data => data._Type == "normal").ToList();
      }
      else {
        itemList = ItemCollectionData.Instance.Rows.Where(data => data._Type == "event").ToList();
      }
      List<int> craftableItems = Core.Instance.itemCollectionManager.GetCraftableItems();
      // Craftable rows come first, each group ordered by _No; with craftable {5}, rows 3, 5, 7
      // sort to 5, 3, 7. A passed-in list is used as given.
      itemList.Sort((data, data2) => {
        if (craftableItems.Contains(data._No) && craftableItems.Contains(data2._No)) {
          return data._No.CompareTo(data2._No);
        }
        else if (craftableItems.Contains(data._No)) {
          return -1;
        }
        else if (craftableItems.Contains(data2._No)) {
          return 1;
        }
        return data._No.CompareTo(data2._No);
      });
    }
    currentItemList = itemList;
    RectTransform itemContainerRect = itemListContainer.GetComponent<RectTransform>();
    // The container is as tall as all rows, not just the pooled views, so the scroll range covers
    // the whole list.
    itemContainerRect.sizeDelta = new Vector2(itemContainerRect.sizeDelta.x, itemHeight * itemList.Count);
    // Stopping by name ends a fill still running from an earlier call, so two coroutines never
    // write the same views.
    StopCoroutine("UpdateListCor");
    StartCoroutine("UpdateListCor", itemList);
  }

  System.Collections.IEnumerator UpdateListCor (List<ItemCollectionDataRow> itemList) {
    int itemsPerFrameCounter = ITEMS_PER_FRAME;
    int startIdx = 0;
    int len = itemList.Count;
    // Only the first ITEMS_POOLED rows get views here; lower rows are bound later by
    // OnScrollChanged.
    len = Mathf.Min(startIdx + ITEMS_POOLED, len);
    int count = 0;
    for (int i = startIdx; i < len; i++) {
      Transform tr;
      // Existing views are reused in order, and a new one is cloned from itemPf only when the pool
      // is short.
      if (count < itemControllers.Count) {
        tr = itemControllers[count];
        tr.gameObject.SetActive(true);
      }
      else {
        GameObject go = Instantiate(itemPf, itemListContainer, false);
        tr = go.transform;
        itemControllers.Add(tr);
      }
      ItemCollectionUIController cont = tr.GetComponent<ItemCollectionUIController>();
      cont.wItemCollection = this;
      int idx = i;
      cont.Init(itemList[idx]);
      // Each view sits one item height below the previous, at y = -itemHeight * row.
      cont.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (-itemHeight) * (i - startIdx));
      count++;
      if (--itemsPerFrameCounter == 0) {
        itemsPerFrameCounter = ITEMS_PER_FRAME;
        yield return null;
      }
    }
    topIdx = 0;
    bottomIdx = count - 1;
    // Hides leftover views past the rows used, stopping at the first view already inactive.
    while (count < itemControllers.Count) {
      if (itemControllers[count].gameObject.activeSelf) {
        itemControllers[count].gameObject.SetActive(false);
      }
      else {
        break;
      }
      count++;
    }
  }

  public void OnButtonClick (string btnName) {
    SoundManager.PlaySFX("button_click");
    if (btnName.StartsWith("delete")) {
      // The slot index is the text after the first underscore, so "delete_2" gives 2.
      int slotIdx = int.Parse(btnName.Substring(btnName.IndexOf('_') + 1));
      TryRemoveFromWishlist(slotIdx);
      return;
    }
    switch (btnName) {
      case "close":
        Core.Instance.windowManager.CloseActiveWindow();
        break;
      case "item_collection_tab":
        if (currentTabIdx != 1) {
          currentTabIdx = 1;
          ClearSearch();
        }
        break;
      case "event_tab":
        if (currentTabIdx != 2) {
          currentTabIdx = 2;
          ClearSearch();
        }
        break;
    }
  }

  public void OnScrollChanged (float value) {
    if (tooltipItemCol.isActiveAndEnabled) {
      tooltipItemCol.HideTooltipImmediately();
    }
    if (itemControllers.Count > 0) {
      // When the top view has scrolled above the top bound and rows remain below, it becomes the
      // new bottom view at row bottomIdx; the return limits this to one move per call.
      if (itemControllers[0].position.y > containerTopPos && bottomIdx < currentItemList.Count - 1) {
        Transform go = itemControllers[0];
        itemControllers.RemoveAt(0);
        itemControllers.Add(go);
        topIdx++;
        bottomIdx++;
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (-itemHeight) * (bottomIdx));
        go.GetComponent<ItemCollectionUIController>().Init(currentItemList[bottomIdx]);
        return;
      }
    }
    if (itemControllers.Count > ITEMS_POOLED - 1) {
      // Mirror case: when the last pooled view falls below the bottom bound and rows remain above,
      // it moves to the front as row topIdx.
      if (itemControllers[ITEMS_POOLED - 1].position.y < containerBottomPos && topIdx > 0) {
        Transform go = itemControllers[ITEMS_POOLED - 1];
        itemControllers.RemoveAt(ITEMS_POOLED - 1);
        itemControllers.Insert(0, go);
        topIdx--;
        bottomIdx--;
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (-itemHeight) * (topIdx));
        go.GetComponent<ItemCollectionUIController>().Init(currentItemList[topIdx]);
      }
    }
  }

  private void ClearSearch () {
    if (currentTabIdx < 0) {
      currentTabIdx = -currentTabIdx;
    }
    filtered = false;
    Regenerate();
  }

  public void Refresh () {
    // Only active views are refreshed; hidden pool views get rebound when they are shown again.
    foreach (Transform t in itemControllers) {
      if (t.gameObject.activeSelf) {
        t.GetComponent<ItemCollectionUIController>().Refresh();
      }
    }
  }

  void OnWindowClosed () {
    tooltipItemCol.HideTooltipImmediately();
  }

  public void TryRemoveFromWishlist (int slotIdx) {
    // Once logged in, a message dialog stays loading until the remove call reports back. It then
    // shows a localized success or server-failure message and becomes closeable.
    Core.Instance.playfabManager.EnsureLoggedIn(() => {
      WInfo window = Core.Instance.windowManager.CreateAndShowMessageDialog(string.Empty, false, true);
      Core.Instance.playfabManager.RemoveFromWishlist(slotIdx, (ExecuteCloudScriptResult result) => {
        window.SetIsLoading(false);
        string msg = Lean.Localization.LeanLocalization.GetTranslationText("wishlist_removed");
        window.SetMessage(msg);
        window.SetCloseable(true);
      }, (PlayFab.PlayFabError error) => {
        Debug.LogWarning("ItemCollectionTooltip.TryAddWishlist() Error : " + error);
        window.SetIsLoading(false);
        string msg = Lean.Localization.LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
        window.SetMessage(msg);
        window.SetCloseable(true);
      });
    });
  }
}
