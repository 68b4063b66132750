// The mini-game scenes' own content (Inspector values and hierarchy the scene files hold), listed in the host's scene table.
using Elvevan.Match3hexa;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Match3HexaScene: the timer counts down from 120 seconds, and each tile's collider (tagged "tile_collider", one cell
/// in size) is what the board's ray cast finds under the mouse; the summary's numbers start at "0"; the booster help
/// window carries its script.
/// </summary>
public class HexBoardScene : MonoBehaviour
{
    void Awake()
    {
        var game = GameObject.FindWithTag("GameController").GetComponent<Match3HexagonalGameDataController>();
        game.gameTimerController.timeScale = -1;
        game.gameTimerController.GetComponent<Slider>().maxValue = 120;
        GameObject tileCollider = Resources.Load<GameObject>("Match3Hexagonal/tile_collider");
        tileCollider.tag = "tile_collider";
        tileCollider.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.55f);
        var summary = Resources.Load<GameObject>("Match3Hexagonal/WLevelComplete").GetComponent<Elvevan.Match3hexa.WLevelComplete>();
        foreach (var label in new[] { summary.txtHoneyCollected, summary.txtLongestMatch, summary.txtMatchedCount, summary.txtMoneyEarned }) label.text = "0";
        Resources.Load<GameObject>("Match3Hexagonal/WBoosterInfo").GetComponent<Elvevan.Match3hexa.WBoosterInfo>();
    }
}

/// <summary>
/// SolitaireScene: the field and the draw pile lie under the card container that carries the tap gesture; the card
/// prefabs have their colliders (covering is found by their overlaps) and are kept off the table; the draw pile's
/// slots are draw slots; the summary windows carry their scripts.
/// </summary>
public class SolitaireTable : MonoBehaviour
{
    void Awake()
    {
        var game = GameObject.FindWithTag("GameController").GetComponent<SolitaireSceneController>();
        game.fieldCardContainer.transform.SetParent(game.cardContainer.transform, false);
        game.drawController.transform.SetParent(game.cardContainer.transform, false);
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        foreach (GameObject card in new[] { game.prefabCard, game.prefabSandCard, game.prefabWaterCard, game.prefabStoneCard, game.prefabWoodCard }) {
            card.AddComponent<BoxCollider2D>();
            card.transform.SetParent(prefabs.transform, false);
        }
        for (int i = 0; i < 6; i++) game.drawController.GetTransformForSlot(i).GetComponent<CardObject>().type = CardObject.Type.DrawSlot;
        Resources.Load<GameObject>("Windows/Solitaire/WLevelComplete").GetComponent<WLevelComplete>();
    }
}

/// <summary>Match3Scene: the board kit's result window and the booster help window carry their scripts.</summary>
public class Match3SceneContent : MonoBehaviour
{
    void Awake()
    {
        Resources.Load<GameObject>("Windows/M3/WLevelComplete").GetComponent<Windows.M3.WLevelComplete>();
        Resources.Load<GameObject>("Windows/M3/WBoosterInfo").GetComponent<WBoosterInfo>();
    }
}
