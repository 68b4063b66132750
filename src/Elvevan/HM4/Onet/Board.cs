/*
 * Keeps a board's tiles as a map from slot id to tile type, fills it in pairs from the slot
 * layout, and passes movement and blocking queries to a shared Path. Moves are found by testing
 * each pair of equal contents for a route within the turn limit. Shuffle returns a rearranged copy
 * and leaves the board unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvevan.HM4.Onet {
  public class Board {
    private Dictionary<int, int> slotTypes;
    private Path path;
    private int variation;
    /// <summary>
    /// Only occupied slots have an entry; GetContent reports a missing key as -1.
    /// </summary>
    private Dictionary<int, int> contents;
    private int turnsLimit;

    public Board(Dictionary<int, int> slotTypes, Path path, int variation) {
      contents = new Dictionary<int, int>();
      turnsLimit = 2; // batas belokan

      this.slotTypes = slotTypes;
      this.variation = variation;
      this.path = path;
      // InitializeContents reads this.variation, so that field must be set before this call.
      contents = InitializeContents(variation, slotTypes);
    }

    public int TurnsLimit {
      get {
        return turnsLimit;
      }
    }

    /// <summary>
    /// Passing -1 clears a slot; since an empty slot already reads -1, clearing one returns at the
    /// equality check.
    /// </summary>
    public void SetContent(int id, int content) {
      int board_content = GetContent(id);
      if (content == board_content) {
        return;
      }

      if (content == -1) { // remove content

        if (!contents.ContainsKey(id)) {
          throw new System.Exception("Onet remove content : Board has no content for id : " + id);
        }

        contents.Remove(id);
      }
      else {
        contents[id] = content;
      }
    }

    public void RemoveContent(int id) {
      SetContent(id, -1);
    }

    public int GetContent(int id) {
      if (!contents.ContainsKey(id)) return -1;
      return contents[id];
    }

    public int GetBoardSize() {
      return slotTypes.Count;
    }

    public Dictionary<int, int> GetContentsCopy() {
      Dictionary<int, int> copy = new Dictionary<int, int>();

      foreach (var iter in contents) {
        copy[iter.Key] = iter.Value;
      }

      return copy;
    }

    public Path GetPath() {
      return path;
    }

    public int GetDirection(int originId, Direction direction) {
      return path.Get(originId, direction);
    }

    public void SetChainable(int id, bool state) {
      path.SetChainable(id, state);
    }

    public bool IsChainable(int id) {
      return path.IsChainable(id);
    }

    public void SetBlock(int id, bool state) {
      path.SetBlock(id, state);
    }

    public bool IsSlotBlocking(int id) {
      return path.IsSlotBlocking(id);
    }

    public Direction[] GetRoute(int originId, int targetId) {
      return Path.GetRoute(originId, targetId, path, turnsLimit);
    }

    /// <summary>
    /// Reads slotTypes by index from 0 to Count-1, so those ids must all be keys. Each two
    /// consecutive type-1 slots get the same value, and the values cycle through the variations:
    /// with variation 2 and six such slots the contents are 0, 0, 1, 1, 0, 0.
    /// </summary>
    private Dictionary<int, int> InitializeContents(int variation, Dictionary<int, int> slotTypes) {
      Dictionary<int, int> contents = new Dictionary<int, int>();

      int content = 0;
      int previousContent = 1;

      for (int i = 0; i < slotTypes.Count; i++) {
        if (slotTypes[i] == 1) {
          contents[i] = content;

          if (previousContent == 1) {
            previousContent = 2;
          } else {
            previousContent = 1;
            content += 1;
          }

          if (content >= this.variation) {
            content = 0;
          }
        }
      }

      return contents;
    }

    // static function :
    public static Move GetFirstPossibleMove(Dictionary<int, int> contents, Path path, int turnsLimit) {
      // Pairs are tried in key order, so this returns the first connectable pair in that order,
      // not a best move. An empty route means no connection, and null means no pair can be
      // cleared.
      int[] contentsIds = new List<int>(contents.Keys).ToArray();

      for (int i = 0; i < contentsIds.Length - 1; i++) {
        for (int j = i + 1; j < contentsIds.Length; j++) {
          int id1 = contentsIds[i];
          int id2 = contentsIds[j];

          if (contents[id1] == contents[id2]) {
            Direction[] route = Path.GetRoute(id1, id2, path, turnsLimit);

            if (route.Length > 0) {
              return new Move(id1, id2, route);
            }
          }
        }
      }

      return null;
    }

    // instance method :
    public Move GetFirstPossibleMove() {
      return GetFirstPossibleMove(contents, path, turnsLimit);
    }

    /// <summary>
    /// Swaps each position with a random one in a copy, so the same contents, and therefore every
    /// pair, remain but sit in new positions.
    /// </summary>
    public static Dictionary<int, int> Shuffle(Dictionary<int, int> contents, int cycle = 1) {
      Dictionary<int, int> result = new Dictionary<int, int>(contents);

      int[] ids = new List<int>(result.Keys).ToArray();
      System.Random rand = new System.Random();

      for (int i = 0; i < ids.Length; i++) {
        int randomIndex = rand.Next(ids.Length);
        int id = ids[i];
        int randomId = ids[randomIndex];

        int tempContent = result[id];
        result[id] = result[randomId];
        result[randomId] = tempContent;
      }

      return result;
    }
  }
}
