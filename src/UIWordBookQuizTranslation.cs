/*
 * Sets the quiz translation label to the given plain text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookQuizTranslation : MonoBehaviour {
    public Text translation;

    public void SetTranslation(string translation) {
      this.translation.text = translation;
    }
  }
}
