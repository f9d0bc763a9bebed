/*
 * Converts the service's stored user preferences into the gRPC message sent over IPC. It also
 * translates VPN connection types and transport protocols between the on-disk enums, the gRPC
 * enums and the vpn.wrapper enums used to connect. ToGrpcDto builds the top-level message with
 * empty sub-messages, then fills their repeated lists through the three list helpers. The
 * connection-type mappings to and from gRPC pair Automatic with Unknown, so each of the four
 * values round-trips unchanged. The ToPango mappings fall back to IKEv2 for any unmatched value,
 * and the transport mappings fall back to DEFAULT.
 */
using SecurityService.Configuration.LocalDisk;
using Google.Protobuf.Collections;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using Grpc.Core;
using Utilizr.Vpn;
using vpn.wrapper;
using ConnectProtocol = vpn.wrapper.ConnectProtocol;
using ConnectTransport = vpn.wrapper.ConnectTransport;
using CustomScanDetails = Ipc.Protos.Antivirus.CustomScanDetails;
using OpenVpnProtocol = SecurityService.Services.Vpn.OpenVpnProtocol;
using UITheme = SecurityService.Configuration.LocalDisk.UITheme;
using UserPreferences = SecurityService.Configuration.LocalDisk.UserPreferences;
using VpnConnectionType = Utilizr.Vpn.ConnectionType;

namespace SecurityService.Configuration.IpcDtoHelpers;

/// <summary>
/// Holds only extension methods and caches nothing, so each call builds its output afresh from the
/// preferences passed in.
/// </summary>
internal static class UserPreferencesEx
{
  /// <summary>
  /// Returns a new list on each call. With includeInternals false, which is what ToGrpcDto passes
  /// by default, entries flagged Internal are hidden.
  /// </summary>
  internal static RepeatedField<AllowListItem> ToGrpcAllowedItemsList(this UserPreferences userPrefs, bool includeInternals = false)
  {
    var list = new RepeatedField<AllowListItem>();
    // A null AllowedItems collection yields an empty list rather than an error.
    if (userPrefs.AllowedItems != null)
    {
      foreach (AllowedItem item in userPrefs.AllowedItems)
      {
        // Null entries are always dropped. For example, items A (Internal) and B with
        // includeInternals false give a list holding only B's DTO, while true gives both.
        if (item != null && (includeInternals || !item.Internal))
          list.Add(item.ToGrpcDto());
      }
    }
    return list;
  }

  /// <summary>
  /// Copies each schedule's enabled flag, scan type, period, day and hour one-to-one, keeping the
  /// source order.
  /// </summary>
  internal static RepeatedField<ScanSchedulesSetting> ToGrpcScheduledSettingList(this UserPreferences userPrefs)
  {
    var scanScheduleSettings = userPrefs.ScanScheduleSettings;

    // The spread collection expression fills a RepeatedField through its Add method, so the result
    // is a fresh list not tied to the preferences object.
    return [
      ..scanScheduleSettings.Select(i => new ScanSchedulesSetting()
      {
        EnableScan = i.Enabled,
        ScanType = i.ScanType,
        Period = i.Period,
        Day = i.Day,
        Hour = i.Hour
      })
    ];
  }

  /// <summary>
  /// Builds one CustomScanDetails message per saved custom scan, in saved order.
  /// </summary>
  internal static RepeatedField<CustomScanDetails> ToGrpcCustomScanList(this UserPreferences userPrefs)
  {
    var scans = userPrefs.SavedCustomScans;
    var list = new RepeatedField<CustomScanDetails>();
    // Each saved scan's archive flag, detection action and file-type setting are copied as they
    // are, and only the name gets a null guard.
    foreach (LocalDisk.CustomScanDetails csd in scans)
    {
      // Protobuf string setters reject null, so a missing scan name becomes an empty string.
      var details = new CustomScanDetails()
      {
        CustomScanName = csd.Name ?? string.Empty,
        IncludeArchive = csd.ScanArchives,
        DetectionAction = csd.VirusDetectedAction,
        FilesToScan = csd.FileTypesToScan
      };
      // Files and Folders are get-only repeated fields on the generated message, so their contents
      // are appended after construction instead of in the initializer.
      details.Files.AddRange(csd.Files);
      details.Folders.AddRange(csd.Folders);

      list.Add(details);
    }
    return list;
  }

  /// <summary>
  /// includeAllowListInternals is passed through to ToGrpcAllowedItemsList. With the default false,
  /// internal allow-list entries are left out of the result.
  /// </summary>
  internal static Ipc.Protos.SSApp.UserPreferences ToGrpcDto(
    this UserPreferences userPreferences,
    bool includeAllowListInternals = false)
  {
    // The theme maps Light and Dark directly and any other value to ThemeUnknown. The VPN
    // connection type goes through ToGrpcVpnConnectionType, so Automatic is sent as Unknown.
    // VirusVaultFailoverPath becomes an empty string when null because protobuf string fields
    // reject null. ScanSchedule, AllowList and CustomScans are created empty here so their
    // repeated fields can be filled below.
    var grpc = new Ipc.Protos.SSApp.UserPreferences
    {
      UiTheme = userPreferences.Theme switch
      {
        UITheme.Light => Ipc.Protos.SSApp.UITheme.Light,
        UITheme.Dark => Ipc.Protos.SSApp.UITheme.Dark,
        _ => Ipc.Protos.SSApp.UITheme.ThemeUnknown
      },
      PerformMissedScans = userPreferences.PerformMissedScans,
      ScanSchedule = new ScanSchedulePreferences()
      {
        IsEnabled = userPreferences.EnableScheduledScans
      },
      CustomScans = new CustomScanPreferences(),
      AllowList = new AllowListPreferences(),
      CleanUpScan = new CleanUpScanPreferences()
      {
        IncludeJunkScanner = userPreferences.CleanUpScanIncludesJunk,
        IncludeStartupScanner = userPreferences.CleanUpScanIncludesStartup,
        IncludeWebBrowserScanner = userPreferences.CleanUpScanIncludesWebBrowser
      },
      Vpn = new VpnPreferences
      {
        VpnConnectionProtocol = ToGrpcVpnConnectionType(userPreferences.VpnConnectionType),
        OpenVpnProtocol = userPreferences.VpnProtocolOpenVpn,
        HydraProtocol = userPreferences.VpnProtocolHydra,
        EnableVpnAutoConnectOnUnsecuredWifi = userPreferences.EnableVpnAutoConnectOnUnsecuredWifi
      },
      PasswordVaultPreferences = new PasswordVaultPreferences
      {
        AutoLockTimeoutMs = userPreferences.PasswordVaultAutoLockTimeoutMs,
        UnsavedAction = userPreferences.PasswordVaultUnsavedAction
      },
      GameMode = new GameModePreferences()
      {
        EnableGameMode = userPreferences.GameModeEnabled
      },
      Notifications = new NotificationPreferences()
      {
        SilentModeEnabled = userPreferences.SilentMode,
        AvStartFinishScanEnabled = userPreferences.AvStartFinishNotificationEnabled,
        VpnEnabled = userPreferences.VpnNotificationEnabled,
        WifiInsecureEnabled = userPreferences.WifiNotificationEnabled,
        OffersEnabled = userPreferences.OffersNotificationEnabled,
        ShowBadgeSecurityRoundup = userPreferences.ShowBadgeSecurityRoundup,
        PasswordVaultAutoLock = userPreferences.ShowPasswordVaultAutoLockNotification
      },
      Advanced = new AdvancedPreferences
      {
        EnableRealTimeAtSystemStart = userPreferences.EnableRealTimeAtSystemStart,
        EnableWebShieldAtSystemStart = userPreferences.EnableWebShieldAtSystemStart,
        EnableCloudScanningRealtime = userPreferences.EnableCloudScanningRealtime,
        EnableCloudScanningWebShield = userPreferences.EnableCloudScanningWebShield,
        EnableCloudScanningOnDemand = userPreferences.EnableCloudScanningOnDemand,
        FastOnDemandScans = userPreferences.FastOnDemandScans,
        ScanExternalDrives = userPreferences.ScanExternalDrives,
        VirusVaultFailoverPath = userPreferences.VirusVaultFailoverPath ?? string.Empty,
        AdvancedLogging = userPreferences.AdvancedLogging,
        ReleaseChannel = userPreferences.ReleaseChannel,
        AvFileTypesToScan = userPreferences.FileTypesToScan,
        VirusDetectedAction = userPreferences.VirusDetectedAction,
        VirusDefinitionsUpdatePeriod = userPreferences.VirusDefinitionsPeriod,
        ScanArchivesOnDemand = userPreferences.ScanArchivesOnDemand,
        ScanArchivesOnAccess = userPreferences.ScanArchivesOnAccess,
        ShowUiOnStart = userPreferences.ShowUiOnStart
      }
    };
    // Repeated fields on generated protobuf messages have no setter, so the three lists are
    // appended after the object is built. These calls depend on the sub-messages created above
    // being non-null.
    grpc.ScanSchedule.ScheduledScans.AddRange(userPreferences.ToGrpcScheduledSettingList());
    // The second argument decides whether internal allow-list entries reach the client, while the
    // other two lists take no filter.
    grpc.AllowList.AllowListItems.AddRange(userPreferences.ToGrpcAllowedItemsList(includeAllowListInternals));
    grpc.CustomScans.Saved.AddRange(userPreferences.ToGrpcCustomScanList());
    return grpc;
  }

  /// <summary>
  /// Converts the VPN connection type to the corresponding ConnectProtocol value used by the VPN service.
  /// </summary>
  /// <param name="connectionType">The VPN connection type to convert.</param>
  /// <returns>Equivalent <see cref="ConnectProtocol"/> value.</returns>
  internal static ConnectProtocol ToPango(this VpnConnectionType connectionType) => connectionType switch
  {
    VpnConnectionType.Automatic => ConnectProtocol.DEFAULT,
    VpnConnectionType.Hydra => ConnectProtocol.HYDRA,
    VpnConnectionType.OpenVPN => ConnectProtocol.OPEN_VPN,
    _ => ConnectProtocol.IKEv2
  };

  /// <summary>
  /// Converts the gRPC VPN connection type to the corresponding ConnectProtocol value.
  /// </summary>
  /// <param name="vpnConnectionType">The gRPC VPN connection type to convert.</param>
  /// <returns>Equivalent <see cref="ConnectProtocol"/> value.</returns>
  internal static ConnectProtocol ToPango(this Ipc.Protos.Vpn.VpnConnectionType vpnConnectionType)
    => vpnConnectionType switch
    {
      Ipc.Protos.Vpn.VpnConnectionType.Hydra => ConnectProtocol.HYDRA,
      Ipc.Protos.Vpn.VpnConnectionType.OpenVpn => ConnectProtocol.OPEN_VPN,
      Ipc.Protos.Vpn.VpnConnectionType.Unknown => ConnectProtocol.DEFAULT,
      _ => ConnectProtocol.IKEv2
    };

  /// <summary>
  /// Converts a reseller <see cref="VpnConnectionType"/> and the corresponding
  /// user preferences into the equivalent Pango <see cref="ConnectTransport"/> value
  /// that should be used when connecting to the VPN service.
  /// The method reads the transport protocol from the user preferences when the
  /// connection type is OpenVpn or Hydra.
  /// </summary>
  /// <param name="connectionType">The reseller VPN connection type.</param>
  /// <param name="preferences">Current user preferences that contain the transport protocol.</param>
  /// <returns>Equivalent <see cref="ConnectTransport"/> value.</returns>
  internal static ConnectTransport ToPangoTransport(
    this VpnConnectionType connectionType,
    LocalDisk.UserPreferences preferences)
      => connectionType switch
      {
        VpnConnectionType.OpenVPN => preferences.VpnProtocolOpenVpn.ToPangoTransport(),
        VpnConnectionType.Hydra => preferences.VpnProtocolHydra.ToPangoTransport(),
        _ => ConnectTransport.DEFAULT
      };

  /// <summary>
  /// Converts a gRPC <see cref="TransportLayerProtocol"/> to its Pango equivalent
  /// transport value.
  /// </summary>
  /// <param name="protocol">The gRPC transport protocol to convert.</param>
  /// <returns>Equivalent <see cref="ConnectTransport"/> value.</returns>
  internal static ConnectTransport ToPangoTransport(this TransportLayerProtocol protocol)
    => protocol switch
    {
      TransportLayerProtocol.TCP => ConnectTransport.TCP,
      TransportLayerProtocol.UDP => ConnectTransport.UDP,
      _ => ConnectTransport.DEFAULT
    };

  /// <summary>
  /// Maps the internal <see cref="VpnConnectionType"/> enum to the corresponding
  /// gRPC <see cref="VpnConnectionType"/> value.
  /// </summary>
  /// <param name="connectionType">The internal VPN connection type.</param>
  /// <returns>Equivalent gRPC <see cref="VpnConnectionType"/>.</returns>
  internal static Ipc.Protos.Vpn.VpnConnectionType ToGrpcVpnConnectionType(this VpnConnectionType connectionType)
    => connectionType switch
    {
      VpnConnectionType.IPsec => Ipc.Protos.Vpn.VpnConnectionType.Ipsec,
      VpnConnectionType.Hydra => Ipc.Protos.Vpn.VpnConnectionType.Hydra,
      VpnConnectionType.OpenVPN => Ipc.Protos.Vpn.VpnConnectionType.OpenVpn,
      _ => Ipc.Protos.Vpn.VpnConnectionType.Unknown
    };

  /// <summary>
  /// Maps the gRPC <see cref="VpnConnectionType"/> enum to the corresponding
  /// internal <see cref="VpnConnectionType"/> value.
  /// </summary>
  /// <param name="vpnConnectionType">The gRPC VPN connection type.</param>
  /// <returns>Equivalent internal <see cref="VpnConnectionType"/>.</returns>
  internal static VpnConnectionType ToUtilizrVpnConnectionType(this Ipc.Protos.Vpn.VpnConnectionType vpnConnectionType)
    => vpnConnectionType switch
    {
      Ipc.Protos.Vpn.VpnConnectionType.Ipsec => VpnConnectionType.IPsec,
      Ipc.Protos.Vpn.VpnConnectionType.Hydra => VpnConnectionType.Hydra,
      Ipc.Protos.Vpn.VpnConnectionType.OpenVpn => VpnConnectionType.OpenVPN,
      _ => VpnConnectionType.Automatic
    };

  /// <summary>
  /// Only TCP maps to TCP. For example, OpenVpnProtocol.TCP gives TCP, and every other value,
  /// whatever it is, is reported as UDP.
  /// </summary>
  internal static Ipc.Protos.Vpn.TransportLayerProtocol ToGrpcVpnTransportProtocol(this OpenVpnProtocol openVpnProtocol)
    => openVpnProtocol == OpenVpnProtocol.TCP
      ? Ipc.Protos.Vpn.TransportLayerProtocol.TCP
      : Ipc.Protos.Vpn.TransportLayerProtocol.UDP;
}
