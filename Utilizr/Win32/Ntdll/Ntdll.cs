using System.Runtime.InteropServices;

namespace Utilizr.Win32.Ntdll
{
    public static class Ntdll
    {
        [DllImport("ntdll.dll")]
        public static extern uint RtlNtStatusToDosError(int status);
    }
}
