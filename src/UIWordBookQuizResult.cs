/*
 * Fills the quiz result view with the word's picture, drawn with the sprite mesh, plus the word
 * and its translation text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookQuizResult : UIBase {
    public Image picture;
    public Text word;
    public Text translation;

    public void SetInfo(Sprite sprite, string word, string translation) {
      picture.sprite = sprite;
      picture.useSpriteMesh = true;
      this.word.text = word;
      this.translation.text = translation;
    }
  }
}
