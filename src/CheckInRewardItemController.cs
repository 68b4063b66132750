/*
 * Fills one day's cell of a check-in reward view: first the date label, then one item slot per
 * reward on that date. Slots come from a pool that starts with the scene's firstItem and grows by
 * cloning it. Each slot shows the reward icon, its amount and a checkmark when claimed. A slot
 * also gets a punch-scale tween when its reward is unclaimed and the date is today or earlier.
 * Pool slots beyond the reward count are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CheckInRewardItemController : MonoBehaviour {
	public TextMeshProUGUI dateText;
	public GameObject firstItem;
	public List<GameObject> items;

	void Awake () {
		// Seeds the pool with the template, so index 0 always maps to firstItem and clones follow
		// it.
		items = new List<GameObject>();
		items.Add(firstItem);
	}
	
	public void Init (System.DateTime date) {
		dateText.text = date.ToString("dd/MM");

		// Takes only the date part of server time. DateTime.Equals compares ticks, so the date
		// passed in also needs a midnight time to count as today.
		System.DateTime today = Singleton<Core>.Instance.timeManager.serverTime.Date;

		if (date.Equals(today)) {
			dateText.color = Color.green;
		} else {
			dateText.color = Color.white;
		}

		List<string> rewards = Singleton<Core>.Instance.checkInRewardManager.GetRewardsOnDate(date);
		// Read by the same index as rewards, so this list needs at least as many entries as
		// rewards.
		List<bool> isClaimed = Singleton<Core>.Instance.checkInRewardManager.HasRewardsClaimedOnDate(date);

		for (int i=0; i<rewards.Count; i++) {
			GameObject reward = GetItemGO(i);
			reward.SetActive(true);

			Image itemImage = reward.transform.Find("Image").GetComponent<Image>();
			TextMeshProUGUI itemAmountText = reward.transform.Find("Amount").GetComponent<TextMeshProUGUI>();
			GameObject itemCheckmark = reward.transform.Find("Checkmark").gameObject;
			
			RegularData itemData = Utilities.ParseRegular(rewards[i], ParseRegularFormat.NormalWithAmount)[0];

			itemImage.sprite = Singleton<Core>.Instance.iconsAtlas[itemData.texture];
			itemImage.SetNativeSize();
			itemImage.FitImageIntoRect(50,50);
			itemAmountText.text = "x" + itemData.amount;
			itemCheckmark.SetActive(isClaimed[i]);

			// Reused slots may still be tweening from an earlier Init, so slots that should not
			// pulse have their tweens killed.
			if (!isClaimed[i] && date <= today) {
				reward.transform.TweenPunchScaleButton();
			} else {
				reward.transform.DOKill();
			}
		}

		// For example, 2 rewards with 4 pooled slots leaves slots 2 and 3 hidden.
		for (int i=rewards.Count; i<items.Count; i++) {
			items[i].SetActive(false);
		}
	}
	
	GameObject GetItemGO (int idx) {
		if (items.Count > idx) {
			return items[idx];
		} else {
			// The clone goes under the template's parent, so it joins the same layout.
			GameObject newItem = Instantiate(firstItem, firstItem.transform.parent, false) as GameObject;
			items.Add(newItem);
			return newItem;
		}
	}
}
