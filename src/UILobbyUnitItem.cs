/*
 * Base view for one lobby unit item: a type label, an info label and a set of grade badges with at
 * most one shown. Subclasses call the protected Create with their own type word and resource id,
 * and override GetCCResId so UILobbyUnit can find items by id. Delete returns the view to a blank,
 * detached state that shows only the invalid-grade badge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyUnitItem : MonoBehaviour
    {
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
            /// All six badges are hidden first, so switching grades never leaves two visible. A
            /// grade value outside the six cases leaves every badge hidden.
            /// </summary>
            public void SetGrade( GradeType gradeType )
            {
                invalid.SetActive(false);
                s.SetActive(false);
                a.SetActive(false);
                b.SetActive(false);
                c.SetActive(false);
                d.SetActive(false);

                switch( gradeType )
                {
                    case GradeType.INVALID: invalid.SetActive(true); break;
                    case GradeType.S: s.SetActive(true); break;
                    case GradeType.A: a.SetActive(true); break;
                    case GradeType.B: b.SetActive(true); break;
                    case GradeType.C: c.SetActive(true); break;
                    case GradeType.D: d.SetActive(true); break;
                }
            }
        }

        /////////////////////////////////

        public Text type;
        public Text info;

        public GradeInfo gradeInfo;

        ///////////////////////////////////////////

        public Action<UILobbyUnitItem> onClick { get; set; } = null;

        /////////////////////////////////////////////

        protected void Create(string name, Transform parent, int index, string type, string info, GradeType gradeType, bool printLog)
        {
            this.gameObject.name = name;
            transform.SetParent(parent, false);

            // A positive index is appended to the type, so "Word" with index 3 becomes "Word 3".
            // Zero or a negative index shows the type alone, and a null type shows an empty label.
            this.type.text = index <= 0 ? (type == null ? "" : type) : string.Format(  "{0} {1}", type, index );
            this.info.text = info;

            if(printLog)
            {
                Debug.Log(   "UILobbyUnitItem.Create.0" +
                            "  name: " + name +
                            "  index: " + index +
                            "  this.type.text: " + this.type.text +
                            "  this.info.text: " + this.info.text +
                            " gradeType: " + gradeType.ToString()
                        );
            }

            // The grade badge is set last, after the labels, and runs whether or not logging is
            // on.
            gradeInfo.SetGrade(gradeType);
        }

        public virtual void Delete()
        {
            // Resetting to INVALID rather than hiding all badges leaves the invalid badge visible
            // on a blank item.
            gradeInfo.SetGrade(GradeType.INVALID);

            info.text = string.Empty;
            type.text = string.Empty;

            transform.SetParent(null);
            this.gameObject.name = string.Empty;
        }

        public RectTransform GetRectTransform()
        {
            return this.transform as RectTransform;
        }

        /// <summary>
        /// The base returns an empty string, which FindUnitItem cannot match against a non-empty
        /// id.
        /// </summary>
        public virtual string GetCCResId()
        {
            return string.Empty;
        }
    }
}
