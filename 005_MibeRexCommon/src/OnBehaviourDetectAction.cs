namespace MibeRex.Common
{
    /// <summary>
    /// Represents action that was taken after a behavior detection
    /// </summary>
    public enum OnBehaviourDetectAction
    {
        /// <summary>
        /// Process terminated, but the malware exists on the disk and can be launched later.
        /// </summary>
        Terminate,

        /// <summary>
        /// Process terminated and removed from disk into the quarantine.
        /// </summary>
        TerminateAndQuarantine
    }
}
