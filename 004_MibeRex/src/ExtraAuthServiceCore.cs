using System.Text;
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using MibeRex.License;
using Microsoft.Extensions.Logging;

namespace MibeRex
{
    /// <summary>
    /// Extra authentication calls into the native MibeRex library, shared by
    /// <see cref="ExtraAuthService"/> and <see cref="AVClient"/>.
    /// </summary>
    internal static class ExtraAuthServiceCore
    {
        private const int BufferSize = 4096;

        /// <summary>
        /// Gets the extra authentication mode the company license asks for; empty when none.
        /// </summary>
        public static unsafe string GetExtraAuthMode(ILogger? logger, string companyLicense)
        {
            int result;
            byte[] bufferBytes = new byte[BufferSize];

            fixed (byte* license = NativeInteropHelper.CStrBytes(companyLicense))
            fixed (byte* p = bufferBytes)
            {
                result = UnsafeNativeMethods.GetExtraAuthMode((char*)license, (char*)p, bufferBytes.Length);
            }

            if (result != 0)
            {
                var errorMessage = $"Getting of Extra Auth mode failed: {LicenseErrorMessages.GetErrorMessage(result)}";
                logger?.LogError(errorMessage);
                throw new AvExtraAuthException(errorMessage);
            }

            return Encoding.UTF8.GetString(bufferBytes).TrimEnd('\0');
        }

        /// <summary>
        /// Signs the user in and returns the refresh token handed to the engine.
        /// </summary>
        public static unsafe ExtraAuthSignInResult SignIn(ILogger? logger, string extraAuthConfig, string userName, string password)
        {
            int result;
            byte[] bufferBytes = new byte[BufferSize];

            fixed (byte* config = NativeInteropHelper.CStrBytes(extraAuthConfig))
            fixed (byte* login = NativeInteropHelper.CStrBytes(userName))
            fixed (byte* pass = NativeInteropHelper.CStrBytes(password))
            fixed (byte* p = bufferBytes)
            {
                result = UnsafeNativeMethods.AppExtraAuthSignIn((char*)config, (char*)login, (char*)pass, (char*)p, bufferBytes.Length);
            }

            if (result != 0)
            {
                var errorMessage = $"Extra Auth sign in failed: {LicenseErrorMessages.GetErrorMessage(result)}";
                logger?.LogError(errorMessage);
                throw new AvExtraAuthException(errorMessage);
            }

            return new ExtraAuthSignInResult { RefreshToken = Encoding.UTF8.GetString(bufferBytes).TrimEnd('\0') };
        }
    }
}
