using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Attach this to a TextMeshProUGUI to make a frames/second indicator.
/// 
/// It calculates frames/second over each updateInterval,
/// so the display does not keep changing wildly.
/// 
/// It is also fairly accurate at very low FPS counts (<10).
/// We do this not by simply counting frames per interval, but
/// by accumulating FPS for each frame. This way we end up with
/// correct overall FPS even if the interval renders something like
/// 5.5 frames.
/// </summary>

[RequireComponent(typeof(TextMeshProUGUI))]
public class FPSCounter : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum;
    private int frames;
    private float timeleft;
    private TextMeshProUGUI fpsText;

    void Start()
    {
        fpsText = GetComponent<TextMeshProUGUI>();
        
        if (fpsText == null)
        {
            Debug.Log("UtilityFramesPerSecond needs a Text component!");
            enabled = false;
            return;
        }

        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Divides timeScale by deltaTime, so the reading scales with timeScale and is not raw
        // rendering FPS.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)

            float fpsCalc = accum / frames;
            string format = string.Format("{0:F2}", fpsCalc);
            fpsText.text = format;

            // The counters reset only when an interval ends; a short frame can push the next
            // interval a little past updateInterval.
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
