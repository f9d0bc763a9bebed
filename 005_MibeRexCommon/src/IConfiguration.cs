namespace MibeRex.Common
{
    /// <summary>
    /// Provides access to product configuration.
    /// Use <see cref="SdkFactory.CreateConfiguration()"/> to create an object of this interface.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Updates OEM license.
        /// </summary>
        /// <param name="newLicensePath">Path to new OEM license file.</param>
        /// <returns>Returns the update license result.</returns>
        UpdateLicenseResult UpdateOemLicense(string newLicensePath);

        /// <summary>
        /// Gets license expiration date.
        /// </summary>
        /// <returns>Returns license expiration date as string or empty string if error occurs</returns>
        string LicenseExpirationDate();
    }
}
