/*
 * Popup that rebuilds its label as rich text with one color tag per character, highlighting chosen
 * positions, and reports its one-more and close buttons through onClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVocaPopUp.
    /// </summary>
    public class UIWordBookVocaPopUp : UIBase
    {
        public enum Click
        {
            ONE_MORE,
            CLOSE
        }

        public Action<Click> onClick { get; set; }

        public Text letters;

        public override void Create()
        {
            base.Create();
        }

        public override void Delete()
        {
            base.Delete();
        }
        
        /// <summary>
        /// activeLetters holds 1-based positions: for "cat" with [2], only 'a' gets #ff0000 while
        /// 'c' and 't' get #323232; a null list gives every character #323232.
        /// </summary>
        public void SetLetter(string letters, List<int> activeLetters)
        {
            this.letters.text = string.Empty;
            for (int i = 0; i < letters.Length; ++i)
            {
                var l = letters[i];
                if (activeLetters != null && activeLetters.Contains(i + 1))
                {
                    this.letters.text += string.Format("<Color=#ff0000>{0}</Color>", l);
                }
                else
                {
                    this.letters.text += string.Format("<Color=#323232>{0}</Color>", l);
                }
            }
        }

        public void OnOneMoreBtnClick()
        {
            onClick?.Invoke(Click.ONE_MORE);
        }

        public void OnCloseBtnClick()
        {
            onClick?.Invoke(Click.CLOSE);
        }
        
    }
}
