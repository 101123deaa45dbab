using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// One unit panel in the lobby that shows a title and label and holds a scrollable list of
    /// word, book and review items built from prefabs. Each added item has its click routed through
    /// this unit, so listeners receive both the unit and the item. Word and book items get running
    /// numbers from separate counters, which Create and ClearUnitItems reset to 1. ClearUnitItems
    /// is also how Delete tears the items down, and GotoUnitItem scrolls the list so a given item
    /// sits near the middle of the viewport.
    /// </summary>
    public class UILobbyUnit : MonoBehaviour
    {
        public UnitResData unitResData { get; private set; } = null;

        /////////////////////////////////

        public Action<UILobbyUnit, UILobbyUnitItem> onClick { get; set; } = null;

        /////////////////////////////////

        public UnityEngine.Object unitItemWordPrefab;
        public UnityEngine.Object unitItemBookPrefab;
        public UnityEngine.Object unitItemReviewPrefab;

        public ScrollRect unitItemScrollRect;

        public Text title;
        public Text label;

        ////////////////////////////////

        int _wordItemIndex = 1;
        /// <summary>
        /// Word and book items count separately from 1, so a unit can show Word 1, Word 2 and Book
        /// 1 side by side. Review items take no number.
        /// </summary>
        int _bookItemIndex = 1;

        /// <summary>
        /// Holds every item added through the Add methods, in the order they were added, for
        /// FindUnitItem and ClearUnitItems.
        /// </summary>
        List<UILobbyUnitItem> _unitItems = new List<UILobbyUnitItem>();

        /////////////////////////////////////////////

        public void Create(Transform parent, UnitResData unitResData)
        {
            // The object is named after the unit id. Parenting with worldPositionStays false keeps
            // the prefab's local layout under the new parent.
            this.gameObject.name = unitResData.GetId();
            transform.SetParent(parent, false);

            this.unitResData = unitResData;

            title.text = unitResData.GetTitle();
            label.text = unitResData.GetLabel();

            _wordItemIndex = 1;
            _bookItemIndex = 1;
        }

        public void Delete()
        {
            // Items are cleared first, while their parent content still exists, and only then is
            // the unit's own state reset.
            ClearUnitItems();

            label.text = string.Empty;
            title.text = string.Empty;
            unitResData = null;

            transform.SetParent(null);
            this.gameObject.name = string.Empty;
        }

        public RectTransform GetRectTransform()
        {
            return this.transform as RectTransform;
        }

        public UILobbyUnitItem FindUnitItem(string ccResId)
        {
            // The match ignores case because both sides are upper-cased, and the first match wins.
            // Null is returned when nothing matches, and ccResId must not be null. Items whose
            // GetCCResId returns an empty string never match a non-empty id.
            return _unitItems.Find(delegate (UILobbyUnitItem x)
            {
                return x != null && x.GetCCResId().ToUpper().Equals(ccResId.ToUpper());
            });
        }

        public UILobbyUnitItemWord AddUnitItemWord(WordCCResData wordCCResData, GradeType gradeType)
        {
            // Each call creates a fresh instance of the prefab. The counter advances only when the
            // component is found, so numbering stays contiguous over the items actually added.
            GameObject go = Instantiate(this.unitItemWordPrefab) as GameObject;

            UILobbyUnitItemWord unitItemWord = go.GetComponent<UILobbyUnitItemWord>();
            if (unitItemWord != null)
            {
                // The callback is assigned before Create, so it is already in place once the item
                // is built.
                unitItemWord.onClick = OnClick;
                unitItemWord.Create(this.unitItemScrollRect.content.transform, _wordItemIndex, wordCCResData, gradeType);

                _unitItems.Add(unitItemWord);

                ++_wordItemIndex;
            }

            return unitItemWord;
        }

        public UILobbyUnitItemBook AddUnitItemBook(BookCCResData bookCCResData, GradeType gradeType, bool printLog=false)
        {
            GameObject go = Instantiate(this.unitItemBookPrefab) as GameObject;

            UILobbyUnitItemBook unitItemBook = go.GetComponent<UILobbyUnitItemBook>();
            if (unitItemBook != null)
            {
                unitItemBook.onClick = OnClick;
                // The printLog flag is passed through so the base item can log how it was
                // labelled.
                unitItemBook.Create(this.unitItemScrollRect.content.transform, _bookItemIndex, bookCCResData, gradeType, printLog);

                _unitItems.Add(unitItemBook);

                ++_bookItemIndex;
            }

            return unitItemBook;
        }

        public UILobbyUnitItemReview AddUnitItemReview(ReviewCCResData reviewCCResData, GradeType gradeType)
        {
            // This only writes a debug print when a real grade is present and does not change how
            // the item is built.
            if(gradeType != GradeType.INVALID)
            {
                print(string.Format( "UILobbyUnit.AddUnitItemReview.0 gradeType: {0}", gradeType ));
            }

            GameObject go = Instantiate(this.unitItemReviewPrefab) as GameObject;

            UILobbyUnitItemReview unitItemReview = go.GetComponent<UILobbyUnitItemReview>();
            if (unitItemReview != null)
            {
                unitItemReview.onClick = OnClick;
                // Review items pass no index, so the base shows the plain "Review" label without a
                // number.
                unitItemReview.Create(this.unitItemScrollRect.content.transform, reviewCCResData, gradeType);

                _unitItems.Add(unitItemReview);
            }

            return unitItemReview;
        }

        public void ClearUnitItems()
        {
            // Each item is deleted, its callback dropped and its GameObject destroyed. Unity's
            // Destroy takes effect at the end of the frame, so the list is cleared right away
            // rather than waiting for it.
            foreach (UILobbyUnitItem unitItem in _unitItems)
            {
                unitItem.Delete();
                unitItem.onClick = null;

                Destroy(unitItem.gameObject);
            }

            _unitItems.Clear();

            _bookItemIndex = 1;
            _wordItemIndex = 1;
        }

        public void GotoUnitItem(UILobbyUnitItem unitItem)
        {
            // verticalNormalizedPosition runs from 1 at the top to 0 at the bottom, and the
            // divisor is the scrollable distance (content height minus viewport height). For
            // example, with a content height of 1000, a viewport height of 400 and an item y of
            // -500, the result is 1 + (-500 + 200) / 600 = 0.5. Clamp01 keeps items near either
            // end in range.
            unitItemScrollRect.verticalNormalizedPosition = Mathf.Clamp01(1f + (unitItem.GetRectTransform().anchoredPosition.y + unitItemScrollRect.viewport.rect.height * 0.5f) / (unitItemScrollRect.content.rect.height - unitItemScrollRect.viewport.rect.height));
        }

        void OnClick(UILobbyUnitItem unitItem)
        {
            // This is the shared handler given to every item, and it adds this unit to the event.
            this.onClick?.Invoke(this, unitItem);
        }
    }
}
