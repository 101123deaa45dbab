/*
 * Runs a lane of question arrows that step from spawn slots toward anchorEnd on a fixed timer and
 * leave either when answered or when they pass the last step. SpawnArrow creates an arrow and puts
 * it at the front of _arrows. Update moves every arrow in _arrows one step per interval and hands
 * those at the last step to AttackArrow. HurtArrow and AttackArrow move an arrow out of _arrows
 * into _hurtArrows or _attackArrows, so it stops moving and cannot be matched again while its
 * animation plays, then destroy it in the animation's callback. onEvent reports spawns, launches
 * and finished attacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewAArrows : UIBase
    {
        public enum EventType
        {
            SPAWN,
            ATTACK,
            ATTACKED
        }

        /// <summary>
        /// Gate for Update's movement: Pause and Resume flip it, and Create turns it back on.
        /// </summary>
        private bool _isRun = true;

        public UnityEngine.Object arrowPrefab = null;
        public List<RectTransform> anchorSlots = null;
        public RectTransform anchorEnd = null;

        private int _maxMoveStep = 8;
        private float _moveIntervalTime = 1f;
        /// <summary>
        /// Arrows still moving, newest first because SpawnArrow inserts at index 0.
        /// </summary>
        private List<UIReviewAArrow> _arrows = new List<UIReviewAArrow>();
        /// <summary>
        /// Arrows whose attack animation is running, kept so ClearArrows can still destroy them
        /// before their callback does.
        /// </summary>
        private List<UIReviewAArrow> _attackArrows = new List<UIReviewAArrow>();
        private List<UIReviewAArrow> _hurtArrows = new List<UIReviewAArrow>();

        public Action<EventType, UIReviewAArrow> onEvent { get; set; } = null;

        private float _curTime;

        public override void Create()
        {
            base.Create();

            _isRun = true;
        }

        public override void Delete()
        {
            ClearArrows();

            base.Delete();
        }

        public void SetData(int maxMoveStep, float moveIntervalTime)
        {
            _maxMoveStep = maxMoveStep;
            _moveIntervalTime = moveIntervalTime;
            // Starting the countdown at a full interval makes the first move happen one interval
            // after SetData rather than on the next frame.
            _curTime = moveIntervalTime;
        }
        public void Resume()
        {
            _isRun = true;
        }

        public void Pause()
        {
            _isRun = false;
        }

        public List<UIReviewAArrow> GetArrows()
        {
            return _arrows;
        }

        public void SpawnArrow(string question)
        {
            // Leaving out the newest arrow's slot stops two arrows spawned back to back from
            // sharing a slot.
            var slotIndexes = GetRandomSlotIndexes();
            var slotIndex = slotIndexes[UnityEngine.Random.Range(0, slotIndexes.Count)];
            var slot = anchorSlots[slotIndex];
            var arrow = (UnityEngine.Object.Instantiate(arrowPrefab) as GameObject).GetComponent<UIReviewAArrow>();

            arrow.name = question;

            var rect = arrow.GetRectTransform();

            rect.SetParent(root.transform, false);
            // As first sibling, the new arrow is drawn beneath the arrows already on screen.
            rect.SetAsFirstSibling();
            rect.anchoredPosition = slot.anchoredPosition;

            arrow.Create();
            arrow.slotIndex = slotIndex;
            arrow.moveStep = 0;
            arrow.SetQuestion(question);
            arrow.Show();

            _arrows.Insert(0, arrow);
            onEvent?.Invoke(EventType.SPAWN, arrow);
        }

        public void HurtArrow(string question, Action<UIReviewAArrow> onFinished)
        {
            // FindLast over a newest-first list picks the oldest arrow with this question, which
            // is the one closest to anchorEnd.
            var arrow = _arrows.FindLast(x => x.GetQuestion().Equals(question));

            if (arrow != null)
            {
                HurtArrow(arrow, onFinished);
                return;
            }

            // With no match the callback still runs, with null, so the caller hears back even when
            // nothing was hit.
            onFinished?.Invoke(null);
        }

        public void ClearArrows()
        {
            foreach (var x in _hurtArrows)
            {
                x.Delete();
                UnityEngine.Object.DestroyImmediate(x.gameObject);
            }

            _hurtArrows.Clear();

            foreach (var x in _attackArrows)
            {
                x.Delete();
                UnityEngine.Object.DestroyImmediate(x.gameObject);
            }

            _attackArrows.Clear();

            foreach (var x in _arrows)
            {
                x.Delete();
                UnityEngine.Object.DestroyImmediate(x.gameObject);
            }

            _arrows.Clear();
        }

        // 공격 받았을때 화살표를 날림.
        private void AttackArrow(UIReviewAArrow arrow)
        {
            // Taking it out of _arrows first stops Update from moving it further and keeps
            // HurtArrow from matching it.
            _arrows.Remove(arrow);
            _attackArrows.Add(arrow);

            onEvent?.Invoke(EventType.ATTACK, arrow);

            arrow.Attack(_arrow =>
            {
                onEvent?.Invoke(EventType.ATTACKED, _arrow);

                _attackArrows.Remove(_arrow);

                _arrow.Delete();

                UnityEngine.Object.DestroyImmediate(_arrow.gameObject);
            });
        }

        private void HurtArrow(UIReviewAArrow arrow, Action<UIReviewAArrow> onFinished)
        {
            _arrows.Remove(arrow);
            _hurtArrows.Add(arrow);

            arrow.Hurt(_arrow =>
            {
                onFinished?.Invoke(arrow);

                _hurtArrows.Remove(_arrow);

                _arrow.Delete();

                UnityEngine.Object.DestroyImmediate(_arrow.gameObject);
            });
        }

        private List<int> GetRandomSlotIndexes()
        {
            var slotIndexes = new List<int>();

            for (var i = 0; i < anchorSlots.Count; ++i)
            {
                // Only the slot of _arrows[0], the newest arrow, is skipped. For example, with
                // three slots and the newest arrow in slot 1, the result is {0, 2}.
                if (_arrows.Count > 0 && _arrows[0].slotIndex == i)
                {
                    continue;
                }

                slotIndexes.Add(i);
            }

            return slotIndexes;
        }

        private void Update()
        {
            if (IsShow() == false || _isRun == false)
            {
                return;
            }

            // The countdown runs only while the panel is shown and not paused, so time spent
            // hidden or paused does not count toward the next step.
            _curTime -= Time.deltaTime;

            if (_curTime <= 0f)
            {
                _curTime = _moveIntervalTime;

                // Spreads the x distance from slot 0 to anchorEnd over maxMoveStep - 1 steps. With
                // slot 0 at x 0, anchorEnd at 700 and 8 steps, delta is 100: an arrow starting at
                // 0 reaches 700 on step 7 and is launched on step 8.
                var delta = (anchorEnd.anchoredPosition - anchorSlots[0].anchoredPosition).x / (_maxMoveStep - 1);
                var overArrows = new List<UIReviewAArrow>();

                foreach (var x in _arrows)
                {
                    x.GetRectTransform().anchoredPosition += new Vector2(delta, 0f);
                    x.moveStep += 1;

                    if (x.moveStep == _maxMoveStep)
                    {
                        overArrows.Add(x);
                    }
                }

                // Attacks run after the loop because AttackArrow removes from _arrows, which
                // cannot change while it is being enumerated.
                foreach (var x in overArrows)
                {
                    AttackArrow(x);
                }

                overArrows.Clear();
            }
        }
    }
}
