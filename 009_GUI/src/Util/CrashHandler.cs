/*
 * Reports an unhandled exception to Raygun and then ends the process. HandleCrash takes the
 * arguments of an UnhandledExceptionEventHandler. It logs the exception, then builds a Raygun
 * client tagged with the app version and attaches a user identity taken from the current account.
 * It also attaches a dictionary of machine, runtime and licence details, sends the report and
 * exits. The gathering steps sit in try/catch blocks so that a failing lookup does not stop the
 * report from being sent.
 */
using System;
using System.Collections.Generic;
using Mindscape.Raygun4Net.AspNetCore;
using Utilizr.Win.Info;
using Brand;
using SecurityService.Configuration.LocalDisk;
using System.Runtime.InteropServices;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;

namespace GUI.Util;

internal static class CrashHandler
{
    public static void HandleCrash(object sender, UnhandledExceptionEventArgs e)
    {
        // ExceptionObject is typed as object and may hold something that is not an Exception; in
        // that case nothing is logged or sent and the method returns without calling Exit.
        Exception? ex = e.ExceptionObject as Exception;

        if (ex == null)
            return;

        try
        {
            // The logging call is guarded so that a failing logger cannot prevent the Raygun
            // report below.
            Log.Exception("##GUI CRASHED", ex);
        }
        catch { }

        RaygunClient client = new RaygunClient("RAYGUN_API_KEY_PLACEHOLDER");
        // The version is the app version followed directly by the GUI version, with no separator
        // between them.
        client.ApplicationVersion = SSAppVersion.VERSION_STRING + AppStrings.GUIVersion;

        Dictionary<string, object> customData = new Dictionary<string, object>();

        Ipc.Protos.SSApp.Account? account = null;
        try
        {
            // If reading the account throws, account stays null and every account-based value
            // below falls back to a default.
            account = ServiceState.Account;
        }
        catch { }

        try
        {
            // With a null account the identity is anonymous, the email is unknown@localhost and
            // the full name is empty, but the UUID is still taken from the hardware ID call.
            client.UserInfo = new Mindscape.Raygun4Net.RaygunIdentifierMessage(account?.Email ?? "unknown@localhost") { IsAnonymous = account?.IsAnonymousEmailAccount ?? true, FullName = account?.FullName ?? "", UUID = HardwareInfo.GenerateUniqueHardwareID() };
        } 
        catch { }

        // If any field in this block throws, the outer catch skips the fields after it, and the
        // entries already added are still sent.
        try
        {
            customData["plan_name"] = account?.PlanName ?? "ServiceState.Account was null";
            // The expiry is converted as UTC and stored as text in the current culture's date
            // format.
            customData["license_expiry"] = account == null ? "ServiceState.Account was null" : account.Expires.ToDateTime(DateTimeKind.Utc).ToString() ?? "";
            customData["os_version"] = Environment.OSVersion.ToString();
            customData["os_version_human"] = WinPlatform.OSVersionHuman;
            customData["system_type"] = Platform.Is64BitOS ? "x64" : "x86";
            customData["culture"] = System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
            customData["brand"] = Loadable<Config>.Instance.BrandName;
            customData["dotnet_frameworks"] = string.Join(", ", WinPlatform.DotNetFrameworksInstalled);
            customData["clr_version"] = Environment.Version.ToString();
            customData["runtime_type_str"] = RuntimeInformation.FrameworkDescription;
            customData["process_args"] = string.Join(Environment.NewLine, Environment.GetCommandLineArgs() ?? Array.Empty<string>());
            customData["antivirus_detected"] = AntivirusLibrary.ConflictingAntivirusCheck.GetInstalledKnownAVs(true);
            customData["total_processor_count"] = Environment.ProcessorCount;
            // Dividing the bytes by 1024 three times gives GiB, rounded to a whole number:
            // 17,179,869,184 bytes gives 16. The key is "GetInstalledRamBytes_GB".
            customData[nameof(HardwareInfo.GetInstalledRamBytes) + "_GB"] = Math.Round((double)HardwareInfo.GetInstalledRamBytes() / 1024 / 1024 / 1024);

            try
            {
                // Process uptime formatted as days.hours:minutes:seconds, so 1 day 2 h 3 m 4 s
                // becomes 01.02:03:04.
                customData["gui_runtime"] = (DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).ToString(@"dd\.hh\:mm\:ss");
            }
            catch
            {
            }

            try
            {
                // TickCount64 counts milliseconds since the system started, so this is machine
                // uptime in the same format.
                customData["system_runtime"] = TimeSpan.FromMilliseconds(Environment.TickCount64).ToString(@"dd\.hh\:mm\:ss");
            }
            catch
            {
            }

            try
            {
                customData["IsMsStoreApp"] = Loadable<InstallOptions>.Instance.IsMsStoreApp;
            }
            catch { }
        }
        catch { }

        try
        {
            client.Send(ex, null, customData);
        }
        catch { }

        // Terminates the process with exit code 0 once the send attempt has returned or failed.
        Environment.Exit(0);
    }
}
