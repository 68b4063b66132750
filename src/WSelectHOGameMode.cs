/*
 * Lets the player pick a hidden-object game mode. Each button name maps to a short mode code
 * passed to GameModeClicked. Codes C, Mr and M open WSelectHOSearchMode with that code for a
 * second choice. Every other code is applied at once to the first WLevelInfo found, with an empty
 * search mode, and the active window closes.
 */
using Windows.LevelSelect;
using Elvevan;
using UnityEngine;

public class WSelectHOGameMode : MonoBehaviour
{
    public void OnButtonClick(string btnName)
    {
        // The click sound plays for every button, including names that match no case.
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
            
            case "classic":
                GameModeClicked("C");
                break;

            case "memory":
                GameModeClicked("M");
                break;

            case "half_baked":
                GameModeClicked("Hi");
                break;
                
            case "memory_flash":
                GameModeClicked("F");
                break;

            case "negative":
                GameModeClicked("Ne");
                break;

            case "night":
                GameModeClicked("Ni");
                break;

            case "mirrored":
                GameModeClicked("Mr");
                break;

            case "anagram":
                GameModeClicked("A");
                break;

            case "mystery":
                GameModeClicked("My");
                break;

            case "magic_lens":
                GameModeClicked("L");
                break;

            case "bonus":
                GameModeClicked("B");
                break;
            
            case "express":
                GameModeClicked("E");
                break;
            
            case "item_hunt":
                GameModeClicked("H");
                break;

            case "difference":
                GameModeClicked("D");
                break;

            case "clue_search":
                GameModeClicked("Cl");
                break;
            
            case "monochrome":
                GameModeClicked("Mo");
                break;

            case "upside_down":
                GameModeClicked("Up");
                break;
        }
    }

    /// <summary>
    /// Static, so it needs no instance of this window; the mode code is the only value passed on.
    /// </summary>
    public static void GameModeClicked(string mode)
    {
        // Only these three codes get a search-mode choice.
        if(mode == "C" || mode == "Mr" || mode == "M")
            Core.Instance.windowManager.ShowWindow("LevelSelect/WSelectHOSearchMode", mode);
        else
        {
            // FindObjectsOfTypeAll also returns inactive objects. The first WLevelInfo in the
            // result receives the mode together with an empty search mode.
            Resources.FindObjectsOfTypeAll<WLevelInfo>()[0].ChangeHOGameMode(mode, string.Empty);
            Core.Instance.windowManager.CloseActiveWindow();
        }
    }
}
