/*
 * Lobby unit item for a word that is labelled "Word" with its running number and the word's
 * display name, with logging off. It keeps the word data, which GetCCResId uses so the owning unit
 * can find it by id, and Delete clears that data before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyUnitItemWord : UILobbyUnitItem
    {
        public WordCCResData wordCCResData { get; private set; }

        public void Create(Transform parent, int wordItemIndex, WordCCResData wordCCResData, GradeType gradeType)
        {
            Create(wordCCResData.GetId(), parent, wordItemIndex, "Word", wordCCResData.GetWordDisplayName(), gradeType, false);
            this.wordCCResData = wordCCResData;
        }

        public override void Delete()
        {
            wordCCResData = null;
            base.Delete();
        }

        public override string GetCCResId()
        {
            // This returns an empty string once Delete has cleared the data, so a deleted item no
            // longer matches in FindUnitItem.
            if (wordCCResData != null)
            {
                return wordCCResData.GetId();
            }

            return string.Empty;
        }

        public void OnClick()
        {
            this.onClick?.Invoke(this);
        }
    }
}
