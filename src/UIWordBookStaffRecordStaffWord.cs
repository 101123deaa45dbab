/*
 * Lays out words letter by letter on a set of horizontal staff lines and fills them in as progress
 * advances. Each AddLetters call appends one word entry to _letters, spawning a letter object per
 * non-empty string, placing it on the staff line named by the matching staffInfos entry and
 * shifting the word to sit around a given graph letter position. SetProgress later spreads 0–1
 * evenly across word entries and their slots, and DeleteLetters destroys everything added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    ///     UIWordBookStaffRecordStaffWord.
    /// </summary>
    public class UIWordBookStaffRecordStaffWord : MonoBehaviour
    {

        public Action<UIWordBookStaffRecordStaffLetter> onClick { get; set; }

        public UnityEngine.Object statffLetterPrefab;

        /// <summary>
        /// Staff lines ordered by index; AddLetters reads their anchored y to set each letter's
        /// height.
        /// </summary>
        public System.Collections.Generic.List<UnityEngine.RectTransform> anchorStaff;

        /// <summary>
        /// Fraction of the word's average letter height added above the chosen staff line.
        /// </summary>
        public float adjustHeightRatio = 0.15f;

        public UnityEngine.RectTransform wordSlot;

        /// <summary>
        /// One entry per AddLetters call, null for rejected input; inner lists keep null for empty
        /// letter strings so slot i still lines up with staffInfos[i] and with progress timing.
        /// </summary>
        private List<List<UIWordBookStaffRecordStaffLetter>> _letters = new List<List<UIWordBookStaffRecordStaffLetter>>();

        public void AddLetters(UnityEngine.Vector3 graphLetterPosition, List<string> letters, List<string> staffInfos)
        {
            // Rejected words still add a null entry, so later words keep their index and
            // SetProgress still reserves a share of progress for this one.
            if (letters == null || letters.Count == 0 || staffInfos == null || staffInfos.Count == 0 || letters.Count != staffInfos.Count)
            {
                _letters.Add(null);
                return;
            }

            float sizeX = 0;
            float sizeY = 0;
            int count = 0;
            List<UIWordBookStaffRecordStaffLetter> ls = new List<UIWordBookStaffRecordStaffLetter>();
            for (int i = 0; i < letters.Count; ++i)
            {
                var l = letters[i];
                if (string.IsNullOrEmpty(l) == false)
                {
                    var letter = (UnityEngine.Object.Instantiate(statffLetterPrefab) as UnityEngine.GameObject).GetComponent<UIWordBookStaffRecordStaffLetter>();
                    letter.gameObject.name = l;
                    letter.transform.SetParent(wordSlot, false);
                    letter.SetLetter(l);
                    letter.SetProgress(0);
                    sizeX += letter.GetSizeDelta().x;
                    sizeY += letter.GetSizeDelta().y;
                    ++count;
                    letter.onClick = OnLetterItemClick;
                    ls.Add(letter);
                }
                else
                {
                    ls.Add(null);
                }
            }

            // Average over created letters only; checking count avoids dividing by zero when every
            // string was empty. Heights 40 and 60 give 50, lifting letters by 7.5 at the default
            // ratio of 0.15.
            if (count > 0)
            {
                sizeY /= count;
            }

            _letters.Add(ls);

            float offsetLocalX = 0;
            for (int i = 0; i < ls.Count; ++i)
            {
                var letter = ls[i];
                if (letter != null)
                {
                    UnityEngine.RectTransform staff = null;
                    int staffIndex = 0;
                    // A numeric entry past the last staff falls back to the last one; text that
                    // won't parse falls back to staff 0.
                    if (int.TryParse(staffInfos[i], out staffIndex) == true)
                    {
                        if (staffIndex < anchorStaff.Count)
                        {
                            staff = anchorStaff[staffIndex];
                        }
                        else
                        {
                            staff = anchorStaff[anchorStaff.Count - 1];
                        }
                    }
                    else
                    {
                        staff = anchorStaff[0];
                    }
                    letter.SetAnchoredPosition(new UnityEngine.Vector2(offsetLocalX, staff.anchoredPosition.y + sizeY * adjustHeightRatio));
                    offsetLocalX += letter.GetSizeDelta().x;
                }
            }

            // A throwaway RectTransform under this object converts half the word's local width
            // into world units, so the parents' scale is taken into account; it is destroyed at
            // once so it never renders.
            UnityEngine.RectTransform center = new UnityEngine.GameObject().AddComponent<RectTransform>();
            center.SetParent(this.transform, false);
            center.anchoredPosition = UnityEngine.Vector2.zero;
            var position0 = center.position;
            center.anchoredPosition = new UnityEngine.Vector2(sizeX * 0.5f, 0);
            var position1 = center.position;
            UnityEngine.Object.DestroyImmediate(center.gameObject);

            //每个字母在该word中居中矫正
            UIWordBookStaffRecordStaffLetter firstActiveLetter = null;
            float firstLetterOffsetX = 0;
            for (int i = 0; i < ls.Count; ++i)
            {
                var letter = ls[i];
                if (letter != null)
                {
                    if (firstActiveLetter == null)
                    {
                        firstActiveLetter = letter;
                        // Measured before any letter moves, so every letter gets the same shift.
                        // Example: first letter at world x 10, graph letter at 4, half width 3 in
                        // world units: each letter moves left by 9, putting the first at 1, half a
                        // word width left of the graph letter.
                        firstLetterOffsetX = letter.GetPosition().x - graphLetterPosition.x;
                    }
                    UnityEngine.Vector3 position = letter.GetPosition();
                    position.x = position.x - (firstLetterOffsetX + (position1.x - position0.x));
                    letter.SetPosition(position);
                }
            }
        }

        /// <summary>
        /// Destroys immediately rather than at frame end, so an AddLetters call later in the same
        /// frame starts from a clean slot.
        /// </summary>
        public void DeleteLetters()
        {
            for (int i = 0; i < _letters.Count; ++i)
            {
                var ls = _letters[i];
                if (ls != null)
                {
                    for (int j = 0; j < ls.Count; ++j)
                    {
                        var l = ls[j];
                        if (l != null)
                        {
                            UnityEngine.Object.DestroyImmediate(l.gameObject);
                        }
                    }
                }   
            }
            _letters.Clear();
        }

        /// <summary>
        /// Each word entry gets 1/entries of the range and each slot in it, null ones included, an
        /// equal part of that; progress is spent slot by slot. Two entries, the first with four
        /// slots: unit 0.125, so 0.3 gives 1, 1, 0.4, 0 and leaves the second word at 0.
        /// </summary>
        public void SetProgress(float progress)
        {
            progress = UnityEngine.Mathf.Clamp01(progress);
            if (_letters.Count > 0)
            {
                var progressT = 1.0f / _letters.Count;
                for (int i = 0; i < _letters.Count; ++i)
                {
                    var ls = _letters[i];
                    if (ls != null && ls.Count > 0)
                    {
                        var unitTime = progressT / ls.Count;
                        for (int j = 0; j < ls.Count; ++j)
                        {
                            var l = ls[j];
                            if (l != null)
                            {
                                if (progress <= 0)
                                {
                                    l.SetProgress(0);
                                }
                                else if (progress <= unitTime)
                                {
                                    l.SetProgress(progress / unitTime);
                                }
                                else
                                {
                                    l.SetProgress(1);
                                }
                            }
                            progress -= unitTime;
                        }
                    }
                    else
                    {
                        progress -= progressT;
                    }
                }
            }
        }

        /// <summary>
        /// Letter clicks are re-raised on this word so one listener covers all of its letters.
        /// </summary>
        private void OnLetterItemClick(UIWordBookStaffRecordStaffLetter letterItem)
        {
            onClick?.Invoke(letterItem);
        }

    }
}
