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
        public bool Heard => UrlChanged != null;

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

    // The prefab makes its web view when the caller first waits for it (the game waits on a worker thread, then
    // listens to UrlChanged); the page of InitialUrl loads later on the main thread, as a browser's takes its time:
    // here in the first frame, a quarter of a second of real time on, in which the web view has a listener.
    public class CanvasWebViewPrefab : MonoBehaviour
    {
        readonly object m_Lock = new object();
        RecordingWebView m_Loading;
        readonly System.Diagnostics.Stopwatch m_Made = new System.Diagnostics.Stopwatch();

        public string InitialUrl;

        public IWebView WebView { get; set; }

        public Task WaitUntilInitialized()
        {
            lock (m_Lock)
            {
                if (WebView == null) { WebView = m_Loading = new RecordingWebView(); m_Made.Restart(); }
                return Task.CompletedTask;
            }
        }

        void Update()
        {
            lock (m_Lock)
            {
                if (m_Loading == null || !(m_Loading.Heard && m_Made.ElapsedMilliseconds >= 250 || m_Loading.IsDisposed)) return;
                if (!m_Loading.IsDisposed) m_Loading.LoadUrl(InitialUrl);
                m_Loading = null;
            }
        }
    }
}
