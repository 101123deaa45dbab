/*
 * Creates the base view and then its play panel, and deletes them in reverse order.
 */
using UnityEngine;

namespace Phonics {
  public class UIWordBookStaffPlayMainWord : UIBase {
    public UIWordBookStaffPlayMainWordPlay play;

    public override void Create() {
      base.Create();
      play.Create();
    }

    public override void Delete() {
      play.Delete();
      base.Delete();
    }
  }
}
