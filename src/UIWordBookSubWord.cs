/*
 * Container for the sub-word cards and the single letter card; Create sets up the base, then each
 * word, then the letter, and Delete undoes them in reverse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    ///     UIWordBookSubWord.
    /// </summary>
    public class UIWordBookSubWord : UIBase
    {
        public List<UIWordBookSubWordWord> words;
        public UIWordBookSubWordLetter letter;

        public override void Create()
        {
            base.Create();
            foreach (var w in words)
            {
                w.Create();
            }
            letter.Create();
        }

        public override void Delete()
        {
            letter.Delete();
            foreach (var w in words)
            {
                w.Delete();
            }
            base.Delete();
        }
    }
}
