using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Utilizr.Util
{
    /// <summary>
    /// The plain text of a SecureString in a string pinned in memory, so it is not copied by the
    /// garbage collector, and overwritten with zeros when disposed.
    /// </summary>
    public sealed class PinnedString : IDisposable
    {
        private GCHandle _handle;
        private readonly Action<Exception> _onError;

        public string String { get; private set; }

        public PinnedString(SecureString secureString, Action<Exception> onError)
        {
            _onError = onError;
            int length = secureString?.Length ?? 0;
            // The string is created at its final length and filled after pinning. This way the
            // plain text never sits in a string the collector may move.
            String = new string('\0', length);
            _handle = GCHandle.Alloc(String, GCHandleType.Pinned);
            // Null or empty input leaves an empty pinned string; Dispose still frees the handle.
            if (length == 0)
                return;

            IntPtr bstr = IntPtr.Zero;
            try
            {
                // The BSTR copy sits in unmanaged memory. ZeroFreeBSTR clears it before freeing,
                // even when copying fails.
                bstr = Marshal.SecureStringToBSTR(secureString);
                unsafe
                {
                    char* target = (char*)_handle.AddrOfPinnedObject();
                    char* source = (char*)bstr;
                    for (int i = 0; i < length; i++)
                        target[i] = source[i];
                }
            }
            catch (Exception ex)
            {
                // The constructor does not throw on a copy failure. The string stays zeros where
                // nothing was copied.
                _onError?.Invoke(ex);
            }
            finally
            {
                if (bstr != IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(bstr);
            }
        }

        public void Dispose()
        {
            // A second Dispose returns here, because Free clears IsAllocated.
            if (!_handle.IsAllocated)
                return;
            try
            {
                unsafe
                {
                    char* target = (char*)_handle.AddrOfPinnedObject();
                    for (int i = 0; i < String.Length; i++)
                        target[i] = '\0';
                }
            }
            catch (Exception ex)
            {
                _onError?.Invoke(ex);
            }
            finally
            {
                _handle.Free();
                String = null;
            }
        }
    }
}
