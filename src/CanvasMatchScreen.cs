/*
 * Sets the CanvasScaler's width-or-height match from the screen aspect at start, and UpdateCanvas
 * reruns it.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript;

[RequireComponent(typeof(CanvasScaler))]
public class CanvasMatchScreen : MonoBehaviour
{
    public bool invert;

    void Start()
    {
        // For example, 1920x1080 is about 1.78, which is above the threshold, so match is 1, or 0
        // when inverted.
        GetComponent<CanvasScaler>().matchWidthOrHeight = (((float)Screen.width / Screen.height) > 1.7066667f) ? (invert ? 0 : 1) : (invert ? 1 : 0);
    }

    public void UpdateCanvas()
    {
        Start();
    }
}
