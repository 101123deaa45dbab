/*
 * Keeps a scrollable list of sentence rows built from BookResData and turns their clicks into a
 * single onClick event. AddItem instantiates the row prefab under the scroll content and points
 * the row's letter and sentence callbacks at this class. A letter click then arrives as
 * PLAY_LETTER with the trimmed letter, and a sentence click as PLAY_SENTENCE with the row's index
 * as a string. GetItem walks the rows in order and scrolls the content to follow them, and
 * ClearItems destroys every row and empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookBookPlay : UIBase
    {
        public System.Action<Click, string> onClick { get; set; }
    	public ScrollRect scrollRect;
        public Object bookPlayPrefab;

        private List<UIWordBookBookPlayItem> _items = new List<UIWordBookBookPlayItem>();

        public enum Click
        {
            PLAY_SENTENCE,
            PLAY_LETTER,
        }
       	/// <summary>
       	/// Lazy iterator: before yielding row i it moves the content to scrollY. While more than
       	/// five rows remain, it then advances scrollY by that row's height plus layout spacing,
       	/// clamping at the scroll limit. Example with 100-high rows, spacing 10, content 1100 and
       	/// viewport 500 (limit 600), and at least eleven rows: positions go 0, 110, 220, 330, 440,
       	/// 550, then 600.
       	/// </summary>
       	public IEnumerable<UIWordBookBookPlayItem> GetItem()
    	{
    		float scrollY = 0;
    		// The content needs a VerticalLayoutGroup, since its spacing is read on every step.
    		VerticalLayoutGroup vlg = scrollRect.content.GetComponent<VerticalLayoutGroup>();
    		for (int i = 0; i < _items.Count; )
    		{
    			UIWordBookBookPlayItem item = _items [i];
    			//自动滚动
    			Vector2 resize = scrollRect.content.anchoredPosition;
    			resize.y = scrollY;
    			scrollRect.content.anchoredPosition = resize;

    			//滚动计算移动距离
    			if (_items.Count - i > 5)
    			{
    				if (scrollY + item.GetRectTransform().sizeDelta.y <
    				    (scrollRect.content.sizeDelta.y - scrollRect.viewport.sizeDelta.y))
    				{
    					scrollY += item.GetRectTransform().sizeDelta.y + vlg.spacing;
    				}else if (scrollRect.content.sizeDelta.y - scrollRect.viewport.sizeDelta.y > 0)
    				{
    					scrollY = (scrollRect.content.sizeDelta.y - scrollRect.viewport.sizeDelta.y);
    				}
    			}
    			yield return item;
    			i++;
    		}
    	}

    	public UIWordBookBookPlayItem GetItemAt(int s_idx)
        {
            // Returns null when the index is at or beyond the row count.
            if (null == _items || _items.Count <= s_idx)
            {
                return null;
            }

            return _items[s_idx];
        }

        /// <summary>
        /// The prefab must carry a UIWordBookBookPlayItem. SetParent appends the row as the last
        /// child, matching its index in _items.
        /// </summary>
        public void AddItem(BookResData bookResData)
        {
            GameObject itemPrefab = Instantiate(bookPlayPrefab) as GameObject;
            UIWordBookBookPlayItem uiWordBookBookPlayItem = itemPrefab.GetComponent<UIWordBookBookPlayItem>();
            uiWordBookBookPlayItem.gameObject.name = bookResData.id;
            uiWordBookBookPlayItem.transform.SetParent(scrollRect.content, false);
            uiWordBookBookPlayItem.SetBookResData(bookResData);
            uiWordBookBookPlayItem.onLetterClick = OnLetterItemClick;
            uiWordBookBookPlayItem.onSentenceClick = OnSentenceClick;
            _items.Add(uiWordBookBookPlayItem);
        }

        public void ClearItems()
        {
            foreach (UIWordBookBookPlayItem itemView in _items)
            {
                DestroyImmediate(itemView.gameObject);
            }
            _items.Clear();
        }

        private void OnLetterItemClick(UIWordBookBookPlayLetter letterItem)
        {
            Debug.Log("UIWordBookBookPlay.OnLetterItemClick.0  letterItem: " + letterItem);
            // Trim strips leading and trailing periods only, so "cat." becomes "cat" while "a.b"
            // stays unchanged.
            char[] trimChars = new char[] { '.'};
            Debug.Log("SceneWordBook.Sequence_BookGroupBookPlayView.0  _letterItem: " + letterItem + "  letter: " + letterItem.GetLetter());
            string letter = letterItem.GetLetter().Trim(trimChars);
            onClick?.Invoke(Click.PLAY_LETTER, letter);
        }

        /// <summary>
        /// Finds the row holding this BookResData by == and reports its list index; data not in the
        /// list raises nothing.
        /// </summary>
        public void OnSentenceClick(BookResData bookResData)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].GetBookResData() == bookResData)
                {
                    onClick?.Invoke(Click.PLAY_SENTENCE, i.ToString());
                    return;
                }
            }
        }
    }
}
