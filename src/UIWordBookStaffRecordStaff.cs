/*
 * Pairs a staff word with its translation; Clear deletes the letters of both so the staff shows
 * nothing.
 */
namespace Phonics
{
    /// <summary>
    /// UIWordBookStaffRecordStaff.
    /// </summary>
    public class UIWordBookStaffRecordStaff : UIBase
    {
        public UIWordBookStaffRecordStaffWord word;
        public UIWordBookStaffRecordStaffTranslation translation;

        public void Clear()
        {
            word.DeleteLetters();
            translation.DeleteLetters();
        }
    }
}
