using System.Threading.Tasks;

namespace Utilizr.WPF.Controls.Toggle
{
    /// <summary>
    /// Asked before a toggle changes state; the toggle takes the new state only when the task
    /// returns true.
    /// </summary>
    public delegate Task<bool> PreToggledCheckDelegate(bool newToggledState);
}
