/*
 * Plain settable carrier for download progress. Completed and Total are byte counts, Speed is in
 * bytes per second, and Message is display text.
 */
using Client.Remote.Interface;

namespace Client.Remote
{
    public class ModDownloaderProgressEventArgs : IModDownloaderProgressEventArgs
    {
        public long Completed { get; set; }
        public long Total { get; set; }
        public float Speed { get; set; }
        public string Message { get; set; }
    }
}
