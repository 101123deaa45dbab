/*
 * Holds the vowel-play scene's references and tuning values: letter anchors and target area, the
 * alphabet items, left and right letter displays, the effects group, and curves and durations for
 * moving letters; no behaviour is defined here beyond UIBase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVowelPlayVowel.
    /// </summary>
    public class UIWordBookVowelPlayVowel : UIBase
    {
        /// <summary>
        /// 5个字母的固定anchor.
        /// </summary>
        public List<RectTransform> anchorAlphabets;
        /// <summary>
        /// 元音单词展示区域.
        /// </summary>
        public RectTransform anchorTarget;

        public List<UIWordBookVowelPlayVowelAlphabet> alphabets;
        public UIWordBookVowelPlayVowelAlphabetLeft alphabetLeft;
        public UIWordBookVowelPlayVowelAlphabetRight alphabetRight;

        public UIWordBookVowelPlayEffects effects;

        public AnimationCurve alphabetMoveCurve;
        public AnimationCurve alphabetScaleCurve;

        public float movingShowTime = 0.3f;
        public float movingHideTime = 0.1f;
    }
}
