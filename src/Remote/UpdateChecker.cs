/*
 * Decides whether the running build is out of date and, if so, hands over to an external updater.
 * The remote version record is fetched once from the API and cached, then used both for the
 * version check and for the update URL. PerformUpdate copies the Updater.exe that sits next to the
 * entry assembly into a fresh temporary folder. It starts that copy with the download URL and the
 * path of the running executable, then ends this process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.Entity;
using Client.Log.Interface;
using Client.Remote.Interface;
using JetBrains.Annotations;
using NLog;

namespace Client.Remote
{
    [UsedImplicitly]
    public class UpdateChecker : IUpdateChecker
    {
        private readonly IAppConstants _appConstants;
        private readonly IApiClient _apiClient;
        private readonly ILogger _logger;
        private readonly string _localVersion;
        private UpdateResponse _remoteVersionResponse;

        public UpdateChecker(IAppConstants appConstants, IApiClient apiClient, ILogProvider logProvider)
        {
            _appConstants = appConstants;
            _apiClient = apiClient;
            _logger = logProvider.GetLogger("UpdateChecker");
            _localVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
        }

        private async Task<UpdateResponse> GetRemoteVersion()
        {
            // The first caller fetches and stores the response, and later calls reuse it, so a
            // newer remote release is not noticed until the process restarts.
            return _remoteVersionResponse ??= await _apiClient.Get<UpdateResponse>("version");
        }

        public async Task<string> GetUpdateUrl()
        {
            var remote = await GetRemoteVersion();
            // remote.Update is appended directly to the API base, with no separator added.
            return _appConstants.RemoteApi + remote.Update;
        }

        public async Task<bool> HasUpdate()
        {
            var remoteVersion = (await GetRemoteVersion()).Version;
            _logger.Info($"Checking for update. Local version: {_localVersion} | Remote version: {remoteVersion}");
            // Any textual difference counts as an update, including a remote version lower than
            // the local one, for example local "1.2.0" against remote "1.1.9".
            return _localVersion != remoteVersion;
        }

        public async Task PerformUpdate()
        {
            var updaterExe = Path.Combine(
                Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) ?? throw new InvalidOperationException(),
                "Updater.exe");
            if (!File.Exists(updaterExe))
            {
                throw new UpdateCheckerException("could not find updater exe");
            }

            var basePath = Path.GetTempPath();
            var tempPath = Path.Combine(basePath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempPath);
            // The updater runs from its temporary copy rather than from the install folder.
            File.Copy(updaterExe, Path.Combine(tempPath, Path.GetFileName(updaterExe)), true);

            var remote = await GetRemoteVersion();
            var updateUrl = _appConstants.RemoteApi + remote.Update;
            var target = Assembly.GetEntryAssembly().Location;
            var updateProcess = new Process();
            updateProcess.StartInfo.FileName = Path.Combine(tempPath, "Updater.exe");
            // Double quotes in the URL become %22, so the URL stays one quoted argument.
            updateProcess.StartInfo.Arguments = "\"" + updateUrl.Replace("\"", "%22") + "\" \"" + target + "\"";
            updateProcess.StartInfo.WorkingDirectory = tempPath;
            updateProcess.Start();
            // The process exits right after the updater starts, without waiting for it, so this
            // method never returns to its caller.
            Environment.Exit(0);
        }
    }

    [Serializable]
    internal class UpdateCheckerException : Exception
    {
        public UpdateCheckerException()
        {
        }

        public UpdateCheckerException(string message) : base(message)
        {
        }

        public UpdateCheckerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UpdateCheckerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
