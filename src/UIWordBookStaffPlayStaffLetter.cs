/*
 * A single staff letter with a second copy of its text that a RectMask2D clips to show play
 * progress. SetLetter sizes the RectTransform to the text's preferred size and resets progress to
 * zero, and callers then place it with the position helpers and drive SetProgress.
 */
using DG.Tweening;
using SRF;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlayStaffLetter : MonoBehaviour
  {
    public Text letter;
    public Text maskLetter;
    public RectMask2D mask;
    private string _letter = string.Empty;
    private float _progress;

    public Action<UIWordBookStaffPlayStaffLetter> onClick { get; set; }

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
      // Sizing from preferredWidth and preferredHeight makes sizeDelta the text's own width, which
      // the parent adds up to lay letters out side by side.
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
      // Left padding is the clamped fraction of the mask's canvas width, so width 80 and progress
      // 0.25 give 20; at exactly zero it becomes -10 instead.
      this.mask.padding = new Vector4(this._progress > 0f ? mask.canvasRect.width * _progress : -10f, 0, 0, 0);
    }

    public void OnBtnClick()
    {
      this.onClick?.Invoke(this);
    }
  }
}
