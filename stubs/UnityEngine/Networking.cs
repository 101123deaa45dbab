// Stand-in for UnityEngine.Networking: UnityWebRequest over real HTTP through .NET's HttpClient (the request
// completes inside SendWebRequest), WWWForm as an application/x-www-form-urlencoded body.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        /// <summary>
        /// Each request gives up after 10 seconds and ends as a ConnectionError, while Unity's
        /// UnityWebRequest waits without limit unless its timeout is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string url { get; set; }
        public string method { get; set; }
        HttpContent content;
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri, method = "GET" };
        public static UnityWebRequest Post(string uri, WWWForm form) =>
            new UnityWebRequest { url = uri, method = "POST", content = new FormUrlEncodedContent(form.fields) };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), url) { Content = content };
                var res = client.Send(msg);
                responseCode = (long)res.StatusCode;
                downloadHandler.data = res.Content.ReadAsByteArrayAsync().Result;
                if (res.IsSuccessStatusCode) result = Result.Success;
                else { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase; }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = (e.InnerException ?? e).Message;
            }
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public void Dispose() { }
    }
}
