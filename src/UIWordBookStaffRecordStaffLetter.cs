/*
 * A clickable staff letter with a second copy of its text that a RectMask2D clips to show
 * progress. SetLetter writes both labels, fits the RectTransform to the text's preferred size and
 * resets progress, and a click passes the letter itself to onClick.
 */
using DG.Tweening;
using SRF;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffRecordStaffLetter : MonoBehaviour
  {
    public Text letter;
    public Text maskLetter;
    public RectMask2D mask;
    private string _letter = string.Empty;
    private float _progress;

    public Action<UIWordBookStaffRecordStaffLetter> onClick { get; set; }

    public Vector3 GetPosition()
    {
      return this.transform.position;
    }

    public void SetPosition(Vector3 position)
    {
      this.transform.position = position;
    }

    public Vector2 GetAnchoredPosition()
    {
      return (this.transform as RectTransform).anchoredPosition;
    }

    public void SetAnchoredPosition(Vector2 anchoredPosition)
    {
      (this.transform as RectTransform).anchoredPosition = anchoredPosition;
    }

    public Vector2 GetSizeDelta()
    {
      return (this.transform as RectTransform).sizeDelta;
    }

    public void SetSizeDelta(Vector2 sizeDelta)
    {
      (this.transform as RectTransform).sizeDelta = sizeDelta;
    }

    public string GetLetter()
    {
      return this._letter;
    }

    public void SetLetter(string letter)
    {
      this._letter = letter;
      this.letter.text = letter;
      this.maskLetter.text = letter;
      // The resulting sizeDelta.x is the width the translation row adds up to place the next
      // letter.
      this.SetSizeDelta(new Vector2(this.letter.preferredWidth, this.letter.preferredHeight));
      this.SetProgress(0f);
    }

    public float GetProgress()
    {
      return this._progress;
    }

    public void SetProgress(float progress)
    {
      this._progress = Mathf.Clamp01(progress);
      // Left padding grows with the clamped progress as a fraction of the mask's canvas width, so
      // 0.75 of 80 gives 60, and zero progress gives none.
      this.mask.padding = new Vector4(this.mask.canvasRect.width * this._progress, 0, 0, 0);
    }

    public void OnBtnClick()
    {
      this.onClick?.Invoke(this);
    }
  }
}
