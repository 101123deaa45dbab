/*
 * Animates a character's head by showing one of several head GameObjects at a time, driven by the
 * single coroutine held in _corHead. Each head is matched to a HeadStateType by its GameObject
 * name and stays up for a random time drawn from its headTimeRange. Blinking is the idle state:
 * wink, smile and worry run once for their rolled time and then fall back to blinking. Speech
 * alternates two mouth heads until told to stop. Every Show call first stops the running
 * coroutine, and the swing Animator's isSwing flag is toggled around speech.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class UIWordBookZalreRio : UIBase
    {
        [Serializable]
        public class HeadState
        {
            public GameObject head;
            /// <summary>
            /// x and y are the lower and upper bounds, in seconds, for how long this head stays
            /// shown.
            /// </summary>
            public Vector2 headTimeRange = Vector2.zero;
        }

        public Animator swing;
        public List<HeadState> headStates = new List<HeadState>();
        public enum HeadStateType
        {
            OPEN,
            CLOSE,
            WINK,
            SMILE,
            WORRY,
            SPEACH_01,
            SPEACH_02,
        }
        private Coroutine _corHead;
        private float _remainEyeTime;
        private float _speachSpeed = 1.0f;
        
        /// <summary>
        /// Blinking starts before UIBase.Show, so the head is already animating when the panel
        /// appears.
        /// </summary>
        public override void Show()
        {
            ShowBlink();
            base.Show();
        }

        public override void Show(System.Action onFinished)
        {
            ShowBlink();
            base.Show(onFinished);
        }

        public void SetSpeachSpeed(float speachSpeed)
        {
            _speachSpeed = speachSpeed;
        }

        public void ShowBlink()
        {
            StopHeadDirection();
            _corHead = StartCoroutine(CorShowBlink());
        }

        public void ShowWink(bool isOn)
        {
            StopHeadDirection();
            if (isOn)
            {
                _corHead = StartCoroutine(CorShowWink());
            }
            else
            {
                ShowBlink();
            }
        }

        public void ShowSmile(bool isOn)
        {
            StopHeadDirection();
            if (isOn)
            {
                _corHead = StartCoroutine(CorShowSmile());
            }
            else
            {
                ShowBlink();
            }
        }

        public void ShowWorry(bool isOn)
        {        
            StopHeadDirection();
            if (isOn)
            {
                _corHead = StartCoroutine(CorShowWorry());
            }
            else
            {
                ShowBlink();
            }
        }

        /// <summary>
        /// Only toggles the swing animation. With isOn true no head coroutine is started, so the
        /// head keeps whatever was last shown.
        /// </summary>
        public void ShowSpeachWithSwing(bool isOn)
        {
            StopHeadDirection();

            if (isOn)
            {
                if (swing.gameObject.activeSelf)
                {
                    swing.SetBool("isSwing", true);
                }
            }
            else
            {
                if (swing.gameObject.activeSelf)
                {
                    swing.SetBool("isSwing", false);
                }

                ShowBlink();
            }
        }

        /// <summary>
        /// Speed scales how fast each mouth head's time runs out; for example, 2 makes a rolled 0.3
        /// s last 0.15 s.
        /// </summary>
        public void ShowSpeach(bool isOn, float speachSpeed)
        {
            StopHeadDirection();
            SetSpeachSpeed(speachSpeed);

            if (isOn)
            {
                _corHead = StartCoroutine(CorShowSpeach());
            }
            else
            {
                ShowBlink();
            }
        }

        /// <summary>
        /// Swing is reset only when a coroutine was running, and an inactive swing object is left
        /// alone.
        /// </summary>
        private void StopHeadDirection()
        {
            if (_corHead != null)
            {
                StopCoroutine(_corHead);
                _corHead = null;
                if (swing.gameObject.activeSelf)
                {
                    swing.SetBool("isSwing", false);
                }
            }
        }

        private void ShowHead(HeadStateType headStateType)
        {
            HideHeadAll();
            // Find returns null when no head is named exactly like the enum value, so each
            // requested state needs a matching head or the next line throws.
            HeadState headState = headStates.Find((x) => x.head.name.Equals(headStateType.ToString()));
            headState.head.SetActive(true);
            // Random.Range on floats may return either bound. A zero range makes the head switch
            // on the next frame.
            _remainEyeTime = UnityEngine.Random.Range(headState.headTimeRange.x, headState.headTimeRange.y);
        }

        private void HideHeadAll()
        {
            foreach(HeadState headState in headStates)
            {
                headState.head.SetActive(false);
            }
        }

        /// <summary>
        /// Loops forever, flipping between OPEN and CLOSE whenever the rolled time runs out. It
        /// ends only through StopHeadDirection or the object being disabled.
        /// </summary>
        IEnumerator CorShowBlink()
        {
            bool isOpenEye = true;
            ShowHead(HeadStateType.OPEN);
            while (true)
            {
                _remainEyeTime -= Time.deltaTime;
                if (_remainEyeTime < 0f)
                {
                    if (isOpenEye)
                    {
                        isOpenEye = false;
                        ShowHead(HeadStateType.CLOSE);
                    }
                    else
                    {
                        isOpenEye = true;
                        ShowHead(HeadStateType.OPEN);
                    }
                }
                yield return null;
            }
        }
        
        IEnumerator CorShowWink()
        {
            ShowHead(HeadStateType.WINK);
            while (true)
            {
                _remainEyeTime -= Time.deltaTime;
                if (_remainEyeTime < 0f)
                {
                    break;
                }
                yield return null;
            }
            // Clearing _corHead before ShowBlink keeps ShowBlink's StopHeadDirection from stopping
            // this coroutine or resetting swing.
            _corHead = null;
            ShowBlink();
        }

        IEnumerator CorShowSmile()
        {
            ShowHead(HeadStateType.SMILE);
            while (true)
            {
                _remainEyeTime -= Time.deltaTime;
                if (_remainEyeTime < 0f)
                {
                    break;
                }
                yield return null;
            }
            // Same hand-off back to blinking as the wink.
            _corHead = null;
            ShowBlink();
        }

        IEnumerator CorShowWorry()
        {
            ShowHead(HeadStateType.WORRY);
            while (true)
            {
                _remainEyeTime -= Time.deltaTime;
                if (_remainEyeTime < 0f)
                {
                    break;
                }
                yield return null;
            }
            _corHead = null;
            ShowBlink();
        }

        /// <summary>
        /// Loops until stopped, alternating SPEACH_01 and SPEACH_02, with each countdown scaled by
        /// _speachSpeed.
        /// </summary>
        IEnumerator CorShowSpeach()
        {
            bool isFirstSpeach = true;
            ShowHead(HeadStateType.SPEACH_01);
            while (true)
            {
                _remainEyeTime -= Time.deltaTime * _speachSpeed;
                if (_remainEyeTime < 0f)
                {
                    if (isFirstSpeach)
                    {
                        isFirstSpeach = false;
                        ShowHead(HeadStateType.SPEACH_02);
                    }
                    else
                    {
                        isFirstSpeach = true;
                        ShowHead(HeadStateType.SPEACH_01);
                    }
                }
                yield return null;
            }
        }
    }
}
