using System.Runtime.InteropServices;

namespace MibeRex.License
{
    /// <summary>
    /// Every string crosses as char*, which is a 16-bit UTF-16 unit in C#. Callers must pin each
    /// buffer with fixed for the whole call, and results come back as int codes.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// No extension is given, so the runtime's native library probing resolves the
        /// platform-specific file name.
        /// </summary>
        const string DllPath = "dorvino";

        // Get the extra authentication mode used by the server for the given company license.
        [DllImport(DllPath)]
        internal static extern unsafe int GetExtraAuthMode(char* companyLicense, char* resultBuffer, int resultBufferSize);

        // Sign in for extra authentication.
        [DllImport(DllPath)]
        internal static extern unsafe int AppExtraAuthSignIn(char* extraAuthConfig, char* login, char* password, char* resultRefreshTokenBuffer, int resultRefreshTokenBufferSize);

        // Initialize service.
        [DllImport(DllPath)]
        internal static extern unsafe int AppInit(int env, char* companyLic, char* logDir);

        // Get device license.
        [DllImport(DllPath)]
        internal static extern unsafe int AppGetDeviceLicense(char* buff, int buffSz);

        // Set service public key.
        [DllImport(DllPath)]
        internal static extern unsafe int AppSetServicePubKey(char* buff);

        // Encrypt a message
        [DllImport(DllPath)]
        internal static extern unsafe int AppEncMessage(char* buff, int buffSz, int dataSz, int* resSz);

        // Decrypt a message
        [DllImport(DllPath)]
        internal static extern unsafe int AppDecMessage(char* buff, int buffSz, int dataSz, int* resSz);

        // Generate JWT token
        [DllImport(DllPath)]
        internal static extern unsafe int AppGenJWT(char* buff, int buffSz);
    }
}
