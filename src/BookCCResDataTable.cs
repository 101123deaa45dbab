/*
 * Keeps book records parsed from a JSON array in a dictionary keyed by each record's raw id. Load
 * clears the table, deserializes the whole array with Newtonsoft.Json and adds every record. Find
 * then returns the record for an id, or null when none was loaded under it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
    public class BookCCResData : TableDataBase
    {
        public string id;
        public string book_display_name;
        public List<string> curriculum;

        public string GetId()
        {
            // Trim throws on a null id, and the trimmed value can differ from the dictionary key,
            // which Load takes from id untrimmed.
            return this.id.Trim();
        }

        public string GetBookDisplayName()
        {
            return this.book_display_name.Trim();
        }

        public int GetCurriculumInfoCount()
        {
            // A record whose JSON had no curriculum array counts as zero entries instead of
            // throwing.
            if (null == this.curriculum)
            {
                return 0;
            }

            return this.curriculum.Count;
        }
    }

    public class BookCCResDataTable : TableBase
    {

        public override bool Load(string data)
        {
            // Clearing first means a second Load replaces the earlier rows rather than merging
            // with them.
            this.Unload();
            List<BookCCResData> t_allList = JsonConvert.DeserializeObject<List<BookCCResData>>(data);
            if (null == t_allList)
            {
                App.Inst.logMgr.Error("failed to deserialize book cc res data");
                return false;
            }
            foreach (var t_bookCCResData in t_allList)
            {
                // Dictionary.Add throws on a repeated or null id, so such input stops the load
                // partway and keeps the rows added before it.
                this._data.Add(t_bookCCResData.id, t_bookCCResData);
            }
            return true;
        }

        public override void Unload()
        {
            this._data.Clear();
        }

        public BookCCResData Find(string id)
        {
            BookCCResData bookCCResData = null;
            if (!this._data.TryGetValue(id, out bookCCResData))
            {
                return null;
            }
            else
            {
                return bookCCResData;
            }
        }

        protected Dictionary<string, BookCCResData> _data = new Dictionary<string, BookCCResData>();
    }
}
