/*
 * Title menu whose Go and Exit buttons report their choice through onClick. With no handler set, a
 * click does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UITitleMenu : UIBase
    {
        public enum Click
        {
            GO,
            EXIT
        }

        public Action<Click> onClick { get; set; } = null;

        // OnClick
        public void OnGoBtnClick()
        {
            onClick?.Invoke(Click.GO);
        }

        // OnClick
        public void OnExitBtnClick()
        {
            onClick?.Invoke(Click.EXIT);
        }
    }
}
