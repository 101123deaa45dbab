/*
 * Makes the eyes blink while the panel is shown, by swapping an open-eye and a closed-eye object
 * on random timers. Both Show overloads reset the eyes to open with a fresh open duration. Update
 * then counts down and toggles the state whenever the timer drops below zero. With the default
 * ranges, the eyes stay open for 3 to 5 seconds and close for 0.1 to 0.15 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UITitleZalreRio : UIBase
    {
        public GameObject openEye = null;
        public GameObject closeEye = null;

        /// <summary>
        /// x and y are the lower and upper bounds, in seconds, passed to Random.Range.
        /// </summary>
        public Vector2 openEyeTimeRange = new Vector2(3f, 5f);
        public Vector2 closeEyeTimeRange = new Vector2(0.1f, 0.15f);

        private bool _isOpenEye = true;
        private float _eyeTime = 0;

        public override void Show()
        {
            openEye.SetActive(true);
            closeEye.SetActive(false);
            _isOpenEye = true;
            _eyeTime = UnityEngine.Random.Range(openEyeTimeRange.x, openEyeTimeRange.y);

            base.Show();
        }

        public override void Show(System.Action onFinished)
        {
            openEye.SetActive(true);
            closeEye.SetActive(false);
            _isOpenEye = true;
            _eyeTime = UnityEngine.Random.Range(openEyeTimeRange.x, openEyeTimeRange.y);

            base.Show(onFinished);
        }

        private void Update()
        {
            if (IsShow())
            {
                // The timer does not advance while the panel is hidden, and Show restarts it
                // anyway.
                _eyeTime -= Time.deltaTime;

                if (_eyeTime < 0)
                {
                    // close -> open
                    if (_isOpenEye == false)
                    {
                        _isOpenEye = true;
                        openEye.SetActive(true);
                        closeEye.SetActive(false);
                        _eyeTime = UnityEngine.Random.Range(openEyeTimeRange.x, openEyeTimeRange.y);
                    }
                    // open -> close
                    else
                    {
                        _isOpenEye = false;
                        openEye.SetActive(false);
                        closeEye.SetActive(true);
                        _eyeTime = UnityEngine.Random.Range(closeEyeTimeRange.x, closeEyeTimeRange.y);
                    }
                }
            }
        }
    }
}
