/*
 * Text display for a letter string; SetAlphabet shows the given string unchanged, unlike the left
 * display's single char.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVowelPlayVowelAlphabetRight.
    /// </summary>
    public class UIWordBookVowelPlayVowelAlphabetRight : UIBase
    {
        public Text alphabet;

        public void SetAlphabet(string alphabet)
        {
            this.alphabet.text = alphabet;
        }
    }
}
