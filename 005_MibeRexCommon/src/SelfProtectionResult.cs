namespace MibeRex.Common
{
    /// <summary>
    /// Represents NtStatus codes
    /// </summary>
    public enum SelfProtectionResult
    {
        /// <summary>
        /// The client thumbprint is successfully registered.
        /// </summary>
        Success = 0,

        /// <summary>
        /// NtStatus code representing access denied.
        /// </summary>
        AccessDenied = unchecked((int)0xC0000022),

        /// <summary>
        /// NtStatus code representing bad arguments
        /// </summary>
        InvalidParameter = unchecked((int)0xC000000D),

        /// <summary>
        /// The client thumbprint buffer is too small.
        /// </summary>
        BufferTooSmall = unchecked((int)0xC0000023),

        /// <summary>
        /// Update cert did not match registered cert.
        /// </summary>
        NotFound = unchecked((int)0xC0000225),

        /// <summary>
        /// Update cert was unable to open the symbolic link to the Device.
        /// </summary>
        IoDeviceError = unchecked((int)0xC0000185),

        /// <summary>
        /// Caller thumbprint not available.
        /// </summary>
        NotSigned = unchecked((int)0xC0000428)
    }
}
