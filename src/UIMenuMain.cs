/*
 * Main menu panel that funnels each of its six button handlers into one onClick callback, tagging
 * the press with a Click value so a single listener can dispatch about, volume, message, log-out,
 * close and quit actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIMenuMain.
    /// </summary>
    public class UIMenuMain : UIBase
    {
        public enum Click
        {
            ABOUT,
            VOLUME,
            MESSAGE,
            LOG_OUT,
            CLOSE,
            QUIT
        }

        /// <summary>
        /// Null until a listener assigns it; the null-conditional invoke makes every button a no-op
        /// before then.
        /// </summary>
        public Action<Click> onClick { get; set; }

        public void OnAboutBtnClick()
        {
            onClick?.Invoke(Click.ABOUT);
        }

        public void OnVolumeBtnClick()
        {
            onClick?.Invoke(Click.VOLUME);
        }

        public void OnMessageBtnClick()
        {
            onClick?.Invoke(Click.MESSAGE);
        }

        public void OnLogOutBtnClick()
        {
            onClick?.Invoke(Click.LOG_OUT);
        }

        public void OnCloseBtnClick()
        {
            onClick?.Invoke(Click.CLOSE);
        }

        public void OnQuitBtnClick()
        {
            onClick?.Invoke(Click.QUIT);
        }
    }
}
