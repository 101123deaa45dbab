/*
 * Lobby unit item for a book that is labelled "Book" with its running number and the book's
 * display name. It keeps the book data, which GetCCResId uses so the owning unit can find it by
 * id, and Delete clears that data before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyUnitItemBook : UILobbyUnitItem
    {
        public BookCCResData bookCCResData { get; private set; } = null;

        /////////////////////////////////////////

        public void Create(Transform parent, int bookItemIndex, BookCCResData bookCCResData, GradeType gradeType, bool printLog)
        {
            Create(bookCCResData.GetId(), parent, bookItemIndex, "Book", bookCCResData.GetBookDisplayName(), gradeType, printLog);
            this.bookCCResData = bookCCResData;
        }

        public override void Delete()
        {
            bookCCResData = null;
            base.Delete();
        }

        public override string GetCCResId()
        {
            // This returns an empty string once Delete has cleared the data, so a deleted item no
            // longer matches in FindUnitItem.
            if(bookCCResData != null)
            {
                return bookCCResData.GetId();
            }

            return string.Empty;
        }

        public void OnClick()
        {
            this.onClick?.Invoke(this);
        }
    }
}
