/*
 * One sentence row. It builds a horizontal run of letter widgets from the data's example words and
 * places them left to right with fixed spacing. When the row would be wider than 900 units, it is
 * squeezed on x. SetProgress spreads one 0–1 value across the letters so they fill in order, and
 * letter and sentence-button clicks are forwarded through onLetterClick and onSentenceClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookBookPlayItem : MonoBehaviour
    {
        public Object bookPlayLetterPrefab;
        public float space = 20f;
        public RectTransform region;
        public System.Action<UIWordBookBookPlayLetter> onLetterClick { get; set; }
        public System.Action<BookResData> onSentenceClick { get; set; }

        public Toggle playBtn;

        private List<UIWordBookBookPlayLetter> _letters = new List<UIWordBookBookPlayLetter>();
        private BookResData _bookResData;


        public RectTransform GetRectTransform()
        {
            return (transform as RectTransform);
        }

        public BookResData GetBookResData()
        {
            return _bookResData;
        }

        /// <summary>
        /// Rebuilds the letters from the example words, then resets all fill to zero.
        /// </summary>
        public void SetBookResData(BookResData bookResData)
        {
            _bookResData = bookResData;
            CreateLetters(bookResData.GetExampleWords());
            SetProgress(0f);
        }

        /// <summary>
        /// Each letter owns an equal share 1/n of the clamped progress. Letters before the current
        /// point are full, the one it lands in is partly filled, and the rest are empty. Example
        /// with 4 letters and 0.6: shares of 0.25 give 1, 1, 0.4, 0.
        /// </summary>
        public void SetProgress(float progress)
        {
            progress = Mathf.Clamp01(progress);
            if (_letters.Count > 0)
            {
                float letterProgress = 1f / _letters.Count;
                for(int i = 0; i < _letters.Count; i++)
                {
                    UIWordBookBookPlayLetter letterItem = _letters[i];
                    if (letterItem != null)
                    {
                        if (progress <= 0f)
                        {
                            letterItem.SetProgress(0f);
                        }
                        else if(progress < letterProgress)
                        {
                            letterItem.SetProgress(progress / letterProgress);
                        }
                        else
                        {
                            letterItem.SetProgress(1f);
                        }
                    }
                    // Subtracting the share each pass leaves the amount remaining for the next
                    // letter, which turns zero or negative once it is used up.
                    progress -= letterProgress;
                }
            }
        }

        private void CreateLetters(List<string> letters)
        {
            // Old letters are destroyed first, so a null or empty list leaves the row with no
            // letters.
            DeleteLetters();
            if (letters == null || letters.Count == 0)
            {
                return;
            }
            float letterTotalX = 0f;
            for (int i = 0; i < letters.Count; i++)
            {
                string letter = letters[i];
                if (string.IsNullOrEmpty(letter))
                {
                    continue;
                }
                GameObject letterPrefab = Instantiate(bookPlayLetterPrefab) as GameObject;
                UIWordBookBookPlayLetter letterItem = letterPrefab.GetComponent<UIWordBookBookPlayLetter>();
                letterItem.gameObject.name = letter;
                letterItem.transform.SetParent(region, false);
                letterItem.SetLetter(letter);
                letterItem.SetProgress(0f);
                // Width is read after SetLetter, which sizes the widget to its text. Spacing is
                // added after every entry except the last input string.
                letterTotalX += letterItem.GetSizeDelta().x + (i != letters.Count - 1 ? space:0f);
                letterItem.onClick = OnLetterItemClick;
                _letters.Add(letterItem);
            }

            // Second pass places each letter at the running x. Example with widths 100 and 200 and
            // space 20: positions 0 and 120, total 320.
            float x = 0f;
            for (int i = 0; i < _letters.Count; i++)
            {
                UIWordBookBookPlayLetter letterItem = _letters[i];
                if (letterItem != null)
                {
                    letterItem.SetAnchoredPosition(new Vector2(x, 0f));
                    x += letterItem.GetSizeDelta().x + (i != _letters.Count - 1 ? space : 0f);
                }
            }
            region.sizeDelta = new Vector2(letterTotalX, region.sizeDelta.y);
            // Rows wider than 900 are scaled on x only; for example, 1200 gives scale 0.75.
            // Narrower rows go back to scale 1.
            if (letterTotalX > 900)
                region.transform.localScale = new Vector3(900 / letterTotalX, 1, 1);
            else
                region.transform.localScale = Vector3.one;
        }

        private void DeleteLetters()
        {
            foreach (UIWordBookBookPlayLetter letterItem in _letters)
            {
                if (letterItem != null)
                {
                    DestroyImmediate(letterItem.gameObject);
                }
            }
            _letters.Clear();
        }

        private void OnLetterItemClick(UIWordBookBookPlayLetter letterItem)
        {
            onLetterClick?.Invoke(letterItem);
        }

        /// <summary>
        /// Reports this row's data so the list can look up its index.
        /// </summary>
        public void OnSentenceBtnClick()
        {
            onSentenceClick?.Invoke(_bookResData);
        }
    }
}
