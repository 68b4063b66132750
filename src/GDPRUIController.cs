/*
 * Pauses game time while the consent panel is shown; Accept restores time, reports the opt-in
 * through WrapperClass and destroys the panel, and two buttons open policy pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class GDPRUIController : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        Time.timeScale = 0;
    }

    public void ShowTOS()
    {
        Application.OpenURL("https://www.publisher.example/tos.php");
    }

    public void ShowPrivacyPolicy()
    {
        Application.OpenURL("https://www.publisher.example/pp.php");
    }

    public void Accept()
    {
        Time.timeScale = 1;
        WrapperClass.AcceptGDPROptIn();
        Destroy(gameObject);
    }
}
