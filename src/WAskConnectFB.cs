/*
 * Handles the buttons of a window that offers connecting or playing offline. Playing offline
 * closes the active window, and once it has closed, opens the Title/WChangeName window wired to
 * the title scene controller.
 */
using DG.Tweening;
using UnityEngine;

public class WAskConnectFB : MonoBehaviour
{
    private void Start()
    {
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "connect":
                break;
            case "play_offline":
                // The lambda runs after the close finishes. It sets the name window's handler to
                // the controller's UpdateText and sets autoPressStartIfChangeName, so the title
                // screen reacts once a name is confirmed.
                Singleton<Core>.Instance.windowManager.CloseActiveWindow(true, () =>
                {
                    GameObject window = Singleton<Core>.Instance.windowManager.ShowWindow("Title/WChangeName");
                    TitleSceneController controller = GameObject.FindWithTag("GameController").GetComponent<TitleSceneController>();

                    window.GetComponent<WChangeName>().OnChangeNameHandler = controller.UpdateText;
                    controller.autoPressStartIfChangeName = true;
                });
                break;
        }
    }
}
