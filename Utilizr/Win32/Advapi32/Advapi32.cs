using System;
using System.Runtime.InteropServices;
using Utilizr.Win32.Advapi32.Flags;
using Utilizr.Win32.Advapi32.Structs;

namespace Utilizr.Win32.Advapi32
{
    /// <summary>
    /// advapi32.dll imports.
    /// </summary>
    public static class Advapi32
    {
        private const string DLL = "advapi32.dll";

        [DllImport(DLL, SetLastError = true)]
        public static extern int OpenProcessToken(IntPtr processHandle, uint desiredAccess, ref IntPtr tokenHandle);

        [DllImport(DLL, SetLastError = true)]
        public static extern bool GetTokenInformation(IntPtr tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, ref int returnLength);

        [DllImport(DLL, SetLastError = true)]
        public static extern bool SetServiceStatus(IntPtr serviceHandle, ref ServiceStatus serviceStatus);
    }
}

namespace Utilizr.Win32.Advapi32.Flags
{
    public enum TOKEN_INFORMATION_CLASS
    {
        TokenUser = 1,
        TokenGroups,
        TokenPrivileges,
        TokenOwner,
        TokenPrimaryGroup,
        TokenDefaultDacl,
        TokenSource,
        TokenType,
        TokenImpersonationLevel,
        TokenStatistics,
        TokenRestrictedSids,
        TokenSessionId,
        TokenGroupsAndPrivileges,
        TokenSessionReference,
        TokenSandBoxInert,
        TokenAuditPolicy,
        TokenOrigin,
        TokenElevationType,
        TokenLinkedToken,
        TokenElevation,
    }

    /// <summary>
    /// dwCurrentState of a SERVICE_STATUS.
    /// </summary>
    public enum ServiceState : uint
    {
        SERVICE_STOPPED = 0x1,
        SERVICE_START_PENDING = 0x2,
        SERVICE_STOP_PENDING = 0x3,
        SERVICE_RUNNING = 0x4,
        SERVICE_CONTINUE_PENDING = 0x5,
        SERVICE_PAUSE_PENDING = 0x6,
        SERVICE_PAUSED = 0x7,
    }

    /// <summary>
    /// Start type of a service (the registry's Start value).
    /// </summary>
    public enum ServiceStartupType : uint
    {
        SERVICE_BOOT_START = 0,
        SERVICE_SYSTEM_START = 1,
        SERVICE_AUTO_START = 2,
        SERVICE_DEMAND_START = 3,
        SERVICE_DISABLED = 4,
    }
}

namespace Utilizr.Win32.Advapi32.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct TOKEN_LINKED_TOKEN
    {
        public IntPtr LinkedToken;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ServiceStatus
    {
        public uint dwServiceType;
        public Flags.ServiceState dwCurrentState;
        public uint dwControlsAccepted;
        public uint dwWin32ExitCode;
        public uint dwServiceSpecificExitCode;
        public uint dwCheckPoint;
        public uint dwWaitHint;
    }
}
