/*
 * Drives the 30-day daily bonus calendar. OnWindowActivated also runs on each day change while the
 * object is enabled. It rebuilds the 30 day slots from the bonus table, marks past days with
 * checks or crosses and highlights the current day. It also wires the left button either to
 * claiming or to closing. A claim may cost gems for consecutive skipped days; it parses the day's
 * reward, starts the daily cooldown and opens the reward window. ResetBonus sends the player back
 * to day 1 and redraws. ShowParticle is started by name so the name-based StopCoroutine calls can
 * cancel it.
 */
using Google2u;
using Lean.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WDailyBonus : MonoBehaviour {
    public GameObject firstItemGO;
    public ParticleSystem ps;

    /// <summary>
    /// Cached day slots, reused across activations so clones are only instantiated on the first
    /// build.
    /// </summary>
    GameObject[] itemGOs;

    [Header("Buttons")]
    public Button buttonLeft;
    public Button buttonRight;

    /// <summary>
    /// Stars and check or cross images added on top of slots; all of them are destroyed at the
    /// start of each activation so they never pile up.
    /// </summary>
    List<GameObject> extraGOs;
    int currentBonusDay;
    /// <summary>
    /// Count of consecutive skipped days just before the current one, set in OnWindowActivated and
    /// charged on claim.
    /// </summary>
    int gemsNeeded;
    /// <summary>
    /// Set by OnWindowOpened; ShowParticle waits on it before placing the particle.
    /// </summary>
    bool isWindowOpened;

    void Awake() {
        itemGOs = new GameObject[30];
        extraGOs = new List<GameObject>();

        // Removed again in OnWindowClosed.
        Core.Instance.SetUnblockableObject(gameObject);
    }

    void OnEnable() {
        Singleton<Core>.Instance.timeManager.OnDayChanged += OnWindowActivated;
    }

    void OnDisable() {
        // While quitting, Core is not touched, so the handler stays subscribed.
        if (Core.isQuitting) {
            return;
        }

        Singleton<Core>.Instance.timeManager.OnDayChanged -= OnWindowActivated;
    }

    void OnWindowOpened() {
        isWindowOpened = true;
    }

    public void OnWindowActivated() {
        // h4x to destroy generated checkmark/x marks since itemGOs pointers will be changed
        for (int i = extraGOs.Count - 1; i >= 0; i--) {
            Destroy(extraGOs[i]);
        }
        extraGOs.Clear();

        for (int i = 0; i < 30; i++) {
            bool showTooltipAsTextData = false;
            GameObject go;

            // A cached slot is reused; otherwise slot 0 is the template itself and later slots are
            // clones of it.
            if (itemGOs[i] != null) {
                go = itemGOs[i];
            } else if (i == 0) {
                go = firstItemGO;
            } else {
                go = Instantiate(firstItemGO, Vector3.zero, Quaternion.identity);
            }

            go.transform.SetParent(firstItemGO.transform.parent, false);

            go.transform.Find("Number/Text").GetComponent<TextMeshProUGUI>().SetText(DailyBonus.Instance.Rows[i]._Day.ToString());
            go.transform.Find("Count Text").GetComponent<TextMeshProUGUI>().SetText("x" + DailyBonus.Instance.Rows[i]._Amount.ToString());

            // TEXTURE
            string regularStr = DailyBonus.Instance.Rows[i]._Reward;
            string texture;
            string itemName = string.Empty;
            string itemDesc = string.Empty;

            // There are three reward kinds: "random material" uses localisation keys, anything
            // containing "item" is a collection item led by its rarity word, and any other string
            // names its icon directly.
            if (regularStr.Equals("random material")) {
                texture = "materials";
                itemName = "material";
                itemDesc = "random_material";
            } else if (regularStr.Contains("item")) {
                texture = "item_collection";

                showTooltipAsTextData = true;

                itemName = LeanLocalization.GetTranslationText("collection_item");
                itemDesc = LeanLocalization.GetTranslationText("random_collection_item");

                string rarity = regularStr.Substring(0, regularStr.IndexOf(" "));

                itemDesc = itemDesc.Replace("{0}", LeanLocalization.GetTranslationText(rarity));

                // show stars
                int starCount = 1;

                if (rarity.Equals("uncommon"))
                    starCount = 2;
                else if (rarity.Equals("rare"))
                    starCount = 3;

                // Stars are 12 units apart and centred by this offset: three stars sit at x -11, 1
                // and 13 with y 15, 15 and 9, and two stars at x -5.5 and 6.5 with y 15 and 13.
                float offsetX = 0f;
                if (starCount == 2)
                    offsetX = -5.5f;
                else if (starCount == 3)
                    offsetX = -11f;

                for (int s = 0; s < starCount; s++) {
                    GameObject goQ = new GameObject();
                    extraGOs.Add(goQ);
                    goQ.transform.SetParent(go.transform);
                    Image imgQ = goQ.AddComponent<Image>();
                    imgQ.sprite = Core.Instance.windowAtlas["rate_star"];
                    imgQ.SetNativeSize();

                    float yExtraOffset = 0f;
                    if (starCount == 2 && s == 1) {
                        yExtraOffset = -2f;
                    }
                    if (s == 2) {
                        yExtraOffset = -6f;
                    }

                    imgQ.rectTransform.anchoredPosition = new Vector2(offsetX + s * 12, 15 + yExtraOffset);
                    imgQ.transform.localScale = Vector3.one * .65f;
                    imgQ.raycastTarget = false;
                }
            } else {
                texture = regularStr;
            }

            Image img = go.transform.Find("Image").GetComponent<Image>();
            img.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(texture)];
            img.SetNativeSize();
            img.FitImageIntoRect(50, 50);

            ShowTooltipOnClick tooltip;

            // Only slot 0 gets a new tooltip component; the clones are made from firstItemGO after
            // that, so GetComponent finds the copied one on them.
            if (i == 0)
                tooltip = img.transform.parent.gameObject.AddComponent<ShowTooltipOnClick>();
            else
                tooltip = img.transform.parent.gameObject.GetComponent<ShowTooltipOnClick>();

            // Material and collection slots supply a title and description, with the collection
            // text already translated and flagged raw; other slots hand the tooltip their icon
            // image.
            if (!string.IsNullOrEmpty(itemName)) {
                tooltip.tooltipTitleText = itemName;
                tooltip.tooltipDescriptionText = itemDesc;
                tooltip.imageContainingTextureForTooltip = null;
            } else {
                tooltip.imageContainingTextureForTooltip = img;
            }

            tooltip.isRawText = showTooltipAsTextData;

            itemGOs[i] = go;
        }

        // Before currentBonusDay is refreshed, the previously highlighted day gets the plain
        // number background back; the new day gets the glow further down.
        if (currentBonusDay > 0) {
            itemGOs[currentBonusDay - 1].transform.Find("Number").GetComponent<Image>().sprite = Core.Instance.windowAtlas["quantity_bg"];
        }

        currentBonusDay = SaveManager.playerData.dailyBonusCurrentDay;
        bool bonusAvailable = IsBonusAvailable();

        if (Debug.isDebugBuild)
            Debug.Log("CurrentBonusDay: " + currentBonusDay);
        if (Debug.isDebugBuild)
            Debug.Log("BonusAvailable?: " + bonusAvailable);

        // draw checks/x's
        for (int i = 0; i < currentBonusDay; i++) {
            // Every day before the current one gets a mark, and so does the current day once its
            // bonus is claimed; skipped days get a cross. On day 5 with the bonus available and
            // day 3 skipped, days 1, 2 and 4 get checks and day 3 a cross.
            if (i < currentBonusDay - 1 || (i == currentBonusDay - 1 && !bonusAvailable)) {
                GameObject checkGO = new GameObject();
                extraGOs.Add(checkGO);
                checkGO.transform.SetParent(itemGOs[i].transform, false);
                Image checkImg = checkGO.AddComponent<Image>();

                if (SaveManager.playerData.skippedDailyBonusDays.Contains(i + 1)) {
                    checkImg.sprite = Core.Instance.windowAtlas["x_mark"];
                } else {
                    checkImg.sprite = Core.Instance.iconsAtlas["check"];
                }

                checkImg.SetNativeSize();
            }
        }

        if (currentBonusDay > 0) {
            itemGOs[currentBonusDay - 1].transform.Find("Number").GetComponent<Image>().sprite = Core.Instance.windowAtlas["bg_glow"];
        }

        if (bonusAvailable) {
            gemsNeeded = 0;
            int lastDaySkipped = currentBonusDay - 1;

            // Walks the skipped list from its end while each entry equals the expected previous
            // day: on day 6 with skipped [2, 4, 5], 5 and 4 match and 2 stops the walk, so 2 gems
            // are needed.
            for (int i = SaveManager.playerData.skippedDailyBonusDays.Count - 1; i >= 0; i--) {
                if (lastDaySkipped == SaveManager.playerData.skippedDailyBonusDays[i]) {
                    gemsNeeded += 1;
                    lastDaySkipped -= 1;
                } else {
                    break;
                }
            }

            if (gemsNeeded <= 0) {
                buttonLeft.image.sprite = Core.Instance.windowAtlas["btn_light_green"];
                buttonLeft.transform.Find("Text").GetComponent<TextMeshProUGUI>().SetText(LeanLocalization.GetTranslationText("claim_your_bonus"));

                buttonRight.gameObject.SetActive(false);
            } else {
                // The gem button is blue when the player holds enough gems and red otherwise; the
                // right button is shown only in this case.
                buttonLeft.image.sprite = Core.Instance.windowAtlas[Core.Instance.gemsManager.HasAmount(gemsNeeded) ? "btn_blue" : "btn_red"];
                buttonLeft.transform.Find("Text").GetComponent<TextMeshProUGUI>().SetText(LeanLocalization.GetTranslationText("continue_with") + " " + gemsNeeded + " " + Utilities.GetIcon("gem"));

                buttonRight.gameObject.SetActive(true);
            }

            // Started by method name so the StopCoroutine("ShowParticle") calls can stop it; the
            // argument is the current day's zero-based slot.
            StartCoroutine("ShowParticle", currentBonusDay - 1);

            // Old listeners are removed first because this method runs on every activation and day
            // change.
            buttonLeft.onClick.RemoveAllListeners();
            buttonLeft.onClick.AddListener(delegate {
                OnButtonClick("claim_bonus");
            });
        } else {
            StopParticle();

            buttonLeft.onClick.RemoveAllListeners();
            buttonLeft.onClick.AddListener(delegate {
                OnButtonClick("bonus_claimed");
            });

            buttonLeft.image.sprite = Core.Instance.windowAtlas["btn_red"];
            buttonLeft.transform.Find("Text").GetComponent<TextMeshProUGUI>().SetText(LeanLocalization.GetTranslationText("bonus_claimed"));

            buttonRight.gameObject.SetActive(false);
        }
    }

    public void OnWindowDeactivated() {
        StopParticle();
    }

    public static bool IsBonusAvailable() {
        return !Core.Instance.cooldownManager.IsOnCooldown(CooldownID.DailyBonus);
    }

    public IEnumerator ShowParticle(int idx) {
        if (!isWindowOpened) {
            yield return new WaitUntil(() => isWindowOpened);
        }

        // The particle's parent moves onto the slot and loses its rotation, and it only gets the
        // endless spin when not already tweening, so repeated calls do not stack rotations.
        ps.transform.parent.position = itemGOs[idx].transform.position;

        if (!ps.isPlaying)
            ps.Play();

        ps.transform.parent.rotation = Quaternion.identity;

        if (!DOTween.IsTweening(ps.transform.parent)) {
            ps.transform.parent.DORotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        }
    }

    public void StopParticle() {
        ps.Stop();
    }

    public void OnButtonClick(string btnName) {
        SoundManager.PlaySFX("button_click");

        switch (btnName) {
            case "close":
            case "bonus_claimed":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            case "claim_bonus":
                // ask for gems if needed to skip more days
                if (gemsNeeded <= 0 || Core.Instance.gemsManager.TrySubtract(gemsNeeded)) {
                    StopCoroutine("ShowParticle");
                    ps.transform.parent.DOKill();
                    StopParticle();

                    // Days are 1-based, so day 1 reads row 0.
                    string rewardType = DailyBonus.Instance.Rows[currentBonusDay - 1]._Reward;
                    int amount = DailyBonus.Instance.Rows[currentBonusDay - 1]._Amount;

                    if (rewardType.Equals("random material"))
                        rewardType = "materials";   // it can't be normal material because we don't stop at leech level

                    List<RegularData> items = Utilities.ParseRegular(amount + " " + rewardType, ParseRegularFormat.NormalWithAmount, new ParseRegularParams {
                        materialKinds = 1               // normal materials can't go past leech level
                    });

                    Core.Instance.messageBus.Send("DAILY_BONUS_CLAIMED", amount + " " + rewardType);    // for parental gates ratingsmanager

                    // A duration of -1 is the calendar-day form that ResetBonus also writes.
                    Core.Instance.cooldownManager.StartCooldown(CooldownID.DailyBonus, -1);

                    Core.Instance.windowManager.ShowWindow("Home/WDailyBonusReward", new WDailyBonusRewardData() {
                        itemData = items
                    });

                    Core.Instance.notificationsManager.UpdateNotification(NotificationsID.DailyBonus);
                }
                break;
            case "start_over":
                ResetBonus();
                break;
        }
    }

    public void ResetBonus() {
        StopCoroutine("ShowParticle");
        DOTween.Kill(ps.transform.parent);

        // Server time is used when available, then cut to midnight.
        DateTime now = Core.Instance.timeManager.isServerTimeAvailable ? Core.Instance.timeManager.serverTime : DateTime.UtcNow;
        now = now.Date;

        SaveManager.playerData.dailyBonusCurrentDay = 1;
        CooldownData cooldown = SaveManager.playerData.cooldowns.FirstOrDefault(data => data.id == CooldownID.DailyBonus);

        if (cooldown != null) {
            // Backdating the start to the previous midnight makes the calendar-day cooldown count
            // as elapsed, so day 1 can be claimed at once; a missing cooldown record is created
            // with the same values.
            cooldown.startDate = now.Date.AddDays(-1);
        } else {
            SaveManager.playerData.cooldowns.Add(new CooldownData {
                id = CooldownID.DailyBonus,
                startDate = now.Date.AddDays(-1),
                duration = -1     // we base cooldown duration on real calendar days
            });
        }

        SaveManager.playerData.skippedDailyBonusDays.Clear();

        SaveManager.SaveGame();

        OnWindowActivated();
    }

    void OnWindowClosed() {
        // Undoes the registration from Awake, then stops the particle coroutine and its spin.
        Core.Instance.RemoveUnblockableObject(gameObject);

        StopCoroutine("ShowParticle");
        ps.transform.parent.DOKill();
    }
}
