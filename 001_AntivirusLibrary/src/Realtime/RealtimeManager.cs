using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MibeRex;
using MibeRex.Common;
using Brand;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Utilizr.Async;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Logging.Loggers;
using Utilizr.Win;
using Utilizr.Win.FileSystem;

namespace AntivirusLibrary.Realtime
{
    /// <summary>
    /// Contains the manager class that fires the events and maintains the state of RealTimeProtection
    /// </summary>
    public class RealtimeManager : IRealtimeManager, IVerboseLogging, IDisposable
    {
        #region Delegates

        public event RealtimeProtectionStatusChangedDelegate RealtimeProtectionStatusChanged;

        /// <summary>
        /// Fires whenever we detect real time cloud scanning has been enabled or disabled
        /// </summary>
        public event RealtimeProtectionStatusChangedDelegate RealtimeProtectionCloudScanningStatusChanged;

        /// <summary>
        /// Fires whenever we detect a real time detection. 
        /// The event data holds the item that was detected and the malware that was found.
        /// </summary>
        public event RealtimeFileDetectedDelegate RealtimeDetection;

        public event QuickScanNeededDelegate QuickScanNeeded;

        #endregion

        #region Public variables

        public static Logger ThreatLogger { get; private set; } = Antivirus.CreateThreatsLogger(LogCat);
        public static Logger TestersLogger { get; private set; }

        /// <summary>
        /// Null means the engine is not set up or the retries failed. Callers must handle null
        /// before using Value.
        /// </summary>
        public bool? IsRealtimeEnabled => MainHelper.GetWithRetry(() => _realTimeProtection?.IsProtectionEnabled());

        // 'IsProtectionBackendScanEnabled' is what was needed as per the dev as per a conversation we had with Dalrotia
        public bool? IsCloudScanningEnabled
        {
            get
            {
                // Two attempts are made. After an IOException the second attempt runs immediately;
                // after any other exception it waits 100 ms. A null result means both attempts
                // threw. False is returned when the engine has not been set up yet.
                for (var attempt = 2; attempt > 0; attempt--)
                {
                    try
                    {
                        return _realTimeProtection?.IsProtectionBackendScanEnabled ?? false;
                    }
                    catch (IOException e)
                    {
                        Log.Exception(LogCat, e);
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LogCat, e, "Error getting cloud scanning state");
                        Sleeper.Sleep(100);
                    }
                }

                return null;
            }
        }

        public VirusDetectedAction CachedDetectionAction { get; private set; }

        #endregion

        #region Private variables

        /// <summary>
        /// To reduce database noise, we filter specific files we detect real time detections for
        /// as real time detections WILL see the same bad file multiple times.
        /// To achieve this the filter file name and look at last detected date and block it for x amount of minutes. (1 by default).
        /// </summary>
        private const string LogCat = "realtime-manager";
        /// <summary>
        /// This is the length of the window that suppresses repeated detections of the same file,
        /// in minutes.
        /// </summary>
        private readonly int _realtimeFilterMinutes = 1;

        private MibeRex.RealTimeProtection _realTimeProtection;

        private WscConfiguration _wscConfiguration;
        
        private bool _startupDone;

        /// <summary>
        /// These hold the states requested before the engine object exists. Null means no request
        /// was made. They are read once in ApplyStartupOptions.
        /// </summary>
        private bool? _enabledStateForInit;
        private bool? _enabledCloudScanStateForInit;
        private AdvancedPreferences _advancedPreferences;

        /// <summary>
        /// Reference to the instance the definition manager is a part of.
        /// This is used to obtain the AvClient instance and check connection to endpoint as the high-level MIBEREX classes require it.
        /// </summary>
        private readonly Antivirus _antivirus;
        private readonly ConcurrentDictionary<string, DateTime> _realtimeFilter;

        // Protects client setup / teardown from concurrent access across threads.
        private static readonly object CLIENT_SETUP_LOCK = new();

        // Dedicated lock that prevents concurrent pruning of the realtimeFilter since realtime
        // detections are fired from a dedicated native thread, which can cause race conditions.
        private static readonly object PRUNE_LOCK = new();

        private readonly CheckRealtimePermissionsDelegate _checkRealtimePermissionsDelegate;
        #endregion

        public RealtimeManager(
            Antivirus antivirus,
            UserPreferences userPreferences,
            CheckRealtimePermissionsDelegate checkRealtimePermissionsDelegate)
        {
            Log.Info(LogCat, "Starting");
            _antivirus = antivirus;
            _realtimeFilter = new ConcurrentDictionary<string, DateTime>();
            _checkRealtimePermissionsDelegate = checkRealtimePermissionsDelegate;
            _advancedPreferences = userPreferences?.Advanced;
        }

        #region Public functions

        /// <summary>
        /// Applies verbose logging state to the realtime manager
        /// </summary>
        public void SetVerboseLoggingState(bool isEnabled)
        {
            // When verbose logging is off, the static logger is set to null, and this affects
            // every instance.
            TestersLogger = isEnabled ? Antivirus.CreateTestersLogger(LogCat) : null;
        }

        public void UpdateEnabledStateForAccount(string logInfo, bool waitForUpdateToFinish)
        {
            try
            {
                // Permissions are read once, and that snapshot drives the expiry date, cloud mode
                // and scan mode. Cloud mode is set before scan mode, and its subscribers are
                // notified.
                var permissionsInfo = _checkRealtimePermissionsDelegate.Invoke();
                UpdateWscExpiryDate(permissionsInfo.WscLicenceExpiry);
                // Cloud scanning needs both the licence permission and the user preference for
                // cloud scanning.
                SetCloudScanMode(permissionsInfo.CanEnable && (_advancedPreferences?.EnableCloudScanningRealtime ?? true), waitForUpdateToFinish, notifySubscribers: true);

                if (permissionsInfo.CanEnable)
                {
                    Log.Info(LogCat, $"Setting real time scanning state to ENABLED with log info: {logInfo}");
                    SetScanMode(isActive: true, waitForUpdateToFinish);
                }
                else
                {
                    Log.Info(LogCat, $"Setting real time scanning state to DISABLED with log info: {logInfo}");
                    SetScanMode(isActive: false, waitForUpdateToFinish);
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// Initalise class.
        /// </summary>
        public void Initialise(UserPreferences userPreferences)
        {
            try
            {
                SetupClient(userPreferences);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// Sets up the RealtimeProtection class. Only needs to be called once.
        /// </summary>
        private void SetupClient(UserPreferences userPreferences)
        {
            // When the engine is not installed, or needs repair, nothing is created.
            // _realTimeProtection then stays null, and SetScanMode and SetCloudScanMode only
            // record requested states.
            if (!QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
            {
                return;
            }

            lock (CLIENT_SETUP_LOCK)
            {
                Log.Info(LogCat, "Initalising realtime");

                _realTimeProtection = new RealTimeProtection(
                    _antivirus.AvClient, AntivirusLibrary.Logging.AvLoggerFactory.GetLogger<MibeRex.RealTimeProtection>());

                _realTimeProtection.OnBehaviorDetection += RealTimeProtection_OnBehaviorDetection;
                _realTimeProtection.OnFileAccessBlocked += RealTimeProtection_OnFileAccessBlocked;
                _realTimeProtection.OnMalwareDetected += RealTimeProtection_OnMalwareDetected;
                _realTimeProtection.QuickScanNeeded += RealTimeProtection_QuickScanNeeded;
                _realTimeProtection.StatusChanged += RealTimeProtection_StatusChanged;
                _realTimeProtection.RebootNeeded += RealTimeProtection_RebootNeeded;
                _realTimeProtection.RemediationFinished += RealTimeProtection_RemediationFinished;

                _wscConfiguration = new WscConfiguration(
                    _antivirus.AvClient, AntivirusLibrary.Logging.AvLoggerFactory.GetLogger<MibeRex.WscConfiguration>());
                _wscConfiguration.WscRegisterStateChanged += WscRegisterStateChanged;
            }

            // Startup options are applied once per instance. Later calls still reapply the
            // advanced settings, but those calls register the engine event handlers again on a new
            // object.
            if (!_startupDone)
            {
                ApplyStartupOptions(userPreferences);
                _startupDone = true;
            }

            // forStartup true skips the cloud section, because ApplyStartupOptions has already set
            // cloud mode from permissions and the IPC state. UpdateAdvancedSettings reads
            // _realTimeProtection without a null check. If setup returned early above, that read
            // throws, and Initialise catches and logs it.
            UpdateAdvancedSettings(userPreferences.Advanced, forStartup: true);
        }

        public void UpdateWscExpiryDate(DateTime expiryDate)
        {
            if (!QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded)
            {
                return;
            }

            try
            {
                Log.Info(LogCat, $"WSC expiry date {expiryDate:dd/MM/yyyy HH:mm} being applied");
                
                // This is a necessary workaround to avoid an issue with dalrotia near a licence changing state
                // if a threat is detected whilst this value is changing, it breaks the boundary preventing any scanning
                // until the application is restarted, hence, we can wait for any definition updates to finish, which 
                // should allow us to safely update the dalrotia boundary.
                _antivirus.WaitForAnyDefinitionUpdates().Wait();

                // _wscConfiguration is only created in SetupClient. If setup has not run, this
                // call throws and the exception is logged.
                _wscConfiguration.SetWscExpirationDate(expiryDate);
                
                Log.Info(LogCat, $"WSC expiry date {expiryDate:dd/MM/yyyy HH:mm} has been applied");
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Called when boot completes - this not called when preferences are updated
        /// </summary>
        /// <param name="userPreferences"></param>
        private void ApplyStartupOptions(UserPreferences userPreferences)
        {
            try
            {
                Log.Info("Applying startup options");

                var permissionsInfo = _checkRealtimePermissionsDelegate.Invoke();
                // The WSC expiry is applied before any mode change. This method waits for
                // definition updates before it does so.
                UpdateWscExpiryDate(permissionsInfo.WscLicenceExpiry);
                
                // A state requested over IPC before setup can only narrow the licence permission,
                // never widen it. If no request was recorded, the permission alone decides.
                var enableState = _enabledStateForInit.HasValue
                    ? _enabledStateForInit.Value && permissionsInfo.CanEnable
                    : permissionsInfo.CanEnable;
                
                var advancedPreferences = userPreferences.Advanced;
                Log.Info(LogCat, $"Applying startup options. Permissions: '{permissionsInfo.CanEnable}', "
                               + $"IPC call state is '{_enabledStateForInit}', "
                               + $"preference state is {advancedPreferences.EnableRealTimeAtSystemStart}");
                
                SetScanMode(enableState && advancedPreferences.EnableRealTimeAtSystemStart, true);
                
                // Precedence matters here. This reads as (enableState && hasValue) ? IPC value :
                // preference. So when enableState is false, the user preference is used, not
                // false. The cloud state is therefore not forced off by a missing licence at
                // startup.
                var cloudEnableState = enableState && _enabledCloudScanStateForInit.HasValue
                    ? _enabledCloudScanStateForInit.Value
                    : advancedPreferences.EnableCloudScanningRealtime;
                
                Log.Info(LogCat, $"Applying realtime cloud options. IPC call state is '{_enabledCloudScanStateForInit}', preference state is {advancedPreferences.EnableCloudScanningRealtime}");

                SetCloudScanMode(cloudEnableState, true, false);

                // The Value access throws when IsRealtimeEnabled returns null, for example when
                // the engine is unavailable. The outer catch then logs it and skips
                // ReapplyExclusionSettings.
                OnRealtimeProtectionStatusChanged(IsRealtimeEnabled!.Value);
                
                ReapplyExclusionSettings(userPreferences);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Error applying startup options");
            }
        }
        
        /// <summary>
        /// Updates the engine with the current advanced settings, and updates internally cached variables.
        /// Can either be called only when options are changed, when forStartup is false, otherwise think of it
        /// as the setup function, called only once when forStartup is true.
        /// This doesn't, however, reapply the checking permissions as this function could be called when licences change
        /// which may mean that realtime permissions need to be taken into account.
        /// </summary>
        /// <param name="preferences"></param>
        /// <param name="forStartup"></param>
        public void UpdateAdvancedSettings(AdvancedPreferences preferences, bool forStartup)
        {
            _advancedPreferences = preferences;
            Log.Info(LogCat, "Applying advanced preferences");

            if (!_antivirus.AssertConnected())
            {
                Log.Info(LogCat, "Can't set AV preferences NOT CONNECTED");
                return;
            }

            // If we are refreshing settings - can set extensions whilst the engine is running.
            // We can't do others, unfortunately, and require a restart before the settings take place.

            #region Scan archives
            
            try
            {
                var archivesSettings = _realTimeProtection.ArchiveSettings;

                if (archivesSettings.IsArchiveScanEnabled != preferences.ScanArchivesOnAccess)
                {
                    Log.Info(LogCat, "Updating IsArchiveScanEnabled");
                    archivesSettings.IsArchiveScanEnabled = preferences.ScanArchivesOnAccess;
                    _realTimeProtection.ArchiveSettings = archivesSettings;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Error updating archive scan setting");
            }
            
            #endregion
            
            #region Cloud scanning
            
            // Outside startup, cloud scanning is on only if both the preference and the current
            // licence permission allow it.
            if (!forStartup)
            {
                SetCloudScanMode(
                    preferences.EnableCloudScanningRealtime && _checkRealtimePermissionsDelegate.Invoke().CanEnable,
                    false,
                    false);
            }
            
            #endregion
            
            #region Which extensions to filter
            
            try
            {
                // GetFilteredFileExtensions indirectly gets the ArchiveScanEnabled value.
                var currentFilteredExtensions = new HashSet<string>(_realTimeProtection.GetFilteredFileExtensions());

                // Any other AvFileTypesToScan value leaves the engine's extension filter
                // unchanged. Both branches compare as sets, so ordering differences do not cause a
                // rewrite.
                if (preferences.AvFileTypesToScan == AvFileTypesToScan.Smart)
                {
                    var defaultFilteredFileExtensions = _realTimeProtection.GetDefaultFilteredFileExtensions();
                    
                    // Only apply filtered extensions if they differ from the current filtered extensions
                    if (!currentFilteredExtensions.SetEquals(defaultFilteredFileExtensions))
                    {
                        Log.Info(LogCat, "Updating FilteredFileExtensions to defaults");
                        _realTimeProtection.SetFilteredFileExtensions(defaultFilteredFileExtensions);
                    }
                }
                else if (preferences.AvFileTypesToScan == AvFileTypesToScan.All)
                {
                    // A single blank extension entry is passed to select every file type, and it
                    // is compared as a one-element set.
                    var allExtensions = new List<string> { Config.BlankExtension };
                    
                    if (!currentFilteredExtensions.SetEquals(allExtensions))
                    {
                        Log.Info(LogCat, "Updating FilteredFileExtensions to all");
                        _realTimeProtection.SetFilteredFileExtensions(allExtensions);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Error updating filtered file extensions");
            }
            
            #endregion
            
            #region What to do with viruses we find

            try
            {
                // Quarantine is set on every call, whatever the chosen action. The chosen action
                // is only cached locally and is passed to detection subscribers.
                _realTimeProtection.IsQuarantineEnabled = true;

                if (CachedDetectionAction != preferences.VirusDetectedAction)
                {
                    Log.Info(LogCat, $"Caching {nameof(CachedDetectionAction)} to {preferences.VirusDetectedAction}");
                    CachedDetectionAction = preferences.VirusDetectedAction;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Error updating detection action");
            }
            
            #endregion
        }

        public void ReapplyExclusionSettings(UserPreferences userPreferences)
        {
            try
            {
                // This query is evaluated twice, once for each ToList. Items flagged
                // RequiresDeletion go to removal and all others go to addition.
                var fileFolderItems = userPreferences.AllowList.AllowListItems
                    .Where(p => p.IsFileOrFolderExclusion() || p.IsProcessExclusion());
                
                /* on startup, we always add the exclusions for:
                 *     - AppFolder is always excluded
                 *     - The main application executable is always excluded
                 * For now, since process exclusions are temporary, we don't bother adding hardcoded ones */

                var itemsToAdd = fileFolderItems
                    .Where(p => !p.RequiresDeletion)
                    .ToList();

                var itemsToRemove = fileFolderItems
                    .Where(p => p.RequiresDeletion)
                    .ToList();
                
                // Items that can be added on new
                itemsToAdd.AddRange(
                [
                    new AllowListItem
                    {
                        Name = AppInfo.AppDirectory, 
                        Type = AllowedItemType.Folder 
                    }, 
                    new AllowListItem { 
                        Name = Path.Combine(AppInfo.AppDirectory, Config.GuiExecutableName), 
                        Type = AllowedItemType.File 
                    }, 
                    new AllowListItem { 
                        Name = Path.Combine(AppInfo.AppDirectory, 
                            Config.PasswordExecutableName), 
                        Type = AllowedItemType.File 
                    }
                ]);
                
                // These items don't count towards deletion

                UpdateExclusions(toAdd: itemsToAdd, toRemove: itemsToRemove, forceMatchAllowOnly: true);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// Send exclusions to real time protection - this can be called at any time regardless of if we are connected to
        /// the engine or not - as we always want to make sure altered allow list reflects in the real time engine.
        /// </summary>
        public void UpdateExclusions(List<AllowListItem> toAdd, List<AllowListItem> toRemove, bool forceMatchAllowOnly = false)
        {
            try
            {
                var addFileSystemItems = toAdd.Where(p => p.IsFileOrFolderExclusion());
                var removeFileSystemItems = toRemove.Where(p => p.IsFileOrFolderExclusion());
                var addProcessItems = toAdd.Where(p => p.IsProcessExclusion());
                var removeProcessItems = toRemove.Where(p => p.IsProcessExclusion());
                
                // When both lists hold no file, folder or process items, the method returns
                // without creating a ScanExclusions session.
                if (!(addFileSystemItems.Any() || removeFileSystemItems.Any() || addProcessItems.Any() || removeProcessItems.Any()))
                {
                    // nothing was updated
                    return;
                }
                
                using var scanExclusions = new ScanExclusions(_antivirus.AvClient, AntivirusLibrary.Logging.AvLoggerFactory.GetLogger<MibeRex.ScanExclusions>());
                
                if (addFileSystemItems.Any() || removeFileSystemItems.Any())
                {
                    var engineExclusions = scanExclusions.GetExcludedPaths();
                    
                    foreach (var toAddFileFolder in addFileSystemItems)
                    {
                        // The match is a substring test on the full UNC path of each existing
                        // engine exclusion. A new path is skipped whenever any existing exclusion
                        // already contains its text, not only when the two paths are equal.
                        if (!engineExclusions.Any(p => PathHelper.UncFullPath(p).Contains(toAddFileFolder.NameUnc, StringComparison.OrdinalIgnoreCase)))
                        {
                            scanExclusions.AddExcludedPath(toAddFileFolder.NameUnc);
                            Log.Info(LogCat, $"Added path exclusion for '{toAddFileFolder.NameUnc}' - type: '{toAddFileFolder.Type}'");
                        }
                    }
                    
                    if (forceMatchAllowOnly)
                    {
                        // remove engine exclusions that aren't in the connection store
                        foreach (var engineExclusion in engineExclusions)
                        {
                            // When forceMatchAllowOnly is set, any path exclusion held by the
                            // engine is removed unless some item in toAdd contains its full path.
                            // toAdd includes the application entries, so those are never removed
                            // here. Everything else the engine held but the allow list lacks is
                            // dropped.
                            if (!toAdd.Any(p => p.NameUnc.Contains(PathHelper.UncFullPath(engineExclusion), StringComparison.OrdinalIgnoreCase)))
                            {
                                scanExclusions.RemoveExcludedPath(engineExclusion);
                                Log.Info(LogCat, $"Removed path exclusion for '{engineExclusion}' as it wasn't in the connection store.");
                            }
                        }
                    }
                    else
                    {
                        foreach (var toRemoveFileFolder in removeFileSystemItems)
                        {
                            // This test compares the item's UNC name against the raw engine entry,
                            // not its UncFullPath form. An exclusion stored in a different path
                            // form may not match, and then it is not removed.
                            if (engineExclusions.Any(p => toRemoveFileFolder.NameUnc.Contains(p, StringComparison.OrdinalIgnoreCase)))
                            {
                                scanExclusions.RemoveExcludedPath(toRemoveFileFolder.NameUnc);
                                Log.Info(LogCat, $"Removed path exclusion for '{toRemoveFileFolder.NameUnc}' - type: '{toRemoveFileFolder.Type}'");
                            }

                        }
                    }
                }

                if (addProcessItems.Any() || removeProcessItems.Any())
                {
                    var engineExclusions = scanExclusions.GetExcludedProcesses();
                    
                    foreach (var toAddProcess in addProcessItems)
                    {
                        // Process exclusions are matched by exact, case-insensitive equality on
                        // the full path. Path exclusions above use a substring match instead.
                        if (!engineExclusions.Any(p => PathHelper.UncFullPath(p).Equals(toAddProcess.NameUnc, StringComparison.OrdinalIgnoreCase)))
                        {
                            scanExclusions.AddExcludedProcess(toAddProcess.NameUnc);
                            Log.Info(LogCat, $"Added process exclusion for '{toAddProcess.NameUnc}' - type: '{toAddProcess.Type}'");
                        }
                    }
                    
                    if (forceMatchAllowOnly)
                    {
                        // remove engine exclusions that aren't in the connection store
                        foreach (var engineExclusion in engineExclusions)
                        {
                            // This mirrors the path reconciliation. Any engine process exclusion
                            // not contained in a toAdd name is removed, and toAdd holds both file
                            // and process items.
                            if (!toAdd.Any(p => p.NameUnc.Contains(PathHelper.UncFullPath(engineExclusion), StringComparison.OrdinalIgnoreCase)))
                            {
                                scanExclusions.RemoveExcludedProcess(engineExclusion);
                                Log.Info(LogCat, $"Removed process exclusion for '{engineExclusion}' as it wasn't in the connection store.");
                            }
                        }
                    }
                    else
                    {
                        foreach (var toRemoveProcess in removeProcessItems)
                        {
                            if (engineExclusions.Any(p => toRemoveProcess.NameUnc.Contains(p, StringComparison.OrdinalIgnoreCase)))
                            {
                                scanExclusions.RemoveExcludedProcess(toRemoveProcess.NameUnc);
                                Log.Info(LogCat, $"Removed process exclusion for '{toRemoveProcess.NameUnc}' - type: '{toRemoveProcess.Type}'");
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// Sets the scanning mode to enabled or disabled
        /// </summary>
        /// <param name="isActive">True for enable, false for disable</param>
        /// <param name="waitForUpdateToFinish">True to wait for any definition updates, false to use whatever we have now.</param>
        public bool SetScanMode(bool isActive, bool waitForUpdateToFinish)
        {
            Log.Info(LogCat, $"Setting scan mode to isActive = {isActive}");

            // Before SetupClient creates the engine object, only the last requested state is
            // remembered, and success is reported. ApplyStartupOptions combines that state with
            // the permissions.
            if (_realTimeProtection is null)
            {
                _enabledStateForInit = isActive;
                Log.Info(LogCat, $"We are not setup yet so just keeping track of {isActive}");
                return true;
            }

            if (!_antivirus.AssertConnected())
            {
                Log.Info(LogCat, "Can't set ENGINE MODE NOT CONNECTED");
                return false;
            }

            try
            {
                // I don't think this is a requirement, in any case, it cannot break anything
                // I've taken this from 14 UI, ipc, package files.
                Log.Info(LogCat, $"AV is {_realTimeProtection?.IsBehaviorDetectionsEnabled}");
                // Behaviour detections are only ever switched on here. Passing isActive false
                // leaves them as they are.
                if (isActive && !_realTimeProtection.IsBehaviorDetectionsEnabled)
                {
                    Log.Info(LogCat, $"Enabling behaviour detections, waitForUpdateToFinish = '{waitForUpdateToFinish}'");
                    if (waitForUpdateToFinish)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }
                    _realTimeProtection.IsBehaviorDetectionsEnabled = true;
                    Log.Info(LogCat, "Enabled behaviour detections.");
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Error enabling behaviour detections");
            }

            try
            {
                if (isActive)
                {
                    // When protection is already on, this returns without touching the WSC free
                    // functionality.
                    if (_realTimeProtection.IsProtectionEnabled())
                    {
                        return true;
                    }

                    Log.Info(LogCat, $"Enabling protection, waitForUpdateToFinish = '{waitForUpdateToFinish}'");
                    if (waitForUpdateToFinish)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }
                    // The engine is enabled first and then the WSC free functionality is disabled.
                    // When disabling, the order is reversed, so free functionality is never off
                    // while protection is also off.
                    _realTimeProtection.EnableProtection();
                    _wscConfiguration.DisableFreeFunctionality();

                    Log.Info(LogCat, "Enabled RTP.");
                }
                else
                {
                    // If protection is already off, free functionality is still re-enabled. This
                    // keeps the WSC state consistent even when the engine was turned off by
                    // another path.
                    if (!_realTimeProtection.IsProtectionEnabled())
                    {
                        try
                        {
                            _wscConfiguration.EnableFreeFunctionality();
                        }
                        catch (Exception e)
                        {
                            Log.Exception(LogCat, e, "Error enabling free functionality");
                        }

                        return true;
                    }

                    Log.Info(LogCat, $"Disabling protection, waitForUpdateToFinish = '{waitForUpdateToFinish}'");
                    if (waitForUpdateToFinish)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }
                    _wscConfiguration.EnableFreeFunctionality();
                    _realTimeProtection.DisableProtection();

                    Log.Info(LogCat, "Disabled RTP.");
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, $"Error setting scan mode: {isActive}");
                return false;
            }
        }

        /// <summary>
        /// Sets the scanning mode to enabled or disabled
        /// </summary>
        /// <param name="isActive">True for enable, false for disable</param>
        /// <param name="waitForUpdateToFinish">True to wait for any definition updates, false to use whatever we have now.</param>
        /// <param name="notifySubscribers">Whether or not to fire a notification to the RealtimeProtectionCloudScanningStatusChanged event subscribers</param>
        public bool SetCloudScanMode(bool isActive, bool waitForUpdateToFinish, bool notifySubscribers)
        {
            Log.Info(LogCat, $"Setting cloud scan mode to isActive = {isActive}");

            // Before setup, the requested cloud state is stored for ApplyStartupOptions. Later
            // calls overwrite earlier ones, and no subscribers are notified.
            if (_realTimeProtection is null)
            {
                _enabledCloudScanStateForInit = isActive;
                Log.Info(LogCat, $"We are not setup yet so just keeping track of the cloud scan state to apply on setup: {isActive}");
                return true;
            }

            if (!_antivirus.AssertConnected())
            {
                Log.Info(LogCat, "Can't set CLOUD MODE NOT CONNECTED");
                return false;
            }

            try
            {
                // Both the URL and the protection cloud flags are written together. A mismatch in
                // either one triggers an update of both. Subscribers are only notified when a
                // change is actually written.
                if (_realTimeProtection.IsUrlBackendScanEnabled != isActive ||
                    _realTimeProtection.IsProtectionBackendScanEnabled != isActive)
                {
                    Log.Info(LogCat, $"Setting url and protection cloud scan mode, isActive = '{isActive}', waitForUpdateToFinish = '{waitForUpdateToFinish}'");

                    if (waitForUpdateToFinish)
                    {
                        _antivirus.WaitForAnyDefinitionUpdates().Wait();
                    }
                    _realTimeProtection.IsUrlBackendScanEnabled = isActive;
                    _realTimeProtection.IsProtectionBackendScanEnabled = isActive;

                    if (notifySubscribers)
                    {
                        OnRealtimeProtectionCloudScanningStatusChanged(isActive);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Error setting cloud scan mode");
                return false;
            }

            return true;
        }

        private void WscRegisterStateChanged(object sender, WscRegisterState e)
        {
            try
            {
                Log.Info(LogCat, $"Change registration state to {e}");
                // Only a transition to Registered is handled. The _realTimeProtection field is
                // copied to a local so a concurrent Dispose or setup cannot change it between the
                // null check and the use.
                if (e != WscRegisterState.Registered)
                {
                    return;
                }

                var realtimeProtection = _realTimeProtection;
                if (realtimeProtection is null)
                {
                    Log.Info(LogCat, "SDK not initialised");
                    return;
                }

                // if the client somehow registers the state as unregistered even though we are fully registered,
                // we can't constantly disable the free functionality but we want to prevent the state from being the wrong way around.
                // in that case, we need to ensure that the free functionality is disabled but enabled if it becomes registered again.

                if (!realtimeProtection.IsProtectionEnabled())
                {
                    try
                    {
                        Log.Info(LogCat, "Enabling free functionality due to registration switching state");
                        _wscConfiguration.EnableFreeFunctionality();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex, "Error enabling free functionality");
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }

        #region Dalrotia events

        private void RealTimeProtection_OnBehaviorDetection(object sender, OnAccessBehaviourDetect e)
        {
            var message = $"Behaviour detected: Process '{e.ProcessName}' pid '{e.Pid}', file '{e.FilePath}', " +
                          $"action '{e.OnBehaviourAction}'";

            Log.Info(LogCat, message);
            ThreatLogger?.Info(message);
        }

        private void RealTimeProtection_OnFileAccessBlocked(object sender, OnAccessFileBlocked e)
        {
            var message = $"File accessed and blocked: '{e.FilePath}', pid '{e.Pid}', process {e.ProcessName}";

            Log.Info(LogCat, message);
            ThreatLogger?.Info(message);
        }

        void RealTimeProtection_OnMalwareDetected(object sender, OnAccessMalwareFound e)
        {
            var message = $"Malware detected: '{e.MalwareName}' found at {e.FilePath}";

            Log.Info(LogCat, message);
            ThreatLogger?.Info(message);

            OnRealtimeDetection(e.FilePath, e.MalwareName, CachedDetectionAction);
        }

        void RealTimeProtection_QuickScanNeeded(object sender, EventArgs e)
        {
            Log.Info(LogCat, "Received QuickScanNeeded control signal from AV engine");

            OnQuickScanNeeded();
        }

        /// <summary>
        /// When RTP is enabled, fire the event for the program
        /// </summary>
        void RealTimeProtection_StatusChanged(object sender, OnAccessScanState e)
        {
            Log.Info(LogCat, $"Status changed, now: {e}");
            // Every state other than Enabled is reported to subscribers as disabled.
            OnRealtimeProtectionStatusChanged(e == OnAccessScanState.Enabled);
        }

        void RealTimeProtection_RebootNeeded(object sender, EventArgs e)
        {
            Log.Info(LogCat, "Reboot needed.");
        }

        /// <summary>
        /// Generic remediations carry no file or malware detail, so only the result is logged, and
        /// nothing goes to the threat log.
        /// </summary>
        void RealTimeProtection_RemediationFinished(object sender, RemediationItem e)
        {
            if (e.IsGeneric)
            {
                Log.Info(LogCat, $"Remediation finished. Success = {e.Success}");
                return;
            }

            var message = $"Remediation of '{e.MalwareName}' at '{e.FilePath}' finished. Quarantine group id: {e.QuarantineGroupId}, " +
                          $"RebootNeeded: '{e.RebootNeeded}', IsRestartOfRemediationAfterRebootNeeded: " +
                          $"'{e.IsRestartOfRemediationAfterRebootNeeded}', Success: {e.Success}";

            Log.Info(LogCat, message);
            ThreatLogger?.Info(message);
        }

        #endregion

        #endregion

        #region Events

        protected virtual void OnRealtimeProtectionStatusChanged(bool isEnabled)
        {
            RealtimeProtectionStatusChanged?.Invoke(isEnabled: isEnabled);
        }

        protected virtual void OnRealtimeProtectionCloudScanningStatusChanged(bool isEnabled)
        {
            RealtimeProtectionCloudScanningStatusChanged?.Invoke(isEnabled: isEnabled);
        }

        protected virtual void OnRealtimeDetection(string fileName, string malwareName, VirusDetectedAction actionTaken)
        {
            // Detections for the same file path within _realtimeFilterMinutes are suppressed. For
            // example, with a one minute window, a file first reported at 10:00:00 is filtered
            // again at 10:00:40 and reported again at 10:01:05. The lookup is an exact,
            // case-sensitive dictionary key match, so the same file reported with different casing
            // counts as a new file.
            var now = DateTime.UtcNow;

            // check to see if the last date this was found is less than 1 minutes ago.. if so filter it -
            // suppresses repetitive detections in a short space of time.
            if (_realtimeFilter.TryGetValue(fileName, out var lastFound) &&
                lastFound.AddMinutes(_realtimeFilterMinutes) > now)
            {
                Log.Info(LogCat, $"RT virus '{malwareName}' has been filtered because it has just been detected recently. File: {fileName}");
                return;
            }
            
            try
            {
                // prune realtime filter cache
                lock (PRUNE_LOCK)
                {
                    // Only entries whose window has fully passed are removed. The snapshot taken
                    // by ToList lets entries be removed while the query is being read. Because the
                    // lock is static, pruning is serialised across every instance of this manager.
                    _realtimeFilter
                        .Where(p => p.Value.AddMinutes(_realtimeFilterMinutes) < now)
                        .Select(p => p.Key)
                        .ToList()
                        .ForEach(p => _realtimeFilter.TryRemove(p, out _));
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }

            // should always happen whether it's pruned or not.            
            _realtimeFilter[fileName] = now;

            RealtimeDetection?.Invoke(new MalwareEventData(fileName, malwareName, actionTaken, wasRealtimeDetection: true));
        }

        protected virtual void OnQuickScanNeeded()
        {
            QuickScanNeeded?.Invoke();
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            // Handlers are detached before disposal so engine callbacks stop reaching this
            // instance. The fields are not cleared, so a second Dispose detaches and disposes the
            // same objects again.
            if (_realTimeProtection is not null)
            {
                _realTimeProtection.OnBehaviorDetection -= RealTimeProtection_OnBehaviorDetection;
                _realTimeProtection.OnFileAccessBlocked -= RealTimeProtection_OnFileAccessBlocked;
                _realTimeProtection.OnMalwareDetected -= RealTimeProtection_OnMalwareDetected;
                _realTimeProtection.QuickScanNeeded -= RealTimeProtection_QuickScanNeeded;
                _realTimeProtection.StatusChanged -= RealTimeProtection_StatusChanged;
                _realTimeProtection.RebootNeeded -= RealTimeProtection_RebootNeeded;
                _realTimeProtection.RemediationFinished -= RealTimeProtection_RemediationFinished;
                
                _realTimeProtection.Dispose();
            }
            
            if (_wscConfiguration is not null)
            {
                _wscConfiguration.WscRegisterStateChanged -= WscRegisterStateChanged;
                _wscConfiguration.Dispose();   
            }
        }

        #endregion
    }
}
