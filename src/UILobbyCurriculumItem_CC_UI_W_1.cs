/*
 * Lobby curriculum entry for a word item that builds its info text from the colored curriculum
 * label followed by the word's spelling. The spelling is read from one of two word tables, chosen
 * by the curriculum's category. Create passes the text to the base under the "Words" type and
 * keeps the word and curriculum data, and Delete clears them before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyCurriculumItem_CC_UI_W_1 : UILobbyCurriculumItem
    {
        public WordCCResData wordCCResData { get; private set; }
        public CurriculumInfo curriculumInfo { get; private set; }

        public void Create(Transform parent, int wordIndex, WordCCResData wordCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
        {
            string info = string.Empty;

            info = "<color=#FFDC51>" + curriculumInfo.GetDisplayLabel() + " </color>";

            // The category decides which table holds the spelling, since main words and sub words
            // sit in separate tables looked up by the same curriculum id. Any other category, or a
            // missing record, leaves only the colored label, and nothing trims the space inside
            // its tag. For example, a main word spelled "ship" gives the label tag directly
            // followed by "ship".
            CurriculumInfo.CTGRTYPE type = curriculumInfo.GetCategoryType();
            switch (type)
            {
                case CurriculumInfo.CTGRTYPE.MAINWORD:
                    {
                        MainWordResData mainWordResData = App.Inst.tableMgr.Find<MainWordResDataTable>().Find(curriculumInfo.id);
                        if (mainWordResData != null)
                        {
                            info += mainWordResData.GetSpell();
                        }
                    }
                    break;
                case CurriculumInfo.CTGRTYPE.SUBWORD:
                    {
                        SubWordResData subWordResData = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(curriculumInfo.id);
                        if (subWordResData != null)
                        {
                            info += subWordResData.GetSpell();
                        }
                    }
                    break;
            }

            Create(curriculumInfo.id, parent, curriculumInfo.index, wordIndex, "Words", info, gradeType);
            this.wordCCResData = wordCCResData;
            this.curriculumInfo = curriculumInfo;
        }

        public override void Delete()
        {
            curriculumInfo = null;
            wordCCResData = null;
            base.Delete();
        }

        public void OnClick()
        {
            this.onClick?.Invoke(this);
        }
    }
}
