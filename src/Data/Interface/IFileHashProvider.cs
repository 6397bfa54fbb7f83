/*
 * Returns a hash string for the file passed by name.
 */
namespace Client.Data.Interface {
    public interface IFileHashProvider {
        string GetHash(string file);
    }
}
