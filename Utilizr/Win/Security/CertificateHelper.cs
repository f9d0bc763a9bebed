using System;
using System.Security.Cryptography.X509Certificates;
using Utilizr.Logging;

namespace Utilizr.Win.Security
{
    public static class CertificateHelper
    {
        /// <summary>
        /// The thumbprint of the certificate that signed the file (Authenticode); false, with a null
        /// thumbprint, when the file is not signed or cannot be read.
        /// </summary>
        public static bool GetDigitalCertificate(string filePath, out string thumbprint)
        {
            thumbprint = null;
            try
            {
#pragma warning disable SYSLIB0057
                using var signer = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
#pragma warning restore SYSLIB0057
                thumbprint = signer.Thumbprint;
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(LoggingLevel.Debug, nameof(CertificateHelper), ex, "No signing certificate for {0}", filePath);
                return false;
            }
        }
    }
}
