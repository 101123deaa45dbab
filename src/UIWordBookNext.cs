/*
 * Next-button panel: OnNextBtnClick raises onClick with Click.NEXT when a listener is attached,
 * and nextBtn is only held as a field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookNext : UIBase
    {
        public enum Click
        {
            NEXT,
        }

        public System.Action<Click> onClick { get; set; }
        public UIWordBookPlaySoundToggle nextBtn;

        public void OnNextBtnClick()
        {
            onClick?.Invoke(Click.NEXT);
        }
    }
}
