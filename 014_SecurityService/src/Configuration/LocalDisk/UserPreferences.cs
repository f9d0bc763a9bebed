using System.Collections.ObjectModel;
using System.Reflection;
using System.Security;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using LiteDB;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.FileSystem;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Vpn;
using ConnectionType = Utilizr.Vpn.ConnectionType;

namespace SecurityService.Configuration.LocalDisk;

internal class UserPreferences
{
    [BsonId]
    public ObjectId UserPreferencesId { get; set; }

    [BsonField("IetfLanguage")]
    private string _ietfLanguage;

    public string IetfLanguage
    {
        get
        {
            // The culture lookup runs only while the stored tag is null or empty. Its result is
            // cached in the field, so the next save persists it.
            if (string.IsNullOrEmpty(_ietfLanguage))
            {
                try
                {
                    Log.Info("GRAB THE IETF LANGUAGE TAG");
                    _ietfLanguage = System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag;
                }
                catch (Exception ex)
                {
                    Log.Exception(ex, "Was unable to set the default user prefs language tag");
                    // If the culture lookup throws, "en" is stored and returned, and the lookup is
                    // not tried again.
                    _ietfLanguage = "en";
                }
            }

            return _ietfLanguage;
        }
        set { _ietfLanguage = value; }
    }

    /// <summary>
    /// utc seconds
    /// </summary>
    [BsonField]
    public long DefinitionsUpdatedUtc { get; set; }

    /// <summary>
    /// utc seconds
    /// </summary>
    [BsonField]
    public long DefinitionsCheckedUtc { get; set; }

    /// <summary>
    /// True when defs have been checked within the past week
    /// </summary>
    [BsonField]
    public bool UpToDate
    {
        // DefinitionsCheckedUtc is in seconds. A check 6 days ago gives true and one 8 days ago
        // gives false. The default of 0 converts to 1970, so this stays false until a check has
        // been recorded.
        get { return DefinitionsCheckedUtc.ToDateTime(DateTimeKind.Utc) >= DateTime.UtcNow.Subtract(TimeSpan.FromDays(7)); }
    }

    [BsonField]
    public bool OOBEComplete { get; set; }

    [BsonField]
    public bool SettingsImported { get; set; }

    [BsonField]
    public List<string> FavouriteServers { get; set; }

    [BsonField]
    public List<string> FavouritePangoServers { get; set; }

    [BsonField]
    public KillswitchMode VpnKillswitchMode { get; set; }

    [BsonField]
    public bool EnableVpnAutoConnectOnUnsecuredWifi { get; set; }

    [BsonIgnore]
    public bool AutomaticVpnConnect => EnableVpnAutoConnectOnUnsecuredWifi;

    [BsonField("ScanArchivesOnAccess")]
    public bool ScanArchivesOnAccess { get; set; }

    /// <summary>
    /// File types to scan during on-demand scans
    /// </summary>
    [BsonField("FileTypesToScan")]
    public AvFileTypesToScan FileTypesToScan { get; set; }

    [BsonField("VirusDetectedAction")]
    public VirusDetectedAction VirusDetectedAction { get; set; }

    [BsonField("VirusVaultFailoverPath")]
    public string VirusVaultFailoverPath { get; set; }

    [BsonField("AdvancedLogging")]
    public bool AdvancedLogging { get; set; }

    [BsonField("ReleaseChannel")]
    public ReleaseChannel ReleaseChannel { get; set; }

    /// <summary>
    /// Returns true if there is any scheduled scan enabled.
    /// </summary>
    [BsonIgnore]
    public bool HasAnyScheduledScanEnabled => EnableScheduledScans && ScanScheduleSettings.Any(p => p.Enabled);

    /// <summary>
    /// Files come first, then folders. Each read builds a new read-only copy, so later edits to the
    /// exclusions do not show through an earlier result.
    /// </summary>
    [BsonIgnore]
    public ReadOnlyCollection<string> OnDemandExcludedPaths
    {
        get
        {
            var list = new List<string>();
            list.AddRange(GetOnDemandExcludedFiles());
            list.AddRange(GetOnDemandExcludedFolders());
            return list.AsReadOnly();
        }
    }

    [BsonField]
    public UITheme Theme { get; set; } = UITheme.Dark;

    private string[] _onDemandFileExtensionsSmart { get; }

    [BsonField("OnDemandExtensionsCustom")]
    private string[] _onDemandExtensionsCustom { get; set; }

    [BsonField]
    public ConnectionType VpnConnectionType { get; set; } = ConnectionType.Automatic;

    [BsonField]
    public Ipc.Protos.Vpn.TransportLayerProtocol VpnProtocolOpenVpn { get; set; } = Ipc.Protos.Vpn.TransportLayerProtocol.TCP;

    [BsonField]
    public Ipc.Protos.Vpn.TransportLayerProtocol VpnProtocolHydra { get; set; } = Ipc.Protos.Vpn.TransportLayerProtocol.TCP;

    [BsonField("OptimisationScanIncludesJunk")]
    public bool CleanUpScanIncludesJunk { get; set; } = true;

    [BsonField("OptimisationScanIncludesStartup")]
    public bool CleanUpScanIncludesStartup { get; set; } = true;

    [BsonField("OptimisationScanIncludesWebBrowser")]
    public bool CleanUpScanIncludesWebBrowser { get; set; } = true;

    /// <summary>
    /// Will we allow live scanning
    /// </summary>
    [BsonField("EnableRealTimeAtSystemStart")]
    public bool EnableRealTimeAtSystemStart { get; set; } = true;

    /// <summary>
    /// Will we allow webshield scanning
    /// </summary>
    [BsonField("EnableWebShieldAtSystemStart")]
    public bool EnableWebShieldAtSystemStart { get; set; } = true;

    /// <summary>
    /// The default is chosen from InstallOptions when the object is constructed. OEM installs
    /// default to doing nothing, and others to a fixed session.
    /// </summary>
    [BsonField("ShowUiOnStart")]
    public UIOnStartType ShowUiOnStart { get; set; } = Loadable<InstallOptions>.Instance.OEM ? UIOnStartType.Hide : UIOnStartType.Show;

    [BsonField]
    public List<AllowedItem> AllowedItems { get; set; } = [];

    [BsonField("EnableCloudScanningRealtime")]
    public bool EnableCloudScanningRealtime { get; set; } = true;

    [BsonField("EnableCloudScanningWebShield")]
    public bool EnableCloudScanningWebShield { get; set; } = true;

    [BsonField("EnableCloudScanningOnDemand")]
    public bool EnableCloudScanningOnDemand { get; set; } = true;

    [BsonField]
    public bool EnableScheduledScans { get; set; } = true;

    /// <summary>
    /// Default schedules, one per scan type. Hours are on a 24-hour clock, so 16 is 4 pm. The fast
    /// on-demand scan starts disabled.
    /// </summary>
    [BsonField]
    public List<ScanScheduleSetting> ScanScheduleSettings { get; set; } =
    [
        new ScanScheduleSetting
        {
            ScanType = ScheduleScanType.AntivirusScan,
            Enabled = false,
            Period = ScheduledPeriod.TwoWeeks,
            Day = ScheduledDayOfWeek.Saturday,
            Hour = 16,
        },
        new ScanScheduleSetting
        {
            ScanType = ScheduleScanType.FullSystemScan,
            Enabled = true,
            Period = ScheduledPeriod.TwoWeeks,
            Day = ScheduledDayOfWeek.Thursday,
            Hour = 18,
        },
        new ScanScheduleSetting
        {
            ScanType = ScheduleScanType.CleanUpScan,
            Enabled = true,
            Period = ScheduledPeriod.TwoWeeks,
            Day = ScheduledDayOfWeek.Thursday,
            Hour = 21
        }
    ];


    /// <summary>
    /// Catches up on missed scheduled scans after system start.
    /// </summary>
    [BsonField]
    public bool PerformMissedScans { get; set; } = true;

    /// <summary>
    /// Whether ondemand smart extensions or custom
    /// </summary>
    public ScanFileExtensionSelection OnDemandFileExtensionSelection { get; set; }

    /// <summary>
    /// The default comes from AdvancedPreferences when the object is constructed.
    /// </summary>
    [BsonField("FastOnDemandScans")]
    public bool FastOnDemandScans { get; set; } = AdvancedPreferences.FasterOnDemandScansByDefault;

    /// <summary>
    /// Scan extra dirs at end of onDemand scans (excluding usbdrive of course)
    /// </summary>
    [BsonField("ScanExternalDrives")]
    public bool ScanExternalDrives { get; set; } = true;

    /// <summary>
    /// Should we scan archives as part of ondemand scan
    /// </summary>
    [BsonField("ScanArchivesOnDemand")]
    public bool ScanArchivesOnDemand { get; set; } = true;

    [BsonField("VirusDefinitionsPeriod")]
    public DefinitionsUpdatePeriod VirusDefinitionsPeriod { get; set; } = DefinitionsUpdatePeriod.TwentyFourHours;

    /// <summary>
    /// While directory location is cached at service, there are some cases where we need to know if sysDir index has previously successfully completed
    /// </summary>
    [BsonField("SysDirIndexComplete")]
    public bool SysDirIndexComplete { get; set; }

    /// <summary>
    /// Timestamp unix seconds when above flag was set
    /// </summary>
    [BsonField("SysDirIndexCompleteTimestamp")]
    public long SysDirIndexCompleteTimestamp { get; set; }

    /// <summary>
    /// Files come first, then folders. Each read builds a new read-only copy.
    /// </summary>
    [BsonIgnore]
    public ReadOnlyCollection<string> OnAccessExcludedPaths
    {
        get
        {
            var list = new List<string>();
            list.AddRange(GetOnAccessExcludedFiles());
            list.AddRange(GetOnAccessExcludedFolders());
            return list.AsReadOnly();
        }
    }

    /// <summary>
    /// Whether onaccess smart extensions or custom
    /// </summary>
    public ScanFileExtensionSelection OnAccessFileExtensionSelection { get; set; } = ScanFileExtensionSelection.Smart;

    /// <summary>
    /// Is onaccess autostarted folder enabled
    /// </summary>
    public bool OnAccessAutostart { get; set; } = true;

    private string[] _onAccessFileExtensionsSmart { get; }

    [BsonField("OnAccessExtensionsCustom")]
    private string[] _onAccessExtensionsCustom { get; set; }

    /// <summary>
    /// Defaults to the second entry of the auto-lock options, so that array must hold at least two
    /// values.
    /// </summary>
    [BsonField("PasswordVaultAutoLockTimeoutMs")]
    public long PasswordVaultAutoLockTimeoutMs { get; set; } = PasswordVaultPreferences.PwdVaultAutoLockOptionsMilliseconds[1];

    [BsonField("ShowPasswordVaultAutoLockNotification")]
    public bool ShowPasswordVaultAutoLockNotification { get; set; } = true;

    [BsonField("AvStartFinishNotificationEnabled")]
    public bool AvStartFinishNotificationEnabled { get; set; } = true;

    [BsonField("VpnNotificationEnabled")]
    public bool VpnNotificationEnabled { get; set; } = true;

    [BsonField("WifiNotificationEnabled")]
    public bool WifiNotificationEnabled { get; set; } = true;
    
    [BsonField("OffersNotificationEnabled")]
    public bool OffersNotificationEnabled { get; set; } = true;

    [BsonField("ShowBadgeSecurityRoundup")]
    public bool ShowBadgeSecurityRoundup { get; set; } = true;

    [BsonField]
    public bool GameModeEnabled { get; set; }

    [BsonField]
    public List<CustomScanDetails> SavedCustomScans { get; set; } = [];

    [BsonField]
    public PasswordVaultAutoLockUnsavedAction PasswordVaultUnsavedAction { get; set; }

    [BsonField]
    public bool SilentMode { get; set; }

    #region Excluded Paths

    /// <summary>
    /// List of files for on demand scanner to ignore
    /// </summary>
    [BsonField("OnDemandIgnoreExcludedFiles")]
    private List<string> _onDemandExcludedFiles;

    /// <summary>
    /// Returns a list of Antivirus Excluded Files
    /// </summary>
    public List<string> GetOnDemandExcludedFiles()
    {
        // All exclusion and extension lists are guarded by the instance lock. Getters return
        // copies, so callers can enumerate without holding the lock. A null list reads as empty.
        lock (this)
        {
            return _onDemandExcludedFiles?.ToList() ?? new List<string>();
        }
    }

    /// <summary>
    /// Sets Antivirus excluded files
    /// </summary>
    public void SetOnDemandExcludedFiles(IEnumerable<string> excludeFiles)
    {
        lock (this)
        {
            // A null argument stores null, which the getter then reports as an empty list.
            _onDemandExcludedFiles = excludeFiles?.ToList();
        }
    }

    /// <summary>
    /// Add to the list of Antivirus Excluded Files
    /// </summary>
    public void AddOnDemandExcludedFiles(params string[] files)
    {
        lock (this)
        {
            // The list is created on first add. Duplicates are not filtered, so the same path can
            // appear more than once.
            _onDemandExcludedFiles ??= [];
            _onDemandExcludedFiles.AddRange(files);
        }
    }

    /// <summary>
    /// Removes file from list of excluded files in onDemand scan
    /// </summary>
    public void RemoveOnDemandExcludedFile(string file)
    {
        lock (this)
        {
            // Removes only the first exact, case-sensitive match. A null list is left unchanged.
            _onDemandExcludedFiles?.Remove(file);
        }
    }

    /// <summary>
    /// List of folders for on demand scanner to ignore
    /// </summary>
    [BsonField("OnDemandExcludedFolders")]
    private List<string> _onDemandExcludedFolders;

    /// <summary>
    /// Returns a list of Antivirus Excluded Folders
    /// </summary>
    public List<string> GetOnDemandExcludedFolders()
    {
        lock (this)
        {
            return _onDemandExcludedFolders?.ToList() ?? new List<string>();
        }
    }

    /// <summary>
    /// Sets Antivirus excluded folders
    /// </summary>
    public void SetOnDemandExcludedFolders(IEnumerable<string> excludeFolders)
    {
        lock (this)
        {
            _onDemandExcludedFolders = excludeFolders?.ToList();
        }
    }

    /// <summary>
    /// Add to the list of Antivirus Excluded Folders
    /// </summary>
    public void AddOnDemandExcludedFolders(params string[] folders)
    {
        lock (this)
        {
            _onDemandExcludedFolders ??= [];
            _onDemandExcludedFolders.AddRange(folders);
        }
    }

    /// <summary>
    /// Removes folder from list of excluded folders in onDemand scan
    /// </summary>
    public void RemoveOnDemandExcludedFolder(string folder)
    {
        lock (this)
        {
            _onDemandExcludedFolders?.Remove(folder);
        }
    }

    /// <summary>
    /// List of Antivirus Excluded Files
    /// </summary>
    [BsonField("OnAccessExcludedFiles")]
    private List<string> _onAccessExcludedFiles;

    /// <summary>
    /// Returns a list of Antivirus Excluded Files
    /// </summary>
    public List<string> GetOnAccessExcludedFiles()
    {
        lock (this)
        {
            return _onAccessExcludedFiles?.ToList() ?? new List<string>();
        }
    }

    /// <summary>
    /// Sets Antivirus excluded files
    /// </summary>
    public void SetOnAccessExcludedFiles(IEnumerable<string> excludeFiles)
    {
        lock (this)
        {
            _onAccessExcludedFiles = excludeFiles?.ToList();
        }
    }

    /// <summary>
    /// Add to the list of Antivirus Excluded Files
    /// </summary>
    public void AddOnAccessExcludedFiles(params string[] files)
    {
        lock (this)
        {
            _onAccessExcludedFiles ??= [];
            _onAccessExcludedFiles.AddRange(files);
        }
    }

    /// <summary>
    /// Removes file from list of excluded files in onAccess scan
    /// </summary>
    public void RemoveOnAccessExcludedFile(string file)
    {
        lock (this)
        {
            _onAccessExcludedFiles?.Remove(file);
        }
    }

    /// <summary>
    /// List of Antivirus Excluded Folders
    /// </summary>
    [BsonField("OnAccessExcludedFolders")]
    private List<string> _onAccessExcludedFolders;

    /// <summary>
    /// Returns a list of Antivirus Excluded Folders
    /// </summary>
    public List<string> GetOnAccessExcludedFolders()
    {
        lock (this)
        {
            return _onAccessExcludedFolders?.ToList() ?? new List<string>();
        }
    }

    /// <summary>
    /// Sets Antivirus excluded folders
    /// </summary>
    public void SetOnAccessExcludedFolders(IEnumerable<string> excludeFolders)
    {
        lock (this)
        {
            _onAccessExcludedFolders = excludeFolders?.ToList();
        }
    }

    /// <summary>
    /// Add to the list of Antivirus Excluded Folders
    /// </summary>
    public void AddOnAccessExcludedFolders(params string[] folders)
    {
        lock (this)
        {
            _onAccessExcludedFolders ??= [];
            _onAccessExcludedFolders.AddRange(folders);
        }
    }

    /// <summary>
    /// Removes folder from list of excluded folders in onAccess scan
    /// </summary>
    public void RemoveOnAccessExcludedFolder(string folder)
    {
        lock (this)
        {
            _onAccessExcludedFolders?.Remove(folder);
        }
    }

    /// <summary>
    /// Returns a list of smart extensions.
    /// </summary>
    public string[] GetOnDemandFileExtensionsSmart()
    {
        lock (this)
        {
            // Unlike the list getters, a null array stays null rather than becoming empty. The
            // clone keeps callers from changing the stored array.
            return _onDemandFileExtensionsSmart == null ? null : (string[])_onDemandFileExtensionsSmart.Clone();
        }
    }

    /// <summary>
    /// Returns a list of custom extensions.
    /// </summary>
    public string[] GetOnDemandFileExtensionsCustom()
    {
        lock (this)
        {
            return _onDemandExtensionsCustom == null ? null : (string[]) _onDemandExtensionsCustom.Clone();
        }
    }

    /// <summary>
    /// Sets the custom extension list for the specified scanner.
    /// </summary>
    public void SetOnDemandFileExtensionsCustom(IEnumerable<string> extensions)
    {
        lock (this)
        {
            // A null argument stores null, and the getter then returns null.
            _onDemandExtensionsCustom = extensions?.ToArray();
        }
    }

    /// <summary>
    /// Returns a list of smart extensions.
    /// </summary>
    public string[] GetOnAccessFileExtensionsSmart()
    {
        lock (this)
        {
            return _onAccessFileExtensionsSmart == null ? null : (string[])_onAccessFileExtensionsSmart.Clone();
        }
    }

    /// <summary>
    /// Returns a list of custom extensions.
    /// </summary>
    public string[] GetOnAccessFileExtensionsCustom()
    {
        lock (this)
        {
            return _onAccessExtensionsCustom == null ? null : (string[])_onAccessExtensionsCustom.Clone();
        }
    }

    /// <summary>
    /// Sets the custom extension list for the specified scanner.
    /// </summary>
    public void SetOnAccessFileExtensionsCustom(IEnumerable<string> extensions)
    {
        lock (this)
        {
            _onAccessExtensionsCustom = extensions?.ToArray();
        }
    }

    /// <summary>
    /// List of Antivirus Excluded Processes
    /// </summary>
    [BsonField("OnAccessExcludedProcesses")]
    private List<string> _onAccessExcludedProcesses;

    /// <summary>
    /// Returns a list of Antivirus Excluded Processes
    /// </summary>
    public List<string> GetOnAccessExcludedProcesses()
    {
        lock (this)
        {
            return _onAccessExcludedProcesses?.ToList() ?? new List<string>();
        }
    }

    /// <summary>
    /// Sets Antivirus excluded processes
    /// </summary>
    public void SetOnAccessExcludedProcesses(IEnumerable<string> excludeProcesses)
    {
        lock (this)
        {
            _onAccessExcludedProcesses = excludeProcesses?.ToList();
        }
    }

    /// <summary>
    /// Add to the list of Antivirus Excluded Processes
    /// </summary>
    public void AddOnAccessExcludedProcesses(params string[] processes)
    {
        lock (this)
        {
            _onAccessExcludedProcesses ??= [];
            _onAccessExcludedProcesses.AddRange(processes);
        }
    }

    /// <summary>
    /// Removes process from list of excluded processes in onAccess scan
    /// </summary>
    public void RemoveOnAccessExcludedProcess(string process)
    {
        lock (this)
        {
            _onAccessExcludedProcesses?.Remove(process);
        }
    }

    /// <summary>
    /// Game Mode Virus Scanning Includes List -- folders that need scanning while gaming
    /// </summary>
    [BsonField("GameModeAdditionalFiles")]
    private List<string> _gameModeAdditionalPaths;

    /// <summary>
    /// Game Mode Virus Scanning Excluded List -- files/folders that never need scanning while gaming
    /// </summary>
    [BsonField("GameModeExcludedFiles")]
    private List<string> _gameModeExcludedPaths;

    /// <summary>
    /// Returns a list of Game Mode's Virus Scanning Includes List
    /// </summary>
    public List<string> GetGameModeAdditionalPaths()
    {
        lock (this)
        {
            // Returns the stored list itself, not a copy, so changes made by the caller change the
            // saved data. The empty fallback is not stored, so adding to it is lost.
            return _gameModeAdditionalPaths ?? new List<string>();
        }
    }

    /// <summary>
    /// Returns a list of Game Mode's Virus Scanning Excludes List
    /// </summary>
    public List<string> GetGameModeExcludedPaths()
    {
        lock (this)
        {
            return _gameModeExcludedPaths ?? new List<string>();
        }
    }

    /// <summary>
    /// Add to the list of Game Mode's Virus Scanning Includes Files/Folders
    /// </summary>
    public void AddGameModeAdditionalPath(string path)
    {
        lock (this)
        {
            _gameModeAdditionalPaths ??= new List<string>();
            _gameModeAdditionalPaths.Add(path);
        }
    }

    /// <summary>
    /// Add to the list of Game Mode's Virus Scanning Excludes Files/Folders
    /// </summary>
    public void AddGameModeExcludedPath(string path)
    {
        lock (this)
        {
            _gameModeExcludedPaths ??= new List<string>();
            _gameModeExcludedPaths.Add(path);
        }
    }

    /// <summary>
    /// Removes file or folder from the list of Game Mode's Virus Scanning Includes
    /// </summary>
    public void RemoveGameModeAdditionalPath(string path)
    {
        lock (this)
        {
            // A null list or a blank path does nothing.
            if (_gameModeAdditionalPaths == null || string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            // The match ignores case. Only the first match is removed, so any duplicates added
            // earlier remain.
            if (_gameModeAdditionalPaths.Any(p => p.Equals(path, StringComparison.OrdinalIgnoreCase)))
            {
                _gameModeAdditionalPaths.Remove(_gameModeAdditionalPaths.First(p => p.Equals(path, StringComparison.OrdinalIgnoreCase)));
            }
        }
    }

    /// <summary>
    /// Removes file or folder from the list of Game Mode's Virus Scanning Excludes
    /// </summary>
    public void RemoveGameModeExcludedPath(string path)
    {
        lock (this)
        {
            if (_gameModeExcludedPaths == null || string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            // The match ignores case. Only the first match is removed.
            if (_gameModeExcludedPaths.Any(p => p.Equals(path, StringComparison.OrdinalIgnoreCase)))
            {
                _gameModeExcludedPaths.Remove(_gameModeExcludedPaths.First(p => p.Equals(path, StringComparison.OrdinalIgnoreCase)));
            }
        }
    }

    #endregion Excluded Paths

    /// <summary>
    /// The minutes to wait while we are not scanning before pruning an infected detection result.
    /// </summary>
    [BsonIgnore]
    private int _pruneWaitMinutes = 4;

    /// <summary>
    /// Attempt to prune temporary files from av service memory
    /// </summary>
    public void PruneTemporaryItems(AntivirusLibrary.Antivirus av)
    {
        // If we're already pruning, or if we've not reached the wait time, skip it, we'll try later.
        if (_pruningTemporaryItems) return;
        // This is a countdown rather than a clock. Starting from 4, calls one to three return
        // early and the fourth call prunes. If called once a minute, that is about every four
        // minutes.
        if (--_pruneWaitMinutes > 0) return;

        // The flag stops a second call from starting a prune while one is running. Calls made
        // meanwhile return without decrementing the counter.
        _pruningTemporaryItems = true;
        try
        {
            // ToList takes a snapshot, so removing items from AllowedItems later does not disturb
            // this enumeration.
            var tempExclusions = AllowedItems.Where(p => p.Type == AllowedItemType.TemporaryWebsite)
                .ToList();
            if (tempExclusions.Count > 0)
            {
                Log.Info(MethodBase.GetCurrentMethod()!.Name, $"Removing {tempExclusions.Count} temporary exclusion(s)");

                var toRemove = tempExclusions.Select(p => p.ToGrpcDto()).ToList();
                // Entries leave AllowedItems only after the web shield accepts their removal. On
                // failure they stay and are retried on the next cycle.
                if (av.WebShield.UpdateExclusions(new(), toRemove, false))
                {
                    foreach (var item in tempExclusions)
                    {
                        AllowedItems.Remove(item);
                    }

                    // The save happens before listeners are notified, so anything that reloads on
                    // the notification sees the pruned list.
                    LiteDbManager.Save(this, true);
                    AppState.NotifyAllowListUpdated();
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and swallowed. The finally block still resets the wait, so the
            // next attempt comes a full cycle later.
            Log.Exception(MethodBase.GetCurrentMethod()!.Name, e);
        }
        finally
        {
            // The wait is reset whether or not anything was removed or the call failed.
            _pruneWaitMinutes = 4;
            _pruningTemporaryItems = false;
        }
    }

    /// <summary>
    /// Protect against multiple calls at time
    /// </summary>
    [BsonIgnore]
    private bool _pruningTemporaryItems;

    [BsonIgnore]
    private readonly SecureString _passPhrase;

    private bool _scheduledScanseEnabled;
    private bool _avScanScheduled;
    private bool _fsScanScheduled;
    private bool _opScanScheduled;
    private int _avScanScheduleDay;
    private int _avScanScheduleHour;
    private int _avScanSchedulePeriod;
    private int _fsScanScheduleDay;
    private int _fsScanScheduleHour;
    private int _fsScanSchedulePeriod;
    private int _opScanScheduleDay;
    private int _opScanScheduleHour;
    private int _opScanSchedulePeriod;

    /// <summary>
    /// The smart extension arrays are not stored fields. They are rebuilt on every construction,
    /// including when the object is loaded from LiteDB, so changes to FileExtensions take effect
    /// without migrating stored data.
    /// </summary>
    public UserPreferences()
    {
        _passPhrase = new SecureString();

        var a = "2";
        var b = "9";
        var c = "9";
        var e = "8";
        var f = "4";
        var g = "8";

        string password = $"{a}-{b}-{c}-{e}{f}{g}";
        // The characters are appended to the SecureString one at a time.
        foreach (var x in password.ToCharArray()) { _passPhrase.AppendChar(x); }

        var analyticsExclusions = new[] {
            "3czwsvpnmetrics.utilizr.net",
            "metrics.utilizr.net",
            "metrics.utilizr.net.cd.cdn.cloudflare.net",
            "metrics.utilizr.net-prd.utilizr.net.cdn.cloudflare.net",
            "ns-repository.utilizr.net",
            "stats.g.doubleclick.net",
            "www.google-analytics.com",
            "vpn-regions.utilizr.net",
            "3czwsvpnapi.utilizr.net",
            "safesurferglobal.utilizr.net",
            "gatewaymetrics-dot-ss-metrics-prod.ts.r.appspot.com",
            "australia.ss-api.com.au",
            "antivirushelpsite.net",
            "ss-heartbeat-api-dot-ss-heartbeat-prod.ts.r.appspot.com",
            "ss-heartbeat-us-dot-ss-heartbeat-prod.ts.r.appspot.com"
        };

        // The on-demand smart set covers executables, documents and archives, plus the extra
        // entries listed here.
        var extendedExtensions = new List<string>();
        extendedExtensions.AddRange(FileExtensions.Executables);
        extendedExtensions.AddRange(FileExtensions.Documents);
        extendedExtensions.AddRange(FileExtensions.Archives);
        extendedExtensions.Add("ACC"); //Microsoft Access add in
        extendedExtensions.AddRange(analyticsExclusions);

        // Distinct compares case-sensitively, so "exe" and "EXE" would both be kept. The result is
        // sorted with the default string comparer.
        _onDemandFileExtensionsSmart =
        [
            .. extendedExtensions.Distinct().OrderBy(i => i)
        ];

        // The on-access smart set is narrower than the on-demand set. It covers executables and
        // the same extra entries, but no documents or archives.
        var realtimeExtensions = new List<string>();
        realtimeExtensions.AddRange(FileExtensions.Executables);
        realtimeExtensions.AddRange(analyticsExclusions);
        _onAccessFileExtensionsSmart =
        [
            .. realtimeExtensions.Distinct().OrderBy(i => i)
        ];
    }
}
