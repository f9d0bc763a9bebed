namespace MibeRex.Common
{
    /// <summary>
    /// An invalid certificate reported by the network guard.
    /// </summary>
    public class InfoOnInvalidCertificate
    {
        public string CertificateDomain { get; set; }

        public string CertificateThumbprint { get; set; }

        public int ProcessId { get; set; }

        public string ProcessPath { get; set; }
    }
}
