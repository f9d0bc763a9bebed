namespace Ipc.Protos.SSApp
{
    public sealed partial class PasswordVaultPreferences
    {
        /// <summary>
        /// The auto-lock times offered, in milliseconds: 1, 5, 15, 30 and 60 minutes, and never
        /// (long.MaxValue). The second entry, 5 minutes, is the default.
        /// </summary>
        public static readonly long[] PwdVaultAutoLockOptionsMilliseconds =
        {
            1L * 60 * 1000,
            5L * 60 * 1000,
            15L * 60 * 1000,
            30L * 60 * 1000,
            60L * 60 * 1000,
            long.MaxValue,
        };
    }

    public sealed partial class AdvancedPreferences
    {
        /// <summary>On-demand scans leave the processor to other work unless the user asks otherwise.</summary>
        public const bool FasterOnDemandScansByDefault = false;
    }

    public sealed partial class DetectedFile
    {
        /// <summary>What to show for the detection: the cookie's name for a tracking cookie, else the file path.</summary>
        public string NiceName => IsTrackingCookie ? MalwareName : FilePath;
    }
}
