/*
 * Shows one message's date, title and body, then lays out the scrollable body over the next two
 * frames; back and close presses are reported through onClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIMenuMEssageDetail.
    /// </summary>
    public class UIMenuMessageDetail : UIBase
    {
        public enum Click
        {
            BACK,
            CLOSE
        }

        public Action<Click> onClick { get; set; }

        public Text date;
        public Text title;
        public Text detail;
        public RectTransform detailContent;

        public void SetMessage(string date, string title, string detail)
        {
            this.date.text = date;
            this.title.text = title;
            this.detail.text = detail;
            StartCoroutine(Refresh());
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
        /// Each wait lets a frame pass so Unity can recompute the text's layout before it is read.
        /// The text is moved by half its width and minus half its height (400×1200 gives (200,
        /// -600)), then the content is sized to the text and its anchored position reset to zero.
        /// </summary>
        private IEnumerator Refresh()
        {
            yield return null;
            var rtDetail = detail.transform as RectTransform;
            rtDetail.anchoredPosition = new Vector2(rtDetail.rect.width * 0.5f, -rtDetail.sizeDelta.y * 0.5f);
            yield return null;
            detailContent.sizeDelta = new Vector2(rtDetail.rect.width, rtDetail.rect.height);
            detailContent.anchoredPosition = Vector2.zero;
        }
    }
}
