// Stand-in for the maker's updater program, which no registry serves. UpdateChecker.PerformUpdate
// copies it to a temp folder and starts it as `Updater.exe <update url> <path of the running exe>`,
// then exits. It waits until the target can be written, downloads the update into a temp file,
// replaces the target with it and starts the target again. A failed download leaves the target as it was.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace Updater
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Updater.exe <update url> <target exe>");
                return 2;
            }

            var url = args[0];
            var target = Path.GetFullPath(args[1]);
            if (!WaitUntilWritable(target, TimeSpan.FromMinutes(1)))
            {
                Console.Error.WriteLine($"update failed: {target} is still in use");
                return 1;
            }

            var download = Path.GetTempFileName();
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, download);
                }

                // Written in place, so the target keeps its attributes.
                File.WriteAllBytes(target, File.ReadAllBytes(download));
                Console.WriteLine($"updated {target}");
                Process.Start(new ProcessStartInfo(target)
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(target) ?? ""
                });
            }
            catch (Exception e) when (e is WebException || e is IOException || e is UnauthorizedAccessException || e is Win32Exception)
            {
                Console.Error.WriteLine($"update failed: {e.Message}");
                return 1;
            }
            finally
            {
                File.Delete(download);
            }

            return 0;
        }

        private static bool WaitUntilWritable(string path, TimeSpan timeout)
        {
            var stopwatch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        return true;
                    }
                }
                catch (FileNotFoundException)
                {
                    return true;
                }
                catch (IOException) when (stopwatch.Elapsed < timeout)
                {
                    Thread.Sleep(500);
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }
    }
}
