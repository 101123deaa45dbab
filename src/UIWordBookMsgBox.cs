/*
 * Message box with two layouts. SetMode shows either the listen-and-say root or the evaluate root,
 * and SetGrade shows at most one grade badge. Both Show overloads apply mode and grade before
 * calling UIBase.Show, so the content is already set when the box appears.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookMsgBox : UIBase
    {
        public enum Mode
        {
            LISTEN_AND_SAY, //따라말하기
            EVALUATE, //평가
        }

        /// <summary>
        /// INVALID, the enum's default value, turns on no badge.
        /// </summary>
        public enum Grade
        {
            INVALID,
            S,
            A,
            B,
            C,
            F,
        }

        public GameObject listenAndSayRoot;
        public GameObject evaluateRoot;
        public GameObject evaluateS;
        public GameObject evaluateA;
        public GameObject evaluateB;
        public GameObject evaluateC;
        public GameObject evaluateF;

        public virtual void Show(Mode mode, Grade grade)
        {
            SetMode(mode);
            SetGrade(grade);
            base.Show();
        }

        public virtual void Show(Mode mode, Grade grade, System.Action onFinished)
    	{
            SetMode(mode);
            SetGrade(grade);
    		base.Show(onFinished);
    	}

        /// <summary>
        /// Only the two defined modes change anything; any other value leaves both roots as they
        /// were.
        /// </summary>
        public void SetMode(Mode mode)
        {
            switch (mode)
            {
                case Mode.LISTEN_AND_SAY:
                    listenAndSayRoot.SetActive(true);
                    evaluateRoot.SetActive(false);
                    break;
                case Mode.EVALUATE:
                    listenAndSayRoot.SetActive(false);
                    evaluateRoot.SetActive(true);
                    break;
            }
        }

        public void SetGrade(Grade grade)
        {
            // All badges are hidden first so a previous grade never stays visible; the switch then
            // turns on only the requested one.
            evaluateS.SetActive(false);
            evaluateA.SetActive(false);
            evaluateB.SetActive(false);
            evaluateC.SetActive(false);
            evaluateF.SetActive(false);

            switch (grade)
            {
                case Grade.S:
                    evaluateS.SetActive(true);
                    break;
                case Grade.A:
                    evaluateA.SetActive(true);
                    break;
                case Grade.B:
                    evaluateB.SetActive(true);
                    break;
                case Grade.C:
                    evaluateC.SetActive(true);
                    break;
                case Grade.F:
                    evaluateF.SetActive(true);
                    break;
            }
        }
    }
}
