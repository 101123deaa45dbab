/*
 * Plays the intro clip on a raw image and keeps the image transparent until the player has
 * finished preparing. Create hooks the player events and Delete unhooks them. PlayVideo sets the
 * playing flag and starts preparation, and the prepare callback starts playback and makes the
 * image visible. Reaching the clip end, or calling StopVideo, clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Phonics
{
	public class UIIntroVideo : UIBase
	{
		public RawImage videoImage;
		public VideoPlayer videoPlayer;

		private bool _isPlaying = false;

		public override void Create ()
		{
			base.Create();

			videoImage.color = Color.clear;

			videoPlayer.prepareCompleted += OnPrepareCompleted;
			videoPlayer.loopPointReached += OnLoopPointReached;
		}

		public override void Delete ()
		{
			videoPlayer.loopPointReached -= OnLoopPointReached;
			videoPlayer.prepareCompleted -= OnPrepareCompleted;

			videoImage.color = Color.clear;

			base.Delete();
		}

		public bool IsPlayVideo()
		{
			return _isPlaying;
		}

		public void PlayVideo()
		{
			_isPlaying = true;

			videoImage.color = Color.clear;
			videoPlayer.Prepare();
		}

		public void StopVideo()
		{
			videoPlayer.Stop();

			videoImage.color = Color.clear;

			_isPlaying = false;
		}

		void OnPrepareCompleted (VideoPlayer source)
		{
			videoPlayer.Play();

			videoImage.color = Color.white;
		}

		void OnLoopPointReached (VideoPlayer source)
		{
			_isPlaying = false;
		}
	}
}
