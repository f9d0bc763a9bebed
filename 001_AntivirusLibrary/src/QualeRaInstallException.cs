/*
 * Exception that carries a QualeRaInstallError code and an optional exit code, and passes the
 * message and inner exception to the base Exception.
 */
namespace AntivirusLibrary
{
    public class QualeRaInstallException : Exception
    {
        public QualeRaInstallException(Ipc.Protos.Antivirus.QualeRaInstallError error, int? exitCode = null, string message = null, Exception innerException = null)
            : base(message, innerException)
        {
            Error = error;
            ExitCode = exitCode;
        }

        /// <summary>
        /// Null unless the constructor was given an exit code.
        /// </summary>
        public int? ExitCode { get; set; }
        public Ipc.Protos.Antivirus.QualeRaInstallError Error { get; set; }
    }
}
