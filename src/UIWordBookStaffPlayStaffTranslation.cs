/*
 * Holds at most one staff letter for a translation and forwards progress to it. CreateLetters
 * first destroys the previous letter, then builds a new one at this transform's origin only when
 * the text is non-empty.
 */
using DG.Tweening;
using SRF;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlayStaffTranslation : MonoBehaviour
  {
    public UnityEngine.Object statffLetterPrefab;
    private UIWordBookStaffPlayStaffLetter _letter;

    public void CreateLetters(string letter)
    {
      this.DeleteLetters();
      if (!string.IsNullOrEmpty(letter))
      {
        this._letter = (Instantiate(this.statffLetterPrefab) as GameObject).GetComponent<UIWordBookStaffPlayStaffLetter>();
        this._letter.gameObject.name = letter;
        this._letter.transform.SetParent(this.transform, false);
        this._letter.SetLetter(letter);
        this._letter.SetProgress(0);
        this._letter.SetAnchoredPosition(new Vector2(0, 0));
      }
    }

    public void DeleteLetters()
    {
      if (this._letter != null)
      {
        // Nulling the field after destroying the object lets SetProgress and a later DeleteLetters
        // skip it.
        DestroyImmediate(this._letter.gameObject);
        this._letter = null;
      }
    }

    public void SetProgress(float progress)
    {
      progress = Mathf.Clamp01(progress);

      if (this._letter != null)
      {
        // After clamping, the branches pass 0, the value itself, or 1, so the letter receives the
        // clamped progress.
        if (progress <= 0)
        {
          this._letter.SetProgress(0f);
        }
        else if (progress < 1f)
        {
          this._letter.SetProgress(progress);
        }
        else
        {
          this._letter.SetProgress(1f);
        }
      }
    }
  }
}
