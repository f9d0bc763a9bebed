using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// Controls Self Protection.
    /// </summary>
    public interface ISelfProtection
    {
        /// <summary>
        /// Registers the client certificate thumbprint.
        /// </summary>
        /// <param name="certThumbprints">List of sha1 client certificate thumbprint</param>
        /// <returns>SelfProtectionResult. Success on operation success, other on failure.</returns>
        SelfProtectionResult RegisterMaintenanceCertificate(IList<string> certThumbprints);

        /// <summary>
        /// Disables the driver protection.
        /// </summary>
        /// <returns> SelfProtectionResult. Success on operation success, other on failure.</returns>
        SelfProtectionResult DisableDriverProtection();

        /// <summary>
        /// Checks if driver is loaded.
        /// </summary>
        /// <returns>If driver is loaded true/false.</returns>
        bool IsDriverAvailable();

        /// <summary>
        /// Validates the thumbprint. If thumbprint is in correct format.
        /// </summary>
        /// <param name="thumbprint">SHA1 thumbprint string or SHA256 thumbprint string.</param>
        /// <returns>If validation result is correct.</returns>
        bool IsValidThumbprint(string thumbprint);

        /// <summary>
        /// Gets result description.
        /// </summary>
        /// <param name="result">SelfProtectionResult result.</param>
        /// <returns>Returns string description for given SelfProtectionResult result.</returns>
        string GetResultDescription(SelfProtectionResult result);

        /// <summary>
        /// Gets the caller thumbprint.
        /// If the process is not signed, it will fail with error code SelfProtectionResult.InvalidParameter.
        /// </summary>
        /// <param name="thumbprint">SHA256 thumbprint string.</param>
        /// <returns>SelfProtectionResult. Success on operation success, other on failure.</returns>
        SelfProtectionResult GetCallerThumbprint(out string thumbprint);
    }
}
