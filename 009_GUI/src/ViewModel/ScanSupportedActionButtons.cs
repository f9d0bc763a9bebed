/*
 * Which stop, pause and resume buttons a scan offers; None has value 0.
 */
namespace GUI.ViewModel
{
    public enum ScanSupportedActionButtons
    {
        None,
        StopOnly,
        StopPauseResume,
        PauseResumeOnly
    }
}
