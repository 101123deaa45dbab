/*
 * Lane of question arrows for the review game. SpawnArrow puts a new arrow at a random slot, and
 * Update moves every live arrow right by one fixed step each interval. An arrow that has taken the
 * maximum number of steps is moved into an attacking state, plays its attack and is then
 * destroyed. HurtArrow moves the oldest live arrow with a matching question into a hurt state
 * instead. Three lists keep each arrow in exactly one state, live, attacking or hurt. onEvent
 * reports spawn, attack start and attack end to the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class UIReviewGAPlates : UIBase
    {
        public enum EventType
        {
            SPAWN, ATTACK, ATTACKED
        }

        //////////////////////////////////

        public UnityEngine.Object arrowPrefab;
        public List<RectTransform> anchorSlots;
        public RectTransform anchorEnd;

        ///////////////////////////////////

        public System.Action<EventType, UIReviewAArrow> onEvent { get; set; } = null;

        //////////////////////////////////

        bool _isRun = true;

        /// <summary>
        /// The defaults of 8 steps and 1 second apply until SetData replaces them.
        /// </summary>
        int _maxMoveStep = 8;
        float _moveIntervalTime = 1.0f;

        float _curTime = 0.0f;

        /// <summary>
        /// Newest arrows are held at index 0, so the end of the list holds the arrow that has moved
        /// furthest.
        /// </summary>
        List<UIReviewAArrow> _arrows = new List<UIReviewAArrow>();
        List<UIReviewAArrow> _attackArrows = new List<UIReviewAArrow>();
        List<UIReviewAArrow> _hurtArrows = new List<UIReviewAArrow>();

        ///////////////////////////////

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

        ////////////////////////////////

        public void SetData(int maxMoveStep, float moveIntervalTime)
        {
            _maxMoveStep = maxMoveStep;
            _moveIntervalTime = moveIntervalTime;
            // The countdown starts at a full interval, so the first move happens one interval
            // after SetData.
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
            // This returns the internal list itself, not a copy, so callers see later spawns and
            // removals.
            return _arrows;
        }

        public void SpawnArrow(string question)
        {
            List<int> indexes = GetRandomSlotIndexes();
            // Random.Range with integers excludes the upper bound, so any listed slot can be
            // picked.
            int slotIndex = indexes[UnityEngine.Random.Range(0, indexes.Count)];

            RectTransform anchorSlot = anchorSlots[slotIndex];

            GameObject go = GameObject.Instantiate(arrowPrefab) as GameObject;
            UIReviewAArrow arrow = go.GetComponent<UIReviewAArrow>();

            go.name = question;

            RectTransform _rect = arrow.GetRectTransform();
            _rect.SetParent(this.root.transform, false);
            // Moving the arrow to the first sibling draws it under the arrows already in the lane.
            _rect.SetAsFirstSibling();
            _rect.anchoredPosition = anchorSlot.anchoredPosition;

            arrow.Create();
            arrow.slotIndex = slotIndex;
            arrow.moveStep = 0;
            arrow.SetQuestion(question);
            arrow.Show();

            // The arrow is inserted at the front so that GetRandomSlotIndexes can check the newest
            // arrow's slot.
            _arrows.Insert(0, arrow);

            this.onEvent?.Invoke(EventType.SPAWN, arrow);
        }

        public void HurtArrow(string question, System.Action<UIReviewAArrow> onFinished)
        {
            // FindLast, combined with newest-first ordering, picks the oldest live arrow with this
            // question, which is the one closest to attacking. Arrows already attacking or hurt
            // are not searched.
            UIReviewAArrow arrow = _arrows.FindLast(delegate (UIReviewAArrow x) { return x.GetQuestion().Equals(question); });
            if (arrow != null)
            {
                HurtArrow(arrow, onFinished);
            }
            else
            {
                // When no arrow matches, the callback still runs right away, with null.
                if (null != onFinished)
                    onFinished(null);
            }
        }

        public void ClearArrows()
        {
            // Each arrow's Delete stops its running sequence before the object is destroyed, so no
            // pending callback touches a destroyed arrow or these lists.
            foreach (UIReviewAArrow arrow in _hurtArrows)
            {
                arrow.Delete();
                DestroyImmediate(arrow.gameObject);
            }
            _hurtArrows.Clear();

            foreach (UIReviewAArrow arrow in _attackArrows)
            {
                arrow.Delete();
                DestroyImmediate(arrow.gameObject);
            }
            _attackArrows.Clear();

            foreach (UIReviewAArrow arrow in _arrows)
            {
                arrow.Delete();
                DestroyImmediate(arrow.gameObject);
            }
            _arrows.Clear();
        }

        /////////////////////////////////////////////

        private void AttackArrow(UIReviewAArrow arrow)
        {
            // The arrow leaves the live list before its attack starts, so Update no longer moves
            // it and HurtArrow cannot find it.
            _arrows.Remove(arrow);
            _attackArrows.Add(arrow);

            this.onEvent?.Invoke(EventType.ATTACK, arrow);

            arrow.Attack(
                        delegate (UIReviewAArrow _arrow)
                        {
                            // ATTACKED fires while the arrow still exists, and the arrow is
                            // destroyed right after.
                            this.onEvent?.Invoke(EventType.ATTACKED, _arrow);
                            _attackArrows.Remove(_arrow);
                            _arrow.Delete();
                            DestroyImmediate(_arrow.gameObject);
                        }
                    );
        }

        private void HurtArrow(UIReviewAArrow arrow, System.Action<UIReviewAArrow> onFinished)
        {
            _arrows.Remove(arrow);
            _hurtArrows.Add(arrow);

            arrow.Hurt(
                        delegate (UIReviewAArrow _arrow)
                        {
                            // The caller's callback runs before the arrow is deleted and
                            // destroyed, so it can still read the arrow.
                            if (null != onFinished)
                                onFinished(arrow);
                            _hurtArrows.Remove(_arrow);
                            _arrow.Delete();
                            DestroyImmediate(_arrow.gameObject);
                        }
                    );
        }

        List<int> GetRandomSlotIndexes()
        {
            List<int> indexes = new List<int>();

            for (int i = 0; i < anchorSlots.Count; ++i)
            {
                // Only the slot of the newest arrow is excluded, so two arrows in a row never
                // spawn on the same slot. With two or more slots the list is never empty.
                if (!(_arrows.Count > 0 && (_arrows[0].slotIndex == i)))
                {
                    indexes.Add(i);
                }
            }

            return indexes;
        }

        ////////////////////////////////////////////////////

        void Update()
        {
            // Moving stops while the lane is hidden or paused. Attack and hurt sequences run on
            // the arrows themselves and keep going.
            if (IsShow())
            {
                if (true == _isRun)
                {
                    _curTime -= Time.deltaTime;

                    if (_curTime <= 0.0f)
                    {
                        // The countdown is reset to a full interval, and any time it overshot is
                        // dropped.
                        _curTime = _moveIntervalTime;

                        float mulVec = (anchorEnd.anchoredPosition - anchorSlots[0].anchoredPosition).x;
                        // Only x changes, so each arrow stays level with its spawn slot, and the
                        // step spans the distance from slot 0 to the end anchor over _maxMoveStep
                        // - 1 moves. For example, with slot 0 at x -400, the end at 300 and 8
                        // steps, each move is 100. The seventh move reaches 300, and the eighth
                        // moves one step further and starts the attack.
                        float plusVec = mulVec / (float)(_maxMoveStep - 1);

                        List<UIReviewAArrow> attackArrows = new List<UIReviewAArrow>();

                        foreach (UIReviewAArrow arrow in _arrows)
                        {
                            arrow.GetRectTransform().anchoredPosition += new Vector2(plusVec, 0.0f);
                            // moveStep counts moves taken, and the arrow attacks on the move where
                            // it equals _maxMoveStep.
                            if (++arrow.moveStep == _maxMoveStep)
                            {
                                attackArrows.Add(arrow);
                            }
                        }

                        // AttackArrow removes arrows from _arrows, so they are collected first and
                        // handed over after the loop, because the live list must not change while
                        // it is being enumerated.
                        foreach (UIReviewAArrow arrow in attackArrows)
                        {
                            AttackArrow(arrow);
                        }

                        attackArrows.Clear();
                    }
                }
            }
        }
    }
}
