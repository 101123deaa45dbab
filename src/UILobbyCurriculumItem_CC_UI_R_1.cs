/*
 * Lobby curriculum entry for a review item whose info text is the title of the unit the review
 * belongs to. Create passes it to the base under the "Review" type and keeps the review and
 * curriculum data, and Delete clears them before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyCurriculumItem_CC_UI_R_1 : UILobbyCurriculumItem
    {
        public ReviewCCResData reviewCCResData { get; private set; }
        public CurriculumInfo curriculumInfo { get; private set; }

        public void Create(Transform parent, int reviewIndex, ReviewCCResData reviewCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
        {
            string info = string.Empty;

            {
                // Two lookups are chained: the review record gives a unit id, and that unit's
                // title becomes the info text. If either record is missing, the info stays empty
                // and the item still gets created.
                ReviewResData reviewResData = App.Inst.tableMgr.Find<ReviewResDataTable>().Find(curriculumInfo.id);
                if (reviewResData != null)
                {
                    UnitResData unitResData = App.Inst.tableMgr.Find<UnitResDataTable>().Find(reviewResData.GetUnitId());
                    if (unitResData != null)
                    {
                        info = unitResData.GetTitle();
                    }
                }
            }

            Create(curriculumInfo.id, parent, curriculumInfo.index, reviewIndex, "Review", info, gradeType);
            // The data is stored after the base Create, in the same order as the other curriculum
            // items.
            this.reviewCCResData = reviewCCResData;
            this.curriculumInfo = curriculumInfo;
        }

        public override void Delete()
        {
            curriculumInfo = null;
            reviewCCResData = null;
            base.Delete();
        }

        public void OnClick()
        {
            this.onClick?.Invoke(this);
        }
    }
}
