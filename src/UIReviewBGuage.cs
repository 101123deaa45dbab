/*
 * Shows both energy bars and the remaining seconds. Ratios are clamped to 0–1, so a ratio of 1.4
 * fills a bar completely.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewBGuage : UIBase
    {
        public Image myEnergyBar;
        public Image enemyEnergyBar;
        public Text time;

        public void SetMyEnergy(float ratio)
        {
            myEnergyBar.fillAmount = Mathf.Clamp01(ratio);
        }

        public void SetEnemyEnergy(float ratio)
        {
            enemyEnergyBar.fillAmount = Mathf.Clamp01(ratio);
        }

        public void SetTime(int second)
        {
            // Pads to two digits: 5 shows as 05, while 123 stays 123.
            time.text = second.ToString("00");
        }
    }
}
