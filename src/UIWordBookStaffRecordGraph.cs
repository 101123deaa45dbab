/*
 * Recording view holding the played-sound graph, the recorded-sound graph and the word shown with
 * them. Clear wipes the graphs' audio info and the word's letters, and the play and record buttons
 * report through onClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIWordBookStaffRecordGraph.
    /// </summary>
    public class UIWordBookStaffRecordGraph : UIBase
    {
        public enum Click
        {
            PLAY_SOUND,
            RECORD_SOUND
        }

        public Action<Click> onClick { get; set; }

        public UIWordBookStaffRecordPlaySoundGraph playSoundGraph;
        public UIWordBookStaffRecordRecordSoundGraph recordSoundGraph;
        public UIWordBookStaffRecordGraphWord word;

        public Toggle playBtn;
        public Toggle recordBtn;

        private List<UIWordBookStaffRecordGraphWord> _words = new List<UIWordBookStaffRecordGraphWord>();

        /// <summary>
        /// The recorded sound has two data sets, spectrum and wave, and both are cleared; the
        /// played sound has one.
        /// </summary>
        public void Clear()
        {
            playSoundGraph.ClearAudioInfo();
            recordSoundGraph.ClearSpectrumAudioInfo();
            recordSoundGraph.ClearWaveAudioInfo();
            word.DeleteLetters();
        }

        public void OnPlaySoundBtnClick()
        {
            onClick?.Invoke(Click.PLAY_SOUND);
        }

        public void OnRecordSoundBtnClick()
        {
            onClick?.Invoke(Click.RECORD_SOUND);
        }
    }
}
