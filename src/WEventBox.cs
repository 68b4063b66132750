/*
 * Plays a gift-box opening and then reveals the rewards of an EventBoxData. OnWindowOpened spins a
 * light and starts the box animation, whose end calls OnBoxOpened. That method pulses the gift
 * light and flies each reward tile out of the box. The rewards are granted only on "ok", and
 * looping tweens are killed on close.
 */
using Google2u;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WEventBox : MonoBehaviour {

	public GameObject title;
	public GameObject okBtn;
	public Transform lightTransform;

	public GameObject firstItem;

	public Animation boxAnim;
	public Image giftBase, giftCover, giftFront, giftLight;

	List<RegularData> rewards;
	private EventBoxData data;

	/// <summary>
	/// firstItem starts at zero scale, and clones made from it later inherit that scale until their
	/// scale tween runs.
	/// </summary>
	private void InitWithData(EventBoxData data) {
		this.data = data;
		firstItem.transform.localScale = Vector3.zero;
	}

	void OnWindowOpened() {
		lightTransform.DORotate(new Vector3(0, 0, -360), 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
		StartCoroutine(PlayOpenBoxAnim());
	}

	IEnumerator PlayOpenBoxAnim() {
		boxAnim.Play("OpenEventBox");
		// Polls once per frame until the clip ends.
		while(boxAnim.IsPlaying("OpenEventBox")){
			yield return 0;
		}
		boxAnim.Stop();

		OnBoxOpened();
	}

	void OnBoxOpened() {
		giftLight.DOFade(0.6f, 3).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine);
		StartCoroutine(TweenOutRewards());
	}

	IEnumerator TweenOutRewards() {
		SoundManager.PlaySFX("window_appears");

		// Parsed here, and kept in the rewards field for tooltips and for granting on "ok".
		rewards = Utilities.ParseRegular(data.rewards, ParseRegularFormat.NormalWithAmount);

		GameObject[] rewardGOs = new GameObject[rewards.Count];

		for (int i = 0; i < rewards.Count; i++) {

			GameObject rewardGO;
			// The first reward reuses the template tile, and each later reward clones it under the
			// same parent.
			if (i > 0) {
				rewardGO = Instantiate(firstItem, firstItem.transform.parent) as GameObject;
			} else {
				rewardGO = firstItem;
			}

			rewardGOs[i] = rewardGO;
		}

		yield return new WaitForSeconds(1);

		// The last tile starts after (count - 1) * 0.4 seconds; with 3 rewards this gives 3 * 0.4
		// + 1 = 2.2 seconds before the OK button appears.
		float totalDur = rewards.Count * 0.4f + 1;

		for (int i = 0; i < rewards.Count; i++) {
			Vector3 originalPos = rewardGOs[i].transform.position;
			// Each tile jumps to the box position, then tweens back to its layout spot, staggered
			// 0.4 seconds apart and punching the chest as it starts.
			rewardGOs[i].transform.position = new Vector3(0, 1, 0);
			rewardGOs[i].transform.DOScale(1, 0.7f).SetDelay(i * 0.4f);
			rewardGOs[i].transform.DOMove(originalPos, 1f).SetDelay(i * 0.4f).SetEase(Ease.InBack).OnStart(() => {
				PunchChest();
			});

			// Copies the loop index so each click handler keeps its own reward.
			int idx = i;
			rewardGOs[i].GetComponent<Button>().onClick.AddListener(() => {
				OnItemClick(idx, rewardGOs[idx].transform.position);
			});

			Image icon = rewardGOs[i].transform.Find("Image").GetComponent<Image>();
			if (Debug.isDebugBuild) {
				Debug.Log("Reward " + rewards[i].name + " " + rewards[i].texture);
			}
			icon.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
			icon.SetNativeSize();
			Utilities.FitImageIntoRect(icon, 70, 70);

			TextMeshProUGUI count = rewardGOs[i].transform.Find("Count").GetComponent<TextMeshProUGUI>();
			count.text = "x" + Utilities.AddCommas(rewards[i].amount);

		}

		title.SetActive(true);

		yield return new WaitForSeconds(totalDur);

		okBtn.SetActive(true);
	}

	public void PunchChest() {
		giftBase.transform.DOPunchScale(Vector3.one * 0.03f, 0.35f, 10, 1f).SetEase(Ease.OutBack);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("collect_exp"));
	}

	public void OnButtonClick(string btnName) {

		SoundManager.PlaySFX("button_click");

		switch (btnName) {
		case "ok":
			Core.Instance.windowManager.CloseActiveWindow();
			Core.Instance.tooltipManager.HideTooltipImmediately();
			Utilities.AddRegular(rewards);
			SaveManager.SaveGame();
			break;
		}
	}

	void OnItemClick(int idx, Vector2 pos) {
		Core.Instance.tooltipManager.ShowTooltip(string.Empty, rewards[idx].name, pos);
	}

	void OnWindowClosed() {
		DOTween.Kill(lightTransform);
		DOTween.Kill(giftLight);
	}

}
