// Stand-in for UnityEngine.WWW and WWWForm: requests over HttpClient (http/https) or the file system (file://).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task task;
        byte[] data = Array.Empty<byte>();
        string err;
        float downloadProgress, upProgress;
        Dictionary<string, string> respHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Task.Run(() => Run(url, postData, headers));
        }

        async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    data = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
                    upProgress = downloadProgress = 1f;
                    return;
                }
                using var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                bool contentType = false;
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            contentType |= h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase);
                        }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (req.Content != null && !contentType) req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                using var resp = await client.SendAsync(req);
                upProgress = 1f;
                data = await resp.Content.ReadAsByteArrayAsync();
                var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase };
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                respHeaders = hs;
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception ex) { err = ex.InnerException?.Message ?? ex.Message; }
            finally { downloadProgress = 1f; }
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        /// <summary>
        /// Progress stays 0 until the request ends and then jumps to 1, unlike Unity, which reports
        /// the fraction received so far.
        /// </summary>
        public float progress => isDone ? 1f : downloadProgress;
        public float uploadProgress => isDone ? 1f : upProgress;
        void Wait() => task.Wait();
        public string error { get { Wait(); return err; } }
        public byte[] bytes { get { Wait(); return data; } }
        public int size => bytes.Length;
        public int bytesDownloaded => isDone ? data.Length : 0;
        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        public Dictionary<string, string> responseHeaders { get { Wait(); return respHeaders; } }
        /// <summary>
        /// The returned texture gets the image's size but blank pixels, since LoadImage here reads
        /// only the header. Unity decodes the image.
        /// </summary>
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        /// <summary>
        /// Dispose is empty here, so a running request keeps going. Unity's Dispose aborts a
        /// download in progress.
        /// </summary>
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }
}
