using System;
using System.Runtime.InteropServices;

namespace Utilizr.Info
{
    /// <summary>
    /// Windows releases, oldest first, so they can be compared.
    /// </summary>
    public enum OperatingSystem
    {
        /// <summary>
        /// Unknown is 0, below every release, so the "AndHigher" checks are false for it.
        /// IsXPOrLower excludes it explicitly.
        /// </summary>
        Unknown = 0,
        WinXp,
        WinVista,
        Win7,
        Win8,
        Win81,
        Win10,
        Win11,
    }

    /// <summary>
    /// Facts about the machine and process.
    /// </summary>
    public static class Platform
    {
        public static bool Is64BitOS => Environment.Is64BitOperatingSystem;

        public static bool Is64BitProcess => Environment.Is64BitProcess;

        /// <summary>
        /// The Windows release running; Unknown on other systems.
        /// </summary>
        public static OperatingSystem OSVersion
        {
            get
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    return OperatingSystem.Unknown;

                // Windows 11 still reports major version 10; build 22000 and later tells it apart.
                var v = Environment.OSVersion.Version;
                if (v.Major >= 10)
                    return v.Build >= 22000 ? OperatingSystem.Win11 : OperatingSystem.Win10;
                if (v.Major == 6)
                {
                    switch (v.Minor)
                    {
                        case 0: return OperatingSystem.WinVista;
                        case 1: return OperatingSystem.Win7;
                        case 2: return OperatingSystem.Win8;
                        // Any other 6.x minor, such as 6.3, counts as 8.1.
                        default: return OperatingSystem.Win81;
                    }
                }
                // Any 5.x version is reported as WinXp.
                return v.Major == 5 ? OperatingSystem.WinXp : OperatingSystem.Unknown;
            }
        }

        public static bool IsXPOrLower => OSVersion != OperatingSystem.Unknown && OSVersion <= OperatingSystem.WinXp;

        public static bool IsWin8AndHigher => OSVersion >= OperatingSystem.Win8;

        public static bool IsWin10AndHigher => OSVersion >= OperatingSystem.Win10;
    }
}
