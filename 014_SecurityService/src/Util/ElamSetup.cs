/*
 * Removes the ProtectedELAM early-launch driver in three steps: the service registration, the
 * installed driver file under System32\drivers, and the backup copy whose folder is recorded in
 * the service's registry key. The source path follows the OS bitness, and the destination follows
 * the Windows directory.
 */
using System;
using System.IO;
using Brand;
using Microsoft.Win32;
using SecurityService;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Info;

namespace SecurityService.Util;

public class ElamSetup
{
    public const string SECURITY_CATALOG_FILE_NAME = "securityservice.cat";
    private const string DRIVER_FILE_NAME = "protected_elam.sys";
    private const string LOG_CAT = "elam_setup";
    private const string DRIVER_NAME = "ProtectedELAM";
    
    private static string ElamDestination
    {
        get { return Path.Combine(@"%WINDIR%".ExpandVars(), "System32", "drivers", DRIVER_FILE_NAME); }
    }

    private static string ElamSource
    {
        get
        {
            return Path.Combine(AppInfo.AppDirectory, "LocalAvHandler", Platform.Is64BitOS ? "x64" : "x86", DRIVER_FILE_NAME);
        }
    }

    public static void UninstallElamDriver()
    {
        using (var fs = new DisableRedirectionFS())
        {   
            // The sc exit code is only logged, so the file deletions run whether or not the
            // service was removed.
            var res = Shell.Exec("sc", new[] { "delete", "ProtectedELAM" });
            Log.Info(LOG_CAT, $"Done sc delete, exited with {res.ExitCode}, stderr: {res.ErrorOutput}, stdout: {res.Output}");
        
            File.Delete(ElamDestination);

            // Throws when the backup location is not recorded; the backup file is then left in
            // place, and the exception reaches the caller after the installed driver file has
            // already been deleted.
            var elamBackupLocation = GetElamBackupLocation();
            File.Delete(Path.Combine(elamBackupLocation, DRIVER_FILE_NAME));
        }
    }

    public static string GetElamBackupLocation()
    {
        //use this regkey for existence check because we might change absolute path
        using (RegistryKey? key = Registry.LocalMachine.OpenSubKey($@"SYSTEM\CurrentControlSet\Services\{DRIVER_NAME}")) 
        { 
            // A missing key and a missing or empty value all lead to the exception below.
            string? res = key?.GetValue("ServiceStartBackup")?.ToString();
            if (string.IsNullOrEmpty(res))
            {
                throw new Exception("Can't find file copy backup to restore service from, so don't uninstall");
            }

            return res;
        }
    }
}
