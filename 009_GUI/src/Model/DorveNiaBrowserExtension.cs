/*
 * Models one browser extension product of the suite across all the browsers it supports, and
 * decides from per-browser state whether the extension counts as installed. The ExtensionInfo list
 * comes lazily from an injected loader. RefreshState updates each entry, picks the default browser
 * and the first browser that has the extension, and derives IsInstalled from that browser. The
 * state-changed callback fires only when the overall installed status flips, while smaller
 * per-browser changes are only logged. RefreshStateAsync runs the same refresh on a thread pool
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Brand;
using Ipc.Protos;
using Ipc.Protos.Browser;
using Ipc.Protos.SSApp;
using Microsoft.Win32;
using Utilizr;
using Utilizr.Logging;
using Utilizr.Win;
using Utilizr.Win.Info;
using GUI.Util;
using static GUI.Util.SuiteState;

namespace GUI.Model
{
    [DebuggerDisplay("Product={Product}, IsInstalled={IsInstalled}")]
    public class DorveNiaBrowserExtension : ISuiteCompleteSetupItem
    {
        private const string LogTag = nameof(DorveNiaBrowserExtension);

        /// <summary>
        /// True as soon as one browser has the extension, because InstalledBrowser is the first
        /// browser found with it; before the first refresh it is null, so this is false.
        /// </summary>
        public bool IsInstalled => InstalledBrowser?.IsExtensionInstalled ?? false;
        public ExtensionInfo InstalledBrowser { get; private set; }
        public ExtensionInfo DefaultBrowser
        {
            // Until a refresh picks a browser, this falls back to the first supported browser,
            // which throws if the loader returned an empty list.
            get => _defaultBrowser ?? SupportedBrowsers.First();
            private set => _defaultBrowser = value;
        }

        private ExtensionInfo _defaultBrowser;

        public List<ExtensionInfo> SupportedBrowsers
        {
            get
            {
                if (_supportedBrowsers == null)
                {
                    // this makes sure they are initialized even if not forced to initialize via RefreshState()
                    _ = Config.Instance;
                    _ = UserEnvironment.UserSID;
                    // Loaded once and cached, so later reads reuse the same list and the same
                    // ExtensionInfo objects, whose state carries over from one refresh to the
                    // next.
                    _supportedBrowsers = _supportedBrowserLoader();
                }
                return _supportedBrowsers;
            }
        }

        private List<ExtensionInfo> _supportedBrowsers;
        
        /// <summary>
        /// Produces the supported browser list on the first read of SupportedBrowsers and is not
        /// called after that.
        /// </summary>
        private readonly Func<List<ExtensionInfo>> _supportedBrowserLoader;
        /// <summary>
        /// Browser used for DefaultBrowser when no installed browser reports itself as the system
        /// default.
        /// </summary>
        private readonly Browser _defaultFallbackBrowser;

        public SuiteProduct Product{ get; }

        public string ApiAppInstallName
        {
            get
            {
                // Lowercased brand name of the extension, used in callbacks and log messages; any
                // other product gives an empty string.
                return Product switch
                {
                    SuiteProduct.AdblockBrowserExtension => Config.Instance.AdlbockBrandName.ToLowerInvariant(),
                    SuiteProduct.CouponBrowserExtension => Config.Instance.CouponBrandName.ToLowerInvariant(),
                    SuiteProduct.PasswordBrowserExtension => Config.Instance.PasswordBrandName.ToLowerInvariant(),
                    SuiteProduct.WebShieldBrowserExtension => Config.Instance.WebShieldBrandName.ToLowerInvariant(),
                    _ => string.Empty
                };
            }
        }

        private readonly SuiteInstallStateChangedDelegate _onExtensionInstallStateChanged;
        private readonly SuiteIncludesProductCheckDelegate _hasProductOnAccountCheck;
        private readonly SuiteHasDismissedProductInstallDelegate _hasDismissedProductInstall;

        public DorveNiaBrowserExtension(
            SuiteProduct suiteProduct,
            Func<List<ExtensionInfo>> supportedBrowserLoader,
            SuiteInstallStateChangedDelegate onExtensionInstallStateChanged,
            SuiteIncludesProductCheckDelegate hasProductOnAccountCheck,
            SuiteHasDismissedProductInstallDelegate hasDismissedProductInstall,
            Browser defaultFallbackBrowser = Browser.Firefox)
        {
            Product = suiteProduct;
            _supportedBrowserLoader = supportedBrowserLoader;
            _defaultFallbackBrowser = defaultFallbackBrowser;

            _onExtensionInstallStateChanged = onExtensionInstallStateChanged;
            _hasProductOnAccountCheck = hasProductOnAccountCheck;
            _hasDismissedProductInstall = hasDismissedProductInstall;
        }

        public bool HasProductOnAccount() => _hasProductOnAccountCheck();

        public bool HasDismissedInstallPrompt() => _hasDismissedProductInstall(Product);

        public Task RefreshStateAsync()
        {
            // RefreshState catches its own exceptions, so a failing browser update is logged and
            // does not show up as a faulted task.
            return Task.Run(RefreshState);
        }

        public void RefreshState()
        {
            // Results are collected in locals and assigned to the properties only after the loop,
            // so the properties keep their previous values until the whole scan ends.
            ExtensionInfo defaultBrowser = null;
            ExtensionInfo installedBrowser = null;
            // Captured before the scan so the check below compares the old overall state with the
            // new one.
            bool wasInstalled = IsInstalled;

            try
            {
                foreach (ExtensionInfo browser in SupportedBrowsers)
                {
                    // A try per browser lets one failing browser be logged and skipped while the
                    // others are still scanned.
                    try
                    {
                        browser.UpdateState();
                        // A browser that is not installed can be neither the default nor the
                        // installed target.
                        if (!browser.IsBrowserInstalled)
                            continue;

                        // If several browsers report being the default, the last one in list order
                        // wins; for the installed target the first one wins.
                        if (browser.IsDefaultBrowser)
                        {
                            Log.Debug(LogTag, $@"Setting DefaultBrowser member to {browser.BrowserName.English}, which is the default browser associated with {ApiAppInstallName}");
                            defaultBrowser = browser;
                        }
                        if (browser.IsExtensionInstalled && installedBrowser is null)
                        {
                            Log.Debug(LogTag, $@"Setting InstalledBrowser member to {browser.BrowserName.English}, which is the browser with {ApiAppInstallName} detected");
                            installedBrowser = browser;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogTag, ex, $@"Exception occured while trying to update state {Product} browser extension for {browser.BrowserName.English}");
                    }
                }

                // Single throws if no supported browser, or more than one, matches the fallback;
                // the outer handler catches that, so both properties stay unchanged and nothing is
                // sent. For example, if no installed browser is the default and the list has one
                // Firefox entry, DefaultBrowser becomes that entry even when Firefox is not
                // installed.
                DefaultBrowser = defaultBrowser ?? SupportedBrowsers.Single(p => p.Browser == _defaultFallbackBrowser);
                InstalledBrowser = installedBrowser;

                // if the state has changed (some or all browsers) then notify that the whole extension for browser state has changed
                if (wasInstalled != IsInstalled)
                {
                    // Lists every browser not marked NotInstalled as browser and flag pairs, for
                    // example Chrome:True, Firefox:False.
                    var joinedExtensionStatuses = string.Join(", ", SupportedBrowsers.Where(p => p.BrowserStatus != BrowserState.NotInstalled).Select(p => $@"{p.Browser}:{p.IsExtensionInstalled}"));
                    _onExtensionInstallStateChanged?.Invoke(Product, joinedExtensionStatuses, IsInstalled, ApiAppInstallName, null);
                }
                else // (possibly) only some browser extensions have changed
                {
                    // Each entry's RefreshDetectedChanges flag comes from its own UpdateState;
                    // changes found here are only logged and never sent to the callback.
                    var updatedExtensions = SupportedBrowsers.Where(p => p.RefreshDetectedChanges).ToList();

                    if (updatedExtensions.Count > 0)
                    {
                        var joinedExtensionStatuses = string.Join(", ", updatedExtensions.Select(p => $@"{p.Browser}:{p.IsExtensionInstalled}"));
                        Log.Info(LogTag, $@"{ApiAppInstallName} detected for:{joinedExtensionStatuses}");
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Exception(LogTag, ex, $@"Exception occured while trying to update state {Product} browser extension");
            }
        }
    }
}
