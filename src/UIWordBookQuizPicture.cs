/*
 * Shows the quiz picture and forwards a click on it to onClick as CLICK; SetPicture makes the
 * image use the sprite's own mesh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookQuizPicture : UIBase {
    public enum Click {
      CLICK,
    }

    public Image picture;

    public Action<Click> onClick { get; set; }

    public void SetPicture(Sprite sprite) {
      picture.sprite = sprite;
      picture.useSpriteMesh = true;
    }

    public void OnPictureClick() {
      onClick?.Invoke(Click.CLICK);
    }
  }
}
