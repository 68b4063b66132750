/*
 * Shows the player's global mastery star count and hides itself while that count is zero. Awake
 * renders once and subscribes to GlobalMasteryStarAchieved; the handler still runs while the panel
 * is hidden and can show it again.
 */
using UnityEngine;
using TMPro;

public class EmeraldStarPanelController : MonoBehaviour
{
    public TextMeshProUGUI text;

    void Awake()
    {
        Render();

        Core.Instance.hoGameplayManager.GlobalMasteryStarAchieved += GlobalMasteryStarAchieved;
    }

    void OnDestroy()
    {
        if (Core.isQuitting)
        {
            return;
        }

        Core.Instance.hoGameplayManager.GlobalMasteryStarAchieved -= GlobalMasteryStarAchieved;
    }

    void GlobalMasteryStarAchieved(object sender, int masteryStarCount, int prevMasteryStarCount)
    {
        Render();
    }

    void Render()
    {
        int masteryStarCount = HOUtilities.GetGlobalLevelStar(1);
        text.text = masteryStarCount.ToString();
        gameObject.SetActive(masteryStarCount > 0);
    }
}
