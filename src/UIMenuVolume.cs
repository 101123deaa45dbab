/*
 * Volume menu that mirrors the global AudioListener volume on a 0–100 scrollbar and percent label,
 * writes slider changes back to the listener and onVolume, and reports back and close through
 * onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIMenuVolume.
    /// </summary>
    public class UIMenuVolume : UIBase
    {
        public enum Click
        {
            BACK,
            CLOSE
        }

        public Action<Click> onClick { get; set; }
        public Action<float> onVolume { get; set; }

        public Text volume;
        public Scrollbar scrollBar;

        public override void Create()
        {
            base.Create();

            // 101 steps (0 to 100) make the bar snap to whole percent.
            scrollBar.numberOfSteps = 101;
            // Truncates rather than rounds: a listener volume of 0.456 shows as 45%.
            SetVolume((int)(AudioListener.volume * 100.0f));
        }

        public void SetVolume(int volume)
        {
            float v = volume / 100.0f;
            this.volume.text = string.Format("{0}%",volume);
            scrollBar.value = v;
        }

        public void OnBackBtnClick()
        {
            onClick?.Invoke(Click.BACK);
        }

        public void OnCloseBtnClick()
        {
            onClick?.Invoke(Click.CLOSE);
        }

        /// <summary>
        /// Reads the bar rather than a stored value, so label, listener volume and onVolume all
        /// take the same 0–1 value; 0.37 shows 37%.
        /// </summary>
        public void OnVolume()
        {
            volume.text = string.Format("{0}%", (int)(scrollBar.value*100.0f));
            AudioListener.volume = scrollBar.value;
            onVolume?.Invoke(scrollBar.value);
        }
    }
}
