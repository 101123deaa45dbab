/*
 * Wraps one picture image, creating it after the base and deleting it before; Clear removes the
 * sprite, which also hides the image.
 */
using DG.Tweening;
using SRF;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlaySubWordBookPicture : UIBase
  {
    public UIWordBookStaffPlaySubWordBookPictureImage pictureImage;

    public override void Create()
    {
      base.Create();
      this.pictureImage.Create();
    }

    public override void Delete()
    {
      this.pictureImage.Delete();
      base.Delete();
    }

    public void Clear()
    {
      this.pictureImage.SetPicture(null);
    }
  }
}
