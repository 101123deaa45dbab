/*
 * Holds this review screen's nine panels and creates them in field order. Delete runs in reverse,
 * so container.Delete clears its cards before bg is deleted. Every field must be assigned before
 * Create, because each is called without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewBMgr : UIMgr
    {
        public UIReviewBBG bg = null;
        public UIReviewBContainer container = null;
        public UIReviewBGuage guage = null;
        public UIReviewBMenu menu = null;
        public UIReviewBScore score = null;
        public UIReviewBWalkieTalky walkieTalky = null;
        public UIReviewBRecord record = null;
        public UIReviewBResult result = null;
        public UIReviewBExit exit = null;

        public override void Create()
        {
            bg.Create();
            container.Create();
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
            container.Delete();
            bg.Delete();
        }
    }
}
