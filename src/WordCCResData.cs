/*
 * Row of the word curriculum table. Its getters trim its strings, and GetCurriculumInfoCount
 * reports 0 when the curriculum list is missing from the JSON.
 */
using System.Collections.Generic;

namespace Phonics
{
	public class WordCCResData : TableDataBase
	{
		public string id;
		public string word_display_name;
		public string sub_word_spell;
		public List<string> curriculum;

		public string GetId ()
		{
			return id.Trim();
		}

		public string GetWordDisplayName ()
		{
			return word_display_name.Trim ();
		}

		public string GetSubWordSpell()
		{
			return sub_word_spell.Trim();
		}

		public int GetCurriculumInfoCount()
		{
			if (curriculum == null)
			{
				return 0;
			}
			return curriculum.Count;
		}
	}
}
