/*
 * Tests of the mini-games opened from the map: hexagonal match-3, solitaire, the honey-for-gems
 * trade, and square match-3 in material mode. OpenMiniGames creates a profile, marks four
 * dialogues shown, claims quests 29 and 43, loads the map, and opens the mini-games window. Each
 * test then picks a game and plays it through Run commands or direct calls on its scene
 * controller, checking tickets, coins, energy, storage and saved values. Tap passes a hit straight
 * to the TapGesture above an object instead of going through a path command.
 */
using System;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using Xunit;

public class MiniGameTests : GameTest
{
    /// <summary>
    /// The quoted window path is shared by the call commands of every test.
    /// </summary>
    const string MiniGames = "\"Overlay Canvas/WMiniGames\"";

    /// <summary>A player past the map's tutorials with honey and solitaire unlocked, on the map with the mini-games window open.</summary>
    void OpenMiniGames()
    {
        MakeProfile("Anna");
        foreach (DialogueID id in new[] { DialogueID.HOG_Tutorial_1, DialogueID.Game_Opening, DialogueID.Decor_Tutorial_1, DialogueID.Decor_Tutorial_2 })
            SaveManager.playerData.dialogueShowed[(int)id] = true;
        // The quests are claimed and the dialogue flags set before LoadScene, so the map is built
        // with them already in place.
        Core.Instance.questManager.RegisterAsClaimed(29);
        Core.Instance.questManager.RegisterAsClaimed(43);
        LoadScene(SceneID.LevelSelectScene);
        Run("call LevelSelectSceneController OnButtonClick mini_games", "wait 1");
    }

    [Fact]
    public void HexSelectionIsScoredAndSaved()
    {
        OpenMiniGames();
        // The hex tutorial is marked as shown so it does not take the first taps, and one bomb is
        // added for the booster check.
        SaveManager.playerData.dialogueShowed[(int)DialogueID.Match3Hex_Tutorial] = true;
        Core.Instance.storageManager.AddItem(AmuletID.Bomb, 1, false);
        // Coins and tickets are read before playing, so later checks are differences from these
        // values.
        int coins = SaveManager.playerData.totalCoins, tickets = SaveManager.playerData.currentTicket;

        // Hard mode, then honey, then play for a ticket.
        Run("click \"Overlay Canvas/WMiniGames/gameModeToggle\"", $"call {MiniGames} OnButtonClick honey", $"call {MiniGames} OnButtonClick play", "wait 4");
        // The toggle leaves miniGameMode at 1, and starting play spends one ticket, hence tickets
        // - 1.
        Assert.Equal("Match3HexaScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SaveManager.playerData.miniGameMode);
        Assert.Equal(tickets - 1, SaveManager.playerData.currentTicket);

        // The bomb booster, then a tile: the one tile is cleared and scored, the bomb spent.
        Run("call Match3HexagonalGameDataController TriggerBomb", "tap GameBoard/tile_collider_45", "wait 1");
        // The bomb clears the one tapped tile, which scores 2.00 on the coin text, and the single
        // bomb owned drops to 0.
        Assert.Equal("2.00", Engine.Find("Match3HexagonalGameDataController/coinText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(0, Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb));

        // No bomb left: the booster offers to buy one.
        Run("call Match3HexagonalGameDataController TriggerBomb", "wait 1");
        // With no bomb left, the trigger opens WBuyAmulet, and Escape closes it before the round
        // ends.
        Assert.NotNull(Engine.Find("Overlay Canvas/WBuyAmulet"));
        Run("key Escape", "wait 1");

        // The timer runs out: the coins are added and saved, and the summary opens.
        Run("wait 121");
        // Waiting 121 seconds outlasts the round. The summary shows one match, the 2 coins are
        // already in totalCoins, and they are still there after Boot reloads the save.
        Assert.Equal("1", Engine.Find("Overlay Canvas/WLevelComplete(Clone)/txtMatchedCount").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(coins + 2, SaveManager.playerData.totalCoins);
        GameHost.Boot(dataDir);
        Run("wait 3");
        Assert.Equal(coins + 2, SaveManager.playerData.totalCoins);
    }

    [Fact]
    public void SolitaireCardsAreSolvedAndTheLevelWon()
    {
        OpenMiniGames();
        Run($"call {MiniGames} OnButtonClick solitaire", $"call {MiniGames} OnButtonClick play", "wait 3");
        Assert.Equal("SolitaireScene", SceneManager.GetActiveScene().name);
        var game = Object.FindObjectOfType<SolitaireSceneController>();
        var cards = game.fieldCardContainer.cards;
        // cards[3] starts closed, so the deal does not open every card.
        Assert.Equal(CardObject.State.Close, cards[3].state);

        // Tap an open card one above or below the draw card, else draw.
        for (int i = 0; i < 30 && game.CardSolvedCount < cards.Count; i++) {
            int current = game.drawController.currentNumber;
            // A card qualifies when its number differs from the draw card by 1 or by 12. For
            // example, current 1 accepts 2, and also 13 because |1 - 13| = 12.
            CardObject open = cards.FirstOrDefault(c => c.state == CardObject.State.Open && (Math.Abs(c.number - current) == 1 || Math.Abs(c.number - current) == 12));
            // Without a match, the loop taps draw slot Math.Min(5, drawCardLeft - 1): slot 5 with
            // 8 cards left, slot 2 with 3 left. It stops after 30 taps or once every card is
            // solved.
            Tap(open != null ? open.gameObject : game.drawController.GetTransformForSlot(Math.Min(5, game.drawController.drawCardLeft - 1)).gameObject);
        }
        Assert.Equal(cards.Count, game.CardSolvedCount);
        Assert.Contains("card_solved", Engine.Find("Overlay Canvas/WLevelComplete/summaryText").GetComponent<TMPro.TextMeshProUGUI>().text);

        // The map: the quarter of the energy bar is added there.
        int energy = SaveManager.playerData.energy;
        Run("call \"Overlay Canvas/WLevelComplete\" OnButtonClick map", "wait 3");
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
        // Energy is read on the summary and compared after the map loads. It rises by
        // GetMaxValue() / 4 in integer division, so a maximum of 30 adds 7.
        Assert.Equal(energy + Core.Instance.energyManager.GetMaxValue() / 4, SaveManager.playerData.energy);
    }

    [Fact]
    public void HoneyIsTradedForGemsAndRefusedBelow500()
    {
        OpenMiniGames();
        // 520 honey trades 500 for 5 gems and leaves 20. The second trade, at 20, is below 500 and
        // changes neither value.
        SaveManager.playerData.totalHoneyCollected = 520;
        int gems = SaveManager.playerData.totalGems;
        Run($"call {MiniGames} OnButtonClick honey", $"call {MiniGames} OnButtonClick trade", "wait 1");
        Assert.Equal(20, SaveManager.playerData.totalHoneyCollected);
        Assert.Equal(gems + 5, SaveManager.playerData.totalGems);

        Run($"call {MiniGames} OnButtonClick trade", "wait 1");
        Assert.Equal(20, SaveManager.playerData.totalHoneyCollected);
        Assert.Equal(gems + 5, SaveManager.playerData.totalGems);
    }

    [Fact]
    public void SquareMatch3ResultPutsTheMaterialsIntoStorage()
    {
        OpenMiniGames();
        Run($"call {MiniGames} OnButtonClick material", $"call {MiniGames} OnButtonClick play", "wait 3");
        Assert.Equal("Match3Scene", SceneManager.GetActiveScene().name);
        Assert.Equal("material_mode", Engine.Find("Match3SceneController/modeText").GetComponent<TMPro.TextMeshProUGUI>().text);
        Run("call Match3SceneController OnButtonClick info", "wait 1");
        Assert.NotNull(Engine.Find("Overlay Canvas/WBoosterInfo"));
        Run("call \"Overlay Canvas/WBoosterInfo\" OnButtonClick ok", "wait 1");

        // The board's result, as the kit hands it over.
        int lumber = Core.Instance.storageManager.GetItemCount(MaterialType.Lumber);
        // The result is shown directly with mat1 = 3, and lumber rises by 3, so the window credits
        // mat1 as lumber.
        Core.Instance.windowManager.ShowWindow("M3/WLevelComplete", new M3LevelCompleteData { mode = Match3Mode.Material, mat1 = 3, mat2 = 1, itemsMatched = 12, materialsCollected = 4 });
        Run("wait 1");
        Assert.Equal(lumber + 3, Core.Instance.storageManager.GetItemCount(MaterialType.Lumber));

        // Play again costs a ticket: refused without one, then taken.
        SaveManager.playerData.currentTicket = 0;
        // With 0 tickets, play again leaves WLevelComplete open. With 1 ticket, it spends the
        // ticket and the window closes.
        Run("call \"Overlay Canvas/WLevelComplete\" OnButtonClick \"play again\"", "wait 3");
        Assert.NotNull(Engine.Find("Overlay Canvas/WLevelComplete"));
        SaveManager.playerData.currentTicket = 1;
        Run("call \"Overlay Canvas/WLevelComplete\" OnButtonClick \"play again\"", "wait 3");
        Assert.Equal(0, SaveManager.playerData.currentTicket);
        Assert.Null(Engine.Find("Overlay Canvas/WLevelComplete"));
    }

    /// <summary>A tap on GO, as the host's tap gives it to the gesture above it.</summary>
    void Tap(GameObject go)
    {
        // The hit carries GO's own Collider2D while GetComponentInParent finds the gesture on GO
        // or a parent. The 1.5-second wait gives the tap's effects time before the next read.
        go.GetComponentInParent<TapGesture>().Tap(new TouchScript.Hit.HitData(new RaycastHit2D { collider = go.GetComponent<Collider2D>() }));
        Run("wait 1.5");
    }
}
