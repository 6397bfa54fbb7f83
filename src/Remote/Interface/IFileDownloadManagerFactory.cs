/*
 * Abstracts how download managers are created, so a caller can get one manager per download run.
 */
namespace Client.Remote.Interface
{
    public interface IFileDownloadManagerFactory
    {
        IFileDownloadManager Create();
    }
}
