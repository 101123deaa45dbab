/*
 * Dialog showing a description and a message with yes, no and OK buttons; whichever is pressed is
 * passed to onClick together with the id given to SetMessage, so one listener can tell dialogs
 * apart.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIMessageBox.
    /// </summary>
    public class UIMessageBox : UIBase
    {
        public enum Click
        {
            YES,
            NO,
            OK
        }

        public Action<Click, string> onClick { get; set; }

        public Text desc;
        public Text message;

        /// <summary>
        /// Kept after the texts are set so each button press can echo it back.
        /// </summary>
        private string _id = string.Empty;

        public void SetMessage(string id, string desc, string message)
        {
            _id = id;
            this.desc.text = desc;
            this.message.text = message;
        }

        public void OnYesBtnClick()
        {
            onClick?.Invoke(Click.YES, _id);
        }

        public void OnNoBtnClick()
        {
            onClick?.Invoke(Click.NO, _id);
        }

        public void OnOkBtnClick()
        {
            onClick?.Invoke(Click.OK, _id);
        }
    }
}
