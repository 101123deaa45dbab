/*
 * A single card that shows a question's picture and runs at most one timed action, attack or hurt,
 * tracked in _corDir. Starting either action stops the one in progress, whose callback then never
 * runs; Delete does the same. Each action clears _corDir, waits one more frame, then calls its
 * onFinished, so IsActing is already false inside the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewBContainerItem : UIBase
    {
        public int moveStep { get; set; } = 0;

        public Image picture = null;
        public GameObject explosionEffect = null;

        public float attackTime = 0.5f;
        public float hurtTime = 0.5f;

        private string _question = string.Empty;

        private Coroutine _corDir = null;

        public override void Create()
        {
            base.Create();

            explosionEffect.SetActive(false);
        }

        public override void Delete()
        {
            StopCorDir();

            base.Delete();
        }

        public string GetQuestion()
        {
            return _question;
        }

        public void SetData(string question, Sprite picture)
        {
            _question = question;

            if (picture != null)
            {
                var pictureRt = this.picture.transform as RectTransform;
                var pictureSizeDelta = pictureRt.sizeDelta;

                // Keeps the current width and matches the sprite's aspect ratio: width 200 with a
                // 400×300 sprite gives height 150.
                pictureSizeDelta.y = (pictureSizeDelta.x * picture.rect.height) / picture.rect.width;
                pictureRt.sizeDelta = pictureSizeDelta;

                this.picture.useSpriteMesh = true;
                this.picture.sprite = picture;
            }
            else
            {
                // A null sprite clears the image but leaves its size as it was.
                this.picture.sprite = null;
            }
        }

        public bool IsActing()
        {
            if (_corDir == null)
            {
                return false;
            }

            return true;
        }

        public void Attack(Action<UIReviewBContainerItem> onFinished)
        {
            StopCorDir();

            _corDir = StartCoroutine(CorAttack(onFinished));
        }

        public void Hurt(Action<UIReviewBContainerItem> onFinished)
        {
            StopCorDir();

            _corDir = StartCoroutine(CorHurt(onFinished));
        }

        private void StopCorDir()
        {
            if (_corDir != null)
            {
                StopCoroutine(_corDir);
                _corDir = null;
            }
        }

        private IEnumerator CorAttack(Action<UIReviewBContainerItem> onFinished)
        {
            yield return new WaitForSeconds(attackTime);

            _corDir = null;

            yield return null;

            onFinished?.Invoke(this);
        }

        private IEnumerator CorHurt(Action<UIReviewBContainerItem> onFinished)
        {
            // The explosion effect shows for hurtTime seconds of the hurt action.
            explosionEffect.SetActive(true);

            yield return new WaitForSeconds(hurtTime);

            explosionEffect.SetActive(false);

            _corDir = null;

            yield return null;

            onFinished?.Invoke(this);
        }
    }
}
