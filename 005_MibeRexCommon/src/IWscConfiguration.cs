using System;

namespace MibeRex.Common
{
    /// <summary>
    /// Handles registration in Windows Security Center.
    /// Use <see cref="SdkFactory"/> to create an object of this interface.
    /// </summary>
    public interface IWscConfiguration
    {
        /// <summary>
        /// Event triggered when Windows Security Center state is changed.
        /// </summary>
        event EventHandler<WscRegisterState> WscRegisterStateChanged;
        
        /// <summary>
        /// Registers to Action Center.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="pathToRedemption">Path to Activate Now link.</param>
        void Register(string productName, string pathToRedemption);

        /// <summary>
        /// Unregisters from Action Center.
        /// </summary>
        void Unregister();

        /// <summary>
        /// Gets indication whether the product is registered in Action Center.
        /// </summary>
        /// <returns><b>true</b> if registered; otherwise <b>false</b>.</returns>
        bool IsRegistered();

        /// <summary>
        /// Gets especially set trial/expire period in the ActionCenter.
        /// </summary>
        /// <returns>In ActionCenter set expiration date.</returns>
        DateTime GetWscExpirationDate();
        
        /// <summary>
        /// Sets trial/expire period in the Action Center.
        /// </summary>
        /// <param name="expirationDate">Date, when the product will expire.</param>
        void SetWscExpirationDate(DateTime expirationDate);

        /// <summary>
        /// Removes trial/expire period from the Action Center.
        /// </summary>
        void RemoveWscExpirationDate();
        
        /// <summary>
        /// Enables free functionality of the product.
        /// </summary>
        void EnableFreeFunctionality();
        
        /// <summary>
        /// Disables free functionality of the product.
        /// </summary>
        void DisableFreeFunctionality();
    }
}
