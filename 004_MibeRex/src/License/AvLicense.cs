/*
 * Wraps native license calls: the longer constructor initializes the native library, and each
 * method pins its buffers with fixed, calls the native function, and turns a nonzero result into a
 * logged AvLicenseException with text from LicenseErrorMessages. GenerateDeviceJWT is what
 * AuthInterceptor calls to build the Bearer header, so each intercepted call makes one native
 * call.
 */
using Grpc.Core;
using Microsoft.Extensions.Logging;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;

namespace MibeRex.License;

/// <summary>
/// Implementation of license management operations delegating to the native MibeRex library.
/// </summary>
internal sealed class AvLicense(ILogger logger) : IAvLicense
{
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Initializes the native library for the given backend environment and company license.
    /// </summary>
    public unsafe AvLicense(int env, string companyLicense, string licenseLogFileLocation, ILogger logger) : this(logger)
    {
        int result;

        // fixed pins the byte arrays so the native code gets stable pointers for the whole AppInit
        // call.
        fixed (byte* license = NativeInteropHelper.CStrBytes(companyLicense))
        fixed (byte* logDir = NativeInteropHelper.CStrBytes(licenseLogFileLocation))
        {
            result = UnsafeNativeMethods.AppInit(env, (char*)license, (char*)logDir);
        }

        if (result != 0)
        {
            var errorMessage = $"Initialization of License failed: {LicenseErrorMessages.GetErrorMessage(result)}";
            _logger?.LogError(errorMessage);
            throw new AvLicenseException(errorMessage);
        }
    }

    /// <inheritdoc />
    public unsafe string GetDeviceLicense()
    {
        int result;
        // A zero-filled 4096-byte output buffer; its length is passed as the limit for what the
        // native call may write.
        byte[] bufferBytes = [.. Enumerable.Repeat<byte>(0, 4096)];
        var bufferSize = bufferBytes.Length;

        fixed (byte* p = bufferBytes)
        {
            result = UnsafeNativeMethods.AppGetDeviceLicense((char*)p, bufferSize);
        }

        if (result != 0)
        {
            var errorMessage = $"Getting of Device License failed: {LicenseErrorMessages.GetErrorMessage(result)}";
            _logger?.LogError(errorMessage);
            throw new AvLicenseException(errorMessage);
        }

        // UTF-8 decoding turns the unused zero bytes into NUL characters, which are trimmed: if
        // 300 bytes are written, the remaining 3,796 are stripped.
        return System.Text.Encoding.UTF8.GetString(bufferBytes).TrimEnd('\0');
    }

    /// <inheritdoc />
    public unsafe string GenerateDeviceJWT()
    {
        int result;
        byte[] bufferBytes = [.. Enumerable.Repeat<byte>(0, 4096)];
        var bufferSize = bufferBytes.Length;

        fixed (byte* p = bufferBytes)
        {
            // A new buffer per call, so concurrent calls never share output.
            result = UnsafeNativeMethods.AppGenJWT((char*)p, bufferSize);
        }

        if (result != 0)
        {
            var errorMessage = $"Getting of JWT failed: {LicenseErrorMessages.GetErrorMessage(result)}";
            _logger?.LogError(errorMessage);
            throw new AvLicenseException(errorMessage);
        }

        return System.Text.Encoding.UTF8.GetString(bufferBytes).TrimEnd('\0');
    }

    /// <inheritdoc />
    public unsafe bool SetServicePubkey(string pubkey)
    {
        int result;

        fixed (byte* buffer = NativeInteropHelper.CStrBytes(pubkey))
        {
            result = UnsafeNativeMethods.AppSetServicePubKey((char*)buffer);
        }

        if (result != 0)
        {
            var errorMessage = $"Setting of Service Key failed: {LicenseErrorMessages.GetErrorMessage(result)}";
            _logger?.LogError(errorMessage);
            throw new AvLicenseException(errorMessage);
        }

        // Returns true or throws; false is never returned.
        return true;
    }
}
