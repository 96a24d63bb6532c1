// Stand-in for the Unity engine: WWW (a real HTTP request on a background task; Engine.HostMap sends mapped hosts to this machine, other hosts are refused; file:// reads files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Runs Fetch on a thread-pool task started by the constructor, so every result property reads
    /// as unfinished (empty bytes, null error, blank texture) until that task completes.
    /// </summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate })
        {
            Timeout = TimeSpan.FromSeconds(60)
        };

        readonly string m_Url;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        readonly Task m_Task;
        byte[] m_Bytes;
        string m_Error;
        Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            m_Task = Task.Run(() => Fetch(url, postData, headers));
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Task.IsCompleted; } }
        /// <summary>
        /// Jumps straight from 0 to 1 when the task ends, whereas Unity reports the fraction
        /// downloaded along the way.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
        public string text { get { return DecodeText(bytes); } }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = (Texture2D)Engine.CreateBlank(typeof(Texture2D));
                    m_Texture.name = m_Url;
                    if (isDone && m_Bytes != null) m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }
        public AssetBundle assetBundle { get { return isDone && string.IsNullOrEmpty(error) && m_Bytes != null ? AssetBundle.CreateFromMemoryImmediate(m_Bytes) : null; } }

        public void Dispose() { if (!m_Task.IsCompleted) m_Cancel.Cancel(); }
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The Encoding argument is ignored and the text is always escaped as UTF-8, whereas Unity
        /// escapes with the encoding it is given.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) { return s == null ? null : WebUtility.UrlEncode(s); }

        internal static string DecodeText(byte[] b)
        {
            if (b == null || b.Length == 0) return "";
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        // Rewrites a mapped host (Engine.HostMap: host=addr[:port], or host=http(s)://addr:port); mapped hosts are reached over plain http unless the mapping says https.
        internal static Uri MapUrl(Uri uri)
        {
            if (!Engine.HostMap.TryGetValue(uri.Host, out string target)) return uri;
            var b = new UriBuilder(uri);
            if (target.Contains("://"))
            {
                var t = new Uri(target);
                b.Scheme = t.Scheme; b.Host = t.Host; b.Port = t.Port;
            }
            else
            {
                b.Scheme = "http";
                int colon = target.LastIndexOf(':');
                if (colon > 0) { b.Host = target.Substring(0, colon); b.Port = int.Parse(target.Substring(colon + 1)); }
                else { b.Host = target; b.Port = uri.IsDefaultPort ? 80 : uri.Port; }
            }
            return b.Uri;
        }

        internal static bool IsLocal(Uri uri)
        {
            return uri.IsLoopback || (IPAddress.TryParse(uri.Host, out IPAddress ip) && IPAddress.IsLoopback(ip));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                uri = MapUrl(uri);
                if (!IsLocal(uri)) { m_Error = "Couldn't resolve host '" + uri.Host + "'"; return; }
                using (var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
                {
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    foreach (var h in headers ?? new Dictionary<string, string>())
                    {
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (request.Content == null) continue;
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    if (request.Content != null && request.Content.Headers.ContentType == null)
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
                    {
                        var headersRead = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        headersRead["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (var h in response.Headers.Concat(response.Content.Headers)) headersRead[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        m_Headers = headersRead;
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) { m_Error = m_Cancel.IsCancellationRequested ? "Aborted" : "Request timeout"; }
            catch (Exception e) { m_Error = e.Message; }
        }
    }
}
