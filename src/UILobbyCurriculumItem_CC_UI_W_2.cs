/*
 * Lobby curriculum entry for a word item whose info text is just the curriculum's display label.
 * Create passes it to the base under the "Words" type and keeps the word and curriculum data, and
 * Delete clears them before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyCurriculumItem_CC_UI_W_2 : UILobbyCurriculumItem
    {
        public WordCCResData wordCCResData { get; private set; }
        public CurriculumInfo curriculumInfo { get; private set; }

        public void Create(Transform parent, int wordIndex, WordCCResData wordCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
        {
            string info = curriculumInfo.GetDisplayLabel();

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
