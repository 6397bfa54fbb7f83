/*
 * Performs GET calls against the launcher's versioned remote API and unwraps a JSON envelope into
 * a typed result. Each call adds identifying headers, downloads the body as a string through the
 * HTTP helper, deserializes it as an ApiResponse of the requested type, and turns an error status
 * into an ApiClientException. Settings are read once at construction, so a later change to the
 * stored GUID is not seen here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.Entity;
using Client.Log.Interface;
using Client.Remote.Interface;
using JetBrains.Annotations;
using NLog;
using Newtonsoft.Json;

namespace Client.Remote
{
    [UsedImplicitly]
    public class ApiClient : IApiClient
    {
        private readonly IAppConstants _appConstants;
        private readonly ISimpleHttpClient _simpleHttpClient;
        private readonly Settings _settings;
        private readonly ILogger _logger;

        public ApiClient(IAppConstants appConstants, ISimpleHttpClient simpleHttpClient, ILogProvider logProvider, ISettingsService settingsService)
        {
            _appConstants = appConstants;
            _simpleHttpClient = simpleHttpClient;
            _settings = settingsService.GetSettings();
            _logger = logProvider.GetLogger("ApiClient");
        }

        public async Task<T> Get<T>(string path, int version = 1)
        {
            var headers = new Dictionary<string, string>
            {
                {"x-launcher-guid", _settings.Guid},
                {"x-launcher-version", FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion}
            };
            // Example: path "version" with the default version 1 gives
            // "{RemoteApi}/api/v1/launcher/version".
            var url = $"{_appConstants.RemoteApi}/api/v{version}/launcher/{path}";
            _logger.Info($"getting {url}");
            var result = await _simpleHttpClient.DownloadString(url, headers);
            _logger.Info($"response {url} - {result.Length}");
            var apiResponse = JsonConvert.DeserializeObject<ApiResponse<T>>(result, new JsonSerializerSettings
            {
                Error = (sender, args) =>
                {
                    // Marking every deserialization error as handled leaves members that fail to
                    // parse at their defaults instead of making the whole call throw.
                    args.ErrorContext.Handled = true;
                }
            });
            if (apiResponse.Status == ApiResponseStatus.Error)
            {
                // A missing error message still produces an exception, with a generic text.
                throw new ApiClientException(apiResponse.Error ?? "unknown api error");
            }

            return apiResponse.Result;
        }
    }

    [Serializable]
    internal class ApiClientException : Exception
    {
        public ApiClientException()
        {
        }

        public ApiClientException(string message) : base(message)
        {
        }

        public ApiClientException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ApiClientException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
