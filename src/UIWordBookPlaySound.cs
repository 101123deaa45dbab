/*
 * Play-sound panel: OnPlaySoundBtnClick raises onClick with Click.PLAY_SOUND when a listener is
 * attached, and playSoundBtn is only held as a field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookPlaySound : UIBase
    {
        public enum Click
        {
            PLAY_SOUND,
        }

        public System.Action<Click> onClick { get; set; }
        public UIWordBookPlaySoundToggle playSoundBtn;

        public void OnPlaySoundBtnClick()
        {
            onClick?.Invoke(Click.PLAY_SOUND);
        }

    }
}
