/*
 * Displays one letter as a white main text over a black shadow text, sizes its rect to the main
 * text's preferred size, and recolors the main text for numbered effect codes. The row that places
 * it reads back its id, letter and scaled size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookEightCutLetter : UIBase {
    public Text letter;
    public Text shadow;

    private int _id = -1;
    private string _letter = string.Empty;

    public int GetId() {
      return _id;
    }

    public void SetId(int id) {
      _id = id;
    }

    public float GetScale() {
      // Reads only the x component; SetScale always writes a uniform scale, so x stands for all
      // axes.
      return base.transform.localScale.x;
    }

    public void SetScale(float scale) {
      base.transform.localScale = Vector3.one * scale;
    }

    public Vector2 GetAnchoredPosition() {
      return (base.transform as RectTransform).anchoredPosition;
    }

    public void SetAnchoredPosition(Vector2 position) {
      (base.transform as RectTransform).anchoredPosition = position;
    }

    public string GetLetter() {
      return _letter;
    }

    public void SetLetter(string letter) {
      _letter = letter;
      // ToHtmlStringRGBA returns hex digits without '#', hence the prefix in the tag. After both
      // texts are set, the rect is sized to the main text's preferred width and height.
      this.letter.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.white) + @">" + letter + @"</color>";
      shadow.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.black) + @">" + letter + @"</color>";
      (base.transform as RectTransform).sizeDelta = new Vector2(this.letter.preferredWidth, this.letter.preferredHeight);
    }

    /// <summary>
    /// Codes "1" and "2" both give red, and "0" and "3" use fixed hex colors. Null, empty or any
    /// other code leaves the text as it was. Each handled code re-sets the shadow to black.
    /// </summary>
    public void SetEffect(string effectType) {
      if (string.IsNullOrEmpty(effectType)) {
        return;
      }

      if (effectType.Equals("0")) {
        letter.text = @"<color=#466DAE>" + _letter + @"</color>";
        shadow.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.black) + @">" + _letter + @"</color>";
      } else if (effectType.Equals("1")) {
        letter.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.red) + @">" + _letter + @"</color>";
        shadow.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.black) + @">" + _letter + @"</color>";
      } else if (effectType.Equals("2")) {
        letter.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.red) + @">" + _letter + @"</color>";
        shadow.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.black) + @">" + _letter + @"</color>";
      } else if (effectType.Equals("3")) {
        letter.text = @"<color=#FFDC51>" + _letter + @"</color>";
        shadow.text = @"<color=#" + ColorUtility.ToHtmlStringRGBA(Color.black) + @">" + _letter + @"</color>";
      }
    }

    public Vector2 GetLetterSize() {
      // Local size times scale, e.g. sizeDelta (50, 80) at scale 0.5 gives (25, 40).
      return (base.transform as RectTransform).sizeDelta * GetScale();
    }
  }
}
