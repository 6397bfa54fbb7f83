/*
 * Contract for a sequential file downloader. Callers queue URL/path pairs, optionally set a
 * password, subscribe to progress and then await Start.
 */
using System.Threading;
using System.Threading.Tasks;
using static Client.Remote.FileDownloadManager;

namespace Client.Remote.Interface
{
    public interface IFileDownloadManager
    {
        event FileDownloadManagerProgressEventHandler ProgressEvent;
        void Add(string url, string file);
        void Remove(string url);
        Task Start(CancellationToken cancellationToken);
        void SetPassword(string password);
    }
}
