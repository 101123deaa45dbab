/*
 * Holds the title screen's six panels and creates them in field order. Delete runs in reverse, so
 * logIn is torn down first and world last. Each field must be assigned before Create, because none
 * is null-checked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UITitleMgr : UIMgr
    {
        public UITitleWorld world = null;
        public UITitleZalreRio zalreRio = null;
        public UITitleScroll scroll = null;
        public UITitleTitle title = null;
        public UITitleMenu menu = null;
        public UITitleLogIn logIn = null;

        public override void Create()
        {
            world.Create();
            zalreRio.Create();
            scroll.Create();
            title.Create();
            menu.Create();
            logIn.Create();
        }

        public override void Delete()
        {
            logIn.Delete();
            menu.Delete();
            title.Delete();
            scroll.Delete();
            zalreRio.Delete();
            world.Delete();
        }
    }
}
