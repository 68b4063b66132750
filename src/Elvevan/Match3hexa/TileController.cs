/*
 * Drives one tile's visuals: a sprite on child "isi" shows its color, child "arrow_container"
 * shows a move direction, and Animator states play highlight, idle and removal.
 */
using UnityEngine;

namespace Elvevan.Match3hexa {
  public class TileController : MonoBehaviour {
    public Sprite[] availableSprites;

    /// <summary>
    /// -1 means no color, and it clears the sprite.
    /// </summary>
    private int tileColor = -1;

    public void SetTileColor(int tileColor) {
      this.tileColor = tileColor;

      if (tileColor != -1) {
        // Other values index availableSprites, so they must lie between 0 and Length-1.
        transform.Find("isi").GetComponent<SpriteRenderer>().sprite = availableSprites[tileColor];
      } else {
        transform.Find("isi").GetComponent<SpriteRenderer>().sprite = null;
      }
    }

    public int GetTileColor() {
      return tileColor;
    }

    public void AnimateHighlight() {
      GetComponent<Animator>().Play("Highlight");
    }

    public void setDirection(Moves.Direction direction) {
      if(direction == Moves.Direction.None) {
        transform.Find("arrow_container").transform.gameObject.SetActive(false);
        return;
      }
      // Each of the six directions is 60 degrees from the next, starting at 30.
      float rotZ = 0f;
      switch (direction) {
        case Moves.Direction.KananAtas:
          rotZ = 30f; break;
        case Moves.Direction.Atas:
          rotZ = 90f; break;
        case Moves.Direction.KiriAtas:
          rotZ = 150f; break;
        case Moves.Direction.KiriBawah:
          rotZ = 210f; break;
        case Moves.Direction.Bawah:
          rotZ = 270f; break;
        case Moves.Direction.KananBawah:
          rotZ = 330f; break;
      }

      transform.Find("arrow_container").transform.gameObject.SetActive(true);
      // This sets world rotation, so any rotation on the parent is replaced.
      transform.Find("arrow_container").transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));
    }

    public void AnimateIdle() {
      GetComponent<Animator>().Play("Idle");
    }

    public void AnimateHancur() {
      // The color is cleared before the animation, so GetTileColor reports -1 while the sprite is
      // still visible.
      tileColor = -1;
      GetComponent<Animator>().Play("Hancur");
    }
    public void Bunuh() {
      Destroy(gameObject);
    }
  }
}
