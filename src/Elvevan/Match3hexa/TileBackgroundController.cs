/*
 * Gives the Inspector a place to assign background sprites for tile positions, along with an enum
 * naming those positions for setSprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvevan.Match3hexa {
  public class TileBackgroundController : MonoBehaviour {
    /// <summary>
    /// Values run from 0 in the order declared.
    /// </summary>
    public enum SpriteNames {
      KiriAtas,
      AtasGenap,
      AtasGanjil,
      KananAtas,
      Kiri,
      Kanan,
      KiriBawah,
      BawahGenap,
      BawahGanjil,
      KananBawah,
      Biasa1,
      Biasa2,
      Biasa3
    }


    public Sprite spriteKiriAtas;
    public Sprite spriteAtasGanjil;
    public Sprite spriteAtasGenap;
    public Sprite spriteKiri;
    public Sprite spriteBiasa1;
    public Sprite spriteBiasa2;
    public Sprite spriteBiasa3;
    public Sprite spriteTengah;

    public void setSprite(SpriteNames posisi) {

    }
  }
}
