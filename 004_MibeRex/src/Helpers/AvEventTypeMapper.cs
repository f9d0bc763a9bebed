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
        AvEventType.AvdOnSelfProtectionChanged => Event.PayloadOneofCase.AvdOnSelfProtectionChanged,
        AvEventType.AvdOnControlledFolderProtectionChanged => Event.PayloadOneofCase.AvdOnControlledFolderProtectionChanged,
        AvEventType.AvdOnProcessProtectionChanged => Event.PayloadOneofCase.AvdOnProcessProtectionChanged,
        AvEventType.AvdOnExtraAuthUsersStatusChanged => Event.PayloadOneofCase.AvdOnExtraAuthUsersStatusChanged,
        AvEventType.AvdOnExtraProtectionStatusUpdated => Event.PayloadOneofCase.AvdOnExtraProtectionStatusUpdated,
        AvEventType.AvdOnScanStatusChanged => Event.PayloadOneofCase.AvdOnScanStatusChanged,
        AvEventType.AvdOnScanStateChanged => Event.PayloadOneofCase.AvdOnScanStateChanged,
        AvEventType.AvdOnStaticScanDetection => Event.PayloadOneofCase.AvdOnStaticScanDetection,
        AvEventType.AvdOnDynamicScanDetection => Event.PayloadOneofCase.AvdOnDynamicScanDetection,
        AvEventType.AvdOnLicenceExpiryChanged => Event.PayloadOneofCase.AvdOnLicenceExpiryChanged,
        AvEventType.AvdOnLicenseChanged => Event.PayloadOneofCase.AvdOnLicenseChanged,
        AvEventType.AvdOnVdsMemoryExceeded => Event.PayloadOneofCase.AvdOnVdsMemoryExceeded,
        AvEventType.AvdOnDiskCleanupFinished => Event.PayloadOneofCase.AvdOnDiskCleanupFinished,
        AvEventType.AvdOnMemoryDetection => Event.PayloadOneofCase.AvdOnMemoryDetection,
        AvEventType.AvdOnDynamicScanStop => Event.PayloadOneofCase.AvdOnDynamicScanStop,
        AvEventType.AvdOnPeScanStart => Event.PayloadOneofCase.AvdOnPeScanStart,
        AvEventType.AvdOnPeScanStop => Event.PayloadOneofCase.AvdOnPeScanStop,
        AvEventType.AvdOnPeProtectionDetection => Event.PayloadOneofCase.AvdOnPeProtectionDetection,
        AvEventType.AvdOnPeHeuristicDetection => Event.PayloadOneofCase.AvdOnPeHeuristicDetection,
        AvEventType.AvdOnPeAmsiDetection => Event.PayloadOneofCase.AvdOnPeAmsiDetection,
        AvEventType.AvdOnPeBehaviourDetection => Event.PayloadOneofCase.AvdOnPeBehaviourDetection,
        AvEventType.AvdOnPeBehaviourMonitorStateChanged => Event.PayloadOneofCase.AvdOnPeBehaviourMonitorStateChanged,
        AvEventType.AvdOnPeProactiveTriageDetection => Event.PayloadOneofCase.AvdOnPeProactiveTriageDetection,
        AvEventType.AvdOnAllowedByUserDetection => Event.PayloadOneofCase.AvdOnAllowedByUserDetection,
        AvEventType.AvdOnFileActionException => Event.PayloadOneofCase.AvdOnFileActionException,
        AvEventType.AvdOnWscRegisterStateChange => Event.PayloadOneofCase.AvdOnWscRegisterStateChange,
        AvEventType.AvdOnClientListChanged => Event.PayloadOneofCase.AvdOnClientListChanged,
        AvEventType.AvdOnClientDisconnected => Event.PayloadOneofCase.AvdOnClientDisconnected,
        AvEventType.AvdOnClientAlreadyExist => Event.PayloadOneofCase.AvdOnClientAlreadyExist,
        AvEventType.AvdOnMigrationStatusChanged => Event.PayloadOneofCase.AvdOnMigrationStatusChanged,
        _ => Event.PayloadOneofCase.None
    };
}
