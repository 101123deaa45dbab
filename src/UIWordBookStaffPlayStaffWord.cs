/*
 * Lays out a word's letters on a staff. Each non-empty letter is created in wordSlot, narrowed
 * when the letters don't fit, placed left to right from a centred start, and raised to the staff
 * line named by its matching staff info. Progress then fills the letters one after another, each
 * taking an equal share, and clicks from every letter are forwarded through onClick.
 */
using DG.Tweening;
using SRF;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlayStaffWord : MonoBehaviour
  {
    public UnityEngine.Object statffLetterPrefab;
    public List<RectTransform> anchorStaff;
    public float adjustHeightRatio = 0.15f;
    public RectTransform wordSlot;

    public Action<UIWordBookStaffPlayStaffLetter> onClick { get; set; }

    public void CreateLetters(List<string> letters, List<string> staffInfos)
    {
      this.DeleteLetters();
      // Letters and staff infos must be non-empty lists of equal length; otherwise the word stays
      // empty once the previous letters are removed.
      if (letters == null || letters.Count == 0 || staffInfos == null || staffInfos.Count == 0 || letters.Count != staffInfos.Count)
      {
        return;
      }
      float sizeDelta = 0;
      float letterHeight = 0;
      var letterCount = 0;
      var letterStaffInfos = new List<string>();
      for (int i = 0; i < letters.Count; i++)
      {
        var letter = letters[i];
        if (!string.IsNullOrEmpty(letter))
        {
          var letterItem = (Instantiate(this.statffLetterPrefab) as GameObject).GetComponent<UIWordBookStaffPlayStaffLetter>();
          letterItem.gameObject.name = letter;
          letterItem.transform.SetParent(this.wordSlot, false);
          letterItem.SetLetter(letter);
          letterItem.SetProgress(0);
          sizeDelta += letterItem.GetSizeDelta().x;
          letterHeight += letterItem.GetSizeDelta().y;
          letterCount += 1;
          letterItem.onClick = OnLetterItemClick;
          this._letters.Add(letterItem);
          // Only the infos of non-empty letters are kept, so letterStaffInfos stays index-aligned
          // with _letters even when some letters are skipped.
          letterStaffInfos.Add(staffInfos[i]);
        }
      }
      if (letterCount > 0)
      {
        // letterHeight becomes the mean letter height, and every letter is later lifted by
        // adjustHeightRatio of it.
        letterHeight /= (letterCount);
      }
      var ratio = 1f;
      var x = 0f;
      if (wordSlot.GetRectTransform().sizeDelta.x < sizeDelta)
      {
        // The ratio counts every letter, empty ones too, at 10 units each. For example, slot width
        // 300, letters 400 wide in total and 4 letters give a ratio of 300/440 ≈ 0.68, and x
        // starts at 150 − 136.4 ≈ 13.6.
        ratio = (wordSlot.GetRectTransform().sizeDelta.x) / (sizeDelta + letters.Count * 10);
        x = (wordSlot.sizeDelta.x * 0.5f) - (sizeDelta * ratio * 0.5f);
        for (int i = 0; i < this._letters.Count; i++)
        {
          RectTransform letterTransform = this._letters[i].GetComponent<RectTransform>();
          // Only the x scale changes, so letters are narrowed but keep their height.
          letterTransform.localScale = new Vector2(ratio, letterTransform.localScale.y);
        }
      }
      else
      {
        x = (wordSlot.sizeDelta.x * 0.5f) - (sizeDelta * 0.5f);
      }
      for (int i = 0; i < this._letters.Count; i++)
      {
        UIWordBookStaffPlayStaffLetter letterItem = this._letters[i];
        if (letterItem != null)
        {
          RectTransform anchorStaffTransform = null;
          // letterStaffInfos[i] is the staff info of _letters[i]. A number past the end of
          // anchorStaff uses the last line, and text that isn't a number uses line 0.
          if (int.TryParse(letterStaffInfos[i], out int index))
          {
            if (index < anchorStaff.Count)
            {
              anchorStaffTransform = anchorStaff[index];
            }
            else
            {
              anchorStaffTransform = anchorStaff[anchorStaff.Count - 1];
            }
          }
          else
          {
            anchorStaffTransform = anchorStaff[0];
          }
          letterItem.SetAnchoredPosition(new Vector2(x, anchorStaffTransform.anchoredPosition.y + letterHeight * adjustHeightRatio));
          // Advancing by the scaled width keeps each letter directly after the previous one.
          x += letterItem.GetSizeDelta().x * ratio;
        }
      }
    }

    public void DeleteLetters()
    {
      foreach (UIWordBookStaffPlayStaffLetter letterItem in this._letters)
      {
        if (letterItem != null)
        {
          DestroyImmediate(letterItem.gameObject);
        }
      }
      this._letters.Clear();
    }

    private List<UIWordBookStaffPlayStaffLetter> _letters = new List<UIWordBookStaffPlayStaffLetter>();
    public void SetProgress(float progress)
    {
      progress = Mathf.Clamp01(progress);
      if (this._letters.Count > 0)
      {
        // Each letter owns 1/count of the range. With 4 letters and progress 0.6, progress drops
        // by 0.25 after each letter, so the letters get 1, 1, 0.4 and 0.
        float ratio = 1f / this._letters.Count;
        for (int i = 0; i < _letters.Count; ++i)
        {
          var letter = this._letters[i];
          if (letter != null)
          {
            if (progress <= 0)
            {
              letter.SetProgress(0f);
            }
            else if (progress < ratio)
            {
              letter.SetProgress(progress / ratio);
            }
            else
            {
              letter.SetProgress(1f);
            }
          }
          progress -= ratio;
        }
      }
    }

    private void OnLetterItemClick(UIWordBookStaffPlayStaffLetter letterItem)
    {
      this.onClick?.Invoke(letterItem);
    }
  }
}
