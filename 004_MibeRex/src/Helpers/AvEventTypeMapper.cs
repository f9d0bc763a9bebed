using MibeRex.Common;
using Torroren.Sdk;

namespace MibeRex.Helpers;

/// <summary>
/// Provides mapping between MibeRex event types and protobuf PayloadOneofCase.
/// </summary>
internal static class AvEventTypeMapper
{
    /// <summary>
    /// Converts an <see cref="AvEventType"/> to its corresponding protobuf <see cref="Event.PayloadOneofCase"/>.
    /// </summary>
    /// <param name="eventType">The MibeRex event type.</param>
    /// <returns>The corresponding protobuf payload case, or <see cref="Event.PayloadOneofCase.None"/>.</returns>
    public static Event.PayloadOneofCase ToPayloadCase(AvEventType eventType) => eventType switch
    {
        AvEventType.StatusChanged => Event.PayloadOneofCase.StatusChanged,
        AvEventType.DomainBlacklisted => Event.PayloadOneofCase.DomainBlacklisted,
        AvEventType.FileDetected => Event.PayloadOneofCase.FileDetected,
        AvEventType.WebContentCategoryMatch => Event.PayloadOneofCase.WebContentCategoryMatch,
        AvEventType.InvalidCertificate => Event.PayloadOneofCase.InvalidCertificate,
        AvEventType.UpdateStatusChanged => Event.PayloadOneofCase.UpdateStatusChanged,
        AvEventType.UpdateFinished => Event.PayloadOneofCase.UpdateFinished,
        AvEventType.ScanStatusChanged => Event.PayloadOneofCase.ScanStatusChanged,
        AvEventType.TotalFilesCalculated => Event.PayloadOneofCase.TotalFilesCalculated,
        AvEventType.CurrentScannedFileChanged => Event.PayloadOneofCase.CurrentScannedFileChanged,
        AvEventType.FileScanFinished => Event.PayloadOneofCase.FileScanFinished,
        AvEventType.MalwareFound => Event.PayloadOneofCase.MalwareFound,
        AvEventType.RemediationFinished => Event.PayloadOneofCase.RemediationFinished,
        AvEventType.ScanSessionFinished => Event.PayloadOneofCase.ScanSessionFinished,
        AvEventType.RealtimeProtectionStatusChanged => Event.PayloadOneofCase.RealtimeProtectionStatusChanged,
        AvEventType.MalwareDetected => Event.PayloadOneofCase.MalwareDetected,
        AvEventType.FileAccessBlocked => Event.PayloadOneofCase.FileAccessBlocked,
        AvEventType.RealtimeRemediationFinished => Event.PayloadOneofCase.RealtimeRemediationFinished,
        AvEventType.RebootNeeded => Event.PayloadOneofCase.RebootNeeded,
        AvEventType.BehaviorDetection => Event.PayloadOneofCase.BehaviorDetection,
        AvEventType.QuickScanNeeded => Event.PayloadOneofCase.QuickScanNeeded,
        AvEventType.QuarantineItemAdded => Event.PayloadOneofCase.QuarantineItemAdded,
        AvEventType.QuarantineItemRemoved => Event.PayloadOneofCase.QuarantineItemRemoved,
        AvEventType.WscRegistered => Event.PayloadOneofCase.WscRegistered,
        AvEventType.OndemandScanprogressCount => Event.PayloadOneofCase.OndemandScanprogressCount,
        AvEventType.RealtimeScannedfileCount => Event.PayloadOneofCase.RealtimeScannedfileCount,
        AvEventType.TotalFilesCalculationCompleted => Event.PayloadOneofCase.TotalFilesCalculationCompleted,
        AvEventType.QuarantineMigrationCompleted => Event.PayloadOneofCase.QuarantineMigrationCompleted,
        AvEventType.ExtraAuthUserStatusChanged => Event.PayloadOneofCase.ExtraAuthUserStatusChanged,
        AvEventType.ExclusionUpdated => Event.PayloadOneofCase.ExclusionUpdated,
        _ => Event.PayloadOneofCase.None
    };
}
