/*
 * Keeps word curriculum rows keyed by raw id. Load clears the table and fills it from a JSON
 * array, returning false when the array deserializes to null; a repeated id makes Dictionary.Add
 * throw. Find returns null for ids that are not present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
	public class WordCCResDataTable : TableBase
	{
		protected Dictionary<string, WordCCResData> _data = new Dictionary<string, WordCCResData>();

		public override bool Load (string data)
		{
			Unload();

			List<WordCCResData> wordTableDataList = JsonConvert.DeserializeObject<List<WordCCResData>>(data);
			if (wordTableDataList == null)
			{
				App.Inst.logMgr.Error("failed to deserialize word cc res data");
				return false;
			}

			foreach (WordCCResData wordTableData in wordTableDataList)
			{
				_data.Add(wordTableData.id, wordTableData);
			}

			return true;
		}

		public override void Unload ()
		{
			_data.Clear();
		}

		public WordCCResData Find (string id)
		{
			if (!_data.TryGetValue(id, out WordCCResData data))
			{
				return null;
			}
			return data;
		}
	}
}
