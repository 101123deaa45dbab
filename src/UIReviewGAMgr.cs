/*
 * Review game screen root that creates background, menu, result and exit panels in that order. It
 * deletes them in the reverse order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewGAMgr : UIMgr
    {
        public UIReviewABG bg;
        public UIReviewAMenu menu;
        public UIReviewAResult result;
        public UIReviewAExit exit;

        public override void Create()
        {
            bg.Create();
            menu.Create();
            result.Create();
            exit.Create();
        }

        public override void Delete()
        {
            exit.Delete();
            result.Delete();
            menu.Delete();
            bg.Delete();
        }
    }
}
