/*
 * Menu panel whose single exit button reports EXIT through onClick, if a handler is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewAMenu : UIBase
    {
        public enum Click
        {
            EXIT
        }

        public Action<Click> onClick { get; set; } = null;

        public void OnExitBtnClick()
        {
            onClick?.Invoke(Click.EXIT);
        }
    }
}
