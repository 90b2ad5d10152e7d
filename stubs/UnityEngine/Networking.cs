// Stand-in for UnityEngine.Networking (UnityWebRequest, DownloadHandler, UnityWebRequestAsyncOperation)
// and UnityEngine's WWW and WWWForm: real requests on a background task, their results seen on the main
// thread from the next frame on. file:// reads the file. WEB_HOST (e.g. http://127.0.0.1:5080) takes every
// http(s) request, keeping its path and query; with the network off (Application.internetReachability
// NotReachable) an http(s) request fails with a network error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// All requests share one client with a 30-second limit, while Unity's
        /// UnityWebRequest.timeout defaults to 0, which means no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        WWWForm form;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { url = uri, form = formData ?? new WWWForm() };
        public static string EscapeURL(string s, Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);

        /// <summary>
        /// In this stub, each call starts a new fetch, while Unity throws an
        /// InvalidOperationException when a request that was already sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            bool offline = Application.internetReachability == NetworkReachability.NotReachable;
            Task.Run(() => Fetch(offline)).ContinueWith(t => Engine.Post(() =>
            {
                (long code, byte[] body, string err) = t.Result;
                responseCode = code;
                downloadHandler.data = body ?? new byte[0];
                error = err;
                isDone = true;
            }));
            return op;
        }

        async Task<(long, byte[], string)> Fetch(bool offline)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                    return File.Exists(uri.LocalPath) ? (0, File.ReadAllBytes(uri.LocalPath), null) : (0, null, "Cannot open " + uri.LocalPath);
                if (offline) return (0, null, "Cannot resolve destination host");
                string host = Environment.GetEnvironmentVariable("WEB_HOST");
                if (!string.IsNullOrEmpty(host)) uri = new Uri(host.TrimEnd('/') + uri.PathAndQuery);
                using var msg = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = form?.ToContent() };
                using HttpResponseMessage res = await client.SendAsync(msg);
                byte[] body = await res.Content.ReadAsByteArrayAsync();
                int code = (int)res.StatusCode;
                return (code, body, code >= 400 ? "HTTP/1.1 " + code + " " + res.ReasonPhrase : null);
            }
            catch (Exception e) { return (0, null, "Cannot connect to destination host (" + e.Message + ")"); }
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's Dispose releases the request's native
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, string value, byte[] data, string file, string mime)> fields = new List<(string, string, byte[], string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? "", null, null, null));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            fields.Add((fieldName, null, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

        // Form-urlencoded, or multipart when it holds binary data, as Unity sends it.
        internal HttpContent ToContent()
        {
            if (fields.All(f => f.data == null))
                return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            var content = new MultipartFormDataContent();
            foreach (var f in fields)
                if (f.data == null) content.Add(new StringContent(f.value), f.name);
                else
                {
                    var part = new ByteArrayContent(f.data);
                    part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                    content.Add(part, f.name, f.file);
                }
            return content;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        public WWW(string url) { request = UnityWebRequest.Get(url); request.SendWebRequest(); }
        public bool isDone => request.isDone;
        public string error => request.error;
        public string text => isDone ? request.downloadHandler.text : "";
        public byte[] bytes => isDone ? request.downloadHandler.data : new byte[0];
        public override bool keepWaiting => !isDone;
        public void Dispose() => request.Dispose();
    }
}
