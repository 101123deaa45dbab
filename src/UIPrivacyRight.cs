/*
 * Privacy panel that fills in date, title and body text and then, across two frames, fits its
 * scroll content to the body; its only button, close, logs and reports through onClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIPrivacyRight.
    /// </summary>
    public class UIPrivacyRight : UIBase
    {
        public enum Click
        {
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

        public void OnCloseBtnClick()
        {
            Debug.Log("UIPrivacyRight.OnCloseBtnClick");
            onClick?.Invoke(Click.CLOSE);
        }

        /// <summary>
        /// Same two-frame pass as the message detail panel: one frame for text layout, then shift
        /// the text by half its width and minus half its height, a second frame, then size the
        /// content to the text and reset its position to zero.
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
