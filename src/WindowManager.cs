/*
 * Keeps a stack of windows on Core's overlayCanvas. controllersList orders the open windows with
 * the newest last, and activeController is the one on top. Showing moves a window to the end of
 * the list and tells the previous top window it was deactivated. It also places a shared dark
 * background just under the new window and sends lifecycle messages through SendMessage. Closing
 * removes a window from the list; if it was on top, the new last entry is re-shown without
 * animation, otherwise the background is hidden. Both paths post "window_opened" or
 * "window_closed" to the dialogue manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;

public class WindowManager : MonoBehaviour {

    private GameObject blackBG;

    private List<WindowController> controllersList;
    private WindowController activeController;
    public GameObject currentActiveWindow
    {
        get
        {
            if (activeController != null)
                return activeController.gameObject;
            else
                return null;
        }
    }

    void Awake()
    {
        controllersList = new List<WindowController>();

        blackBG = new GameObject("Black BG");
        Image im = blackBG.AddComponent<Image>();
        im.color = new Color(0, 0, 0, 0.8f);
        blackBG.GetComponent<RectTransform>().sizeDelta = new Vector2(1024, 600);
        blackBG.transform.SetParent(Singleton<Core>.Instance.overlayCanvas.transform, false);
        blackBG.AddComponent<BoxCollider2D>().size = new Vector2(1024, 600);
        blackBG.SetActive(false);
    }

    void Update()
    {
        // Back closes only when input is not blocked, a window is active and not tweening, and
        // that window allows closing with Back.
        if (!Singleton<Core>.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) && activeController != null && !activeController.isTweening && activeController.closableByPressingBack)
        {
            CloseActiveWindow();
        }
    }

    public void ShowWindow(WindowController controller, Vector2 position = new Vector2(), bool useAnim = true, System.Action activatedAction = null)
    {
        // Attach to our canvas
        controller.transform.SetParent(Singleton<Core>.Instance.overlayCanvas.transform, false);

        if (activeController == controller)
        {
            return;
        }

        // Moving a re-shown window to the end keeps list order equal to recency, so closing the
        // top window reveals the most recently shown other window.
        if (!controllersList.Contains(controller))
        {
            controllersList.Add(controller);
        }
        else
        {
            controllersList.Remove(controller);
            controllersList.Add(controller);
        }
        if (activeController != null)
        {
            // The previous window stays in the list and is not hidden here, so it returns when the
            // new one closes.
            activeController.SendMessage("OnWindowDeactivated", SendMessageOptions.DontRequireReceiver);
        }
        activeController = controller;

        blackBG.SetActive(true);
        // The background goes to the end first and the window after it, so the background sits
        // directly under the newest window and above older ones.
        blackBG.transform.SetAsLastSibling();

        controller.transform.SetAsLastSibling();
        controller.gameObject.SetActive(true);
        controller.SendMessage("OnWindowActivated", SendMessageOptions.DontRequireReceiver);
        // The animated path sends OnWindowOpened after the animation. The immediate path skips
        // OnWindowOpened and sends OnWindowReactivated; it is the path used when a lower window is
        // brought back.
        if (useAnim)
        {
            SoundManager.PlaySFX("window_appears");
            controller.AnimateShowWindow(position, delegate
            {
                OnWindowShowAnimationCompleted(controller);
                if (activatedAction != null) activatedAction();
            });
        }
        else
        {
            OnWindowShowAnimationCompleted(controller, sendOpenedMessage: false);
            if (activatedAction != null) activatedAction();
            controller.SendMessage("OnWindowReactivated", SendMessageOptions.DontRequireReceiver);
        }


    }

    public GameObject ShowWindow(string windowName, object data = null, bool useAnim = true, System.Action activatedAction = null)
    {

        // Loads from "Windows/" plus the path and names the clone after the last path segment. For
        // example, "AllScene/WPauseGame" becomes "WPauseGame", the name IsWindowCurrentlyActive
        // compares against.
        GameObject g = (GameObject)Instantiate(Resources.Load("Windows/" + windowName));
        g.name = (windowName.Substring(windowName.LastIndexOf("/") + 1));
        g.SetActive(true);
        // Sent before the window is shown, and with Unity's default RequireReceiver, so a window
        // without InitWithData logs an error.
        if (data != null)
            g.SendMessage("InitWithData", data);

        WindowController controller = g.GetComponent<WindowController>();
        if (controller != null)
        {
            ShowWindow(controller, useAnim: useAnim, activatedAction: activatedAction);
        }
        else
        {
            // The object is still returned, active but not tracked by this manager.
            Debug.LogError("WindowManager.ShowWindow() : no window controller found");
        }
        return g;
    }

    void OnWindowShowAnimationCompleted(WindowController controller, bool sendOpenedMessage = true)
    {
        if (sendOpenedMessage)
            controller.SendMessage("OnWindowOpened", SendMessageOptions.DontRequireReceiver);
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("window_opened");
    }

    // close window
    public void CloseWindow(WindowController controller, bool useAnim = true, bool destroyOnClose = true, System.Action deactivatedAction = null)
    {
        // An untracked controller still goes through the full closing path.
        if (!controllersList.Contains(controller))
        {
            Debug.LogWarning("WindowManager.RemoveFromManager(controller) : Manager does not have this controler of " + controller.gameObject.name + " by pass any WindowManager closing codes");
        }
        else
        {
            controllersList.Remove(controller);
        }

        if (useAnim)
        {
            controller.AnimateCloseWindow(delegate
            {
                OnWindowCloseAnimationCompleted(controller);
            }, delegate
             {
                 if (deactivatedAction != null) deactivatedAction();
                 OnWindowDeactivated(controller, destroyOnClose);
             });
        }
        else
        {
            // Without animation, the close completion (and any re-show of the window below) runs
            // before this object is deactivated and optionally destroyed.
            OnWindowCloseAnimationCompleted(controller);
            controller.gameObject.SetActive(false);
            if (deactivatedAction != null) deactivatedAction();
            OnWindowDeactivated(controller, destroyOnClose);
        }
    }

    void OnWindowCloseAnimationCompleted(WindowController controller)
    {
        // Only closing the top window changes focus. For example, with [A, B] and B active,
        // closing B re-shows A; closing A instead just drops it from the list.
        if (controller == activeController)
        {
            if (controllersList.Count > 0)
            {
                WindowController ctrlToShow = controllersList[controllersList.Count - 1];
                ShowWindow(ctrlToShow, controller.transform.position, useAnim: false);
            }
            else
            {
                activeController = null;
                blackBG.SetActive(false);
            }
        }
        controller.SendMessage("OnWindowClosed", SendMessageOptions.DontRequireReceiver);
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("window_closed");
    }

    void OnWindowDeactivated(WindowController controller, bool destroyOnClose = true)
    {
        if (destroyOnClose)
            Destroy(controller.gameObject);
    }

    public void CloseActiveWindow(bool useAnim = true, System.Action closedAction = null)
    {
        CloseWindow(activeController, useAnim, deactivatedAction: closedAction);
    }

    public void CloseAllWindow()
    {
        // Walks backwards because each CloseWindow call removes its entry. Every step closes the
        // current top window, so each window below it is briefly re-shown before it too is closed.
        for (int i = controllersList.Count - 1; i >= 0; i--)
        {
            CloseWindow(controllersList[i], useAnim: false);
        }
    }

    public T GetWindowController<T>()
    {
        // Passing true includes inactive children; the first match anywhere under the overlay
        // canvas is returned.
        return Singleton<Core>.Instance.overlayCanvas.transform.GetComponentInChildren<T>(true);
    }

    public bool IsWindowCurrentlyActive(string windowName)
    {
        // Compares against the GameObject name that ShowWindow(string) sets from the last path
        // segment.
        return currentActiveWindow != null && currentActiveWindow.name == windowName;
    }

    // Show Message Dialog (Generic)
    public WInfo CreateAndShowMessageDialog(string message, bool closeable = true, bool isLoading = false)
    {
        // Shows through the controller's own ShowWindow instead of ShowWindow(string), so no
        // InitWithData is sent and the title is set empty.
        WInfo wInfo = Instantiate(Resources.Load<WInfo>("Windows/AllScene/WInfo"));
        wInfo.SetTitle(string.Empty);
        wInfo.SetMessage(message);
        wInfo.SetCloseable(closeable);
        wInfo.SetIsLoading(isLoading);
        WindowController wController = wInfo.gameObject.GetComponent<WindowController>();
        wController.ShowWindow();

        return wInfo;
    }

    public void ShowInfo(string message, string title = null, bool useAnim = true, System.Action closedAction = null)
    {
        string posMsg;
        if (string.IsNullOrEmpty(title))
        {
            posMsg = message;
        }
        else
        {
            // Title and message travel as a single "title|message" string that WInfo receives
            // through InitWithData.
            posMsg = title + "|" + message;
        }

        GameObject winfoWindow = ShowWindow("AllScene/WInfo", posMsg, useAnim);

        var wInfo = winfoWindow.GetComponent<WInfo>();
        // Assigned after ShowWindow returns, once InitWithData and the activation messages have
        // already run.
        wInfo.closedAction = closedAction;
    }
}
