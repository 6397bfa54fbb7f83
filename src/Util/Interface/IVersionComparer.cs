namespace Client.Util.Interface {
    /// <summary>
    /// Compares a local version string with a remote one and returns a bool.
    /// </summary>
    public interface IVersionComparer {
        bool Compare(string localVersion, string remoteVersion);
    }
}
