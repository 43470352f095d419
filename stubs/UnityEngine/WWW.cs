// Stand-in for Unity's WWW (UnityEngine): a real download (HTTP with HttpClient, or file://) in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts the download on a thread-pool task as soon as it is built, and shows bytes, headers
    /// and error only once the volatile done flag is set.
    /// </summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();
        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url)
        {
            Task.Run(() => Download(url));
        }

        public bool isDone { get { return _isDone; } }
        public string error { get { return _isDone ? _error : null; } }
        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }

        // Header names as the server sent them (looked up case-insensitively), plus "STATUS".
        public Dictionary<string, string> responseHeaders { get { return _isDone ? _headers : new Dictionary<string, string>(); } }

        private async Task Download(string address)
        {
            try
            {
                if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    _bytes = File.ReadAllBytes(new Uri(address).LocalPath);
                    return;
                }
                using (var response = await _client.GetAsync(address))
                {
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    _headers = headers;
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }

        /// <summary>
        /// This Dispose does nothing, whereas Unity's aborts a request that is still running.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
