/*
 * Finds the game folder from the Steam install recorded in the current user's registry. The main
 * Steam folder is tried first, then each library path listed in libraryfolders.vdf. The first
 * "steamapps\common\DayZ" that holds the game executable is returned, and null if none does or
 * Steam isn't found.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Client.DayZ.Interface;
using Microsoft.Win32;

namespace Client.DayZ
{
    /// <summary>
    /// Looks for the game in each Steam library that the Steam install in the registry lists.
    /// </summary>
    public class DayZPathLocator : IDayZPathLocator
    {
        public string Locate()
        {
            string steamPath;
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Valve\Steam"))
                steamPath = key?.GetValue("SteamPath") as string;
            if (steamPath == null)
                return null;

            var libraries = new[] { steamPath }.ToList();
            var libraryFolders = Path.Combine(steamPath, "steamapps", "libraryfolders.vdf");
            if (File.Exists(libraryFolders))
                libraries.AddRange(Regex.Matches(File.ReadAllText(libraryFolders), "\"path\"\\s+\"([^\"]+)\"")
                    .Cast<Match>().Select(match => match.Groups[1].Value.Replace(@"\\", @"\")));

            return libraries.Select(library => Path.Combine(library, "steamapps", "common", "DayZ"))
                .FirstOrDefault(folder => File.Exists(Path.Combine(folder, DayZVersionResolver.GameExecutable)));
        }
    }
}
