namespace Client.DayZ.Interface {
    /// <summary>
    /// Locates a DayZ path and returns it as a string.
    /// </summary>
    public interface IDayZPathLocator {
        string Locate();
    }
}
