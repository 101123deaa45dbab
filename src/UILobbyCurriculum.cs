/*
 * Builds and scrolls the lobby list of curriculum items for a lesson. Each Add method picks a
 * prefab from the entry's uiType string, instantiates it under the scroll content, numbers it with
 * a per-kind counter and records it in one shared list; an empty or unknown uiType creates nothing
 * and returns null. Item clicks and the close button are reported through onClick.
 * ClearCurriculumItems destroys every item and resets the counters, and GotoCCItem scrolls so that
 * a listed item sits near the middle of the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
	public class UILobbyCurriculum : UIBase
	{
		public enum Click
		{
			CURRICULUM_ITEM,
			CLOSE
		}

		/// <summary>
		/// Velocity added to the scroll rect on each up or down click; clicks add to the current
		/// velocity rather than replace it.
		/// </summary>
		public float curriculumItemMoveStep = 400;

		public UnityEngine.Object curriculumItemPrefab_CC_UI_W_1;
		public UnityEngine.Object curriculumItemPrefab_CC_UI_W_2;
		public UnityEngine.Object curriculumItemPrefab_CC_UI_W_3;
		public UnityEngine.Object curriculumItemPrefab_CC_UI_B_1;
		public UnityEngine.Object curriculumItemPrefab_CC_UI_B_2;
		public UnityEngine.Object curriculumItemPrefab_CC_UI_R_1;
		public ScrollRect curriculumItemScrollRect;

		public Action<Click, UILobbyCurriculumItem> onClick { get; set; }

		/// <summary>
		/// Shown numbers start at 1 and go back to 1 in ClearCurriculumItems.
		/// </summary>
		private int _wordIndex = 1;
		private int _bookIndex = 1;
		private int _reviewIndex = 1;
		/// <summary>
		/// Holds items of all kinds in the order they were added; GotoCCItem indexes into this
		/// order, not into the per-kind numbers.
		/// </summary>
		private List<UILobbyCurriculumItem> _curriculumItems = new List<UILobbyCurriculumItem>();

		public override void Show ()
		{
			// A value of 1 puts the scroll view at its top each time the panel is shown.
			curriculumItemScrollRect.verticalNormalizedPosition = 1;
			base.Show();
		}

		public override void Show (Action onFinished)
		{
			curriculumItemScrollRect.verticalNormalizedPosition = 1;
			base.Show(onFinished);
		}

		public List<UILobbyCurriculumItem> GetCurriculumItems ()
		{
			return _curriculumItems;
		}

		/// <summary>
		/// Word items use three prefabs chosen by an exact, case-sensitive uiType match, and each
		/// successful add advances _wordIndex, so word items are numbered 1, 2, 3 in the order they
		/// are added.
		/// </summary>
		public UILobbyCurriculumItem AddCurriculumWord (WordCCResData wordCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
		{
			if (string.IsNullOrEmpty(curriculumInfo.uiType))
			{
				return null;
			}

			if (curriculumInfo.uiType.Equals("CC_UI_W_1"))
			{
				UILobbyCurriculumItem_CC_UI_W_1 uiCurriculumItem = ((GameObject)Instantiate(curriculumItemPrefab_CC_UI_W_1)).GetComponent<UILobbyCurriculumItem_CC_UI_W_1>();
				// The lambda reads onClick at the moment the item is clicked, so a handler
				// assigned after the item was created is the one that gets called.
				uiCurriculumItem.onClick = (_curriculumItem) => { onClick?.Invoke(Click.CURRICULUM_ITEM, _curriculumItem); };
				// The item parents itself under the scroll content and shows the counter value
				// from before it is advanced.
				uiCurriculumItem.Create(curriculumItemScrollRect.content.transform, _wordIndex, wordCCResData, curriculumInfo, gradeType);
				_curriculumItems.Add(uiCurriculumItem);
				_wordIndex++;
				return uiCurriculumItem;
			}
			else if (curriculumInfo.uiType.Equals("CC_UI_W_2"))
			{
				UILobbyCurriculumItem_CC_UI_W_2 uiCurriculumItem = ((GameObject)Instantiate(curriculumItemPrefab_CC_UI_W_2)).GetComponent<UILobbyCurriculumItem_CC_UI_W_2>();
				uiCurriculumItem.onClick = (_curriculumItem) => { onClick?.Invoke(Click.CURRICULUM_ITEM, _curriculumItem); };
				uiCurriculumItem.Create(curriculumItemScrollRect.content.transform, _wordIndex, wordCCResData, curriculumInfo, gradeType);
				_curriculumItems.Add(uiCurriculumItem);
				_wordIndex++;
				return uiCurriculumItem;
			}
			else if (curriculumInfo.uiType.Equals("CC_UI_W_3"))
			{
				UILobbyCurriculumItem_CC_UI_W_3 uiCurriculumItem = ((GameObject)Instantiate(curriculumItemPrefab_CC_UI_W_3)).GetComponent<UILobbyCurriculumItem_CC_UI_W_3>();
				uiCurriculumItem.onClick = (_curriculumItem) => { onClick?.Invoke(Click.CURRICULUM_ITEM, _curriculumItem); };
				uiCurriculumItem.Create(curriculumItemScrollRect.content.transform, _wordIndex, wordCCResData, curriculumInfo, gradeType);
				_curriculumItems.Add(uiCurriculumItem);
				_wordIndex++;
				return uiCurriculumItem;
			}

			return null;
		}

		/// <summary>
		/// Book items follow the same pattern as words but keep their own counter, so the first
		/// book is numbered 1 even after several words.
		/// </summary>
		public UILobbyCurriculumItem AddCurriculumBook (BookCCResData bookCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
		{
			if (string.IsNullOrEmpty(curriculumInfo.uiType))
			{
				return null;
			}

			if (curriculumInfo.uiType.Equals("CC_UI_B_1"))
			{
				UILobbyCurriculumItem_CC_UI_B_1 uiCurriculumItem = ((GameObject)Instantiate(curriculumItemPrefab_CC_UI_B_1)).GetComponent<UILobbyCurriculumItem_CC_UI_B_1>();
				uiCurriculumItem.onClick = (_curriculumItem) => { onClick?.Invoke(Click.CURRICULUM_ITEM, _curriculumItem); };
				uiCurriculumItem.Create(curriculumItemScrollRect.content.transform, _bookIndex, bookCCResData, curriculumInfo, gradeType);
				_curriculumItems.Add(uiCurriculumItem);
				_bookIndex++;
				return uiCurriculumItem;
			}
			else if (curriculumInfo.uiType.Equals("CC_UI_B_2"))
			{
				UILobbyCurriculumItem_CC_UI_B_2 uiCurriculumItem = ((GameObject)Instantiate(curriculumItemPrefab_CC_UI_B_2)).GetComponent<UILobbyCurriculumItem_CC_UI_B_2>();
				uiCurriculumItem.onClick = (_curriculumItem) => { onClick?.Invoke(Click.CURRICULUM_ITEM, _curriculumItem); };
				uiCurriculumItem.Create(curriculumItemScrollRect.content.transform, _bookIndex, bookCCResData, curriculumInfo, gradeType);
				_curriculumItems.Add(uiCurriculumItem);
				_bookIndex++;
				return uiCurriculumItem;
			}

			return null;
		}

		/// <summary>
		/// Only CC_UI_R_1 is accepted for review items; any other uiType returns null without
		/// advancing _reviewIndex.
		/// </summary>
		public UILobbyCurriculumItem AddCurriculumReview (ReviewCCResData reviewCCResData, CurriculumInfo curriculumInfo, GradeType gradeType)
		{
			if (string.IsNullOrEmpty(curriculumInfo.uiType))
			{
				return null;
			}

			if (curriculumInfo.uiType.Equals("CC_UI_R_1"))
			{
				UILobbyCurriculumItem_CC_UI_R_1 uiCurriculumItem = ((GameObject)Instantiate(curriculumItemPrefab_CC_UI_R_1)).GetComponent<UILobbyCurriculumItem_CC_UI_R_1>();
				uiCurriculumItem.onClick = (_curriculumItem) => { onClick?.Invoke(Click.CURRICULUM_ITEM, _curriculumItem); };
				uiCurriculumItem.Create(curriculumItemScrollRect.content.transform, _reviewIndex, reviewCCResData, curriculumInfo, gradeType);
				_curriculumItems.Add(uiCurriculumItem);
				_reviewIndex++;

				return uiCurriculumItem;
			}
			else
			{
				return null;
			}
		}

		public void ClearCurriculumItems ()
		{
			// Each item is reset and unhooked before its GameObject is destroyed; Destroy takes
			// effect later in the frame, so the list is cleared straight after the loop.
			foreach (UILobbyCurriculumItem _curriculumItem in _curriculumItems)
			{
				_curriculumItem.Delete();
				_curriculumItem.onClick = null;
				Destroy(_curriculumItem.gameObject);
			}

			_curriculumItems.Clear();

			_reviewIndex = 1;
			_bookIndex = 1;
			_wordIndex = 1;
		}

		public void GotoCCItem(int ccIndex)
		{
			// Indexes outside the list are ignored.
			if (ccIndex >= 0 && ccIndex < _curriculumItems.Count)
			{
				UILobbyCurriculumItem curriculumItem = _curriculumItems[ccIndex];
				// Maps the item's anchored y to a normalized scroll value that centres it. For
				// example, content height 2000, viewport height 1000 and item y -1000 give 1 +
				// (-1000 + 500) / 1000 = 0.5; the result is clamped to 0..1, where 1 is the top.
				float normY = 1 + ((curriculumItem.GetRectTransform().anchoredPosition.y + (curriculumItemScrollRect.viewport.rect.height * 0.5f)) / (curriculumItemScrollRect.content.rect.height - curriculumItemScrollRect.viewport.rect.height));
				curriculumItemScrollRect.verticalNormalizedPosition = Mathf.Clamp01(normY);
			}
		}

		public void OnUpBtnClick ()
		{
			curriculumItemScrollRect.velocity += new Vector2(0, -curriculumItemMoveStep);
		}

		public void OnDownBtnClick ()
		{
			curriculumItemScrollRect.velocity += new Vector2(0, curriculumItemMoveStep);
		}

		public void OnCloseBtnClick ()
		{
			// CLOSE is reported with a null item.
			onClick?.Invoke(Click.CLOSE, null);
		}
	}
}
