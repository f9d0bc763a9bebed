/*
 * Holds process-wide state for the service: a lazily created AppState, the VPN provider list it is
 * built from, and a hook that turns REST client HTTP errors into internal API error metrics. The
 * first read of AppState builds the state around a VpnController over GetVpnControllers() and then
 * runs AddApiHooks. From then on, every HTTP status error its API client reports is sent through
 * LogApiError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using Brand;
using System.Windows;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Resources.lang;
using SecurityService.Services.Vpn;
using SecurityService.Util;
using Utilizr.Logging;
using Utilizr.Info;
using Utilizr.Rest.Client;
using System.Net.NetworkInformation;
using Utilizr.Extensions;
using Utilizr.Util;
using Utilizr.Vpn;
using VPN;
using AppMetricSdk.Model;
using HelperClient;
using metric_geezer;

namespace SecurityService
{
    public static class SSApp
    {
        internal const string STR_LOG = "update-manager";

        static readonly object APPSTATE_LOCK = new object();

        /// <summary>
        /// Settings kept in gui-settings.json under the data directory. The serialize and
        /// deserialize steps pass the text through unchanged. Language and Theme start as "en" and
        /// Dark.
        /// </summary>
        public class CachedSettings : Loadable<CachedSettings>
        {
            public string Language { get; set; } = "en";

            public UITheme Theme { get; set; } = UITheme.Dark;

            protected override string CustomDeserializeStep(string source)
            {
                return source;
            }

            protected override string CustomSerializeStep(string source)
            {
                return source;
            }

            protected override string GetLoadPath()
            {
                return Path.Combine(AppInfo.DataDirectory, CachedSettingsFileName);
            }
        }

        /// <summary>
        /// Built on each read from the brand display name, e.g. a display name X gives "X VPN".
        /// </summary>
        public static string RasDialerName { get { return Loadable<Config>.Instance.BrandDisplayName + @" VPN"; } }
        public static string CachedSettingsFileName { get; } = "gui-settings.json";
        /// <summary>
        /// Created once with the class and reused by every GetVpnControllers call, so all callers
        /// share one provider instance.
        /// </summary>
        public static PangoVpnProvider PangoVpnProvider { get; } = new PangoVpnProvider();

        static AppState _appState;
        internal static AppState AppState
        {
            get
            {
                // The lock makes concurrent first reads create only one AppState; later reads
                // return the cached instance under the same lock.
                lock (APPSTATE_LOCK)
                {
                    if (_appState != null)
                    {
                        return _appState;
                    }

                    var start = DateTime.UtcNow;
                    Log.Info(LogCategory.SSApp, "init appstate");
                    _appState = new AppState(Brand.SSAppVersion.Version,new VpnController(VpnConfigHandlers.UserPassHandler,true,GetVpnControllers()));
                    Log.Info(LogCategory.SSApp, $"init appstate done in {(DateTime.UtcNow - start).TotalMilliseconds:n0}ms");
                    // AddApiHooks reads AppState again on this thread. The lock is re-entrant and
                    // _appState is already set, so it gets this new instance instead of building
                    // another.
                    AddApiHooks();
                    return _appState;
                }
            }
        }

        internal static void LogApiError(string apiType, string method, string domain, string resource, HttpStatusCode statusCode, string message)
        {
            var props = new Dictionary<string, object>();
            // Example: status 404 with message m gives the prop "404 m", the code "404" and the
            // status name "NotFound".
            props[HelperMetricConst.Prop_ApiResponse] = $"{(int)statusCode} {message}";
            // Trimming trailing slashes from domain avoids a doubled slash: method GET, domain
            // "host/" and resource "items" give "GET host/items".
            var name = $"{method} {domain.TrimEnd('/')}/{resource}";
            MetricGeezer.Send(p => p.OnInternalApiError(
                HelperMetricConst.Err_Api,
                apiType,
                name,
                $"{(int)statusCode}",
                statusCode.ToString(),
                props));
        }

        private static void AddApiHooks()
        {
            AppState.APIClient.AnyHttpStatusError += (method, domain, resource, statusCode, message) =>
            {
                LogApiError(HelperMetricConst.API_Rest, method, domain, resource, statusCode, message);
            };
        }

        public static IVpnProvider[] GetVpnControllers()
        {
            // The array holds only the shared PangoVpnProvider.
            var providers = new List<IVpnProvider> {PangoVpnProvider };
            return providers.ToArray();
        }
    }
}
