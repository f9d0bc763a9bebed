/*
 * Sets IsPromoted to 1 on a user's notification-area icon entries whose ExecutablePath ends with
 * the GUI executable. The entries are found under TrayNotify\NotifyIconSettings for the given user
 * SID, and the GUI executable is identified by the service's folder name. Any exception is logged
 * and swallowed.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Utilizr.Logging;
using Utilizr.Win.Util;

namespace SecurityService.Util;

internal static class TrayIconHelper
{
    internal static void PromoteToTaskBar(string userSid)
    {
        try
        {
            var currentProcessPath = Environment.ProcessPath;
            // If the process path or its folder cannot be found, the method returns without
            // changing anything.
            if (string.IsNullOrEmpty(currentProcessPath))
            {
                return;
            }

            var currentProcessFolder = Path.GetDirectoryName(currentProcessPath);
            if (string.IsNullOrEmpty(currentProcessFolder))
            {
                return;
            }

            // Only the last folder name is kept. Example: with the service at C:\Program
            // Files\App\svc.exe and a GUI named gui.exe, the suffix is APP\GUI.EXE. Upper-casing
            // both sides makes the match case-insensitive.
            var executablePath = Path.Combine(Path.GetFileName(currentProcessFolder), Brand.Config.GuiExecutableName)
                .ToUpperInvariant();
            Log.Info("PromoteToTaskBar", $"Executable to match: {executablePath}", Array.Empty<object>());

            var keyExplorer = RegistryHelper.GetKeyFromPath(@"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\TrayNotify\NotifyIconSettings", userSid, false);
            if(keyExplorer is null) 
            {
                return;
            }
            
            foreach (var subKeyname in keyExplorer.GetSubKeyNames())
            {
                // Each subkey is opened writable because IsPromoted may be written to it.
                var iconSubkey = keyExplorer.OpenSubKey(subKeyname, true);
                if (iconSubkey is not null)
                {
                    var executablePathValue = iconSubkey.GetValue("ExecutablePath") as string;
                    if (string.IsNullOrEmpty(executablePathValue) || !executablePathValue.ToUpperInvariant().EndsWith(executablePath))
                    {
                        continue;
                    }

                    // DWORD values come back as boxed ints. A missing value, or one of another
                    // kind, gives null and is treated as not promoted.
                    var isPromotedToTaskBar = iconSubkey.GetValue("IsPromoted") as int?;
                    if (isPromotedToTaskBar is not null && isPromotedToTaskBar.Value == 1)
                    {
                        // The scan stops at the first matching entry that is already promoted, and
                        // later matches are left unchanged.
                        break;
                    }

                    iconSubkey.SetValue("IsPromoted", 1, RegistryValueKind.DWord);
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are not rethrown, so the caller continues either way.
            Log.Exception("PromoteToTaskBar", ex);
        }
    }
}
