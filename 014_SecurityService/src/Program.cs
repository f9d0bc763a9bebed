/*
 * Serves as both the Windows service executable and its own installer. Command-line switches pick
 * one mode, which also names the log file. The modes are install, uninstall, post-update relaunch,
 * an in-process service runner, killswitch disengagement, or, with no switch, handing the process
 * to the Service Control Manager. Install first runs an uninstall pass and returns that pass's
 * exit code, or 0 if the pass threw. Uninstall signals the running service through ServiceMutex
 * events, waits for it to stop and deletes it with sc.exe. It then removes the antivirus and,
 * unless called for an install, tears down drivers, filters, context menus and per-user data. Most
 * steps catch and log their own exceptions so later steps still run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AntivirusLibrary;
using AntivirusLibrary.Legacy;
using AntivirusLibrary.Util;
using AppMetricSdk;
using Brand;
using metric_geezer;
using Microsoft.Win32;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Services;
using SecurityService.Services.Vpn;
using SecurityService.Update;
using SecurityService.Util;
using Utilizr;
using Utilizr.Async;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Vpn;
using Utilizr.Win.Extensions;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Info;
using Utilizr.Win.Util;
using Utilizr.Win32;
using vpn.wrapper;

namespace SecurityService
{
	public static class Program
	{
		/// <summary>
		/// Base name of the log file in SetupLogging when none of the RunService,
		/// RelaunchPostUpdate, install, uninstall or killswitch switches is set.
		/// </summary>
		public static string MainServiceLogName = "MainService"; //SecurityService is too much like SecurityServiceImpl and confusing to users. Use something different on disk and in the UI

		public static void Main(string[] args)
		{
			// The AppInfo settings are assigned before SetupLogging because it reads
			// AppInfo.LogDirectory.
			TestDiscoverabilityHack.Prevent();
			AppInfo.DirectoryRoot = AppInfoRoot.CommonApplicationData;
			AppInfo.AppName = Loadable<Brand.Config>.Instance.BrandName;
			var switches = Switches.Instance;
			SetupLogging(switches);
			Log.Info("Program.Main", "arguments: {0}", string.Join(" ", args));

			// Only the first matching switch in this chain runs, so install wins over uninstall,
			// uninstall over relaunch, and so on.
			if (switches.PerformInstall)
			{
				int exitCode = PerformInstallCommand();
				Log.Info($"Exiting with code {exitCode}"); //rough logging to make sure its done after all logs are done
				// Environment.Exit hands the code back to whatever launched the installer; if
				// Install threw, the exception propagates out of Main and this line is never
				// reached.
				Environment.Exit(exitCode);
			}
			else if (switches.PerformUninstall)
			{
				// .Result blocks synchronously on the async uninstall because Main itself is not
				// async.
				var exitCode = Uninstall(switches.PerformUninstallForInstall, switches.KeepPreferencesOnUninstall).Result;
				Log.Info($"Exiting with code {exitCode}. PerformUninstallForInstall: {switches.PerformUninstallForInstall}"); //rough logging to make sure its done after all logs are done
				Environment.Exit(exitCode);
			}
			else if (switches.RelaunchPostUpdate)
			{
				RelaunchPostUpdate();
			}
			else if (switches.RunService)
			{
				SecurityService.ValidatePermissions();
				SecurityServiceImpl.RunService(args);
			}
			else if (switches.DisableKillswitch)
			{
				DisableKillswitch();
			}
			else
			{
				Log.Info("Program.Main", "service.start", []);
				try
				{
					// The no-switch path, reached when the SCM starts the binary registered by
					// ScCreate without arguments.
					ServiceBase.Run(new SecurityService());
				}
				catch (Exception ex)
				{
					Log.Exception("Program.Main", ex);
				}
			}
		}

		private static void SetupLogging(Switches switches)
		{
			string logName = MainServiceLogName;
			// Later checks override earlier ones, unlike the branch order in Main. For example,
			// RunService with PerformInstall logs to "InstallUninstall".
			if (switches.RunService)
			{
				logName = "ServiceRunner";
			}
			if (switches.RelaunchPostUpdate)
			{
				logName = "RelaunchPostUpdate";
			}
			if (switches.PerformInstall || switches.PerformUninstall || switches.DisableKillswitch)
			{
				logName = "InstallUninstall";
			}

			// Logging is configured before the legacy sweep so each deletion below can itself be
			// logged.
			Log.BasicConfigure(Path.Combine(AppInfo.LogDirectory, logName), "default", null, LoggingLevel.INFO, true);
			try
			{
				//Remove known but unwanted legacy logs
				string logRegex = @"^ServiceRunner_(\d.)\.\d+\.\d+\.\d+(\.\d+)?\.log$";
				// The wildcard is only a prefilter; the regex decides.
				// "ServiceRunner_10.2.3.4.log" matches and is deleted, while "ServiceRunner.log"
				// does not match.
				IEnumerable<string> files = Directory.EnumerateFiles(AppInfo.LogDirectory, "ServiceRunner*.log");
				foreach (string filePath in files)
				{
					if (Regex.IsMatch(Path.GetFileName(filePath), logRegex))
					{
						File.Delete(filePath);
						Log.Info("Program.SetupLogging", "Deleted legacy log file [" + filePath + "]");
					}
				}
			}
			catch (Exception ex)
			{
				Log.Exception("Program.SetupLogging", ex);
			}
		}

		private static int PerformInstallCommand()
		{
			Log.Info("Program.Install", "entry");

			// Stays 0 if the uninstall pass throws, so a failed pre-install uninstall still
			// reports 0.
			int uninstallCliExitCode = 0;
			try
			{
				Log.Info("Program.Install", "triggering uninstall");
				uninstallCliExitCode = Uninstall(forInstall: true).Result;
				Log.Info("Program.Install", "completed uninstall");
			}
			catch (Exception ex)
			{
				Log.Exception("Program.Install", ex);
			}

			try
			{
				Log.Info("Program.Install", "triggering install");
				Install();
				Log.Info("Program.Install", "completed install");
			}
			catch (Exception ex)
			{
				Log.Exception("Program.Install", ex);
				Console.WriteLine(ex);
				// Rethrown after printing so the install failure reaches the console and
				// terminates Main abnormally.
				throw;
			}

			return uninstallCliExitCode;
		}

		private static void Install()
		{
			string mainServiceName = "SecurityService";
			if (!ServiceUtil.IsInstalled(mainServiceName))
			{
				Log.Info("Program.Install", "main service not installed. installing");
				InstallMainService();
			}
			else
			{
				Log.Info("Program.Install", "main service is already installed");
			}

			// Runs whether the service was just created or already existed, so an existing install
			// also gets its ACL reapplied.
			SetServiceACL(mainServiceName);

		}

		private static void InstallMainService()
		{
			// Registers this same executable as the service binary; started by the SCM with no
			// switches, it reaches ServiceBase.Run in Main.
			string path = Environment.ProcessPath;
			path = Path.GetFullPath(path);
			ShellResult r = ScCreate("SecurityService", path, "Security Service");
			Log.Info("Program.Install", "sc create result:\noutput:" + r.Output + "\nerror output: " + r.ErrorOutput + "\nexit code: " + r.ExitCode);
			// The description is set only when sc create exited with 0.
			if (r.ExitCode == 0)
			{
				r = ScSetDescription("SecurityService", "Background service for the security features");
				Log.Info("Program.Install", "sc setdescription result:\noutput:" + r.Output + "\nerror output: " + r.ErrorOutput + "\nexit code: " + r.ExitCode);
			}
		}

		private static async Task<int> Uninstall(bool forInstall = false, bool keepPreferencesOnDisk = false)
		{
			int exitCode = await UninstallMainService(forInstall, keepPreferencesOnDisk);

			if (forInstall) //don't want to do this on install/update obvs
			{
				return exitCode;
			}

			// The ProtectedServices registry entries are removed only on a real uninstall, not
			// during the uninstall pass that precedes an install.
			RemoveProtectedServiceRegKey();
			return exitCode;
		}

		private static void RemoveProtectedServiceRegKey()
		{
			TryRemoveRegKey(@"SOFTWARE\SecurityService\ProtectedServices", "ProtectedService");
			TryRemoveRegKey(@"SOFTWARE\SecurityService\ProtectedServices", "SecurityService");
		}

		/// <summary>
		/// Tries the default registry view first, then the 64-bit and 32-bit views explicitly, each
		/// in its own try. A missing key in one view is logged and does not stop the others.
		/// </summary>
		private static void TryRemoveRegKey(string keyParent, string keyName)
		{
			Log.Info("Removing registry key " + keyName + " if present");
			try
			{
				Registry.LocalMachine.DeleteSubKeyTree(keyParent + "\\" + keyName);
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}

			foreach (RegistryView view in new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 })
			{
				try
				{
					using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
					{
						using (RegistryKey parentKey = baseKey.OpenSubKey(keyParent, true))
						{
							// OpenSubKey returns null when the parent key is absent in this view,
							// and the ?. then skips the delete.
							parentKey?.DeleteSubKeyTree(keyName);
						}
					}
				}
				catch (Exception ex)
				{
					Log.Exception(ex);
				}
			}
		}

		/// <summary>
		/// Returns the antivirus uninstall exit code: 0 when no persistent installer exists, -1
		/// when that step threw, otherwise the CLI's code. Service removal failures are logged but
		/// never change the result.
		/// </summary>
		private static async Task<int> UninstallMainService(bool forInstall = false, bool keepPreferencesOnDisk = false)
		{
			try
			{
				new BrowserExtensionInstaller().RemoveRegistryKeysForUninstall();
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}

			//tell the service to stop itself. We are in an unprivileged user at this point (not LocalSystem), so cant really stop it ourselves any other way
			try
			{
				ServiceMutex.Uninstaller.Reset();
			}
			catch (Exception ex)
			{
				Log.Exception("Program.Uninstall", ex);
			}

			if (ServiceUtil.IsInstalled("SecurityService"))
			{
				//since we are driving a watchdog around, we need to leave it 1 sec
				try
				{
					ServiceMutex.UnprotectService.Set();
				}
				catch (Exception ex)
				{
					Log.Exception("Program.Uninstall", ex);
				}

				Sleeper.Sleep(1000);

				try
				{
					ServiceMutex.ShutdownService.Set();
				}
				catch (Exception ex)
				{
					Log.Exception("Program.Uninstall", ex);
				}


				//block until it stops
				try
				{
					using ServiceController c = new ServiceController("SecurityService");
					// After 60 seconds WaitForStatus throws; the exception is logged and sc delete
					// is still attempted on a service that may be running.
					c.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
				}
				catch (Exception ex)
				{
					Log.Exception("Program.Uninstall", ex);
				}

				//remove the service
				try
				{
					ShellResult r = ScDelete("SecurityService");
					Log.Info("Program.Uninstall", "sc delete result:\noutput:" + r.Output + "\nerror output: " + r.ErrorOutput + "\nexit code: " + r.ExitCode);
				}
				catch (Exception ex)
				{
					Log.Exception(ex);
				}
			}

			try
			{
				// Runs whether or not the main service was installed.
				await vpn.wrapper.SDKFactory.GetSDK(PangoVpnServiceProvider.Config).UninstallThirdPartyServices();
			}
			catch (Exception ex)
			{
				Log.Exception("Program.UninstallMainService", ex);
			}

			//uninstall the av
			bool? doDeleteFolder = null;
			int avUninstallExitCode = 0;
			try
			{
				if (File.Exists(QualeRaHelper.PersistentInstallerPath))
				{
					Log.Info("Program.UninstallMainService", "Uninstalling Antivirus via CLI");
					avUninstallExitCode = QualeRaHelper.UninstallCli(keepPreferencesOnDisk, false, out doDeleteFolder);

					if (QualeRaHelper.IsSuccessExitCode(avUninstallExitCode))
					{
						// Only logs here; the false value takes effect further down by skipping
						// per-user data cleanup.
						if (doDeleteFolder == false)
						{
							Log.Warning("Program.UninstallMainService", "Did not delete main av folder. Will stop here");
						}
					}
				}
				else
				{
					Log.Info("Program.UninstallMainService", "PersistentInstallerPath not found, skipping av uninstall");
				}
			}
			catch (Exception ex)
			{
				Log.Exception("Program.UninstallMainService", ex, "QualeRaHelper.Uninstall");
				avUninstallExitCode = -1;
			}

			//Must hold anything which should be removed for a reinstall above here. Uninstall() shouldn't return until this point. Below is cleanup if and where we can
			//Must hold anything which should stay after uninstall form a reinstall below here.

			if (forInstall)
			{
				// On the install path the method stops here, so killswitch, drivers, filters,
				// context menus and user data are left in place.
				return avUninstallExitCode;
			}

			DisableKillswitch();

			try
			{
				ElamSetup.UninstallElamDriver();
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}

			ContextMenuHelper.RemoveContextMenus();

			try
			{
				WebshieldFilterUninstaller.Uninstall();
				SavapiUninstaller.UninstallOADriver(out _);
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}

			// Only an explicit false from the AV CLI keeps user folders; null or true allows
			// deletion unless preferences are being kept.
			if (doDeleteFolder != false)
			{
				if (!keepPreferencesOnDisk)
				{
					CleanupLocalAppDataForAllUsers();
				}
			}

			Log.Info("Program.UninstallMainService", $"Securityservice exit code: {avUninstallExitCode}");

			return avUninstallExitCode;
		}

		/// <summary>
		/// Walks every SID under ProfileList and deletes AppData\Local\&lt;BrandName&gt; for each
		/// profile. If UserProfile is C:\Users\someone, root becomes C:\Users, and profiles outside
		/// it, such as C:\Windows\system32\config\systemprofile, are skipped.
		/// </summary>
		private static void CleanupLocalAppDataForAllUsers() //At this point, the only thing we intend to remove is what we know to exist
		{
			try
			{
				using (RegistryKey k = RegistryHelper.GetKeyFromPath(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList", false))
				{
					if (k != null)
					{
						string root = PathHelper.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).TrimEnd(Path.DirectorySeparatorChar));
						foreach (string sidKey in k.GetSubKeyNames())
						{
							try
							{
								using (RegistryKey prof = k.OpenSubKey(sidKey))
								{
									// ProfileImagePath may contain variables such as
									// %SystemDrive%, so it is expanded before the path checks.
									string adFilePath = prof?.GetValue("ProfileImagePath") as string;
									if (!string.IsNullOrEmpty(adFilePath))
									{
										adFilePath = Environment.ExpandEnvironmentVariables(adFilePath);
										//Further path validation via reg
										if (!Path.IsPathFullyQualified(adFilePath) || !adFilePath.StartsWith(root, StringComparison.OrdinalIgnoreCase)) continue;

										string fp = Path.Combine(adFilePath, "AppData", "Local", Loadable<Brand.Config>.Instance.BrandName);
										if (Directory.Exists(fp))
										{
											//Just check this isn't a sym to be sure, avoid deleting user owned files
											FileAttributes attr = File.GetAttributes(fp);
											// A reparse point (symlink or junction) is skipped so
											// Directory.Delete does not recurse into its target.
											if (attr.HasFlag(FileAttributes.ReparsePoint)) continue;

											Directory.Delete(fp, true);
										}
									}
								}
							}
							catch (Exception ex)
							{
								// A failure for one profile is logged and the loop moves on to the
								// next SID.
								Log.Exception(ex);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}

		private static void DisableKillswitch()
		{
			try
			{
				new Killswitch(Loadable<Brand.Config>.Instance.BrandDisplayName).Disengage();
			}
			catch (Exception ex)
			{
				Log.Exception("Program.DisableKillswitch", ex);
			}
		}

		#region Service Control Manager Helpers

		private static ShellResult ScSetDescription(string name, string description)
		{
			Log.Info("Program.Install", "entry. " + description);
			return Shell.Exec("sc.exe", "description", name, description);
		}

		private static ShellResult ScCreate(string name, string binPath, string displayName)
		{
			// InstallOptions.DelayStartupGui selects "delayed-auto" start instead of "auto".
			string delayOrAuto = Loadable<InstallOptions>.Instance.DelayStartupGui ? "delayed-auto" : "auto";
			Log.Info("Program.Install", $"entry. sc create {name} start= {delayOrAuto} binPath= {binPath} DISPLAYNAME= {displayName} type= own obj= LocalSystem");
			// Each sc.exe token, including "start=" and its value, is passed as a separate
			// argument.
			return Shell.Exec("sc.exe", "create", name, "start=", delayOrAuto, "binPath=", binPath, "DisplayName=", displayName, "type=", "own", "obj=", "LocalSystem");
		}

		private static ShellResult ScDelete(string name)
		{
			return Shell.Exec("sc.exe", "delete", name);
		}

		#endregion

		#region API

		/// <summary>
		/// Sets the acl of the service with the given name to allow authenticated users
		/// </summary>
		private static void SetServiceACL(string serviceName)
		{
			// Grants authenticated users access to the service through smdac.exe in the app's
			// Scavenge subfolder.
			string smdacExe = Path.Combine(Path.Combine(AppInfo.AppDirectory, "Scavenge"), "smdac.exe");
			Shell.Exec(smdacExe, "service", serviceName, "authenticated users");
		}

		/// <summary>
		/// The steps run in a fixed order, each in its own try: wait for other instances of this
		/// executable, kill GUI processes, launch msiexec, then the V7Migration steps. A failure in
		/// one step never stops the later ones.
		/// </summary>
		private static void RelaunchPostUpdate()
		{
			bool gotException = false;
			Log.Info("Program.RelaunchPostUpdate", "Entry");

			//kill any running processes first
			try
			{
				Process currProc = Process.GetCurrentProcess();
				// Excludes the current PID so the process never waits on itself.
				foreach (Process p in Process.GetProcessesByName(currProc.ProcessName).Where(p => p.Id != currProc.Id))
				{
					Log.Info("Program.RelaunchPostUpdate", $"Startup killing PID {p.Id}");
					try
					{
						p.SafeWaitForExit();
					}
					catch (Win32Exception ex)
					{
						if (ex.NativeErrorCode != 0x57)	// 0x57 can occur if process doesn't exist by the time you call 'WaitForExit'
						{
							gotException = true;
							Log.Exception(ex);
						}
					}
					catch (Exception ex)
					{
						Log.Exception(ex);
						gotException = true;
					}
					Log.Info("Program.RelaunchPostUpdate", $"Startup killing PID {p.Id} complete");
				}
			}
			catch (Exception ex)
			{
				Log.Exception("Program.RelaunchPostUpdate", ex);
				gotException = true;
			}

			if (gotException)
			{
				Log.Info("Program.RelaunchPostUpdate", "Waiting to launch due to error");
				// Any failure while waiting on other instances adds a 30-second pause before the
				// relaunch continues.
				Sleeper.Sleep(30 * 1000);
			}

			Log.Info("Program.RelaunchPostUpdate", "Killing remaining app exe's");
			try
			{
				string appPath = Path.Combine(AppInfo.AppDirectory, Brand.Config.GuiExecutableName);
				KillUntil(appPath);
				// Kills GUI processes at both the app path and its x86-converted counterpart.
				KillUntil(V6AppUpdater.ConvertX64ToX86Path(appPath));
			}
			catch (Exception ex)
			{
				Log.Exception("Program.RelaunchPostUpdate", ex);
			}

			Log.Info("Program.RelaunchPostUpdate", "Restarting app");
			try
			{
				// With both flags set this becomes "--args -v7update -userinitiated -v7migration".
				string arg = "-v7update";
				if (Switches.Instance.RelaunchPostUpdateUserInitiated)
				{
					arg += " -userinitiated";
				}
				if (Switches.Instance.V7Migration)
				{
					arg += " -v7migration";
				}
				string argString = "--args " + arg;
				Log.Info("Program.RelaunchPostUpdate", "SwitchParseString: [" + argString + "]");
				// Process.Start returns without waiting, so the next log line records the launch,
				// not msiexec's completion.
				Process.Start("msiexec.exe", "/I {PRODUCT_CODE} /quiet " + argString + " /norestart");
				Log.Info("Program.RelaunchPostUpdate", $"msiExec end: {argString}");
			}
			catch (Exception ex)
			{
				Log.Exception("Program.RelaunchPostUpdate", ex);
			}

			try
			{
				if (Switches.Instance.V7Migration)
				{
					Log.Info("Program.RelaunchPostUpdate", "Resetting service ACL");
					SetServiceACL("SecurityService");
				}
			}
			catch (Exception ex)
			{
				Log.Exception("Program.RelaunchPostUpdate", ex);
			}

			try
			{
				if (Switches.Instance.V7Migration)
				{
					Log.Info("Removing v6 dirs for migration");
					// The folder is the directory of this executable's path after
					// ConvertX64ToX86Path, deleted recursively if it exists.
					string btaFolder = Path.GetDirectoryName(V6AppUpdater.ConvertX64ToX86Path(Environment.ProcessPath));
					if (Directory.Exists(btaFolder))
					{
						Log.Info("Program.RelaunchPostUpdate", $"Removing existing folder [{btaFolder}]");
						Directory.Delete(btaFolder, true);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Exception("Program.RelaunchPostUpdate", ex, "v6 app folder removal");
			}


			try
			{
				if (Switches.Instance.V7Migration)
				{
					//We don't get the event to know when it's done uninstalling the av from its exit code if it shows the on access modal, so at this point we just need to trust that OA is out of the way
					Log.Info("Program.RelaunchPostUpdate", "Flagging AV removed for post update reinstall");
					// SaveInstance persists the flag so a later run can reinstall the AV engine.
					Loadable<QualeRaInstallState>.Instance.AvEngineRemovedForAppUpdate = true;
					Loadable<QualeRaInstallState>.SaveInstance();
				}
			}
			catch (Exception ex)
			{
				Log.Exception("Program.RelaunchPostUpdate", ex, "Flagging av for later re-install");
			}
		}

		/// <summary>
		/// Each process found for the file gets one Kill call; a failure on one is logged and the
		/// rest are still attempted.
		/// </summary>
		internal static void KillUntil(string appPath)
		{
			foreach (var proc in ProcessHelper.GetRunningProcessesForFile(appPath))
			{
				try
				{
					Log.Info("Program.RelaunchPostUpdate", "KillingUntil: " + proc.Process.ProcessName);
					proc.Process.Kill();
				}
				catch (Exception ex)
				{
					Log.Exception("Program.RelaunchPostUpdate", ex);
				}
			}
		}

		#endregion
		/// <summary>
		/// Each member has an explicit value, so reordering members does not change the numbers.
		/// </summary>
		public enum ServiceExitCodes
		{
			Default = 0,
			InvalidCertificate = 1,
			ParentNotFound = 2,
			ServiceStoppingForUninstall = 3,
			ParentNotFoundFailSafe = 4,
		}
	}
}
