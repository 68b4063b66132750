/*
 * Tests of the Onet board game. StartOnet loads the scene, clicks through its dialogue, and keeps
 * the OnetGameController; the Board property reads that controller's private board field by
 * reflection. One test removes the board's first possible move by tapping both cards and checks a
 * route length on a 4×4 path. The other test checks that TryMatch refuses unequal or unjoinable
 * pairs and leaves their contents as they were.
 */
using System.Linq;
using System.Reflection;
using Elvevan.HM4.Onet;
using Elvevan.Onet;
using UnityEngine;
using Xunit;

public class OnetTests : GameTest
{
    OnetGameController game;

    /// <summary>
    /// The field is looked up on every use. If it is absent, GetField returns null and the GetValue
    /// call throws.
    /// </summary>
    Board Board => (Board)typeof(OnetGameController).GetField("board", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);

    void StartOnet()
    {
        MakeProfile("Anna");
        LoadScene(SceneID.OnetScene);
        // Its tutorial first: no tap is taken while the dialogue shows.
        for (int i = 0; i < 20 && Core.Instance.dialogueManager.IsShowing; i++) Run("call \"Overlay Canvas/DialogueManager\" OnButtonClick button1");
        game = Engine.Find("OnetGameDataController").GetComponent<OnetGameController>();
        Assert.True(game.IsGameReady);
    }

    void TapPair(int a, int b)
    {
        Run($"tap OnetGameDataController/slotsContainer/card_{a}", $"tap OnetGameDataController/slotsContainer/card_{b}", "wait 1");
    }

    [Fact]
    public void JoinedEqualPairIsRemoved()
    {
        StartOnet();
        // Tapping the two ends of the first possible move must destroy 2 cards and change the
        // content of both slots.
        Move move = Board.GetFirstPossibleMove();
        int content = Board.GetContent(move.originId);
        TapPair(move.originId, move.targetId);
        Assert.Equal(2, game.TotalCardsDestroyedCount);
        Assert.NotEqual(content, Board.GetContent(move.originId));
        Assert.NotEqual(content, Board.GetContent(move.targetId));

        // The only way in two turns is longer than one with more turns that reaches its slots first.
        Path path = BoardReader.GeneratePath(4, 4);
        // On a 4×4 path, cards 1, 2, 3, 7, 9, 11 and 15 are made unchainable. The route from 1 to
        // 15 within TurnsLimit must then have 7 entries.
        foreach (int card in new[] { 1, 2, 3, 7, 9, 11, 15 }) path.SetChainable(card, false);
        Assert.Equal(7, Path.GetRoute(1, 15, path, Board.TurnsLimit).Length);
    }

    [Fact]
    public void PairsThatCannotBeJoinedAreRefused()
    {
        StartOnet();
        // Only contents from 0 to 999 are kept as candidate cards; every other value is dropped.
        var contents = Board.GetContentsCopy().Where(p => p.Value >= 0 && p.Value < 1000).ToDictionary(p => p.Key, p => p.Value);
        int a = contents.Keys.First();
        int other = contents.Keys.First(k => contents[k] != contents[a]);
        Assert.Empty(game.TryMatch(a, other));
        // This finds the first equal pair with no route. If no such pair exists, default is
        // returned and the second refusal check is skipped.
        var blocked = contents.Keys.SelectMany(x => contents.Keys.Where(y => x < y && contents[x] == contents[y] && Board.GetRoute(x, y).Length == 0).Select(y => (x, y))).FirstOrDefault();
        if (blocked != default) Assert.Empty(game.TryMatch(blocked.x, blocked.y));
        Assert.Equal(contents[a], Board.GetContent(a));
        Assert.Equal(contents[other], Board.GetContent(other));
    }
}
