/*
 * Builds one intercepted channel from a raw gRPC channel, creates every service client on it, and
 * exposes the clients as properties. Initialize must run before any property is read; until then
 * each property holds null despite its non-nullable type. The interceptor chain adds
 * authentication from the license, a deadline from the command timeout, and per-call timing. All
 * clients share this chain and the underlying channel. Calling Initialize again replaces every
 * client and creates a new timing interceptor with fresh timers and counters.
 */
using MibeRex.License;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Logging;
using System;

namespace MibeRex.Helpers
{
    internal class ServiceClientFactory
    {
        /// <summary>
        /// Assigned only by Initialize; the private setters keep callers from swapping clients.
        /// </summary>
        public Torroren.Sdk.Ondemandscan.OnDemandScanService.OnDemandScanServiceClient OnDemandScan { get; private set; } = null!;

        public Torroren.Sdk.Scanexclusions.ScanExclusionsService.ScanExclusionsServiceClient ScanExclusions { get; private set; } = null!;
        
        public Torroren.Sdk.Netguard.NetGuardService.NetGuardServiceClient NetGuard { get; private set; } = null!;

        public Torroren.Sdk.Quarantine.QuarantineService.QuarantineServiceClient Quarantine { get; private set; } = null!;

        public Torroren.Sdk.Config.ConfigurationService.ConfigurationServiceClient Config { get; private set; } = null!;

        public Torroren.Sdk.Wscconfig.WscConfigurationService.WscConfigurationServiceClient WscConfig { get; private set; } = null!;

        public Torroren.Sdk.ExtraAuthSession.ExtraAuthSessionService.ExtraAuthSessionServiceClient ExtraAuthSession { get; private set; } = null!;

        public Torroren.Sdk.Rtp.RealTimeProtectionService.RealTimeProtectionServiceClient RealTimeProtection { get; private set; } = null!;

        public Torroren.Sdk.Allowedprocess.AllowedProcessManager.AllowedProcessManagerClient AllowedProcessManager { get; private set; } = null!;

        public Torroren.Sdk.Avenginecontrol.AvEngineControlService.AvEngineControlServiceClient AvEngineControl { get; private set; } = null!;

        public Torroren.Sdk.Logsettings.LogSettingsService.LogSettingsServiceClient LogSettings { get; private set; } = null!;

        public Torroren.Sdk.Macos.ConfigurationService.ConfigurationServiceClient MacosCinfig { get; private set; } = null!;

        public Torroren.Sdk.EventService.EventServiceClient EventService { get; private set; } = null!;
        /// <summary>
        /// The health client goes through the same interceptors, so health checks also pass through
        /// auth, deadline and timing.
        /// </summary>
        public Grpc.Health.V1.Health.HealthClient HealthClient { get; private set; } = null!;

        public void Initialize(IAvLicense lic, ChannelBase chan, string[] authExceptions, ILogger? logger, TimeSpan commandTimeout)
        {
            var rpcLogger = logger;
            // Resolved once per Initialize; the same value configures the timing interceptor and
            // is logged below.
            var rpcLogMinDurationMs = GrpcRpcStatsConfig.ResolveRpcLogMinDurationMs();
            // Each Intercept wraps the previous invoker, so the timing interceptor is outermost.
            // Its measured time includes the work of the deadline and auth interceptors, and the
            // auth interceptor sits closest to the channel.
            var channelWithInterceptors = chan
                .Intercept(new AuthInterceptor(lic, authExceptions))
                .Intercept(new DeadlineInterceptor(commandTimeout))
                .Intercept(new RpcTimingInterceptor(rpcLogger, rpcLogMinDurationMs));
            if (logger != null)
                logger.LogInformation("Command timeout set to {timeout}", commandTimeout);
            if (logger != null)
                logger.LogInformation("gRPC stats threshold set to {durationMs} ms", rpcLogMinDurationMs);
            // Generated clients are thin wrappers over the shared invoker, so constructing them
            // opens no connection.
            OnDemandScan = new Torroren.Sdk.Ondemandscan.OnDemandScanService.OnDemandScanServiceClient(channelWithInterceptors);
            ScanExclusions = new Torroren.Sdk.Scanexclusions.ScanExclusionsService.ScanExclusionsServiceClient(channelWithInterceptors);
            NetGuard = new Torroren.Sdk.Netguard.NetGuardService.NetGuardServiceClient(channelWithInterceptors);
            Quarantine = new Torroren.Sdk.Quarantine.QuarantineService.QuarantineServiceClient(channelWithInterceptors);
            Config = new Torroren.Sdk.Config.ConfigurationService.ConfigurationServiceClient(channelWithInterceptors);
            WscConfig = new Torroren.Sdk.Wscconfig.WscConfigurationService.WscConfigurationServiceClient(channelWithInterceptors);
            ExtraAuthSession = new Torroren.Sdk.ExtraAuthSession.ExtraAuthSessionService.ExtraAuthSessionServiceClient(channelWithInterceptors);
            RealTimeProtection = new Torroren.Sdk.Rtp.RealTimeProtectionService.RealTimeProtectionServiceClient(channelWithInterceptors);
            AllowedProcessManager = new Torroren.Sdk.Allowedprocess.AllowedProcessManager.AllowedProcessManagerClient(channelWithInterceptors);
            AvEngineControl = new Torroren.Sdk.Avenginecontrol.AvEngineControlService.AvEngineControlServiceClient(channelWithInterceptors);
            LogSettings = new Torroren.Sdk.Logsettings.LogSettingsService.LogSettingsServiceClient(channelWithInterceptors);
            MacosCinfig = new Torroren.Sdk.Macos.ConfigurationService.ConfigurationServiceClient(channelWithInterceptors);
            EventService = new Torroren.Sdk.EventService.EventServiceClient(channelWithInterceptors);
            HealthClient = new Grpc.Health.V1.Health.HealthClient(channelWithInterceptors);
        }
    }
}
