/*
 * Returns the file version of the assembly that defines IConfiguration. Success is logged at debug
 * level; any failure is logged as an error and rethrown.
 */
using MibeRex.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;

namespace MibeRex.Helpers
{
    internal static class SdkInfo
    {
        /// <summary>Resolves the MibeRex assembly file version (from the Common assembly that ships with the SDK).</summary>
        public static string GetSdkVersion(ILogger? logger)
        {
            try
            {
                var version = FileVersionInfo
                    .GetVersionInfo(typeof(IConfiguration).Assembly.Location)
                    .FileVersion!;
                logger?.LogDebug("Resolved SDK version: {version}", version);
                return version;
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "Failed to resolve SDK version: {message}", ex.Message);
                throw;
            }
        }
    }
}
