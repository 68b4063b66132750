using DG.Tweening;
using UnityEngine;

public class WNewPlayerWarning : MonoBehaviour
{
    /// <summary>
    /// Set by the yes/no buttons and read only in OnWindowClosed, after the window has finished
    /// closing.
    /// </summary>
    private bool agree;
    public System.Action OnChangeNameHandler;

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "yes":
                agree = true;
                GetComponent<WindowController>().CloseWindow();
                break;
            case "no":
                agree = false;
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    /// <summary>
    /// The verification window opens only after a "yes". It receives the same OnChangeNameHandler,
    /// so the name callback set by whoever opened this window is passed along.
    /// </summary>
    public void OnWindowClosed()
    {
        if (agree == true)
        {
            GameObject window = Singleton<Core>.Instance.windowManager.ShowWindow("Title/WVerification");
            window.GetComponent<WVerification>().OnChangeNameHandler = OnChangeNameHandler;
        }
    }
}
