/*
 * Manages the Pango VPN SDK on disk and at runtime. Install first removes every SDK version folder
 * except the current iteration. It then downloads and hash-checks the platform zip if needed,
 * extracts it, creates the SDK wrapper and hands that wrapper to the provider. The wrapper field
 * stays null until Install runs, and later calls (location refresh, logout, previous-connection
 * checks) skip their SDK work while it is null or uninitialised. SDK events feed back into app
 * state: refreshed locations are filtered and saved, credential requests are answered from stored
 * API credentials, and authentication errors trigger a fresh credential request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Ipc.Protos.Vpn;
using Brand;
using Microsoft.EntityFrameworkCore.Metadata;

using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Util;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Network;
using Utilizr.Vpn;
using Utilizr.Win.FileSystem;
using VPN;
using vpn.wrapper;

namespace SecurityService.Services.Vpn;

public partial class PangoVpnServiceProvider : IVpnServiceProvider
{
    /// <summary>
    /// Static cache behind Config, so every instance shares one config built from the
    /// current-iteration path on first access.
    /// </summary>
    private static PangoSDKConfig _config;

    /// <summary>
    /// Null until Install creates it; most members check it before touching the SDK.
    /// </summary>
    private ISDKWrapper _sdkWrapper = null; 
    /// <summary>
    /// InstallAsync runs Install through this barrier, keyed by the combined class and method name.
    /// </summary>
    private readonly Utilizr.Threading.ActionBarrier _initialiseSdkBarrier;
    private readonly AppState _appState;
    private readonly SSApiClient _ssApiClient;
    private readonly PangoVpnProvider _pangoProvider;
    /// <summary>
    /// Built with the brand display name and used only by DisableKillSwitch to disengage a kill
    /// switch left engaged.
    /// </summary>
    private readonly Killswitch _legacyKillSwitch;
    
    public event EventHandler LocationsUpdated;
    public event IVpnServiceProvider.InstallProgressDelegate? InstallProgressChanged;

    /// <summary>
    /// Only checks that the required files exist; use IsInstalledAndInitialised to also require a
    /// wrapper that reports itself initialised.
    /// </summary>
    public bool IsInstalled => IsOnDisk(CurrentIteration);
    public bool IsInstalledAndInitialised => IsInstalled && (_sdkWrapper?.Initialised ?? false);

    public static string InstallPath(string sdkVersion) => Path.Combine(VpnRootInstallPath, sdkVersion);
    public static string InstallPathCurrent => InstallPath(CurrentIteration);

    public static string VpnRootInstallPath => Path.Combine(AppInfo.DirectoryRootPath, VpnSdkFolder);
    /// <summary>
    /// For example, a display name of "Demo" yields "Demo_VPN".
    /// </summary>
    public static string VpnConfigBrandName => Utilizr.Util.Loadable<Brand.Config>.Instance.BrandDisplayName + "_VPN";
    public static PangoSDKConfig Config => _config ??= new PangoSDKConfig(InstallPathCurrent, VpnConfigBrandName);
    public ServiceProvider ServiceProvider { get; } = ServiceProvider.Pango;
    
    private readonly string _logCat = "PangoVpnServiceProvider";

    public PangoVpnServiceProvider(AppState appState, PangoVpnProvider pangoProvider)
    {
        _appState = appState;
        _ssApiClient = appState.APIClient;
        _pangoProvider = pangoProvider;
        _legacyKillSwitch = new Killswitch(Utilizr.Util.Loadable<Brand.Config>.Instance.BrandDisplayName);
        _initialiseSdkBarrier = new(nameof(PangoVpnServiceProvider) + nameof(Install));
    }

    /// <summary>
    /// Maps every subfolder name under the root to whether it holds a complete install, and returns
    /// true if at least one does; a missing root gives an empty map and false.
    /// </summary>
    public bool IsOnDisk(out Dictionary<string, bool> onDiskVersions)
    {
        // get a list of potential pango folders for previous versions
        onDiskVersions = new Dictionary<string, bool>();
        
        if (!Directory.Exists(VpnRootInstallPath)) return false;
        
        foreach (string iteration in Directory.GetDirectories(VpnRootInstallPath).
                                               Select(p => Path.GetFileName(p)).
                                               OrderByDescending(p => p))
        {
            onDiskVersions[iteration] = IsOnDisk(iteration);
        }
        
        return onDiskVersions.Any(p => p.Value);
    }
    
    /// <summary>
    /// A version counts as installed only if its folder holds the executable at top level and a bin
    /// folder containing both a core DLL match and the interop executable; the first missing piece
    /// returns false.
    /// </summary>
    public bool IsOnDisk(string vpnVersion)
    {
        string vpnPath = InstallPath(vpnVersion);
        if (!Directory.Exists(vpnPath)) return false;

        if (!File.Exists(Path.Combine(vpnPath, Config.PangoExeName))) return false;

        // the sdk dir:
        var vpnInstallPath = Path.Combine(vpnPath, PangoSDK_BinDir);
        if (!Directory.Exists(vpnInstallPath)) return false;
        
        // AllDirectories means a match nested anywhere below the bin folder is enough.
        if (!Directory.EnumerateFiles(vpnInstallPath, PangoSDK_CoreDllPattern, SearchOption.AllDirectories).Any()) return false;
        
        if (!Directory.EnumerateFiles(vpnInstallPath, PangoSDK_NetInteropExeName, SearchOption.AllDirectories).Any()) return false;

        return true;
    }
    
    /// <summary>
    /// Task.Run moves the whole install, including its synchronous disk checks and hashing, off the
    /// caller's thread.
    /// </summary>
    public Task InstallAsync()
        => Task.Run(async () => await _initialiseSdkBarrier.RunAsync(Install));
    
    private async Task Install()
    {
        // Cleanup runs only when some folder holds a complete install, but it then also deletes
        // incomplete folders, because every folder is in the map.
        if (IsOnDisk(out var vpnVersionCollection))
        {
            // we need to move any previous pango iterations.
            Log.Info(_logCat, "Removing previous pango installs");
            foreach (var version in vpnVersionCollection)
            {
                // The current iteration is matched case-insensitively and always kept.
                if (CurrentIteration.Equals(version.Key, StringComparison.OrdinalIgnoreCase)) continue;
                
                try
                {
                    Log.Info(_logCat, $"Removing: {version.Key}");
                    var config = new PangoSDKConfig(Path.Combine(VpnRootInstallPath, version.Key), VpnConfigBrandName);
                    
                    // Third-party services are uninstalled only for complete installs; incomplete
                    // folders are just deleted.
                    if (version.Value)
                    {
                        await Uninstall(config);
                    }
                    
                    // Recursive delete; any failure is logged per version, so one stuck folder
                    // does not stop the others or the install.
                    Directory.Delete(config.SdkPath, true);
                    config = null;
                }
                catch (Exception e)
                {
                    Log.Exception(_logCat, e, "Removing VPN installs");
                }
            }
        }
        
        Log.Info(_logCat, "Finished removing previous pango installs");

        // EnsureOnDisk throws on a failed download or hash mismatch, which ends Install before the
        // Initialising progress is reported.
        await EnsureOnDisk(); 
        Log.Info(_logCat, "Installing current pango service");
        
        OnInstallProgressChanged(VpnInstallProgressState.Initialising);
        // The wrapper and its event subscriptions are created once; later Install calls reuse
        // them, so handlers are never attached twice.
        if (_sdkWrapper == null)
        {
            Log.Info(_logCat, "Initialising SDKWrapper");
            _sdkWrapper = SDKFactory.GetSDK(Config);
            
            _sdkWrapper.LocationsRefreshed += OnSdkLocationsRefreshed;
            _sdkWrapper.CredentialsRequired += OnSdkCredentialsRequired;
            _sdkWrapper.AuthenticationError += OnSdkAuthenticationError;
            Log.Info(_logCat, "Finished initialising SDKWrapper");
        }

        // The provider is initialised with the wrapper on every Install call, not only the first.
        await _pangoProvider.Initialise(_sdkWrapper);

        // The mutex is signalled only when the wrapper reports success, so waiters keep waiting
        // after a failed initialisation.
        if (_sdkWrapper.Initialised)
        {
            ServiceMutex.VpnInitializeDone.Set();
        }

        OnInstallProgressChanged(VpnInstallProgressState.Done);
    }
    
    /// <summary>
    /// Builds a separate wrapper for the given config (the current one by default) just to remove
    /// its third-party services.
    /// </summary>
    private async Task Uninstall(PangoSDKConfig? config = null)
    {
        var wrapper = SDKFactory.GetSDK(config ?? Config);
        await wrapper.UninstallThirdPartyServices();
    }
    
    private async Task EnsureOnDisk()
    {
        if (IsOnDisk(CurrentIteration)) return;
        
        Log.Info(_logCat, "Downloading VPN");
        OnInstallProgressChanged(VpnInstallProgressState.Downloading, 0);
        
        // The zip is stored inside the same folder it is extracted into and is not removed
        // afterwards.
        string sdkZip = Path.Combine(InstallPathCurrent, $"{SsSdkVersion}.zip");
            
        bool dl = true;
        // A leftover zip is reused only if its SHA-256 equals the published hash text exactly;
        // otherwise it is deleted and downloaded again.
        if (File.Exists(sdkZip))
        {
            Log.Info(_logCat, "SDK installer downloaded, but not verified if it was a success, so downloading it again");

            //verify downloaded file:
            using (var stream = new FileStream(sdkZip, FileMode.Open, FileAccess.Read))
            {
                string sha256 = Hash.SHA256(stream);
                stream.Close();

                try
                {
                    HttpClient hashClient = new HttpClient();
                    HttpResponseMessage hashResponse = hashClient.GetAsync(VpnSdkDownloadHashForPlatform()).Result;
                    hashResponse.EnsureSuccessStatusCode();
                    string responseContent = hashResponse.Content.ReadAsStringAsync().Result;

                    // Plain string equality, so the published text must match the local hash
                    // string character for character.
                    dl = sha256 != responseContent;
                    if (dl)
                    {
                        // file exists and hash is wrong, delete it
                        Log.Info(_logCat, "mismatch between SDK verification hashes.");
                        File.Delete(sdkZip);
                    }
                    else
                    {
                        Log.Info(_logCat, "downloaded installed verified, installing SDK");
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(_logCat, e, "Error checking SDK verification hash");
                    // If the hash cannot be fetched, the zip is deleted and dl stays true, so a
                    // fresh download follows.
                    File.Delete(sdkZip);
                }
            }
        }

        if (dl)
        {
            Log.Info(_logCat, "Downloading SDK installer");
            // The download target folder must exist before writing the zip into it.
            if (!Directory.Exists(InstallPathCurrent)) Directory.CreateDirectory(InstallPathCurrent);
            
            await NetUtil.DownloadFileAsync(VpnSdkDownloadForPlatform(), sdkZip,
                                            (percent, _, _) =>
                                            {
                                                OnInstallProgressChanged(VpnInstallProgressState.Downloading, percent);
                                            });

            bool verified;
            try
            {
                // If fetching the published hash throws, the zip is removed before rethrowing so a
                // partial or unverified file is not left behind.
                verified = await MatchesPublishedHash(sdkZip);
            }
            catch
            {
                File.Delete(sdkZip);
                throw;
            }

            // A mismatch deletes the zip and throws, which aborts Install; nothing is extracted.
            if (!verified)
            {
                Log.Info(_logCat, "mismatch between SDK verification hashes after download.");
                File.Delete(sdkZip);
                throw new InvalidDataException("Downloaded VPN SDK does not match its published hash");
            }

            Log.Info(_logCat, "downloaded installer verified, installing SDK");
        }
        
        Log.Info(_logCat, "Extracting SDK..");
        
        // Extraction overwrites existing files, so a partly extracted earlier attempt is replaced.
        using var zip = ZipFile.OpenRead(sdkZip);
        zip.ExtractToDirectory(InstallPathCurrent, true,
                               (uncompressedSize, extractedSize, extractedPercentage) =>
                               {
                                   OnInstallProgressChanged(VpnInstallProgressState.Extracting, extractedPercentage);
                               });
    }

    /// <summary>
    /// Hashes the file first and closes it, then fetches the published hash for this architecture;
    /// a non-success HTTP status throws instead of returning false.
    /// </summary>
    private async Task<bool> MatchesPublishedHash(string file)
    {
        string sha256;
        using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
        {
            sha256 = Hash.SHA256(stream);
        }

        using var hashClient = new HttpClient();
        using HttpResponseMessage hashResponse = await hashClient.GetAsync(VpnSdkDownloadHashForPlatform());
        hashResponse.EnsureSuccessStatusCode();
        string responseContent = await hashResponse.Content.ReadAsStringAsync();

        return sha256 == responseContent;
    }

    /// <summary>
    /// Prefers the live wrapper; otherwise, if the files are present, a temporary wrapper performs
    /// the uninstall. Only exceptions thrown while creating it or starting the call are caught
    /// here, and after one of those a completed task is returned.
    /// </summary>
    public Task PrepareForSoftwareUpdate()
    {
        if (_sdkWrapper != null)
        {
            return _sdkWrapper.UninstallThirdPartyServices();
        }

        if (IsOnDisk(CurrentIteration))
        {
            Log.Info(_logCat, "SDK not initialised but on disk, still need to uninstall third party");
            try
            {
                var sdk = SDKFactory.GetSDK(Config);
                return sdk.UninstallThirdPartyServices();
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, "Error calling CallPangoUninstall");
            }
        }

        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Without a wrapper there is nothing to ask, so false. On true, the provider receives the
    /// last-connected timestamp kept in UI state.
    /// </summary>
    public async Task<bool> HasPreviousConnection()
    {
        if (_sdkWrapper == null) return false;
        
        if (await _sdkWrapper.HasPreviousConnection())
        {
            _pangoProvider.SetLastConnectedTimestamp(_appState.UIState.LastConnectedVpnTimestampUtc);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Always includes a credentials request, and adds an SDK logout when the wrapper is
    /// initialised; the caller gets the tasks and must await them.
    /// </summary>
    public Task[] PostLoginRequests()
    {
        var tasks = new List<Task>
        {
            _ssApiClient.ExecuteAsync<BaseResponse<PangoVpnResponse>>(new PangoVpnRequest())
        };

        if (_sdkWrapper?.Initialised ?? false)
        {
            tasks.Add(_sdkWrapper.Logout());
        }

        return tasks.ToArray();
    }

    /// <summary>
    /// No scheduled server fetch is needed; a single completed task is returned.
    /// </summary>
    public Task[] FetchServersForSchedule()
    {
        return [Task.CompletedTask];
    }

    /// <summary>
    /// Clears both stored Pango credentials and starts the save without awaiting it.
    /// </summary>
    public void ClearForAuthFailure()
    {
        _appState.ApiCredentials.PangoCarriedId = null;
        _appState.ApiCredentials.PangoJwt = null;
        LiteDbManager.SaveAsync(_appState.ApiCredentials);
    }

    public Task RequestFreshVpnCredentials()
    {
        return _ssApiClient.ExecuteAsync<BaseResponse<PangoVpnResponse>>(new PangoVpnRequest());
    }

    /// <summary>
    /// Only the username matters; the password is an empty SecureString.
    /// </summary>
    public UserPass GetUserPass(ConnectionType connectionType)
    {
        return new UserPass(SsSdkUsername, new System.Security.SecureString());
    }

    /// <summary>
    /// No OpenVPN config is produced, so callers always get an empty string.
    /// </summary>
    public string GetOpenVpnConfig(AppInfo.AppProduct product)
    {
        return string.Empty;
    }

    /// <summary>
    /// With forceUpdate and no initialised wrapper, a full install runs first; its errors are
    /// logged and the refresh is still attempted. Without a wrapper nothing happens, and an
    /// uninitialised wrapper only logs a warning.
    /// </summary>
    public async Task RequestServersCheck(ConnectProtocol protocol, ConnectTransport transport, bool forceUpdate = false)
    {
        if (forceUpdate)
        {
            if (_sdkWrapper?.Initialised != true)
            {
                try
                {
                    await InstallAsync();
                }
                catch (Exception e)
                {
                    Log.Exception(e, nameof(Install));
                }
            }
        }
        
        try
        {
            if (_sdkWrapper != null)
            {
                if (_sdkWrapper.Initialised)
                {
                    await _sdkWrapper.RefreshLocations(protocol, transport);
                }
                else
                {
                    Log.Warning(_logCat, "VPN SDK not initialised, not requesting locations from API");
                }
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "Error refreshing VPN locations");
        }
    }
    
    /// <summary>
    /// A missing Pango list is treated as empty, and each location is converted using the user's
    /// preferences.
    /// </summary>
    public IList<ServerLocation> CurrentServers()
    {
        var servers = _appState.VpnRegionList.GetPango()?.ToList();

        if (servers == null)
        {
            Log.Warning(_logCat, "CurrentServers: servers null!");
            servers = Enumerable.Empty<PangoLocation>().ToList();
        }

        return servers.Select(p => p.ToGrpcDto(_appState.UserPreferences)).ToList();
    }

    /// <summary>
    /// No pre-connect work is needed, so this always reports success.
    /// </summary>
    public bool PreConnectAttempt(Action<Exception> errorCallback, KillSwitchState? killSwitchState)
    {
        return true;
    }

    public async Task<KillSwitchState> GetKillSwitchState() => await _pangoProvider.GetKillSwitchState();
    /// <summary>
    /// A failure disengaging the legacy kill switch is logged and does not stop the provider's kill
    /// switch from being disabled.
    /// </summary>
    public async Task DisableKillSwitch(bool keepArmedForNextConnection)
    {
        try
        {
            if (_legacyKillSwitch.IsEngaged())
            {
                Log.Info(_logCat, "DisableKillSwitch() - found legacy killswitch engaged which we then disengage");
                // if the killswitch is still engaged from being left on but the app isn't
                // there is still a service offering to deactivate the killswitch for us
                // (if the "Start on boot" option is activated) but we shouldn't wait for
                // that service and since in order to run the Killswitch, we need to be
                // Admin, deactivate the killswitch here.
                _legacyKillSwitch.Disengage();
            }
        }
        catch (Exception e)
        {
            Log.Exception(_logCat, e, "DisableKillSwitch() - error disabling legacy killswitch");
        }

        await _pangoProvider.DisableKillSwitch(keepArmedForNextConnection);
    }
    
    public async Task EnableKillSwitch() => await _pangoProvider.EnableKillSwitch();
    
    protected virtual void OnLocationsUpdated()
    {
        LocationsUpdated?.Invoke(this, EventArgs.Empty);
    }
    
    /// <summary>
    /// Chosen by OS architecture rather than process architecture; for example, an Arm64 OS gets
    /// the Arm64 download even for an x64 process. Other architectures throw.
    /// </summary>
    private string VpnSdkDownloadForPlatform()
    {
        var arch = RuntimeInformation.OSArchitecture;

        return arch switch
        {
            Architecture.Arm64 => SSAppVersion.VpnSdkArm64Download,
            Architecture.X64 => SSAppVersion.VpnSdkX64Download,
            Architecture.X86 => SSAppVersion.VpnSdkX86Download,
            _ => throw new Exception($"{RuntimeInformation.ProcessArchitecture} is an unknown VPN SDK architecture")
        };
    }
    
    /// <summary>
    /// Uses the same switch as the download URL so each download is checked against its own hash.
    /// </summary>
    private string VpnSdkDownloadHashForPlatform()
    {
        var arch = RuntimeInformation.OSArchitecture;

        return arch switch
        {
            Architecture.Arm64 => SSAppVersion.VpnSdkArm64Hash,
            Architecture.X64 => SSAppVersion.VpnSdkX64Hash,
            Architecture.X86 => SSAppVersion.VpnSdkX86Hash,
            _ => throw new Exception($"{RuntimeInformation.ProcessArchitecture} is an unknown VPN SDK architecture")
        };
    }
    
    /// <summary>
    /// Progress defaults to 1 for state changes that carry no percentage.
    /// </summary>
    protected virtual void OnInstallProgressChanged(VpnInstallProgressState state, double progress = 1) => InstallProgressChanged?.Invoke(state, progress);

    /// <summary>
    /// Adds the synthetic fastest location to the SDK list, then keeps only entries with a city,
    /// country code and id; a missing country or description becomes empty. If nothing survives,
    /// the stored list stays unchanged and no event is raised.
    /// </summary>
    private void OnSdkLocationsRefreshed(object s, EventArgs e)
    {
        var list = _sdkWrapper.Locations.ToList();
        list.Add(LocationWrapper.FastestLocation());

        var pangoLocations = new List<PangoLocation>();
        
        foreach (var item in list)
        {
            if (!string.IsNullOrEmpty(item.City) && !string.IsNullOrEmpty(item.CountryCode) && !string.IsNullOrEmpty(item.Id))
            {
                pangoLocations.Add(new PangoLocation
                {
                    City = item.City,
                    Country = item.Country ?? string.Empty,
                    CountryCode = item.CountryCode,
                    Description = item.Description ?? string.Empty,
                    Id = item.Id,
                    IsBestLocation = item.IsBestLocation
                });
            }
        }

        if (pangoLocations.Count < 1)
        {
            return;
        }

        // Runs once: the first non-empty location set converts existing favourite servers to Pango
        // equivalents and sets the flag. The save is not awaited.
        if (!_appState.VpnRegionList.PangoMigrated)
        {
            // there is no point in checking, just when we set the pango locations for the first time,
            // migrate the preferred/favourite country(?) locations
            var delete = MigrationAssistant.GetPangoEquivalentServersFromDalrotiaServers(_appState.UserPreferences.FavouriteServers);
            _appState.UserPreferences.FavouritePangoServers = delete;
            _appState.VpnRegionList.PangoMigrated = true;
            
            LiteDbManager.SaveAsync(_appState.UserPreferences);
        }
        
        // The list is stored and saved without awaiting, and listeners are then notified.
        _appState.VpnRegionList.SetPangoLocations(pangoLocations);
        LiteDbManager.SaveAsync(_appState.VpnRegionList);
        OnLocationsUpdated();
    }
    
    /// <summary>
    /// If either credential is missing, a synchronous credentials request runs first; the event
    /// then gets whatever values app state holds, which may still be empty.
    /// </summary>
    private void OnSdkCredentialsRequired(object s, RequestCredentialsEventArgs e)
    {
        // the pango wrapper has asked us for the JWT as it needs it.
        if (string.IsNullOrEmpty(_appState.ApiCredentials.PangoJwt) || string.IsNullOrEmpty(_appState.ApiCredentials.PangoCarriedId))
        {
            _appState.APIClient.Execute<BaseResponse<PangoVpnResponse>>(new PangoVpnRequest());
        }

        e.Credential = new JWTCredential { Jwt = _appState.ApiCredentials.PangoJwt, CarrierId = _appState.ApiCredentials.PangoCarriedId };
    }

    /// <summary>
    /// async void handler, so every exception is caught here and none escapes to the SDK's event
    /// raiser.
    /// </summary>
    private async void OnSdkAuthenticationError(object s, EventArgs e)
    {
        try
        {
            await RequestFreshVpnCredentials();
        }
        catch (Exception exo)
        {
            Log.Exception(exo, nameof(RequestFreshVpnCredentials));
        }
    }
}
