using System.Linq;
using System.Text.RegularExpressions;
using Client.Util.Interface;

namespace Client.Util
{
    /// <summary>
    /// Versions match when their numeric parts do, a missing trailing part counting as 0
    /// ("1.25" matches "v1.25.0"). An unknown version matches anything.
    /// </summary>
    public class VersionComparer : IVersionComparer
    {
        public bool Compare(string localVersion, string remoteVersion)
        {
            if (string.IsNullOrWhiteSpace(localVersion) || string.IsNullOrWhiteSpace(remoteVersion))
                return true;
            var local = NumericParts(localVersion);
            var remote = NumericParts(remoteVersion);
            var length = System.Math.Max(local.Length, remote.Length);
            return Enumerable.Range(0, length).All(i => (i < local.Length ? local[i] : 0) == (i < remote.Length ? remote[i] : 0));
        }

        private static long[] NumericParts(string version)
        {
            return Regex.Matches(version, @"\d+").Cast<Match>().Select(match => long.Parse(match.Value)).ToArray();
        }
    }
}
