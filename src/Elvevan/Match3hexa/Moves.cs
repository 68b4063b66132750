/*
 * Maps each source tile id to its destination ids and the direction of each move, with None for
 * any pair that was never added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvevan.Match3hexa {
  public class Moves : Dictionary<int, Dictionary<int, Moves.Direction>> {

    public enum Direction { None, Atas, Bawah, KiriAtas, KananAtas, KiriBawah, KananBawah }

    public Moves() : base() {

    }

    public void AddMove(int from, int to, Direction direction) {
      if (!ContainsKey(from)) {
        Add(from, new Dictionary<int, Direction>());
      }

      this[from][to] = direction;
    }

    public Direction GetDirection(int from, int to) {
      // A missing from or to key throws inside the try, which the catch turns into None.
      try {
        return this[from][to];
      } catch {
        return Direction.None;
      }
    }
  }
}
