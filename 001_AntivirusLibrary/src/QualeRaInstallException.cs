namespace AntivirusLibrary
{
    /// <summary>
    /// Thrown for a failed engine install; ExitCode stays null when no installer exit code was
    /// captured.
    /// </summary>
    public class QualeRaInstallException : Exception
    {
        public int? ExitCode { get; set; }
        public Ipc.Protos.Antivirus.QualeRaInstallError Error { get; set; }
    }
}
