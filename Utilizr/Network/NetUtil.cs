using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Utilizr.Network
{
    public static class NetUtil
    {
        /// <summary>
        /// One shared client, so connections are reused across downloads.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromMinutes(30) };

        /// <summary>
        /// Downloads the URL to the file (replacing it), reporting progress(fraction, bytesRead, totalBytes);
        /// fraction is 0 while the total is unknown.
        /// </summary>
        public static async Task DownloadFileAsync(string url, string path, Action<double, long, long> progress = null)
        {
            // ResponseHeadersRead streams the body instead of buffering it whole in memory.
            using var response = await _http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            // Throws before the file is created, so a failed request leaves an existing file
            // untouched.
            response.EnsureSuccessStatusCode();
            // -1 when the server sends no Content-Length.
            long total = response.Content.Headers.ContentLength ?? -1;

            // GetFullPath gives a bare file name the current directory as its folder.
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);

            // Create truncates an existing file; a failure during the copy leaves a partial file.
            await using var target = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
            await CopyAsync(response, target, total, progress).ConfigureAwait(false);
        }

        /// <summary>
        /// Downloads the URL to the file (replacing it), sending the given User-Agent.
        /// </summary>
        public static async Task DownloadFileAsync(string url, string path, string userAgent)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            if (!string.IsNullOrEmpty(userAgent))
                request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            using var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            await using var target = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
            await CopyAsync(response, target, response.Content.Headers.ContentLength ?? -1, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Downloads the URL into the stream (written from its current position).
        /// </summary>
        public static async Task DownloadFileAsync(string url, Stream destination, Action<double, long, long> progress = null)
        {
            using var response = await _http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            // The caller owns the stream: it is neither disposed nor rewound here.
            await CopyAsync(response, destination, response.Content.Headers.ContentLength ?? -1, progress).ConfigureAwait(false);
        }

        private static async Task CopyAsync(HttpResponseMessage response, Stream target, long total, Action<double, long, long> progress)
        {
            await using var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            // 81,920 bytes, that is 80 KB per read.
            var buffer = new byte[81920];
            long read = 0;
            int n;
            while ((n = await source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
            {
                await target.WriteAsync(buffer, 0, n).ConfigureAwait(false);
                read += n;
                // With 200,000 bytes in total, after 81,920 bytes the fraction is 0.4096. It stays
                // 0 when the total is unknown or zero.
                progress?.Invoke(total > 0 ? (double)read / total : 0, read, total);
            }
        }
    }
}
