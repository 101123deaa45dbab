/*
 * Row of the unit table as deserialized from JSON. The getters return trimmed copies of the id,
 * title, label and review id, and the two list getters split the word and book curriculum id
 * strings with the base SplitList.
 */
using System.Collections.Generic;

namespace Phonics
{
	public class UnitResData : TableDataBase
	{
		public string id;
		public string title;
		public string label;
		public string rvcc_id;
		public string wcc_id_list;
		public string bcc_id_list;

		public string GetId ()
		{
			return id.Trim();
		}

		public string GetTitle ()
		{
			return title.Trim();
		}

		public string GetLabel ()
		{
			return label.Trim();
		}

		public string GetReviewCurriculumId ()
		{
			return rvcc_id.Trim();
		}

		public List<string> GetWordCurriculumIds ()
		{
			return SplitList(wcc_id_list);
		}

		public List<string> GetBookCurriculumIds ()
		{
			return SplitList(bcc_id_list);
		}
	}
}
