// Stand-in for the Vuplex 3D WebView plug-in (namespace Vuplex.WebView): a web view that logs the
// address it was given and tells of it through UrlChanged; there is no browser and nothing is shown.
// The plug-in's AuthRequestedEventArgs came with the game and stays in src/.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Vuplex.WebView
{
    public class UrlChangedEventArgs : EventArgs
    {
        public UrlChangedEventArgs(string url) { Url = url; }

        public readonly string Url;
    }

    public interface IWebView
    {
        bool IsDisposed { get; }
        event EventHandler<UrlChangedEventArgs> UrlChanged;
        void LoadUrl(string url);
        void Dispose();
    }

    class RecordingWebView : IWebView
    {
        public bool IsDisposed { get; private set; }
        public event EventHandler<UrlChangedEventArgs> UrlChanged;

        public void LoadUrl(string url)
        {
            if (IsDisposed) throw new InvalidOperationException("LoadUrl: the web view is disposed");
            Debug.Log("Vuplex.WebView.LoadUrl  url: " + url);
            UrlChanged?.Invoke(this, new UrlChangedEventArgs(url));
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    // As the plug-in's does, the prefab makes its web view on the main thread (the frame after the caller first
    // waits for it: the game waits from a worker thread) and loads InitialUrl a frame later, so a caller that
    // subscribes to UrlChanged once initialised hears of it.
    public class CanvasWebViewPrefab : MonoBehaviour
    {
        readonly object m_Lock = new object();
        TaskCompletionSource<bool> m_Initializing;
        bool m_LoadInitialUrl;

        public string InitialUrl;

        public IWebView WebView { get; set; }

        public Task WaitUntilInitialized()
        {
            lock (m_Lock)
            {
                if (WebView != null) return Task.CompletedTask;
                m_Initializing = m_Initializing ?? new TaskCompletionSource<bool>();
                return m_Initializing.Task;
            }
        }

        void Update()
        {
            TaskCompletionSource<bool> initialized;
            lock (m_Lock)
            {
                if (m_LoadInitialUrl && WebView != null && !WebView.IsDisposed) WebView.LoadUrl(InitialUrl);
                m_LoadInitialUrl = false;
                if (m_Initializing == null) return;
                WebView = new RecordingWebView();
                m_LoadInitialUrl = true;
                initialized = m_Initializing;
                m_Initializing = null;
            }
            initialized.SetResult(true);
        }
    }
}
