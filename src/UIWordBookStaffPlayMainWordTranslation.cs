/*
 * Sets the staff-play translation label to the given plain text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookStaffPlayMainWordTranslation : UIBase {
    public Text translation;

    public void SetTranslation(string translation) {
      this.translation.text = translation;
    }
  }
}
