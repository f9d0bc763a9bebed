namespace MibeRex.Common
{
    /// <summary>
    /// Allows starting an allowed process with the token supplied
    /// </summary>
    public interface IAllowedProcessManager
    {
        /// <summary>
        /// Check if a process with the pid supplied in the parameter is an allowed process
        /// </summary>
        /// <param name="pid">The pid to check</param>
        /// <returns>True if the process is an allowed process</returns>
        bool IsAllowedProcess(uint pid);

        /// <summary>
        /// Starts the process specified by the supplied path with the supplied arguments using the supplied token.
        /// A security check on the launching process will be made, SelfProtection must be disabled or the launching
        /// process must be an allowed process.
        /// </summary>
        /// <param name="path">The executable path in UTF8 (null terminated)</param>
        /// <param name="commandArgs">The command line arguments in UTF8 (null terminated)</param>
        /// <param name="token">The token to use - must be 4 bytes big</param>
        /// <param name="tokenOwnerPid">The pid of the process that owns the token</param>
        /// <returns>HRESULT-compatible error codes (see GetSystemErrorCode())</returns>
        int StartAllowedProcess(string path, string commandArgs, int token, int tokenOwnerPid);
    }
}
