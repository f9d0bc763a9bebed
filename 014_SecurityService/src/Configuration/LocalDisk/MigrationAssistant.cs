/*
 * Migrates settings from older JSON configuration files into objects stored with LiteDB. Import is
 * the entry point: it checks whether user preferences were already imported and converts the
 * default file through ConvertJdatToLiteDb. Only if that succeeds does it go on to the API
 * credentials file and the startup-programs data. ConvertJdatToLiteDb deserialises a file into a
 * dictionary of JsonElement values and wraps it so that missing keys read as null. It then hands
 * the dictionary to ToUserPreferences or ToApiCredentials, which read typed values through
 * Convert. ToUserPreferences also pulls exclusion lists from two encrypted files through
 * ReadEncryptedJdat and ArrayMap, and a separate helper translates server ids through a fixed
 * table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utilizr;
using Utilizr.Crypto;
using Utilizr.Info;
using Utilizr.Logging;
using System.Text.Json;
using Ipc.Protos.Vpn;
using LiteDB;
using Ipc.Protos.SSApp;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace SecurityService.Configuration.LocalDisk;

internal static class MigrationAssistant
{
    private static T? Convert<T>(object? @object, T? @default)
    {
        if (@object == null)
        {
            return @default;
        }

        string valueAsString = @object.ToString();
        if (valueAsString == ExceptionHandling.Nothing)
        {
            return @default;
        }

        // Handle JsonElement
        if (typeof(T) == typeof(long))
        {
            // The boxed parse result always matches T here because the type was just checked; the
            // pattern only lets it be returned as T.
            return (object)long.Parse(valueAsString) is T converted ? converted : @default;
        }
        
        if (typeof(T) == typeof(int))
        {
            return (object)int.Parse(valueAsString) is T converted ? converted : @default;
        }
        
        if (typeof(T) == typeof(bool))
        {
            return (object)bool.Parse(valueAsString) is T converted ? converted : @default;
        }
        
        if (typeof(T) == typeof(double))
        {
            return (object)Double.Parse(valueAsString) is T converted ? converted : @default;
        }
        
        if (typeof (T) == typeof (string[]))
        {
            // Arrays cannot be parsed from text, so the original object is cast to JsonElement and
            // each element is read as a string; a value that is not a JsonElement throws
            // InvalidCastException.
            return (object)((JsonElement)@object)
                .EnumerateArray()
                .Select(element => element.GetString()!)
                .ToArray() is T converted ? converted : @default;
        }

        return @default;
    }
    
    /// <summary>
    /// Runs action once for each string in the array stored under key, in array order. A missing
    /// key, or a value that Convert turns into null, does nothing.
    /// </summary>
    private static void ArrayMap(Dictionary<string, object> avConfig, string key, Action<string> action)
    {


        if (avConfig.ContainsKey(key))
        {
            var value = Convert<string[]>(avConfig[key], default);
            if (value != null)
            {
                foreach (var item in value)
                {
                    action(item);
                }
            }
        }
    }

    /// <summary>
    /// Copies credential fields from the migrated dictionary into apiCredentials and marks it
    /// imported. The interface indexer returns null for a missing key, so calling ToString on it
    /// throws, and any absent string key makes the method log and return false. Fields assigned
    /// before the failure stay set on the object, but the caller saves it only when true is
    /// returned.
    /// </summary>
    private static bool ToApiCredentials(INullValueDictionary<string, object> source, ApiCredentials apiCredentials)
    {
        
        try
        {
          
            apiCredentials.EncryptedToken = source["encryptedToken"].ToString()!;
            apiCredentials.EmailAddress = source["emailAddress"].ToString()!;
            apiCredentials.PasswordSecure = source["passwordSecure"].ToString()!;
            apiCredentials.EncryptedSSOToken = source["encryptedSSOToken"].ToString()!;
            // Only the timestamp goes through Convert, so a missing timestamp becomes 0 instead of
            // failing the import.
            apiCredentials.SSOExpiryTimestamp = Convert(source["ssoExpiryTimestamp"], default(long));
            apiCredentials.SSOQueryParam = source["ssoQueryParam"].ToString()!;
            apiCredentials.UserId = source["userId"].ToString()!;
            apiCredentials.HardwareId = source["hardwareId"].ToString()!;
            // Set last, so it is true only when every field above was read.
            apiCredentials.SettingsImported = true;
        }
        catch (Exception e)
        {
            Log.Exception(e, ExceptionHandling.Nothing);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Maps old preference keys onto userPreferences, each with its own fallback when the key is
    /// missing, then adds exclusions and allowlists read from two encrypted files. Any exception,
    /// such as an absent string key or a number that fails to parse, is logged and returns false,
    /// leaving the object partly updated. SettingsImported is set only at the end, so it marks a
    /// complete run.
    /// </summary>
    private static bool ToUserPreferences(INullValueDictionary<string, object> source, UserPreferences userPreferences)
    {
        try
        {
            userPreferences.AdvancedLogging = Convert(source["enableAdvancedLogging"], false);
            userPreferences.AvStartFinishNotificationEnabled = Convert(source["enableAvPopups"], false);
            userPreferences.EnableCloudScanningRealtime = Convert(source["enableCloudScanningRealtime"], true);
            userPreferences.EnableCloudScanningOnDemand = Convert(source["enableCloudScanningOnDemand"], true);
            userPreferences.EnableRealTimeAtSystemStart = Convert(source["enableRealTimeAtSystemStart"], true);
            userPreferences.EnableScheduledScans = Convert(source["enableScheduledScans"], true);
            userPreferences.EnableVpnAutoConnectOnUnsecuredWifi = Convert(source["enableVpnAutoConnectOnUnsecuredWifi"], false);
            userPreferences.EnableWebShieldAtSystemStart = Convert(source["enableRealTimeAtSystemStart"], true);
            userPreferences.GameModeEnabled = Convert(source["enableVpnGamemode"], false);
            // Unlike the Convert calls, this throws when the key is missing, because the indexer
            // yields null.
            userPreferences.IetfLanguage = source["ietfLanguageTag"].ToString();
            userPreferences.OffersNotificationEnabled = Convert(source["enableOfferPopups"], true);
            // Falls back to the second entry of the auto-lock options list when the key is absent.
            userPreferences.PasswordVaultAutoLockTimeoutMs = Convert(source["pwdVaultAutoLockTimeoutMilliseconds"], PasswordVaultPreferences.PwdVaultAutoLockOptionsMilliseconds[1]);
            // Stored codes 1 and 2 map to Save and Unlocked. Any other value, including the
            // default 1 for a missing key, ends up as Save.
            var pwdVaultAutoLockAction = Convert<int>(source["pwdVaultAutoLockAction"], 1);
            userPreferences.PasswordVaultUnsavedAction = pwdVaultAutoLockAction switch
            {
                1 => PasswordVaultAutoLockUnsavedAction.Save,
                2 => PasswordVaultAutoLockUnsavedAction.Unlocked,
                _ => PasswordVaultAutoLockUnsavedAction.Save
            };
            userPreferences.ShowPasswordVaultAutoLockNotification = Convert(source["shouldShowPwdVaultAutoLockNotification"], true);

            {   // VPN protocol and connection type
                // Protocol code 6 selects the user-space WireGuard type and also maps the
                // transport code, 0 to UDP and anything else to TCP. Every other code, including
                // the default 3, selects the kernel type and leaves the transport setting
                // untouched.
                var vpnProtocol = Convert(source["vpnProtocol"], 3);
                var vpnOpenvpnTransportLayerProtocol = Convert(source["vpnOpenvpnTransportLayerProtocol"], 0);
                if (vpnProtocol == 6)
                {
                    userPreferences.VpnConnectionType = Utilizr.Vpn.ConnectionType.WireguardUserSpace;
                    userPreferences.VpnProtocolOpenVpn = vpnOpenvpnTransportLayerProtocol == 0 ? TransportLayerProtocol.UDP : TransportLayerProtocol.TCP;
                }
                else
                {
                    userPreferences.VpnConnectionType = Utilizr.Vpn.ConnectionType.PangoWireguardKernel;
                }
            }
            
            // Server ids are added as stored, after creating the list if it is null; an empty or
            // missing array leaves FavouriteServers as it was.
            var allowedServersArray = Convert(source["allowedVpnServers"], Array.Empty<string>());
                if (allowedServersArray.Length > 0)
                {
                    userPreferences.FavouriteServers ??= [];
                
                    foreach (var favouriteServerId in allowedServersArray)
                    {
                        userPreferences.FavouriteServers.Add(favouriteServerId);
                    }
                }
            
            // Beta and staging both become the Beta channel and any other string becomes Stable,
            // while a missing key throws on ToString.
            switch (source["releaseChannel"].ToString())
            {
                case Constants.APP_RELEASE_CHANNEL_BETA:
                case Constants.APP_RELEASE_CHANNEL_STAGING:
                    userPreferences.ReleaseChannel = ReleaseChannel.Beta;
                    break;
                default:
                    userPreferences.ReleaseChannel = ReleaseChannel.Stable;
                    break;
            }
            
            userPreferences.ScanArchivesOnAccess = Convert(source["scanArchivesOnAccess"], false);
            userPreferences.ScanArchivesOnDemand = Convert(source["scanArchivesOnDemand"], false);
            userPreferences.ScanExternalDrives = Convert(source["scanExternalDrives"], false);
            userPreferences.SilentMode = Convert(source["silentMode"], false);
            // The stored integer is cast directly to the enum, so a number outside the named
            // values still converts without an error.
            userPreferences.VpnKillswitchMode = (Utilizr.Vpn.KillswitchMode)Convert(source["vpnKillswitchMode"], 0);
            userPreferences.VpnNotificationEnabled = Convert(source["vpnNotifications"], false);
            userPreferences.WifiNotificationEnabled = Convert(source["unsafeWifiNotifications"], false);

            // Schedule Scan Settings
            {
                // Only an existing antivirus schedule entry is updated. If the list has none, the
                // three schedule keys are ignored and no entry is created.
                ScanScheduleSetting? antivirusScanScheduleSetting = userPreferences.ScanScheduleSettings.FirstOrDefault(s => s.ScanType == ScheduleScanType.AntivirusScan);
                if (antivirusScanScheduleSetting != null)
                {
                    antivirusScanScheduleSetting.Period = (ScheduledPeriod)Convert(source["scheduleScanProfileFrequency"], 0);
                    antivirusScanScheduleSetting.Enabled = Convert(source["scheduleScanProfileEnabled"], false);
                    antivirusScanScheduleSetting.Hour = Convert(source["scheduleScanProfileHour"], 0);
                }
            }
       
         
            var jdcPath = Path.Combine(AppInfo.DataDirectory,"JD.config");
            const string passPhrase = "Pango Security";
            // ReadEncryptedJdat returns null on any read, decrypt or parse failure, so a missing
            // file skips this block instead of failing the whole import.
            var avConfig = ReadEncryptedJdat(jdcPath,passPhrase);
            
            if (avConfig != null)
            {
                userPreferences.VirusVaultFailoverPath = avConfig.ContainsKey("virusVaultFailoverPath") ? avConfig["virusVaultFailoverPath"]?.ToString() : null;
                // The four file and folder lists share one check on AllowedItems by name, so a
                // path is recorded only by the first list that contains it. For example, a folder
                // listed in both excludedScanFolders and excludedRtpFolders becomes one
                // AllowedItem with an on-demand exclusion and gets no on-access exclusion.
                ArrayMap(avConfig, "excludedScanFolders", s =>
                {
                    if (!userPreferences.AllowedItems.Any(x => x.Name == s))
                    {
                        userPreferences.AllowedItems.Add(new AllowedItem{Name = s, Type = AllowedItemType.Folder}); 
                        userPreferences.AddOnDemandExcludedFolders([s]);
                    }
                });
                ArrayMap(avConfig, "excludedScanFiles", path =>
                {
                    if (!userPreferences.AllowedItems.Any(x => x.Name == path))
                    {
                        userPreferences.AllowedItems.Add(new AllowedItem{Name = path, Type = AllowedItemType.File});
                        userPreferences.AddOnDemandExcludedFiles([path]);
                    }
                });
                ArrayMap(avConfig, "excludedRtpFolders", s =>
                {
                    if (!userPreferences.AllowedItems.Any(x => x.Name == s))
                    {
                        userPreferences.AllowedItems.Add(new AllowedItem{Name = s, Type = AllowedItemType.Folder});
                        userPreferences.AddOnAccessExcludedFolders([s]);
                    }
                });
                ArrayMap(avConfig, "excludedRtpFiles", s =>
                {
                    if (!userPreferences.AllowedItems.Any(x => x.Name == s))
                    {
                        userPreferences.AllowedItems.Add(new AllowedItem{Name = s, Type = AllowedItemType.File});
                        userPreferences.AddOnAccessExcludedFiles([s]);
                    }
                });
                // Processes are not added to AllowedItems, so they skip the name check and each
                // one goes straight to the on-access exclusions.
                ArrayMap(avConfig, "excludedRtpProcesses", s =>
                {
                    userPreferences.AddOnAccessExcludedProcesses([s]);
                });

                // Method groups can be passed straight in because these methods take a single path
                // string.
                ArrayMap(avConfig, "gameModeAdditionalExePaths", userPreferences.AddGameModeAdditionalPath);
                ArrayMap(avConfig, "gameModeExcludedComputerSystemPaths", userPreferences.AddGameModeExcludedPath);
            }
            
            
            var fjdcPath = Path.Combine(AppInfo.DataDirectory,"firewall.jd.config");
            const string fpassPhrase = "Pango Security";
            var avFwConfig = ReadEncryptedJdat(fjdcPath,fpassPhrase);
            
            // fw_process_allowlist is the only key relevant for us
            if (avFwConfig != null)
            {
                // Each allowlisted process is added as an AllowedItem without the name check used
                // for the exclusion lists above.
                ArrayMap(avFwConfig, "fw_process_allowlist", s =>
                {
                    userPreferences.AllowedItems.Add(new AllowedItem{Name = s, Type = AllowedItemType.Process});
                });
            }
            
            userPreferences.SettingsImported = true;
        }
        catch (Exception e)
        {
            Log.Exception(e, ExceptionHandling.Nothing);
            return false;
        }

        return true;
    }

    /// <summary>
    /// A dictionary whose interface indexer returns null for a missing key instead of throwing
    /// KeyNotFoundException. Only reads through an INullValueDictionary reference get this
    /// behaviour; the inherited Dictionary indexer still throws.
    /// </summary>
    public class NullValueDictionary<T, U> : Dictionary<T, U>, INullValueDictionary<T, U> where U : class
    {
        // Need to cast this T to INullValueDictionary<T, U> like this ((INullValueDictionary<string, object>)source)[key];        
        U? INullValueDictionary<T, U>.this[T key]
        {
            get
            {
                // When the key is absent, TryGetValue leaves value as default, which is null for
                // the class-constrained U, so its bool result can be ignored.
                TryGetValue(key, out var value);
                return value;
            }
        }
    }
    
    /// <summary>
    /// A read-only lookup that yields null for absent keys; the conversion methods take this type
    /// so that a missing setting reaches Convert as null and picks its fallback.
    /// </summary>
    public interface INullValueDictionary<T, U> where U : class
    {
        U? this[T key] { get; }
    }
    
    /// <summary>
    /// Reads a JSON file from the data directory, copies its top-level entries into a
    /// NullValueDictionary and fills target, saving it to LiteDB only when the conversion succeeds.
    /// A missing or unreadable file, or invalid JSON, throws to the caller. JSON of null, or a
    /// target that is neither UserPreferences nor ApiCredentials, returns false without saving.
    /// </summary>
    public static bool ConvertJdatToLiteDb(string filename, object target)
    {
        var path = Path.Combine(AppInfo.DataDirectory,filename);
        var content = File.ReadAllText(path);
        var configuration = JsonSerializer.Deserialize<Dictionary<string, object>>(content);
        var completed = false;
        if (configuration != null)
        {
            // The copy exists only to get the null-returning indexer; it holds the same
            // JsonElement objects.
            var copyConfiguration = new NullValueDictionary<string, object>();
            foreach (string key in configuration.Keys)
            {
                copyConfiguration.Add(key,configuration[key]);
            }

            if (target is UserPreferences t)
            {
                completed = ToUserPreferences(copyConfiguration, t);
                if (completed)
                {
                    LiteDbManager.Save(t);
                }
            }
            else if (target is ApiCredentials ss)
            {
                completed = ToApiCredentials(copyConfiguration, ss);
                if (completed)
                {
                    LiteDbManager.Save(ss);
                }
            }
        }

        return completed;
    }
    
    /// <summary>
    /// Runs the one-time migration. User preferences are converted first, and only when that
    /// succeeds are API credentials converted and startup-programs data moved, so a failed or
    /// skipped preference import leaves the other sources untouched. A successful run sets
    /// SettingsImported and saves it, so later calls skip the first step and therefore all three.
    /// Exceptions are logged and not rethrown.
    /// </summary>
    public static void Import(AppState appState)
    {
        try
        {
            var proceedWithExtraDataCleanup = false;
            // In the Pango app user prefs file already exists before this code is run but SettingsImported will indicate
            // whether migration has previously proceeded
            if (!appState.UserPreferences.SettingsImported && Directory.Exists(AppInfo.DataDirectory) &&
                File.Exists(Path.Combine(AppInfo.DataDirectory, JDatFileName.DefaultJdat)))
            {
                Log.Info(nameof(MigrationAssistant), "Import obsolete config file data to LiteDB");
                proceedWithExtraDataCleanup = ConvertJdatToLiteDb(JDatFileName.DefaultJdat, appState.UserPreferences);
            }
            
            if (proceedWithExtraDataCleanup && Directory.Exists(AppInfo.DataDirectory) &&
                File.Exists(Path.Combine(AppInfo.DataDirectory, JDatFileName.ApiCredentials)))
            {
                Log.Info(nameof(MigrationAssistant), "Import obsolete api credentials file data to LiteDB");
                // The credentials result is not checked, so a failure here does not stop the
                // startup-programs migration.
                ConvertJdatToLiteDb(JDatFileName.ApiCredentials, appState.ApiCredentials);
            }

            if (proceedWithExtraDataCleanup)
            {
                Log.Info(nameof(MigrationAssistant), "Migrate Startup Programs Data");
                MigrateStartupProgramsData();
            }
            
        }
        catch (Exception e)
        {
            Log.Exception(e, nameof(Import));
        }
    }
    
    /// <summary>
    /// Decrypts a file with the given pass phrase and parses it as a JSON object. Any failure is
    /// logged and gives null rather than an exception.
    /// </summary>
    private static Dictionary<string, object>? ReadEncryptedJdat(string jdatPath, string passPhrase)
    {
        Dictionary<string, object>? deserialised = null;
        try
        {
            string encryptedText = File.ReadAllText(jdatPath);
            string decryptedText = StringEncrypter.DecryptString(encryptedText, passPhrase);
            deserialised = JsonSerializer.Deserialize
                <Dictionary<string, object>>(decryptedText);
        }
        catch (Exception ex)
        {
            Log.Exception(ex, ExceptionHandling.Nothing);
        }
        return deserialised;
    }
    
    /// <summary>
    /// Moves the startup programs JSON state file and backup directory from their legacy locations
    /// to the current ones: the file is moved, while the directory is copied and then deleted
    /// recursively. One try block covers both steps, so an exception in the first, such as
    /// File.Move finding a file already at the destination, also stops the second. That exception
    /// is logged, not rethrown.
    /// </summary>
    private static void MigrateStartupProgramsData()
    {
        try
        {
            // Migrate the JSON state file
            string oldJsonPath = SystemTools.StartupPrograms.StartupProgramsState.JsonFilePath(useLegacyPath: true);
            if (File.Exists(oldJsonPath))
            {
                string newJsonPath = SystemTools.StartupPrograms.StartupProgramsState.JsonFilePath(useLegacyPath: false);
                // Ensure target directory exists
                string? jsonTargetDir = Path.GetDirectoryName(newJsonPath);
                // File.Move does not create missing folders, so the destination folder is made
                // first.
                if (!Directory.Exists(jsonTargetDir))
                    Directory.CreateDirectory(jsonTargetDir!);

                File.Move(oldJsonPath, newJsonPath);
                Log.Info("MigrationAssistant", $"Migrated startup programs data {Path.GetFileName(oldJsonPath)}");
            }

            // Migrate the backup exe files directory
            string oldBackupDir = SystemTools.StartupPrograms.StartupProgramsState.FileOutputDirectory(useLegacyPath: true, create: false);
            if (Directory.Exists(oldBackupDir))
            {
                string newBackupDir = SystemTools.StartupPrograms.StartupProgramsState.FileOutputDirectory(useLegacyPath: false, create: true);
                // Copy directory contents
                Utilizr.FileSystem.DirectoryHelper.CopyDirectoryContents(oldBackupDir, newBackupDir, false, true, null, null, (path, isFile) =>
                {
                    // The callback only logs copied files and returns true for every entry.
                    if (isFile)
                    {
                        Log.Info("MigrationAssistant", $"Copied startup programs backup file {Path.GetFileName(path)}");
                    }
                    return true;
                }, null);
                // Delete original
                Directory.Delete(oldBackupDir, true);
                Log.Info("MigrationAssistant", $"Migrated startup programs data {Path.GetFileName(oldBackupDir)}");
            }
        }
        catch (Exception ex)
        {
            Log.Exception(ex, "MigrateStartupProgramsData");
        }
    }
    
    /// <summary>
    /// Translates each input server id through a fixed table and returns the matches in input
    /// order. Null or empty input gives an empty list, and ids missing from the table are dropped.
    /// Several ids share a target, so the same target can appear more than once: two input ids
    /// mapped to the same value yield it twice.
    /// </summary>
    public static List<string> GetPangoEquivalentServersFromDalrotiaServers(List<string> dalrotiaServerIds)
    {
        var pangoServers = new List<string>();
        
        if (dalrotiaServerIds == null || dalrotiaServerIds.Count == 0)
        {
            return pangoServers;
        }
        
        var mapping = new Dictionary<string, string>
        {
            {"US-CA-LA-491095", "us-us-west"},
            {"US-WA-SEA-711391", "us-us-west"},
            {"US-OR-POR-108901", "us-us-west"},
            {"US-ID-BOI-091811", "us-us-west"},
            {"US-NV-LV-459911", "us-us-west"},
            {"US-MT-FLO-059811", "us-us-west"},
            {"US-WY-CHY-072491", "us-us-west"},
            {"US-UT-SLC-693761", "us-us-west"},
            {"US-CO-DV-591801", "us-us-east"},
            {"US-NM-TAO-639251", "us-us-east"},
            {"US-AZ-PHO-311861", "us-us-east"},
            {"US-ND-FAR-213771", "us-us-center"},
            {"US-MN-MIN-534521", "us-us-center"},
            {"US-SD-RAP-678771", "us-us-center"},
            {"US-MO-STL-594931", "us-us-center"},
            {"US-IA-SSP-260931", "us-us-center"},
            {"US-NE-OMA-569621", "us-us-center"},
            {"US-MO-KAP-281011", "us-us-center"},
            {"US-OK-TUL-772581", "us-us-center"},
            {"US-WA-SPO-165741", "us-us-best"},
            {"US-CA-BAK-693971", "us-us-best"},
            {"US-CA-FRE-672821", "us-us-best"},
            {"US-IL-HIG-649511", "us-us-best"},
            {"US-MI-GRA-170751", "us-us-best"},
            {"US-IL-CHI-149531", "us-us-best"},
            {"CA-AB-CAL-805981", "us-ca"},
            {"CA-ON-TOR-468291", "us-ca"},
            {"CA-BC-VGR-524471", "us-ca"},
            {"MX-DIF-MEX-477251", "latam-mx"},
            {"BR-SP-SAP-621901", "latam-br"},
            {"BR-CE-FOR-257671", "latam-br"},
            {"DE-RP-FRA-261131", "eu-de-fra"},
            {"DE-BE-BER-588251", "eu-de-fra"},
            {"NL-NH-AMS-470371", "eu-nl"},
            {"GB-E8-LON-736461", "eu-uk"},
            {"BE-BRU-BRU-363731", "eu-be-bru"},
            {"CH-ZH-ZUR-451281", "eu-ch-zrh"},
            {"IT-LM-MIL-120351", "eu-it"},
            {"NO-NO-OSL-537681", "eu-serbia"},
            {"NO-AK-ANC-384271", "eu-serbia"},
            {"ES-CT-BAR-259131", "eu-es"},
            {"ES-IB-PAL-419101", "eu-es"},
            {"PT-LI-LIS-169141", "eu-pt"},
            {"PL-MZ-WAW-157791", "eu-pl"},
            {"TR-TR-IST-135091", "eu-tr"},
            {"IN-GJ-AMD-542101", "as-in"}
        };

        foreach (var serverId in dalrotiaServerIds)
        {
            if (mapping.TryGetValue(serverId, out var pangoServerId))
            {
                if (!string.IsNullOrEmpty(pangoServerId))
                {
                    pangoServers.Add(pangoServerId);
                }
            }
        }

        return pangoServers;
    }
}
