namespace MibeRex.Common
{
    /// <summary>
    /// Automatic update settings of the engine.
    /// </summary>
    public class AutoUpdateStatus
    {
        public bool IsEnabled { get; set; }

        public int IntervalMinutes { get; set; }
    }
}
