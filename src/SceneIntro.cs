/*
 * Shows one video clip as an intro scene framed by the shared screen fader, then reports that the
 * next scene may follow. Load creates the intro UI with its video panel hidden and calls back one
 * frame later. Play runs PlaySequence on the parameter, Stop cancels it, and Unload hides the
 * video, waits a frame and deletes the UI. PlaySequence shows the video panel, plays the clip and
 * hides the fader. It then waits for playback to end, shows the fader again, clears the clip and
 * sets CurStatus to FINISH_GO_TO_NEXT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using Newtonsoft.Json;

namespace Phonics
{
    public sealed class SceneIntro : SceneBase
    {
        //-------------------------
        // Declaration of variables
        //-------------------------

        // UI overlay

        public UIIntroMgr uiIntroMgr;

        //-------------------------

        // Corotine

        private Coroutine _corPlaySequence;

        //-------------------------
        // Declaration of methods
        //-------------------------

        public override void Load(Action onFinished) { StartCoroutine(LoadSequence(onFinished)); }
        
        public override void Unload(Action onFinished)  { StartCoroutine(UnloadSequence(onFinished)); }
        
        /// <summary>
        /// The parameter reaches PlaySequence unchanged, where it is read as a VideoClip. The
        /// coroutine handle is kept so Stop can cancel it.
        /// </summary>
        public override void Play(object parameter)
        {
            Debug.Log("SceneIntro.Play.0  parameter: " + parameter?.ToString());
            base.Play(parameter);

            _corPlaySequence = StartCoroutine(PlaySequence(parameter));
        }

        public override void Stop()
        {
            // Only the coroutine is cancelled here. The video and fader are left as the sequence
            // last set them.
            if (_corPlaySequence != null)
            {
                StopCoroutine(_corPlaySequence);
                _corPlaySequence = null;
            }

            base.Stop();
        }

        //-------------------------

        // Sequence method

        private IEnumerator LoadSequence(Action onFinished)
        {
            // The base load runs first with no callback, because the caller's onFinished is
            // invoked only at the end of this sequence.
            base.Load(null);

            // UI

            uiIntroMgr.Create();

            // The video panel starts hidden, so the Show call in PlaySequence begins from a hidden
            // panel.
            uiIntroMgr.video.Hide();
            
            // Wait one frame
            yield return null;

            onFinished?.Invoke();
        }

        private IEnumerator UnloadSequence(Action onFinished)
        {
            // The video is hidden and one frame passes before the UI is deleted. The base unload
            // runs after the UI is gone, and only then is the caller notified.
            uiIntroMgr.video.Hide();
            
            // Wait one frame
            yield return null;

            // UI

            uiIntroMgr.Delete();

            base.Unload(null);

            onFinished?.Invoke();
        }

        private IEnumerator PlaySequence(object parameter)
        {
            Debug.Log("SceneIntro.PlaySequence.0  parameter: " + parameter?.ToString());

            // A parameter that is not a VideoClip, including null, gives null here, and that null
            // is what gets assigned as the clip.
            VideoClip t_videoClip = parameter as VideoClip;
            
            // dirCount counts transitions still running. Each Show or Hide call raises it and its
            // completion callback lowers it, so the loops below wait one frame at a time until
            // that transition ends.
            int dirCount = 0;
                
            Debug.Log("SceneIntro.PlaySequence.1  uiIntroMgr.video: " + uiIntroMgr.video?.ToString() + "  t_videoClip: " + t_videoClip?.ToString());

            dirCount++;
            uiIntroMgr.video.Show(() =>
            {
                dirCount--;
            });
                
            while (dirCount > 0)
            {
                yield return null;
            }

            Debug.Log("SceneIntro.PlaySequence.2  uiIntroMgr.video: " + uiIntroMgr.video?.ToString());

            // The clip is assigned only after the panel has finished showing. Playback starts
            // before the fader is hidden.
            uiIntroMgr.video.videoPlayer.clip = t_videoClip;
            uiIntroMgr.video.PlayVideo();

            Debug.Log("SceneIntro.PlaySequence.3");
                
            dirCount++;
            // Hiding the shared fader is the fade in that uncovers the playing video.
            App.Inst.uiCommonMgr.fader.Hide(() =>
            {
                dirCount--;
            });
                
            while (dirCount > 0)
            {
                yield return null;
            }

            Debug.Log("SceneIntro.PlaySequence.4");

            // Polls IsPlayVideo every frame, so the scene stays here for the length of the clip.
            yield return new WaitUntil(() => uiIntroMgr.video.IsPlayVideo() == false);

            Debug.Log("SceneIntro.PlaySequence.5");

            dirCount++;
            // Showing the fader again is the fade out. The video is stopped and its clip cleared
            // only once the fader has finished showing.
            App.Inst.uiCommonMgr.fader.Show(() =>
            {
                dirCount--;
            });
                
            while (dirCount > 0)
            {
                yield return null;
            }

            uiIntroMgr.video.StopVideo();
            uiIntroMgr.video.videoPlayer.clip = null;

            // The handle is cleared before the status is set, so a later Stop has nothing to
            // cancel. FINISH_GO_TO_NEXT with a null parameter is the status this scene finishes
            // with.
            _corPlaySequence = null;
            CurStatus = Status.FINISH_GO_TO_NEXT;
            CurStatusParameter = null;
        }
    }
}
