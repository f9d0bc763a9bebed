/*
 * Turns Windows power-mode changes into two events: OnPaused when the system suspends and
 * OnResumed when it resumes, while other mode changes raise nothing. If subscribing fails, the
 * error is logged and neither event fires.
 */
using Microsoft.Win32;
using Utilizr.Logging;

namespace SecurityService.Services.Antivirus;

public class PowerModeMonitor
{
    public delegate void Resumed();
    public event Resumed OnResumed;

    public delegate void Paused();
    public event Paused OnPaused;

    public PowerModeMonitor()
    {
        try
        {
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }
        catch (Exception ex)
        {
            Log.Exception(this, ex);
        }
    }

    private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        // going to sleep - disable
        if (e.Mode == PowerModes.Suspend)
        {
            OnPaused?.Invoke();
        }
        // sleep ended - resume
        if (e.Mode == PowerModes.Resume)
        {
            OnResumed?.Invoke();
        }
    }
}
