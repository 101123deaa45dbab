/*
 * Keeps a stack of picture cards in a scroll view, where each new card pushes the older ones one
 * step toward removal; no timer moves them. SpawnItem puts a card at the front of _items and sets
 * each card's moveStep to its index. RefreshMoving then takes out any card at the last step and
 * passes it to AttackItem. HurtItem plays the hit effect on a matching card and hides it in place.
 * AttackItem and HurtArrow's callbacks destroy cards once their animations end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewBContainer : UIBase
    {
        public enum EventType
        {
            SPAWN,
            ATTACK,
            ATTACKED
        }

        public UnityEngine.Object itemPrefab = null;
        public ScrollRect itemScrollRect;

        private int _maxMoveStep = 6;
        private List<UIReviewBContainerItem> _items = new List<UIReviewBContainerItem>();

        public Action<EventType, UIReviewBContainerItem> onEvent { get; set; } = null;

        public override void Delete()
        {
            ClearItems();

            base.Delete();
        }

        public void SetData(int maxMoveStep)
        {
            _maxMoveStep = maxMoveStep;
        }

        public List<UIReviewBContainerItem> GetItems()
        {
            return _items;
        }

        public void SpawnItem(string question, Sprite sprite)
        {
            var item = (UnityEngine.Object.Instantiate(itemPrefab) as GameObject).GetComponent<UIReviewBContainerItem>();

            item.name = question;
            item.transform.SetParent(itemScrollRect.content, false);
            item.transform.SetAsFirstSibling();

            item.Create();
            item.SetData(question, sprite);
            item.Show();

            _items.Insert(0, item);

            // Index equals step: the newest card is 0 and the oldest is Count - 1, so hidden cards
            // still count toward pushing others out.
            for (var i = 0; i < _items.Count; ++i)
            {
                _items[i].moveStep = i;
            }

            // SPAWN fires before RefreshMoving, so listeners see the new card before any card it
            // pushes out is attacked.
            onEvent?.Invoke(EventType.SPAWN, item);

            RefreshMoving();
        }

        /// <summary>
        /// Picks the oldest card with a matching question that is still shown and not already being
        /// hurt. Hurt cards are hidden but stay in the list, so they keep their place.
        /// </summary>
        public void HurtItem(string question, Action<UIReviewBContainerItem> onFinished)
        {
            var arrow = _items.FindLast(x => x.GetQuestion().Equals(question) && x.IsShow() && !x.IsActing());

            if (arrow != null)
            {
                HurtArrow(arrow, onFinished);
                return;
            }

            onFinished?.Invoke(null);
        }

        public void ClearItems()
        {
            // Destroys only cards still in _items. Cards already taken out by RefreshMoving are
            // destroyed by their own attack or hurt callbacks.
            foreach (var x in _items)
            {
                x.Delete();
                UnityEngine.Object.DestroyImmediate(x.gameObject);
            }

            _items.Clear();
        }

        // 공격 받았을때 화살표를 날림.
        private void AttackItem(UIReviewBContainerItem item)
        {
            // A visible, idle card plays its attack. A hidden, idle card (already hurt) is
            // destroyed at once. A card still in its hurt animation is left alone here.
            if (item.IsShow() && !item.IsActing())
            {
                onEvent?.Invoke(EventType.ATTACK, item);

                item.Attack(_item =>
                {
                    onEvent?.Invoke(EventType.ATTACKED, _item);

                    _item.Delete();

                    UnityEngine.Object.DestroyImmediate(_item.gameObject);
                });
            }
            else if (!item.IsActing())
            {
                // 적중 효과중 상대 제거
                item.Delete();

                UnityEngine.Object.DestroyImmediate(item.gameObject);
            }
        }

        private void HurtArrow(UIReviewBContainerItem item, Action<UIReviewBContainerItem> onFinished)
        {
            if (item.IsShow())
            {
                item.Hurt(_item =>
                {
                    onFinished?.Invoke(_item);

                    // The card is hidden rather than removed, so the positions of the other cards
                    // do not shift. A card that a spawn pushed out of the list during its hurt is
                    // removed now, as AttackItem removes a hidden one.
                    _item.Hide();
                    if (!_items.Contains(_item))
                    {
                        _item.Delete();

                        UnityEngine.Object.DestroyImmediate(_item.gameObject);
                    }
                });
            }
        }

        private void RefreshMoving()
        {
            var overItems = new List<UIReviewBContainerItem>();

            for (var i = 0; i < _items.Count; ++i)
            {
                var x = _items[i];

                // With maxMoveStep 6, the sixth spawn gives the oldest card step 5 and it leaves,
                // so at most five cards stay in the list. Steps are unique, so at most one card
                // leaves per spawn.
                if (x.moveStep == (_maxMoveStep - 1))
                {
                    overItems.Add(x);
                }
            }

            foreach (var x in overItems)
            {
                // Once out of the list, HurtItem can no longer pick the card and ClearItems no
                // longer destroys it.
                _items.Remove(x);

                AttackItem(x);
            }

            overItems.Clear();
        }
    }
}
