/*
 * Reads this process's command-line switches into static and instance flags the first time the
 * singleton is created. Building it also stores some values: a web-shield whitelist entry, plus
 * custom scan lists saved under a global mutex. The static checks and CheckForRunningApp then act
 * on those flags, mostly by setting named events on Mutexes and exiting when the non-blocking wait
 * on the running-app mutex fails. The static flags are set only in the constructor, so Instance
 * must be read before CheckForAdmin or CheckForWSCRenewal, or those checks see false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brand;
using SecurityService.Util;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Win.FileSystem;
using Utilizr.Util;
using Utilizr.Win.Security;
using Utilizr.Globalisation;

namespace GUI.Util
{
    internal class Switches : SwitchesBase
    {
        /// <summary>
        /// Guards lazy creation so concurrent first reads can't run the constructor twice, which
        /// would repeat its settings saves.
        /// </summary>
        private static readonly object _instanceCreateLock = new object();
        
        private static Switches _instance;
        public static Switches Instance
        {
            get
            {
                lock (_instanceCreateLock)
                {
                    // If the constructor throws, _instance stays null and the next read of
                    // Instance tries again.
                    return _instance ?? (_instance = new Switches());
                }
            }
        }

        /// <summary>
        /// These static values are written only by the constructor and keep their defaults (false
        /// or null) until Instance is first read.
        /// </summary>
        public static bool IsDebug { get; private set; }
        public static bool IsHidden { get; private set; }
        public static bool IsStartup { get; private set; }
        public static bool IsInstalled { get; private set; }
        public static bool IsAdminCheck { get; private set; }
        public static bool IsUninstallConfirm { get; private set; }
        public static bool IsAutoTrialEnroll { get; private set; }
        public static bool IsUninstallApp { get; private set; }
        public static bool GenerateTroubleShootingData { get; private set; }
        public static bool GenerateTroubleShootingDataHighlight { get; private set; }
        public static string GenerateTroubleShootingDataGuiUptime { get; private set; }
        public static bool IsPostUpdate { get; private set; }
        public static bool IsPostUpdateUserInitiated { get; private set; }
        public static bool IsPostRepairUpdate { get; private set; }
        public static bool IsRepairBrokenUpdateWorker { get; private set; }
        /// <summary>
        /// Unlike most neighbours this is per instance; it is true when any argument starts with
        /// the brand-based prefix built in the constructor.
        /// </summary>
        public bool IsBrowserProtocolWebShieldWhitelist { get; private set; }
        public string WebShieldWhitelisted { get; set; }
        public static bool WSCUpdate { get; private set; }
        public static bool WSCEnable { get; private set; }
        public static bool WSCDisable { get; private set; }
        public static bool WSCRenew { get; private set; }
        public static bool IsIpcErrorRetry { get; private set; }
        public string[] CustomScanFolders { get; private set; }
        public string[] CustomScanFiles { get; private set; }
        /// <summary>
        /// Only the two target lists count; ignored lists alone never start a scan. Example:
        /// folders null and files holding one path gives true.
        /// </summary>
        public bool CustomScanRunAtStartUp
        {
            get
            {
                return CustomScanFolders?.Any() == true || CustomScanFiles?.Any() == true;
            }
        }

        public string[] CustomScanIgnoredFolders { get; private set; }
        public string[] CustomScanIgnoredFiles { get; private set; }

        public bool CustomScanIsShallowScan { get; private set; }
        public bool CustomScanIncludeArchives { get; private set; }
        public bool CustomScanViaContextMenu { get; private set; }
        public string InstallerPath { get; private set; }
        private Switches()
        {
            // Every presence test here goes through the base class's HasArgument, ignoring case.
            IsDebug = HasArgument(StringEx._9Qq(), StringComparison.OrdinalIgnoreCase);
            IsAdminCheck = HasArgument(StringEx._9QR(), StringComparison.OrdinalIgnoreCase);

            GenerateTroubleShootingData = HasArgument(StringEx._9Qr(), StringComparison.OrdinalIgnoreCase);
            GenerateTroubleShootingDataHighlight = HasArgument(StringEx._9QS(), StringComparison.OrdinalIgnoreCase);
            // Kept as raw text and passed unchanged as GuiProcessUpTime when troubleshooting data
            // is generated.
            GenerateTroubleShootingDataGuiUptime = ExtractValueFromArg(StringEx._9Qs(), StringComparison.OrdinalIgnoreCase);


            IsIpcErrorRetry = HasArgument(StringEx._9QT(), StringComparison.OrdinalIgnoreCase);

            WSCEnable = HasArgument(StringEx._9Qt(), StringComparison.OrdinalIgnoreCase);
            WSCUpdate = HasArgument(StringEx._9QU(), StringComparison.OrdinalIgnoreCase);
            WSCRenew = HasArgument(StringEx._9Qu(), StringComparison.OrdinalIgnoreCase);
            WSCDisable = false;

            // Either of two switches marks a startup launch.
            IsStartup = HasArgument(StringEx._9QV(), StringComparison.OrdinalIgnoreCase) || HasArgument(StringEx._9Qv(), StringComparison.OrdinalIgnoreCase);
            IsInstalled = HasArgument(StringEx._eR(), StringComparison.OrdinalIgnoreCase);
            IsPostUpdate = HasArgument(StringEx._9QW(), StringComparison.OrdinalIgnoreCase);
            IsPostUpdateUserInitiated = HasArgument(StringEx._9Qw(), StringComparison.OrdinalIgnoreCase);
            IsPostRepairUpdate = HasArgument(StringEx._9QX(), StringComparison.OrdinalIgnoreCase);
            // Hidden if the explicit switch is present, or if this is a post-update run the user
            // did not start. Example: IsPostUpdate true with IsPostUpdateUserInitiated false gives
            // hidden; both true gives visible unless the hidden switch is also present.
            IsHidden = HasArgument(StringEx._9Qx(), StringComparison.OrdinalIgnoreCase) || WSCDisable || (IsPostUpdate && !IsPostUpdateUserInitiated);
            IsRepairBrokenUpdateWorker = HasArgument(StringEx._9QY(), StringComparison.OrdinalIgnoreCase);

            IsUninstallConfirm = HasArgument(StringEx._9Qy(), StringComparison.OrdinalIgnoreCase);
            IsAutoTrialEnroll = HasArgument(StringEx._9QZ(), StringComparison.OrdinalIgnoreCase);
            IsUninstallApp = HasArgument(StringEx._9Qz(), StringComparison.OrdinalIgnoreCase);

            // Webshield
            string webShieldArg = Loadable<Config>.Instance.BrandName.ToLowerInvariant() + StringEx._9qA();
            // String.StartsWith without a comparison argument is case-sensitive. Since the brand
            // part of the prefix is lowercased, only an argument with a lowercase brand matches.
            string webshieldWhitelistArg = CommandLineArguments.FirstOrDefault(p => p.StartsWith(webShieldArg));
            IsBrowserProtocolWebShieldWhitelist = webshieldWhitelistArg != null;
            // Removes the prefix and trims slashes at both ends. Example: prefix followed by
            // "//host/" yields "host". A missing argument leaves this null.
            WebShieldWhitelisted = webshieldWhitelistArg?.Replace(webShieldArg, string.Empty)?.Trim('/', '\\');
            // Only a non-blank value is persisted. A save failure is logged and startup continues.
            if (!string.IsNullOrWhiteSpace(WebShieldWhitelisted))
            {
                try
                {
                    Loadable<WebshieldStoredSwitches>.Instance.WebShieldWhitelisted = WebShieldWhitelisted;
                    Loadable<WebshieldStoredSwitches>.SaveInstance();
                }
                catch (Exception ex)
                {
                    Log.Exception(ex, StringEx._9NU());
                }
            }
            
            // custom scan
            CustomScanFolders = SplitCommaSeparatedArgValue(ExtractValueFromArg(StringEx._9qa(), StringComparison.OrdinalIgnoreCase));
            CustomScanIgnoredFolders = SplitCommaSeparatedArgValue(ExtractValueFromArg(StringEx._9qB(), StringComparison.OrdinalIgnoreCase));
            CustomScanFiles = SplitCommaSeparatedArgValue(ExtractValueFromArg(StringEx._9qb(), StringComparison.OrdinalIgnoreCase));
            CustomScanIgnoredFiles = SplitCommaSeparatedArgValue(ExtractValueFromArg(StringEx._9qC(), StringComparison.OrdinalIgnoreCase));
            CustomScanIsShallowScan = HasArgument(StringEx._9qc(), StringComparison.OrdinalIgnoreCase);
            CustomScanIncludeArchives = HasArgument(StringEx._9qD(), StringComparison.OrdinalIgnoreCase);
            CustomScanViaContextMenu = HasArgument(StringEx._9qd(), StringComparison.OrdinalIgnoreCase);
            // installer path
            InstallerPath = ExtractValueFromArg(StringEx._9qE(), StringComparison.OrdinalIgnoreCase);

            // Must follow the assignment of all four scan lists and three scan flags, because it
            // copies them into stored settings.
            ProcessCustomScanSwitches();

            if (IsDebug)
            {
                // Debug logging takes effect only after all switches are parsed, so messages
                // logged during parsing use the earlier level.
                Log.Level = LoggingLevel.Debug;
            }
        }

        /// <summary>
        /// Merges this launch's scan targets into the shared stored scan settings so they can be
        /// read from the stored settings after this process ends.
        /// </summary>
        private void ProcessCustomScanSwitches()
        {
            if (!CustomScanRunAtStartUp)
            {
                return;
            }

            // The reload, append and save steps run as one unit inside
            // ScanStoredSwitches.GlobalMutex, so they don't interleave with another holder.
            ScanStoredSwitches.GlobalMutex.ExecuteSynchronized(() =>
            {
                // Reloading first keeps entries another process saved since the last load.
                // AddRange appends, so a path passed twice is stored twice.
                Loadable<ScanStoredSwitches>.ReloadInstance();
                if (CustomScanFiles != null)
                {
                    Loadable<ScanStoredSwitches>.Instance.CustomScanFiles.AddRange(CustomScanFiles);
                }

                if (CustomScanFolders != null)
                {
                    Loadable<ScanStoredSwitches>.Instance.CustomScanFolders.AddRange(CustomScanFolders);
                }

                if (CustomScanIgnoredFiles != null)
                {
                    Loadable<ScanStoredSwitches>.Instance.CustomScanIgnoredFiles.AddRange(CustomScanIgnoredFiles);
                }

                if (CustomScanIgnoredFolders != null)
                {
                    Loadable<ScanStoredSwitches>.Instance.CustomScanIgnoredFolders.AddRange(CustomScanIgnoredFolders);
                }

                // These flags overwrite the stored values instead of merging with them.
                Loadable<ScanStoredSwitches>.Instance.CustomScanViaContextMenu = CustomScanViaContextMenu;
                Loadable<ScanStoredSwitches>.Instance.CustomScanIncludeArchives = CustomScanIncludeArchives;
                Loadable<ScanStoredSwitches>.Instance.CustomScanIsShallowScan = CustomScanIsShallowScan;

                Loadable<ScanStoredSwitches>.SaveInstance();
            }, 500, false);
        }

        /// <summary>
        /// Reports admin status through the exit code, 0 for admin and 1 otherwise. The method
        /// returns normally only when the switch is absent.
        /// </summary>
        public static void CheckForAdmin()
        {
            if (!IsAdminCheck)
            {
                return;
            }

            if (Security.IsAdmin())
            {
                Environment.Exit(0);
            }

            Environment.Exit(1);
        }

        /// <summary>
        /// If the running-app wait fails, this asks the other GUI to show itself and renew, then
        /// exits. Otherwise it raises the renew event and this process keeps running.
        /// </summary>
        public static void CheckForWSCRenewal()
        {
            if (!WSCRenew)
            {
                return;
            }

            try
            {
                // if gui is running, show it and inform it of wsc renew
                if (!Mutexes.AppRunning.SafeWaitOne(0, false))
                {
                    Mutexes.ShowApp.Set();
                    Mutexes.WSCRenew.Set();
                    Environment.Exit(0);
                }

                // Reached when the non-blocking wait succeeded, so the renew event is still raised
                // before startup continues.
                Mutexes.WSCRenew.Set();
            }
            catch (Exception ex)
            {
                Log.Exception(ex, StringEx._9NU());
            }
        }


        /// <summary>
        /// First raises the requested WSC events. Then, if the running-app wait fails, it forwards
        /// this launch's requests through events and exits.
        /// </summary>
        public void CheckForRunningApp()
        {
            try
            {
                // The WSC events are raised whether or not the wait in the second phase succeeds.
                if (WSCUpdate)
                {
                    Mutexes.WSCUpdate.Set();
                }

                if (WSCEnable)
                {
                    Mutexes.WSCEnable.Set();
                }

                // Disabling also requires the current process to be admin.
                if (WSCDisable && Security.IsAdmin())
                {
                    Mutexes.WSCDisable.Set();
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, StringEx._9NU());
            }

            try
            {
                // When the wait succeeds, none of the forwarding below runs and the method returns
                // to let startup continue.
                if (!Mutexes.AppRunning.SafeWaitOne(0, false))
                {
                    if (GenerateTroubleShootingData)
                    {
                        // This call always ends the process, so with the troubleshooting switch
                        // the later forwarding steps never run.
                        GenerateTroubleShootingDataUnderGui();
                    }

                    if (CustomScanRunAtStartUp)
                    {
                        try
                        {
                            // The scan lists were already saved by the constructor, so this event
                            // only signals.
                            Mutexes.CustomScan.Set();
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(ex, StringEx._9NU());
                        }
                    }

                    if (IsBrowserProtocolWebShieldWhitelist)
                    {
                        // Assigned and saved again before signalling, so the value is stored
                        // before the WebShieldWhitelist event is set.
                        Loadable<WebshieldStoredSwitches>.Instance.WebShieldWhitelisted = WebShieldWhitelisted;
                        try
                        {
                            Loadable<WebshieldStoredSwitches>.SaveInstance();
                            Mutexes.WebShieldWhitelist.Set();
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(ex, StringEx._9qe());
                        }
                    }

                    // The net effect is that ShowApp is set only when the launch is not hidden and
                    // no custom scan was requested. Example: a visible launch carrying scan files
                    // shows nothing.
                    if (!IsHidden || CustomScanRunAtStartUp)
                    {
                        try
                        {
                            if (!CustomScanRunAtStartUp)
                            {
                                Mutexes.ShowApp.Set();
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(ex, StringEx._9NU());
                        }
                    }

                    Log.Info(StringEx._9QF());
                    // After forwarding, this launch ends with exit code 0.
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // Failures in forwarding are logged and the method returns, so this process
                // continues starting instead of exiting.
                Log.Exception(ex, StringEx._9NU());
            }
        }

        /// <summary>
        /// Writes a troubleshooting archive and ends the process.
        /// </summary>
        private void GenerateTroubleShootingDataUnderGui()
        {
            // Without admin rights it prints a localized error and exits with -2 before any data
            // is gathered.
            if (!UserEnvironment.PerformAdminCheck(StringEx._9qf()))
            {
                Console.Error.WriteLine(L._(StringEx._9qG()));
                Environment.Exit(-2);
            }

            string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The archive is placed on the user's Desktop and named from the brand name, a fixed
            // piece, the current UTC Unix timestamp and a fixed suffix, so the name changes
            // between runs.
            string destinationPath = Path.Combine(dataPath, $"{Loadable<Config>.Instance.BrandName}{StringEx._9oU()}{DateTime.UtcNow.ToUnixTimestamp()}{StringEx._9qg()}");
            bool result = TroubleshootingData.Generate(false
                , new Ipc.Protos.SSApp.GenerateLogFilesRequest
                {
                    ZipDestination =  destinationPath,
                    GuiProcessUpTime = GenerateTroubleShootingDataGuiUptime
                }, null);
            
            // Explorer is opened at the archive only when generation succeeded and the highlight
            // switch was given.
            if (result && GenerateTroubleShootingDataHighlight)
            {
                PathHelper.ShowItemsInExplorer(destinationPath);
            }

            // Exit code 0 means the archive was generated and -1 means generation failed.
            Environment.Exit(result ? 0 : -1);
        }
    }
}
