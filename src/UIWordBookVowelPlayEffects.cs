/*
 * Fades a list of effect objects in one after another, or out all together, with one fade running
 * at a time: Show and Hide both stop any running coroutine before starting their own, and each
 * coroutine clears _corDir when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVowelPlayEffects.
    /// </summary>
    public class UIWordBookVowelPlayEffects : MonoBehaviour
    {
        public List<UIWordBookVowelPlayEffect> effects = new List<UIWordBookVowelPlayEffect>();

        public float effectUnitShowTime;
        public float effectUnitShowWaitTime;

        private Coroutine _corDir = null;

        public void Show()
        {
            Cancel();
            _corDir = StartCoroutine(ShowDir());
        }

        public void Hide()
        {
            Cancel();
            _corDir = StartCoroutine(HideDir());
        }

        /// <summary>
        /// Stopping a coroutine mid-fade leaves effects at whatever alpha they reached; the next
        /// Show or Hide resets all of them first.
        /// </summary>
        private void Cancel()
        {
            if (_corDir != null)
            {
                StopCoroutine(_corDir);
                _corDir = null;
            }
        }

        /// <summary>
        /// Starts from every effect hidden at alpha 0, then reveals them in list order. With three
        /// effects, 0.2 s show and 0.1 s wait, the run takes about 0.9 s; a show time of 0 skips
        /// the fade loop, so no division by zero occurs and alpha jumps to 1.
        /// </summary>
        private IEnumerator ShowDir()
        {
            foreach (var e in effects)
            {
                e.gameObject.SetActive(false);
                e.canvasGroup.alpha = 0;
            }
            for (int i = 0; i < effects.Count; ++i)
            {
                var effect = effects[i];
                effect.gameObject.SetActive(true);
                float maxTime = effectUnitShowTime;
                float curTime = 0;
                while (curTime < maxTime)
                {
                    effect.canvasGroup.alpha = curTime / maxTime;
                    curTime += Time.deltaTime;
                    yield return null;
                }
                effect.canvasGroup.alpha = 1;
                yield return new UnityEngine.WaitForSeconds(effectUnitShowWaitTime);
            }
            _corDir = null;
        }

        private IEnumerator HideDir()
        {
            foreach (var e in effects)
            {
                e.gameObject.SetActive(true);
                e.canvasGroup.alpha = 1;
            }

            // A fixed 0.05 s fade for all effects together, separate from the show timings; the
            // loop stops once curTime drops below zero, so alpha never goes negative.
            float maxTime = 0.05f;
            float curTime = maxTime;
            while (curTime >= 0)
            {
                for (int i = 0; i < effects.Count; ++i)
                {
                    effects[i].canvasGroup.alpha = curTime / maxTime;
                }
                curTime -= Time.deltaTime;
                yield return null;
            }
            foreach (var e in effects)
            {
                e.gameObject.SetActive(false);
            }
            _corDir = null;
        }
    }
}
