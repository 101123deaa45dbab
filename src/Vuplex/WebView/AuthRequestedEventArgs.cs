using System;
using UnityEngine;

namespace Vuplex.WebView {

    /// <summary>
    /// Event args for an HTTP authentication request.
    /// </summary>
    public class AuthRequestedEventArgs : EventArgs {

        /// <summary>
        /// The host requesting authentication.
        /// </summary>
        public readonly string Host;

        /// <summary>
        /// Both callbacks are invoked without a null check, so the creator must supply them.
        /// </summary>
        System.Action _cancelCallback;
        System.Action<string, string> _continueCallback;

        public AuthRequestedEventArgs(string host,
                                      System.Action<string, string> continueCallback,
                                      System.Action cancelCallback) {

            Host = host;
            _continueCallback = continueCallback;
            _cancelCallback = cancelCallback;
        }

        /// <summary>
        /// Call this method to respond to the authentication request by canceling it.
        /// </summary>
        public void Cancel() {

            _cancelCallback();
        }

        /// <summary>
        /// Call this method to respond to the authentication request by
        /// providing the requested credentials.
        /// </summary>
        public void Continue(string username,
                             string password) {

            _continueCallback(username, password);
        }
    }
}
