/*
 * Result panel that shows a grade and its description and reports Exit or Again clicks through
 * onClick. SetGrade's parameters shadow the fields, which is why it assigns through this.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewBResult : UIBase
    {
        public enum Click
        {
            EXIT,
            AGAIN
        }

        public Text grade = null;
        public Text gradeDesc = null;

        public Action<Click> onClick { get; set; } = null;

        public void SetGrade(string grade, string gradeDesc)
        {
            this.grade.text = grade;
            this.gradeDesc.text = gradeDesc;
        }

        public void OnExitBtnClick()
        {
            onClick?.Invoke(Click.EXIT);
        }

        public void OnAgainBtnClick()
        {
            onClick?.Invoke(Click.AGAIN);
        }
    }
}
