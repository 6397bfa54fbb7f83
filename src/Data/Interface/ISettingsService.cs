using Client.Entity;

namespace Client.Data.Interface {
    /// <summary>
    /// Loads and saves settings and hands out the current Settings object.
    /// </summary>
    public interface ISettingsService {
        void LoadSettings();
        void SaveSettings();
        Settings GetSettings();
    }
}
