/*
 * Title panel that refreshes its version label from the app config each time it is shown, before
 * the base show runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UITitleTitle : UIBase
    {
        public Text verTxt;

        public override void Show()
        {
            // 버전 표기
            verTxt.text = "ver " + App.Inst.dataMgr.config.cntt_version194;
            base.Show();
        }
    }
}
