/*
 * Each time it is enabled, it caches its sprite size and starts a 15 s countdown that drains
 * timeImg. When the countdown ends, it clears hoSystem.thermometerActivated and deactivates
 * itself. UpdateThermometer finds the largest overlap between any unfound, active wanted item and
 * the thermometer; more overlap turns it redder and makes the frost more transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ThermometerController : MonoBehaviour
{
    public Image freezeImg;
    public _2dxFX_Color colorEffect;
    public Image timeImg;

    public Image img;
    public Vector3 thermometerSize;
    public HiddenObjectSceneController hoSceneController;
    public HOSystem hoSystem;

    private void OnEnable()
    {
        img = GetComponent<Image>();
        thermometerSize = new Vector3(img.sprite.rect.width, img.sprite.rect.height, 1);
        StartCoroutine(SetTimer(15));
    }

    public void UpdateThermometer()
    {
        // The sprite's pixel size divided by 100 is used as its world-space size, centred on this
        // transform.
        Bounds bgBounds = new Bounds(transform.position, thermometerSize / 100);
        float floor = 0;
        for (int i = 0; i < HOSystem.customerCount; i++)
        {
            for (int k = 0; k < hoSceneController.customers[i].itemsWanted.Count; k++)
            {
                // Only items with at least one customer index count; floor keeps the highest
                // overlap percentage found.
                if (hoSystem.hoItems[hoSceneController.customers[i].itemsWanted[k]].custIndex.Count > 0)
                {
                    for (int j = 0; j < hoSystem.hoItems[hoSceneController.customers[i].itemsWanted[k]].items.Count; j++)
                    {
                        if (!hoSystem.hoItems[hoSceneController.customers[i].itemsWanted[k]].items[j].found && hoSystem.hoItems[hoSceneController.customers[i].itemsWanted[k]].items[j].gameObject.activeSelf)
                        {
                            float interceptionPercentage = Utilities.IntersectionPercentage(hoSystem.hoItems[hoSceneController.customers[i].itemsWanted[k]].items[j].spriteRenderer.bounds, bgBounds);
                            if (interceptionPercentage > floor)
                                floor = interceptionPercentage;
                        }
                    }
                }
            }
        }
        // Maps the 0 to 100 percentage to 0 to 1: 40% gives a colour 40% of the way from cyan to
        // red and frost alpha 0.6.
        floor /= 100f;

        colorEffect._Color = Color.Lerp(Color.cyan, Color.red, floor);
        freezeImg.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0f), floor);
    }

    public IEnumerator SetTimer(float timeSpan)
    {
        float totalTime = timeSpan;
        while (timeSpan > 0)
        {
            // Ticks every 0.1 s, so 15 s takes about 150 steps as the fill falls from 1 toward 0.
            yield return new WaitForSeconds(0.1f);
            timeSpan -= 0.1f;

            timeImg.fillAmount = timeSpan / totalTime;
        }
        hoSystem.thermometerActivated = false;
        gameObject.SetActive(false);
        // The fill is reset to full so the next activation starts with a full timer.
        timeImg.fillAmount = 1;
    }
}
