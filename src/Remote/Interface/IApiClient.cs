using System.Threading.Tasks;

namespace Client.Remote.Interface {
    /// <summary>
    /// Gets a typed result from an API path, using version 1 unless another version is given.
    /// </summary>
    public interface IApiClient {
        Task<T> Get<T>(string path, int version = 1);
    }
}
