/*
 * Popup that plays a video page inside an embedded Vuplex canvas web view. SetUrl discards any
 * existing web view, reinitialises the prefab and starts OnPlayVideo, which sets the initial URL,
 * waits for initialisation and then hooks URL-change logging. Closing disposes the web view and
 * the load task before reporting CLOSE, and OnVideoFinished reports VIDEO_FINISHED_PLAY through
 * the same onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;
using System.Threading.Tasks;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVideoPopUp.
    /// </summary>
    public class UIWordBookVideoPopUp : UIBase
    {
        public enum Click
        {
            CLOSE,
            VIDEO_FINISHED_PLAY
        }

        public Action<Click> onClick { get; set; }

        public CanvasWebViewPrefab_cstm canvasWebViewPrefab;

        private Task videoPlayTask;

        public override void Create()
        {
            Debug.Log("UIWordBookVideoPopUp.Create.0");
            base.Create();

        }

        public override void Show()
        {
            base.Show();
        }

        public override void Show(Action onFinished)
        {
            base.Show(onFinished);
        }

        public void OnCloseBtnClick()
        {
            Debug.Log("UIWordBookVideoPopUp.OnCloseBtnClick.0");
            // The IsDisposed check avoids disposing a view twice; clearing the field afterwards
            // lets the next SetUrl start from nothing.
            if (canvasWebViewPrefab.WebView != null && !canvasWebViewPrefab.WebView.IsDisposed) {
                canvasWebViewPrefab.WebView.Dispose();
            }
            canvasWebViewPrefab.WebView = null;

            // Task.Dispose throws on a task that has not completed, so a load still waiting is
            // left alone.
            if (videoPlayTask != null && videoPlayTask.IsCompleted) {
                videoPlayTask.Dispose();
            }

            onClick?.Invoke(Click.CLOSE);
        }

        private bool isPlaying = true;

        public void SetUrl(string url)
        {
            Debug.Log("UIWordBookVideoPopUp.setUrl.0  url: " + url);

            // Same disposal as close, so repeated SetUrl calls replace the old web view rather
            // than keeping it alongside the new one.
            if (canvasWebViewPrefab.WebView != null && !canvasWebViewPrefab.WebView.IsDisposed) {
                canvasWebViewPrefab.WebView.Dispose();
            }
            
            canvasWebViewPrefab.WebView = null;

            canvasWebViewPrefab.InitCanvasPrefab();

            // The load runs on the main thread, as the web view needs; videoPlayTask is kept so close
            // can dispose it once complete.
            videoPlayTask = OnPlayVideo(url);
        }


        private async Task OnPlayVideo(string url) {

            Debug.Log("UIWordBookVideoPopUp.OnPlayVideo.0  url: " + url);

            // Set before waiting so the web view loads this URL once it finishes initialising.
            canvasWebViewPrefab.InitialUrl = url;

            await canvasWebViewPrefab.WaitUntilInitialized();

            Debug.Log("UIWordBookVideoPopUp.OnPlayVideo.1");

            canvasWebViewPrefab.WebView.UrlChanged += (sender, eventArgs) => {};
            // Removing the handler before adding it keeps exactly one OnUrlChanged subscription
            // even if this runs again on the same web view.
            canvasWebViewPrefab.WebView.UrlChanged -= OnUrlChanged;
            canvasWebViewPrefab.WebView.UrlChanged += OnUrlChanged;

            Debug.Log("UIWordBookVideoPopUp.OnPlayVideo.2");
        }


        void OnUrlChanged(object sender, UrlChangedEventArgs eventArgs) {
            Debug.Log("UIWordBookVideoPopUp.OnUrlChanged  URL changed  eventArgs.Url: " + eventArgs.Url);
        }


        public void OnVideoFinished()
        {
            onClick?.Invoke(Click.VIDEO_FINISHED_PLAY);
        }

        public void touchRenderArea() {
            isPlaying = !isPlaying;
        }
    }
}
