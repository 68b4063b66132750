/*
 * Runs one customer slot in a hidden-object scene. It takes the next wanted item from the shared
 * HOSystem queue and shows it as an image, silhouette, tint, negative, half picture or scrambled
 * text. While the customer is active it drains patience into half hearts, which also lowers the
 * payout; TweenOut then pays out directly or through a coin and calls SetUpCustomer again for the
 * next customer. The static counters are shared by every customer instance, and SetUpCustomer
 * reads them to decide when the level ends. SetUpCustomer must run before TweenIn does anything,
 * because alreadySetUp gates it and TweenOut clears it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Lean.Localization;
using Random = UnityEngine.Random;
	
public class HOCustomer : MonoBehaviour {
	public TextMeshProUGUI valueText;
	public TextMeshProUGUI itemWantedText;
	public Image[] heartImages;
	public GameObject vipPaper;
	public TextMeshProUGUI vipPaperText;
	public GameObject compass;
	public Image itemWantedImage;
	public GameObject coin;
	public Mask customerMask;
	public Image custImg;

	/// <summary>
	/// Counts customers whose compass arrow is showing; ShowCompassArrow raises it and
	/// HideCompassArrow lowers it.
	/// </summary>
	public static int compassActive;
	/// <summary>
	/// Raised in TweenIn before the move starts and lowered when TweenOut's move finishes.
	/// </summary>
	public static int totalActiveCustomers;
	/// <summary>
	/// Coins shown but not yet tapped; together with totalActiveCustomers it decides whether
	/// SetUpCustomer ends the level.
	/// </summary>
	public static int totalCoinsNotCollected;
	/// <summary>
	/// Raised on every payout in ShowCoinsGot; Awake does not reset it.
	/// </summary>
	public static int chainBonus;
	/// <summary>
	/// Cleared here once a VIP is rolled, so at most one VIP appears per time it is set.
	/// </summary>
	public static bool vipAvailable;
	/// <summary>
	/// Summed over served customers in story mode; each adds up to about 100.
	/// </summary>
	public static float totalSatisfaction = 0;
	
	private HOSystem hoSystem;
	private HiddenObjectSceneController hoSceneController;
	private GameObject halfBakedMask;
	/// <summary>
	/// Vector3.zero means not captured yet; UpdateHalfBakedPicture records the image's first local
	/// position here.
	/// </summary>
	private Vector3 itemDefaultPos;

	public List<string> itemsWanted = new List<string>();
	public bool active = false;
	/// <summary>
	/// Added to the custIndex list of every item this customer wants.
	/// </summary>
	public int custIdx;
	public int avaIdx;
	public int totalItemsWanted;
	public bool tweeningCoin = false;
	public float money = 0;
	/// <summary>
	/// Seconds left before the next half heart is lost.
	/// </summary>
	public float patienceTimer;
	/// <summary>
	/// Half hearts from 0 to 6; each of the three heart images stands for two halves.
	/// </summary>
	public int patience;
	public bool isVipCustomer = false;
	public int vipCustomerItemsLeft = 0;
	/// <summary>
	/// Payout snapshot taken at setup; UpdateHeartAndMoney rebuilds money from it.
	/// </summary>
	public float relaxModeMoney;
	/// <summary>
	/// Half hearts left according to the timer alone; IncHeart can lift patience above it, and
	/// UpdateHeartAndMoney brings patience back down to it.
	/// </summary>
	public int actualPatience;
	/// <summary>
	/// Extra seconds added to each heart period when the FirstGradeOcha amulet is active.
	/// </summary>
	public float bonusPatienceTimer = 0;
	/// <summary>
	/// Starts at 1 and rises by 0.2 per copy of a multi-copy item, so 3 copies give 1.6.
	/// </summary>
	public float patienceTimeScale = 1;
	
	bool alreadySetUp = false;
	Sequence compassSeq;
	
	/// <summary>
	/// Every instance resets the shared counters here. It needs an object tagged HOSystem to
	/// already exist in the scene.
	/// </summary>
	void Awake () {
		compassActive = 0;
		totalActiveCustomers = 0;
		totalCoinsNotCollected = 0;
		totalSatisfaction = 0;
		
		alreadySetUp = false;
		itemsWanted = new List<string>();
		
		hoSystem = GameObject.FindGameObjectWithTag("HOSystem").GetComponent<HOSystem>();
		hoSceneController = hoSystem.hoSceneController;
		
		vipPaper.SetActive(false);
	}

	/// <summary>
	/// The coin is shifted down 1.1 units once at start; SetUpCustomer raises the whole customer by
	/// the same amount on each setup.
	/// </summary>
	void Start () {
		compass.SetActive(false);
		coin.SetActive(false);
		coin.transform.Translate(0, -1.1f, 0);
	}

	public void SetUpCustomer (bool autoTweenIn = true, CharacterID setCertainCustomer = CharacterID.None) {

		// With no time or customers left, no new customer comes. The level-end call is only
		// scheduled once nobody is active and no coin is waiting, so the last leaving customer or
		// the last coin tap triggers it.
		if (hoSceneController.timerManager.timesUp || hoSceneController.customersLeft <= 0) {
			if (totalActiveCustomers <= 0 && totalCoinsNotCollected <= 0) {
				DOVirtual.DelayedCall(1, hoSceneController.LevelEnded);
			}
			return;
		}

		// An empty queue leaves this slot without a customer.
		if (hoSystem.listedItems.Count <= 0) {
			return;
		}
		
		isVipCustomer = false;
		patienceTimeScale = 1;
		// Stops the low-patience pulse left over from the previous customer on this slot.
		DOTween.Kill(heartImages[0].transform);
		
		// A VIP is rolled only when the next item has at most one copy, with a 5% chance. The item
		// count is 3 to 5, capped at the unlisted items plus one; with 2 unlisted items it becomes
		// min(3, 3..5) = 3.
		if (vipAvailable) {
			if (hoSystem.hoItems[hoSystem.listedItems[0]].items.Count <= 1) {
				if (Random.Range(0, 100) < 5) {
					isVipCustomer = true;
					vipAvailable = false;
					vipCustomerItemsLeft = Mathf.Min(hoSystem.unlistedItems.Count + 1, Random.Range(3, 6));
				}
			}
		}
		// The chosen character is taken out of the shared pool so active customers don't share
		// one; TweenOut puts it back unless the customer was a VIP.
		int rndIdx;
		if (setCertainCustomer != CharacterID.None) {
			rndIdx = hoSceneController.customersAvailable.IndexOf(setCertainCustomer);
		}
		else {
			rndIdx = Random.Range(0, hoSceneController.customersAvailable.Count-1);
		}
		avaIdx = (int)hoSceneController.customersAvailable[rndIdx];
		if (isVipCustomer) {
			// VIP customers use avatar ids 20 to 24 in place of the pooled character.
			avaIdx = Random.Range(20, 25);
		}
		hoSceneController.customersAvailable.RemoveAt(rndIdx);
		
		
		// set up hearts
		for (int i = 0; i < 3; i++) {
			heartImages[i].sprite = hoSceneController.gameAtlas["heart"];
			heartImages[i].SetNativeSize();
			heartImages[i].gameObject.SetActive(true);
		}
		// Six half hearts, so all three heart images start full.
		patience = actualPatience = 6;
		bonusPatienceTimer = 0;
		// The per-character patience period comes from CharacterData; with the amulet a 10 second
		// period becomes 12.
		patienceTimer = Google2u.CharacterData.Instance.Rows.FirstOrDefault(data => data._ID == avaIdx)._Patience;
		if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.FirstGradeOcha)) {
			bonusPatienceTimer = patienceTimer * 0.2f;    
		}		
		patienceTimer += bonusPatienceTimer;

		// set up money
		money = HOUtilities.GetMoneyModifier();
		if (isVipCustomer) {
			money *= vipCustomerItemsLeft;
			money *= 1.5f;
			vipPaper.SetActive(true);
			vipPaperText.text = vipCustomerItemsLeft.ToString();
		}		
		
		valueText.text = "$" + Utilities.AddCommas(money); 
		relaxModeMoney = money;
		
		// A reward-chest round pays nothing in money and shows the chest icon in place of a price.
		if (HOSystem.rewardChest) {
			money = 0;
			relaxModeMoney = 0;
			valueText.text = "1 " + Utilities.GetIcon(hoSystem.rewardedChestID.ToString().ToLower() + "_chest");
		}
		
		// set up item wanted
		itemsWanted.Add(hoSystem.listedItems[0]);
		itemWantedImage.transform.rotation = Quaternion.identity;
		itemWantedImage.transform.localScale = Vector3.one;
		
		// A multi-copy item multiplies the money by its copy count and by 1.4, so 10 with 3 copies
		// gives 42.
		if (hoSystem.hoItems[itemsWanted[0]].items.Count > 1) {
			money *= hoSystem.hoItems[itemsWanted[0]].items.Count;
			money *= 1.4f;
			valueText.text = "$" + Utilities.AddCommas(money); 
			patienceTimeScale += hoSystem.hoItems[itemsWanted[0]].items.Count * 0.2f;
		}
		// Taken after the multi-copy multiplier so that UpdateHeartAndMoney restores the full
		// value.
		relaxModeMoney = money;

		itemWantedImage.sprite = hoSystem.hoItems[itemsWanted[0]].items[0].sprite;
		// The item is removed from the shared queue, so the next customer gets the next item.
		hoSystem.listedItems.RemoveAt(0);

		// depends on the mode, set up life cus
		if (HOSystem.allItemsTo1Customer) {
			while (hoSystem.listedItems.Count > 0) {
				itemsWanted.Add(hoSystem.listedItems[0]);
				hoSystem.listedItems.RemoveAt(0);
			}
			totalItemsWanted = itemsWanted.Count;
		}
		else {
			totalItemsWanted = 1;
		}
		
		for (int i = 0; i < itemsWanted.Count; i++) {
			hoSystem.hoItems[itemsWanted[i]].custIndex.Add(custIdx);
		}
		
		FitImageToCust(itemWantedImage);
		
		// Express modes pick a random display style from 1 to 3 for each customer; other modes use
		// 0 and let the search mode decide. Branch order matters: style 1 forces a plain image
		// even in silhouette mode.
		int fleaMarketModifier = HOGameplayManager.HOGameMode == HOGameMode.Express || HOGameplayManager.HOGameMode == HOGameMode.MultiExpress ? Random.Range(1, 4) : 0;
		
		itemWantedText.gameObject.SetActive(false);
		itemWantedImage.gameObject.SetActive(true);
		if (fleaMarketModifier == 1) {
			itemWantedImage.color = Color.white;
		}
		else if (HOGameplayManager.HOSearchMode == HOSearchMode.Silhouette || fleaMarketModifier == 2) {
			itemWantedImage.color = Color.black;
		}
		else if (HOGameplayManager.HOSearchMode == HOSearchMode.Tint || fleaMarketModifier == 4) {
			itemWantedImage.color = Color.Lerp(Color.black, Color.white, Random.value);
		}
		else if (HOGameplayManager.HOSearchMode == HOSearchMode.NegativeFilm) {
			itemWantedImage.gameObject.AddComponent<_2dxFX_Negative>();
		}
		else if (HOGameplayManager.HOSearchMode == HOSearchMode.HalfBaked) {
			UpdateHalfBakedPicture();
		}
		else if (HOSystem.useText || fleaMarketModifier == 3) {
			itemWantedText.gameObject.SetActive(true);
			itemWantedImage.gameObject.SetActive(false);
			UpdateWantedText();
		}
	
		
		// Moves the customer up before TweenIn animates it to y = 2.
		transform.Translate(0, 1.1f, 0);
		
		ChangeSkeleton(avaIdx);
		
		alreadySetUp = true;
		if (autoTweenIn) {
			TweenIn(0);
		}
	}

	/// <summary>
	/// Replaces the current avatar with the prefab dp_ plus the avatar id, loaded from Resources
	/// under the mask. Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	public void ChangeSkeleton(int avaIdx) {
		if (custImg != null) {
			Destroy(custImg.gameObject);
		}
		GameObject custAvatarImg = Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/dp_"+avaIdx));
		custImg = custAvatarImg.GetComponent<Image>();
		custAvatarImg.transform.SetParent(customerMask.transform, false);
	}
	
	/// <summary>
	/// Does nothing for an active customer or one not yet set up. The active count rises at once,
	/// before the 0.8 second move ends.
	/// </summary>
	public void TweenIn (float delay = 0) {
		if (active || !alreadySetUp) {
			return;
		}
		
		active = true;
		totalActiveCustomers++;
		
		transform.DOMoveY(2, 0.8f).SetDelay(delay).OnComplete(() => {

			// On arrival the timer resumes in every mode except MultiExpress, which resumes it
			// only when the customer in slot index 4 is active.
			if (HOGameplayManager.HOGameMode != HOGameMode.MultiExpress) {
				hoSceneController.timerManager.paused = false;
			}

			if (HOGameplayManager.HOGameMode == HOGameMode.Express) {
				hoSceneController.timerManager.ResetTimer();
			}
			else if (HOGameplayManager.HOGameMode == HOGameMode.MultiExpress && hoSceneController.customers[4].active) {
				hoSceneController.timerManager.ResetTimer();
				hoSceneController.timerManager.paused = false;
			} 
			
			Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("customer_in");
		});
	}
	
	/// <summary>
	/// The timer is paused in Express mode, and in MultiExpress when the last active customer
	/// leaves. active is cleared at once, so Update stops draining patience during the exit move.
	/// </summary>
	public void TweenOut (HOObject itemToRemove = null, bool missed = false, bool showHint = false) {

		if (HOGameplayManager.HOGameMode == HOGameMode.Express || (HOGameplayManager.HOGameMode == HOGameMode.MultiExpress && totalActiveCustomers == 1)) {
			hoSceneController.timerManager.paused = true;
		}

		active = false;
		alreadySetUp = false;

		if (!missed) {
			// The smiley appears only when all six half hearts are left.
			if (patience >= 6) {
				TweenSmiley();
			}
			PlayDoneAnim(false);
		}
		else {
			PlayDoneAnim(true);
		}
		// Runs after a 0.5 second delay and a 0.75 second move. A customer counts as served only
		// when no wanted items remain and it did not leave unserved.
		transform.DOMoveY(3.1f, 0.75f).SetDelay(0.5f).OnComplete(() => {
			if (itemsWanted.Count == 0 && !missed) {
				hoSceneController.customersServed++;
			}

			hoSceneController.customersLeft--;
			hoSceneController.UpdateCustomersLeftText();

			vipPaper.SetActive(false);
			totalActiveCustomers--;

			if (!isVipCustomer) {
				hoSceneController.customersAvailable.Add((CharacterID)avaIdx);
			}

			// Satisfaction is 16.67 for each half heart above the first, plus 16.67 times the
			// fraction of the current heart period left. With 6 half hearts and half a period
			// left: 5 × 16.67 + 8.33 = 91.7.
			if (!missed && HOGameplayManager.storyMode) {
				if (patience >= 4) hoSceneController.pleasingService2Heart++;
				if (patience >= 6) hoSceneController.pleasingService3Heart++;

				float bonusSatisfaction = 0;
				if (patience > 0) {
					bonusSatisfaction += (patience - 1) * 16.666666f;
					bonusSatisfaction += (patienceTimer / Google2u.CharacterData.Instance.Rows.FirstOrDefault(data => data._ID == avaIdx)._Patience) * 16.666666f;
				}
				else bonusSatisfaction = 0;
				totalSatisfaction += bonusSatisfaction;
			}

			// Three follow-up paths: show a coin and wait for a tap; in MultiExpress, wait until
			// every customer has left and bring them all in together; otherwise set up the next
			// customer right away.
			if (HOSystem.showCoins) {
				totalCoinsNotCollected++;
				tweeningCoin = true;
				SoundManager.PlaySFX(SoundManager.LoadFromGroup("coin"));
				coin.SetActive(true);
				coin.transform.localScale = Vector3.zero;
				coin.transform.DOScale(1, 0.5f).OnComplete(() => {
					Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("coin_spawned");
					tweeningCoin = false;
					hoSceneController.CheckToCollectCoins();
				}).SetEase(Ease.OutBack);
			}
			else if (HOGameplayManager.HOGameMode == HOGameMode.MultiExpress) {
				if (totalActiveCustomers == 0) {
					hoSceneController.TweenInAllCustomers();
				}
			}
			else {


				SetUpCustomer(true);
				if (showHint) {
					DOVirtual.DelayedCall(0.8f, () => { ShowCompassArrow(); });
                }
			}
			// The found item is destroyed only after the exit move ends.
			if (itemToRemove) {
				Destroy(itemToRemove.gameObject);
			}
		});
	
        

    }
	
	/// <summary>
	/// Money is rebuilt from the snapshot, then hearts are dropped down to actualPatience; each
	/// DecHeart applies its penalty again to the rebuilt value. From 4 half hearts down to 2, two
	/// calls leave 100 at 70.
	/// </summary>
	public void UpdateHeartAndMoney () {
		money = relaxModeMoney;
		for (int i = patience; i > actualPatience; i--) {
			DecHeart();
		}
		if (!HOSystem.rewardChest) {
			valueText.text = "$" + Utilities.AddCommas(money);
		}
	}
	public void SetHeartVisible(bool visible) {
		for (int i = 0; i < 3; i++) {
			heartImages[i].gameObject.SetActive(visible);
		}
	}

	/// <summary>
	/// Stops at zero. An even count left empties heart patience/2, an odd count halves it: 6 to 5
	/// halves heart 2, and 5 to 4 hides it.
	/// </summary>
	public void DecHeart () {
		if (patience <= 0) {
			return;
		}
		patience--;
		if (patience % 2 == 0) {
			heartImages[patience/2].gameObject.SetActive(false);
		}
		else {
			heartImages[patience/2].sprite = hoSceneController.gameAtlas["heart_half"];
		}				
		heartImages[patience / 2].SetNativeSize();
		
		// A 30% cut at 2 half hearts and a 57% cut at 0, each rounded. 100 becomes 70, then 70 −
		// round(39.9) = 30.
		if (patience == 2) {
			money -= Mathf.Round(money * 0.3f);
		}
		else if (patience == 0) {
			money -= Mathf.Round(money * 0.57f);
		}
		if (!HOSystem.rewardChest) {
            valueText.text = "$" + Utilities.AddCommas(money);
		}

		// The first heart starts pulsing after 1 second at 2 half hearts; at 1 the pulse restarts
		// with a 0.5 second delay.
		if (patience == 2) {
			TweenHeart(1);
		}
		else if (patience == 1) {
			DOTween.Kill(heartImages[0].transform);
			TweenHeart(0.5f);
		}
	}
	
	/// <summary>
	/// Mirrors DecHeart and adds the half at index patience/2 before counting up. From 4, heart 2
	/// reappears as a half and patience becomes 5. Money gains 1, or 3 when rising from 0 to 1.
	/// </summary>
	public void IncHeart () {
		if (patience >= 6) {
			return;
		}
		if (patience % 2 == 0) {
			heartImages[patience/2].gameObject.SetActive(true);
			heartImages[patience/2].sprite = hoSceneController.gameAtlas["heart_half"];
		}
		else {
			heartImages[patience/2].sprite = hoSceneController.gameAtlas["heart"];
		}				
		heartImages[patience / 2].SetNativeSize();
		patience++;
		
		money += Mathf.Floor(1);
		if (patience == 1) {
			money += Mathf.Floor(2);
		}
		if (!HOSystem.rewardChest) {
            valueText.text = "$" + Utilities.AddCommas(money);
        }

		if (patience == 2) {
			DOTween.Kill(heartImages[0].transform);
			TweenHeart(1);
		}
		else if (patience == 1) {
			DOTween.Kill(heartImages[0].transform);
			TweenHeart(0.5f);
		}

    }
	
	/// <summary>
	/// Patience drains only while the customer is active and the timer runs. Each time the period
	/// expires, a half heart is lost and the timer reloads with the full period plus the amulet
	/// bonus.
	/// </summary>
	public void Update () {
		if (!active || hoSceneController.timerManager.paused) {
			return;
		}

		patienceTimer -= Time.deltaTime;
		
		if (patienceTimer <= 0) {
			if(actualPatience>0){
				actualPatience--;
			}
			DecHeart();
			patienceTimer = Google2u.CharacterData.Instance.Rows.FirstOrDefault(data => data._ID == avaIdx)._Patience + bonusPatienceTimer;
		}

	}
	
	/// <summary>
	/// Adds a percentage of the character's period, so 50% of 10 seconds adds 5. If timer plus
	/// bonus goes past the period, the timer is set to the period plus bonus. The customer also
	/// gains a half heart.
	/// </summary>
	public void IncreasePatience (int percent) {
		float maxPatience = Google2u.CharacterData.Instance.Rows.FirstOrDefault(data => data._ID == avaIdx)._Patience;
		float patienceToAdd = (percent/100f) * maxPatience;
		patienceTimer += patienceToAdd;
		if (patienceTimer+bonusPatienceTimer > maxPatience) {
			patienceTimer = maxPatience + bonusPatienceTimer;
		}
		IncHeart();
	}
	
	/// <summary>
	/// Loops the first heart between its scale and 1.2 forever, until it is killed.
	/// </summary>
	public void TweenHeart (float delay) {
		heartImages[0].transform.DOScale(1.2f, 0.3f).SetDelay(delay).SetLoops(-1, LoopType.Yoyo);
	}
	
	/// <summary>
	/// Tall, narrow images (over 55 high and over 1.5 times their width) are turned −90 degrees.
	/// Then the height is capped at 55 and the width at 120, and anything under 35 by 35 is
	/// enlarged 1.3 times. For 200 by 80: scaled by 0.6875 to 137.5 by 55, then by 120/137.5 to 120
	/// by 48.
	/// </summary>
	public static void FitImageToCust (Image image) {
		image.SetNativeSize();
		Vector2 sizeDelta = image.rectTransform.sizeDelta;
		if (sizeDelta.y > 55 && sizeDelta.y > sizeDelta.x * 1.5f) {
			image.transform.rotation = Quaternion.Euler(0, 0, -90);
			sizeDelta = new Vector2(sizeDelta.y, sizeDelta.x);
		}
		if (sizeDelta.y > 55) {
			image.transform.localScale = new Vector3(55/sizeDelta.y, 55/sizeDelta.y, 1);
			sizeDelta *= 55/sizeDelta.y;
		}
		if (sizeDelta.x > 120) {
			image.transform.localScale *= 120/sizeDelta.x;
			sizeDelta *= 120/sizeDelta.x;
		}
		// small item? make it bigger!
		if (sizeDelta.x < 35 && sizeDelta.y < 35) {
			image.transform.localScale *= 1.3f;
		}
	}
	
	/// <summary>
	/// Shrinks the arrow over 0.8 seconds, then hides and resets it. The counter drops only if the
	/// arrow was still active, so two overlapping hides lower it once.
	/// </summary>
	public void HideCompassArrow () {
		if (!compass) {
			// this can be destroyed when the screen ends the normal way, so just return when this happens..
			return;
		}
		compass.transform.DOScale(0, 0.8f).OnComplete(() => {
			if (compass.activeSelf) {
				compassActive--;
			}
			
			compass.SetActive(false);
			compass.transform.localScale = Vector3.one;
			compass.transform.rotation = Quaternion.identity;
		});
	}
	
	public void PlayDoneAnim (bool sad = false) {
	}
	
	/// <summary>
	/// With update true, only an arrow already showing is turned to point again. Otherwise it spins
	/// in, scaling up while making a full turn, then swings to the target.
	/// </summary>
	public void ShowCompassArrow (bool update = false) {
		if (!compass) {
			return;
		}
		
		if (!active) {
			return;
		}
		
		if (itemsWanted.Count < 1) { // just gone?
			return;
		}
		
		if (coin.activeSelf) {
			return;
		}
		
		if (hoSystem.hoItems[itemsWanted[0]].items.Count < 1) { // no available item to point to?
			return;
		}

		if (update && !compass.activeSelf) {
			return;
		}
		
		// Earlier arrow tweens and the sequence are killed so two animations don't fight over the
		// rotation.
		DOTween.Kill(compass.transform, false);
		if (compassSeq != null) {
			compassSeq.Kill(false);
		}

		// Points at the first remaining copy of the first wanted item. The −90 offset means a
		// target straight above gives zero rotation.
		Transform firstItem = hoSystem.hoItems[itemsWanted[0]].items[0].transform;
		compass.transform.rotation = Quaternion.identity;
		Vector3 towards = (firstItem.position - transform.position);
		towards.Normalize();
		float angle = Mathf.Atan2(towards.y, towards.x) * Mathf.Rad2Deg;
		
		if (!update) {
			if (!compass.activeSelf) {
				compassActive++;
			}

			compassSeq = DOTween.Sequence();
			compassSeq.Append(compass.transform.DORotate(new Vector3(0, 0, -360), 0.8f, RotateMode.FastBeyond360));
			compassSeq.Insert(0, compass.transform.DOScale(1, 0.8f));
			compassSeq.Append(compass.transform.DORotateQuaternion(Quaternion.Euler(0, 0, angle - 90), 0.5f).SetEase(Ease.OutBack));
			compassSeq.SetEase(Ease.Linear);
		}
		else {
			compass.transform.localRotation = Quaternion.Euler(0, 0, angle - 90);
		}
		
		compass.SetActive(true);
	}

	
	/// <summary>
	/// Taps are ignored while the coin is animating or hidden. The counter drops before payout, so
	/// the SetUpCustomer call after the shrink can end the level.
	/// </summary>
	public void OnCoinTouch () {
		if (tweeningCoin) {
			return;
		}
		if (!coin.activeSelf) {
			return;
		}
		
		totalCoinsNotCollected--;
		
		ShowCoinsGot();
		
		
		tweeningCoin = true;
		coin.transform.DOScale(0, 0.5f).OnComplete(() => {
			Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("coin_collected");
			tweeningCoin = false;
			SetUpCustomer();
			coin.SetActive(false);
		}).SetEase(Ease.InBack);
	}
	
	/// <summary>
	/// Coins are money plus 50% with CoinBox and plus 3 with ManekiNeko. The chain bonus adds 15%
	/// per earlier chain step: 100 money with both amulets gives 153, and at chainBonus 3 it adds 2
	/// × 0.15 × 153 = 45.9.
	/// </summary>
	public void ShowCoinsGot() {
		if (HOSystem.rewardChest)
			return;

		float coinsWon = money;

		if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.CoinBox)) coinsWon += (coinsWon * 0.5f);
		if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.ManekiNeko)) coinsWon += (3);

		string TooltipText = "+" + Utilities.GetIcon("money") + Utilities.AddCommas(coinsWon);

		chainBonus++;
        float chainBonusValue = (chainBonus - 1) * 0.15f * coinsWon;
        if (chainBonus > 1) {
            TooltipText += "\n" + LeanLocalization.GetTranslationText("chain_bonus") + "! \n+" + Utilities.GetIcon("money") + Utilities.AddCommas(chainBonusValue);
         
			hoSystem.chainBonusCount++;
		}

        Singleton<Core>.Instance.tooltipManager.ShowGotSomethingText(TooltipText, HOSystem.showCoins ? coin.transform.position : transform.position);
	    hoSceneController.coinsManager.Add(coinsWon + chainBonusValue);
	}
	
	/// <summary>
	/// With several items the text shows found/total; 5 wanted with 2 left shows 3/5. If only the
	/// last item is left and it has no copies remaining, it counts as found.
	/// </summary>
	public void UpdateWantedText () {
		// default to total item count
		if (totalItemsWanted > 1) {
			int currentItemsWanted = itemsWanted.Count;
            if (currentItemsWanted == 1 &&
                hoSystem.hoItems[itemsWanted[0]].items.Count <= 0) {
                // always make sure at least 1 item has been completed to count towards customer satisfaction count
                currentItemsWanted = 0;
            }
            itemWantedText.text = (totalItemsWanted - currentItemsWanted) + "/" + totalItemsWanted;
		}
		// no multiple items to 1 customer - but got multiple items anyway
		else if (itemsWanted.Count > 0 && hoSystem.hoItems[itemsWanted[0]].items.Count > 1) {
			itemWantedText.text = itemsWanted[0] + " x" + hoSystem.hoItems[itemsWanted[0]].items.Count;
		}
		else if (itemsWanted.Count > 0) {
			itemWantedText.text = itemsWanted[0];
		}
		itemWantedText.text = itemWantedText.text.Replace("_QUOTE_", "\'" );
		// Anagram mode scrambles each lowercased word. Words over 7 letters keep their ends and
		// cycle three inner letters: at sorted positions p0, p1, p2 the letters of p1, p2 and p0
		// are placed. Shorter words are handled by the random style picked from 1 to 3.
		if (HOGameplayManager.HOSearchMode == HOSearchMode.Anagram) {
			string[] words = itemWantedText.text.ToLower().Split(' ');
			itemWantedText.text = string.Empty;
			for (int i = 0; i < words.Length; i++) {
				int randomWordScramble = Random.Range(1, 4);
				string currWord = words[i];
				string newWord = string.Empty;
				
				if (currWord.Length > 7) {
					newWord += currWord[0];
					List<int> zeroIndexes = new List<int>();
					List<int> indexesToScramble = new List<int>();
					for (int j = 1; j < currWord.Length - 1; j++) {
						zeroIndexes.Add(j);
					}
					for (int j = 0; j < 3; j++) {
						int randIndex = Random.Range(0, zeroIndexes.Count);
						indexesToScramble.Add(zeroIndexes[randIndex]);
						zeroIndexes.RemoveAt(randIndex);
					}
					int scrambledIndex = 0;
					indexesToScramble.Sort();
					for (int j = 1; j < currWord.Length - 1; j++) {
						int indexOfIndex = 0;
						for (; indexOfIndex < indexesToScramble.Count; indexOfIndex++) {
							if (indexesToScramble[indexOfIndex] == j) {
								break;
							}
						}
						if (indexOfIndex < indexesToScramble.Count) {
							scrambledIndex++;
							scrambledIndex %= 3;
							newWord += currWord[indexesToScramble[scrambledIndex]];
						}
						else {
							newWord += currWord[j];
						}
					}
					newWord += currWord[currWord.Length - 1];
				}
				else if (currWord.Length <= 4 || randomWordScramble == 4) { // short words get all their letters shuffled
					List<int> indexesToRandomlyAdd = new List<int>();
					for (int j = 0; j < currWord.Length; j++) {
						indexesToRandomlyAdd.Add(j);
					}
					while (indexesToRandomlyAdd.Count > 0) {
						int randomIndexIndex = Random.Range(0, indexesToRandomlyAdd.Count);
						newWord += currWord[indexesToRandomlyAdd[randomIndexIndex]];
						indexesToRandomlyAdd.RemoveAt(randomIndexIndex);
					}
				}
				else if (randomWordScramble == 1) {
					newWord += currWord[0];
					List<int> indexesToRandomlyAdd = new List<int>();
					for (int j = 1; j < currWord.Length - 1; j++) {
						indexesToRandomlyAdd.Add(j);
					}
					while (indexesToRandomlyAdd.Count > 0) {
						int randomIndexIndex = Random.Range(0, indexesToRandomlyAdd.Count);
						newWord += currWord[indexesToRandomlyAdd[randomIndexIndex]];
						indexesToRandomlyAdd.RemoveAt(randomIndexIndex);
					}
					newWord += currWord[currWord.Length - 1];
				}
				else if (randomWordScramble == 2) {
					newWord += currWord.Substring(0, 2);
					List<int> indexesToRandomlyAdd = new List<int>();
					for (int j = 2; j < currWord.Length; j++) {
						indexesToRandomlyAdd.Add(j);
					}
					while (indexesToRandomlyAdd.Count > 0) {
						int randomIndexIndex = Random.Range(0, indexesToRandomlyAdd.Count);
						newWord += currWord[indexesToRandomlyAdd[randomIndexIndex]];
						indexesToRandomlyAdd.RemoveAt(randomIndexIndex);
					}
				}
				else if (randomWordScramble == 3) {
					List<int> indexesToRandomlyAdd = new List<int>();
					for (int j = 0; j < currWord.Length-2; j++) {
						indexesToRandomlyAdd.Add(j);
					}
					while (indexesToRandomlyAdd.Count > 0) {
						int randomIndexIndex = Random.Range(0, indexesToRandomlyAdd.Count);
						newWord += currWord[indexesToRandomlyAdd[randomIndexIndex]];
						indexesToRandomlyAdd.RemoveAt(randomIndexIndex);
					}
					newWord += currWord.Substring(currWord.Length-2, 2);
				}
				// A result equal to the original word repeats the same word with fresh random
				// picks.
				if (newWord.Length > 1 && newWord == currWord) { // shuffled word is same as actual.. please don't
					i--; // retry
				}
				else {
					itemWantedText.text += newWord;
					// don't append if last word for query..
					if (i < words.Length - 1) {
						itemWantedText.text += " ";
					}
				}
			}
		}
		else if (HOGameplayManager.HOSearchMode == HOSearchMode.Mystery) {
			string[] words = itemWantedText.text.ToLower().Split(' ');
			itemWantedText.text = string.Empty;
			for (int i = 0; i < words.Length; i++) {
				string currWord = words[i];
				int wordErases;
				if (currWord.Length < 3) {
					wordErases = 0;
				}
				else if (currWord.Length < 8) {
					wordErases = 1;
				}
				else {
					wordErases = 2;
				}
				string newWord = string.Empty;
				for (int j = 0; j < currWord.Length; j++) {
					// Each letter is blanked at random while blanks remain, and forced once the
					// letters left equal the blanks left, so each word gets exactly its count of
					// underscores.
					if ((wordErases > 0 && Random.Range(1, currWord.Length) <= wordErases) || currWord.Length - j == wordErases) {
						newWord += "_";
						wordErases--;
					}
					else {
						newWord += currWord[j];
					}
				}
				itemWantedText.text += newWord;
				// don't append if last word for query..
				if (i < words.Length - 1) {
					itemWantedText.text += " ";
				}
			}
		}
		// Pops the text from 1.5 times its size back to normal.
		itemWantedText.transform.localScale = Vector3.one * 1.5f;
		itemWantedText.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
	}

	/// <summary>
	/// The first call wraps the image in a RectMask2D object at sibling index 3, with a clear Image
	/// that carries the mask size; later calls only move the mask back to its start position.
	/// </summary>
	public void UpdateHalfBakedPicture () {
		if (!halfBakedMask) {
			if (itemDefaultPos == Vector3.zero) {
				itemDefaultPos = itemWantedImage.transform.localPosition;
			}

			halfBakedMask = new GameObject("Half Baked Mask", typeof(RectMask2D));
			halfBakedMask.transform.SetParent(transform, false);
			halfBakedMask.transform.SetSiblingIndex(3);
			Image halfBakedMaskImage = halfBakedMask.AddComponent<Image>();
			halfBakedMaskImage.transform.localPosition = itemWantedImage.transform.localPosition;
			halfBakedMaskImage.color = Color.clear;
			itemWantedImage.transform.SetParent(halfBakedMask.transform, true);
		}
		else {
			halfBakedMask.transform.localPosition = itemDefaultPos;
		}
		// The mask size is the image size times its scale, with width and height swapped when
		// FitImageToCust rotated the image.
		bool isImageRotated = !Mathf.Approximately(itemWantedImage.transform.rotation.z, 0);
		if (!isImageRotated) { // default item position?
			halfBakedMask.GetComponent<Image>().rectTransform.sizeDelta = itemWantedImage.rectTransform.sizeDelta * itemWantedImage.transform.localScale.x;
		}
		else {
			halfBakedMask.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(itemWantedImage.rectTransform.sizeDelta.y, itemWantedImage.rectTransform.sizeDelta.x) * itemWantedImage.transform.localScale.x;
		} // item is rotated?
		Vector2 maskSizeDelta = halfBakedMask.GetComponent<Image>().rectTransform.sizeDelta/2f;
		// The image slides half the mask size in one of four random directions and the mask the
		// opposite way, so only part of the item shows. The offset is divided by 100 before the
		// world-space translation, and a rotated image slides along its swapped axis.
		int randomSwipePosition = Random.Range(0, 4);
		itemWantedImage.transform.localPosition = Vector3.zero;
		Vector2 amountToSlide = Vector2.zero;
		if (randomSwipePosition == 0) {
			amountToSlide.x += maskSizeDelta.x;
		}
		if (randomSwipePosition == 1) {
			amountToSlide.x -= maskSizeDelta.x;
		}
		if (randomSwipePosition == 2) {
			amountToSlide.y += maskSizeDelta.y;
		}
		if (randomSwipePosition == 3) {
			amountToSlide.y -= maskSizeDelta.y;
		}
		amountToSlide /= 100f;
		itemWantedImage.rectTransform.Translate(isImageRotated ? new Vector2(-amountToSlide.y, amountToSlide.x) : amountToSlide);
		halfBakedMask.transform.Translate(-1f * amountToSlide);
	}
	
	/// <summary>
	/// The smiley rises from (−50, 0) to y = 25 over one second, then is destroyed.
	/// </summary>
	public void TweenSmiley () {
		GameObject go = new GameObject();
		Image iconImage = go.AddComponent<Image>();
		iconImage.sprite = Singleton<Core>.Instance.iconsAtlas["smiley"];
		iconImage.SetNativeSize();
		iconImage.raycastTarget = false;
		go.transform.SetParent(transform, false);
		iconImage.rectTransform.anchoredPosition = new Vector2(-50, 0f);
		iconImage.rectTransform.DOAnchorPosY(25, 1f).SetEase(Ease.OutExpo).OnComplete(() => {
			Destroy(go);
		});
	}
	
}
