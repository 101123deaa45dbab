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

    // The prefab makes its web view when the caller first waits for it; the page of InitialUrl loads in the next
    // frame, as a browser's takes its time, so a caller that listens to UrlChanged once initialised hears of it.
    public class CanvasWebViewPrefab : MonoBehaviour
    {
        RecordingWebView m_Loading;

        public string InitialUrl;

        public IWebView WebView { get; set; }

        public Task WaitUntilInitialized()
        {
            if (WebView == null) WebView = m_Loading = new RecordingWebView();
            return Task.CompletedTask;
        }

        void Update()
        {
            if (m_Loading != null && !m_Loading.IsDisposed) m_Loading.LoadUrl(InitialUrl);
            m_Loading = null;
        }
    }
}
