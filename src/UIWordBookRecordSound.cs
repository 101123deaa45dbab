/*
 * Record-sound panel: OnRecordSoundBtnClick raises onClick with Click.RECORD_SOUND when a listener
 * is attached, and recordSoundBtn is only held as a field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookRecordSound : UIBase
    {
        public enum Click
        {
            RECORD_SOUND,
        }

        public System.Action<Click> onClick { get; set; }
        public UIWordBookPlaySoundToggle recordSoundBtn;

        public void OnRecordSoundBtnClick()
        {
            onClick?.Invoke(Click.RECORD_SOUND);
        }

    }
}
