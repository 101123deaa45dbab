/*
 * Tappable letter card: SetLetter stores the string and shows it, and a pointer press, not a
 * release, plays the BOUNCE animation trigger and reports the stored letter through onClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    ///     UIWordBookSubWordLetter
    /// </summary>
    public class UIWordBookSubWordLetter : UIBase, IPointerDownHandler
    {
        public enum Click
        {
            WORD_CLICK
        }

        public Action<Click, string> onClick { get; set; }

        public Text letter;

        private string _letter;

        public void SetLetter(string letter)
        {
            this.letter.text = letter;
            _letter = letter;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            animator.SetTrigger("BOUNCE");
            onClick?.Invoke(Click.WORD_CLICK, _letter);
        }
    }
}
