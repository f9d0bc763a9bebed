namespace MibeRex.Common
{
    /// <summary>
    /// Specifies what locations will be scanned, in case of predefined scan.
    /// </summary>
    public enum ScanTemplates
    {
        /// <summary>
        /// Scan active processes only.
        /// </summary>
        ActiveProcess = 1,

        /// <summary>
        /// Scan windows OS only.
        /// </summary>
        QuickSystem,

        /// <summary>
        /// Scan registry locations.
        /// </summary>
        Registry,

        /// <summary>
        /// Scan windows tasks.
        /// </summary>
        WindowsTask,

        /// <summary>
        /// Scan the whole system.
        /// </summary>
        FullSystem
    }
}
