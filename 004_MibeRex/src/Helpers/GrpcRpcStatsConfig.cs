/*
 * Holds default thresholds for gRPC stats logging and resolves two of them from environment
 * variables, looked up at process, then user, then machine level.
 */
using Microsoft.Extensions.Logging;

namespace MibeRex.Helpers;

internal static class GrpcRpcStatsConfig
{
    public const string LoggerName = "grpc_rpc_stats";
    public const long DefaultRpcLogMinDurationMs = 50;
    public const int EventStatsIntervalSec = 60;
    public const int InFlightStatsIntervalSec = 10;
    public const int InFlightStatsLogMinCount = 20;
    public const int RequestStatsLogMinCount = 10;

    public static int ResolveInFlightStatsIntervalSec()
    {
        var raw = EnvironmentHelpers.GetEnvironmentVariableWithFallback("GRPC_RPC_STATS_IN_FLIGHT_INTERVAL_SEC");
        // Only a positive integer overrides the default; unset, non-numeric, zero or negative
        // values fall back to 10 seconds.
        if (int.TryParse(raw, out var parsed) && parsed > 0)
        {
            return parsed;
        }

        return InFlightStatsIntervalSec;
    }

    public static long ResolveRpcLogMinDurationMs()
    {
        var raw = EnvironmentHelpers.GetEnvironmentVariableWithFallback("GRPC_RPC_STATS_LOG_MIN_DURATION_MS");
        // Zero is accepted here, unlike for the interval; negative or unparsable values give 50
        // ms.
        if (long.TryParse(raw, out var parsed) && parsed >= 0)
        {
            return parsed;
        }

        return DefaultRpcLogMinDurationMs;
    }
}
