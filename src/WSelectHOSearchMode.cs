/*
 * Second step of mode picking. InitWithData stores the mode code and, for "M", destroys the
 * silhouette button. The picture, silhouette and word choices send that code with "P", "S" or "W"
 * to the first WLevelInfo found. Each choice then closes this window and the WSelectHOGameMode
 * window.
 */
using Windows.LevelSelect;
using Elvevan;
using UnityEngine;

public class WSelectHOSearchMode : MonoBehaviour
{
    public GameObject silhouetteBtn;
    /// <summary>
    /// Mode code from InitWithData, paired with the search-mode letter of each choice below.
    /// </summary>
    string gameMode;
    
    void InitWithData(string mode)
    {
        bool isMemory = mode == "M"; 
        if (isMemory)
        {
            // With this button gone, mode "M" offers only picture and word.
            Destroy(silhouetteBtn);
        }
        gameMode = mode;
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;

            case "picture":
                Resources.FindObjectsOfTypeAll<WLevelInfo>()[0].ChangeHOGameMode(gameMode, "P");
                // Both this window and the mode picker beneath it close.
                GetComponent<WindowController>().CloseWindow();
                FindObjectOfType<WSelectHOGameMode>().GetComponent<WindowController>().CloseWindow();
                break;

            case "silhouette":
                // Same steps as picture, with search mode S.
                Resources.FindObjectsOfTypeAll<WLevelInfo>()[0].ChangeHOGameMode(gameMode, "S");
                GetComponent<WindowController>().CloseWindow();
                FindObjectOfType<WSelectHOGameMode>().GetComponent<WindowController>().CloseWindow();
                break;

            case "word":
                Resources.FindObjectsOfTypeAll<WLevelInfo>()[0].ChangeHOGameMode(gameMode, "W");
                GetComponent<WindowController>().CloseWindow();
                FindObjectOfType<WSelectHOGameMode>().GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
