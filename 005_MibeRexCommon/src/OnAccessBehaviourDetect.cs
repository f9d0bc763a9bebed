namespace MibeRex.Common
{
    /// <summary>
    /// A process stopped by behaviour detection.
    /// </summary>
    public class OnAccessBehaviourDetect
    {
        public int Pid { get; set; }

        public string ProcessName { get; set; }

        public string FilePath { get; set; }

        public OnBehaviourDetectAction OnBehaviourAction { get; set; }
    }
}
