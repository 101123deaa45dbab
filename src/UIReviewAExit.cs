/*
 * Exit confirmation panel whose Yes and No buttons each report their choice through onClick. A
 * click does nothing when no handler is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewAExit : UIBase
    {
        public enum Click
        {
            YES,
            NO
        }

        public Action<Click> onClick { get; set; } = null;

        public void OnYesBtnClick()
        {
            onClick?.Invoke(Click.YES);
        }

        public void OnNoBtnClick()
        {
            onClick?.Invoke(Click.NO);
        }
    }
}
