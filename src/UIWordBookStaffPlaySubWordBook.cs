/*
 * Groups a picture panel and a staff panel. Create runs the base first and then both children,
 * Delete tears the children down before the base, and Clear empties both without deleting them.
 */
using DG.Tweening;
using SRF;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlaySubWordBook : UIBase
  {
    public UIWordBookStaffPlaySubWordBookPicture picture;
    public UIWordBookStaffPlaySubWordBookStaff staff;

    public override void Create()
    {
      base.Create();
      this.picture.Create();
      this.staff.Create();
    }

    public override void Delete()
    {
      this.staff.Delete();
      this.picture.Delete();
      base.Delete();
    }

    public void Clear()
    {
      this.picture.Clear();
      this.staff.Clear();
    }
  }
}
