/*
 * Clickable alphabet item storing its letter in a public string; OnAlphabetClick reports ALPHABET
 * with the item itself so the listener can read that letter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVowelPlayVowelAlphabetItem.
    /// </summary>
    public class UIWordBookVowelPlayVowelAlphabet : UIBase
    {
        public enum Click
        {
            ALPHABET
        }

        public Action<Click, UIWordBookVowelPlayVowelAlphabet> onClick { get; set; }
        public string alphabet;

        public void OnAlphabetClick()
        {
            onClick?.Invoke(Click.ALPHABET, this);
        }
    }
}
