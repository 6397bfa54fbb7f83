/*
 * Minimal HTTP client that downloads a URL into a named file, into a stream, or as a string. File
 * downloads accept optional progress reported as a long, cancellation and extra headers, while
 * string downloads accept only extra headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Remote.Interface {
    public interface ISimpleHttpClient {
        /// <summary>
        /// The two DownloadFile overloads differ only in their target: a file path or a stream the
        /// caller supplies.
        /// </summary>
        Task DownloadFile(string url, string file, IProgress<long> progress = null, CancellationToken cancellationToken = default, Dictionary<string, string> extraHeaders = null);
        Task DownloadFile(string url, Stream stream, IProgress<long> progress = null, CancellationToken cancellationToken = default, Dictionary<string, string> extraHeaders = null);
        Task<string> DownloadString(string url, Dictionary<string, string> extraHeaders = null);
    }
}
