/*
 * Lists license failure kinds. Members have no explicit values, so they number from 0 in
 * declaration order: No is 0, and inserting a member shifts every value after it.
 */
namespace MibeRex.License
{
    internal enum LicenseErrorCode
    {
        No,
        General,
        NotImplemented,
        NotInitialized,
        ParamNull,
        ParamWrong,
        LowBufferSize,
        Internal,
        RemoveService,
        RequiredDeviceLicense,
        RequiredIncorrectLicense,
        Encryption,
        Decryption,
        JWT,
        Connection,
        Unauthorized,
        InvalidCredentials,
    }
}
