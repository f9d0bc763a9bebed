namespace MibeRex.Common
{
    /// <summary>
    /// A change of the scan exclusions reported by the engine.
    /// </summary>
    public class ExclusionInfo
    {
        public ExclusionAction Action { get; set; }

        public ExclusionType Type { get; set; }

        public ExclusionResult Result { get; set; }

        public string Value { get; set; }
    }
}
