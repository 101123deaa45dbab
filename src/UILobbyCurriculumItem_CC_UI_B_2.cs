/*
 * Lobby curriculum entry for a story item whose info text is just the curriculum's display label,
 * with no color tag or example words. Create passes it to the base under the "Story" type and
 * keeps the book and curriculum data, and Delete clears them before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyCurriculumItem_CC_UI_B_2 : UILobbyCurriculumItem
    {
        public BookCCResData bookCCResData { get; private set; }
        public CurriculumInfo curriculumInfo { get; private set; }

        public void Create(Transform parent, int bookIndex, BookCCResData bookCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
        {
            string info = curriculumInfo.GetDisplayLabel();

            Create(curriculumInfo.id, parent, curriculumInfo.index, bookIndex, "Story", info, gradeType);
            this.bookCCResData = bookCCResData;
            this.curriculumInfo = curriculumInfo;
        }

        public override void Delete()
        {
            curriculumInfo = null;
            bookCCResData = null;
            base.Delete();
        }

        public void OnClick()
        {
            this.onClick?.Invoke(this);
        }
    }
}
