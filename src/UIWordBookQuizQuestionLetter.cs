/*
 * Shows one question letter and sizes its rect to the text's preferred width and height so the row
 * can lay it out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookQuizQuestionLetter : MonoBehaviour {
    public Text letter;

    public void SetLetter(string letter) {
      this.letter.text = letter;
      (base.transform as RectTransform).sizeDelta = new Vector2(this.letter.preferredWidth, this.letter.preferredHeight);
    }
  }
}
