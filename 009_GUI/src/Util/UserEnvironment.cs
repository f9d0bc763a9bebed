/*
 * Holds per-user environment data that is read once at type initialization, such as paths, the
 * user's SID and the user's name, and the SID is what the browser-history token lookup uses. It
 * also builds the folder lists for quick scans and runs an admin check by launching the GUI
 * executable with --check-admin. CanPreformRestrictionCheck gates features by account and add-on
 * state, showing an upsell or expiry window when needed, and AttemptMachineRestart forces a reboot
 * through PowerShell.
 */
using System.Runtime.CompilerServices;
using Brand;
using GUI.ViewModel;
using GUI.ViewModel.Home;
using HelperClient;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Utilizr.Logging;

using Utilizr.Win.Info;
using Utilizr.Win.Util;
using Timer=System.Timers.Timer;
using Utilizr.WPF.Extension;

namespace GUI.Util
{
    public static class UserEnvironment
    {
        public static readonly string UserWindirPath;
        public static readonly string UserTempPath;
        public static readonly string UserLocalAppData;
        public static readonly string UserHomeProfilePath;
        public static readonly string UserHomeDrive;
        public static readonly string UserDesktopPath;
        public static readonly string UserSID;
        public static readonly string Username;
        private static readonly string _logCat;

        /// <summary>
        /// This is a lazily filled cache for ScanThreadCount. The value is computed the same way
        /// each time, so recomputing it on a racing first read changes nothing.
        /// </summary>
        public static int? _scanThreadCount;
        public static int ScanThreadCount
        {
            get
            {
                if (_scanThreadCount != null)
                    return _scanThreadCount.Value;

                // Half the logical processors, clamped to the range 1 to 3. For example, 8 cores
                // give 4, which is capped to 3; 2 cores give 1; 1 core gives 0, which is raised to
                // 1.
                _scanThreadCount = Math.Min(Math.Max(1, Environment.ProcessorCount / 2), 3);
                return _scanThreadCount.Value;
            }
        }

        /// <summary>
        /// Runs once, before any member of the class is first used, so every field here is fixed
        /// for the life of the process. ExpandEnvironmentVariables leaves an undefined variable as
        /// its literal %NAME% text.
        /// </summary>
        static UserEnvironment()
        {
            _logCat = nameof(UserEnvironment);
            UserTempPath = Environment.ExpandEnvironmentVariables(@"%TEMP%");
            UserWindirPath = Environment.ExpandEnvironmentVariables(@"%WINDIR%");
            UserLocalAppData = Environment.ExpandEnvironmentVariables(@"%LocalAppData%");
            // HOMEPATH holds no drive letter, so this path is relative to a drive, and the
            // excluded-folder paths built from it carry no drive either.
            UserHomeProfilePath = Environment.ExpandEnvironmentVariables(@"%HOMEPATH%");
            UserHomeDrive = Environment.ExpandEnvironmentVariables(@"%HOMEDRIVE%");
            UserDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            UserSID = User.GetCurrentUserSIDString();
            Username = User.GetCurrentUsername();
        }

        public static List<string> QuickScanLocations()
        {
            // These entries are added without checking that they exist; only the Recent folder
            // below is checked.
            var quickScanLocations = new List<string>()
            {
                KnownFolders.SafeGetDownloadsFolder(),
                UserDesktopPath,
                Environment.GetFolderPath(Environment.SpecialFolder.Startup),
                Environment.GetFolderPath(Environment.SpecialFolder.Cookies),
                Environment.GetFolderPath(Environment.SpecialFolder.InternetCache)
            };
            string recent = RegistryHelper.GetUserExplorerShellFolder("Recent");
            if (Directory.Exists(recent))
                quickScanLocations.Add(recent);

            // Distinct uses the default case-sensitive string comparison, so paths that differ
            // only in case both stay in the list.
            quickScanLocations = quickScanLocations.Distinct().ToList();
            // The verbatim @"\\" separator is two backslash characters; the joined string is used
            // only for the log line.
            string columnsToDisplay = String.Join(@"\\", quickScanLocations.ToArray());
            Log.Info(_logCat, @"Quick Scan Locations " + columnsToDisplay);
            return quickScanLocations;

        }

        public static List<string> QuickScanExcludedFolders()
        {
            var excludedFolderList = new List<string>();

            // Each keyword below is combined with each of these roots, so the result is the cross
            // product of roots and keywords in root order. A keyword listed twice gives duplicate
            // paths, which are not removed.
            var locations = new List<string>()
            {
                Path.Combine(UserHomeProfilePath, "AppData", "Local"),
                Path.Combine(UserHomeProfilePath, "AppData", "LocalLow"),
                Path.Combine(UserHomeProfilePath, "AppData", "Roaming"),
                Path.Combine(UserHomeProfilePath, "Contacts"),
                Environment.ExpandEnvironmentVariables(@"%APPDATA%"),
                Environment.ExpandEnvironmentVariables(@"%LOCALAPPDATA%"),
            };

            var excludedFolders = new[] { "$Recycle.Bin", "MICROSOFT", "PROGRAM FILES", "PROGRAM FILES (X86)",
                "WINDOWS", "AUSLOGICS", "DRIVERDOC", "RESTORO", "ASUS_HOME_SE", "TRAVELERPRO",
                "SPYWARERENAMER", "TENBOOSTER", "TENLAUNCH", "TENTWEAK", "YAHOO", "BONJOUR",
                "MICROSOFT BING MAP APP", "DROPBOX", "ADOBE", "MOZILLA FIREFOX", "COMMON FILES",
                "NVIDIA CORPORATION", "MAIL", "COMODO", "MALWAREBYTES", "INTEL", "IMAPI", "PACKAGE CACHE",
                "ASUS SERVICE CENTER", "MESSENGER", "FRAPS",
                 "CONNECTIFY", "INTELLIBASE", "MCAFEE", "INTEL", "WATERMORK", "SKYPE", "WATERMORK", "MICROSOFT PHOTOS",
                "OPERA SOFTWARE","NEXIXSOFTWARE","IRFANTVIEW","TATOGAMES","GOOGLE","WINDOWS",
                "BITPORTER","ACCESS DATA","SOUNDBRIDGE","MICROSOFT","DANCESOFTWARE","MOVAVI","WINDOWNS SESSION MANAGER"
                ,"UNITED BROWSER","COMMON", "SERVICEPACK", "TENCENT","DUPLICATEFILEDETECTOR","SHARX5", "EX_LITENASTEP_TUNEUP_FR", "REIMAGE",
                "CYBERLINK", "PINSTALL_CASTLE" };
            foreach (var location in locations)
                excludedFolderList.AddRange(excludedFolders.Select(kw => Path.Combine(location, kw)));

            return excludedFolderList;
        }



        public static async Task<bool> PerformAdminCheckAsync(string analyticsPermissionName)
        {
            bool isAdmin = false;
            try
            {
                // Runs the blocking check on the thread pool so a UI caller isn't frozen. Any
                // exception here yields false.
                isAdmin = await Task.Run(() => PerformAdminCheck(analyticsPermissionName));
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            return isAdmin;
        }

        public static bool PerformAdminCheck(string analyticsPermissionName)
        {
            bool success = false;
            try
            {
                var parentDir = Utilizr.Info.AppInfo.AppDirectory;
                // The first metric is sent before the check. The second reports the outcome and is
                // skipped if an exception is thrown first.
                metric_geezer.MetricGeezer.Send(p => p.OnPermissionRequest("TieUpPerformEnvironmentCheck", analyticsPermissionName, "GUI"));

                // Admin rights are judged only by the GUI executable, started from the app
                // directory with --check-admin, returning exit code 0; any other code counts as
                // not admin.
                var res = Utilizr.Shell.Exec(Config.GuiExecutableName, parentDir, true, "--check-admin");
                success = res.ExitCode == 0;

                metric_geezer.MetricGeezer.Send(p => p.OnPermissionRequest(success ? "TieBeginPerformEnvironmentCheck" : "TieEnvironmentNotPerformed", analyticsPermissionName, "GUI"));
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }

            return success;
        }

        /// <summary>
        /// Check if the vm is allowed to perform the action then show the user upsell if they go to perform and they are not allowed
        /// </summary>
        public static bool CanPreformRestrictionCheck(IRestrictedViewModel vm, bool suppressUI = false)
        {
            IAddonViewModel addonVm = vm as IAddonViewModel;
            // An active, unexpired add-on grants access before any account-level check runs.
            bool hasAddon = addonVm != null && addonVm.HasAddon && !addonVm.HasAddonExpired;

            if (hasAddon)
                return true;

            // Only show the ui to the user if the action is being performed by the user interactively. card or scan
            MainWindowViewModel mainWindowViewModel = null;
            var showUI = suppressUI == false;
            if (showUI)
            {
                // The main window view model is fetched on the UI dispatcher only when UI is
                // allowed. When UI is suppressed it stays null, which is fine because every later
                // use is guarded by showUI.
                Application.Current.Dispatcher.SafeInvoke(() => mainWindowViewModel = MainWindowViewModel.Instance);
            }

            // The checks run in a fixed order: free scan trial, evaluation trial, expired paid,
            // device licence, brand upsell, then add-on state. The first branch that applies
            // decides the result.
            if (ServiceState.Account.IsFreeScanTrial)
            {
                if (vm.AllowedOnFree)
                    return true;

                if (showUI)
                    mainWindowViewModel.ShowComparisonPaywallWindow();

                return false;
            }

            if (ServiceState.Account.IsEvaluationTrial)
            {
                // An expired evaluation is checked before the live-trial rule, so AllowedOnTrial
                // never grants access once the evaluation has expired.
                if (ServiceState.Account.IsExpiredEvaluation)
                {
                    if (vm.AllowedOnExpiredTrial)
                        return true;

                    if (showUI)
                        mainWindowViewModel.ShowExpiringWindow(ExpiredWindowState.EvaluationExpired);
                    return false;
                }

                if (vm.AllowedOnTrial)
                    return true;

                if (showUI)
                    mainWindowViewModel.ShowComparisonPaywallWindow();

                return false;
            }

            if (ServiceState.Account.IsExpired && !hasAddon && !vm.AllowedOnExpiredPaid)
            {
                if (showUI)
                    mainWindowViewModel.ShowExpiringWindow(ExpiredWindowState.PaidExpired);
                return false;
            }

            if (!ServiceState.Account.IsDeviceLicenced && ServiceState.Account.IsPaid)
            {
                if (showUI)
                    mainWindowViewModel.ShowOutOfDeviceLicences(true);

                return false;
            }

            if (ServiceState.Account.IsOriginalBrandNotAntivirus && !ServiceState.Account.AntivirusUpsellActive && !ServiceState.Account.HasComplimentaryAccessForNonTelderelAccount)
            {
                // If the auto-renewal paywall cannot be shown, the error is logged and the
                // comparison paywall is shown instead; either way access is denied.
                if (showUI && !mainWindowViewModel.ShowAutoRenewalPaywallWindow())
                {
                    Log.Error(_logCat, "Failed showing auto renewal paywall");
                    mainWindowViewModel.ShowComparisonPaywallWindow();
                }

                return false;
            }

            // A view model that is not an add-on is allowed once it has passed every account-level
            // check.
            if (addonVm is null)
                return true;

            // An order placed within the last 24 hours that is not yet active shows "order
            // pending" rather than an upgrade offer.
            if (!addonVm.HasAddon && addonVm.HasOrderedAddonWithin24Hours)
            {
                if (showUI)
                    addonVm.ShowOrderPending();
                return false;
            }

            if (addonVm.HasAddon && addonVm.HasAddonExpired)
            {
                if (showUI)
                    addonVm.ShowAddonExpired();
                return false;
            }

            if (!addonVm.HasAddon)
            {
                if (showUI)
                {
                    // An in-app upgrade is offered when the account yields add-on data for this
                    // key; otherwise the generic premium upgrade is shown, tagged with the view
                    // model's origin.
                    if (ServiceState.Account.GetAddonWithInAppPurchaseChecks(addonVm.AddonKey, false) != null)
                        addonVm.ShowInAppUpgrade();
                    else
                        addonVm.ShowPremiumFeatureUpgrade(addonVm.Origin);
                }
                return false;
            }

            return true;
        }

        public static void AttemptMachineRestart()
        {
            // Restart-Computer -Force reboots without letting running programs prompt the user.
            // The result of Exec is ignored, so a failed restart goes unreported to the caller.
            Utilizr.Shell.Exec("powershell.exe", Environment.GetFolderPath(Environment.SpecialFolder.Windows), true, "-NoProfile", "-Command", "& {Restart-Computer -Force}");
        }

    }

}
