// Stand-in for Unity's networking: real HTTP on a background task, polled by the frame loop.
// UNITY_WEB_HOST=host:port (environment) sends every request to http://host:port, path and query kept.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get { return WebHost.Decode(data, url); } }
        internal string url;

        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture { url = uri } };
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override bool isDone { get { return request.Poll(); } }
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method;
        public int timeout;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private Task<(long code, string reason, byte[] body)> task;
        private bool answered;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            var request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData)));
            request.headers["Content-Type"] = "application/x-www-form-urlencoded";
            return request;
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = WebHost.Send(method, url, headers, uploadHandler?.data, timeout);
            lock (WebHost.inFlight) WebHost.inFlight.Add(task);
            return new UnityWebRequestAsyncOperation { request = this };
        }

        internal bool Poll()
        {
            if (task == null || !task.IsCompleted) return false;
            if (answered) return true;
            answered = true;
            var (code, reason, body) = task.Result;
            if (code == 0) { isNetworkError = true; error = reason; }
            else if (code >= 400) { isHttpError = true; error = "HTTP/1.1 " + code + " " + reason; }
            if (downloadHandler != null) downloadHandler.data = body;
            return true;
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, which releases the request's resources;
        /// here a request already sent keeps running on its background task until it ends.
        /// </summary>
        public void Dispose() { }
    }

    internal static class WebHost
    {
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        internal static readonly List<Task> inFlight = new List<Task>();

        internal static bool Busy
        {
            get { lock (inFlight) { inFlight.RemoveAll(t => t.IsCompleted); return inFlight.Count > 0; } }
        }

        internal static string Route(string url)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_WEB_HOST");
            if (string.IsNullOrEmpty(host)) return url;
            var uri = new Uri(url);
            return "http://" + host + uri.PathAndQuery;
        }

        internal static async Task<(long, string, byte[])> Send(string method, string url, Dictionary<string, string> headers, byte[] body, int timeoutSeconds)
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), Route(url));
                if (body != null) message.Content = new ByteArrayContent(body);
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (message.Content != null) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using var cancel = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource();
                try
                {
                    using var response = await client.SendAsync(message, cancel.Token);
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    return ((long)response.StatusCode, response.ReasonPhrase, data);
                }
                catch (OperationCanceledException) { return (0, "Request timeout", null); }
            }
            catch (Exception) { return (0, "Cannot connect to destination host", null); }
        }

        /// <summary>A texture sized from the PNG header; other data gives Unity's 8x8 placeholder.</summary>
        internal static Texture2D Decode(byte[] data, string url)
        {
            bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            int Read(int at) { return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3]; }
            var texture = png ? new Texture2D(Read(16), Read(20)) : new Texture2D(8, 8);
            texture.name = System.IO.Path.GetFileName(new Uri(url).AbsolutePath);
            return texture;
        }
    }
}

namespace UnityEngine
{
    public class WWW : YieldInstruction, IAwaitable, IDisposable
    {
        private readonly Networking.UnityWebRequest request;

        public WWW(string url)
        {
            request = Networking.UnityWebRequestTexture.GetTexture(url);
            request.SendWebRequest();
        }

        public bool isDone { get { return request.Poll(); } }
        public string error { get { return request.error; } }
        public Texture2D texture { get { return ((Networking.DownloadHandlerTexture)request.downloadHandler).texture; } }
        public void Dispose() { request.Dispose(); }
        bool IAwaitable.Ready { get { return isDone; } }
    }
}
