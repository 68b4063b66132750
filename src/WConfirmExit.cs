/*
 * Confirms quitting: "yes" schedules local notifications and then asks the app to exit, while "no"
 * just closes the window.
 */
using DG.Tweening;
using UnityEngine;

public class WConfirmExit : MonoBehaviour
{
    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "yes":
                // Scheduling comes before CallExitApp so the notifications are queued while the
                // app is still running.
                Singleton<Core>.Instance.localNotificationManager.ScheduleLocalNotifications();
                Singleton<Core>.Instance.ASCManager.CallExitApp();
                break;
            case "no":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
