/*
 * Finds startup programs by reading registry locations, the startup folders named in registry
 * values, and the entries recorded as disabled in StartupProgramsState, and lets a caller enable
 * or disable them. A scan runs on a worker task under a static lock. Each phase appends to one
 * shared list, merges entries whose names match, drops whitelisted publishers and apps, and
 * reports each hit through a callback, while a running counter feeds a progress event. Toggling
 * first updates the registry or file records for every stored location and then the persisted
 * state, undoing the first step if the second fails.
 */
using Ipc.Protos.StartupPrograms;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Timers;
using SystemTools.StartupPrograms.Type;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.FileSystem;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Util;

#nullable enable
namespace SystemTools.StartupPrograms
{
    public class StartupProgramManagement : IManagement
    {
        #region Public Static Properties and Fields

        /// <summary>
        /// Category string passed to every Log call in this class, so all of its messages are
        /// grouped under it.
        /// </summary>
        public static string LogCat { get; } = "Startup Programs";

        #endregion Public Static Properties and Fields

        #region Private Static Properties and Fields

        /// <summary>
        /// Static, so scans from every instance of this class run one at a time, even though IsBusy
        /// is tracked per instance.
        /// </summary>
        private static readonly object SCAN_LOCK = new object();
        /// <summary>
        /// Static lock that serializes ApplyStateChange across all instances, so two toggles never
        /// change the registry, files and persisted state at the same time.
        /// </summary>
        private static readonly object MODIFYING_LOCK = new object();

        #endregion Private Static Properties and Fields

        #region Public Events

        /// <summary>
        /// Called once for each newly found entry, and again when an entry already found gains
        /// another location. It runs on the scan's worker task, not on the caller's thread.
        /// </summary>
        public delegate void StartupItemFoundDelegate(StartupProgram item);
        /// <summary>
        /// The second argument is true when ApplyStateChange finished without an exception, not
        /// whether the toggle took effect; the outcome is in the item's IsEnabled.
        /// </summary>
        public delegate void StartupItemStateChangeDelegate(StartupProgram item, bool successfullyUpdated);

        /// <summary>
        /// Raised before each location, registry value, folder file and disabled record is
        /// examined, carrying the running count; each raise is followed by a sleep of
        /// ItemLocationScanningDelayMs.
        /// </summary>
        public event EventHandler<StartupProgramLocationScanningEventArgs> StartupItemLocationScanning;

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Checked between locations, files and disabled records. Setting it ends a scan early with
        /// whatever has been found so far, unless the scan is a polling scan. StartScanning resets
        /// it to false.
        /// </summary>
        public bool StopWork { get; set; }
        public bool IsPaused { get; set; } = false;
        /// <summary>
        /// Set by StartScanning and cleared in StartScan's finally block, so it stays true until
        /// the worker finishes, even if the scan throws.
        /// </summary>
        public bool IsBusy { get; private set; }
        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// Persisted record of disabled entries. GetDisabledEntries reads it, and EnableItem and
        /// DisableItem update it after the registry or file change.
        /// </summary>
        private readonly StartupProgramsState _state;

        private System.Timers.Timer _timer;
        /// <summary>
        /// True only while StartScan runs with isPolling set; while it is true, every scanning loop
        /// ignores StopWork.
        /// </summary>
        private bool _isPollingScan;
        private string _userPollingSid;

        private List<StartupProgram> _currentStartups;

        // persist startups that user re-added after this process (agent) startup.
        private List<StartupProgram> _userJustAddedStartups;
        #endregion Private Fields

        #region IManagement Implementation
        public virtual StartupProgramsState State => _state;

        private List<string> _whitelistPublishersDefault = null;
        /// <summary>
        /// Entries are lowercase because AddNewStartupProgram lowercases the certificate publisher
        /// before an exact Contains check against this list.
        /// </summary>
        private List<string> WhitelistPublishersDefault => _whitelistPublishersDefault ??= new List<string> { "microsoft corporation", "television interactive systems, inc", "intel corporation" };
        /// <summary>
        /// Built on first access. An app is skipped when one of these entries contains its name,
        /// ignoring case; for example, a program named OneDrive matches the OneDrive entry.
        /// </summary>
        public List<string> WhitelistAppsDefault => _whitelistAppsDefault ??= new List<string> { "OneDrive", "Antimalware", "SecurityHealth" };
        private List<string> _whitelistAppsDefault = null;

        /// <summary>
        /// Optional; when it is null, WhitelistPublishersAll returns the default list instance
        /// itself. Entries need to be lowercase to match the lowercased publisher.
        /// </summary>
        public List<string> WhitelistPublishersExtra { get; set; }
        public List<string> WhitelistAppsExtra { get; set; }

        /// <summary>
        /// When extras are set, a combined list is built on every read, with defaults first and
        /// then extras; with no extras the default list instance is returned.
        /// </summary>
        public List<string> WhitelistPublishersAll
        {
            get
            {
                if (WhitelistPublishersExtra == null)
                    return WhitelistPublishersDefault;
                var all = (List<string>)WhitelistPublishersDefault.Clone();
                all.AddRange(WhitelistPublishersExtra);
                return all;
            }
        }

        /// <summary>
        /// Combined the same way as WhitelistPublishersAll: defaults then extras, with the default
        /// instance returned when extras are null.
        /// </summary>
        public List<string> WhitelistAppsAll
        {
            get
            {
                if (WhitelistAppsExtra == null)
                    return WhitelistAppsDefault;
                var all = (List<string>)WhitelistAppsDefault.Clone();
                all.AddRange(WhitelistAppsExtra);
                return all;
            }
        }

        public int ItemFoundDelayMs { get; set; }
        /// <summary>How long sleep after looking for a new item.</summary>
        public int ItemLocationScanningDelayMs { get; set; }
        #endregion IManagement Implementation

        #region Constructor

        /// <summary>
        /// Only the state and the list of user-enabled entries are created here; the whitelist
        /// defaults are built lazily on first use.
        /// </summary>
        public StartupProgramManagement()
        {
            _state = new StartupProgramsState();

            _userJustAddedStartups = new List<StartupProgram>();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Throws InvalidOperationException if this instance is already busy. Otherwise it resets
        /// StopWork and IsPaused, marks the instance busy and runs the scan on a thread-pool task.
        /// The returned list holds the same objects passed to foundCallback, and a scan that fails
        /// part way still returns what it found before the error.
        /// </summary>
        public async Task<List<StartupProgram>> StartScanning(string userSID, StartupItemFoundDelegate foundCallback)
        {
            if (IsBusy)
                throw new InvalidOperationException("Attempt to call StartScanning while already scanning.");

            IsBusy = true;
            StopWork = false;
            IsPaused = false;

            // isPolling is left at its default of false here, so StopWork is honoured during this
            // scan.
            var task = Task.Run(() => StartScan(userSID, foundCallback));

            return await task;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The phases run in the order registry, folders, disabled records, because
        /// GetDisabledEntries drops disabled records whose name was already found live. One counter
        /// carries across the phases; for example, if the registry phase raises 12 progress events,
        /// folder progress starts at 13.
        /// </summary>
        private List<StartupProgram> StartScan(string userSID, StartupItemFoundDelegate foundCallback, bool isPolling = false)
        {
            lock (SCAN_LOCK)
            {
                Log.Info(LogCat, "Started Scanning Startup Programs");
                _isPollingScan = isPolling;

                var found = new List<StartupProgram>();
                try
                {
                    long regScan = 0;
                    CheckRegistryStartupPrograms(found, userSID, ref regScan, foundCallback);
                    long folderScan = regScan;

                    CheckFolderStartupPrograms(found, userSID, ref folderScan, foundCallback);
                    long disabledScan = folderScan;

                    GetDisabledEntries(found, ref disabledScan, foundCallback);
                }
                catch (Exception ex)
                {
                    // Any exception stops the remaining phases but keeps what was already
                    // collected in found.
                    Log.Exception(LogCat, ex, "Error scanning for startup programs");
                }
                finally
                {
                    // Runs whether or not a phase threw, so StartScanning can be called again
                    // afterwards.
                    IsBusy = false;
                    _isPollingScan = false;
                }

                Log.Info(LogCat, "Finished Scanning Startup Programs");
                return found;
            }
        }

        /// <summary>
        /// Reads four registry locations, of which only the first is flagged Shared. Each location
        /// is opened with shouldBeSubkey true and processed with is32BitView true. On a 64-bit OS,
        /// each non-Shared location is opened again with shouldBeSubkey false and processed with
        /// is32BitView false. A failure at one location is logged and the loop moves on to the
        /// next.
        /// </summary>
        private void CheckRegistryStartupPrograms(List<StartupProgram> found, string userSID, ref long scannedCount, StartupItemFoundDelegate foundCallback)
        {
            var paths = new[]
            {
                new { Path = Constants.REGISTRY_HKCU_RUN, Shared = true },
                new { Path = Constants.REGISTRY_HKLM_RUN, Shared = false },
                new { Path = Constants.REGISTRY_HKLM_RUN_32, Shared = false },
                new { Path = Constants.REGISTRY_HKCU_RUN_ONCE, Shared = false }
            };
            foreach (var location in paths)
            {
                // Checked once per location, so a location already started is finished before the
                // stop takes effect.
                if (StopWork && !_isPollingScan)
                    return;

                try
                {
                    // Progress for the location itself, raised before its values raise their own
                    // events.
                    OnStartupItemLocationScanning(location.Path, ref scannedCount);
                    using (RegistryKey key = RegistryHelper.GetKeyFromPath(location.Path, shouldBeSubkey: true, userSID, inSoftwareWow: false))
                        ProcessRegistryStartupPrograms(found, key, true, location.Path, ref scannedCount, foundCallback);
                    if (Platform.Is64BitOS && !location.Shared)
                    {
                        var path32 = location.Path.Replace(Constants.REGISTRY_64_PATH, Constants.REGISTRY_32_PATH);
                        OnStartupItemLocationScanning(path32, ref scannedCount);
                        using RegistryKey key = RegistryHelper.GetKeyFromPath(location.Path, shouldBeSubkey: false, userSID, false);
                        ProcessRegistryStartupPrograms(found, key, false, location.Path, ref scannedCount, foundCallback);
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Exception checking registry startup program");
                }
            }
        }

        /// <summary>
        /// A null key yields nothing. Each value name raises progress, and only values whose data
        /// TargetValid resolves to an existing file become entries.
        /// </summary>
        private void ProcessRegistryStartupPrograms(List<StartupProgram> found, RegistryKey key, bool is32BitView,
            string location, ref long scannedCount, StartupItemFoundDelegate foundCallback)
        {
            if (key is null)
                return;

            var valueNames = key.GetValueNames();
            foreach (var name in valueNames)
            {
                OnStartupItemLocationScanning(location, ref scannedCount);
                var data = RegistryHelper.GetDataString(key, name);
                // All registry entries are saved as Registry whichever hive they came
                // from; the value kind and view are kept so the value can be written back in the
                // same form.
                if (TargetValid(data))
                    AddNewStartupProgram(found, name, key.ToString(), data, StartupProgramType.Registry, true, foundCallback, RegistryValueKindHelper.ToGrpcDto(key.GetValueKind(name)), is32BitView ? RegistryViewType.Registry32 : RegistryViewType.Registry64);
            }
        }

        /// <summary>
        /// Two locations. Each is opened with shouldBeSubkey false, and again with shouldBeSubkey
        /// true on a 64-bit OS. Exceptions are logged per location so the other location is still
        /// read.
        /// </summary>
        private void CheckFolderStartupPrograms(List<StartupProgram> found, string userSID, ref long scannedCount, StartupItemFoundDelegate foundCallback)
        {
            var paths = new[]
            {
                Constants.REGISTRY_STARTUP_FOLDER,
                Constants.REGISTRY_COMMON_STARTUP_FOLDER,
            };

            foreach (var location in paths)
            {
                if (StopWork && !_isPollingScan)
                    return;
                try
                {
                    using (RegistryKey key = RegistryHelper.GetKeyFromPath(location, shouldBeSubkey: false, userSID, false))
                        ProcessRegistryFolderStartupPrograms(found, key, location, ref scannedCount, foundCallback);
                    if (Platform.Is64BitOS)
                    {
                        using RegistryKey key = RegistryHelper.GetKeyFromPath(location, shouldBeSubkey: true, userSID, inSoftwareWow: false);
                        ProcessRegistryFolderStartupPrograms(found, key, location, ref scannedCount, foundCallback);
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Exception checking folder startup program");
                }
            }
        }

        /// <summary>
        /// Reads both the user-shell value and the common-startup value from the same key, and
        /// treats each non-empty one as a folder to list. If both name the same folder, its files
        /// are examined twice and merged by AddNewStartupProgram.
        /// </summary>
        private void ProcessRegistryFolderStartupPrograms(List<StartupProgram> found, RegistryKey key, string location,
            ref long scannedCount, StartupItemFoundDelegate foundCallback)
        {
            if (key is null)
                return;
            string folderPath = key.GetValue(Constants.REGISTRY_ATTRIBUTE_USER_SHELL) as string;
            if (!string.IsNullOrEmpty(folderPath))
                GetItemsFromFolder(found, folderPath, ref scannedCount, foundCallback);

            folderPath = key.GetValue(Constants.REGISTRY_ATTRIBUTE_COMMON_STARTUP) as string;
            if (!string.IsNullOrEmpty(folderPath))
                GetItemsFromFolder(found, folderPath, ref scannedCount, foundCallback);
        }

        /// <summary>
        /// Lists only the files directly in the folder, not in its subfolders. A file qualifies
        /// when its extension is in ExecutableExtensionRemover.FileExtensions; shortcuts (.lnk) are
        /// judged by their target and other files by their own path. Each entry is named by the
        /// file name, extension included, and stores the file path as its data.
        /// </summary>
        private void GetItemsFromFolder(List<StartupProgram> found, string folderPath, ref long scannedCount,
            StartupItemFoundDelegate foundCallback)
        {
            if (!Directory.Exists(folderPath))
                return;
            // Progress is raised once for the folder and then again for each file.
            OnStartupItemLocationScanning(folderPath, ref scannedCount);
            var items = Directory.GetFiles(folderPath);
            foreach (var item in items)
            {
                if (StopWork && !_isPollingScan)
                    return;
                var fileInfo = new FileInfo(item);

                OnStartupItemLocationScanning(folderPath, ref scannedCount);
                if (ExecutableExtensionRemover.FileExtensions.Any(p => p.Equals(fileInfo.Extension, StringComparison.OrdinalIgnoreCase)))
                {
                    if (fileInfo.Extension.Equals(".lnk", StringComparison.OrdinalIgnoreCase))
                    {
                        // examine target
                        if (ShortcutHasValidTarget(fileInfo.FullName))
                            AddNewStartupProgram(found, fileInfo.Name, folderPath, item, StartupProgramType.File, true, foundCallback);
                    }
                    else if (TargetValid(fileInfo.FullName))
                        AddNewStartupProgram(found, fileInfo.Name, folderPath, item, StartupProgramType.File, true, foundCallback);
                }
            }
        }

        /// <summary>
        /// Returns false when the shortcut helper gives no target, so a shortcut with no target is
        /// not listed.
        /// </summary>
        private bool ShortcutHasValidTarget(string shortcutPath)
        {
            var linkPath = ShortcutHelper.GetTargetPath(shortcutPath);
            if (string.IsNullOrEmpty(linkPath))
                return false;
            return TargetValid(linkPath);
        }

        /// <summary>
        /// Removes every quotation constant, then cuts the text just after the first occurrence of
        /// ext; for example, C:\a\b.exe /min with ext .exe gives C:\a\b.exe. IndexOf is
        /// case-sensitive here, and both callers check Contains before calling.
        /// </summary>
        private static string RemoveCommandLineArgs(string path, string ext)
        {
            var result = path.Replace(Constants.FILE_PATH_QUOTATION, string.Empty);
            return $"{result.Substring(0, result.IndexOf(ext))}{ext}";
        }

        /// <summary>
        /// Resolves IconDataPath to a file. A path containing .lnk is cut after .lnk and replaced
        /// by the shortcut's target; then a path containing .exe that TargetValid accepts is cut
        /// after .exe. If the result exists, the description and company come from its version
        /// resource, falling back to the certificate publisher when the company is blank. Returns
        /// false when no file exists or reading fails, and AddNewStartupProgram then drops the
        /// entry.
        /// </summary>
        private static bool PopulateAppDescriptionAndPublisher(StartupProgram startupProgram)
        {
            string exeExtension = ".exe";
            string linkExtension = ".lnk";
            string shortPath = startupProgram.IconDataPath;
            string longPath = string.Empty;
            if (shortPath.Contains(linkExtension))
            {
                longPath = RemoveCommandLineArgs(shortPath, linkExtension);
                string linkPath = ShortcutHelper.GetTargetPath(longPath);
                shortPath = linkPath;
            }

            if (!string.IsNullOrEmpty(shortPath) && shortPath.Contains(exeExtension))
            {
                if (TargetValid(shortPath))
                {
                    longPath = RemoveCommandLineArgs(shortPath, exeExtension);
                }
            }

            try
            {
                if (File.Exists(longPath))
                {
                    var description = System.Diagnostics.FileVersionInfo.GetVersionInfo(longPath).FileDescription;
                    var publisher = System.Diagnostics.FileVersionInfo.GetVersionInfo(longPath).CompanyName;
                    // CertificateInfo is set even when Publisher comes from the version resource;
                    // the publisher whitelist checks CertificateInfo.Publisher, not Publisher.
                    startupProgram.CertificateInfo = new CertificateInfo(longPath);
                    startupProgram.FriendlyName = description;
                    startupProgram.Publisher = string.IsNullOrWhiteSpace(publisher) ?
                        startupProgram.CertificateInfo.Publisher : publisher;
                    return true;

                }

                return false;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Strips invalid path characters and quotation constants, cuts the text after the first
        /// extension from ExecutableExtensionRemover.FileExtensions that it contains, and reports
        /// whether that file exists. For example, if .exe is in the list, C:\App\a.exe --min
        /// becomes C:\App\a.exe. Text that contains no listed extension returns false.
        /// </summary>
        private static bool TargetValid(string target)
        {
            var splitChars = Path.GetInvalidPathChars().Aggregate(target, (current, invalidChar) => current.Replace(invalidChar.ToString(), string.Empty));
            splitChars = splitChars.Replace(Constants.FILE_PATH_QUOTATION, string.Empty);

            string linkPath = string.Empty;
            foreach (string file_ext in ExecutableExtensionRemover.FileExtensions)
            {
                // Matching ignores case, and the break stops at the first list entry found, so
                // extensions are tried in list order rather than in the order they appear in the
                // text.
                if (splitChars.ToUpper().Contains(file_ext.ToUpper()))
                {
                    int extensionIndex = splitChars.IndexOf(file_ext, StringComparison.OrdinalIgnoreCase);
                    linkPath = splitChars.Substring(0, extensionIndex + file_ext.Length);
                    break;
                }
            }

            try
            {
                // FileInfo throws on malformed paths; such targets are logged at Diag level and
                // treated as missing.
                if (string.IsNullOrWhiteSpace(linkPath))
                    return false;
                return new FileInfo(linkPath).Exists;
            }
            catch (Exception ex)
            {
                Log.Exception(LoggingLevel.Diag, LogCat, ex, "File '{0}', after path invalid chars check:'{1}', and extension removal, does not exist [final check:{2}]", target, splitChars, linkPath);
                return false;
            }
        }

        /// <summary>
        /// Entries are keyed by name using ExecutableExtensionRemover's match. A name already in
        /// found gets the new location appended only if no equal StartupProgramData is stored,
        /// which sets IsUpdated and fires the callback again. A new name is added only when its
        /// file can be read and neither whitelist matches. Every path except the two whitelist
        /// returns ends with a 100 ms sleep.
        /// </summary>
        private void AddNewStartupProgram(List<StartupProgram> found,
                                        string name,
                                        string location,
                                        string data,
                                        StartupProgramType saveType,
                                        bool isEnabled,
                                        StartupItemFoundDelegate foundCallback,
                                        Ipc.Protos.StartupPrograms.RegistryValueKind type = default,
                                        RegistryViewType view = RegistryViewType.Default)
        {
            if (found.Any(p => ExecutableExtensionRemover.NamesMatchWithoutExecutableExtension(p.Name, name)))
            {
                var startUpProgram = found.Single(p => ExecutableExtensionRemover.NamesMatchWithoutExecutableExtension(p.Name, name));
                var newData = new StartupProgramData { Data = data, RegistryDataType = type, RegistryView = view, Location = location, SaveType = saveType };
                if (!startUpProgram.Data.Any(p => p.Equals(newData)))
                {
                    startUpProgram.IsUpdated = true;
                    startUpProgram.Data.Add(newData);
                    foundCallback(startUpProgram);
                }
            }
            else
            {
                var newStartupProgram = new StartupProgram()
                {
                    Name = name,
                    IsEnabled = isEnabled,
                    IsUpdated = false,
                    IconDataPath = data,
                    TooltipString = data,
                };
                // The first location's data record; later matches add more records to the same
                // Data list, and toggling updates each record.
                newStartupProgram.Data.Add(new StartupProgramData { Data = data, RegistryDataType = type, Location = location, SaveType = saveType, RegistryView = view, RegistryKeyName = string.Empty });
                if (PopulateAppDescriptionAndPublisher(newStartupProgram))
                {
                    // Lowercased here so it matches the lowercase whitelist entries by exact
                    // equality.
                    var pub = newStartupProgram.CertificateInfo?.Publisher?.ToLower();

                    if (!string.IsNullOrEmpty(pub) && WhitelistPublishersAll.Contains(pub))
                        return;

                    // The match runs one way: the whitelist entry must contain the program name,
                    // ignoring case.
                    if (!string.IsNullOrEmpty(newStartupProgram.Name) && WhitelistAppsAll.Any(p => p.ToUpperInvariant().Contains(newStartupProgram.Name.ToUpperInvariant())))
                        return;

                    found.Add(newStartupProgram);
                    foundCallback(newStartupProgram);
                }
            }

            Sleeper.Sleep(100);
        }

        /// <summary>
        /// Loads the disabled records from State, then adds each one to found and reports it, until
        /// StopWork ends the loop. A record whose name equals, case-sensitively, an entry already
        /// found live is removed from the state with RemoveDuplicates instead of being listed.
        /// Progress events carry the path from StartupProgramsState.JsonFilePath.
        /// </summary>
        private void GetDisabledEntries(List<StartupProgram> found, ref long scannedCount, StartupItemFoundDelegate foundCallback)
        {
            List<StartupProgram> foundDisabled = new List<StartupProgram>();
            State.GetAllDisabled(out foundDisabled);
            var destinationPath = StartupProgramsState.JsonFilePath(false, true);
            foreach (StartupProgram disabled in foundDisabled)
            {
                if (StopWork && !_isPollingScan)
                    return;

                OnStartupItemLocationScanning(destinationPath, ref scannedCount);
                // if we already found a startup entry that is actually not disabled, make sure we remove duplicate entry from disabled file:
                if (found.Any(p => p.Name.Equals(disabled.Name)))
                {
                    try
                    {
                        State.RemoveDuplicates(disabled);
                    }
                    catch (Exception ex)
                    {
                        // A failure to remove the record is logged, and the record is still
                        // skipped for this scan.
                        Log.Exception(LogCat, ex, "Exception checking disabled startup program");
                    }
                    continue;
                }

                found.Add(disabled);
                foundCallback(disabled);
            }
        }

        #region Toggle Enable

        /// <summary>
        /// Under MODIFYING_LOCK, enables or disables every stored location of toChange and records
        /// the change in State. On success IsEnabled takes the requested value; on failure it is
        /// set to the opposite. The return value and the callback flag are true unless an exception
        /// was thrown, so callers read IsEnabled for the outcome.
        /// </summary>
        public bool ApplyStateChange(StartupProgram toChange, bool newStateIsEnabled, string userSID, StartupItemStateChangeDelegate stateChanged = null)
        {
            lock (MODIFYING_LOCK)
            {
                try
                {
                    bool success;
                    if (newStateIsEnabled)
                    {
                        // track startups that user enabled in this session of agent apps to avoid showing failures constantly after.
                        _userJustAddedStartups.Add(toChange);

                        success = EnableItem(toChange, userSID);
                    }
                    else
                    {
                        success = DisableItem(toChange, userSID);
                    }

                    if (success)
                    {
                        toChange.IsEnabled = newStateIsEnabled;
                    }
                    else
                    {
                        toChange.IsEnabled = !newStateIsEnabled;

                        // Undoes the tracking added before EnableItem, so only items that were
                        // enabled successfully stay in the list.
                        if (newStateIsEnabled)
                            _userJustAddedStartups.Remove(toChange);
                    }

                    stateChanged?.Invoke(toChange, true);
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Exception applying state change");
                    stateChanged?.Invoke(toChange, false);
                    return false;
                }
            }
        }

#endregion

        /// <summary>
        /// Applies the registry or file change first and then updates State. If the State update
        /// fails, the change is reverted with DisableItemForType, whose own result is ignored.
        /// Returns false without touching State when the registry or file change fails.
        /// </summary>
        private bool EnableItem(StartupProgram item, string userSID)
        {
            bool succeedEnable = false;

            succeedEnable = EnableItemForType(item, userSID);
            if (!succeedEnable)
                return succeedEnable;

            succeedEnable = State.Enable(item);
            if (!succeedEnable)
                DisableItemForType(item, userSID);

            return succeedEnable;
        }

        /// <summary>
        /// Mirrors EnableItem: the registry or file change first, then State.Disable, reverting
        /// with EnableItemForType if State fails.
        /// </summary>
        private bool DisableItem(StartupProgram item, string userSID)
        {
            bool succeedDisable = false;

            succeedDisable = DisableItemForType(item, userSID);
            if (!succeedDisable)
                return succeedDisable;

            succeedDisable = State.Disable(item);
            if (!succeedDisable)
                EnableItemForType(item, userSID);

            return succeedDisable;
        }

        /// <summary>
        /// Uses &amp;=, which does not short-circuit, so every Data record is attempted even after
        /// one fails. Returns true only if all records succeed, and true for an empty list. Records
        /// of any other SaveType are skipped and do not affect the result.
        /// </summary>
        private bool EnableItemForType(StartupProgram startupProgram, string userSID)
        {
            var ret = true;
            // need to update each data
            foreach (StartupProgramData stored in startupProgram.Data)
            {
                if (stored.SaveType == StartupProgramType.Registry)
                {
                    ret &= RegistryStartupProgram.Enable(startupProgram, stored, userSID);
                }
                else if (stored.SaveType == StartupProgramType.File)
                {
                    // File records use the directory from
                    // StartupProgramsState.FileOutputDirectory, looked up again for each record.
                    var destinatinDirectory = StartupProgramsState.FileOutputDirectory(false, true);
                    ret &= FileStartupProgram.Enable(startupProgram, stored, destinatinDirectory);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same pattern as EnableItemForType: every record is attempted, and the result is true
        /// only if each attempt succeeds.
        /// </summary>
        private bool DisableItemForType(StartupProgram startupProgram, string userSID)
        {
            var ret = true;
            // need to update each data
            foreach (StartupProgramData stored in startupProgram.Data)
            {
                if (stored.SaveType == StartupProgramType.Registry)
                {
                    ret &= RegistryStartupProgram.Disable(startupProgram, stored, userSID);
                }
                else if (stored.SaveType == StartupProgramType.File)
                {
                    var destinatinDirectory = StartupProgramsState.FileOutputDirectory(false, true);
                    ret &= FileStartupProgram.Disable(startupProgram, stored, destinatinDirectory);
                }
            }
            return ret;
        }

        #endregion Private Methods

        #region Protected Methods

        /// <summary>
        /// Shared by every scanning step: it increments the caller's counter, raises
        /// StartupItemLocationScanning with the new value, then sleeps ItemLocationScanningDelayMs,
        /// which slows the scan by that much per step. Because the phases hand the count to each
        /// other, an override that skips the increment leaves every later count unchanged.
        /// </summary>
        protected virtual void OnStartupItemLocationScanning(string searchItem, ref long scannedCount)
        {
            scannedCount++;

            // fire event
            StartupItemLocationScanning?.Invoke(this, new StartupProgramLocationScanningEventArgs
            {
                Location = searchItem,
                Scanned = scannedCount
            });

            Sleeper.Sleep(ItemLocationScanningDelayMs);
        }

        #endregion Protected Methods
    }
}
