/*
 * Builds translation rows under this transform, one group per AddLetters call, each centred on a
 * given graph letter position. Groups are kept in call order, with a null group for an empty call,
 * so each group keeps its place in the list. SetProgress splits the range equally between groups
 * and then between the letters of each group, and DeleteLetters destroys every group at once.
 */
using DG.Tweening;
using SRF;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffRecordStaffTranslation : MonoBehaviour
  {
    public UnityEngine.Object statffLetterPrefab;

    public void AddLetters(Vector3 graphLetterPosition, List<string> letters)
    {
      // A null or empty list still adds a null group, so later groups keep their index.
      if (letters == null || letters.Count == 0)
      {
        this._letters.Add(null);
        return;
      }
      float sizeDelta = 0;
      List<UIWordBookStaffRecordStaffLetter> letterItems = new List<UIWordBookStaffRecordStaffLetter>();
      for (int i = 0; i < letters.Count; i++)
      {
        var letter = letters[i];
        if (!string.IsNullOrEmpty(letter))
        {
          var letterItem = (Instantiate(this.statffLetterPrefab) as GameObject).GetComponent<UIWordBookStaffRecordStaffLetter>();
          letterItem.gameObject.name = letter;
          letterItem.transform.SetParent(this.transform, false);
          letterItem.SetLetter(letter);
          letterItem.SetProgress(0);
          // Letters are placed left to right at the running width; empty entries add a null and
          // take no space.
          letterItem.SetAnchoredPosition(new Vector2(sizeDelta, 0));
          sizeDelta += letterItem.GetSizeDelta().x;
          letterItems.Add(letterItem);
        }
        else
        {
          letterItems.Add(null);
        }
      }
      this._letters.Add(letterItems);

      // A temporary RectTransform measures, in world units, how far half the row's width reaches
      // under this parent's scale, and is then destroyed.
      var centerGO = new GameObject();
      var center = centerGO.AddComponent<RectTransform>();
      center.SetParent(this.transform, false);
      center.anchoredPosition = Vector2.zero;
      var zeroPosition = center.position;
      center.anchoredPosition = new Vector2(sizeDelta * 0.5f, 0);
      var offsetPosition = center.position;
      DestroyImmediate(center.gameObject);
      UIWordBookStaffRecordStaffLetter firstLetter = null;
      float offset = 0;
      for (int i = 0; i < letterItems.Count; i++)
      {
        UIWordBookStaffRecordStaffLetter letterItem = letterItems[i];
        if (letterItem != null)
        {
          if (firstLetter == null)
          {
            firstLetter = letterItem;
            // offset moves the first letter onto graphLetterPosition.x, and subtracting the half
            // width as well puts the middle of the row there.
            offset = letterItem.GetPosition().x - graphLetterPosition.x;
          }
          var position = letterItem.GetPosition();
          position.x -= offset + (offsetPosition.x -  zeroPosition.x);
          // Every letter gets the same shift, so the spacing from the layout above is kept.
          letterItem.SetPosition(position);
        }
      }
    }

    public void DeleteLetters()
    {
      foreach (List<UIWordBookStaffRecordStaffLetter> letterItems in this._letters)
      {
        if(letterItems != null)
        {
          foreach (UIWordBookStaffRecordStaffLetter letterItem in letterItems)
          {
            if (letterItem != null)
            {
              DestroyImmediate(letterItem.gameObject);
            }
          }
        }
      }
      this._letters.Clear();
    }

    private List<List<UIWordBookStaffRecordStaffLetter>> _letters = new List<List<UIWordBookStaffRecordStaffLetter>>();
    public void SetProgress(float progress)
    {
      progress = Mathf.Clamp01(progress);
      if (this._letters.Count > 0)
      {
        // Suppose there are two groups, the first with one letter and the second with two. The
        // first letter's share is 0.5 and each later one 0.25, so progress 0.6 gives 1, then
        // 0.1/0.25 = 0.4, then 0.
        float ratio = 1f / this._letters.Count;
        for (int i = 0; i < this._letters.Count; ++i)
        {
          List<UIWordBookStaffRecordStaffLetter> letters = this._letters[i];
          if (letters != null && letters.Count > 0)
          {
            var childRatio = ratio / letters.Count;
            for (int j = 0; j < letters.Count; ++j)
            {
              UIWordBookStaffRecordStaffLetter letter = letters[j];
              if (letter != null)
              {
                if (progress <= 0)
                {
                  letter.SetProgress(0f);
                }
                else if (progress <= childRatio)
                {
                  letter.SetProgress(progress / childRatio);
                }
                else
                {
                  letter.SetProgress(1f);
                }
              }
              // A null letter inside a group still uses up its share.
              progress -= childRatio;
            }
          }
          else
          {
            // A null or empty group uses up its whole share with nothing to fill.
            progress -= ratio;
          }
        }
      }
    }
  }
}
