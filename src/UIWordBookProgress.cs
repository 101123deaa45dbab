/*
 * Shows repeat-count progress in one of two layouts, where each ModeInfo pairs a mode with its
 * root, repeat-count objects and star toggles. Create picks THREE. SetMode activates the matching
 * root and resets stars to zero, and SetStarCount then updates only the current layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookProgress : UIBase
    {
        public enum Mode
        {
            ONE,
            THREE,
        }

        [System.Serializable]
        public class ModeInfo
        {
            public Mode mode;
            public GameObject root;
            public List<GameObject> repeatCounts;
            public List<Toggle> stars;
        }

        public List<ModeInfo> modeInfos;

        private ModeInfo _curMode;

        public override void Create()
        {
            base.Create();
            SetMode(Mode.THREE);
        }

        public void SetMode(Mode mode)
        {
            // If no entry matches, every root is hidden and _curMode keeps its previous value.
            foreach(ModeInfo mi in modeInfos)
            {
                if (mi.mode == mode)
                {
                    _curMode = mi;
                    mi.root.SetActive(true);
                    SetStarCount(0);
                }
                else
                {
                    mi.root.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows only repeatCounts[starCount] and turns on the first starCount stars; for example,
        /// 2 shows repeatCounts[2] with stars 0 and 1 on. A count at or past the list size shows no
        /// repeat-count object, and nothing happens before a mode is set.
        /// </summary>
        public void SetStarCount(int starCount)
        {
            if (_curMode != null)
            {
                for (int i = 0; i < _curMode.repeatCounts.Count; i++)
                {
    		if (i == starCount)
    		{
                        _curMode.repeatCounts[i].SetActive(true);
                    }
                    else
                    {
                        _curMode.repeatCounts[i].SetActive(false);
                    }
                }

                for (int i = 0; i < _curMode.stars.Count; i++)
                {
    		if (i < starCount)
    		{
                        _curMode.stars[i].isOn = true;
                    }
                    else
                    {
                        _curMode.stars[i].isOn = false;
                    }
                }
            }
        }
    }
}
