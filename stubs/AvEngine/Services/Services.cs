// Stand-in for the AV engine that MibeRex connects to: the Torroren.Sdk gRPC services it calls.

using System.Globalization;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Torroren.Sdk;
using Torroren.Sdk.Common;

namespace AvEngine.Services;

public sealed class EventServiceImpl(Engine engine) : EventService.EventServiceBase
{
    public override async Task StreamEvents(Empty request, IServerStreamWriter<Event> responseStream, ServerCallContext context)
    {
        var channel = engine.Events.Subscribe();
        try
        {
            await foreach (var evt in channel.Reader.ReadAllAsync(context.CancellationToken))
                await responseStream.WriteAsync(evt);
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            engine.Events.Unsubscribe(channel);
        }
    }
}

public sealed class ConfigurationServiceImpl : Torroren.Sdk.Config.ConfigurationService.ConfigurationServiceBase
{
    // The engine stand-in is no license server and accepts no license: the handshake is refused
    // (PermissionDenied, which MibeRex reports as AvLicenseException), and the license it reports
    // has expired.
    public override Task<Torroren.Sdk.Config.ServicePubkey> SecurityHandshake(Torroren.Sdk.Config.DeviceLicense request, ServerCallContext context) =>
        throw new RpcException(new Status(StatusCode.PermissionDenied, "The license is not valid."));

    public override Task<StringResponse> GetLicenseExpirationDate(Empty request, ServerCallContext context) =>
        Task.FromResult(new StringResponse { Value = "2000-01-01T00:00:00Z" });
}

public sealed class ExtraAuthSessionServiceImpl(Engine engine) : Torroren.Sdk.ExtraAuthSession.ExtraAuthSessionService.ExtraAuthSessionServiceBase
{
    public override Task<Empty> Initialize(Torroren.Sdk.ExtraAuthSession.ExtraAuthSessionInitParameters request, ServerCallContext context)
    {
        lock (engine.Lock) engine.ExtraAuthConfig = request.ExtraAuthConfig;
        return Task.FromResult(new Empty());
    }
}

public sealed class OnDemandScanServiceImpl(Engine engine) : Torroren.Sdk.Ondemandscan.OnDemandScanService.OnDemandScanServiceBase
{
    public override Task<Empty> StartCustomizedScan(Torroren.Sdk.Ondemandscan.StartCustomizedScanRequest request, ServerCallContext context)
    {
        if (request.Paths.Count == 0 && request.PredefinedScans.Count == 0)
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Nothing to scan."));
        engine.Scanner.Start(request.Paths, request.PredefinedScans, request.ScanConfiguration);
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> StopScan(Empty request, ServerCallContext context)
    {
        engine.Scanner.Stop();
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> PauseScan(Empty request, ServerCallContext context)
    {
        engine.Scanner.Pause();
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> ResumeScan(Empty request, ServerCallContext context)
    {
        engine.Scanner.Resume();
        return Task.FromResult(new Empty());
    }

    public override Task<ScanSettings> GetDefaultSettings(Empty request, ServerCallContext context) =>
        Task.FromResult(Scanner.DefaultSettings());
}

public sealed class QuarantineServiceImpl(Engine engine) : Torroren.Sdk.Quarantine.QuarantineService.QuarantineServiceBase
{
    public override Task<Empty> RestoreFromQuarantine(Torroren.Sdk.Quarantine.RestoreRequest request, ServerCallContext context)
    {
        engine.Quarantine.Restore(request.Index, null, request.AddToExclusion);
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> RestoreLocationFromQuarantine(Torroren.Sdk.Quarantine.RestoreLocationRequest request, ServerCallContext context)
    {
        engine.Quarantine.Restore(request.Index, request.DestinationPath, request.AddToExclusion);
        return Task.FromResult(new Empty());
    }

    public override Task<Empty> DeleteFromQuarantine(Torroren.Sdk.Quarantine.DeletionRequest request, ServerCallContext context)
    {
        engine.Quarantine.Delete(request.Index);
        return Task.FromResult(new Empty());
    }

    public override Task<Torroren.Sdk.Quarantine.QuarantineItemList> GetQuarantineItems(Empty request, ServerCallContext context)
    {
        var list = new Torroren.Sdk.Quarantine.QuarantineItemList();
        list.Items.AddRange(engine.Quarantine.Items);
        return Task.FromResult(list);
    }
}

public sealed class ScanExclusionsServiceImpl(Engine engine) : Torroren.Sdk.Scanexclusions.ScanExclusionsService.ScanExclusionsServiceBase
{
    public override Task<StringListResponse> GetExcludedPaths(Empty request, ServerCallContext context) => Task.FromResult(List(engine.Exclusions.Paths));

    public override Task<Empty> AddExcludedPath(FilePathRequest request, ServerCallContext context) => Done(engine.Exclusions.AddPath(request.Path));

    public override Task<Empty> RemoveExcludedPath(FilePathRequest request, ServerCallContext context) => Done(engine.Exclusions.RemovePath(request.Path));

    public override Task<StringListResponse> GetExcludedProcesses(Empty request, ServerCallContext context) => Task.FromResult(List(engine.Exclusions.Processes));

    public override Task<Empty> AddExcludedProcess(FilePathRequest request, ServerCallContext context) => Done(engine.Exclusions.AddProcess(request.Path));

    public override Task<Empty> RemoveExcludedProcess(FilePathRequest request, ServerCallContext context) => Done(engine.Exclusions.RemoveProcess(request.Path));

    private static StringListResponse List(IEnumerable<string> values)
    {
        var response = new StringListResponse();
        response.Values.AddRange(values);
        return response;
    }

    // The outcome of a change is reported through the ExclusionUpdated event; only a bad argument fails the call.
    private static Task<Empty> Done(ExclusionResult result)
    {
        if (result == ExclusionResult.InvalidArgument)
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Empty exclusion."));
        return Task.FromResult(new Empty());
    }
}

public sealed class RealTimeProtectionServiceImpl(Engine engine) : Torroren.Sdk.Rtp.RealTimeProtectionService.RealTimeProtectionServiceBase
{
    public override Task<BooleanResponse> IsProtectionEnabled(Empty request, ServerCallContext context) => Bool(engine.RealTimeProtectionEnabled);

    public override Task<Empty> DisableProtection(Empty request, ServerCallContext context) => SetProtection(false);

    public override Task<Empty> EnableProtection(Empty request, ServerCallContext context) => SetProtection(true);

    public override Task<ArchivesSettings> GetArchiveSettings(Empty request, ServerCallContext context) =>
        Task.FromResult(new ArchivesSettings { IsArchiveScanEnabled = engine.ArchiveScanEnabled });

    public override Task<Empty> SetArchiveSettings(ArchivesSettings request, ServerCallContext context) => Set(() => engine.ArchiveScanEnabled = request.IsArchiveScanEnabled);

    public override Task<StringListResponse> GetDefaultFilteredFileExtensions(Empty request, ServerCallContext context) => Task.FromResult(List(Engine.DefaultFilteredFileExtensions));

    public override Task<StringListResponse> GetFilteredFileExtensions(Empty request, ServerCallContext context)
    {
        lock (engine.Lock) return Task.FromResult(List(engine.FilteredFileExtensions.ToList()));
    }

    public override Task<Empty> SetFilteredFileExtensions(StringListRequest request, ServerCallContext context) => Set(() => engine.FilteredFileExtensions = request.Items.ToList());

    public override Task<BooleanResponse> GetBehaviorDetectionsEnabled(Empty request, ServerCallContext context) => Bool(engine.BehaviorDetectionsEnabled);

    public override Task<Empty> SetBehaviorDetectionsEnabled(BooleanRequest request, ServerCallContext context) => Set(() => engine.BehaviorDetectionsEnabled = request.Value);

    public override Task<BooleanResponse> GetUrlBackendScanEnabled(Empty request, ServerCallContext context) => Bool(engine.UrlBackendScanEnabled);

    public override Task<Empty> SetUrlBackendScanEnabled(BooleanRequest request, ServerCallContext context) => Set(() => engine.UrlBackendScanEnabled = request.Value);

    public override Task<BooleanResponse> GetProtectionBackendScanEnabled(Empty request, ServerCallContext context) => Bool(engine.ProtectionBackendScanEnabled);

    public override Task<Empty> SetProtectionBackendScanEnabled(BooleanRequest request, ServerCallContext context) => Set(() => engine.ProtectionBackendScanEnabled = request.Value);

    public override Task<Empty> SetQuarantineEnabled(BooleanRequest request, ServerCallContext context) => Set(() => engine.QuarantineEnabled = request.Value);

    private Task<Empty> SetProtection(bool enabled)
    {
        lock (engine.Lock) engine.RealTimeProtectionEnabled = enabled;
        engine.Events.Publish(new Event
        {
            RealtimeProtectionStatusChanged = new EventRealTimeProtectionStatusChanged { Status = enabled ? OnAccessScanState.ProtectionStatusEnabled : OnAccessScanState.ProtectionStatusDisabled }
        });
        return Task.FromResult(new Empty());
    }

    private Task<Empty> Set(Action change)
    {
        lock (engine.Lock) change();
        return Task.FromResult(new Empty());
    }

    private static Task<BooleanResponse> Bool(bool value) => Task.FromResult(new BooleanResponse { Value = value });

    private static StringListResponse List(IEnumerable<string> values)
    {
        var response = new StringListResponse();
        response.Values.AddRange(values);
        return response;
    }
}

public sealed class NetGuardServiceImpl(Engine engine) : Torroren.Sdk.Netguard.NetGuardService.NetGuardServiceBase
{
    public override Task<Empty> StartProtection(Empty request, ServerCallContext context) => SetActive(true);

    public override Task<Empty> StopProtection(Empty request, ServerCallContext context) => SetActive(false);

    public override Task<BooleanResponse> IsActive(Empty request, ServerCallContext context) => Task.FromResult(new BooleanResponse { Value = engine.NetGuardActive });

    public override Task<StringListResponse> ListPermittedDomains(Empty request, ServerCallContext context) => List(engine.PermittedDomains);

    public override Task<Empty> AddPermittedDomain(DomainRequest request, ServerCallContext context) => Change(engine.PermittedDomains, request.Domain, true);

    public override Task<Empty> RemovePermittedDomain(DomainRequest request, ServerCallContext context) => Change(engine.PermittedDomains, request.Domain, false);

    public override Task<StringListResponse> ListPermittedUrls(Empty request, ServerCallContext context) => List(engine.PermittedUrls);

    public override Task<Empty> AddPermittedUrl(UrlRequest request, ServerCallContext context) => Change(engine.PermittedUrls, request.Url, true);

    public override Task<Empty> RemovePermittedUrl(UrlRequest request, ServerCallContext context) => Change(engine.PermittedUrls, request.Url, false);

    public override Task<Empty> ConfigureDomainBlockPage(FilePathRequest request, ServerCallContext context) => Set(() => engine.DomainBlockPage = request.Path);

    public override Task<Empty> ConfigureMalwareBlockPage(FilePathRequest request, ServerCallContext context) => Set(() => engine.MalwareBlockPage = request.Path);

    public override Task<Empty> ConfigureCategoryBlockPage(FilePathRequest request, ServerCallContext context) => Set(() => engine.CategoryBlockPage = request.Path);

    public override Task<Empty> EnableBackendUrlAnalysis(BooleanRequest request, ServerCallContext context) => Set(() => engine.BackendUrlAnalysisEnabled = request.Value);

    public override Task<Empty> SetTlsProxyEnabled(BooleanRequest request, ServerCallContext context) => Set(() => engine.TlsProxyEnabled = request.Value);

    private Task<Empty> SetActive(bool active)
    {
        lock (engine.Lock) engine.NetGuardActive = active;
        engine.Events.Publish(new Event { StatusChanged = new EventStatusChanged { Status = active ? ProtectionStatus.Active : ProtectionStatus.Inactive } });
        return Task.FromResult(new Empty());
    }

    private Task<StringListResponse> List(HashSet<string> set)
    {
        var response = new StringListResponse();
        lock (engine.Lock) response.Values.AddRange(set.OrderBy(v => v, StringComparer.Ordinal));
        return Task.FromResult(response);
    }

    private Task<Empty> Change(HashSet<string> set, string value, bool add)
    {
        if (string.IsNullOrWhiteSpace(value))
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Empty value."));
        lock (engine.Lock)
        {
            if (add) set.Add(value);
            else set.Remove(value);
        }
        return Task.FromResult(new Empty());
    }

    private Task<Empty> Set(Action change)
    {
        lock (engine.Lock) change();
        return Task.FromResult(new Empty());
    }
}

public sealed class AvEngineControlServiceImpl(Engine engine) : Torroren.Sdk.Avenginecontrol.AvEngineControlService.AvEngineControlServiceBase
{
    public override Task<Empty> SetClientApp(Torroren.Sdk.Avenginecontrol.ClientAppInfo request, ServerCallContext context)
    {
        lock (engine.Lock)
        {
            engine.ClientName = request.ClientName;
            engine.ClientVersion = request.ClientVersion;
        }
        return Task.FromResult(new Empty());
    }

    /// <summary>
    /// The stand-in has no definitions to download: an update runs its steps and finishes at once.
    /// </summary>
    public override Task<BooleanResponse> StartUpdate(Empty request, ServerCallContext context)
    {
        lock (engine.Lock)
        {
            if (engine.UpdateRunning)
                return Bool(false);
            engine.UpdateRunning = true;
        }

        _ = Task.Run(() =>
        {
            const int steps = 3;
            for (int step = 1; step <= steps; step++)
                engine.Events.Publish(new Event { UpdateStatusChanged = new EventUpdateStatusChanged { Status = new UpdateStatusMsg { CurrentStep = step, TotalSteps = steps } } });
            lock (engine.Lock)
            {
                engine.UpdateRunning = false;
                engine.LastLiveUpdate = DateTime.Now;
            }
            engine.Events.Publish(new Event { UpdateFinished = new EventUpdateFinished { Result = UpdateResult.Success } });
        });
        return Bool(true);
    }

    public override Task<Torroren.Sdk.Avenginecontrol.UpdateErrorCodeResponse> GetLastUpdateErrorCode(Empty request, ServerCallContext context) =>
        Task.FromResult(new Torroren.Sdk.Avenginecontrol.UpdateErrorCodeResponse { ErrorCode = 0 });

    public override Task<VersionResponse> GetMalwareDbVersion(Empty request, ServerCallContext context) => Version();

    public override Task<VersionResponse> GetProductVersion(Empty request, ServerCallContext context) => Version();

    public override Task<DateTimeResponse> GetPublishDate(Empty request, ServerCallContext context) => Date(engine.LastLiveUpdate);

    // The stand-in has no uninstaller to start.
    public override Task<Torroren.Sdk.Avenginecontrol.UninstallResponse> InvokeUninstall(Torroren.Sdk.Avenginecontrol.UninstallRequest request, ServerCallContext context) =>
        throw new RpcException(new Status(StatusCode.FailedPrecondition, "No uninstaller is installed."));

    private static Task<BooleanResponse> Bool(bool value) => Task.FromResult(new BooleanResponse { Value = value });

    private static Task<VersionResponse> Version() => Task.FromResult(new VersionResponse { Version = Engine.Version });

    private static Task<DateTimeResponse> Date(DateTime date) =>
        Task.FromResult(new DateTimeResponse { DateTime = date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) });
}

public sealed class WscConfigurationServiceImpl(Engine engine) : Torroren.Sdk.Wscconfig.WscConfigurationService.WscConfigurationServiceBase
{
    public override Task<Empty> SetWscExpirationDate(DateTimeRequest request, ServerCallContext context)
    {
        if (!DateTime.TryParse(request.DateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"Not a date: {request.DateTime}"));
        return Set(() => engine.WscExpirationDate = request.DateTime);
    }

    public override Task<Empty> EnableFreeFunctionality(Empty request, ServerCallContext context) => Set(() => engine.FreeFunctionality = true);

    public override Task<Empty> DisableFreeFunctionality(Empty request, ServerCallContext context) => Set(() => engine.FreeFunctionality = false);

    private Task<Empty> Set(Action change)
    {
        lock (engine.Lock) change();
        return Task.FromResult(new Empty());
    }
}
