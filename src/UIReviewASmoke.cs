/*
 * Drifts each smoke image to the right at moveSpeed per second while the panel is shown, and wraps
 * it back to the left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewASmoke : UIBase
    {
        public List<RectTransform> smokes = null;

        public float moveSpeed = 20f;

        private void Update()
        {
            if (IsShow() == false)
            {
                return;
            }

            foreach (var x in smokes)
            {
                if (x.anchoredPosition.x < Screen.width * 1.5f)
                {
                    x.anchoredPosition += new Vector2(moveSpeed * Time.deltaTime, 0f);
                }
                else
                {
                    // Past 1.5 screen widths (x 2880 on a 1920-pixel screen), the image moves to
                    // one image width left of the origin, and y is reset to 0.
                    x.anchoredPosition = new Vector2(-x.sizeDelta.x, 0f);
                }
            }
        }
    }
}
