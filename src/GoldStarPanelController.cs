/*
 * Shows the global count of gold level stars and hides its object when the count is zero. Because
 * the subscription made in Awake stays until OnDestroy, a hidden panel still re-renders and
 * reappears when a mastery star event raises the count.
 */
using UnityEngine;
using TMPro;

public class GoldStarPanelController : MonoBehaviour {

	public TextMeshProUGUI text;

	void Awake () {
		Render ();
		Core.Instance.hoGameplayManager.GlobalMasteryStarAchieved += GlobalMasteryStarAchieved;
	}

	void OnDestroy () {
        if (Core.isQuitting) {
            return;
        }
		Core.Instance.hoGameplayManager.GlobalMasteryStarAchieved -= GlobalMasteryStarAchieved;
	}

	void GlobalMasteryStarAchieved (object sender, int masteryStarCount, int prevMasteryStarCount) {
		Render ();
	}

	void Render () {
		int goldStarCount = HOUtilities.GetGlobalLevelStar ((int)LevelStarType.Gold);
		text.text = goldStarCount.ToString ();
		gameObject.SetActive (goldStarCount > 0);
	}
}
