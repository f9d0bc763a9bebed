using System;

namespace Utilizr.Win.Info
{
    public static class KnownFolders
    {
        /// <summary>
        /// The native Program Files folder (the 64-bit one on 64-bit Windows, even from a 32-bit process).
        /// </summary>
        public static string GetProgramFiles()
        {
            var native = Environment.GetEnvironmentVariable("ProgramW6432");
            return !string.IsNullOrEmpty(native) ? native : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }

        /// <summary>
        /// The 32-bit Program Files folder (Program Files (x86) on 64-bit Windows).
        /// </summary>
        public static string GetProgramFilesx86()
        {
            var x86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            return !string.IsNullOrEmpty(x86) ? x86 : GetProgramFiles();
        }
    }
}
