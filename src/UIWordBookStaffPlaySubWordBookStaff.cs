/*
 * Drives a staff word and its translation together: SetProgress sends the same value to both, and
 * Clear destroys the letters of both. Create and Delete add nothing beyond the base.
 */
using DG.Tweening;
using SRF;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlaySubWordBookStaff : UIBase
  {
    public UIWordBookStaffPlayStaffWord word;
    public UIWordBookStaffPlayStaffTranslation translation;

    public override void Create()
    {
      base.Create();
    }

    public override void Delete()
    {
      base.Delete();
    }

    public void SetProgress(float progress)
    {
      this.word.SetProgress(progress);
      this.translation.SetProgress(progress);
    }

    public void Clear()
    {
      this.word.DeleteLetters();
      this.translation.DeleteLetters();
    }
  }
}
