/*
 * Lobby curriculum entry for a story item that builds one line of info text and passes it to the
 * base Create under the "Story" type. The text is the curriculum label inside a rich-text color
 * tag, followed by the book's example words. The book and curriculum data are kept for click
 * handlers, and Delete clears them before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyCurriculumItem_CC_UI_B_1 : UILobbyCurriculumItem
    {
        public BookCCResData bookCCResData { get; private set; }
        public CurriculumInfo curriculumInfo { get; private set; }

        public void Create(Transform parent, int bookIndex, BookCCResData bookCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
        {
            string info = string.Empty;

            info = "<color=#FFDC51>" + curriculumInfo.GetDisplayLabel() + " </color>";

            {
                // The book record is looked up by curriculum id, and if there is none only the
                // colored label is shown. For example, with example words "cat" and "hat" the loop
                // appends "cat hat ", and Trim then drops the trailing space.
                BookResData bookResData = App.Inst.tableMgr.Find<BookResDataTable>().Find(curriculumInfo.id);
                if (bookResData != null)
                {
                    foreach (string example in bookResData.GetExampleWords())
                    {
                        info += example + " ";
                    }

                    if (!string.IsNullOrEmpty(info))
                    {
                        info = info.Trim();
                    }
                }
            }

            Create(curriculumInfo.id, parent, curriculumInfo.index, bookIndex, "Story", info, gradeType);
            // The properties are set only after the base Create has run, so they are null while
            // that call runs.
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
