/*
 * Horizontal scrolling list of lesson units in the lobby. AddUnit instantiates the unit prefab
 * under the scroll content and forwards its clicks to onClick. ClearUnits tears every unit down,
 * FindUnit looks a unit up by id, and GotoUnit scrolls the list to a unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
	public class UILobbyUnits : UIBase
	{
		public float unitItemMoveStep = 1600;

		public UnityEngine.Object unitPrefab;
		public ScrollRect unitItemScrollRect;

		public Action<UILobbyUnit, UILobbyUnitItem> onClick { get; set; }

		private List<UILobbyUnit> _units = new List<UILobbyUnit>();

		public UILobbyUnit FindUnit (string unitResId)
		{
			// The stored id is trimmed, and both sides are upper-cased, so a stored " u01 "
			// matches "u01"; null entries are skipped.
			return _units.Find(x => x != null && x.unitResData.GetId().ToUpper().Equals(unitResId.ToUpper()));
		}

		public UILobbyUnit AddUnit (UnitResData unitResData)
		{
			UILobbyUnit uiUnit = ((GameObject)Instantiate(unitPrefab)).GetComponent<UILobbyUnit>();
			uiUnit.onClick = (_unit, _unitItem) => { onClick?.Invoke(_unit, _unitItem); };
			uiUnit.Create(unitItemScrollRect.content.transform, unitResData);
			_units.Add(uiUnit);
			return uiUnit;
		}

		public void ClearUnits ()
		{
			foreach (UILobbyUnit _unit in _units)
			{
				_unit.Delete();
				_unit.onClick = null;
				Destroy(_unit.gameObject);
			}

			_units.Clear();
		}

		public void GotoUnit (UILobbyUnit unit)
		{
			// For example, content width 5000, viewport width 1000 and unit x 3000 give (3000 -
			// 500) / 4000 = 0.625, which is then clamped to 0..1.
			float normX = Mathf.Clamp01((unit.GetRectTransform().anchoredPosition.x - (unitItemScrollRect.viewport.rect.width * 0.5f)) / (unitItemScrollRect.content.rect.width - unitItemScrollRect.viewport.rect.width));
			unitItemScrollRect.horizontalNormalizedPosition = normX;
		}

		public void OnLeftMoveBtnClick ()
		{
			unitItemScrollRect.velocity += new Vector2(unitItemMoveStep, 0);
		}

		public void OnRightMoveBtnClick ()
		{
			unitItemScrollRect.velocity += new Vector2(-unitItemMoveStep, 0);
		}
	}
}
