/*
 * Turns the about menu's back and close button handlers into one onClick callback carrying a Click
 * value; with no listener assigned, presses do nothing.
 */
using System;

namespace Phonics
{
    /// <summary>
    /// UIMenuAbout.
    /// </summary>
    public class UIMenuAbout : UIBase
    {
        public enum Click
        {
            BACK,
            CLOSE
        }

        public Action<Click> onClick { get; set; }

        public void OnBackBtnClick()
        {
            onClick?.Invoke(Click.BACK);
        }

        public void OnCloseBtnClick()
        {
            onClick?.Invoke(Click.CLOSE);
        }
    }
}
