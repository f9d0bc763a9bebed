/*
 * Creates and drives a network-protection engine object (NetGuard): it switches real-time
 * protection and cloud URL analysis on or off, keeps the engine's permitted domains and URLs in
 * line with the user's website exclusions, and writes the HTML pages shown when a request is
 * blocked. SetScanMode and SetCloudScanMode may be called before the engine exists; they then only
 * store the wanted state, which ApplyStartupOptions reads once SetupClient has created the engine.
 * Engine events are written to the threat logger, raised to subscribers through the public events,
 * passed on as in-app hit callbacks and counted per category. A one-minute RepeatingTask sends the
 * summed count as a single metric and clears it. Initialise has to succeed before the exclusion
 * and mode methods reach the engine, and Dispose detaches the handlers and disposes the engine.
 */
using System.Diagnostics;
using AntivirusLibrary.Logging;
using Api.WebShield.Requests;
using MibeRex;
using MibeRex.Common;
using Brand;
using HelperClient;
using Ipc.Protos.SSApp;
using Microsoft.Win32.SafeHandles;
using Utilizr.Async;
using Utilizr.Globalisation;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Logging.Loggers;
using Utilizr.Util;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Util;
using Utilizr.Win32;
using Utilizr.Win32.Kernel32;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using URI = System.Uri;

namespace AntivirusLibrary.WebShield;

public class WebShieldManager : IWebShieldManager, IVerboseLogging, IDisposable
{
    /// <summary>
    /// Log category for every log line here; it also names the threat and testers loggers.
    /// </summary>
    private const string _logCat = "webshield-manager";
    /// <summary>
    /// Static, so all instances share one threat logger; the event handlers call it with ?. and
    /// skip the write when it is null.
    /// </summary>
    public static Logger ThreatLogger { get; private set; } = Antivirus.CreateThreatsLogger(_logCat);
    /// <summary>
    /// Null until SetVerboseLoggingState(true) creates it, and set back to null when verbose
    /// logging is turned off.
    /// </summary>
    public static Logger TestersLogger { get; private set; }
    /// <summary>
    /// Last backend-analysis state this class sent to the engine. It stays null until
    /// SetCloudScanMode first reaches the engine, and it does not track changes made through other
    /// code.
    /// </summary>
    private bool? _cachedBackendUrlAnalysis;
    /// <summary>
    /// Null until SetupClient gets past the install check; every public setter first tests it to
    /// decide between storing state and calling the engine.
    /// </summary>
    private NetGuard _netGuard;
    /// <summary>
    /// Makes sure ApplyStartupOptions runs only on the first successful SetupClient, even if
    /// Initialise is called again.
    /// </summary>
    private bool _startupDone;
    /// <summary>
    /// Scan state asked for while _netGuard was null; ApplyStartupOptions combines it with the
    /// permission check.
    /// </summary>
    private bool? _enabledStateForInit;
    /// <summary>
    /// Cloud-scan state asked for while _netGuard was null; only used at startup when the scan
    /// state also came out true.
    /// </summary>
    private bool? _enabledCloudScanStateForInit;
    /// <summary>
    /// Latest advanced preferences, read by UpdateEnabledStateForAccount; it can be null when the
    /// constructor got no preferences.
    /// </summary>
    private AdvancedPreferences? _advancedPreferences;

    /// <summary>
    /// Per-category block counts since the last metric was sent. Null means nothing was blocked in
    /// that time, so BatchAnalytics sends nothing.
    /// </summary>
    private Dictionary<string, long> _blockedAnalyticsTotals;
    /// <summary>
    /// Guards _blockedAnalyticsTotals between the event handlers and the repeating task, which run
    /// on different threads.
    /// </summary>
    private static readonly object ANALYTICS_LOCK = new object();
    /// <summary>
    /// Serialises creation of the engine object and its handler wiring in SetupClient.
    /// </summary>
    private static readonly object CLIENT_SETUP_LOCK = new object();

    public event WebShieldProtectionStatusChangedDelegate? WebShieldProtectionStatusChanged;
    public event WebShieldProtectionStatusChangedDelegate? WebShieldProtectionCloudScanningStatusChanged;
    public event WebShieldProtectionPageBlockedDelegate? WebShieldProtectionUrlBlocked;
    public event E3InAppHitCallbackRequiredDelegate? E3InAppHitCallbackRequired;

    /// <summary>
    /// Write handles to the generated block pages, one per page type. A handle present for a type
    /// tells SetupBlockedPage that this instance has already written the page.
    /// </summary>
    private readonly Dictionary<BlockPageType, SafeFileHandle> _blockedHtmlInjectHandlePages;

    /// <summary>
    /// Asked on each state change whether the account may enable protection (CanEnable).
    /// </summary>
    private readonly CheckWebShieldPermissionsDelegate _checkWebShieldPermissionsDelegate;

    /// <summary>
    /// Drives BatchAnalytics at a one-minute interval.
    /// </summary>
    private readonly RepeatingTask _blockedAnalyticsTask;
    private readonly Antivirus _antivirus;

    public bool? IsNetProtectionEnabled
    {
        get
        {
            // Two attempts at most. An IOException is retried at once; any other exception waits
            // 100 ms first. If both attempts throw, the property yields null.
            for (var i = 2; i > 0; i--)
            {
                try
                {
                    // Returns null at once, with no retry, when the engine has not been created.
                    return _netGuard?.IsActive();
                }
                catch (IOException e)
                {
                    Log.Exception(e);
                    //happens when an app is repeatedly opening and closing the socket without freeing the port.
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                    Sleeper.Sleep(100);
                }
            }

            // Null here means the engine could not be queried, which is not the same as false
            // (queried and inactive).
            return null;
        }
    }

    public bool? IsCloudScanningEnabled
    {
        // Reports the cached value, not the engine, so it is null until SetCloudScanMode has
        // reached the engine.
        get { return this._cachedBackendUrlAnalysis; }
    }

    /// <summary>
    /// Does not touch the engine; it is created later in Initialise. A failed registry write is
    /// only logged, so construction still succeeds without admin rights.
    /// </summary>
    public WebShieldManager(Antivirus antivirus, UserPreferences userPreferences, CheckWebShieldPermissionsDelegate checkWebShieldPermissionsDelegate, Account account)
    {
        Log.Info(_logCat, "webshield-manager starting");
        this._antivirus = antivirus;
        _blockedHtmlInjectHandlePages = new Dictionary<BlockPageType, SafeFileHandle>();
        _checkWebShieldPermissionsDelegate = checkWebShieldPermissionsDelegate;
        _advancedPreferences = userPreferences?.Advanced;

        try
        {
            AddProtocolRegistryKeys();
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "webshield-manager failed to AddProtocolRegistryKeys");
        }

        // One-minute interval for the analytics batch; the two flags go to RepeatingTask as they
        // stand.
        _blockedAnalyticsTask = new RepeatingTask(BatchAnalytics, TimeSpan.FromMinutes(1), false, false);
    }

    /// <summary>
    /// Sends one metric holding the total of all category counts, then drops the dictionary so the
    /// next block starts a fresh batch.
    /// </summary>
    private Task BatchAnalytics()
    {
        return Task.Run(() =>
        {
            lock (ANALYTICS_LOCK)
            {
                // Nothing has been blocked since the last send, so no metric goes out.
                if (_blockedAnalyticsTotals == null) return;

                // Counts {"pup": 2, "Trojan": 1} give a total of 3; only that total is sent, not
                // the per-category split.
                var totalBlocked = _blockedAnalyticsTotals.Sum(p => p.Value);
                var props = new Dictionary<string, object>
                {
                    {"total", totalBlocked}
                };

                metric_geezer.MetricGeezer.Send(p => p.OnFeatureEvent(feature_type: ProductIds.WebShield, feature_name: "urlblocked", type: ProductIds.App, event_name: ProductIds.Name, additionalProperties: props));
                // Reset inside the lock so a block counted during the send is not lost or sent
                // twice.
                _blockedAnalyticsTotals = null;
            }
        });
    }

    /// <summary>
    /// Lazily creates the dictionary and adds one to the category's count; the first hit for a
    /// category starts it at 1.
    /// </summary>
    private void QueueAnalytics(string category)
    {
        lock (ANALYTICS_LOCK)
        {
            if (_blockedAnalyticsTotals == null)
            {
                _blockedAnalyticsTotals = new Dictionary<string, long>();
            }

            if (!_blockedAnalyticsTotals.ContainsKey(category))
            {
                _blockedAnalyticsTotals[category] = 1;
            }
            else
            {
                _blockedAnalyticsTotals[category] += 1;
            }
        }
    }

    /// <summary>
    /// Registers a URL protocol named after the lower-cased brand under HKLM\SOFTWARE\Classes, so
    /// links with that scheme open the brand executable with the link as its argument. Each subkey
    /// is opened for writing or created if missing, so repeated calls overwrite the same values.
    /// </summary>
    public static void AddProtocolRegistryKeys()
    {
        //require admin for this so check before calling.
        var protocols = RegistryHelper.GetKeyFromPath(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes", "", true);
        if (protocols == null)
        {
            throw new InvalidOperationException("Can't open HKEY_LOCAL_MACHINE\\SOFTWARE\\Classes registry key");
        }

        var lowerBrandName = Loadable<Config>.Instance.BrandName.ToLowerInvariant();

        // The scheme is the lower-cased BrandName; for a brand name "<BrandName>" the key becomes
        // "<brandname>".
        var brand = protocols.OpenSubKey(lowerBrandName, true);
        if (brand == null)
        {
            brand = protocols.CreateSubKey(lowerBrandName);
        }

        // The default value holds the display text, and the empty "URL Protocol" value is what
        // makes Windows treat the key as a URL protocol handler.
        brand.SetValue(string.Empty, "URL:" + Loadable<Config>.Instance.BrandDisplayName + " Protocol");
        brand.SetValue("URL Protocol", string.Empty);

        var defaultIcon = brand.OpenSubKey("DefaultIcon", true);
        if (defaultIcon == null)
        {
            defaultIcon = brand.CreateSubKey("DefaultIcon");
        }

        // The executable is looked for next to the running process, not next to this library's
        // assembly.
        var myAssemblyPath = Path.GetDirectoryName(Environment.ProcessPath);
        if (myAssemblyPath == null)
        {
            throw new InvalidOperationException("Cant get current assembly directory for Brand protocol registry");
        }

        // The exe path is quoted so a directory containing spaces still resolves as a single path.
        var fullBrandFileName = Path.Combine(myAssemblyPath, Loadable<Config>.Instance.BrandName + ".exe");
        var brandExe = "\"" + fullBrandFileName + "\"";
        defaultIcon.SetValue(String.Empty, brandExe);

        var shell = brand.OpenSubKey("shell", true);
        if (shell == null)
        {
            shell = brand.CreateSubKey("shell");
        }

        var open = shell.OpenSubKey("open", true);
        if (open == null)
        {
            open = shell.CreateSubKey("open");
        }

        var command = open.OpenSubKey("command", true);
        if (command == null)
        {
            command = open.CreateSubKey("command");
        }

        // Windows replaces %1 with the full activated URL, giving a command line like
        // "<dir>\<BrandName>.exe" "<brandname>:...".
        command.SetValue(String.Empty, brandExe + " \"%1\"");
    }

    public void SetVerboseLoggingState(bool isEnabled)
    {
        // Replaces the static logger for all instances; passing false makes later TestersLogger?.
        // calls do nothing.
        TestersLogger = isEnabled ? Antivirus.CreateTestersLogger(_logCat) : null;
    }

    /// <summary>
    /// Any setup failure is logged and swallowed, which leaves _netGuard possibly null so later
    /// setters keep storing state.
    /// </summary>
    public void Initialise(UserPreferences userPreferences)
    {
        try
        {
            SetupClient(userPreferences);
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "webshield-manager initialisation failed");
        }
    }

    /// <summary>
    /// Order matters: the engine is created and wired first, startup options are applied once, then
    /// the preferences are stored.
    /// </summary>
    private void SetupClient(UserPreferences userPreferences)
    {
        // Without an installed engine this returns before anything is created, and _netGuard stays
        // null.
        if (!QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
        {
            return;
        }

        lock (CLIENT_SETUP_LOCK)
        {
            Log.Info(_logCat, "webshield-manager starting setup");
            // Handlers are attached straight after creation so that no engine event raised after
            // this point goes unhandled; Dispose detaches the same five.
            _netGuard = new NetGuard(_antivirus.AvClient, AvLoggerFactory.GetLogger<NetGuard>());
            _netGuard.OnDomainBlocked += NetGuard_OnDomainBlocked;
            _netGuard.OnFileDetected += NetGuard_OnFileDetected;
            _netGuard.OnInvalidCertificate += NetGuard_OnInvalidCertificate;
            _netGuard.OnWebContentCategoryMatch += NetGuard_OnWebContentCategoryMatch;
            _netGuard.StatusChanged += NetGuard_StatusChanged;

            _netGuard.IsTlsProxyEnabled = true;  // force https:// attempts to be stripped to http:// and blocked as they are notable http spoofing attempts

            // Reports the engine's current state to subscribers before any startup options change
            // it.
            OnWebShieldProtectionStatusChanged(IsNetProtectionEnabled!.Value);
        }

        // ApplyStartupOptions has to run after _netGuard is assigned; otherwise SetScanMode and
        // SetCloudScanMode would only store state again instead of reaching the engine.
        if (!_startupDone)
        {
            ApplyStartupOptions(userPreferences);
            _startupDone = true;
        }

        // forStartup is true, so this only stores the preferences; cloud mode has already been set
        // by ApplyStartupOptions.
        UpdateAdvancedSettings(userPreferences.Advanced, true);
    }

    /// <summary>
    /// Two independent try blocks: a failure while applying modes or exclusions is logged and does
    /// not stop the block pages from being written.
    /// </summary>
    private void ApplyStartupOptions(UserPreferences userPreferences)
    {
        try
        {
            Log.Info("webshield-manager applying startup options");

            // Permissions are read once and used for both the scan and cloud decisions below.
            var perms = _checkWebShieldPermissionsDelegate.Invoke();
            // A stored state can only narrow what the permission allows: saved false with
            // CanEnable true gives false; with no saved state the result is CanEnable alone.
            var scanState = this._enabledStateForInit.HasValue
                ? this._enabledStateForInit.Value && perms.CanEnable
                : perms.CanEnable;

            var advancedPrefs = userPreferences.Advanced;


            Log.Info(_logCat,
                $"webshield-manager loaded account.AccountFlags.IsEnabled={perms.CanEnable} enabledStateForInit: {_enabledStateForInit} setting.EnableWebShieldAtSystemStart: {advancedPrefs.EnableWebShieldAtSystemStart}");

            // Protection also needs the start-at-system-start setting; scan state true with that
            // setting false leaves the engine stopped.
            SetScanMode(scanState && advancedPrefs.EnableWebShieldAtSystemStart, true);
            // The conditional binds after &&: with scan state true and a saved cloud state, the
            // saved value wins; in any other case the advanced setting decides, even when scan
            // state is false.
            var cloudScanState = scanState && _enabledCloudScanStateForInit != null ? (bool)_enabledCloudScanStateForInit! : advancedPrefs.EnableCloudScanningWebShield;
            Log.Info(_logCat, $"webshield-manager _enabledCloudScanStateForInit: {_enabledCloudScanStateForInit} allowed by settings: {advancedPrefs.EnableCloudScanningWebShield}");
            SetCloudScanMode(cloudScanState, true, false);

            // Forces the engine's permitted list to match the stored allow list, removing anything
            // the engine has that the list lacks.
            ReapplyExclusionSettings(userPreferences);

            OnWebShieldProtectionStatusChanged(IsNetProtectionEnabled!.Value);
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "webshield-manager applying startup options");
        }

        try
        {
            // Blocks this thread until the definition-update task finishes before the pages are
            // written.
            _antivirus.WaitForAnyDefinitionUpdates().Wait();
            Log.Info(_logCat, "webshield-manager waited for definition updates");

            string headerExtraReplacement = $"webshield {Brand.SSAppVersion.VERSION_STRING} ";

            var path = "";
            // The File and Auc pages add "&amp;" after the version, and the Blacklist page adds
            // "#". The suffix becomes the tail of the redirect URL built in SetupBlockedPage. A
            // page path is handed to the engine only when SetupBlockedPage returns true.
            if (SetupBlockedPage(BlockPageType.File, out path, $"{headerExtraReplacement}&amp;"))
            {
                _netGuard.MalwareBlockPage = path;
            }

            // Reset between calls so a failed page setup can't leave the previous page's path to
            // be assigned.
            path = "";
            if (SetupBlockedPage(BlockPageType.Auc, out path, $"{headerExtraReplacement}&amp;"))
            {
                _netGuard.CategoryBlockPage = path;
            }

            path = "";
            if (SetupBlockedPage(BlockPageType.Blacklist, out path, $"{headerExtraReplacement}#"))
            {
                _netGuard.DomainBlockPage = path;
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "webshield-manager unable to set blocked html file options");
        }
    }

    /// <summary>
    /// Cloud scanning is set first, then real-time protection; both follow CanEnable, and
    /// subscribers are not told about the cloud change.
    /// </summary>
    public void UpdateEnabledStateForAccount(string logInfo, bool waitForUpdateToFinish)
    {
        try
        {
            var perms = _checkWebShieldPermissionsDelegate.Invoke();
            // With no advanced preferences held, cloud scanning defaults to on whenever the
            // account allows it.
            SetCloudScanMode(perms.CanEnable && (_advancedPreferences?.EnableCloudScanningWebShield ?? true), waitForUpdateToFinish, false);

            // Either branch goes through SetScanMode, so if the engine is not yet created the
            // decision is stored for startup.
            if (perms.CanEnable)
            {
                Log.Info(_logCat, "webshield-manager enabling webshield " + logInfo);
                SetScanMode(true, waitForUpdateToFinish);
            }
            else
            {
                Log.Info(_logCat, "webshield-manager disabling webshield " + logInfo);
                SetScanMode(false, waitForUpdateToFinish);
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e);
        }
    }

    /// <summary>
    /// Always stores the preferences. At startup that is all it does; otherwise it reapplies cloud
    /// scanning, which needs both the setting and the permission.
    /// </summary>
    public void UpdateAdvancedSettings(AdvancedPreferences preferences, bool forStartup)
    {
        _advancedPreferences = preferences;
        if (forStartup)
        {
            return;
        }
        else
        {
            SetCloudScanMode(preferences.EnableCloudScanningWebShield && _checkWebShieldPermissionsDelegate.Invoke().CanEnable, true, false);
        }
    }

    /// <summary>
    /// Passes the allow list in match mode: entries pending deletion reach the engine only by being
    /// absent from the add set, so the removal list handed over is ignored.
    /// </summary>
    public bool ReapplyExclusionSettings(UserPreferences userPreferences)
    {
        var exclusions = userPreferences.AllowList.AllowListItems.Where(p => p.IsWebsiteExclusion());

        // exclusions is a deferred query, so it is evaluated once for each of the two lists.
        var allowListItems = exclusions.Where(p => !p.RequiresDeletion).ToList();
        var removeListItems = exclusions.Where(p => p.RequiresDeletion).ToList();

        return UpdateExclusions(allowListItems, removeListItems, true);
    }

    /// <summary>
    /// Adds and removes engine exclusions for website allow-list items. When forceMatchAllowOnly is
    /// true it also removes every engine entry not in toAdd, and toRemove is then ignored. Returns
    /// true once the engine was reached, even when nothing changed.
    /// </summary>
    public bool UpdateExclusions(List<AllowListItem> toAdd, List<AllowListItem> toRemove, bool forceMatchAllowOnly = false)
    {
        // Only website items count; file or other allow-list entries are filtered out of both
        // lists.
        var itemsToAdd = toAdd.Where(p => p.IsWebsiteExclusion()).ToList();
        var itemsToRemove = toRemove.Where(p => p.IsWebsiteExclusion()).ToList();

        // With nothing to add or remove and no forced match there is no engine call to make.
        if (itemsToAdd.Count < 1 && itemsToRemove.Count < 1 && !forceMatchAllowOnly) return false;

        if (_netGuard == null)
        {
            Log.Info(_logCat, "webshield-manager exclusions cannot be updated, _netguard is not initialised");
            return false;
        }

        // Engine calls need a connected pipe; if it is not connected no change is made.
        if (!_antivirus.AssertConnected())
        {
            Log.Info(_logCat, "webshield-manager exclusions cannot be updated, _netguard is not active");
            return false;
        }

        // The brand site and all its subdomains are always permitted in match mode, so the removal
        // pass below never strips them.
        if (forceMatchAllowOnly)
        {
            itemsToAdd.Add(new AllowListItem() { Name = Loadable<Config>.Instance.BrandUrl, Type = AllowedItemType.Website });
            itemsToAdd.Add(new AllowListItem() { Name = $"*.{Loadable<Config>.Instance.BrandUrl}", Type = AllowedItemType.Website });
        }

        // Snapshot taken before any additions; the removal pass compares against this list, so
        // items added just now are not in it.
        var existingExceptions = _netGuard.ListPermittedDomains().Select(p => new { Uri = p, IsDomain = true }).ToList();
        existingExceptions.AddRange(_netGuard.ListPermittedUrls().Select(p => new { Uri = p, IsDomain = false }));

        if (itemsToAdd.Any())
        {
            foreach (var item in itemsToAdd)
            {
                bool isDomain;
                var avEngineExclusion = GetAvEngineExclusion(item.Name, out isDomain);

                // Comparison ignores case, so "Example.com" and "example.com" count as the same
                // exclusion.
                if (existingExceptions.Any(p => avEngineExclusion.Equals(p.Uri, StringComparison.OrdinalIgnoreCase)))
                {
                    Log.Message(forceMatchAllowOnly ? LoggingLevel.Debug : LoggingLevel.Info, _logCat, $"webshield-manager {_logCat} exclusion {avEngineExclusion} already exists as {isDomain}");
                    continue;
                }

                if (isDomain)
                {
                    Log.Info(_logCat, "webshield-manager adding domain exception: " + avEngineExclusion);
                    _netGuard.AddPermittedDomain(avEngineExclusion);
                }
                else
                {
                    Log.Info(_logCat, "webshield-manager adding url exception: " + avEngineExclusion);
                    _netGuard.AddPermittedUrl(avEngineExclusion);
                }
            }
        }

        // Match mode: any engine entry with no case-insensitive equal among the converted add
        // items is removed, whether it is a domain or a URL.
        if (forceMatchAllowOnly)
        {
            // Converts the items the same way as the add loop so both sides compare in engine
            // form.
            var toCompare = itemsToAdd.Select(p =>
            {
                bool isDomain;
                var avEngineExclusion = GetAvEngineExclusion(p.Name, out isDomain);

                return new { IsDomain = isDomain, Exclusion = avEngineExclusion };

            }).ToList();

            // With an allow list of only "a.com", an engine holding "a.com" and "b.com/x" keeps
            // "a.com" and the brand entries and loses "b.com/x".
            foreach (var engineEntry in existingExceptions)
            {
                if (!toCompare.Any(p => p.Exclusion.Equals(engineEntry.Uri, StringComparison.OrdinalIgnoreCase)))
                {
                    if (engineEntry.IsDomain)
                    {
                        Log.Info(_logCat, "webshield-manager removing domain exception: " + engineEntry.Uri + " as it was not in the allow list");
                        _netGuard.RemovePermittedDomain(engineEntry.Uri);
                    }
                    else
                    {
                        Log.Info(_logCat, "webshield-manager removing url exception: " + engineEntry.Uri + " as it was not in the allow list");
                        _netGuard.RemovePermittedUrl(engineEntry.Uri);
                    }
                }
            }
        }
        else if (itemsToRemove.Any())
        {
            // Targeted removal: only exclusions the engine currently holds are removed; unknown
            // ones are logged and skipped.
            foreach (var item in itemsToRemove)
            {
                bool isDomain;
                var avEngineExclusion = GetAvEngineExclusion(item.Name, out isDomain);

                if (!existingExceptions.Any(p => avEngineExclusion.Equals(p.Uri, StringComparison.OrdinalIgnoreCase)))
                {
                    Log.Info(_logCat, $"webshield-manager requested {_logCat} exclusion removal of {avEngineExclusion} but it does not exist as {isDomain}");
                    continue;
                }

                if (isDomain)
                {
                    Log.Info(_logCat, "webshield-manager removing domain exception: " + avEngineExclusion);
                    _netGuard.RemovePermittedDomain(avEngineExclusion);
                }
                else
                {
                    Log.Info(_logCat, "webshield-manager removing url exception: " + avEngineExclusion);
                    _netGuard.RemovePermittedUrl(avEngineExclusion);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Which block page is generated; each maps to one configured file name and one engine page
    /// property.
    /// </summary>
    private enum BlockPageType
    {
        File,
        Auc,
        Blacklist
    }

    /// <summary>
    /// Writes the html page the engine shows when it blocks a request.
    /// </summary>
    /// <param name="blockPageType"></param>
    /// <param name="htmlPath">Location of the html blocking page</param>
    /// <param name="pageParams">Parameters appended to the block page url</param>
    /// <returns>Whether page needs reloading</returns>
    private bool SetupBlockedPage(BlockPageType blockPageType, out string htmlPath, string pageParams)
    {
        // Any value without a configured file name leads to the invalid-page path below.
        var filename = blockPageType switch
        {
            BlockPageType.Auc => Loadable<Config>.Instance.WebShield.BlockPage.Auc,
            BlockPageType.Blacklist => Loadable<Config>.Instance.WebShield.BlockPage.Blacklist,
            BlockPageType.File => Loadable<Config>.Instance.WebShield.BlockPage.Infected,
            _ => null
        };
        // No path is produced for an unconfigured page, and the caller then leaves the engine
        // property unchanged.
        if (string.IsNullOrEmpty(filename))
        {
            Log.Error($"WebShield: invalid blockpage {blockPageType}");
            htmlPath = null;
            return false;
        }

        //delete old copies of data
        try
        {
            // The "wsdata" folder under the root path is removed on each call; a failure is only
            // logged.
            var oldDir = System.IO.Path.Combine(AppInfo.DirectoryRootPath, "wsdata");
            if (Directory.Exists(oldDir))
            {
                Directory.Delete(oldDir, true);
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e);
        }

        // The page lives in the app directory under the configured file name.
        var fileOrig = System.IO.Path.Combine(AppInfo.AppDirectory, filename);
        if (File.Exists(fileOrig))
        {
            // If this instance already holds a handle for the page type and the file exists, its
            // path is returned with false and nothing is rewritten.
            if (_blockedHtmlInjectHandlePages.TryGetValue(blockPageType, out var handle) && handle != null)
            {
                htmlPath = fileOrig;
                return false;
            }

            try
            {
                // An existing file with no handle held is deleted; if deletion fails the new page
                // still goes to a separate numbered name.
                File.Delete(fileOrig);
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e);
            }
        }

        // The block URL is brand site / configured block path / page suffix, e.g.
        // "<BrandUrl>/<BlockUri>/webshield <version> &amp;".
        string injectiframe = $"{Loadable<Config>.Instance.BrandUrl}/{Loadable<Config>.Instance.WebShield.BlockPage.BlockUri}/{pageParams}";

        // The page is written at the path PathHelper.DistinctlyNumberedFileName derives from the
        // original, so htmlPath may differ from the configured name.
        htmlPath = PathHelper.DistinctlyNumberedFileName(fileOrig);
        try
        {
            // The handle is kept in the dictionary, opened with read sharing only, so other
            // processes can read the page while this instance holds it.
            _blockedHtmlInjectHandlePages[blockPageType] = PathHelper.GetCreateFileForWrite(htmlPath, Utilizr.Win32.Kernel32.Flags.FileShareRightsFlags.FILE_SHARE_READ);

            string blockLink = $"<a href='{injectiframe}'>{injectiframe}</a>";

            var fileIdentifiers = L._("ThreatDetected_{brand}_{solution}_{trialtype}_{currentplan}_{devicename}_{BrandUrl}_{params}" +
                "{hash}{donteditthesecomments}", Loadable<Config>.Instance.BrandDisplayName
                , blockLink
                , "/windows/webshield" //{solution}
                );

            // The page redirects straight to the block URL, by script when it can and by meta
            // refresh when scripts are off; the heading and text are only seen before the
            // redirect.
            string page = "<html><head><meta charset='utf-8' />" +
                $"<link rel='stylesheet' href='{L.CurrentLanguage}/main.css' />" +
                $"<script>window.onload = function(){{window.location = \"{injectiframe}\";}}</script>" +
                $"<noscript><meta http-equiv='Refresh' content='0; URL={injectiframe}' /></noscript></head><body>" +
                $"<h1>{L._(Loadable<Config>.Instance.WebShield.BlockPage.Language, Loadable<Config>.Instance.BrandDisplayName)}</h1>" +
                $"<p>{fileIdentifiers}</p></body></html>";

            var buffer = System.Text.Encoding.UTF8.GetBytes(page);
            // The content is written through the stored handle rather than by reopening the path.
            var saveToFile = new FileStream(_blockedHtmlInjectHandlePages[blockPageType], FileAccess.ReadWrite);
            saveToFile.Write(buffer, 0, buffer.Length);
            saveToFile.Close();
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "webshield-manager _threatPageContainer.SetContent");
        }

        // Returns true even when writing the page threw, since the catch only logs; the caller
        // then hands htmlPath to the engine.
        return true;
    }

    /// <summary>
    /// Returns true when the engine ends in the requested state or when the state was only stored;
    /// false when the pipe is down or the engine call threw.
    /// </summary>
    public bool SetScanMode(bool isActive, bool waitForAnySdkUpdates)
    {
        // Before setup the request is only remembered, and ApplyStartupOptions applies it later.
        if (_netGuard == null)
        {
            _enabledStateForInit = isActive;
            Log.Info(_logCat, $"webshield-manager _netGuard not initialised, saving init state: {isActive}");
            return true;
        }

        // Checked before any engine call.
        if (!_antivirus.AssertConnected())
        {
            Log.Info(_logCat, "webshield-manager cannot set _netGuard state, pipe is not connected");
            return false;
        }

        bool success;
        try
        {
            if (isActive)
            {
                // Nothing is done if the engine is already in the requested state, and definition
                // updates are only awaited when the state actually changes.
                if (_netGuard.IsActive())
                {
                    success = true;
                }
                else
                {
                    Log.Info(_logCat, "webshield-manager enabling _netGuard protection. waiting for updates: " +
                        waitForAnySdkUpdates + "...");

                    // Blocks the calling thread until the pending definition updates complete.
                    if (waitForAnySdkUpdates)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }

                    _netGuard.StartProtection();
                    Log.Info(_logCat, "webshield-manager _netGuard is protected");

                    success = true;
                }
            }
            else
            {
                if (!_netGuard.IsActive())
                {
                    success = true;
                }
                else
                {
                    Log.Info(_logCat, "webshield-manager disabling _netGuard protection. waiting for updates: " +
                        waitForAnySdkUpdates + "...");

                    if (waitForAnySdkUpdates)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }

                    _netGuard.StopProtection();
                    Log.Info(_logCat, "webshield-manager _netGuard is unprotected");

                    success = true;
                }
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, $"webshield-manager _netGuard failed to set isActive: {isActive}");
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Same stored-state, connection and no-change rules as SetScanMode, but the current state
    /// comes from the cache. Subscribers are told only when the state really changes and
    /// notifySubscribers is true.
    /// </summary>
    public bool SetCloudScanMode(bool isActive, bool waitForAnySdkUpdates, bool notifySubscribers)
    {
        if (_netGuard == null)
        {
            _enabledCloudScanStateForInit = isActive;
            Log.Info(_logCat, $"webshield-manager _netGuard not initialised, saving init state: {isActive}");
            return true;
        }

        if (!_antivirus.AssertConnected())
        {
            Log.Info(_logCat, "webshield-manager cannot set _netGuard backend url state, pipe is not connected");
            return false;
        }

        bool success;
        try
        {
            if (isActive)
            {
                // The cache starts as null, which is neither true nor false, so the first call
                // after setup always reaches the engine whichever state is asked for.
                if (this.IsCloudScanningEnabled == true)
                {
                    success = true;
                }
                else
                {
                    Log.Info(_logCat,
                        "webshield-manager enabling _netGuard backend URL analysis. waiting for updates: " +
                        waitForAnySdkUpdates + "...");

                    if (waitForAnySdkUpdates)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }

                    _netGuard.EnableBackendUrlAnalysis(true);
                    _cachedBackendUrlAnalysis = true;
                    Log.Info(_logCat, "webshield-manager _netGuard backend analysis is enabled");

                    // The event carries the new state, and is raised only after the engine call
                    // and the cache update have succeeded.
                    if (notifySubscribers)
                    {
                        OnWebShieldProtectionCloudScanningChanged(isActive);
                    }

                    success = true;
                }
            }
            else
            {
                if (this.IsCloudScanningEnabled == false)
                {
                    success = true;
                }
                else
                {
                    Log.Info(_logCat,
                        "webshield-manager disabling _netGuard backend URL analysis. waiting for updates: " +
                        waitForAnySdkUpdates + "...");

                    if (waitForAnySdkUpdates)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }

                    _netGuard.EnableBackendUrlAnalysis(false);
                    _cachedBackendUrlAnalysis = false;
                    Log.Info(_logCat, "webshield-manager _netGuard backend analysis is disabled");

                    if (notifySubscribers)
                    {
                        OnWebShieldProtectionCloudScanningChanged(isActive);
                    }

                    success = true;
                }
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e,
                $"webshield-manager _netGuard failed to set backend URL analysis enabled: {isActive}");
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Domain blocks are always reported with category "pup" to subscribers, to the analytics
    /// counts and to the callback.
    /// </summary>
    private void NetGuard_OnDomainBlocked(object sender, InfoOnDomainBlacklisted e)
    {
        var msg = $"webshield-manager URL blocked: {e.Domain} ProcessID: {e.ProcessId} Process Path: {e.ProcessPath}" +
            $" Report Url: {e.Domain}";

        ThreatLogger?.Info(msg);

        //interact with ui
        OnWebShieldProtectionUrlBlocked(e.Domain, "pup");

        //send back to browser extension
        try
        {
            // A throwing callback subscriber is logged and does not stop the handler.
            OnE3InAppHitCallbackRequired(new E3InAppHitCallbackRequest(new()
            {
                url = e.Domain,
                category = "pup",
                download = false
            }));
        }
        catch (Exception ee)
        {
            Log.Exception(_logCat, ee);
        }
    }

    /// <summary>
    /// Download detections use the detection name as category and set download to true in the
    /// callback.
    /// </summary>
    private void NetGuard_OnFileDetected(object sender, InfoOnFileDetected e)
    {
        var msg =
           $"webshield-manager download blocked {e.DetectionName} Url: {e.Url} " +
           $"ProcessID: {e.ProcessId} Process Path: {e.ProcessPath} ContentType: {e.ContentType} FileSize: {e.FileSize}";
        ThreatLogger?.Info(msg);

        //interact with ui
        OnWebShieldProtectionUrlBlocked(e.Url, e.DetectionName);

        //send back to browser extension
        try
        {
            // The callback gets the same URL and detection name that subscribers got.
            OnE3InAppHitCallbackRequired(new E3InAppHitCallbackRequest(new()
            {
                url = e.Url,
                category = e.DetectionName,
                download = true
            }));
        }
        catch (Exception ee)
        {
            Log.Exception(_logCat, ee);
        }
    }

    /// <summary>
    /// Invalid certificates are only logged; no event is raised and nothing is counted.
    /// </summary>
    private void NetGuard_OnInvalidCertificate(object sender, InfoOnInvalidCertificate e)
    {
        var msg = $"webshield-manager invalid certificate {e.CertificateDomain} ThumbPrint: {e.CertificateThumbprint}" +
                  $" ProcessID: {e.ProcessId} Process Path: {e.ProcessPath}";
        ThreatLogger?.Info(msg);
    }

    /// <summary>
    /// Subscribers and analytics get all categories comma-joined, e.g. "3,7", while the callback
    /// gets only the first one.
    /// </summary>
    private void NetGuard_OnWebContentCategoryMatch(object sender, InfoOnWebContentCategoryMatch e)
    {
        var str = string.Join(',', e.Categories);

        var msg = $"webshield-manager content blocked URL: {e.Url}  ProcessID: {e.ProcessId} Process Path: {e.ProcessPath} Category: {str}";
        ThreatLogger?.Info(msg);

        //interact with ui
        OnWebShieldProtectionUrlBlocked(e.Url, str);

        //interact with cloud/browser extension
        try
        {
            // With categories [3, 7] the callback category is "3"; with none it is "0".
            var first = e.Categories?.Any() == true ? e.Categories.First() : 0;
            OnE3InAppHitCallbackRequired(new E3InAppHitCallbackRequest(new()
            {
                url = e.Url,
                category = $"{first}",
                download = false
            }));
        }
        catch (Exception ee)
        {
            Log.Exception(_logCat, ee);
        }
    }

    /// <summary>
    /// Any status other than Active is reported to subscribers as disabled.
    /// </summary>
    private void NetGuard_StatusChanged(object sender, ProtectionStatus e)
    {
        Log.Info(_logCat, $"webshield-manager received StatusChange event from QUALERA: {e}");
        OnWebShieldProtectionStatusChanged(e == ProtectionStatus.Active);
    }

    protected virtual void OnWebShieldProtectionStatusChanged(bool isEnabled)
    {
        WebShieldProtectionStatusChanged?.Invoke(isEnabled);
    }

    protected virtual void OnWebShieldProtectionCloudScanningChanged(bool isEnabled)
    {
        WebShieldProtectionCloudScanningStatusChanged?.Invoke(isEnabled);
    }

    /// <summary>
    /// Each block raises the event and then adds one to the category's count, so the count grows
    /// even when no one subscribes.
    /// </summary>
    protected virtual void OnWebShieldProtectionUrlBlocked(string url, string category)
    {
        WebShieldProtectionUrlBlocked?.Invoke(url, category);

        QueueAnalytics(category);
    }

    protected virtual void OnE3InAppHitCallbackRequired(E3InAppHitCallbackRequest request)
    {
        E3InAppHitCallbackRequired?.Invoke(request);
    }

    /// <summary>
    /// Without a created engine there is nothing to release; otherwise the handlers are detached
    /// before the engine is disposed so none can run during disposal.
    /// </summary>
    public void Dispose()
    {
        if (this._netGuard != null)
        {
            _netGuard.OnDomainBlocked -= NetGuard_OnDomainBlocked;
            _netGuard.OnFileDetected -= NetGuard_OnFileDetected;
            _netGuard.OnInvalidCertificate -= NetGuard_OnInvalidCertificate;
            _netGuard.OnWebContentCategoryMatch -= NetGuard_OnWebContentCategoryMatch;
            _netGuard.StatusChanged -= NetGuard_StatusChanged;

            _netGuard.Dispose();
        }
    }

    internal static string GetAvEngineExclusion(string exclusion, out bool isExcludingDomain)
    {
        var isExcludingWildcardDomain = false;
        var name = exclusion;
        // Only a leading "*." marks a wildcard domain, but Replace then removes every "*." in the
        // string, not just the first.
        if (name.StartsWith("*."))
        {
            name = name.Replace("*.", "");
            isExcludingWildcardDomain = true;
        }

        // Other leading asterisks are dropped without setting the wildcard flag, so "*example.com"
        // becomes plain "example.com".
        name = name.TrimStart('*');

        // Bare names get an https scheme so System.Uri can parse them; an entry it cannot parse
        // throws UriFormatException to the caller.
        var asUrl = new URI(name.StartsWith(URI.UriSchemeHttps + URI.SchemeDelimiter) || name.StartsWith(URI.UriSchemeHttp + URI.SchemeDelimiter) ? name : URI.UriSchemeHttps + URI.SchemeDelimiter + name);

        string engineExclusion = string.Empty;
	    // An empty path or a lone "/" means a domain, since the trailing slash is trimmed before
	    // the test.
	    isExcludingDomain = string.IsNullOrEmpty(asUrl.AbsolutePath.TrimEnd('/'));
        if (isExcludingDomain)
        {
            // The wildcard prefix is put back only for domains; a wildcard entry with a path loses
            // it.
            engineExclusion = isExcludingWildcardDomain ? "*." + asUrl.Host : asUrl.Host;
        }
        else
        {
            // URL exclusions are host plus path with no scheme; Uri.AbsolutePath leaves out any
            // query or fragment.
            engineExclusion = asUrl.Host + asUrl.AbsolutePath;
            isExcludingDomain = false;
        }

        return engineExclusion;
    }
}
