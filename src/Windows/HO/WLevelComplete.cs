/*
 * Builds the results window for a finished hidden-object round. InitWithData stores the round
 * data, rolls whether the ad bonus is offered, builds and merges the drop list and spawns an icon
 * for each drop. In story mode it also pays coins, score, experience and chest, then reports the
 * play result and starts AnimationCor, which types out the summary and fills the earned star. The
 * drop list stays in a field so the map button can pass it across the scene load, where
 * AddItemAfterLoad grants it. UpdateStars and UpdateSummaryText redraw from saved player data, and
 * they run again after the animation and after an ad reward grants the special offer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;


namespace Windows.HO
{
    /// <summary>
    /// The results of a finished hidden-object round, as shown in the level complete window.
    /// </summary>
    public struct WLevelCompleteData
    {
        public Sprite bgSprite;
        public ChestID chestID;
        public int custServed;
        public int goalTarget;
        public int satisfaction;
        public float completionTime;
        /// <summary>
        /// This can be negative: payouts clamp it to zero, and the summary shows '-' in its place.
        /// </summary>
        public int timeBonus;
        public int itemsFound;
        public int totalCoinsScattered;
        public int coinsFound;
        /// <summary>
        /// This is the whole round's earnings including moneyFromItem; the customers line of the
        /// summary shows moneyGot minus moneyFromItem.
        /// </summary>
        public double moneyGot;
        public double moneyFromItem;
        public bool decorOnly;
        /// <summary>
        /// OnBonusGranted adds this many coins when the ad reward arrives, and it is then shown as
        /// its own summary line.
        /// </summary>
        public double specialOffer;
        public int chainBonusCount;
        public List<string> usedHint;
        public bool helperUsed;
    }

    public class WLevelComplete : MonoBehaviour
    {
        public GameObject itemList;
        public Image previewBackground;
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI summaryText;
        public ParticleSystem completePS;

        /// <summary>
        /// Five images are expected: InitWithData loops over indexes 0 to 4, and UpdateStars caps
        /// its count at 5.
        /// </summary>
        public Image[] starImages;

        public Button shareButton;
        public Button bonusButton;
        public TextMeshProUGUI shareButtonText;

        /// <summary>
        /// These are the merged rewards of this round. Experience and chest entries are added after
        /// the icons are built, and the whole list is granted by AddItemAfterLoad after the map
        /// scene loads.
        /// </summary>
        private List<RegularData> dropItemList;
        private WLevelCompleteData data;

        /// <summary>
        /// Starts true. UpdateButtons can clear it with its 35% roll, and once it is false no later
        /// call rolls again.
        /// </summary>
        private bool isBonusAvailable = true;
        /// <summary>
        /// Holds the result of HOUtilities.AddLastPlayedCounter. While it is true, AnimationCor
        /// targets the star one index lower and UpdateStars scale-pops that star once, then clears
        /// the flag.
        /// </summary>
        private bool tweenLastStarScale;
        private bool shareMasteryAchieved;

        /// <summary>
        /// This is a percent. A Random.Range(0,100) roll below it keeps the bonus, so rolls 0 to 34
        /// (35 of 100) show it.
        /// </summary>
        public const int BONUS_CHANCE = 35;

        private static System.Action cachedFBShareCallback;

        /// <summary>
        /// Handlers are attached only while the window is enabled; OnDisable detaches the same two.
        /// </summary>
        private void OnEnable () {
            Core.Instance.hoGameplayManager.MasteryStarAchieved += MasterStarAchievedHandler;
            WrapperClass.OnRewardGranted += OnBonusGranted;
        }

        private void OnDisable () {
            // Skips unsubscribing while the game is quitting, so Core.Instance is not touched
            // then.
            if (Core.isQuitting)
                return;
            Core.Instance.hoGameplayManager.MasteryStarAchieved -= MasterStarAchievedHandler;
            WrapperClass.OnRewardGranted -= OnBonusGranted;
        }

        public void InitWithData (WLevelCompleteData completeData) {
            data = completeData;
            previewBackground.sprite = data.bgSprite;

            // This runs after data is assigned, because the ad check in UpdateButtons reads
            // data.helperUsed.
            UpdateButtons ();

            // Adds a shimmer component to each of the five stars but leaves it off; UpdateStars
            // turns it on only for stars that are fully filled.
            for (int i = 0; i < 5; i++) {
                GameObject go = starImages [i].gameObject;
                _2dxFX_Shiny_Reflect reflect = Utilities.AddShimmerEffect (go);
                reflect.enabled = false;
            }
            UpdateStars ();

            dropItemList = new List<RegularData> ();
            // When GetHOPlayedCount returns 2, the drop is a fixed five magnifiers instead of the
            // random rolls, and the BiggerSocks extra roll is skipped as well.
            if (Core.Instance.hoGameplayManager.GetHOPlayedCount () == 2) {
                dropItemList.Add (Utilities.ParseRegular ("5 magnifier", ParseRegularFormat.NormalWithAmount) [0]);
            } else {
                dropItemList = GenerateDropItemHO ();

                // BiggerSocks adds a second roll. Passing true skips the cat outfit and seasonal
                // extras, so those drop at most once per round.
                if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.BiggerSocks)) {
                    dropItemList.AddRange (GenerateDropItemHO (true));
                }
            }
            // Merges an entry with the next entry of the same type and name by summing their
            // amounts into the first one, e.g. magnifier x2 and magnifier x3 become one magnifier
            // x5 entry.
            for (int i = 0; i < dropItemList.Count; i++) {
                RegularData dropItem = dropItemList [i];
                int nextIdx = dropItemList.FindIndex (i + 1, data => data.type.Equals (dropItem.type) && data.name.Equals (dropItem.name));
                if (nextIdx >= 0) {
                    dropItemList [i] = new RegularData {
                        type = dropItem.type,
                        name = dropItem.name,
                        amount = dropItem.amount + dropItemList [nextIdx].amount,
                        texture = dropItem.texture,
                        idx = dropItem.idx,
                        additionalData = dropItem.additionalData
                    };
                    dropItemList.RemoveAt (nextIdx);
                }
            }

            for (int i = 0; i < dropItemList.Count; i++) {
                // Creates one prefab per merged drop. It is parented with worldPositionStays
                // false, so it takes the list layout's local space.
                GameObject obj = Instantiate (Resources.Load ("AllScene/Item Info No BG")) as GameObject;
                obj.transform.SetParent (itemList.transform, false);
                Image icon = obj.GetComponent<Image> ();
                TextMeshProUGUI amountText = obj.transform.Find ("Amount Text").GetComponent<TextMeshProUGUI> ();
                icon.sprite = Core.Instance.iconsAtlas [dropItemList [i].texture];
                icon.SetNativeSize ();
                // The icon is set to its native size first and then fitted into an 80 by 80 box.
                Utilities.FitImageIntoRect (icon, 80, 80);
                amountText.SetText ("x" + dropItemList [i].amount);

                //Adding tooltip.
                obj.AddComponent<ShowTooltipOnClick>();
            }

            // The result decides which star AnimationCor fills and which star the later
            // UpdateStars call pops.
            tweenLastStarScale = HOUtilities.AddLastPlayedCounter (HOGameplayManager.HOSceneIdx);

            
            // Stores an empty string as this scene's current game mode.
            HOUtilities.SetCurrentPlayedGameMode(HOGameplayManager.HOSceneIdx, string.Empty);

            int achievedExp = 0;

            // Only story mode pays coins, score, experience and a chest; other modes still get the
            // item drops and the play report.
            if (HOGameplayManager.storyMode) {
                // A negative time bonus is clamped to zero so it never lowers the payout, e.g.
                // moneyGot 500 with timeBonus -50 adds 500.
                double timeBonus = data.timeBonus;
                if (timeBonus < 0) timeBonus = 0;
                Core.Instance.coinsManager.Add (data.moneyGot + timeBonus, false);

                // Checked before totalScore is updated, so the event fires only on the payout that
                // crosses 1000, e.g. 900 plus 150 reaches 1050.
                if (SaveManager.playerData.totalScore < 1000 && (SaveManager.playerData.totalScore + data.moneyGot + timeBonus) >= 1000)
                    Core.Instance.analyticsManager.TrackEvent ("Earned 1000 coins");

                SaveManager.playerData.totalScore += data.moneyGot + timeBonus;

                int star = HOUtilities.GetSceneLevelStar (HOGameplayManager.HOSceneIdx);
                achievedExp = HOUtilities.GetSceneExpReward (HOGameplayManager.HOSceneIdx, SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx]);
                // Experience is added after the icons were built, so it gets no icon here but is
                // still granted with the other drops after the map loads.
                dropItemList.Add (new RegularData { type = RegularType.Experience, amount = achievedExp });

                if (HOSystem.rewardChest) {
                    int star2 = HOUtilities.GetSceneLevelStar (HOGameplayManager.HOSceneIdx);
                    int random = 0;
                    // The chest tier depends on the scene star: 0 or 2 gives 1 to 4, 1 or 3 gives
                    // 3 to 5, and anything else 1 to 5, because the upper bound of the int
                    // Random.Range is exclusive.
                    switch (star2) {
                    case 0:
                    case 2:
                        random = Random.Range (1, 5);
                        break;
                    case 1:
                    case 3:
                        random = Random.Range (3, 6);
                        break;
                    default:
                        random = Random.Range (1, 6);
                        break;
                    }
                    // Builds an entry such as "1 <chest id> chest_3" from the lower-cased ChestID
                    // name.
                    dropItemList.Add (Utilities.ParseRegular ("1 " + data.chestID.ToString ().ToLower () + " chest_" + random, ParseRegularFormat.NormalWithAmount) [0]);
                }
            }

            UpdateSummaryText ();
            // The text is built now but kept hidden; AnimationCor reveals it one character per
            // frame.
            summaryText.maxVisibleCharacters = 0;

            // Saves the coins, score and cleared game mode before the play result is reported.
            SaveManager.SaveGame ();

            // Only Item and EventItem names go into the play report; experience, chests and
            // regular rewards are left out.
            List<string> itemsDropped = new List<string> ();
            dropItemList.ForEach (data => {
                if (data.type == RegularType.Item || data.type == RegularType.EventItem) {
                    itemsDropped.Add (data.name);
                }
            });

            Core.Instance.hoGameplayManager.AssignPlayResult (new HOGameplayData {
                sceneIdx = HOGameplayManager.HOSceneIdx,
                sceneLevel = SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx],
                gameMode = HOGameplayManager.HOGameMode.ToString (),
                completionTime = data.completionTime,
                coinCollected = data.coinsFound,
                achievedExperience = achievedExp,
                customerServedCount = data.custServed,
                usedHint = data.usedHint,
                itemSoldCount = data.itemsFound,
                itemDropped = itemsDropped,
                chainBonusCount = data.chainBonusCount,
                averageSatisfaction = data.satisfaction,
                achievedMoney = (float)data.moneyGot
            });

            StartCoroutine ("AnimationCor");

            // If ShowDialogueIfMetRequirement returns true for the mastery tutorial (called with
            // true), input is blocked. AnimationCor asks for the same dialogue again, without that
            // flag, once the star fill starts.
            if (Core.Instance.dialogueManager.ShowDialogueIfMetRequirement (DialogueID.Mastery_Tutorial, true))
                Core.Instance.blockInput = true;
        }

        void OnWindowOpened () { }

        /// <summary>
        /// Rebuilds the whole summary from data and the saved coin total, then makes it fully
        /// visible. Pass true to add the special offer line after the ad reward.
        /// </summary>
        public void UpdateSummaryText (bool specialOffer = false) {
            double timeBonus = data.timeBonus;
            // The label uses the raw value, so a negative bonus reads '-'. The clamped value is
            // used only for money earned.
            string timeBonusString = timeBonus < 0 ? "-" : Utilities.GetIcon ("money") + Utilities.AddCommas (data.timeBonus);

            if (timeBonus < 0) timeBonus = 0;

            StringBuilder sb = new StringBuilder (50);

                // Localized templates carry {0} and {1} placeholders that are filled here, e.g. 4
                // customers served of a 5 goal.
                sb.Append (Lean.Localization.LeanLocalization.GetTranslationText ("customers_served").Replace ("{0}", data.custServed.ToString ()).Replace ("{1}", data.goalTarget.ToString ()));

				// Without a chest reward, the customers line also shows money from customers
				// (moneyGot minus moneyFromItem); with a chest it just ends the line.
				if (!HOSystem.rewardChest) {
            	    sb.Append (":").Append (Utilities.GetIcon ("money")).AppendLine (Utilities.AddCommas (data.moneyGot - data.moneyFromItem));
            	} else {
					sb.AppendLine ();
				}

                // These Replace calls act on the whole StringBuilder, not only on the newly
                // appended template, so they rely on every earlier placeholder already being
                // filled.
                sb.Append (Lean.Localization.LeanLocalization.GetTranslationText ("coins_found")).Replace ("{0}", data.coinsFound.ToString ()).Replace ("{1}", data.totalCoinsScattered.ToString ()).Replace ("{2}", Utilities.GetIcon ("money") + Utilities.AddCommas (data.moneyFromItem)).AppendLine ()
                .AppendLine (Lean.Localization.LeanLocalization.GetTranslationText ("time_bonus")).Replace ("{0}", timeBonusString).Append (Lean.Localization.LeanLocalization.GetTranslationText ("money_earned")).Replace ("{0}", Utilities.GetIcon ("money") + Utilities.AddCommas (data.moneyGot + timeBonus));

            if (specialOffer) {
                sb.AppendLine ().Append (Lean.Localization.LeanLocalization.GetTranslationText ("special_offer_withvalue").Replace ("{0}", Utilities.GetIcon ("money") + Utilities.AddCommas (data.specialOffer)));
            }
            // The total is read from saved player data when this runs, so it shows the balance as
            // it stands at that moment.
            sb.AppendLine().Append(Lean.Localization.LeanLocalization.GetTranslationText ("total_money")).Replace ("{0}", Utilities.GetIcon ("money") + Utilities.AddCommas (SaveManager.playerData.totalCoins));

			if (HOSystem.rewardChest) {
				sb.AppendLine ().Append (Lean.Localization.LeanLocalization.GetTranslationText ("chest_earned")).Replace ("{0}", " 1 " + Utilities.GetIcon (data.chestID.ToString ().ToLower () + "_chest"));
			}

            summaryText.text = sb.ToString ();
            // ForceMeshUpdate makes textInfo.characterCount current, and maxVisibleCharacters is
            // set to it so all the text shows; InitWithData then resets it to 0 for the reveal.
            summaryText.ForceMeshUpdate();
            summaryText.maxVisibleCharacters = summaryText.textInfo.characterCount;
        }

        public void UpdateButtons () {
            // A chest reward always turns the bonus off. Otherwise one roll decides it while the
            // flag is still true.
            if (HOSystem.rewardChest) {
                isBonusAvailable = false;
                Debug.Log ("Bonus not available for chest reward.");
            }
            if (isBonusAvailable) {
                // For example, a roll of 20 keeps the bonus, and a roll of 35 or more removes it.
                int random = Random.Range (0, 100);
                if (random >= BONUS_CHANCE) {
                    isBonusAvailable = false;
                }
                Debug.Log ("Show bonus button random chance, randomed: " + random + ". Chance is " + BONUS_CHANCE + "%. Should random < " + BONUS_CHANCE + " to show");
            }

            bool adReady = WrapperClass.IsAdReady (AdsID.SuccessLevelComplete) && isBonusAvailable && !data.helperUsed;
        }

        public void OnButtonClick (string btnName) {
            SoundManager.PlaySFX ("button_click");
            switch (btnName) {
            case "map":
                // The drop list goes to LoadScene along with AddItemAfterLoad, which grants it
                // after the level select scene has loaded.
                Core.Instance.LoadScene (SceneID.LevelSelectScene, AddItemAfterLoad, dropItemList);
                break;
            case "share":
                System.Action cb = () => { Core.Instance.messageBus.Send ("FACEBOOK_SHARE_HOPLAY", null); };
				Core.Instance.ASCManager.ShareHOPlay (HOGameplayManager.HOSceneIdx, cb);
                break;
            case "bonus":
                if (Debug.isDebugBuild) Debug.Log ("bonus money!");
                // The reward comes back through WrapperClass.OnRewardGranted and is handled by
                // OnBonusGranted, but only while this window is enabled.
                WrapperClass.ShowAd (AdsID.SuccessLevelComplete);
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Expects the List&lt;RegularData&gt; handed over at load time, and grants it after a 0.1
        /// s DOTween delay.
        /// </summary>
        public void AddItemAfterLoad (object items) {
            DOVirtual.DelayedCall (0.1f, () => {
                Utilities.AddRegular ((List<RegularData>)items, true);
            });
        }

        /// <summary>
        /// The timeline runs as follows. The title scales in from zero after 0.4 s. At 1.2 s the
        /// summary types out one character per frame. The particle then flies to the target star
        /// for 1.5 s, and finally the star's fill tweens to its target.
        /// </summary>
        public IEnumerator AnimationCor () {
            titleText.transform.DOScale (0f, 0.6f).From ().SetDelay (0.4f);

            yield return new WaitForSeconds (1.2f);

            int summaryTextLength = summaryText.textInfo.characterCount;
            while (summaryText.maxVisibleCharacters < summaryTextLength) {
                yield return null;
                summaryText.maxVisibleCharacters++;
            }

            yield return new WaitForSeconds (0.2f);

            int starIdx = HOUtilities.GetSceneLevelStar (HOGameplayManager.HOSceneIdx);
            // The star to fill is the current star index, stepped back one when it is 5 or when
            // tweenLastStarScale is set, e.g. star 5 fills starImages[4].
            if (starIdx == 5 || tweenLastStarScale) starIdx--;
            // The path runs through two fixed points and ends at the chosen star; Mathf.Min keeps
            // the index inside the five images.
            completePS.transform.DOPath (new Vector3[] { new Vector2 (-2f, 2.3f), new Vector2 (2f, 2.5f), starImages [Mathf.Min (4, starIdx)].transform.position }, 1.5f, PathType.CatmullRom);
            completePS.Play ();

            yield return new WaitForSeconds (1.5f);
            completePS.Stop ();

            yield return new WaitForSeconds (0.2f);

            float targetFill = HOUtilities.GetStarFillAmount (HOGameplayManager.HOSceneIdx, starIdx);
            // The tween duration equals the fill change, e.g. going from 0.2 to 0.8 takes 0.6 s.
            float diff = Mathf.Abs (targetFill - starImages [starIdx].fillAmount);
            // When the fill finishes, UpdateStars redraws the sprites and starts the pulse on
            // stars that are full.
            starImages [starIdx].DOFillAmount (targetFill, diff * 1f).OnComplete (() => {
                UpdateStars ();
            });

            SoundManager.PlaySFX ("title_animation");

            Core.Instance.dialogueManager.ShowDialogueIfMetRequirement (DialogueID.Mastery_Tutorial);
        }

        /// <summary>
        /// Returns one main drop. On a call with additionallyGenerated false it may also add a cat
        /// outfit piece and seasonal items.
        /// </summary>
        public List<RegularData> GenerateDropItemHO (bool additionallyGenerated = false) {
            List<RegularData> items = new List<RegularData> ();
            // The roll is 1 to 100, and a drop happens when it is at most chance, so chance 55
            // drops on rolls 1 to 55.
            int random = Random.Range (1, 101);
            // Later rules win. Quest 21 sets 75; the amulets or quest 7 set 100; SheepToken adds
            // 15, capped at 100; a locked quest 7 forces 0; and pending forced drops set 100 over
            // all of these.
            int chance = 55;
            if (Core.Instance.questManager.IsActive (21))
                chance = 75;
            if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.ToyRabbitsFoot) || Core.Instance.amuletsManager.IsAmuletActive (AmuletID.BiggerSocks))
                chance = 100;
            if (Core.Instance.questManager.IsActive (7))
                chance = 100;
            if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.SheepToken))
                chance += 15;
            if (chance > 100)
                chance = 100;
            if (Core.Instance.questManager.IsLocked (7))
                chance = 0;
            if (Core.Instance.hoGameplayManager.forceDropItems.Count > 0) {
                chance = 100;
            }
            bool isDropItem = false;
            if (random >= 1 && random <= chance) {
                isDropItem = true;
            } else {
                isDropItem = false;
            }

            int star = HOUtilities.GetSceneLevelStar (HOGameplayManager.HOSceneIdx);

            List<string> dropItems;
            // Level 0 reads _ItemDrop and any other level reads _ItemDrop2. The list is
            // deep-copied because it is trimmed below.
            if (SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 0) {
                dropItems = Utilities.DeepCopy (Google2u.SceneInfo.Instance.Rows [HOGameplayManager.HOSceneIdx]._ItemDrop);
            } else {
                dropItems = Utilities.DeepCopy (Google2u.SceneInfo.Instance.Rows [HOGameplayManager.HOSceneIdx]._ItemDrop2);
            }

            if (isDropItem) {
                bool itemDropped = false;
                // While quest 21 is active, scene 0 drops one knife.
                if (Core.Instance.questManager.IsActive (21) && HOGameplayManager.HOSceneIdx == 0) {
                    items.Add (Utilities.ParseRegular ("1 knife", ParseRegularFormat.NormalWithAmount) [0]);
                    itemDropped = true;
                } else {
                    if (Core.Instance.hoGameplayManager.forceDropItems.Count > 0) {
                        // Gives only the first forced item that this scene and level can drop, and
                        // removes it from the pending list. The break right after Remove stops the
                        // foreach before it steps over the changed list.
                        foreach (string itemName in Core.Instance.hoGameplayManager.forceDropItems) {
                            if (HOUtilities.CanSceneDropThisItem (HOGameplayManager.HOSceneIdx, SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx], itemName)) {
                                items.Add (Utilities.ParseRegular (itemName, ParseRegularFormat.Normal) [0]);
                                Core.Instance.hoGameplayManager.forceDropItems.Remove (itemName);
                                itemDropped = true;
                                break;
                            }
                        }
                    }
                }
                if (!itemDropped) {
                    // The weights are adjusted in place. ToyRabbitsFoot zeroes weights above 20,
                    // FourLeafClover adds 30 to weights below 10, and then any weight of 20 or
                    // less gains the VIP bonus times 100. For example, 5 with the clover becomes
                    // 35, which then gets no VIP gain.
                    List<float> dropChances = HOUtilities.GetSceneDropChance (HOGameplayManager.HOSceneIdx);
                    int count = dropChances.Count;
                    for (int i = 0; i < dropChances.Count; i++) {
                        if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.ToyRabbitsFoot) && dropChances [i] > 20)
                            dropChances [i] = 0;
                        if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.FourLeafClover) && dropChances [i] < 10)
                            dropChances [i] += 30;

                        if (dropChances [i] <= 20)
                            dropChances [i] += Core.Instance.vipRewardManager.GetDropChanceGain() * 100f;
                    }

                    // Trims the item list to the number of weights so that both lists line up
                    // index for index.
                    dropItems.RemoveRange (count, dropItems.Count - count);
                    items.Add (Utilities.ParseRegular (Utilities.GetRandomElementWithChancesFromList (dropItems, dropChances), ParseRegularFormat.Normal) [0]);
                }
            } else {
                // With no item drop, a regular reward comes from SceneStarData. The row is the
                // star index, offset by 6 on level 1, e.g. star 2 on level 1 reads row 8.
                int starIdx = star;
                if (SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 1)
                    starIdx += 6;

                items.Add (Utilities.ParseRegular (Utilities.GetRandomElementWithChancesFromList (Google2u.SceneStarData.Instance.Rows [starIdx]._DropRegular, Google2u.SceneStarData.Instance.Rows [starIdx]._DropRegularChance), ParseRegularFormat.NormalWithAmount) [0]);
            }
            if (additionallyGenerated == false) {
                if (SaveManager.playerData.catOwned) {
                    string hoSceneName = HOUtilities.GetHOSceneNameFromIdx (HOGameplayManager.HOSceneIdx).ToLower ();
                    // Rarity weights for outfit options 1, 2 and 3 are 5, 3 and 2.
                    int[] costumeRarityIdx = new int[] { 5, 3, 2 };
                    List<string> outfitList = new List<string> ();
                    List<int> raritySum = new List<int> ();
                    foreach (var item in Google2u.CatOutfit.Instance.Rows) {
                        // Keeps the piece indexes whose name contains this scene's name and whose
                        // last character, parsed as a digit, minus one equals the scene level;
                        // e.g. a piece ending in 1 matches level 0.
                        List<int> range = Enumerable.Range (0, item._Pieces.Count).Where (pieceIdx => {
                            string piece = item._Pieces [pieceIdx];
                            int pieceLevel = 0;
                            int.TryParse (piece [piece.Length - 1].ToString (), out pieceLevel);
                            return item._Pieces [pieceIdx].Contains (hoSceneName) && pieceLevel - 1 == SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx];
                        }).ToList ();
                        foreach (var i in range) {
                            // A piece is a candidate only while its bit i is unset in the saved
                            // costume status.
                            if (Utilities.TestBinaryIntValue (SaveManager.playerData.catCostumePieceStatus [item._CategoryIdx - 1] [item._OptionsIdx - 1], i) == false) {
                                outfitList.Add (item._Type.ToLower () + " " + item._OptionsIdx + " " + i);
                                raritySum.Add (costumeRarityIdx [item._OptionsIdx - 1]);
                            }
                        }
                    }
                    if (outfitList.Count > 0) {
                        // This is a cumulative-weight pick over 1 to 100. With weights 5, 3 and 2,
                        // a roll of 7 picks the second candidate, and a roll above their sum of 10
                        // runs off the end, so nothing drops.
                        int ran = Random.Range (1, 101);
                        int index = 0;
                        for (int sum = 0; index < outfitList.Count; ++index) {
                            sum += raritySum [index];
                            if (sum >= ran) {
                                break;
                            }
                        }
                        if (index < outfitList.Count) {
                            items.Add (Utilities.ParseRegular ("1 cat_item " + outfitList [index], ParseRegularFormat.NormalWithAmount) [0]);
                        }
                    }
                }
                // The amount is rolled from 1 to maxDropCount and doubled with BiggerSocks. The
                // chance is 100 with ToyRabbitsFoot or BiggerSocks, plus 15 with SheepToken,
                // capped at 100.
                if (SeasonalManager.shouldUseSeasonal && Core.Instance.seasonalHODropManager.isActive && SeasonalManager.isDropEvent) {
                    int maxDropCount = Random.Range (1, Core.Instance.seasonalHODropManager.maxDropCount + 1);
                    int dropChance = Core.Instance.seasonalHODropManager.dropChance;
                    if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.ToyRabbitsFoot) || Core.Instance.amuletsManager.IsAmuletActive (AmuletID.BiggerSocks))
                        dropChance = 100;
                    if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.SheepToken))
                        dropChance += 15;
                    if (dropChance > 100)
                        dropChance = 100;
                    if (Core.Instance.amuletsManager.IsAmuletActive (AmuletID.BiggerSocks))
                        maxDropCount *= 2;
                    // The roll must be below dropChance, so a chance of 40 succeeds on rolls 0 to
                    // 39.
                    if (Random.Range (0, 100) < dropChance) {
                        items.Add (Utilities.ParseRegular (maxDropCount + " seasonal item", ParseRegularFormat.NormalWithAmount) [0]);
                        Core.Instance.playfabManager.AddToStatistic ("seasonalItemCount", 1);
                    }
                }
            }
            return items;
        }

        public void UpdateStars () {
            // Draws images 0 up to the saved star count, one past the last earned star.
            // tweenLastStarScale moves only the pop target back one; e.g. 3 saved stars with the
            // flag set on level 0 draw four images and pop index 2. On level 1 both values shift
            // down by 5, so the same five images are reused.
            int starNum = SaveManager.playerData.sceneCurrentStars [HOGameplayManager.HOSceneIdx] + 1;
            if (tweenLastStarScale) starNum--;
            int idxStarToRemoveOrAdd = starNum - 1;
            if (tweenLastStarScale) starNum++;

            if (SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 1) {
                starNum -= 5;
                idxStarToRemoveOrAdd -= 5;
            }

            if (starNum > 5) starNum = 5;
            for (int i = 0; i < starNum; i++) {
                starImages [i].fillAmount = HOUtilities.GetStarFillAmount (HOGameplayManager.HOSceneIdx, i);

                if (HOUtilities.IsMasteredStar (HOGameplayManager.HOSceneIdx, i)) {
                    starImages [i].sprite = Core.Instance.iconsAtlas [SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 0 ? "gold_star" : "emerald_star"];

                    // The pop plays once, and clearing the flag stops later redraws from playing
                    // it again.
                    if (tweenLastStarScale && i == idxStarToRemoveOrAdd) {
                        starImages [i].transform.DOScale (Vector3.zero, 0.5f).From ().SetEase (Ease.OutBack);
                        tweenLastStarScale = false;
                    }
                } else
                    starImages [i].sprite = Core.Instance.iconsAtlas [SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 0 ? "silver_star" : "silver_emerald_star"];

                // Full stars get an endless yoyo pulse and their shimmer turned on; the IsTweening
                // check keeps repeated calls from stacking another loop on a star that is already
                // tweening.
                if (Mathf.Approximately (starImages [i].fillAmount, 1f) && !DOTween.IsTweening (starImages [i].transform)) {
                    starImages [i].transform.DOScale (1.1f, 1f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InSine);
                    starImages [i].gameObject.GetComponent<_2dxFX_Shiny_Reflect> ().enabled = true;
                }
            }
        }

        /// <summary>
        /// Clears the flag first so UpdateButtons cannot roll again, then adds the specialOffer
        /// coins and redraws the summary with the offer line.
        /// </summary>
        void OnBonusGranted () {
            this.isBonusAvailable = false;
            Core.Instance.coinsManager.Add (data.specialOffer, true);
            UpdateButtons ();
            UpdateSummaryText (true);
        }

        void MasterStarAchievedHandler (object sender, int sceneIdx, int masteryStarCount, int prevCount) {
            shareMasteryAchieved = true;
        }
    }
}
