/*
 * Sets the sprite and shows the Image only when a sprite is given, drawing it with the sprite's
 * own mesh.
 */
using DG.Tweening;
using SRF;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlaySubWordBookPictureImage : UIBase
  {
    public Image picture;
    
    public void SetPicture(Sprite sprite)
    {
      this.picture.sprite = sprite;
      this.picture.enabled = sprite != null;
      this.picture.useSpriteMesh = true;
    }
  }
}
