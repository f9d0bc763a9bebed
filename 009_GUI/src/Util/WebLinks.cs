/*
 * Maps each SS_URL to a web address built from string pieces and the configured BrandUrl, adds
 * query parameters to it, and opens it in the default browser while sending a website-behaviour
 * metric. Callers describe the target with a WebAnalyticsInfo. For the store-installed build,
 * WebAnalyticsInfo may swap a dashboard link for its browser-store counterpart when EdgeData
 * reports itself as the default browser. GoToWebsite and LoginToWebsite both go through CreateUrl,
 * AddQueryParameters and OpenBrowser, and differ only in whether the account's Sso is passed on.
 * InstallingAblockExtension and TotalAdblockUrlOpened are static flags shared by every call.
 * WebshieldStoredSwitches persists a single whitelisted-domain string to a file under the data
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Brand;
using HelperClient;
using ami;
using Newtonsoft.Json;
using SystemTools.WebData.Implementation;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;

namespace GUI.Util
{
    internal static class WebLinks
    {
        /// <summary>
        /// Log category passed to Log.Exception for the failures caught in this class.
        /// </summary>
        private static readonly string _logCat = bol.rJ();

        /// <summary>
        /// Used both as the HOME entry and as the address for any SS_URL missing from _links.
        /// Static initializers run in textual order, so this must stay above _links or that
        /// dictionary would capture null.
        /// </summary>
        private static readonly string _fallbackHomeUrl = bol.rj() + Loadable<Config>.Instance.BrandUrl;
        /// <summary>
        /// Login redirect prefix; the HELP_LOGIN_REDIRECT entry appends the escaped help URL to it,
        /// so the whole help address travels as one parameter value.
        /// </summary>
        private static readonly string _loginRedirectPrefix = bol.rK() + Loadable<Config>.Instance.BrandUrl + bol.rk();

        /// <summary>
        /// When true, AddQueryParameters adds its extension parameter even if UIState does not yet
        /// report the extension as installed.
        /// </summary>
        public static bool InstallingAblockExtension { get; set; } = false;

        /// <summary>
        /// Built once, on the first use of the class, so Config values are read only at that moment
        /// and later changes to BrandUrl are not seen. Collection-initializer entries go through
        /// Dictionary.Add, so a duplicate key would make type initialization throw. Several keys,
        /// such as the EXTRA_LICENCE_* group, deliberately resolve to the same address.
        /// </summary>
        private static readonly Dictionary<SS_URL, string> _links = new Dictionary<SS_URL, string>
        {
            {SS_URL.HOME, _fallbackHomeUrl},
            {SS_URL.ACCOUNT, bol.rL() + Loadable<Config>.Instance.BrandUrl },
            {SS_URL.SIGNUP, bol.rl() + Loadable<Config>.Instance.BrandUrl },
            {SS_URL.POST_SIGNUP, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rm() },
            {SS_URL.UPGRADE, bol.rN() + Loadable<Config>.Instance.BrandUrl},
            {SS_URL.RENEWAL, bol.rN() + Loadable<Config>.Instance.BrandUrl + bol.Qu()},
            {SS_URL.PRE_RENEWAL, bol.rN() + Loadable<Config>.Instance.BrandUrl + bol.rn()},
            {SS_URL.TERMS, bol.rj() + Loadable<Config>.Instance.BrandUrl + bol.rO()},
            {SS_URL.PRIVACY_POLICY, bol.rj() + Loadable<Config>.Instance.BrandUrl + bol.ro()},
            {SS_URL.EULA, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rP()},
            {SS_URL.WITHDRAWAL, bol.rj() + Loadable<Config>.Instance.BrandUrl + bol.rp()},
            {SS_URL.FORGOT_PASSWORD, bol.rK() + Loadable<Config>.Instance.BrandUrl + bol.rQ()},
            {SS_URL.MY_SERVICES, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rq()},
            {SS_URL.HELP_NOT_LOGGED_IN, Config.HelpUrl},
            {SS_URL.HELP_LOGIN_REDIRECT, _loginRedirectPrefix + Uri.EscapeDataString(Config.HelpUrl)},
            {SS_URL.HELP_PASSWORD_VAULT_MIGRATION, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rR()},

            {SS_URL.REVIEW_BASE, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rr()},

            {SS_URL.MANAGE_EMAIL_ADDRESS, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rS()},
            {SS_URL.MANAGE_PASSWORD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rs()},
            {SS_URL.MANAGE_DEVICES, Loadable<Config>.Instance.DashboardManageDevicesLink},
            {SS_URL.MANAGE_AUTO_RENEWAL, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rT()},
            {SS_URL.SHARE_LICENCE, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rt()},
            {SS_URL.IDENTITY_PROTECTION_MANAGE, Loadable<Config>.Instance.DashboardProductsIdentityLink },
            
            {SS_URL.ELSATO, Loadable<Config>.Instance.DashboardProductsPasswordLink },
            {SS_URL.ELSATO_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rU()},
            
            {SS_URL.TOTALVPN_DASHBOARD, Loadable<Config>.Instance.DashboardProductsVpnLink },
            {SS_URL.TOTALVPN_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.ru()},
            
            {SS_URL.TOTALADBLOCK_BROWSER_STORE_EDGE, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rV()},
            {SS_URL.TOTALADBLOCK_DASHBOARD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rv()},
            {SS_URL.TOTALADBLOCK_APPAUTH, bol.rW()},
            {SS_URL.TOTALADBLOCK_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rw()},
            
            {SS_URL.TOTALWEBSHIELD_BROWSER_STORE_EDGE, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rX()},
            {SS_URL.TOTALWEBSHIELD_DASHBOARD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rx()},
            {SS_URL.TOTALWEBSHIELD_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rY()},
            
            {SS_URL.TOTALIDENTITY, Loadable<Config>.Instance.DashboardProductsIdentityLink }, 
            
            {SS_URL.TOTALCLEANER_DASHBOARD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.ry()},
            {SS_URL.TOTALCLEANER_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.rZ()},
            
            {SS_URL.TOTALDRIVE_DASHBOARD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.rz()}, 
            {SS_URL.TOTALDRIVE_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.SA()}, 
            
            {SS_URL.TOTALCOUPON_DASHBOARD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.Sa()}, 
            {SS_URL.TOTALCOUPON_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.SB()}, 

            {SS_URL.TOTALBROWSER_DASHBOARD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.Sb()}, 
            {SS_URL.TOTALBROWSER_DOWNLOAD, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.SC()}, 

            {SS_URL.TOTALSUITE, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.Sc()}, 

            {SS_URL.TERMS_AUTO_RENEW, bol.rj() + Loadable<Config>.Instance.BrandUrl + bol.SD()},
            {SS_URL.TERMS_CANCEL_RENEW, bol.rj() + Loadable<Config>.Instance.BrandUrl + bol.Sd()},

            {SS_URL.CONTACT_SUPPORT, bol.SE() + Loadable<Config>.Instance.BrandUrl },

            {SS_URL.KB_NO_LICENSE, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.Se()},

            {SS_URL.EXTRA_LICENCE_ADDITIONAL, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.SF()},
            {SS_URL.EXTRA_LICENCE_HOUSEHOLD, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.SF()},
            {SS_URL.EXTRA_LICENCE_FAMILY, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.SF()},
            {SS_URL.EXTRA_LICENCE_UNLIMITED, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.SF()},

            {SS_URL.EXTERNAL_TRUSTPILOT, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.Sf()},

            {SS_URL.DATA_BREACH_MANAGE_EMAIL_ALERTS, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.SG()},

            {SS_URL.SYNC_EXTENSIONS, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.Sg()},

            {SS_URL.UPDATE_BOUNCING_EMAIL, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.SH()},

            {SS_URL.REFER_FRIEND, bol.rL() + Loadable<Config>.Instance.BrandUrl + bol.Sh()},

            {SS_URL.KB_EPP_SDK_DISK_SPACE, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.SI()},
            {SS_URL.KB_EPP_SDK_CONFLICTING_ANTIVIRUS, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.Si()},

            {SS_URL.KB_HOW_TO_CONTROL_ADBLOCKING, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.SJ()},
            {SS_URL.KB_LEARN_MORE_ALLOW_LIST, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.Sj()},
            {SS_URL.KB_ALLOW_LIST_RISK, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.SK()},
            {SS_URL.KB_LAUNCH_WINDOW, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.Sk()},

            {SS_URL.KB_TOTPA_HOW_TO_ACCESS_PASSWORDS, bol.rM() + Loadable<Config>.Instance.BrandUrl + bol.SL()}
        };

        /// <summary>
        /// Runs GoToWebsite on the thread pool. An exception from URL building surfaces through the
        /// returned Task, while browser failures are already logged inside OpenBrowser.
        /// </summary>
        public static Task GoToWebsiteAsync(WebAnalyticsInfo analytics, SS_URL_ORIGIN origin = SS_URL_ORIGIN.NOT_SPECIFIED, SS_URL_ACTION action = SS_URL_ACTION.NONE,
            params (string Key, string Value)[] additionalQueryParams)
        {
            return Task.Run(() =>
            {
                GoToWebsite(analytics, origin, action, additionalQueryParams);
            });
        }

        /// <summary>
        /// Builds the URL without any login token and opens it.
        /// </summary>
        public static void GoToWebsite(WebAnalyticsInfo analytics, SS_URL_ORIGIN origin = SS_URL_ORIGIN.NOT_SPECIFIED, SS_URL_ACTION action = SS_URL_ACTION.NONE, 
            params (string Key, string Value)[] additionalQueryParams)
        {
            string url = CreateUrl(analytics.Url, origin, action, false, additionalQueryParams);

            OpenBrowser(url, analytics);
        }

        /// <summary>
        /// Thread-pool wrapper around LoginToWebsite, with the same exception behaviour as
        /// GoToWebsiteAsync.
        /// </summary>
        public static Task LoginToWebsiteAsync(WebAnalyticsInfo analytics, SS_URL_ORIGIN origin = SS_URL_ORIGIN.NOT_SPECIFIED, SS_URL_ACTION action = SS_URL_ACTION.NONE,
            params (string Key, string Value)[] additionalQueryParams)
        {
            return Task.Run(() =>
            {
                LoginToWebsite(analytics, origin, action, additionalQueryParams);
            });
        }

        /// <summary>
        /// Passes addLoginToken = true. If there is no account or no Sso, the URL is still opened,
        /// just without a token.
        /// </summary>
        public static void LoginToWebsite(WebAnalyticsInfo analytics, SS_URL_ORIGIN origin = SS_URL_ORIGIN.NOT_SPECIFIED, SS_URL_ACTION action = SS_URL_ACTION.NONE,
            params (string Key, string Value)[] additionalQueryParams)
        {
            string url = CreateUrl(analytics.Url, origin, action, true, additionalQueryParams);

            OpenBrowser(url, analytics);
        }

        public static string CreateUrl(SS_URL url, SS_URL_ORIGIN origin, SS_URL_ACTION action, bool addLoginToken = false, (string Key, string Value)[] additionalQueryParams = null)
        {
            // Resolves the Sso only when a token is requested. A null Account yields null, which
            // AddQueryParameters treats as no token.
            return CreateUrl(url, origin, action, addLoginToken ? ServiceState.Account?.Sso : null, additionalQueryParams);
        }
        
        public static string CreateUrl(SS_URL url, SS_URL_ORIGIN origin, SS_URL_ACTION action, Ipc.Protos.SSApp.Sso? sso, (string Key, string Value)[] additionalQueryParams = null)
        {
            // Side effect: merely building this URL marks the dashboard as opened, even if the
            // browser never launches.
            if (url == SS_URL.TOTALADBLOCK_DASHBOARD)
                TotalAdblockUrlOpened = true;

            // Unknown keys fall back to the home address rather than failing.
            if (!_links.TryGetValue(url, out string? rawUrl))
                rawUrl = _fallbackHomeUrl;

            return AddQueryParameters(rawUrl, sso, origin, action, additionalQueryParams?.ToList());
        }
   
        /// <summary>
        /// Only set to true by CreateUrl, and the private setter means nothing resets it
        /// afterwards.
        /// </summary>
        public static bool TotalAdblockUrlOpened { get; private set; } = false;

        /// <summary>
        /// Builds the review address as the REVIEW_BASE link followed by product, app version and
        /// star rating, each joined by fixed separators. It then adds the account token if present,
        /// the origin, and action NONE. appSourceValue is null when appSource is null or unmapped,
        /// and is otherwise also sent as a query parameter.
        /// </summary>
        public static string CreateReviewUrl(ViewModel.Windows.ReviewProduct reviewProduct, ViewModel.Windows.ReviewAppSource? appSource, SS_URL_ORIGIN origin, int starRating, out string? appSourceValue)
        {
            if (!_links.TryGetValue(SS_URL.REVIEW_BASE, out string? rawUrl))
                rawUrl = _fallbackHomeUrl;

            string product = reviewProduct switch
            {
                ViewModel.Windows.ReviewProduct.TotalVPN => bol.Sl(),
                ViewModel.Windows.ReviewProduct.ScanGuard => bol.rf(),
                ViewModel.Windows.ReviewProduct.PcProtect => bol.rg(),
                _ => bol.rG()
            };

            appSourceValue = null;
            if (appSource.HasValue)
            {
                appSourceValue = appSource.HasValue ? appSource.Value switch
                {
                    ViewModel.Windows.ReviewAppSource.JunkClean => bol.SM(),
                    ViewModel.Windows.ReviewAppSource.BrowserClean => bol.Sm(),
                    ViewModel.Windows.ReviewAppSource.DisableStartup => bol.SN(),
                    ViewModel.Windows.ReviewAppSource.MalwareScan => bol.Sn(),
                    ViewModel.Windows.ReviewAppSource.Vpn => bol.SO(),
                    ViewModel.Windows.ReviewAppSource.DataBreach => bol.So(),
                    ViewModel.Windows.ReviewAppSource.TotalWebShield => bol.SP(),
                    ViewModel.Windows.ReviewAppSource.TotalAdblock => bol.Sp(),
                    _ => null
                } : null;
            }

            // starRating is inserted as given, without range checking. For example, a rating of 5
            // makes the path end in "5" before any query string is added.
            string url = $"{rawUrl}{bol.SQ()}{product}{bol.Sq()}{SSAppVersion.VERSION_STRING}{bol.SQ()}{starRating}";

            List<(string Key, string Value)> additionalQueryParams = new();
            // An unmapped app source adds no parameter.
            if (!string.IsNullOrEmpty(appSourceValue))
                additionalQueryParams.Add((bol.SR(), appSourceValue));

            return AddQueryParameters(url, ServiceState.Account?.Sso, origin, SS_URL_ACTION.NONE, additionalQueryParams);
        }

        private static string AddQueryParameters(string url, Ipc.Protos.SSApp.Sso? sso, SS_URL_ORIGIN origin, SS_URL_ACTION action, List<(string Key, string Value)>? extraQueryParameters)
        {
            string token = string.Empty;

            string dest = url;
            int anchorPos = url.IndexOf('#');
            string anchor = string.Empty;
            if (anchorPos > -1)
            {
                anchor = url.Substring(anchorPos);
                dest = url.Substring(0, anchorPos);
            }


            if (sso != null)
            {
                // A token is used only when it is non-empty and its Expires Unix time is still in
                // the future. Otherwise a warning is logged and the URL is built without a token.
                if (sso.Token?.Length > 0)
                {
                    if (sso.Expires > DateTime.UtcNow.ToUnixTimestamp())
                    {
                        token = Uri.EscapeDataString(sso.Token);
                    }
                    else
                    {
                        Log.Warning(bol.Sr() + dest + bol.SS());
                    }
                }
                else
                    Log.Warning(bol.Sr() + dest + bol.Ss());
            }

            List<(string Key, string Value)> queryParams = new()
            {
                (bol.ST(), bol.St()),
            };

            if (!string.IsNullOrEmpty(token))
            {
                // The key comes from the Sso's QueryParam with a leading '?' and trailing '='
                // removed, so "?token=" becomes "token". An empty result falls back to a fixed
                // key.
                string? tokenKey = sso?.QueryParam?.TrimStart('?')?.TrimEnd('=');
                if (string.IsNullOrEmpty(tokenKey))
                    tokenKey = bol.SU();

                queryParams.Add((tokenKey, token));
            }

            if (origin != SS_URL_ORIGIN.NOT_SPECIFIED)
            {
                // The value combines a prefix, the major app version and the origin enum name, all
                // lowercased.
                queryParams.Add((bol.FB(), $"{bol.Su()}{SSAppVersion.VERSION_MAJOR}{bol.C()}{origin}".ToLowerInvariant()));
            }

            // Added even for NONE, which gives the value "none".
            queryParams.Add((bol.SV(), action.ToString().ToLowerInvariant()));

            if (InstallingAblockExtension || (ServiceState.UIState != null && ServiceState.UIState.BrowserExtensionInstalledAdblock))
            {
                queryParams.Add((bol.Sv(), bol.SW()));
            }

            if (extraQueryParameters != null)
            {
                // Caller extras are appended without de-duplication, so a key repeated here
                // appears twice.
                queryParams.AddRange(extraQueryParameters);
            }

            try
            {
                // The store flag is added only when no parameter already has that key, compared
                // case-insensitively on the key. If reading InstallOptions throws, the error is
                // logged and the URL is still built without the flag.
                if (Loadable<SecurityService.Configuration.LocalDisk.InstallOptions>.Instance.IsMsStoreApp)
                {
                    if (!queryParams.Any(p => p.Key?.ToLowerInvariant() == bol.Sw()))
                        queryParams.Add((bol.Sw(), bol.SX()));
                }
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, bol.g());
            }

            StringBuilder sb = new StringBuilder(dest);
            foreach (var queryParam in queryParams)
            {
                // The separator depends on whether a '?' is already present, so the first
                // parameter opens the query and later ones join it. This also holds when the raw
                // link already carries a query string.
                string separator = sb.ToString().Contains('?') ? bol.SY() : bol.Sx();
                string key = Uri.EscapeDataString(queryParam.Key);
                string value = Uri.EscapeDataString(queryParam.Value);
                sb.Append($"{separator}{key}{bol.Sy()}{value}");
            }

            // The fragment goes back on last so it stays after the query string.
            return $"{sb}{anchor}";
        }

        /// <summary>
        /// The metric is sent only after Process.Start succeeds. Any failure is logged and nothing
        /// is reported.
        /// </summary>
        public static void OpenBrowser(string fullUrl, WebAnalyticsInfo analytics)
        {
            try
            {
                // Opening the web browser is prone to failure. The most common cause of this is using the wrong
                // ProcessStartInfo.UseShellExecute setting (opposite parameters to Process.Start() static method),
                // but there are other things that can go wrong too, hence a try-catch here.
                System.Diagnostics.Process.Start(new ProcessStartInfo(fullUrl)
                {
                    UseShellExecute = true
                });

                
                // Reports the analytics fields carried by the WebAnalyticsInfo; Location may be
                // the custom location instead of the URL name.
                metric_geezer.MetricGeezer.Send(p => p.OnBehaviourWebsite(analytics.UserInitiated, analytics.Location, 
                    analytics.View, analytics.Source, analytics.AdditionalProperties));
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex, bol.g());
            }
        }
    }

    /// <summary>
    /// Carries the link to open plus the fields reported in the website metric.
    /// </summary>
    public class WebAnalyticsInfo
    {
        /// <summary>
        /// Not readonly because the first constructor may replace it with a browser-store link.
        /// </summary>
        private SS_URL _url;
        private readonly string? _customLocation;
        /// <summary>
        /// Shared by all instances and created lazily on the first store-build lookup that needs
        /// it, then reused.
        /// </summary>
        private static EdgeData _edgeBrowser = null!;

        public bool UserInitiated { get; }

        public SS_URL Url => _url;
        /// <summary>
        /// With no custom location this is the lowercased enum name, so SS_URL.TERMS gives "terms".
        /// The custom-location constructor leaves _url at default(SS_URL).
        /// </summary>
        public string Location => _customLocation ?? _url.ToString().ToLowerInvariant();
        public string View { get; }
        public string Source { get; }

        public Dictionary<string, object>? AdditionalProperties { get; }

        /// <summary>
        /// For the store build only, swaps TOTALADBLOCK_DASHBOARD or TOTALWEBSHIELD_DASHBOARD for
        /// its store page when IsDefaultBrowser returns true. A null result counts as false. Any
        /// exception is logged and the original URL is kept.
        /// </summary>
        public WebAnalyticsInfo(bool userInitiated, SS_URL url, string view = "", string source = "", Dictionary<string,object>? additionalProperties = null)
        {
            _url = url;
            UserInitiated = userInitiated;
            View = view;
            Source = source;
            AdditionalProperties = additionalProperties;

            if (!Loadable<SecurityService.Configuration.LocalDisk.InstallOptions>.Instance.IsMsStoreApp)
                return;

            try
            {
                SS_URL edgeUrl = url switch
                {
                    SS_URL.TOTALADBLOCK_DASHBOARD => SS_URL.TOTALADBLOCK_BROWSER_STORE_EDGE,
                    SS_URL.TOTALWEBSHIELD_DASHBOARD => SS_URL.TOTALWEBSHIELD_BROWSER_STORE_EDGE,
                    _ => _url
                };

                // Every other URL maps to itself through the default arm, so it returns here
                // without touching EdgeData.
                if (edgeUrl == url)
                    return;

                if(_edgeBrowser == null)
                    _edgeBrowser = new EdgeData(UserEnvironment.UserSID);

                var isDefault = _edgeBrowser.IsDefaultBrowser(true);
                if (!(isDefault ?? false))
                    return;

                _url = edgeUrl;
            }
            catch (Exception e)
            {
                Log.Exception(bol.SZ(), e, bol.g());
            }
        }

        /// <summary>
        /// The store pages pass the link action as the source; NONE leaves the source empty.
        /// </summary>
        public WebAnalyticsInfo(bool userInitiated, SS_URL url, string view, SS_URL_ACTION source, Dictionary<string, object>? additionalProperties = null)
            : this(userInitiated, url, view, source == SS_URL_ACTION.NONE ? "" : source.ToString().ToLowerInvariant(), additionalProperties)
        {
        }

        /// <summary>
        /// Reports a caller-chosen location instead of a URL name and skips the browser-store
        /// substitution entirely.
        /// </summary>
        public WebAnalyticsInfo(bool userInitiated, string? customLocation, string view, string source, Dictionary<string, object>? additionalProperties = null)
        {
            UserInitiated = userInitiated;
            _customLocation = customLocation;
            View = view;
            Source = source;
            AdditionalProperties = additionalProperties;
        }
    }




    /// <summary>
    /// Persisted settings holding one whitelisted domain, loaded and saved through Loadable.
    /// </summary>
    public class WebshieldStoredSwitches : Loadable<WebshieldStoredSwitches>
    {
        /// <summary>
        /// Derived from WebShieldWhitelisted and excluded from JSON, so it is never stored. It is
        /// true for any non-empty domain.
        /// </summary>
        [JsonIgnore]
        public bool DoWebShieldWhitelist => !string.IsNullOrEmpty(WebShieldWhitelisted);
        public string? WebShieldWhitelisted { get; set; }

        /// <summary>
        /// Clears the domain and starts SaveAsync without waiting for it, so this returns before
        /// the file is written.
        /// </summary>
        public static void ClearWebshieldDomainAsync()
        {
            Instance.WebShieldWhitelisted = null;
            Instance.SaveAsync(bol.g());
        }

        /// <summary>
        /// Pass-through, so the file text is deserialized exactly as read.
        /// </summary>
        protected override string CustomDeserializeStep(string source)
        {
            return source;
        }

        /// <summary>
        /// Pass-through, so the serialized text is written unchanged.
        /// </summary>
        protected override string CustomSerializeStep(string source)
        {
            return source;
        }

        protected override string GetLoadPath()
        {
            // The settings file lives in AppInfo.DataDirectory under a fixed file name.
            return Path.Combine(AppInfo.DataDirectory, bol.Sz());
        }

    }
}
