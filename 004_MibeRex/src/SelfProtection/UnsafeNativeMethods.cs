using System.Runtime.InteropServices;

namespace MibeRex.SelfProtection;

/// <summary>
/// P/Invoke declarations for the native driver protection library.
/// </summary>
internal static class UnsafeNativeMethods
{
    /// <summary>
    /// Registers maintenance certificate thumbprints with the driver
    /// so authorized maintenance applications can use maintenance functions.
    /// </summary>
    /// <param name="thumbprintsCsv">Null-terminated UTF-8 CSV string of SHA256 hex thumbprints.</param>
    /// <returns>0 (SELF_PROT_SUCCESS) on success, non-zero error code on failure.</returns>
    [DllImport("SelfProtectionLib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SP_RegisterMaintenanceCertificates(IntPtr thumbprintsCsv);

    /// <summary>
    /// Disables driver self-protection (process handle monitoring and driver unload protection).
    /// Only callable from registered maintenance apps.
    /// </summary>
    /// <returns>0 (SELF_PROT_SUCCESS) on success, non-zero error code on failure.</returns>
    [DllImport("SelfProtectionLib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SP_DisableDriverProtection();

    /// <summary>
    /// Checks whether the Anti-Rootkit Driver is reachable.
    /// </summary>
    /// <returns>0 if driver is available, non-zero otherwise.</returns>
    [DllImport("SelfProtectionLib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SP_IsDriverAvailable();

    /// <summary>
    /// Validates a thumbprint string (64 hex characters, null-terminated).
    /// </summary>
    /// <param name="thumbprint">Pointer to UTF-8 thumbprint string.</param>
    /// <returns>1 if valid, 0 if NULL or invalid.</returns>
    [DllImport("SelfProtectionLib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SP_IsValidThumbprint(IntPtr thumbprint);

    /// <summary>
    /// Returns a static human-readable string for the given result code.
    /// </summary>
    /// <param name="result">SELF_PROT_RESULT value.</param>
    /// <returns>Pointer to static null-terminated string, or NULL if unknown.</returns>
    [DllImport("SelfProtectionLib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern IntPtr SP_GetResultDescription(int result);

    /// <summary>
    /// Returns the SHA256 thumbprint of the calling executable's code-signing certificate.
    /// </summary>
    /// <param name="thumbprintBuffer">Buffer for the output thumbprint string (null-terminated UTF-8).</param>
    /// <param name="bufferSize">Size of thumbprintBuffer in bytes (must be >= 65).</param>
    /// <returns>0 (SELF_PROT_SUCCESS) on success, error code on failure.</returns>
    [DllImport("SelfProtectionLib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int SP_GetCallerThumbprint(byte* thumbprintBuffer, int bufferSize);
}
