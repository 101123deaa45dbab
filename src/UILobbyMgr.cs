/*
 * Lobby screen root that creates its four parts in the order background, top menu, units and
 * curriculum list. It deletes them in the reverse order, so each part is torn down before the ones
 * created before it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyMgr : UIMgr
    {
        public UILobbyBG bg;
        public UILobbyTopMenu topMenu;
        public UILobbyUnits units;
        public UILobbyCurriculum curriculums;

        public override void Create()
        {
            bg.Create();
            topMenu.Create();
            units.Create();
            curriculums.Create();
        }

        public override void Delete()
        {
            curriculums.Delete();
            units.Delete();
            topMenu.Delete();
            bg.Delete();
        }
    }
}
