/*
 * Shows one word in a clickable label that switches between a normal and a playing colour and
 * reports clicks to its listener. SetWord stores the text and at once renders it in the normal
 * colour through StopWord, and PlayWord and StopWord then redraw that same stored text in their
 * own colour.
 */
using DG.Tweening;
using SRF;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffPlayMainWordWord : UIBase
  {
    public Color normalColor = Color.white;
    public Color playColor = Color.white;
    public Text word;
    public Outline wordOutline;
    public Text shadow;
    public string PosIndex;

    public enum Click
    {
      WORD_CLICK
    }

    public Action<Click, UIWordBookStaffPlayMainWordWord, Animator> onClick { get; set; }

    public string GetIndex()
    {
      return this.PosIndex;
    }

    public string GetWord()
    {
      return this._word;
    }

    private string _word = string.Empty;

    public void SetWord(string word)
    {
      this._word = word;
      this.StopWord();
    }

    public void PlayWord()
    {
      // The colour goes into a rich-text tag built from the RGBA hex of playColor, the outline
      // takes the same colour, and the shadow gets the bare word.
      this.word.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(this.playColor) + ">" + this._word + "</color>";
      this.wordOutline.effectColor = this.playColor;
      this.shadow.text = this._word;
    }

    public void StopWord()
    {
      this.word.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(this.normalColor) + ">" + this._word + "</color>";
      this.wordOutline.effectColor = this.normalColor;
      this.shadow.text = this._word;
    }

    public void OnWordClick()
    {
      this.onClick?.Invoke(Click.WORD_CLICK, this, base.root.GetComponent<Animator>());
    }
  }
}
