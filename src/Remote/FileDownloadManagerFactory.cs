/*
 * Create returns a new FileDownloadManager each time it is called, built from the two services
 * given to the factory's constructor. A new instance matters because each manager keeps its own
 * queue, password and running byte total.
 */
using Client.Remote.Interface;
using Common.Core.Interface;

namespace Client.Remote
{
    public class FileDownloadManagerFactory : IFileDownloadManagerFactory
    {
        private readonly ISimpleHttpClient _simpleHttpClient;
        private readonly IPasswordHashingService _passwordHashingService;

        public FileDownloadManagerFactory(ISimpleHttpClient simpleHttpClient, IPasswordHashingService passwordHashingService)
        {
            _simpleHttpClient = simpleHttpClient;
            _passwordHashingService = passwordHashingService;
        }

        public IFileDownloadManager Create()
        {
            return new FileDownloadManager(_simpleHttpClient, _passwordHashingService);
        }
    }
}
