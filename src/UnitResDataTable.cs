/*
 * Holds unit rows keyed by their raw, untrimmed id. Load empties the table, deserializes a JSON
 * array of rows and adds each one by id, returning false only when the array is null; a duplicate
 * id makes Dictionary.Add throw. Find returns null for an unknown id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
	public class UnitResDataTable : TableBase
	{
		protected Dictionary<string, UnitResData> _data = new Dictionary<string, UnitResData>();

		public override bool Load (string data)
		{
			Unload();

			List<UnitResData> unitResDataList = JsonConvert.DeserializeObject<List<UnitResData>>(data);
			if (unitResDataList == null)
			{
				App.Inst.logMgr.Error("failed to deserialize unit res data");
				return false;
			}

			foreach (UnitResData unitResData in unitResDataList)
			{
				_data.Add(unitResData.id, unitResData);
			}

			return true;
		}

		public override void Unload ()
		{
			_data.Clear();
		}

		public UnitResData Find (string id)
		{
			if (!_data.TryGetValue(id, out UnitResData data))
			{
				return null;
			}
			return data;
		}

		public IEnumerable<UnitResData> GetUnitResData ()
		{
			foreach (UnitResData unitResData in _data.Values) yield return unitResData;
		}
	}
}
