/*
 * Plays a video on a RawImage each time the object becomes active. The image stays transparent
 * until the player has prepared, so no empty frame shows. OnEnable subscribes to prepareCompleted
 * and then calls Prepare, and OnPrepareCompleted starts playback and makes the image visible.
 * OnDisable stops the player, hides the image and unsubscribes, so a later enable does not add a
 * second handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Phonics
{
    public class UIReviewBRecord : UIBase
    {
        public RawImage videoImage = null;
        public VideoPlayer videoPlayer = null;

        private void PlayVideo()
        {
            videoImage.color = Color.clear;
            videoPlayer.Prepare();
        }

        private void StopVideo()
        {
            videoPlayer.Stop();
            videoImage.color = Color.clear;
        }

        private void OnPrepareCompleted(VideoPlayer source)
        {
            videoPlayer.Play();
            videoImage.color = Color.white;
        }

        private void OnEnable()
        {
            videoImage.color = Color.clear;

            videoPlayer.prepareCompleted += OnPrepareCompleted;
            PlayVideo();
        }

        private void OnDisable()
        {
            StopVideo();
            videoImage.color = Color.clear;

            videoPlayer.prepareCompleted -= OnPrepareCompleted;
        }
    }
}
