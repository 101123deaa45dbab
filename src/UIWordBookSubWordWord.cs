/*
 * Card for one sub-word showing its picture, spelling and translation; the spelling is wrapped in
 * a rich-text color tag, red while the word is playing and black otherwise. A pointer press
 * bounces the card and reports the spelling through onClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    ///     UIWordBookSubWordWordItem.
    /// </summary>
    public class UIWordBookSubWordWord : UIBase, IPointerDownHandler
    {
        public enum Click
        {
            WORD_CLICK
        }

        public Action<Click, string> onClick { get; set; }

        public Image picture;
        public Text word;
        public Text translation;

        public SubWordResData subWordRes { get; private set; }

        /// <summary>
        /// Ends with StopWord so a freshly set word starts in its idle black state.
        /// </summary>
        public void SetWordInfo(SubWordResData subWordRes, Sprite sprite)
        {
            this.subWordRes = subWordRes;

            picture.useSpriteMesh = true;
            picture.sprite = sprite;

            StopWord();
        }

        public void PlayWord()
        {
            if (subWordRes != null)
            {
                // ToHtmlStringRGBA yields eight hex digits including alpha, FF0000FF for red,
                // which the Text rich-text color tag accepts.
                word.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(Color.red) + ">" + subWordRes.GetSpell() + "</color>";
                translation.text = subWordRes.GetTranslation();
            }
            else
            {
                // With no data both texts are blanked, so a card given null shows nothing.
                word.text = string.Empty;
                translation.text = string.Empty;
            }
        }

        public void StopWord()
        {
            if (subWordRes != null)
            {
                word.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(Color.black) + ">" + subWordRes.GetSpell() + "</color>";
                translation.text = subWordRes.GetTranslation();
            }
            else
            {
                word.text = string.Empty;
                translation.text = string.Empty;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            animator.SetTrigger("BOUNCE");
            onClick?.Invoke(Click.WORD_CLICK, subWordRes.GetSpell());
        }
    }
}
