/*
 * Reports an app installation by posting the platform, app name and optional app version to
 * v1/analytics/installation. The two factory methods fix the platform string to "windows" or
 * "mac", so callers pass only the app details. The response holds a single result flag.
 */
using Newtonsoft.Json;
using RestSharp;
using DorveNia.Api;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class AppInstallDto
    {
        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("appName")]
        public string AppName { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }

        public AppInstallDto(string platform, string appName, string appVersion)
        {
            Platform = platform;
            AppName = appName;
            AppVersion = appVersion;
        }
    }

    public class AppInstallRequest : ApiRequest<BaseResponse<AppInstallResponse>>
    {
        public override string Endpoint { get => "v1/analytics/installation"; }

        public override Method Method => Method.Post;

        /// <summary>
        /// appVersion defaults to null, so the DTO gets a null AppVersion whenever the caller omits
        /// it.
        /// </summary>
        public AppInstallRequest(string platform, string appName, string appVersion = null)
            : base()
        {
            Body = new AppInstallDto(platform, appName, appVersion);
        }

        /// <summary>
        /// Same as calling the constructor with "windows" as the platform.
        /// </summary>
        public static AppInstallRequest CreateWindowsRequest(string appName, string appVersion = null)
            => new AppInstallRequest("windows", appName, appVersion);

        public static AppInstallRequest CreateMacRequest(string appName, string appVersion = null)
            => new AppInstallRequest("mac", appName, appVersion);
    }

    public class AppInstallResponse
    {
        [JsonProperty("result")]
        public bool Result { get; set; }
    }
}
