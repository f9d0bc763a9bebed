/*
 * Declares the license operations that the authentication interceptor receives: reading the device
 * license, generating a device JWT, and setting the service public key.
 */
namespace MibeRex.License
{
    internal interface IAvLicense
    {
        string GetDeviceLicense();
        string GenerateDeviceJWT();
        bool SetServicePubkey(string pubkey);
    }
}
