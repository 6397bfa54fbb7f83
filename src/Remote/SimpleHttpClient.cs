/*
 * Wraps HttpClient for string downloads used by API calls and for streamed downloads to a file or
 * any stream. Every call builds its own HttpClient with gzip and deflate decompression plus the
 * caller's headers, uses it once and disposes it. No connection state or headers are shared
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Client.Extension;
using Client.Remote.Interface;

namespace Client.Remote
{
    public class SimpleHttpClient : ISimpleHttpClient
    {
        public async Task DownloadFile(string url, string file, IProgress<long> progress = null, CancellationToken cancellationToken = default(CancellationToken), Dictionary<string, string> extraHeaders = null)
        {
            // FileMode.Create truncates an existing file, and FileShare.None keeps others from
            // opening it until the download ends and the stream is closed.
            using (var fileStream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                await DownloadFile(url, fileStream, progress, cancellationToken, extraHeaders);
            }
        }

        public async Task DownloadFile(string url, Stream stream, IProgress<long> progress = null, CancellationToken cancellationToken = default(CancellationToken), Dictionary<string, string> extraHeaders = null)
        {
            using (var httpClient = HttpClient(extraHeaders))
            {
                // Streamed downloads get five minutes, against 60 seconds for string downloads.
                httpClient.Timeout = TimeSpan.FromMinutes(5);
                await httpClient.DownloadAsync(url, stream, progress, cancellationToken);
            }
        }

        public async Task<string> DownloadString(string url, Dictionary<string, string> extraHeaders = null)
        {
            using (var httpClient = HttpClient(extraHeaders))
            {
                httpClient.Timeout = TimeSpan.FromSeconds(60);
                try
                {
                    return await httpClient.GetStringAsync(url);
                }
                catch (TaskCanceledException)
                {
                    // HttpClient reports its own timeout as a TaskCanceledException, which is
                    // rethrown here as a SimpleHttpClientException naming the URL. Other failures
                    // pass through unchanged.
                    throw new SimpleHttpClientException($"download timed out for {url}");
                }
            }
        }

        private static HttpClient HttpClient(Dictionary<string, string> extraHeaders)
        {
            var httpClient = new HttpClient(new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            });
            if (extraHeaders == null)
            {
                return httpClient;
            }

            foreach (var header in extraHeaders)
            {
                // Headers are set as defaults on this short-lived client, so the single request it
                // makes carries them.
                httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
            }

            return httpClient;
        }
    }

    [Serializable]
    internal class SimpleHttpClientException : Exception
    {
        public SimpleHttpClientException()
        {
        }

        public SimpleHttpClientException(string message) : base(message)
        {
        }

        public SimpleHttpClientException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SimpleHttpClientException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
