/*
 * Drives one wandering NPC icon on the level select screen. Init replaces the icon prefab,
 * restarts an endless horizontal walk tween, rewires the click handler and saves which data row
 * this slot shows. Regenerate picks a new row for the slot whose picture differs from the other
 * slots' saved rows, or hides the slot when none is left. Storage and coin change events keep the
 * arrow sprite in step with whether the NPC's trade can be paid.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System;
using Google2u;

public class NPCController : MonoBehaviour
{
    public Transform charIconTr;
    public GameObject charImg;
    public Image arrowImg;
    public Direction moveDir;
    public NPCDataRow npcData;
    public int idx;

    private LevelSelectSceneController lsController;

    void Awake()
    {
        // Cached once, because Regenerate and UpdateArrowImg reach the NPC manager and sprite
        // atlas through this controller.
        lsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>();
    }

    void OnEnable()
    {
        Core.Instance.storageManager.StorageItemCountChanged += StorageItemCountChanged;
        Core.Instance.coinsManager.OnValueUpdated += UpdateArrowImg;
    }

    void OnDisable()
    {
        // While the app quits, Core may already be torn down, so unsubscribing is skipped.
        if (Core.isQuitting)
            return;

        Core.Instance.storageManager.StorageItemCountChanged -= StorageItemCountChanged;
        Core.Instance.coinsManager.OnValueUpdated -= UpdateArrowImg;
    }

    void StorageItemCountChanged(object sender, StorageItemType type, string name, int count, int countResult)
    {
        UpdateArrowImg();
    }

    public void Init(NPCDataRow npcData, int idx)
    {
        #region DESTROY LATEST IMAGE
        // Init can run again on the same object, so the previous icon instance is removed first.
        Destroy(charImg);
        #endregion

        #region TWEENER
        // Stops the running walk tween so a second Init does not stack two movers on one
        // transform.
        DOTween.Kill(transform, false);
        #endregion

        this.npcData = npcData;
        this.idx = idx;
        GameObject go = Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/dp_" + npcData._UsePic), charIconTr, false);
        charImg = go;

        moveDir = UnityEngine.Random.value < 0.5f ? Direction.Right : Direction.Left;
        transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
        if (moveDir == Direction.Left)
        {
            transform.localPosition = new Vector3(850, transform.localPosition.y, transform.localPosition.z);
            // Walks from x 850 to -850 over 25 to 40 seconds, then jumps back and repeats forever
            // after a 1 to 10 second start delay.
            transform.DOLocalMoveX(-850, UnityEngine.Random.Range(25f, 40f)).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(1f, 10f)).SetId("npc move");
        }
        else
        {
            transform.localPosition = new Vector3(-850, transform.localPosition.y, transform.localPosition.z);
            transform.DOLocalMoveX(850, UnityEngine.Random.Range(25f, 40f)).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(1f, 10f)).SetId("npc move");
        }

        Button btn = charIconTr.parent.GetComponent<Button>();
        // Clearing first keeps repeated Init calls from adding one more OnClick per call.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            OnClick();
        });

        SaveManager.playerData.lastNPCRowID[idx] = npcData._No;
        SaveManager.SaveGame();

        UpdateArrowImg();
    }

    public void Regenerate()
    {
        // The slot is marked empty (-1) before filtering, so it stays empty in the save if no row
        // is found.
        SaveManager.playerData.lastNPCRowID[idx] = -1;

        var rows = lsController.npcManager.GetAvailableRows();
        // Assumes five slots. Values below 1 mean empty, and others are 1-based indexes into
        // NPCData rows. ToList runs the filter at once, so each lambda still sees its own i.
        for (int i = 0; i < 5; i++)
            if (idx != i)
                rows = rows.Where(data => (SaveManager.playerData.lastNPCRowID[i] < 1 || data._UsePic != NPCData.Instance.Rows[SaveManager.playerData.lastNPCRowID[i] - 1]._UsePic)).ToList();

        if (rows.Count > 0)
        {
            NPCDataRow data = rows[UnityEngine.Random.Range(0, rows.Count)];
            Init(data, idx);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void UpdateArrowImg()
    {
        bool haveEnoughItems = lsController.npcManager.CheckHaveEnoughItemsToTrade(npcData);
        string spriteName = haveEnoughItems ? "green_point" : "char_arrow";
        arrowImg.sprite = lsController.levelSelectAtlas[spriteName];
    }

    public void OnClick()
    {
        Core.Instance.windowManager.ShowWindow("LevelSelect/WTradeItem", npcData);
    }
}
