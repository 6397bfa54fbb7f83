using System.IO;
using Client.Data.Interface;
using Client.Entity;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Client.Data
{
    /// <summary>
    /// Keeps the one Settings object the program shares in settings.json under the user folder.
    /// </summary>
    [UsedImplicitly]
    public class SettingsService : ISettingsService
    {
        private readonly string _file;
        private readonly Settings _settings = new Settings();

        public SettingsService(IAppConstants appConstants)
        {
            _file = Path.Combine(appConstants.UserPath, "settings.json");
        }

        /// <summary>
        /// Reads the file into the shared object; without a file the defaults stay.
        /// </summary>
        public void LoadSettings()
        {
            if (File.Exists(_file))
                JsonConvert.PopulateObject(File.ReadAllText(_file), _settings);
        }

        public void SaveSettings()
        {
            lock (_settings)
                File.WriteAllText(_file, JsonConvert.SerializeObject(_settings, Formatting.Indented));
        }

        public Settings GetSettings()
        {
            return _settings;
        }
    }
}
