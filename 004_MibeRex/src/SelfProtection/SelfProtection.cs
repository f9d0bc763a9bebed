/*
 * Wraps a native self-protection driver API, turning its integer return codes into
 * SelfProtectionResult values or booleans. String inputs are converted to byte arrays and pinned
 * with fixed, so the native side gets a stable pointer for the length of each call. Strings coming
 * back are read either from native memory or from a managed buffer owned by the caller.
 */
using MibeRex.Common;
using MibeRex.Helpers;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MibeRex.SelfProtection
{
    /// <summary>
    /// Provides access to AV Self-Protection driver operations.
    /// </summary>
    public class SelfProtection: ISelfProtection
    {
        private const int ThumbprintBufferSize = 41;

        /// <inheritdoc />
        public SelfProtectionResult DisableDriverProtection()
        {
            return (SelfProtectionResult)UnsafeNativeMethods.SP_DisableDriverProtection();
        }

        /// <inheritdoc />
        public unsafe SelfProtectionResult RegisterMaintenanceCertificate(IList<string> certThumbprints)
        {
            // Thumbprints are joined into one comma-separated string, so ["A", "B"] becomes "A,B";
            // the pinned pointer is valid only inside this block.
            fixed (byte* ptrCertificateThumbprints = NativeInteropHelper.CStrBytes(string.Join(",", certThumbprints)))
            {
                return (SelfProtectionResult)UnsafeNativeMethods.SP_RegisterMaintenanceCertificates((IntPtr)ptrCertificateThumbprints);
            }
        }

        /// <inheritdoc />
        public bool IsDriverAvailable()
        {
            // Any non-zero native return counts as available.
            return UnsafeNativeMethods.SP_IsDriverAvailable() != 0;
        }

        /// <inheritdoc />
        public unsafe bool IsValidThumbprint(string thumbprint)
        {
            fixed (byte* ptrThumbprint = NativeInteropHelper.CStrBytes(thumbprint))
            {
                return UnsafeNativeMethods.SP_IsValidThumbprint((IntPtr)ptrThumbprint) != 0;
            }
        }

        /// <inheritdoc />
        public string GetResultDescription(SelfProtectionResult result)
        {
            var ptr = UnsafeNativeMethods.SP_GetResultDescription((int)result);
            if (ptr == IntPtr.Zero)
            {
                return string.Empty;
            }

            // A zero pointer is handled above; otherwise the ANSI text is read up to its
            // terminator, and the native memory is not released here.
            return Marshal.PtrToStringAnsi(ptr) ?? string.Empty;
        }

        /// <inheritdoc />
        public unsafe SelfProtectionResult GetCallerThumbprint(out string thumbprint)
        {
            var buffer = new byte[ThumbprintBufferSize];
            int resultCode;
            fixed (byte* ptrBuffer = buffer)
            {
                // The buffer length is passed so the native side knows how much it may write.
                resultCode = UnsafeNativeMethods.SP_GetCallerThumbprint(ptrBuffer, ThumbprintBufferSize);
            }

            if (resultCode == 0) // SUCCESS
            {
                // Decoded as ASCII with trailing NUL padding trimmed; for any non-zero code the
                // out value is an empty string instead.
                thumbprint = System.Text.Encoding.ASCII.GetString(buffer).TrimEnd('\0');
                return (SelfProtectionResult)resultCode;
            }

            thumbprint = string.Empty;
            return (SelfProtectionResult)resultCode;
        }
    }
}
