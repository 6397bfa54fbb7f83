/*
 * Contract for fetching a server's mods, linking them into the game folder and removing the links
 * from a previous run. Progress is reported through a delegate that carries byte counts, speed and
 * a display message.
 */
using System.Threading;
using System.Threading.Tasks;
using Client.Entity;

namespace Client.Remote.Interface
{
    public interface IModDownloader
    {
        Task<string[]> Download(DayZServer server, string password, CancellationToken cancellationToken, ModDownloaderProgressEvent downloaderProgressEvent);
        void CleanSymLinks();
    }

    public interface IModDownloaderProgressEventArgs
    {
        long Completed { get; set; }
        long Total { get; set; }
        string Message { get; set; }
        float Speed { get; set; }
    }

    public delegate void ModDownloaderProgressEvent(IModDownloaderProgressEventArgs args);
}
