/*
 * Shows a translation string wrapped in a red rich-text color tag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookEightCutTranslation : UIBase {
    public Text text;

    public void SetTranslation(string translation) {
      text.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.red) + @">" + translation + @"</color>";
    }
  }
}
