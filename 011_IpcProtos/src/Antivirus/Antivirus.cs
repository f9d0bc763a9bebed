#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.Antivirus {

  public static class AntivirusReflection {

    #region Descriptor
    /// <summary>
    /// Reading this property is what triggers the static constructor. Code that needs message or
    /// enum metadata by reflection should come through here.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this once, on first access to the class, and the runtime serializes that first
    /// run across threads, so callers need no locking.
    /// </summary>
    static AntivirusReflection() {
      // A malformed Base64 string throws FormatException here. Inside a static constructor, that
      // failure turns every later use of this class into a TypeInitializationException, not just
      // the first one.
      byte[] descriptorData = global::System.Convert.FromBase64String("<unreadable>");
      // The enum type order and message type order must match the order in which the serialized
      // descriptor declares them. Reordering, adding or dropping an entry without regenerating the
      // descriptor attaches the wrong parser and field names to a message. The Empty descriptor is
      // passed as a dependency so that types imported from it resolve when this file is built.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Ipc.Protos.Antivirus.DownloadInstallProgressState), typeof(global::Ipc.Protos.Antivirus.QualeRaInstallError), typeof(global::Ipc.Protos.Antivirus.RepairAvEngineProgressState), typeof(global::Ipc.Protos.Antivirus.QuarantineImplementation), typeof(global::Ipc.Protos.Antivirus.OnDemandScanStartingState), typeof(global::Ipc.Protos.Antivirus.OnDemandScanType), typeof(global::Ipc.Protos.Antivirus.OnDemandScanStatus), typeof(global::Ipc.Protos.Antivirus.AvFileTypesToScan), typeof(global::Ipc.Protos.Antivirus.VirusDetectedAction), typeof(global::Ipc.Protos.Antivirus.DefinitionsUpdatePeriod), typeof(global::Ipc.Protos.Antivirus.ScanSupportedAction), typeof(global::Ipc.Protos.Antivirus.ScanStartingState), typeof(global::Ipc.Protos.Antivirus.ChangeAvEngineType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.GetAntivirusStateRequest), global::Ipc.Protos.Antivirus.GetAntivirusStateRequest.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.AntivirusEnableState), global::Ipc.Protos.Antivirus.AntivirusEnableState.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.AntivirusVersionInfo), global::Ipc.Protos.Antivirus.AntivirusVersionInfo.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.AntivirusScanOverview), global::Ipc.Protos.Antivirus.AntivirusScanOverview.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.AntivirusFullState), global::Ipc.Protos.Antivirus.AntivirusFullState.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.LastOnDemandScanOverview), global::Ipc.Protos.Antivirus.LastOnDemandScanOverview.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.ActiveScanOverview), global::Ipc.Protos.Antivirus.ActiveScanOverview.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.DownloadAndInstallAvEngineRequest), global::Ipc.Protos.Antivirus.DownloadAndInstallAvEngineRequest.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.DownloadAndInstallAvEngineProgressResponse), global::Ipc.Protos.Antivirus.DownloadAndInstallAvEngineProgressResponse.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.ChangeAvEngineRequest), global::Ipc.Protos.Antivirus.ChangeAvEngineRequest.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.ChangeAvEngineResponse), global::Ipc.Protos.Antivirus.ChangeAvEngineResponse.Parser, new[]{ "<unreadable>", "<unreadable>" }, new[]{ "<unreadable>" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.RepairAvEngineStateRequest), global::Ipc.Protos.Antivirus.RepairAvEngineStateRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.RepairAvEngineProgressResponse), global::Ipc.Protos.Antivirus.RepairAvEngineProgressResponse.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.OnDemandScanRequest), global::Ipc.Protos.Antivirus.OnDemandScanRequest.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.OnDemandScanProgressUpdate), global::Ipc.Protos.Antivirus.OnDemandScanProgressUpdate.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, new[]{ "<unreadable>" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.OnDemandScanProgressFile), global::Ipc.Protos.Antivirus.OnDemandScanProgressFile.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.OnDemandScanProgressSummary), global::Ipc.Protos.Antivirus.OnDemandScanProgressSummary.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.StartOnDemandScanResponse), global::Ipc.Protos.Antivirus.StartOnDemandScanResponse.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.GetScanStateStreamRequest), global::Ipc.Protos.Antivirus.GetScanStateStreamRequest.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.QualeRaEngineUpdateStatus), global::Ipc.Protos.Antivirus.QualeRaEngineUpdateStatus.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.MalwareItem), global::Ipc.Protos.Antivirus.MalwareItem.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.RealTimeScanModeRequest), global::Ipc.Protos.Antivirus.RealTimeScanModeRequest.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.RealTimeScanModeResponse), global::Ipc.Protos.Antivirus.RealTimeScanModeResponse.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.WebShieldModeRequest), global::Ipc.Protos.Antivirus.WebShieldModeRequest.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.WebShieldModeResponse), global::Ipc.Protos.Antivirus.WebShieldModeResponse.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.GetQuarantinedItemsRequest), global::Ipc.Protos.Antivirus.GetQuarantinedItemsRequest.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.GetQuarantinedItemsResponse), global::Ipc.Protos.Antivirus.GetQuarantinedItemsResponse.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>" }, new[]{ "<unreadable>" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.QuarantinedItems), global::Ipc.Protos.Antivirus.QuarantinedItems.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.QuarantinedItem), global::Ipc.Protos.Antivirus.QuarantinedItem.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.QuarantineProviderError), global::Ipc.Protos.Antivirus.QuarantineProviderError.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.RestoreQuarantineItemRequest), global::Ipc.Protos.Antivirus.RestoreQuarantineItemRequest.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.RestoreQuarantineProgressResponse), global::Ipc.Protos.Antivirus.RestoreQuarantineProgressResponse.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.DeleteQuarantineItemsRequest), global::Ipc.Protos.Antivirus.DeleteQuarantineItemsRequest.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.DeleteQuarantineProgressResponse), global::Ipc.Protos.Antivirus.DeleteQuarantineProgressResponse.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.ProtectionStateRequest), global::Ipc.Protos.Antivirus.ProtectionStateRequest.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.ReinstallAvEngineRequest), global::Ipc.Protos.Antivirus.ReinstallAvEngineRequest.Parser, new[]{ "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.ProtectionStateResponse), global::Ipc.Protos.Antivirus.ProtectionStateResponse.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.ChangeOnDemandScanStateRequest), global::Ipc.Protos.Antivirus.ChangeOnDemandScanStateRequest.Parser, new[]{ "<unreadable>", "<unreadable>" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Antivirus.CustomScanDetails), global::Ipc.Protos.Antivirus.CustomScanDetails.Parser, new[]{ "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" }, null, null, null, null)
          }));
    }
    #endregion

  }

  #region Enums

  /// <summary>
  /// The numbers are what travels on the wire, and the client and the service must agree on them.
  /// Renaming a C# member is harmless, but renumbering or reusing a value breaks messages exchanged
  /// with an older peer. A number this build does not know is kept as a raw int cast to the enum,
  /// so switches need a default branch.
  /// </summary>
  public enum DownloadInstallProgressState {
    /// <summary>
    /// Because this state is 0, a progress message with the state field left out reads as
    /// Countdown.
    /// </summary>
    [pbr::OriginalName("DownloadInstallProgressCountdown")] DownloadInstallProgressCountdown = 0,
    [pbr::OriginalName("DownloadInstallProgressDownloading")] DownloadInstallProgressDownloading = 1,
    [pbr::OriginalName("DownloadInstallProgressInstalling")] DownloadInstallProgressInstalling = 2,
    [pbr::OriginalName("DownloadInstallProgressFinishing")] DownloadInstallProgressFinishing = 3,
    [pbr::OriginalName("DownloadInstallProgressNetworkOffline")] DownloadInstallProgressNetworkOffline = 4,
    [pbr::OriginalName("DownloadInstallProgressRetrying")] DownloadInstallProgressRetrying = 5,
  }

  /// <summary>
  /// Unknown is 0, so a response carrying no error code reads as Unknown and not as any specific
  /// cause.
  /// </summary>
  public enum QualeRaInstallError {
    [pbr::OriginalName("QualeRaInstallErrorUnknown")] QualeRaInstallErrorUnknown = 0,
    [pbr::OriginalName("QualeRaInstallErrorUnsupportedHardware")] QualeRaInstallErrorUnsupportedHardware = 1,
    [pbr::OriginalName("QualeRaInstallErrorLowDisk")] QualeRaInstallErrorLowDisk = 2,
    [pbr::OriginalName("QualeRaInstallErrorLowMemory")] QualeRaInstallErrorLowMemory = 3,
    [pbr::OriginalName("QualeRaInstallErrorActivationFailure")] QualeRaInstallErrorActivationFailure = 4,
  }

  /// <summary>
  /// Countdown is 0, so an unset state reads as Countdown, the same way
  /// DownloadInstallProgressState does.
  /// </summary>
  public enum RepairAvEngineProgressState {
    [pbr::OriginalName("RepairAvEngineProgressCountdown")] RepairAvEngineProgressCountdown = 0,
    [pbr::OriginalName("RepairAvEngineProgressActivating")] RepairAvEngineProgressActivating = 1,
    [pbr::OriginalName("RepairAvEngineProgressReinstalling")] RepairAvEngineProgressReinstalling = 2,
  }

  public enum QuarantineImplementation {
    /// <summary>
    /// A field that was never set reads as this zero value. Code choosing a quarantine route must
    /// handle the zero case explicitly rather than treat it as a usable choice.
    /// </summary>
    [pbr::OriginalName("QuarantineImplementationDangerousUnknown")] QuarantineImplementationDangerousUnknown = 0,
    [pbr::OriginalName("QuarantineImplementationUsePrivacyWizard")] QuarantineImplementationUsePrivacyWizard = 1,
    [pbr::OriginalName("QuarantineImplementationDoNotQuarantine")] QuarantineImplementationDoNotQuarantine = 2,
  }

  /// <summary>
  /// Zero is Busy, and zero is also what an unset or missing field reads as in proto3. A reply that
  /// leaves this field out is therefore seen as busy, not as running.
  /// </summary>
  public enum OnDemandScanStartingState {
    [pbr::OriginalName("OnDemandScanStateBusy")] OnDemandScanStateBusy = 0,
    [pbr::OriginalName("OnDemandScanStateSchedCancel")] OnDemandScanStateSchedCancel = 1,
    [pbr::OriginalName("OnDemandScanStateSchedCancelWhileMetered")] OnDemandScanStateSchedCancelWhileMetered = 2,
    [pbr::OriginalName("OnDemandScanStateRunning")] OnDemandScanStateRunning = 3,
  }

  /// <summary>
  /// Unknown is 0, so a request built without choosing a scan type sends Unknown. Custom (3) is the
  /// value to pair with custom scan details.
  /// </summary>
  public enum OnDemandScanType {
    [pbr::OriginalName("ScanTypeUnknown")] ScanTypeUnknown = 0,
    [pbr::OriginalName("ScanTypeQuick")] ScanTypeQuick = 1,
    [pbr::OriginalName("ScanTypeFull")] ScanTypeFull = 2,
    [pbr::OriginalName("ScanTypeCustom")] ScanTypeCustom = 3,
  }

  /// <summary>
  /// The engine default is 0 and is therefore what an unset field means. Scanning all files has to
  /// be requested explicitly with 1.
  /// </summary>
  public enum AvFileTypesToScan {
    [pbr::OriginalName("AvFileTypesToScanJustEngineDefault")] AvFileTypesToScanJustEngineDefault = 0,
    [pbr::OriginalName("AvFileTypesToScanAllFiles")] AvFileTypesToScanAllFiles = 1,
  }

  /// <summary>
  /// Unknown is 0, so an unset action reads as neither ignore nor quarantine and must be resolved
  /// by the receiver.
  /// </summary>
  public enum VirusDetectedAction {
    [pbr::OriginalName("VirusDetectedActionUnknown")] VirusDetectedActionUnknown = 0,
    [pbr::OriginalName("VirusDetectedActionIgnore")] VirusDetectedActionIgnore = 1,
    [pbr::OriginalName("VirusDetectedActionQuarantine")] VirusDetectedActionQuarantine = 2,
  }

  /// <summary>
  /// The values are ordinals, not durations: Hour is 2, not 60. Map each member to a time span
  /// explicitly. Unknown (0) is what an unset period reads as.
  /// </summary>
  public enum DefinitionsUpdatePeriod {
    [pbr::OriginalName("DefinitionsUpdatePeriodUnknown")] DefinitionsUpdatePeriodUnknown = 0,
    [pbr::OriginalName("DefinitionsUpdatePeriodFifteenMinutes")] DefinitionsUpdatePeriodFifteenMinutes = 1,
    [pbr::OriginalName("DefinitionsUpdatePeriodHour")] DefinitionsUpdatePeriodHour = 2,
    [pbr::OriginalName("DefinitionsUpdatePeriodSixHours")] DefinitionsUpdatePeriodSixHours = 3,
    [pbr::OriginalName("DefinitionsUpdatePeriodTwelveHours")] DefinitionsUpdatePeriodTwelveHours = 4,
  }

  /// <summary>
  /// Static is 0 and is the value an unset field carries, so a message that names no action reads
  /// as Static.
  /// </summary>
  public enum ScanSupportedAction {
    [pbr::OriginalName("ScanSupportedActionStatic")] ScanSupportedActionStatic = 0,
    [pbr::OriginalName("ScanSupportedActionHttpResponse")] ScanSupportedActionHttpResponse = 1,
    [pbr::OriginalName("ScanSupportedActionHttpsResponse")] ScanSupportedActionHttpsResponse = 2,
  }

  /// <summary>
  /// This enum numbers its states differently from OnDemandScanStartingState: Running is 4 here and
  /// 3 there, and value 3 here is ExternalDrivesNotScanned. Convert between the two by name, never
  /// by casting the integer.
  /// </summary>
  public enum ScanStartingState {
    [pbr::OriginalName("ScanStartingBusy")] ScanStartingBusy = 0,
    [pbr::OriginalName("ScanStartingSchedCancel")] ScanStartingSchedCancel = 1,
    [pbr::OriginalName("ScanStartingSchedCancelWhileMetered")] ScanStartingSchedCancelWhileMetered = 2,
    [pbr::OriginalName("ScanStartingExternalDrivesNotScanned")] ScanStartingExternalDrivesNotScanned = 3,
    [pbr::OriginalName("ScanStartingRunning")] ScanStartingRunning = 4,
  }

  #endregion

}

#endregion Designer generated code
