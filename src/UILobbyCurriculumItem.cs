/*
 * Base view for one lobby curriculum entry. Subclasses call the protected Create to parent the
 * item, store its content index, and fill its type, number and info texts and its grade badge.
 * Delete blanks all of these and detaches the item so it can be destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
	public class UILobbyCurriculumItem : MonoBehaviour
	{
		public Text type;
		public Text index;
		public Text info;
		public GradeInfo gradeInfo;

		/// <summary>
		/// A value of -1 means not set; Create assigns it, and Delete puts it back to -1.
		/// </summary>
		public int ccIndex { get; protected set; } = -1; // index of curriculum contents in a lesson
		public Action<UILobbyCurriculumItem> onClick { get; set; }

		[Serializable]
		public class GradeInfo
		{
			public GameObject invalid;
			public GameObject s;
			public GameObject a;
			public GameObject b;
			public GameObject c;
			public GameObject d;

			/// <summary>
			/// Turns every badge off, then turns on the one for gradeType; a value not handled by
			/// the switch leaves all badges hidden.
			/// </summary>
			public void SetGrade(GradeType gradeType)
			{
				invalid.SetActive(false);
				s.SetActive(false);
				a.SetActive(false);
				b.SetActive(false);
				c.SetActive(false);
				d.SetActive(false);
				switch (gradeType)
				{
					case GradeType.INVALID:
						invalid.SetActive(true);
						break;

					case GradeType.S:
						s.SetActive(true);
						break;

					case GradeType.A:
						a.SetActive(true);
						break;

					case GradeType.B:
						b.SetActive(true);
						break;

					case GradeType.C:
						c.SetActive(true);
						break;

					case GradeType.D:
						d.SetActive(true);
						break;
				}
			}
		}

		protected void Create (string name, Transform parent, int ccIndex, int index, string type, string info, GradeType gradeType)
		{
			gameObject.name = name;
			transform.SetParent(parent, false);
			this.ccIndex = ccIndex;
			this.type.text = type;
			this.index.text = string.Format("{0}", index);
			this.info.text = info;
			gradeInfo.SetGrade(gradeType);
		}

		public virtual void Delete ()
		{
			gradeInfo.SetGrade(GradeType.INVALID);
			info.text = string.Empty;
			index.text = string.Empty;
			type.text = string.Empty;
			ccIndex = -1;
			transform.SetParent(null);
			gameObject.name = string.Empty;
		}

		public RectTransform GetRectTransform ()
		{
			// Null if the item's transform is not a RectTransform.
			return transform as RectTransform;
		}
	}
}
