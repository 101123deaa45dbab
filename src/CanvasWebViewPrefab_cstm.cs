using UnityEngine;
using Vuplex.WebView;

namespace Phonics
{
    /// <summary>
    /// The game's web view prefab for the word book videos, over the plug-in's
    /// CanvasWebViewPrefab.
    /// </summary>
    public class CanvasWebViewPrefab_cstm : CanvasWebViewPrefab
    {
        /// <summary>
        /// Makes the prefab ready for a new address: any web view it holds is disposed and
        /// dropped, so the next WaitUntilInitialized makes a new one for InitialUrl.
        /// </summary>
        public void InitCanvasPrefab()
        {
            Debug.Log("CanvasWebViewPrefab_cstm.InitCanvasPrefab.0  WebView: " + WebView);
            if (WebView != null && !WebView.IsDisposed)
            {
                WebView.Dispose();
            }
            WebView = null;
        }
    }
}
