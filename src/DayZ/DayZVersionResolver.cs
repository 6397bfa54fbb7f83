using System.Diagnostics;
using System.IO;
using Client.Data.Interface;
using Client.DayZ.Interface;

namespace Client.DayZ
{
    /// <summary>
    /// The version of the game executable in the game folder of the settings; null without one.
    /// </summary>
    public class DayZVersionResolver : IDayZVersionResolver
    {
        public const string GameExecutable = "DayZ_x64.exe";

        private readonly ISettingsService _settingsService;

        public DayZVersionResolver(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public string Resolve()
        {
            var folder = _settingsService.GetSettings().DayZPath;
            var executable = folder == null ? null : Path.Combine(folder, GameExecutable);
            return executable != null && File.Exists(executable) ? FileVersionInfo.GetVersionInfo(executable).FileVersion : null;
        }
    }
}
