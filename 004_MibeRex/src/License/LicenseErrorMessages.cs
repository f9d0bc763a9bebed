/*
 * Turns native license result codes into readable text for the exceptions AvLicense throws; a code
 * with no matching enum member or no table entry gets a generic message carrying the number.
 */
namespace MibeRex.License;

/// <summary>
/// Maps license error codes to user-friendly error messages.
/// </summary>
internal static class LicenseErrorMessages
{
    /// <summary>
    /// Keyed by LicenseErrorCode; a member left out of this table still yields the unknown-error
    /// text rather than an exception.
    /// </summary>
    private static readonly Dictionary<LicenseErrorCode, string> _messages = new()
    {
        [LicenseErrorCode.No] = "No error.",
        [LicenseErrorCode.General] = "A general error has occurred.",
        [LicenseErrorCode.NotImplemented] = "This method is not implemented.",
        [LicenseErrorCode.NotInitialized] = "The required component has not been initialized.",
        [LicenseErrorCode.ParamNull] = "A required parameter was null or missing.",
        [LicenseErrorCode.ParamWrong] = "One or more parameters are invalid or incorrect.",
        [LicenseErrorCode.LowBufferSize] = "The provided buffer size is too small.",
        [LicenseErrorCode.Internal] = "An internal error has occurred.",
        [LicenseErrorCode.RemoveService] = "The service was removed or is no longer available.",
        [LicenseErrorCode.RequiredDeviceLicense] = "A valid device license is required to perform this operation.",
        [LicenseErrorCode.RequiredIncorrectLicense] = "The provided license is invalid.",
        [LicenseErrorCode.Encryption] = "An error occurred during encryption.",
        [LicenseErrorCode.Decryption] = "An error occurred during decryption.",
        [LicenseErrorCode.JWT] = "A JWT error occurred - token is invalid or expired.",
        [LicenseErrorCode.Connection] = "A connection error occurred - unable to reach the service.",
        [LicenseErrorCode.Unauthorized] = "Access denied - insufficient permissions to perform this operation.",
        [LicenseErrorCode.InvalidCredentials] = "The provided credentials are invalid."
    };

    /// <summary>
    /// Gets the error message for the given error code.
    /// </summary>
    /// <param name="code">The error code.</param>
    /// <returns>A user-friendly error message.</returns>
    public static string GetErrorMessage(int code)
    {
        // Two checks: IsDefined rejects numbers with no enum member, and TryGetValue covers
        // members missing from the table; either way a code N gives "Unknown error - code N.".
        return Enum.IsDefined(typeof(LicenseErrorCode), code)
            ? _messages.TryGetValue((LicenseErrorCode)code, out var message)
                ? message
                : $"Unknown error - code {code}."
            : $"Unknown error - code {code}.";
    }
}
