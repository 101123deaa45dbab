/*
 * Holds the review screen's ten panels and creates them in the order of its fields. Delete tears
 * them down in the opposite order, so exit goes first and bg last, and arrows.Delete clears any
 * live arrows before smoke and bg are deleted. Every field must be assigned before Create, because
 * each one is called without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewAMgr_old_20210800 : UIMgr
    {
        public UIReviewABG bg = null;
        public UIReviewASmoke smoke = null;
        public UIReviewAArrows arrows = null;
        public UIReviewAGuage guage = null;
        public UIReviewAMenu menu = null;
        public UIReviewAScore score = null;
        public UIReviewAWalkieTalky walkieTalky = null;
        public UIReviewARecord record = null;
        public UIReviewAResult result = null;
        public UIReviewAExit exit = null;

        public override void Create()
        {
            bg.Create();
            smoke.Create();
            arrows.Create();
            guage.Create();
            menu.Create();
            score.Create();
            walkieTalky.Create();
            record.Create();
            result.Create();
            exit.Create();
        }

        public override void Delete()
        {
            exit.Delete();
            result.Delete();
            record.Delete();
            walkieTalky.Delete();
            score.Delete();
            menu.Delete();
            guage.Delete();
            arrows.Delete();
            smoke.Delete();
            bg.Delete();
        }
    }
}
