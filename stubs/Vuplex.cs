// Stand-in for the Vuplex 3D WebView plug-in (namespace Vuplex.WebView): a web view that records the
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
        string Url { get; }
        event EventHandler<UrlChangedEventArgs> UrlChanged;
        void LoadUrl(string url);
        void Dispose();
    }

    class RecordingWebView : IWebView
    {
        public bool IsDisposed { get; private set; }
        public string Url { get; private set; }
        public event EventHandler<UrlChangedEventArgs> UrlChanged;

        public void LoadUrl(string url)
        {
            if (IsDisposed) throw new InvalidOperationException("LoadUrl: the web view is disposed");
            Debug.Log("Vuplex.WebView.LoadUrl  url: " + url);
            Url = url;
            UrlChanged?.Invoke(this, new UrlChangedEventArgs(url));
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    // The web view is made on Start when InitialUrl is set, or else when the caller first waits for it
    // (the game sets InitialUrl, then waits, from a worker thread).
    public class CanvasWebViewPrefab : MonoBehaviour
    {
        readonly object m_Lock = new object();

        public string InitialUrl;

        public IWebView WebView { get; set; }

        void Start()
        {
            if (!string.IsNullOrEmpty(InitialUrl)) Initialize();
        }

        public Task WaitUntilInitialized()
        {
            Initialize();
            return Task.CompletedTask;
        }

        void Initialize()
        {
            lock (m_Lock)
            {
                if (WebView != null) return;
                var webView = new RecordingWebView();
                webView.LoadUrl(InitialUrl);
                WebView = webView;
            }
        }
    }
}
