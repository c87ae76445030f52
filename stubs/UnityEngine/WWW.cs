// Stand-in for Unity's UnityEngine.WWW and WWWForm: a real HTTP request (HttpClient) completing asynchronously; coroutines wait on it (isDone turns true at a frame's start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        static readonly List<KeyValuePair<WWW, Task>> inFlight = new List<KeyValuePair<WWW, Task>>();
        static Task last = Task.CompletedTask;

        /// <summary>Each frame starts by waiting (bounded) for the requests sent before it, and only then are they done:
        /// an answer arrives at the next frame, never within the frame that sent it, so runs repeat.</summary>
        internal static void AwaitInFlight()
        {
            KeyValuePair<WWW, Task>[] sent;
            lock (inFlight) { sent = inFlight.ToArray(); inFlight.Clear(); }
            if (sent.Length > 0) Task.WaitAll(sent.Select(kv => kv.Value).ToArray(), TimeSpan.FromSeconds(30));
            foreach (var kv in sent)
            {
                if (!kv.Value.IsCompleted) kv.Key.errorValue = "Request timeout";
                kv.Key.done = true;
            }
        }

        readonly string urlValue;
        volatile bool done;
        byte[] data = new byte[0];
        string errorValue;
        Dictionary<string, string> headersValue = new Dictionary<string, string>();
        Texture2D textureValue;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            urlValue = url;
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            }
            catch (Exception e)
            {
                errorValue = e.Message;
                done = true;
                return;
            }
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (var h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            // sent one after the other, in the order the game made them, so the server sees them in the same order each run
            lock (inFlight)
            {
                last = last.ContinueWith(t => Send(request)).Unwrap();
                inFlight.Add(new KeyValuePair<WWW, Task>(this, last));
            }
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                if (request.RequestUri.IsFile)
                {
                    data = File.ReadAllBytes(request.RequestUri.LocalPath);
                    return;
                }
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    hs["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    headersValue = hs;
                    if (!response.IsSuccessStatusCode) errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorValue = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public string url { get { return urlValue; } }
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        /// <summary>
        /// Jumps straight from 0 to 1 when the request finishes in this stub, whereas Unity reports
        /// intermediate progress while downloading.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? errorValue : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text
        {
            get
            {
                if (!done) return "";
                var s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public Dictionary<string, string> responseHeaders { get { return done ? headersValue : new Dictionary<string, string>(); } }

        /// <summary>A blank texture (nothing is decoded), named after the URL.</summary>
        public Texture2D texture
        {
            get
            {
                if (!done || errorValue != null) return null;
                if (textureValue == null) { textureValue = new Texture2D(2, 2); textureValue.name = Path.GetFileNameWithoutExtension(urlValue); }
                return textureValue;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }
        public AssetBundle assetBundle { get { return done && errorValue == null ? new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(urlValue).AbsolutePath), data) : null; } }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Dispose aborts an unfinished download and
        /// releases it.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Both overloads ignore version and crc and cache nothing here, unlike Unity, which keeps
        /// downloaded asset bundles in its cache and reuses them by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The Encoding argument is ignored and UTF-8 is always used in this stub, unlike Unity,
        /// which escapes with the given encoding; UnEscapeURL's encoding overload below ignores its
        /// argument the same way.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }
        public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
        }
    }
}
