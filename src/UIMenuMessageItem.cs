/*
 * Shows one message row. Create stores its id, date, title and detail, names the object by id,
 * parents it and fills the texts. Delete clears all of that and unparents it, leaving the
 * GameObject alive so it can be filled again. OnClick hands the item to the onClick callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIMenuMessageItem : MonoBehaviour
    {
        public string id { get; private set; } = string.Empty;
        public string date { get; private set; } = string.Empty;
        public string title { get; private set; } = string.Empty;
        public string detail { get; private set; } = string.Empty;
        public Text dateText;
        public Text titleText;

        public Action<UIMenuMessageItem> onClick { get; set; }

        public void Create(Transform parent, string id, string date, string title, string detail)
        {
            this.id = id;
            this.date = date;
            this.title = title;
            this.detail = detail;

            gameObject.name = id;
            // Passing false keeps the local layout values, so the row takes its position from the
            // new parent.
            transform.SetParent(parent, false);

            this.dateText.text = this.date;
            this.titleText.text = this.title;
        }

        public void Delete()
        {
            this.titleText.text = string.Empty;
            this.dateText.text = string.Empty;

            // Detaches the row without destroying it.
            transform.SetParent(null);
            gameObject.name = string.Empty;

            this.detail = string.Empty;
            this.title = string.Empty;
            this.date = string.Empty;
            this.id = string.Empty;
        }

        public void OnClick()
        {
            // Does nothing when no callback is set.
            this.onClick?.Invoke(this);
        }
    }
}
