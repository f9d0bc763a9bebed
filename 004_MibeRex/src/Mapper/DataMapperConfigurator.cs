/*
 * Builds a DataMapper by registering 19 type pairs between the Torroren.Sdk protobuf types and the
 * matching MibeRex.Common types, once in each direction. Every call creates and fills a new
 * mapper; nothing is cached or shared between calls.
 */
namespace MibeRex.Mapper;

/// <summary>
/// Configures and creates a <see cref="DataMapper"/> with all protobuf ↔ common type mappings.
/// </summary>
public static class DataMapperConfigurator
{
    /// <summary>
    /// Creates a configured <see cref="DataMapper"/> instance with all type mappings registered.
    /// </summary>
    /// <returns>A configured <see cref="DataMapper"/> instance.</returns>
    public static DataMapper CreateMapper()
    {
        // A new instance per call, so callers wanting one shared mapper must keep the returned
        // object themselves.
        var mapper = new DataMapper();

        // The type arguments go source then destination, so this block registers Torroren.Sdk to
        // MibeRex.Common.
        mapper.Register<Torroren.Sdk.FileScanPolicy, MibeRex.Common.FileScanPolicy>();
        mapper.Register<Torroren.Sdk.ArchiveScanOption, MibeRex.Common.ArchiveScanOption>();
        mapper.Register<Torroren.Sdk.ArchiveTypes, MibeRex.Common.ArchiveTypes>();
        mapper.Register<Torroren.Sdk.ScanStatus, MibeRex.Common.ScanStatus>();
        mapper.Register<Torroren.Sdk.FileScanResult, MibeRex.Common.FileScanResult>();
        mapper.Register<Torroren.Sdk.ScanTemplates, MibeRex.Common.ScanTemplates>();
        mapper.Register<Torroren.Sdk.RtpScanResult, MibeRex.Common.RtpScanResult>();
        mapper.Register<Torroren.Sdk.ProtectionStatus, MibeRex.Common.ProtectionStatus>();
        mapper.Register<Torroren.Sdk.ExtraAuthUserStatus, MibeRex.Common.ExtraAuthUserStatus>();

        // Second group in the same direction; each type here has its counterpart in the reverse
        // block below.
        mapper.Register<Torroren.Sdk.UpdateLicenseResult, MibeRex.Common.UpdateLicenseResult>();
        mapper.Register<Torroren.Sdk.UpdateResult, MibeRex.Common.UpdateResult>();
        mapper.Register<Torroren.Sdk.OnAccessScanState, MibeRex.Common.OnAccessScanState>();
        mapper.Register<Torroren.Sdk.OnBehaviourDetectAction, MibeRex.Common.OnBehaviourDetectAction>();
        mapper.Register<Torroren.Sdk.WscRegisterState, MibeRex.Common.WscRegisterState>();
        mapper.Register<Torroren.Sdk.MigrationStatus, MibeRex.Common.MigrationStatus>();
        mapper.Register<Torroren.Sdk.LogLevel, MibeRex.Common.LogLevel>();
        mapper.Register<Torroren.Sdk.ExclusionAction, MibeRex.Common.ExclusionAction>();
        mapper.Register<Torroren.Sdk.ExclusionResult, MibeRex.Common.ExclusionResult>();
        mapper.Register<Torroren.Sdk.ExclusionType, MibeRex.Common.ExclusionType>();

        // Reverse mappings (Common → protobuf)
        mapper.Register<MibeRex.Common.FileScanPolicy, Torroren.Sdk.FileScanPolicy>();
        // The reverse list mirrors the forward one type for type and in the same order, so a new
        // pair needs a line in both halves to be registered both ways.
        mapper.Register<MibeRex.Common.ArchiveScanOption, Torroren.Sdk.ArchiveScanOption>();
        mapper.Register<MibeRex.Common.ArchiveTypes, Torroren.Sdk.ArchiveTypes>();
        mapper.Register<MibeRex.Common.ScanStatus, Torroren.Sdk.ScanStatus>();
        mapper.Register<MibeRex.Common.FileScanResult, Torroren.Sdk.FileScanResult>();
        mapper.Register<MibeRex.Common.ScanTemplates, Torroren.Sdk.ScanTemplates>();
        mapper.Register<MibeRex.Common.RtpScanResult, Torroren.Sdk.RtpScanResult>();
        mapper.Register<MibeRex.Common.ProtectionStatus, Torroren.Sdk.ProtectionStatus>();
        mapper.Register<MibeRex.Common.ExtraAuthUserStatus, Torroren.Sdk.ExtraAuthUserStatus>();

        mapper.Register<MibeRex.Common.UpdateLicenseResult, Torroren.Sdk.UpdateLicenseResult>();
        mapper.Register<MibeRex.Common.UpdateResult, Torroren.Sdk.UpdateResult>();
        mapper.Register<MibeRex.Common.OnAccessScanState, Torroren.Sdk.OnAccessScanState>();
        mapper.Register<MibeRex.Common.OnBehaviourDetectAction, Torroren.Sdk.OnBehaviourDetectAction>();
        mapper.Register<MibeRex.Common.WscRegisterState, Torroren.Sdk.WscRegisterState>();
        mapper.Register<MibeRex.Common.MigrationStatus, Torroren.Sdk.MigrationStatus>();
        mapper.Register<MibeRex.Common.LogLevel, Torroren.Sdk.LogLevel>();
        mapper.Register<MibeRex.Common.ExclusionAction, Torroren.Sdk.ExclusionAction>();
        mapper.Register<MibeRex.Common.ExclusionResult, Torroren.Sdk.ExclusionResult>();
        mapper.Register<MibeRex.Common.ExclusionType, Torroren.Sdk.ExclusionType>();

        // Returned with 38 registrations in place, 19 in each direction.
        return mapper;
    }
}
