/*
 * Shows this button only while the check-in reward manager has rewards, and checks again on start,
 * on each reward add or remove, and on each day change, refreshing the check-in notification each
 * time.
 */
using UnityEngine;

public class CheckInRewardButtonController : MonoBehaviour {
	void Awake () {
		Singleton<Core>.Instance.checkInRewardManager.OnCheckInRewardAddOrRemove += UpdateVisibility;
		Singleton<Core>.Instance.timeManager.OnDayChanged += DayChangedHandler;
	}

	void OnDestroy () {
		// Returns early while the app is quitting, so the Core singleton is not touched then.
		if (Core.isQuitting) return;

		Singleton<Core>.Instance.checkInRewardManager.OnCheckInRewardAddOrRemove -= UpdateVisibility;
		Singleton<Core>.Instance.timeManager.OnDayChanged -= DayChangedHandler;
	}

	void DayChangedHandler () {
		UpdateVisibility();
	}

	void Start () {
		UpdateVisibility();
	}

	public void UpdateVisibility () {
		gameObject.SetActive(!Singleton<Core>.Instance.checkInRewardManager.IsRewardEmpty());
		Singleton<Core>.Instance.notificationsManager.UpdateNotification(NotificationsID.CheckInReward);
	}
}
