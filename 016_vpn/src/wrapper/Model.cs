using System;

namespace vpn.wrapper
{
    /// <summary>
    /// Bytes received and sent, as the SDK reports them.
    /// </summary>
    public class TrafficEventWrapper
    {
        public long Rx { get; set; }
        public long Tx { get; set; }
    }

    public class SdkErrorWrapper
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }

    public interface ICredential
    {
    }

    /// <summary>
    /// The account's VPN token and the carrier it was issued for.
    /// </summary>
    public class JWTCredential : ICredential
    {
        public string Jwt { get; set; }
        public string CarrierId { get; set; }
    }

    /// <summary>
    /// A handler fills Credential when the wrapper needs to sign in.
    /// </summary>
    public class RequestCredentialsEventArgs : EventArgs
    {
        public JWTCredential Credential { get; set; }
    }
}
