/*
 * Runs application uninstallers one by one and decides whether each removal worked. Uninstall
 * turns the item's executable and arguments into a quoted command line, launches it through
 * AppLauncher as the user with a request for admin rights, and waits for it to end. If the launch
 * reports success, it polls the item's uninstall registry key for up to 60 seconds. The item
 * counts as removed only if that key is judged gone. RunToUninstall wraps this with a Starting
 * callback before each item and a Removed or Failed callback after it.
 */
using Ipc.Protos.Applications;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Utilizr.Win.Util;
using Utilizr.Logging;
using Utilizr.Async;
using SecurityService.Util;

namespace SecurityService.Services.ApplicationUninstaller
{
    public static class UninstallerHelper
    {
        /// <summary>
        /// Win32 call that gets the primary access token of the user logged on to the given
        /// session.
        /// </summary>
        [DllImport("wtsapi32.dll", EntryPoint = "WTSQueryUserToken")]
        private static extern bool WTSQueryUserToken(UInt32 SessionId, out IntPtr Token);

        public static string LogCat => nameof(UninstallerHelper);

        /// <summary>
        /// Items run one at a time. Each gets a Starting update before its uninstall and a Removed
        /// or Failed update after.
        /// </summary>
        public static void RunToUninstall(List<UninstallInfo> items, string userSid, OnScannerUpdateDelegate updateDelegate)
        {
			foreach (var item in items)
            {
                updateDelegate.Invoke(UninstallProgressState.Starting, item);

				bool res = Uninstall(item);

				updateDelegate.Invoke(res ? UninstallProgressState.Removed : UninstallProgressState.Failed, item);
			}
        }

		public static bool Uninstall(UninstallInfo item)
		{
            bool threw = false;
			bool initialUninstallRes = false;
            bool removedFromSystem = false;
			var exe = item.TargetExe;
			var args = item.TargetArgs;
			ManualResetEvent processCaptureSync = null;

			try
			{
                var started = DateTime.UtcNow;

				processCaptureSync = new ManualResetEvent(false);

                // Blocks until the launched process ends. An invalid executable path makes
                // BuildCommandLine throw, which lands in the catch below and yields false.
                initialUninstallRes = StartProcessAsUserAndWait(BuildCommandLine(item.TargetExe, item.TargetArgs), true);

                var duration = DateTime.UtcNow - started;

				Log.Info(LogCat, "StartProcessAndWait completed in {0:0.00} seconds -> {1}, success: {2}", duration.TotalSeconds, item.UninstallString, initialUninstallRes);

                // check if the registry key is removed (for some reason the native uninstaller probably doesnt do this after uninstall/update)
                // this can also have the result that when your date scanning app is started up, it detects an app that partially exists and wont un/install it
                // so lets ensure it is removed before continuing
                removedFromSystem = initialUninstallRes && !DoesRegistryKeyExistAndWait(item, item.UserSid, 60);

                Log.Info(LogCat, "RemoveAppFromSystem UninstallDirectly -> {0} , succeeded to uninstall: {1} , removed from system: {2}", item.UninstallString, initialUninstallRes, removedFromSystem);
			}
			catch (Exception ex)
			{
                threw = true;
				try
				{
				    Log.Exception(LogCat, ex, "Run uninstall for {0} failed. Fields, exe: {1}, args: {2},  userSid: {3}", item.UninstallString, exe, args, item.UserSid);
					
                    processCaptureSync?.Set();
				}
				catch (Exception)
				{
				}

				// Any exception ends here with false, so RunToUninstall reports Failed for the
				// item.
				return false;
			}

			bool res = removedFromSystem && !threw;

			// for uninstaller showing cancelled etc.
			if (!initialUninstallRes && removedFromSystem && !threw)
			{
			    Log.Warning(LogCat, "Uninstall considered as succeeded, but the app reported it didnt properly uninstall. Exe: {exe}, args: {args}", exe, args);
            }

			return res;
		}

        private static string BuildCommandLine(string targetExe, string targetArgs)
        {
            // Surrounding whitespace and then all leading and trailing quotes are removed, so an
            // already quoted path is accepted. A quote, CR, LF or NUL left inside the path is
            // rejected. For example, a path of "C:\Tools\remove.exe" with padding and args /S
            // becomes "C:\Tools\remove.exe" /S.
            var exePath = (targetExe ?? string.Empty).Trim().Trim('"');
            if (exePath.Length == 0 || exePath.IndexOfAny(new[] { '"', '\r', '\n', '\0' }) >= 0)
            {
                throw new ArgumentException("Invalid uninstall executable path.", nameof(targetExe));
            }

            var commandLine = "\"" + exePath + "\"";
            if (!string.IsNullOrWhiteSpace(targetArgs))
            {
                // Arguments are appended as given, with no quoting or escaping.
                commandLine += " " + targetArgs;
            }
            return commandLine;
        }

        private static bool DoesRegistryKeyExistAndWait(UninstallInfo item, string userSID, int secondsTimeout = 120)
        {
			// Packaged apps have no key to watch and count as gone at once.
			if (item.IsPackagedApp)
			{
				return false;
			}

            var maxWaitUntil = DateTime.UtcNow.AddSeconds(secondsTimeout);
            var exists = true;

            while (exists)
            {
                // The deadline is checked before each five second sleep, so a 60 second timeout
                // allows about a dozen polls before returning true.
                if (DateTime.UtcNow > maxWaitUntil)
                {
				    Log.Info(LogCat, "Items reg key for app uninstall still present after time we're waiting for to deem it uninstalled. -> {0} ({1}) key: {2}", item.UserSid, item.UninstallString, item.RegistryPath);
                    return exists;
                }

                try
                {
				    Sleeper.Sleep(5 * 1000);
                    
                    var regToCheck = RegistryHelper.GetKeyFromPath(item.RegistryPath, item.Use32BitRegView, userSID, false);
				    // A missing key means the app is gone.
				    if (regToCheck == null)
				    {
				    	exists = false;
				    	break;
				    }

                    // A key that still exists counts as present only while it holds a value named
                    // by SystemKeys.HasChangesToCommittedProject, compared case-insensitively.
                    // Without that value, the loop ends and the app counts as removed.
                    exists = regToCheck.GetValueNames().Any(p => SystemKeys.HasChangesToCommittedProject.Equals(p, StringComparison.OrdinalIgnoreCase));
				    if (!exists)
				    {
				    	break;
				    }
                }
                catch (Exception ex)
                {
                    // A failed read is logged and leaves exists unchanged, so polling continues
                    // until the deadline.
                    Log.Exception(LogCat, ex, "");
                }
            }

            return exists;
        }


        /// <summary>
        /// Runs the command as the current user and waits for it. Any exception is logged and
        /// yields false.
        /// </summary>
        private static bool StartProcessAndWait(string cmdLine)
        {
            bool success = true;

            try
            {
                success = AppLauncher.RunAsCurrentUser(cmdLine, null, true);

                Log.Info(LogCat, $"RunAsCurrentUser executed -> {cmdLine}, success: {success}");

                return success;
            }
            catch (Exception ex)
            {
                success = false;
                Log.Exception(LogCat, ex, "");
            }

            return success;
        }

        /// <summary>
        /// Runs the command through AppLauncher.RunAsUser and waits, optionally asking for admin
        /// privileges. Any exception is logged and yields false.
        /// </summary>
        private static bool StartProcessAsUserAndWait(string cmdLine, bool tryAddAdminPrivileges = false)
        {
            bool success = true;

            try
            {
                success = AppLauncher.RunAsUser(cmdLine, null, true, tryAddAdminPrivileges);

                return success;
            }
            catch (Exception ex)
            {
                success = false;
                Log.Exception(LogCat, ex, "");
            }

            return success;
        }
    }
}
