/*
 * Message list menu: AddMenuMessageItem instantiates one row per message under the content root
 * and tracks it, ClearMenuMessageItems tears all rows down, and back, close and row presses all
 * surface through one onClick callback whose second argument is the pressed row, or null for back
 * and close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.EventSystems.EventTrigger;

namespace Phonics
{
    /// <summary>
    /// UIMenuMessage.
    /// </summary>
    public class UIMenuMessage : UIBase
    {
        public enum Click
        {
            BACK,
            CLOSE,
            DETAIL
        }

        public Action<Click, UIMenuMessageItem> onClick { get; set; }

        public UnityEngine.Object menuMessageItemPrefab;
        public GameObject menuMessageItemContentRoot;

        private List<UIMenuMessageItem> _menuMessageItems = new List<UIMenuMessageItem>();

        /// <summary>
        /// The row's callback is wired to OnDetailBtnClick before Create, so the row reports DETAIL
        /// with itself through this menu.
        /// </summary>
        public UIMenuMessageItem AddMenuMessageItem(string id, string date, string title, string detail)
        {
            UIMenuMessageItem mmi = (Instantiate(menuMessageItemPrefab) as GameObject).GetComponent<UIMenuMessageItem>();
            mmi.onClick = OnDetailBtnClick;
            mmi.Create(menuMessageItemContentRoot.transform, id, date, title, detail);
            _menuMessageItems.Add(mmi);
            return mmi;
        }

        /// <summary>
        /// Unhooks each row's callback before destroying it, since Destroy only takes effect at the
        /// end of the frame, then empties the list so later adds start fresh.
        /// </summary>
        public void ClearMenuMessageItems()
        {
            foreach (UIMenuMessageItem mmi in _menuMessageItems)
            {
                mmi.Delete();
                mmi.onClick = null;
                Destroy(mmi.gameObject);
            }
            _menuMessageItems.Clear();
        }

        public void OnBackBtnClick()
        {
            onClick?.Invoke(Click.BACK, null);
        }

        public void OnCloseBtnClick()
        {
            onClick?.Invoke(Click.CLOSE, null);
        }

        private void OnDetailBtnClick(UIMenuMessageItem menuMessateItem)
        {
            onClick?.Invoke(Click.DETAIL, menuMessateItem);
        }
    }
}
