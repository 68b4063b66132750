/*
 * Steps for the travel animation: HideTravelMap hides each object in travelGOs and then shows
 * DecorBG, and HideTravelMapCompleted fires "arrived_at_mansion".
 */
using UnityEngine;
using DG.Tweening;

public class TravelAnimController : MonoBehaviour
{
    public GameObject DecorBG;
    public GameObject[] travelGOs;
    
    public void ActivateDecorBG()
    {
        DecorBG.SetActive(true);
    }

    public void HideTravelMap()
    {
        foreach (GameObject go in travelGOs)
        {
            go.SetActive(false);
        }
        ActivateDecorBG();
    }

    public void HideTravelMapCompleted()
    {
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("arrived_at_mansion");
    }
}
