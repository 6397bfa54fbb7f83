/*
 * Syncs a game server's mod files into a local folder for that server and links each mod folder
 * into the game directory. Download fetches a JSON manifest from the server's HTTP port and maps
 * each file to a local path and URL. It deletes local files the manifest does not name, then
 * queues whitelisted files that are missing or differ in size or hash, downloads them through a
 * FileDownloadManager and relays its progress. Afterwards it creates junctions in the game folder
 * and records their names in settings, which CleanSymLinks uses later to remove them. Any
 * manifest-derived path that IsSubPathOf rejects aborts the run with ModDownloaderException.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.Entity;
using Client.Extension;
using Client.Remote.Interface;
using Client.Util;
using Common.Core.Interface;
using Newtonsoft.Json;

namespace Client.Remote
{
    /// <summary>
    /// Raised for the failures that Download and CleanSymLinks detect themselves. When an error was
    /// caught, it is kept as the inner exception.
    /// </summary>
    [Serializable]
    internal class ModDownloaderException : Exception
    {
        public ModDownloaderException()
        {
        }

        public ModDownloaderException(string message) : base(message)
        {
        }

        public ModDownloaderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ModDownloaderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    public class ModDownloader : IModDownloader
    {
        private readonly IAppConstants _appConstants;
        private readonly IFileDownloadManagerFactory _fileDownloadManagerFactory;
        private readonly IFileHashProvider _fileHashProvider;
        private readonly ISettingsService _settingsService;
        private readonly ISimpleHttpClient _simpleHttpClient;
        /// <summary>
        /// Settings snapshot taken at construction. Download reads ModPath and DayZPath from it,
        /// while the record at the end and CleanSymLinks ask the service again.
        /// </summary>
        private readonly Settings _settings;

        public ModDownloader(IAppConstants appConstants, ISimpleHttpClient simpleHttpClient, IFileDownloadManagerFactory fileDownloadManagerFactory, IFileHashProvider fileHashProvider, ISettingsService settingsService)
        {
            _appConstants = appConstants;
            _simpleHttpClient = simpleHttpClient;
            _fileDownloadManagerFactory = fileDownloadManagerFactory;
            _fileHashProvider = fileHashProvider;
            _settingsService = settingsService;
            _settings = _settingsService.GetSettings();
        }

        /// <summary>
        /// Downloads the server's mods
        /// </summary>
        /// <param name="server">The server whose mods need to be downloaded</param>
        /// <param name="password">Password to access the /list endpoint</param>
        /// <param name="cancellationToken">Abort the downloading of mods</param>
        /// <param name="downloaderProgressEvent"></param>
        /// <returns>array of downloaded mod folder names</returns>
        /// <exception cref="ModDownloaderException">When anything goes wrong, a ModDownloaderException will be thrown</exception>
        public async Task<string[]> Download(DayZServer server, string password, CancellationToken cancellationToken, ModDownloaderProgressEvent downloaderProgressEvent)
        {
            if (_settings.ModPath == null) throw new ModDownloaderException("Mod path is not set in settings.");

            var modServerBase = $"http://{server.Endpoint.Ip}:{server.GamePort + 10}/";
            // Each server gets its own folder, named {ip}_{endpoint port}, so different servers'
            // mods are kept apart.
            var downloadBasePath = Path.Combine(_settings.ModPath, $"{server.Endpoint.Ip}_{server.Endpoint.Port}");

            if (!Directory.Exists(downloadBasePath)) Directory.CreateDirectory(downloadBasePath);

            string serverModsString;
            try
            {
                serverModsString = await _simpleHttpClient.DownloadString(modServerBase);
            }
            catch (Exception e)
            {
                throw new ModDownloaderException("Failed to download mod file list", e);
            }

            var modFileResponse = JsonConvert.DeserializeObject<ModDownloaderServerMod[]>(serverModsString);

            // Flattens the manifest into one tuple per file: the local path under base/folder, a
            // download URL built from the folder and hash rather than the file name, the size and
            // the hash. Example: folder @Mod with hash abc gives {modServerBase}file/@Mod/abc.
            var modFiles = modFileResponse.Select(mod =>
            {
                return mod.Files.Select(file =>
                {
                    var filePath = Path.Combine(downloadBasePath, mod.Folder, file.Path);

                    // Throws if a manifest folder or file path resolves outside the server folder.
                    // ToArray runs these lambdas immediately, so one bad entry aborts the run
                    // before anything is deleted or downloaded.
                    if (!filePath.IsSubPathOf(downloadBasePath))
                    {
                        throw new ModDownloaderException("trying to access directory outside the base download directory! REPORT SERVER");
                    }
                    return (localLocation: filePath, downloadUrl: $"{modServerBase}file/{mod.Folder}/{file.Hash}", size: file.Size, hash: file.Hash);
                });
            }).SelectMany(i => i).ToArray();

            cancellationToken.ThrowIfCancellationRequested();

            // delete files not needed
            foreach (var file in Directory.GetFiles(downloadBasePath, "*.*", SearchOption.AllDirectories).Where(f => modFiles.All(f1 => f1.localLocation != f)))
            {
                File.Delete(file);
            }
            
            // The checks run on the thread pool through Task.Run. The token is checked once per
            // file, so a cancellation takes effect between files.
            var neededFiles = await Task.Run(() =>
            {
                var files = modFiles
                    .Where(file =>
                    {
                        // Checks run cheapest first. A file whose extension is not whitelisted is
                        // skipped even when it is missing. Otherwise the file is queued if it does
                        // not exist or if its length differs, and the hash is computed only when
                        // the length already matches.
                        cancellationToken.ThrowIfCancellationRequested();
                        // check if file is in whitelisted extensions
                        if (!_appConstants.FileExtensionWhitelist.Contains(Path.GetExtension(file.localLocation))) return false;

                        // download if not exists
                        if (!File.Exists(file.localLocation)) return true;

                        // download if size is not same as server's
                        if (new FileInfo(file.localLocation).Length != file.size) return true;

                        // download if hash is not same as server's
                        return _fileHashProvider.GetHash(file.localLocation) != file.hash;
                    }).ToArray();

                return files;
            }, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            // A new manager is created for each call, so its queue and byte totals start from
            // zero.
            var files = _fileDownloadManagerFactory.Create();
            
            // The plain password is handed over, and the manager hashes it into a request header
            // for each file.
            if (password != null) files.SetPassword(password);
            
            foreach (var keyValue in neededFiles)
            {
                var localLocation = keyValue.localLocation;
                var remoteUrl = keyValue.downloadUrl;

                files.Add(remoteUrl, localLocation);
            }

            // The total counts only the files queued for download, so Completed runs from 0 to
            // totalBytes within this call. Example: if two 5 MB files out of ten are needed, the
            // total is 10 MB.
            var totalBytes = neededFiles.Sum(file => file.size);

            files.ProgressEvent += args =>
            {
                var progressEvent = downloaderProgressEvent;
                var progressArgs = new ModDownloaderProgressEventArgs()
                {
                    Total = totalBytes,
                    Completed = args.TotalBytesComplete,
                    Speed = args.Speed,
                    Message = $"{args.CurrentFilename} ({args.Speed.FloatToBytes()}/s)\n{args.TotalBytesComplete.LongToBytes()} of {totalBytes.LongToBytes()} downloaded",
                };

                progressEvent(progressArgs);
            };

            // Exceptions from the manager, such as an HTTP failure or a cancellation, propagate
            // here without being wrapped.
            await files.Start(cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            // DayZPath is checked only after downloading, so when it is missing the files are
            // already fetched and only the linking step fails.
            if (_settings.DayZPath == null) throw new ModDownloaderException("Please set the DayZ executable location in settings.");

            // create symlinks to needed mods/files
            foreach (var mod in modFileResponse)
            {
                // Every mod in the manifest gets a junction, including mods with no files
                // downloaded this time.
                var folder = Path.Combine(downloadBasePath, mod.Folder);
                var symlink = Path.Combine(_settings.DayZPath, mod.Folder);

                if (!folder.IsSubPathOf(downloadBasePath) || !symlink.IsSubPathOf(_settings.DayZPath))
                {
                    throw new ModDownloaderException("trying to access directory outside the base download directory! REPORT SERVER");
                }

                // A real directory at the link path is left alone and aborts the run, while an
                // existing junction is replaced. Junctions created earlier in this loop remain if
                // a later mod fails.
                if(Directory.Exists(symlink) && !JunctionPoint.Exists(symlink))
                {
                    throw new ModDownloaderException("The folder \"" + Path.GetFileName(symlink) + "\" already exists.\nIf this is a mod folder, please delete/rename.\nDO NOT DELETE DAYZ GAME FOLDERS!");
                }
                else if(Directory.Exists(symlink) && JunctionPoint.Exists(symlink))
                {
                    try
                    {
                        JunctionPoint.Delete(symlink);
                    }
                    catch (Exception error)
                    {
                        throw new ModDownloaderException("error deleting symlink", error);
                    }
                }

                // Links {DayZPath}/{folder} to {server folder}/{folder}.
                JunctionPoint.Create(symlink, folder, false);
            }

            // The folder names are saved so that CleanSymLinks can later remove exactly these
            // junctions.
            var symlinkArray = modFileResponse.Select(mod => mod.Folder).ToArray();

            _settingsService.GetSettings().PreviousSymLinks = symlinkArray;
            _settingsService.SaveSettings();

            return symlinkArray;
        }

        /// <summary>
        /// Removes the junctions named in PreviousSymLinks under the game path. Names that resolve
        /// outside that path are skipped, as are ordinary directories and absent entries. The list
        /// is then cleared and saved. A failed delete throws before the clear, so the earlier list
        /// stays in settings.
        /// </summary>
        public void CleanSymLinks()
        {
            var settings = _settingsService.GetSettings();
            foreach (string folder in settings.PreviousSymLinks)
            {
                string symlink = Path.Combine(_settingsService.GetSettings().DayZPath, folder);
                if (!symlink.IsSubPathOf(_settingsService.GetSettings().DayZPath)) continue;
                if (Directory.Exists(symlink) && JunctionPoint.Exists(symlink))
                {
                    try
                    {
                        JunctionPoint.Delete(symlink);
                    }
                    catch (Exception error)
                    {
                        throw new ModDownloaderException("error deleting symlink", error);
                    }
                }
            }
            
            _settingsService.GetSettings().PreviousSymLinks = new string[0];
            _settingsService.SaveSettings();
        }
    }
}
