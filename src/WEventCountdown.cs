/*
 * Shows the number of whole days left until the seasonal start date, rounded up, so 1.2 days
 * displays as 2.
 */
using UnityEngine;
using TMPro;

public class WEventCountdown : MonoBehaviour {

	public TextMeshProUGUI countdownText;

	void Start () {
		int remainingDays = Mathf.CeilToInt((float)Core.Instance.seasonalManager.startDate.Subtract(System.DateTime.UtcNow).TotalDays);
		countdownText.text = string.Empty + remainingDays;
	}
}
