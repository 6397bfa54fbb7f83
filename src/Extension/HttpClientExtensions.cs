/*
 * Streams an HTTP body into a caller's stream in 80 KB chunks, optionally reporting progress and
 * honouring cancellation.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Extension
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Copies the response body into the stream, reporting the byte count of each chunk.
        /// </summary>
        public static async Task DownloadAsync(this HttpClient httpClient, string url, Stream stream, IProgress<long> progress = null, CancellationToken cancellationToken = default)
        {
            // ResponseHeadersRead returns once the headers arrive, so the body is streamed instead
            // of buffered in memory.
            using (var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
            {
                // A non-success status throws before anything is written to the stream.
                response.EnsureSuccessStatusCode();
                using (var body = await response.Content.ReadAsStreamAsync())
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = await body.ReadAsync(buffer, 0, buffer.Length, cancellationToken)) > 0)
                    {
                        await stream.WriteAsync(buffer, 0, read, cancellationToken);
                        // Each report carries only the size of one chunk, so a caller wanting a
                        // running total has to add them up.
                        progress?.Report(read);
                    }
                }
            }
        }
    }
}
