/*
 * Shows the seven-day first-week bonus and grants one day per claim. firstWeekBonusClaimedDay is
 * both the count of claimed days and the index of the next reward. Start ticks the claimed days
 * and starts the particle highlight, which waits for OnWindowOpened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class WFirstWeekBonus : MonoBehaviour {

	public List<GameObject> rewardGOList;
	public ParticleSystem ps;

	public Button claimButton;

	private List<Image> checkIcon;
	private List<TextMeshProUGUI> rewardDayTxt;

	/// <summary>
	/// One entry per day, as amount and name, with '|' separating several rewards in one entry.
	/// </summary>
	public static List<string> REWARD_LIST = new List<string>() {
		"6 magnifier",//Day 1
		"3 thermometer",//Day 2
		"3 compass",//Day 3
		"3 binocular",//Day 4
		"1500 money",//Day 5
		"25 gem",//Day 6
		"10 magnifier|5 thermometer|1500 money|25 gem"//Day 7
	};

	bool isWindowOpened;

	void OnWindowOpened() {
		isWindowOpened = true;
	}

	void Start() {
		checkIcon = new List<Image>();
		rewardDayTxt = new List<TextMeshProUGUI>();

		for (int i = 0; i < rewardGOList.Count; i++) {
			checkIcon.Add(rewardGOList[i].transform.Find("BG/Check").GetComponent<Image>());
			rewardDayTxt.Add(rewardGOList[i].transform.Find("Day Text").GetComponent<TextMeshProUGUI>());

			rewardDayTxt[i].text = string.Format(LeanLocalization.GetTranslationText("day"), i + 1);

			// Days below the claimed count are shown as claimed.
			checkIcon[i].gameObject.SetActive(i < SaveManager.playerData.firstWeekBonusClaimedDay);
		}

		if (SaveManager.playerData.firstWeekBonusClaimedDay >= 6) {
			ps.transform.localPosition = new Vector3(ps.transform.localPosition.x, 100, 0);
		}

		// Started by name so that OnWindowClosed can stop it by the same name.
		StartCoroutine("ShowParticle", SaveManager.playerData.firstWeekBonusClaimedDay);

	}

	void ClaimReward(int idx) {

		string[] rewards = REWARD_LIST[idx].Split('|');
		// The day 7 entry splits into 4 rewards, each parsed and granted on its own.
		if (rewards.Length > 1) {
			for (int i = 0; i < rewards.Length; i++) {
				Utilities.AddRegular(Utilities.ParseRegular(rewards[i], ParseRegularFormat.NormalWithAmount));
			}
		} else {
			Utilities.AddRegular(Utilities.ParseRegular(REWARD_LIST[idx], ParseRegularFormat.NormalWithAmount));
		}
	}

	public void OnButtonClicked(string btnName) {
		switch (btnName) {
		case "claim":

			// Disabled at once so a second tap cannot claim twice.
			claimButton.enabled = false;
			// When every day is claimed the window simply closes.
			if (SaveManager.playerData.firstWeekBonusClaimedDay >= REWARD_LIST.Count) {
				Core.Instance.windowManager.CloseActiveWindow();
				break;
			}
			ClaimReward(SaveManager.playerData.firstWeekBonusClaimedDay);
			checkIcon[SaveManager.playerData.firstWeekBonusClaimedDay].transform.localScale = new Vector3(0, 0, 0);
			checkIcon[SaveManager.playerData.firstWeekBonusClaimedDay].transform.DOScale(1, 0.6f).OnComplete(() => {
				Core.Instance.windowManager.CloseActiveWindow();
			});
			// Records the server time of the claim, then advances the day and saves.
			SaveManager.playerData.lastClaimedFirstWeekBonus = Core.Instance.timeManager.serverTime;
			SaveManager.playerData.firstWeekBonusClaimedDay++;
			SaveManager.SaveGame();
			break;
		}
	}

	public IEnumerator ShowParticle(int idx) {
		if (!isWindowOpened) {
			yield return new WaitUntil(() => isWindowOpened);
		}
		// Moves the highlight onto the next unclaimed day, and leaves it in place when all days
		// are claimed.
		if (idx < rewardGOList.Count) {
			ps.transform.parent.position = rewardGOList[idx].transform.position;
		}
		if (!ps.isPlaying) {
			ps.Play();
		}
		ps.transform.parent.rotation = Quaternion.identity;
		if (!DOTween.IsTweening(ps.transform.parent)) {
			ps.transform.parent.DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
		}
	}

	public void StopParticle() {
		ps.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
	}

	void OnWindowClosed() {
		StopCoroutine("ShowParticle");
		ps.transform.parent.DOKill();
	}

}
