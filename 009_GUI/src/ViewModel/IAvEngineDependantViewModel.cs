/*
 * View model that can switch to a supplied repair UI and back again.
 */
using Utilizr.WPF.Util;

namespace GUI.ViewModel
{
    public interface IAvEngineDependantViewModel
    {
        void EnterRepairMode(LazyUI repairUi);

        void ExitRepairMode();
    }
}
