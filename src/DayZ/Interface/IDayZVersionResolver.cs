namespace Client.DayZ.Interface {
    /// <summary>
    /// Resolves a DayZ version and returns it as a string.
    /// </summary>
    public interface IDayZVersionResolver {
        string Resolve();
    }
}
