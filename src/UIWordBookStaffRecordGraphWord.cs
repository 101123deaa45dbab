/*
 * Places graph letters either one per anchor slot or as a single letter in a full-width slot, then
 * fills them with progress in order. Both creation methods first destroy the previous letters, so
 * the list holds only what the latest call built.
 */
using SRF;
using SRF.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffRecordGraphWord : MonoBehaviour
  {
    public UnityEngine.Object graphLetterPrefab;
    public List<RectTransform> anchorSlots;
    public RectTransform anchorSlotFull;

    public RectTransform wordSlot;

    /// <summary>
    /// Returns null when there are no entries; with slot letters, the first entry itself can be
    /// null when the first slot is empty.
    /// </summary>
    public UIWordBookStaffRecordGraphLetter GetFirstLetter()
    {
      if (this._letters.Count == 0)
      {
        return null;
      }
      return this._letters[0];
    }

    public List<UIWordBookStaffRecordGraphLetter> GetLetters()
    {
      // This is the live list, so later creation or deletion changes what callers hold.
      return this._letters;
    }

    public void CreateLettersForSlot(List<string> letters)
    {
      this.DeleteLetters();
      // One entry is added per anchor slot, null where the letter is missing or empty, so entry i
      // matches anchorSlots[i]; letters beyond the slot count are ignored.
      for (int i = 0; i < this.anchorSlots.Count; i++)
      {
        RectTransform anchorSlot = this.anchorSlots[i];
        if (i < letters.Count)
        {
          var letter = letters[i];
          if (!string.IsNullOrEmpty(letter))
          {
            var letterItem = (Instantiate(this.graphLetterPrefab) as GameObject).GetComponent<UIWordBookStaffRecordGraphLetter>();
            letterItem.gameObject.name = letter;
            letterItem.transform.SetParent(this.wordSlot, false);
            letterItem.SetAnchoredPosition(anchorSlot.anchoredPosition);
            letterItem.SetLetter(letter);
            letterItem.SetProgress(0);
            this._letters.Add(letterItem);
          }
          else
          {

            this._letters.Add(null);
          }
        }
        else
        {
          this._letters.Add(null);
        }
      }
    }

    public void CreateLettersForFullSlot(string letter)
    {
      // An empty letter leaves the list empty.
      this.DeleteLetters();
      if (!string.IsNullOrEmpty(letter))
      {
        var letterItem = (Instantiate(this.graphLetterPrefab) as GameObject).GetComponent<UIWordBookStaffRecordGraphLetter>();
        letterItem.gameObject.name = letter;
        letterItem.transform.SetParent(this.wordSlot, false);
        letterItem.SetAnchoredPosition(this.anchorSlotFull.anchoredPosition);
        letterItem.SetLetter(letter);
        letterItem.SetProgress(0);
        this._letters.Add(letterItem);
      }
    }

    public void DeleteLetters()
    {
      foreach (UIWordBookStaffRecordGraphLetter letterItem in this._letters)
      {
        if (letterItem != null)
        {
          DestroyImmediate(letterItem.gameObject);
        }
      }
      this._letters.Clear();
    }

    private List<UIWordBookStaffRecordGraphLetter> _letters = new List<UIWordBookStaffRecordGraphLetter>();

    public void SetProgress(float progress)
    {
      progress = Mathf.Clamp01(progress);

      if (this._letters.Count > 0)
      {
        // Null entries still take their share. With 3 entries and progress 0.5, entry 0 is full,
        // entry 1 gets 0.1667/0.3333 = 0.5, and entry 2 stays at 0.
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
            else if (progress <= ratio)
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
  }
}
