/*
 * Text display for a single character; SetAlphabet converts the char to a string before showing
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVowelPlayVowelAlphabetLeft.
    /// </summary>
    public class UIWordBookVowelPlayVowelAlphabetLeft : UIBase
    {
        public Text alphabet;

        public void SetAlphabet(char alphabet)
        {
            this.alphabet.text = string.Format("{0}", alphabet);
        }
    }
}
