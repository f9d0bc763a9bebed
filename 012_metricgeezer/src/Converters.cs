/*
 * Static helpers that turn the running OS, its version, the CPU architecture and a MetricBrand
 * into the values the metrics API client is built with. The platform and brand lookups throw
 * MetricGeezerException when nothing matches, and Init logs that as a failed start.
 */
using System;
using HelperClient;
using System.Runtime.InteropServices;

namespace metric_geezer
{
    public class Converters
    {
        /// <summary>
        /// Checks run in order and the first match wins; any other OS, Linux included, reaches the
        /// throw.
        /// </summary>
        public static PlatformEnum GetPlatformEnum()
        {
            if (OperatingSystem.IsWindows())
            {
                return PlatformEnum.Windows;
            }
            if (OperatingSystem.IsMacOS())
            {
                return PlatformEnum.Mac;
            }
            if (OperatingSystem.IsAndroid())
            {
                return PlatformEnum.Android;
            }
            if (OperatingSystem.IsIOS())
            {
                return PlatformEnum.Ios;
            }
            if (OperatingSystem.IsTvOS())
            {
                return PlatformEnum.Tvos;
            }

            throw new MetricGeezerException("unable to detect metrics platform");
        }

        /// <summary>
        /// Windows gives 11 for build 22000 or later and 10 for anything earlier, because both
        /// report major version 10; every other OS returns its plain major version, e.g. 14 for a
        /// 14.x release.
        /// </summary>
        public static double GetMetricsOsEasyVerison()
        {
            if (OperatingSystem.IsWindows())
            {
                if (OperatingSystem.IsWindowsVersionAtLeast(10, 0, 22000))
                {
                    return 11;
                }
                else
                {
                    return 10;
                }
            }

            return Environment.OSVersion.Version.Major;
        }

        /// <summary>
        /// Several brands map to the same core technology; a value outside the listed cases, such
        /// as an out-of-range cast, falls through to the throw.
        /// </summary>
        public static CoreTechnologyEnum ToCoreTechnology(MetricBrand brand)
        {
            switch (brand)
            {
                case MetricBrand.ZensaRel:
                    return CoreTechnologyEnum.Av;
                case MetricBrand.TotalVPN:
                    return CoreTechnologyEnum.Vpn;
                case MetricBrand.TotalAdblock:
                    return CoreTechnologyEnum.Adblock;
                case MetricBrand.ElsaTo:
                    return CoreTechnologyEnum.Password;
                case MetricBrand.TotalCleaner:
                    return CoreTechnologyEnum.Cleaner;
                case MetricBrand.Scanguard:
                    return CoreTechnologyEnum.Av;
                case MetricBrand.PCProtect:
                    return CoreTechnologyEnum.Av;
                case MetricBrand.SpeedyCleaner:
                    return CoreTechnologyEnum.Cleaner;
                case MetricBrand.Integration:
                    return CoreTechnologyEnum.Integration;
                case MetricBrand.Talbelio:
                    return CoreTechnologyEnum.Av;
                case MetricBrand.Pelberix:
                    return CoreTechnologyEnum.Av;
            }

            throw new MetricGeezerException("unable to detect core techonology from brand for metrics");
        }

        /// <summary>
        /// Lower-cases the Architecture enum name, e.g. X64 gives "x64" and Arm64 gives "arm64".
        /// </summary>
        public static string GetArch()
        {
            return RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant();
        }
    }
}
