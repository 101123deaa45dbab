/*
 * Top bar of the lobby that shows the user name, academy name, today's date and star count, read
 * from the app's data manager. Show refreshes all four before the base show runs, and Update keeps
 * the date current while the bar is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
	public class UILobbyTopMenu : UIBase
	{
		public enum Click
		{
			MENU
		}

		public Text userName;
		public Text appName;
		public Text date;
		public Text starCount;

		public Action<Click> onClick { get; set; }

		public override void Show (Action onFinished)
		{
			UpdateUserName();
			UpdateAppName();
			UpdateDate();
			UpdateStarCount();
			base.Show(onFinished);
		}

		public void UpdateUserName()
		{
			userName.text = App.Inst.dataMgr.userName;
		}

		public void UpdateAppName ()
		{
			appName.text = App.Inst.dataMgr.academyName;
		}
		public void UpdateDate ()
		{
			DateTime now = DateTime.Now;
			string nowDate = string.Format("{0}년 {1}월 {2}일", now.Year, now.Month, now.Day);
			// Assigning only when the string differs keeps the per-frame call from rewriting the
			// text on every frame.
			if (!date.text.Equals(nowDate))
			{
				date.text = nowDate;
			}
		}

		public void UpdateStarCount ()
		{
			starCount.text = App.Inst.dataMgr.starCount.ToString();
		}

		public void OnMenuBtnClick ()
		{
			onClick?.Invoke(Click.MENU);
		}

		protected virtual void Update ()
		{
			if (IsShow())
			{
				UpdateDate();
			}
		}
	}
}
