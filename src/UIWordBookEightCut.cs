/*
 * Builds a centered row of letter views from a sequence of letter and space options, and shrinks
 * the row container if the row grows too wide. CreateLetters first clears any earlier row. It then
 * instantiates one letter per letter option while summing the scaled widths of letters and spaces,
 * and walks the options a second time to place each letter's center. The _letters list keeps
 * letters in option order, and both the second pass and the FindLetter lookups rely on that order.
 * Delete removes the letters before the translation view and the base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics {
  public class UIWordBookEightCut : UIBase {
    public class ILetterOption {}
    public class LetterParamter : ILetterOption {
      public int id;
      public string letter;

      public LetterParamter(int id, string letter) {
        this.id = id;
        this.letter = letter;
      }
    }
    public class SpaceParamter : ILetterOption {
      public float width;

      public SpaceParamter(float width) {
        this.width = width;
      }
    }

    public UnityEngine.Object eightCutLetterPrefab;
    public Transform words;
    public UIWordBookEightCutTranslation translation;

    /// <summary>
    /// Letters in the order their options appeared; spaces add no entry.
    /// </summary>
    private List<UIWordBookEightCutLetter> _letters = new List<UIWordBookEightCutLetter>();

    public override void Create() {
      base.Create();
      translation.Create();
    }

    public override void Delete() {
      DeleteLetters();
      translation.Delete();
      base.Delete();
    }

    public UIWordBookEightCutLetter FindLetter(int id) {
      // Returns the first letter with this id, or null when none matches.
      return _letters.Find(_x => _x.GetId().Equals(id));
    }

    public UIWordBookEightCutLetter FindLetter(string letter) {
      if (string.IsNullOrEmpty(letter)) {
        return null;
      }
      return _letters.Find(_x => _x.GetLetter().Equals(letter));
    }

    /// <summary>
    /// Lazily walks the live list, so calling CreateLetters or DeleteLetters while enumerating
    /// makes the list enumerator throw.
    /// </summary>
    public IEnumerable<UIWordBookEightCutLetter> GetLetters() {
      foreach (UIWordBookEightCutLetter letter in _letters) {
        yield return letter;
      }
    }

    public void CreateLetters(float scale, params ILetterOption[] letterOptions) {
      DeleteLetters();

      // A null option array only clears the row. Options that are null or of neither parameter
      // type are skipped in both passes.
      if (letterOptions != null) {
        float offset_X = 0f;

        // AddLetter
        foreach (ILetterOption letterOption in letterOptions) {
          if (letterOption is LetterParamter) {
            LetterParamter param = letterOption as LetterParamter;

            UIWordBookEightCutLetter l = (Instantiate(eightCutLetterPrefab) as GameObject).GetComponent<UIWordBookEightCutLetter>();
            l.Create();
            l.gameObject.name = param.letter;
            l.transform.SetParent(words, false);
            l.SetId(param.id);
            l.SetScale(scale);
            l.SetLetter(param.letter);
            _letters.Add(l);
            
            // The width already includes scale, since GetLetterSize multiplies by the local scale
            // set just above.
            offset_X += l.GetLetterSize().x;
          } else if (letterOption is SpaceParamter) {
            SpaceParamter param = letterOption as SpaceParamter;
            offset_X += param.width * scale;
          }
        }

        // Arrange
        float arrange_X = -offset_X * 0.5f;
        int index = 0;
        // Starts half the total width left of center, moves half a letter to reach its center,
        // then moves the other half. E.g. letters 100 and 60 wide with a 20 space at scale 1:
        // total 180, start -90, first center -40, space moves 10 to 30, second center 60, end 90.
        foreach (ILetterOption letterOption in letterOptions) {
          if (letterOption is LetterParamter) {
            // index advances only on letter options, so it matches the order in which the first
            // pass added letters to _letters.
            UIWordBookEightCutLetter letter = _letters[index++];

            float length = letter.GetLetterSize().x * 0.5f;
            arrange_X += length;
            Vector2 pos = letter.GetAnchoredPosition();
            pos.x = arrange_X;
            letter.SetAnchoredPosition(pos);
            arrange_X += length;
          } else if (letterOption is SpaceParamter) {
            SpaceParamter param = letterOption as SpaceParamter;
            arrange_X += param.width * scale;
          }
        }

        const float _maxWidth = 1500f;
        // Shrinks the container so the row fits 1500 units; e.g. 2000 gives scale 0.75. The scale is
        // reset first, so it does not build up across calls.
        words.transform.localScale = Vector3.one;
        if (offset_X > _maxWidth) {
          words.transform.localScale *= _maxWidth / offset_X;
        }
      }
    }

    public void DeleteLetters() {
      foreach (UIWordBookEightCutLetter letter in _letters) {
        letter.Delete();
        DestroyImmediate(letter.gameObject);
      }
      // The list is cleared only after the loop, since removing entries inside the foreach would
      // break enumeration.
      _letters.Clear();
    }
  }
}
