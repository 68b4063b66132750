/*
 * Each press on the PressGesture toggles the sibling PanelController between tweening in and
 * tweening out. The handler is subscribed only while this component is enabled.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

[RequireComponent(typeof(PressGesture),typeof(PanelController))]
public class ClickToToggleInOut : MonoBehaviour
{
    private PanelController pc;
    public bool isOutside = true;

    void Start()
    {
        pc = GetComponent<PanelController>();
    }

    void OnEnable()
    {
        GetComponent<PressGesture>().Pressed += OnTouch;
    }

    void OnDisable()
    {
        GetComponent<PressGesture>().Pressed -= OnTouch;
    }

    public void OnTouch(object sender, EventArgs e)
    {
        if (isOutside)
        {
            pc.TweenIn();
        }
        else
        {
            pc.TweenOut();
        }
        // Flipping after each press makes presses alternate, starting with TweenIn because
        // isOutside defaults to true.
        isOutside = !isOutside;
    }
}
