/*
 * Models one installable Windows desktop product of the suite and tracks whether its executable is
 * on disk. Installation is detected by probing the program files folder for a relative exe path
 * and, on a 64-bit OS, the x86 program files folder too. RefreshState caches the probe result in
 * IsInstalled and calls the injected state-changed callback only when that cached value flips. The
 * account and dismissed-prompt checks are handed entirely to callbacks supplied at construction,
 * and TryLaunch reuses the same probe to find the executable to start.
 */
using System;
using System.Diagnostics;
using System.IO;
using Brand;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Info;
using static GUI.Util.SuiteState;

namespace GUI.Model
{
    [DebuggerDisplay("Product={Product}, IsInstalled={IsInstalled}")]
    public class DorveNiaApp : ISuiteCompleteSetupItem
    {
        public SuiteProduct Product { get; }
        public bool IsInstalled { get; private set; }

        /// <summary>
        /// Path below a program files root; IsWinAppProductInstalled combines it with the native
        /// root and, on a 64-bit OS, the x86 root.
        /// </summary>
        private readonly string _relativeProgramFilesExePath;

        private readonly SuiteInstallStateChangedDelegate _onAppInstallStateChanged;
        private readonly SuiteIncludesProductCheckDelegate _hasProductOnAccountCheck;
        private readonly SuiteHasDismissedProductInstallDelegate _hasDismissedProductInstall;

        public string ApiAppInstallName
        {
            get
            {
                // Lowercased brand name that is passed as the app name to the state-changed
                // callback; any product other than the four desktop apps maps to an empty string.
                return Product switch
                {
                    SuiteProduct.AntivirusWinApp => Config.Instance.BrandName.ToLowerInvariant(),
                    SuiteProduct.CleanerWinApp => Config.Instance.CleanerBrandName.ToLowerInvariant(),
                    SuiteProduct.DriveWinApp => Config.Instance.DriveBrandName.ToLowerInvariant(),
                    SuiteProduct.VpnWinApp => Config.Instance.VpnBrandName.ToLowerInvariant(),
                    _ => string.Empty
                };
            }
        }

        public DorveNiaApp(
            SuiteProduct product,
            string relativeProgramFilesExePath,
            SuiteInstallStateChangedDelegate onAppInstallStateChanged,
            SuiteIncludesProductCheckDelegate hasProductOnAccountCheck,
            SuiteHasDismissedProductInstallDelegate hasDismissedProductInstall)
        {
            Product = product;
            _relativeProgramFilesExePath = relativeProgramFilesExePath;

            _onAppInstallStateChanged = onAppInstallStateChanged;
            _hasProductOnAccountCheck = hasProductOnAccountCheck;
            _hasDismissedProductInstall = hasDismissedProductInstall;
        }

        public void RefreshState()
        {
            // IsInstalled starts false, so a first refresh that finds the executable reports a
            // change to installed, while a first refresh that finds nothing stays silent.
            bool wasInstalled = IsInstalled;
            IsInstalled = IsWinAppProductInstalled(out _);
            // The callback gets null for its second and fifth arguments; only the product, the new
            // state and the install name are supplied.
            if (wasInstalled != IsInstalled)
                _onAppInstallStateChanged.Invoke(Product, null, IsInstalled, ApiAppInstallName, null);
        }

        public bool HasProductOnAccount()
        {
            return _hasProductOnAccountCheck.Invoke();
        }

        public bool HasDismissedInstallPrompt()
        {
            return _hasDismissedProductInstall.Invoke(Product);
        }

        public bool IsWinAppProductInstalled(out string startExe)
        {
            // startExe stays null on every false return, including when probing throws.
            startExe = null;
            try
            {
                string programFilesExe = Path.Combine(KnownFolders.GetProgramFiles(), _relativeProgramFilesExePath);
                // The native program files copy wins, so if both locations hold the exe the x86
                // path is never checked.
                if (File.Exists(programFilesExe))
                {
                    startExe = programFilesExe;
                    return true;
                }
                // On a 32-bit OS there is no separate x86 folder, so only the first probe runs.
                if (Platform.Is64BitOS)
                {
                    string programFilesx86Exe = Path.Combine(KnownFolders.GetProgramFilesx86(), _relativeProgramFilesExePath);
                    if (File.Exists(programFilesx86Exe))
                    {
                        startExe = programFilesx86Exe;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from folder lookup or path building is logged and then treated as
                // not installed instead of being passed up.
                Log.Exception("MSEE_IS_APP_INSTALLED", ex, $"An Exception occured while trying to see if {Product}");
            }
            return false;
        }

        public void TryLaunch()
        {
            try
            {
                // The probe runs again here instead of reading IsInstalled, so the launch follows
                // the current disk state and gets the concrete exe path. The exception thrown here
                // is caught below, so a missing app only produces a log entry and the caller sees
                // no failure.
                if (!IsWinAppProductInstalled(out var startExe))
                    throw new InvalidOperationException($"The product {Product} must be installed before it can be launched!"); //-NOLOC

                Shell.Exec(startExe);
            }
            catch (Exception ex)
            {
                Log.Exception("MSEE_IS_APP_INSTALLED", ex, $"An exception occured while launching the app {Product}");
            }
        }
    }
}
