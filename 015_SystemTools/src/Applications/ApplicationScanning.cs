using Microsoft.Win32;
using Newtonsoft.Json;
using Utilizr;
using Utilizr.Info;
using Utilizr.Win.Util;
using Utilizr.Logging;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Utilizr.Extensions;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;
using Ipc.Protos.Applications;
namespace SystemTools.Applications;

public class ApplicationScanning
{
    const string Powershell = "powershell.exe";

    public static string LogCat => nameof(ApplicationScanning);

    private readonly List<string> _whitelistApps = [];

    private readonly List<string> _excludedBrandListApp = [];

    /// <summary>
    /// Fires only for each discovered app/program, if it passes whitelist/age criteria. If the app is seen in more than one path, it will be fired only the first time.
    /// Thus, should be filtered slightly in advance for maximum performance.
    /// </summary>
    public event OnScannerProgressDelegate? Progress;

    protected readonly object WORKER_STATE_LOCK = new();

    /// <summary>
    /// Discover all apps using multiple methods. May return packaged apps from other users.
    /// </summary>
    public void StartScan(string userSID)
    {
        var installedApps = new Dictionary<string, List<string>>();

        var task0 = Task.Run(() =>
        {
            try
            {
                //---Using uninstall--//
                foreach (var item in _regHives)
                {
                    GetUninstallPrograms(installedApps, userSID, item, RegistryView.Registry32, _pathUninstallKey);

                    if (Platform.Is64BitOS)
                    {
                        GetUninstallPrograms(installedApps, userSID, item, RegistryView.Registry64, _pathUninstallKey);
                    }
                }

                Log.Info(LogCat, "Finished scan uninstall programs");
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "");
            }
        });

        //Packaged Apps
        var task1 = Task.Run(() =>
        {
            try
            {
                GetPackagedApps(installedApps);
                Log.Info(LogCat, "Finished scan packaged apps");
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "");
            }
        });

        Task.WaitAll(task0, task1);
    }

   private readonly static List<RegistryHive> _regHives = [RegistryHive.Users, RegistryHive.LocalMachine];

    private static readonly string _pathUninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
    private static readonly string _classesProducts = @"Installer\Products";


    private void GetUninstallPrograms(Dictionary<string, List<string>> found, string userSID, RegistryHive hive,
        RegistryView regView, string path)
    {
        try
        {
            using var regBase = RegistryKey.OpenBaseKey(hive, regView);

            var correctedPath = hive == RegistryHive.Users
                ? Path.Combine(userSID ?? string.Empty, path)
                : path;

            var regKey = regBase.OpenSubKey(correctedPath);
            if (regKey is null) return;

            foreach (var subkeyName in regKey.GetSubKeyNames())
            {
                try
                {
                    using var subkey = regKey.OpenSubKey(subkeyName, writable: false);

                    if (!IsValidInstalledProgram(subkey)) continue;

                    CreateFoundObject(found, subkey, regView);
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "");
                }
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex, "");
        }
    }

 

    private bool IsValidInstalledProgram(RegistryKey key)
    {
        if (key is null)
            return false;


        bool isUpdate = false;
        bool hasDisplayName = false;
        bool hasUninstallReg = false;

        string[] valueNames = key.GetValueNames();
        foreach (var rawValueName in valueNames)
        {
            if (HasValueNameIndicatingUpdate(key, rawValueName))
            {
                isUpdate = true;
                break;
            }

            if (rawValueName.Equals("WindowsInstaller", StringComparison.OrdinalIgnoreCase))
            {
                if (key.GetValue("WindowsInstaller") is int isInstaller)
                {
                    if (isInstaller == 1)
                    {
                        var registryName = Path.GetFileName(key.Name);
                        var installerKeyName = InstallerKeyNameFromGuid(registryName);

                        if (!string.IsNullOrEmpty(installerKeyName))
                        {
                            var searchKey = Path.Combine(_classesProducts, installerKeyName);

                            using var productKey = RegistryHelper.GetKeyFromPath(searchKey, string.Empty, false);

                            if (productKey is not null)
                            {
                                foreach (var valueName in productKey.GetValueNames())
                                {
                                    if (HasValueNameIndicatingUpdate(productKey, valueName))
                                    {
                                        isUpdate = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (rawValueName.Equals("DisplayName", StringComparison.OrdinalIgnoreCase))
            {
                hasDisplayName = true;
            }

            if (rawValueName.Equals("UninstallString", StringComparison.OrdinalIgnoreCase))
            {
                hasUninstallReg = true;
            }

            if (rawValueName.Equals("UninstallStringQuiet", StringComparison.OrdinalIgnoreCase))
            {
                hasUninstallReg = true;
            }
        }

        return hasUninstallReg && hasDisplayName && !isUpdate;
    }

    private bool HasValueNameIndicatingUpdate(RegistryKey key, string valueName)
    {
        //SystemComponent=1 (is hidden as system level, packed by windows in their own update mechanism - don't show.). Not set by well packaged apps
        if (valueName.Equals("SystemComponent", StringComparison.OrdinalIgnoreCase))
        {
            if (key.GetValue("SystemComponent") is int systemCompValue)
            {
                if (systemCompValue == 1)
                {
                    return true;
                }
            }
        }

        //ParentKeyName=value - same as above but probably generated for all update entries when they began using SystemComponentvalue in 2015
        if (valueName.Equals("ParentKeyName", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        //ReleaseType - an edge case for update.
        if (valueName.Equals("ReleaseType", StringComparison.OrdinalIgnoreCase))
        {
            if (key.GetValue("ReleaseType") is string releaseType)
            {
                if ("Update".Equals(releaseType, StringComparison.OrdinalIgnoreCase)
                    || "Updates".Equals(releaseType, StringComparison.OrdinalIgnoreCase)
                    || "Hotfix".Equals(releaseType, StringComparison.OrdinalIgnoreCase)
                    || "Security Update".Equals(releaseType, StringComparison.OrdinalIgnoreCase)
                    || "Security Updates".Equals(releaseType, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
        }

        //The registry path often captures the update GUID and is by default invalid for other apps - a case correction for rare edge case apps 
        var regex = new Regex($@"{{[A-Z,0-9]{{8}}-[A-Z,0-9]{{4}}-[A-Z,0-9]{{4}}-[A-Z,0-9]{{4}}-[A-Z,0-9]{{12}}}}_is1",
            RegexOptions.IgnoreCase);
        var registryName = Path.GetFileName(key.Name);
        var match = regex.IsMatch(registryName);
        if (match)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// We translate the key name from the registry path onto the product name in installer/products.
    /// This assists in identifying whether this application has been marked as an update to something within installer/products path
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    private string? InstallerKeyNameFromGuid(string guid)
    {
        try
        {
            var fields = guid
                .Replace("{", string.Empty)
                .Replace("}", string.Empty)
                .Split('-');

            var sb = new StringBuilder();
            for (var i = 0; i < 3; i++) sb.Append(fields[i].ReverseGraphemeClusters());
            for (var i = 3; i < 5; i++)
            {
                for (var y = 0; y < fields[i].Length - 1; y += 2)
                {
                    sb.Append(fields[i][y + 1]);
                    sb.Append(fields[i][y]);
                }
            }

            return sb.ToString();
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex, "Cannot convert GUID to sid reference", ["Guid", guid]);
        }

        return null;
    }


    private void CreateFoundObject(Dictionary<string, List<string>> found, RegistryKey subkey, RegistryView regView)
    {
        var is32bit = regView == RegistryView.Registry32;
        var appName = subkey.GetValue("DisplayName") as string;
        appName = appName?.Trim() ?? string.Empty;
        var noRemove = (subkey.GetValue("NoRemove") as int?) ?? 0;
        if (string.IsNullOrEmpty(appName))
            return;

        var upperDisplayName = appName.ToUpperInvariant();

        if (_whitelistApps.Any(p => upperDisplayName.Contains(p.ToUpperInvariant())))
        {
            //Whitelisted app, skip.  Ie, av app
            return;
        }

        var appArgs = new ApplicationsEventArgs
        {
            DisplayName = appName,
            Size = (subkey.GetValue("Size") as string) ?? string.Empty,
            EstimatedSize = (subkey.GetValue("EstimatedSize") as int?) ?? 0,
            InstallDate = (subkey.GetValue("InstallDate") as string) ?? string.Empty,
            DisplayVersion = (subkey.GetValue("DisplayVersion") as string) ?? string.Empty,
            UninstallString = (subkey.GetValue("UninstallString") as string) ?? string.Empty,
            Publisher = (subkey.GetValue("Publisher") as string) ?? string.Empty,
            UninstallStringQuiet = (subkey.GetValue("UninstallStringQuiet") as string) ?? string.Empty,
            IconPath = (subkey.GetValue("DisplayIcon") as string) ?? (subkey.GetValue("UninstallString") as string),
            IsPendingUninstall = false,
            RegistryPath = subkey.ToString(),
            Use32BitRegView = is32bit,
            IsOurApp = _excludedBrandListApp.Any(p => upperDisplayName.Contains(p.ToUpperInvariant())),
            IsNoRemove = noRemove == 1
        };

        var displayName = appArgs.DisplayName;
        var displayVersion = appArgs.DisplayVersion;
        var checkIndirectString_appResp =
            (int)subkey.GetValue("WindowsInstaller", 0);

        if (checkIndirectString_appResp == 1)
        {
            var parent = Path.GetFileName(subkey.Name);
            displayVersion = parent;
        }

        AddProgramOrApp(found, displayName, displayVersion, appArgs);
    }


    /// <summary>
    /// Fires discovery progress for packaged apps - seems very efficient in combination with the above older method
    /// Returns progress from absolutely all users logged in a desktop session, including users without administration privileges
    /// </summary>
    /// <param name="found"></param>
    private void GetPackagedApps(Dictionary<string, List<string>> found)
    {
        Log.Info(LogCat, "Scanning for apps packaged by appX/v2, doing hard, deeper scan. Must obtain SID and build full path to reg key name each time");

        var packageProperties = new[]
        {
            "PackageFullName",
            "InstallLocation",
            "SignatureKind,IsReadOnly,PackageUserInformation",
        };

        var listScript = "Get-AppxPackage -AllUsers  | Select-Object " + string.Join(",", packageProperties) + " | ConvertTo-Json";
        var args = WrapRawArgs(listScript);

        var rawOutput = Shell.Exec("powershell.exe", null, false, args);

        if (rawOutput.ExitCode != 0)
        {
            Log.Error(LogCat, $"Exit code NONZERO when attempting to list packaged apps via powershell exe; {rawOutput.CommandWithArgs}; code={rawOutput.ExitCode}; err={rawOutput.ErrorOutput}");
            return;
        }
        else if (string.IsNullOrEmpty(rawOutput.Output))
        {
            Log.Error(LogCat, $"Exit code ZERO but output is null when attempting to list packaged apps via powershell exe; {rawOutput.CommandWithArgs}; code={rawOutput.ExitCode}; err={rawOutput.ErrorOutput}");
            return;
        }

        List<CliAppxPackage>? allPackages = null;
        try
        {
            allPackages = JsonConvert.DeserializeObject<List<CliAppxPackage>>(rawOutput.Output!);
            Log.Info(LogCat, "Parsed Json contents of CliAppxPackage");
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex, "Exception parsing json string to list of appx", []);
            return;
        }

        if (allPackages == null)
        {
            Log.Error(LogCat, "Json deserialize returned null");
            return;
        }

        var validPackages = allPackages.Where(static p => p.IsValid).ToList();
        Log.Info(LogCat, $"Deserialized {allPackages.Count} packages of which are valid: {validPackages.Count}");

        GetPackageManifest(found, validPackages);
    }

    private void GetPackageManifest(Dictionary<string, List<string>> found, List<CliAppxPackage> validPackages)
    {
        foreach (string sid in validPackages.Select(s => s.UserSID).Distinct().ToList())
        {
            var c = new SecurityIdentifier(sid);

            if (!c.IsAccountSid())
            {
                Log.Info("SID " + sid + " is built in account. Skipping.");
                continue;
            }

            //Have 1 per user SID, those that are of user SID only
            var sidPackages = validPackages.Where(w => w.UserSID == sid).ToList();
            var packageFullNames = sidPackages.Select(s => '"' + s.PackageFullName + '"');
            var packageNames = "@(" + string.Join(',', packageFullNames) + ")";

            var manifestProperties = new[]
            {
                "Identity",
                "Properties",
                "Applications",
                "Dependencies",
                "Resources",
                "Capabilities"
            };
            var manifestRoot = "Package";

            var getManifestScript =
                $"{packageNames} | %{{try {{ Get-AppxPackageManifest -Package $_ -User {sid} -ErrorAction Stop | Select-Object -ExpandProperty {manifestRoot} | Select-Object {string.Join(",", manifestProperties)} | ConvertTo-Json -Compress }} catch {{ 'null' }}}}";

            var args = WrapRawArgs(getManifestScript);

            var rawOutput = Shell.Exec("powershell.exe", null, false, args);
            Log.Info(LogCat, "Getting manifest for SID " + sid);

            if (rawOutput.ExitCode != 0)
            {
                Log.Error(LogCat, $"Exit code NONZERO when attempting to read manifest packaged apps via powershell exe; {rawOutput.CommandWithArgs}; code={rawOutput.ExitCode}; err={rawOutput.ErrorOutput}");
                continue;
            }
            else if (string.IsNullOrEmpty(rawOutput.Output))
            {
                Log.Error(LogCat, $"Exit code ZERO but output is null when attempting to read manifest packaged apps via powershell exe; {rawOutput.CommandWithArgs}; code={rawOutput.ExitCode}; err={rawOutput.ErrorOutput}");
                continue;
            }

            var appManifests = rawOutput.Output.Split(Environment.NewLine);

            try
            {
                for (int i = 0; i < sidPackages.Count; i++)
                {
                    var package = sidPackages[i];
                    var rawJsonManifest = appManifests[i];

                    try
                    {
                        var manifest = JsonConvert.DeserializeObject<CliAppxManifest>(rawJsonManifest.Replace("\"Value\":", "\"TextValue\":"));

                        if (manifest?.IsValid(sid, package.InstallLocation) != true)
                            continue;

                        var safeDisplayName = manifest.SafeDisplayName();

                        //Packages can only be matched against the whitelist once their display name is known from the manifest
                        if (_whitelistApps.Any(p => safeDisplayName.Contains(p, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            //Whitelisted app, skip.  Ie, av app
                            continue;
                        }

                        var installTime = string.Empty;
                        var installSize = string.Empty;
                        if (Directory.Exists(package.InstallLocation))
                        {
                            installTime = AppScanProgressItem.StandardInstallTimeFormat(Directory.GetCreationTime(package.InstallLocation));

                            var dirInfo = new DirectoryInfo(package.InstallLocation);

                            //Up to 9.2 million terabytes on disk space for storage is more than enough headroom for the next 1000 years.
                            long size = dirInfo.EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);

                            installSize = ToSize(size);
                        }

                        var appArgs = new ApplicationsEventArgs
                        {
                            Size = installSize,
                            InstallDate = installTime,
                            DisplayName = safeDisplayName,
                            DisplayVersion = manifest.Version,
                            Publisher = manifest.PublisherDisplayName,
                            PackageName = manifest.DisplayNameFallback,//Only use if display name is null
                            PackageFullName = manifest.PackageFullName,
                            IsPackagedApp = true,
                            UninstallString = "Remove-AppxPackage " + package.PackageFullName + @";Write-Output 0",
                            IconPath = GetLogoLocation(package.InstallLocation, manifest.Logo!),
                            IsOurApp = _excludedBrandListApp.Any(p => safeDisplayName.Contains(p, StringComparison.InvariantCultureIgnoreCase))
                        };

                        AddProgramOrApp(found, safeDisplayName, manifest.Version, appArgs);

                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex, "Parsing ae manifest json failed for package " + rawJsonManifest + "<<<");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "");
            }
        }
    }

    
    
    /// <summary>
    /// Convert bytes to a clean file size string
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string ToSize(long value)
    {
        int depth = 1;
        string suffix = "KB";
        if (value >= 1024L * 1024 && value < 1024L * 1024 * 1024)
        {
            suffix = "MB";
            depth = 2;
        }
        else if (value >= 1024L * 1024 * 1024)
        {
            suffix = "GB";
            depth = 3;
        }

        return (value / (double)Math.Pow(1024, depth)).ToString("0.00") + suffix;
    }

    private void AddProgramOrApp(Dictionary<string, List<string>> found, string appName, string version, ApplicationsEventArgs appArgs)
    {
        var newRegOrEmptyReg = false;
        lock (WORKER_STATE_LOCK)
        {
            if (!found.ContainsKey(appName))
            {
                found[appName] = [version];
                newRegOrEmptyReg = true;
            }
            else
            {
                var passAppVersions = found[appName];
                if (!passAppVersions.Contains(version))
                {
                    passAppVersions.Add(version);
                    newRegOrEmptyReg = true;
                }
            }

            Log.Info(LogCat, $"Found App Name={appName},VersionInfo={version}, IsPackaged={appArgs.IsPackagedApp}");
        }

        if (newRegOrEmptyReg)
        {
            OnProgress(appArgs);
        }
    }
    /// <summary>
    /// Remove all apps matching exactly this display name from results (ie, remove all av apps pass their display names directly)
    /// </summary>
    /// <param name="appDisplayNames"></param>
    public void WhitelistApp(params string[] appDisplayNames)
    {
        if (null == appDisplayNames) return;
        _whitelistApps.AddRange(appDisplayNames);
    }


    public void ExcludedBrandListApp(params string[] appDisplayNames)
    {
        if (null == appDisplayNames) return;
        _excludedBrandListApp.AddRange(appDisplayNames);
    }

    /// <summary>
    /// Wrap a raw powershell script into the command line arguments for the powershell exe
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    private string[] WrapRawArgs(string args)
    {
        return [
            "-nop",
            "-ex",
            "Bypass",
            String.Concat("-command \"", args, "\"")
            ];
    }

    /// <summary>
    ///  Many Windows apps use a filename that is expected to be the app's display name of the file. However, many other random suffixes are included
    ///  Thus, simply an exact match for the name doesn't match up. Here, we attempt a case/affix insensitive match for that file
    /// </summary>
    /// <param name="installLocation"></param>
    /// <param name="expectedName"></param>
    /// <returns></returns>
    private string GetLogoLocation(string installLocation, string expectedName)
    {
        if (string.IsNullOrEmpty(expectedName))
            return string.Empty;

        var expectedPath = Path.Combine(installLocation, expectedName);
        if (File.Exists(expectedPath))
            return expectedPath;

        //If not exact match, do it case insensitive exact affix match (suffix extension, prefix same)
        var bareName = Path.GetFileName(expectedPath).Split('.')[0];
        var ext = Path.GetExtension(expectedPath);
        var root = Path.GetDirectoryName(expectedPath);

        if (!Directory.Exists(root))
            return string.Empty;

        foreach (var dirFilePath in Directory.GetFiles(root))
        {
            var foundFile = Path.GetFileName(dirFilePath);
            if (foundFile.StartsWith(bareName) && foundFile.EndsWith(ext))
                return dirFilePath;
        }

        return string.Empty;
    }

    protected virtual void OnProgress(ApplicationsEventArgs args)
    {
        Progress?.Invoke(args);
    }
}
