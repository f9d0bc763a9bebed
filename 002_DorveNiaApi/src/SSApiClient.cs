/*
 * Adds identity and signing headers to outgoing API requests. ApplyClientSpecificHeaders first
 * requires a token, an email and a hardware id unless the request type is exempt. It then writes
 * the timestamp, platform, version and machine headers plus a SHA-256 signature built by
 * GenerateMac. The exempt list is static, so additions through NotUsingFortifiAuth apply to every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;

namespace DorveNia.Api
{
    public class SSApiClient : AbstractRestClient
    {
        private const string API_VERSION = "v1";
        private const string DeviceType = "desktop";
        public SecureString Token { get; set; }
        public string EmailAddress { get; set; }
        public string HardwareId { get; set; }
        public string OSVersion { get; set; }

        public Version AppVersion { get; set; }

        /// <summary>
        /// Worked out once per process from the runtime OS; any OS other than Windows, macOS or
        /// Linux is sent as "unknown".
        /// </summary>
        private static readonly string PLATFORM =
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "windows" :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "mac" :
            RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "linux" :
            "unknown";

        /// <summary>
        /// Request types allowed without a token, email or hardware id; matching is by exact type,
        /// so a subclass of a listed type is not exempt.
        /// </summary>
        private static readonly List<Type> _noAuthSafeRequests = new List<Type>
        {
            typeof(Requests.AccountChallengeRequest),
            typeof(Requests.AuthEncRequest),
            typeof(Requests.AuthKeyRequest),
            typeof(Requests.AuthTokenRequest),
            typeof(Requests.AvEppLicenceRequest),
            typeof(Requests.AvPwLicenceRequest),
            typeof(Requests.CreateAccountRequest),
            typeof(Requests.IncrementBuildRequest),
            typeof(Requests.RecoverEmailRequest),
            typeof(Requests.VersionRequest),
        };

        private static readonly string _headerEmail = "X-LDS-Email";
        private static readonly string _headerToken = "X-LDS-TOTAPP-Token";
        private static readonly List<string> _maskedRequestHeaders = new List<string>
        {
            _headerEmail,
            _headerToken,
        };

        private bool IsNoAuthSafeRequest(IApiRequest request)
        {
            return _noAuthSafeRequests.Any(x => request.GetType() == x);
        }

        /// <summary>
        /// The user agent passed to the base holds the OS version cut to two parts, e.g. 10.0,
        /// while OSVersion keeps the full version string.
        /// </summary>
        public SSApiClient(string serviceUrl, Version appVersion, bool anonymousRequestsOnly = false)
            : base(serviceUrl, "api-client/macos-zalbetia/" + Environment.OSVersion.Version.ToString(2) + "/" + appVersion.SafeToString(3))
        {
            OSVersion = Environment.OSVersion.Version.ToString();
            AppVersion = appVersion;
        }

        /// <summary>
        /// Appends the API version, so a service URL "base" becomes "base/v1"; the other
        /// constructor leaves the URL as given.
        /// </summary>
        public SSApiClient(string serviceUrl, string email, SecureString token, string hardwareId, Version appVersion)
            : this(serviceUrl + "/" + API_VERSION, appVersion)
        {
            EmailAddress = email;
            Token = token;
            HardwareId = hardwareId;
        }

        private string GenerateMac(long requestTime, object postData, IApiRequest request)
        {
            // Joins token, device type, endpoint, post data and timestamp with underscores and
            // hashes the result; e.g. token abc, endpoint v1/plan/addons, no post data and time
            // 1000 hash abc_desktop_v1/plan/addons__1000.
            return (Token.ToUnsecureString() + "_" + DeviceType + "_" + request.Endpoint + "_" + postData + "_" + requestTime).HashSHA256();
        }

        /// <summary>
        /// Endpoints that do not enforce authentication/authorisation
        /// </summary>
        public void NotUsingFortifiAuth(List<Type> uris)
        {
            // Changes the static list, so it affects every client in the process; duplicate
            // entries do no harm, since lookups use Any.
            _noAuthSafeRequests.AddRange(uris);
        }

        protected override void ApplyClientSpecificHeaders(Dictionary<string, string> headers, IApiRequest requestObj, string postData)
        {
            try
            {
                var unixtimestamp = DateTime.UtcNow.ToUnixTimestamp();
                var token = Token.ToUnsecureString();

                // Exempt requests skip this check but still get every header below, with the
                // signature built from whatever token is set.
                if(!IsNoAuthSafeRequest(requestObj))
                {
                    if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(EmailAddress) || string.IsNullOrEmpty(HardwareId))
                    {
                        string missingValue = string.IsNullOrEmpty(token) ? "token" : "email/hardwareid";
                        throw new ArgumentException($"Endpoint '{requestObj.Endpoint}' requires '{missingValue}' field for '{EmailAddress}' and '{HardwareId}'. This is likely a not issued by not having proper logic configuration.");
                    }
                }

                // The email header is left out when no address is known, while HardwareId and the
                // other headers are written even when empty.
                if (!string.IsNullOrEmpty(EmailAddress))
                    headers[_headerEmail] = EmailAddress;

                headers["X-LDS-TimeStamp"] = unixtimestamp.ToString();
                headers["X-LDS-Platform"] = PLATFORM;
                headers["X-LDS-Uuid"] = HardwareId;
                headers[_headerToken] = GenerateMac(unixtimestamp, postData, requestObj);
                headers["X-LDS-ChannelID"] = "web";
                headers["X-LDS-Version"] = $"v{AppVersion.Major}.{AppVersion.Minor}.{AppVersion.Build}";
                headers["X-LDS-OSVersion"] = OSVersion;

                try
                {
                    // The machine name is escaped before it goes into the header; any failure just
                    // leaves this header out.
                    headers["X-LDS-NodeName"] = Uri.EscapeDataString(Environment.MachineName);
                }
                catch { }

                // add architecture
                string arch = GetArch();
                if (!string.IsNullOrEmpty(arch))
                    headers["X-LDS-Architecture"] = arch;

                // Only a SHA-256 hash of the token is prepared for the log, never the token
                // itself.
                var loggingToken = !string.IsNullOrEmpty(token) ? token.HashSHA256() : "empty";

                if (requestObj.LogRequest)
                {
                    Log.Info("ApiClient", $"URL Preparation (isBeta): {0} (isDev): {1}",
                        "prod", requestObj.MethodLogStr, requestObj.Endpoint, loggingToken);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller still sees the exception.
                Log.Exception("ApiClient", ex, "Issue performing API request");
                throw;
            }
        }

        protected override Dictionary<string, string> GetHeadersForRequestLogging(Dictionary<string, string> headers)
        {
            // Edits the given dictionary in place and returns that same instance.
            foreach (var keyValuePair in headers)
            {
                if(_maskedRequestHeaders.Contains(keyValuePair.Key))
                {
                    headers[keyValuePair.Key] = ApiRequest<object>.Mask;
                }
            }

            return headers;
        }

        public static string GetStandardErrorMessage(List<Message> messages)
        {
            if (messages == null || messages.Count == 0)
                return null;

            var sb = new StringBuilder();
            // Texts are separated by line breaks, with none at the end; e.g. messages "a" and "b"
            // give "a", a newline, then "b".
            for (int i = 0; i < messages.Count; i++)
            {
                if (i != 0)
                    sb.AppendLine();
                sb.Append(messages[i].Text);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lower-cases the runtime architecture name, e.g. X64 becomes x64; any exception gives
        /// null, and ApplyClientSpecificHeaders then sends no architecture header.
        /// </summary>
        private static string GetArch()
        {
            try
            {
                // Returns one of: X86, X64, Arm, Arm64, ...
                return RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant();
            }
            catch
            {
                return null;
            }
        }
    }
}
