/*
 * Downloads a queue of URL-to-path pairs one after another, sends a hashed password header when
 * one is set, and reports progress through ProgressEvent. Callers fill the queue with Add and
 * Remove, may call SetPassword, subscribe to ProgressEvent and then await Start. Each progress
 * callback from the HTTP client updates a smoothed speed, a byte count for the current file and a
 * running total for the instance. Before each download, the target's parent folder is created and
 * any existing file at the target path is deleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Remote.Interface;
using Common.Core.Interface;

namespace Client.Remote
{
    public class FileDownloadManager : IFileDownloadManager
    {
        private readonly ISimpleHttpClient _simpleHttpClient;
        private readonly IPasswordHashingService _passwordHashingService;
        /// <summary>
        /// Download queue in insertion order. Duplicates are allowed, and Start reads the queue by
        /// index.
        /// </summary>
        private readonly List<(string url, string file)> _files = new List<(string url, string file)>();
        /// <summary>
        /// Start does not reset this total, so a second call to Start keeps adding to the earlier
        /// total.
        /// </summary>
        private long _totalBytesDownloaded = 0;
        /// <summary>
        /// Smoothed speed in bytes per second. It carries over from one file into the next.
        /// </summary>
        private float _currentDownloadSpeed = 0;
        private string _password;

        public FileDownloadManager(ISimpleHttpClient simpleHttpClient, IPasswordHashingService passwordHashingService)
        {
            _simpleHttpClient = simpleHttpClient;
            _passwordHashingService = passwordHashingService;
        }

        public event FileDownloadManagerProgressEventHandler ProgressEvent;

        public void Add(string url, string file)
        {
            _files.Add((url, file));
        }

        /// <summary>
        /// The password is stored as given. Start sends only its hash, which is recomputed for each
        /// file.
        /// </summary>
        public void SetPassword(string password)
        {
            _password = password;
        }

        /// <summary>
        /// Removes only the first entry whose URL matches. If no entry matches, FirstOrDefault
        /// yields the default (null, null) tuple and List.Remove returns false instead of throwing.
        /// </summary>
        public void Remove(string url)
        {
            try
            {
                _files.Remove(_files.FirstOrDefault(file => file.url == url));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each download is awaited before the next one starts. The token is passed to the HTTP
        /// client, and any exception from it ends the loop, so later entries are never fetched.
        /// </summary>
        public async Task Start(CancellationToken cancellationToken)
        {
            // The count is read once, before the loop. It serves as the loop bound and as
            // FilesTotal in every progress event.
            int totalFiles = _files.Count;

            Stopwatch stopwatch = new Stopwatch();

            for (int i = 0; i < totalFiles; i++)
            {
                var (url, file) = _files[i];

                Dictionary<string, string> headers = new Dictionary<string, string>();
                // Headers are rebuilt for each file. Without a password, an empty header set is
                // sent.
                if (_password != null)
                {
                    headers.Add("x-serverpassword", _passwordHashingService.GetHash(_password));
                }

                string currentFilename = Path.GetFileName(file);
                long fileBytes = 0;
                stopwatch.Start();
                // Each callback restarts the stopwatch, so ElapsedMilliseconds measures the time
                // since the previous report.
                IProgress<long> progress = new Progress<long>(bytes =>
                {

                    // calculate download speed
                    var currentSpeedMeasurement = stopwatch.ElapsedMilliseconds / 1000f;
                    // Reports less than a millisecond apart read as 0 seconds and would divide by
                    // zero, so the speed is left unchanged for them. Example: the previous speed
                    // is 1000 B/s and 500 bytes arrive in 0.25 s. The sample is 2000 B/s, and the
                    // new speed is (1000+2000)/2 = 1500 B/s.
                    if (currentSpeedMeasurement > 0f)
                        // moving average
                        _currentDownloadSpeed = (_currentDownloadSpeed + (bytes / currentSpeedMeasurement)) / 2f;

                    fileBytes += bytes;
                    _totalBytesDownloaded += bytes;
                    // FilesCompleted is the loop index, which counts the files before the current
                    // one. While the first file downloads it reads 0.
                    ProgressEvent?.Invoke(new FileDownloadManagerProgressEventArgs()
                    {
                        Speed = _currentDownloadSpeed,
                        CurrentFilename = currentFilename,
                        FilesCompleted = i,
                        FilesTotal = totalFiles,
                        TotalBytesComplete = _totalBytesDownloaded,
                        FileBytesComplete = fileBytes,
                    });

                    stopwatch.Restart();
                });

                // GetDirectoryName returns null for a root path, and in that case no folder is
                // created.
                string parentFolder = Path.GetDirectoryName(file);

                // create parent folder
                if (parentFolder != null && !Directory.Exists(parentFolder))
                {
                    Directory.CreateDirectory(parentFolder);
                }

                // delete existing file
                if (File.Exists(file))
                {
                    File.Delete(file);
                }

                await _simpleHttpClient.DownloadFile(url, file, progress, cancellationToken, headers);
            }
        }

        /// <summary>
        /// This delegate is nested in the class. IFileDownloadManager imports it with using static.
        /// </summary>
        public delegate void FileDownloadManagerProgressEventHandler(FileDownloadManagerProgressEventArgs args);
    }

    public class FileDownloadManagerProgressEventArgs : EventArgs
    {
        public string CurrentFilename { get; set; }
        public int FilesCompleted { get; set; }
        public int FilesTotal { get; set; }
        public long FileBytesComplete { get; set; }
        public long TotalBytesComplete { get; set; }
        public float Speed { get; set; }
    }
}
