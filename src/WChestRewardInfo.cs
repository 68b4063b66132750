/*
 * Plays the reward reveal for an opened chest. InitWithData builds a Spine skeleton for the chest
 * when none is supplied and hides the reward slot template. OnWindowOpened then flies the chest to
 * the centre, and TweenOutRewards starts when that move ends. TweenOutRewards picks and scales
 * rewards from the chest table, clones a slot per reward, animates each one out of the chest with
 * a PunchChest, and finally shows the OK button. OnButtonClick grants the stored rewards and
 * saves. InitWithData has to run first, because every later step reads data.chestSkele.
 */
using Google2u;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using System;
using UnityEngine.UI;
using System.Linq;
using Lean.Localization;
using UnityEngine.Events;
using System.Collections;

public class WChestRewardInfo : MonoBehaviour {

    public Material skeletonGraphicMaterial;
    public GameObject title;
    public GameObject desc;
    public GameObject okBtn;
    public Transform lightTransform;
    public GameObject firstItem;
    public HorizontalLayoutGroup horGroup;

    WChestRewardInfoData data;
    List<RegularData> rewards;

    const float SKELETON_SCALE = .25f;

    /// <summary>
    /// Slot names whose attachments are cleared on a newly built skeleton, so those parts are not
    /// drawn.
    /// </summary>
    string[] slotsToDeleteFromSkeleton = new string[] { "key top", "roof 2", "roof 3", "atap 2", "atap 3" };

    void InitWithData(WChestRewardInfoData data) {

        if (data.chestSkele == null) {

            title.GetComponent<LeanLocalizedTextMeshPro>().PhraseName = "crate_reward";

            string skeleName = data.chestData.id.ToString().ToLower() + "_crate";

            SkeletonDataAsset skeleData = Resources.Load<SkeletonDataAsset>("HomeScene/Crate Skeletons/" + skeleName + "_SkeletonData");

            GameObject skeletonGraphicGO = new GameObject("Skeleton Graphic");
            SkeletonGraphic skeletonGraphic = skeletonGraphicGO.AddComponent<SkeletonGraphic>();
            skeletonGraphic.transform.SetParent(transform, false);
            skeletonGraphic.material = skeletonGraphicMaterial;
            skeletonGraphic.transform.SetAsFirstSibling();

            // A fresh SkeletonGraphic has no data asset yet, so this block assigns the loaded one
            // and initialises the skeleton before its slots are searched below.
            if (skeletonGraphic.skeletonDataAsset != skeleData) {
                skeletonGraphic.rectTransform.localScale = Vector3.one * SKELETON_SCALE;
                skeletonGraphic.Clear();
                skeletonGraphic.skeletonDataAsset = skeleData;
                skeletonGraphic.Initialize(true);
            }

            for (int i = 0; i < slotsToDeleteFromSkeleton.Length; i++) {
                Spine.Slot slot = skeletonGraphic.Skeleton.FindSlot(slotsToDeleteFromSkeleton[i]);

                if (slot != null) {
                    slot.Attachment = null;
                }
            }

            skeletonGraphic.gameObject.SetActive(true);

            data.chestSkele = skeletonGraphic;
        }

        this.data = data;

        // The template starts at zero scale and the clones made in TweenOutRewards copy that, so
        // each reward stays hidden until its DOScale runs.
        firstItem.transform.localScale = Vector3.zero;
    }

    void OnWindowOpened() {

        // start light tween
        lightTransform.DORotate(new Vector3(0, 0, -360), 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        // move chest to the center
        data.chestSkele.gameObject.SetActive(true);

        // The world position is taken before reparenting, because SetParent with
        // worldPositionStays false would move the chest.
        Vector3 pos = data.chestSkele.transform.position;

        data.chestSkele.rectTransform.SetParent(lightTransform.parent, false);
        data.chestSkele.transform.position = pos; // keep same position

        data.chestSkele.rectTransform.SetSiblingIndex(1);

        data.chestSkele.rectTransform.DOScale(new Vector3(.4f, .4f, .4f), .6f).SetDelay(.5f);
        // After a 0.5 s delay the chest curves through a point at half its x and at y 1, then ends
        // at the origin; for a chest at x 4 that point is (2, 1, 0).
        data.chestSkele.transform.DOPath(new Vector3[] { new Vector3(data.chestSkele.transform.position.x / 2, 1, 0), new Vector3(0, 0, 0) }, .6f, PathType.CatmullRom).SetEase(Ease.OutSine).SetDelay(.5f).OnComplete(delegate {

            StartCoroutine(TweenOutRewards());

        });
    }

    IEnumerator TweenOutRewards() {

        data.chestSkele.AnimationState.SetAnimation(0, "unlock", false);
        SoundManager.PlaySFX("window_appears");

        ChestData chest = data.chestData;

        int chestIdx = (int)chest.id;

        // tweaks to chest rewards based on chest type
        int rewardCount = 2 + chestIdx;

        // Ids 0 to 3 give 2, 3, 3 and 4 rewards, because the count grows with the id but drops by
        // one from id 2 on.
        if (chestIdx >= 2)
            rewardCount -= 1;

        List<string> rewardList = Utilities.DeepCopy(TreasureChest.Instance.Rows[chestIdx]._Reward);

        if (!ChestManager.IsEventChest(chest.id)) {
            // get rid of extra items
            for (int i = rewardList.Count; i > rewardCount; i--) {
                int randIdx = UnityEngine.Random.Range(0, i);

                rewardList.RemoveAt(randIdx);
            }

            // multiply coins and experience by chest level
            for (int i = 0; i < rewardList.Count; i++) {
                int amount = int.Parse(rewardList[i].Substring(0, rewardList[i].IndexOf(' ')));
                string item = rewardList[i].Substring(rewardList[i].IndexOf(' ') + 1).ToLower();

                if (item.Equals("money") || item.Equals("experience")) {
                    // Coins and experience gain half the amount per level above 1, rounded down:
                    // 100 money at level 3 becomes 100 + floor(1 * 50) = 150, and level 1 adds
                    // nothing.
                    amount += Mathf.FloorToInt(((chest.level - 1) * .5f) * (amount / 2f));
                }

                rewardList[i] = amount + " " + item;
            }
        }

        // cat costume piece chance on all chests since the chance is low
        if (SaveManager.playerData.catOwned && !ChestManager.IsEventChest(chest.id)) {
            // The chance is in percent: chest id 1 at level 2 gives 1*3 + 2*2 = 7, so a roll of 0
            // to 99 below 7 hits 7 times in 100.
            int chancePerLevel = chestIdx * 3 + chest.level * 2;

            int rand = UnityEngine.Random.Range(0, 100);

            if (rand < chancePerLevel) {
                List<string> catPieceChoices = new List<string>();

                foreach (CatOutfitRow outfit in CatOutfit.Instance.Rows) {
                    List<int> chestCatPieceIndexes = Enumerable.Range(0, outfit._Pieces.Count).Where(i => outfit._Pieces[i] == "chest").ToList();

                    foreach (int idx in chestCatPieceIndexes) {

                        // Table category and option indexes are 1-based, hence the -1; a clear bit
                        // at the piece index means the player lacks that piece.
                        if (!Utilities.TestBinaryIntValue(SaveManager.playerData.catCostumePieceStatus[outfit._CategoryIdx - 1][outfit._OptionsIdx - 1], idx)) {
                            // not owned
                            catPieceChoices.Add(outfit._Type.ToLower() + " " + outfit._OptionsIdx + " " + idx);
                        }
                    }
                }

                if (catPieceChoices.Count > 0) {
                    int finalIdx = UnityEngine.Random.Range(0, catPieceChoices.Count);
                    rewardList.Add("1 cat_item " + catPieceChoices[finalIdx]);
                }
            }
        }

        if (Singleton<Core>.Instance.storageManager.IsStorageMaxed())
            rewardList.RemoveAll(str => str.ToLower().Contains("storage"));

        rewards = Utilities.ParseRegular(rewardList, ParseRegularFormat.Chest, new ParseRegularParams
        {
            chestData = chest
        });

        // build game objects out of rewards
        GameObject[] rewardGOs = new GameObject[rewards.Count];

        for (int i = 0; i < rewards.Count; i++) {
            GameObject go;

            if (i > 0) {
                go = Instantiate(firstItem, firstItem.transform.parent);
            } else {
                go = firstItem;
            }

            rewardGOs[i] = go;
        }

        yield return new WaitForSeconds(1f);

        // Removing the layout group after the wait leaves each slot at its laid-out place, so the
        // loop below can read those positions and move the items freely.
        Destroy(horGroup);

        // This covers the last item's start at (n-1)*0.4 s, its 1 s move and a 0.4 s margin: 3
        // rewards give 2.2 s before OK appears.
        float totalDur = rewards.Count * .4f + 1f;

        for (int i = 0; i < rewards.Count; i++) {
            Vector3 toPos = rewardGOs[i].transform.position;

            // Each item jumps to (0, 1, 0) and returns to its laid-out spot, staggered by 0.4 s,
            // with PunchChest firing as each move starts.
            rewardGOs[i].transform.position = new Vector3(0, 1, 0);
            rewardGOs[i].transform.DOScale(1, .7f).SetDelay(i * .4f);
            rewardGOs[i].transform.DOMove(toPos, 1, false).SetDelay(i * .4f).SetEase(Ease.InBack).OnStart(delegate {
                PunchChest();
            });

            Image img = rewardGOs[i].transform.Find("Image").GetComponent<Image>();

            if (Debug.isDebugBuild)
                Debug.Log(string.Format("Reward {0} {1}", rewards[i].name, rewards[i].texture));

            img.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
            img.SetNativeSize();
            img.FitImageIntoRect(70, 70);

            TextMeshProUGUI txt = rewardGOs[i].transform.Find("Count").GetComponent<TextMeshProUGUI>();
            txt.text = "x" + Utilities.AddCommas(rewards[i].amount);
        }

        // show title & desc
        title.SetActive(true);
        desc.SetActive(true);

        yield return new WaitForSeconds(totalDur);

        // show ok button
        okBtn.SetActive(true);
    }

    public void PunchChest() {
        data.chestSkele.transform.DOPunchScale(Vector3.one * .03f, .35f, 10).SetEase(Ease.OutBack);

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("collect_exp"));
    }

    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX("button_click");

        switch (btnName) {
            case "ok":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                Singleton<Core>.Instance.tooltipManager.HideTooltipImmediately();

                // give out rewards
                Utilities.AddRegular(rewards, true);

                SaveManager.SaveGame();
                break;
        }
    }

    void OnWindowClosed() {
        // Kills the tweens on lightTransform, including the endless rotation started in
        // OnWindowOpened.
        DOTween.Kill(lightTransform);
    }
}
