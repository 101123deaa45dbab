/*
 * One moving arrow in the review game that carries a question text and plays a timed attack or
 * hurt sequence. Each sequence reports back through a callback when it ends. Only one sequence
 * runs at a time, because starting either one stops whatever coroutine is tracked in _corDir, and
 * Delete does the same, so a deleted arrow never calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewAArrow : UIBase
    {
        public Text question;

        public GameObject explosionEffect;

        public float attackTime = 0.5f;
        public float hurtTime = 0.5f;

        string _question = string.Empty;

        /// <summary>
        /// This tracks the running attack or hurt coroutine so it can be stopped. It is null when
        /// idle.
        /// </summary>
        Coroutine _corDir = null;

        /// <summary>
        /// These are set by the plates owner: slotIndex is the spawn slot and moveStep counts steps
        /// taken toward the end anchor.
        /// </summary>
        public int slotIndex { get; set; } = -1;
        public int moveStep { get; set; }

        public override void Create()
        {
            base.Create();

            // The explosion stays hidden until a hurt sequence shows it.
            explosionEffect.SetActive(false);
        }

        public override void Delete()
        {
            StopCorDir();

            base.Delete();
        }

        public RectTransform GetRectTransform()
        {
            return this.transform as RectTransform;
        }

        ///////////////////////////////////////

        public string GetQuestion()
        {
            return _question;
        }

        public void SetQuestion(string question)
        {
            // The question is cached separately from the Text component so that lookups compare
            // the exact string that was set.
            _question = question;
            this.question.text = question;
        }

        public void Attack(System.Action<UIReviewAArrow> onFinished)
        {
            // Any earlier sequence is stopped first, so its callback never fires once a new one
            // starts.
            StopCorDir();

            _corDir = StartCoroutine(CorAttack(onFinished));
        }

        public void Hurt(System.Action<UIReviewAArrow> onFinished)
        {
            StopCorDir();

            _corDir = StartCoroutine(CorHurt(onFinished));
        }

        void StopCorDir()
        {
            if (_corDir != null)
            {
                StopCoroutine(_corDir);
                _corDir = null;
            }
        }

        /////////////////////

        IEnumerator CorAttack(System.Action<UIReviewAArrow> onFinished)
        {
            yield return new WaitForSeconds(attackTime);

            // The handle is cleared before the extra one-frame wait, so the callback runs one
            // frame after attackTime. A StopCorDir during that frame no longer stops it.
            _corDir = null;
            yield return null;

            if (null != onFinished)
                onFinished(this);
        }

        IEnumerator CorHurt(System.Action<UIReviewAArrow> onFinished)
        {
            // The explosion is visible for exactly hurtTime and hidden again before the callback
            // runs.
            explosionEffect.SetActive(true);

            yield return new WaitForSeconds(hurtTime);

            explosionEffect.SetActive(false);

            _corDir = null;
            yield return null;

            if (null != onFinished)
                onFinished(this);
        }
    }
}
