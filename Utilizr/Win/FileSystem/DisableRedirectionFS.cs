using System;
using System.Runtime.InteropServices;

namespace Utilizr.Win.FileSystem
{
    /// <summary>
    /// Turns off WOW64 file system redirection for the calling thread until disposed,
    /// so a 32-bit process sees the real System32.
    /// </summary>
    public sealed class DisableRedirectionFS : IDisposable
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(out IntPtr oldValue);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr oldValue);

        private IntPtr _oldValue;
        private bool _disabled;

        public DisableRedirectionFS()
        {
            _disabled = Wow64DisableWow64FsRedirection(out _oldValue);
        }

        public void Dispose()
        {
            if (!_disabled)
                return;
            Wow64RevertWow64FsRedirection(_oldValue);
            _disabled = false;
        }
    }
}
