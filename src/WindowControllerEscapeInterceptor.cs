/*
 * While enabled, turns off a window's close-on-back setting and raises a custom event on Escape
 * instead. It restores the previous setting on disable.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(WindowController))]
public class WindowControllerEscapeInterceptor : MonoBehaviour
{
    private WindowController windowController;

    public delegate bool CodititionChecker();   

    public CodititionChecker CodititionCheckerDelegate;
    public UnityEvent OnEscapePressed;

    private bool savedState;

    void Start()
    {
    }

    void OnEnable()
    {
        windowController = GetComponent<WindowController>();
        // The current setting is saved before being turned off, so disabling restores whatever it
        // was.
        savedState = windowController.closableByPressingBack;
        windowController.closableByPressingBack = false;
    }

    void OnDisable()
    {
        windowController.closableByPressingBack = savedState;
    }

    void Update()
    {
        // Fires only for the frontmost window, never mid-animation, and not while core input is
        // blocked.
        if (!Singleton<Core>.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) && windowController != null && !windowController.isTweening && Singleton<Core>.Instance.windowManager.currentActiveWindow == gameObject)
        {
            OnEscapePressed.Invoke();
        }
    }
}
