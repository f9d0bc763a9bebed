/*
 * Wraps a StartupProgram for a toggle control and turns a synchronous approval function into the
 * asynchronous check the toggle calls before it changes state. IsChangingState is a settable flag
 * whose changes the weaver attribute reports.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using PropertyChanged;
using Ipc.Protos.StartupPrograms;
using Utilizr.WPF.Controls.Toggle;

namespace GUI.Model
{
    [AddINotifyPropertyChangedInterface]
    [DebuggerDisplay("Name = {StartupProgram.Name}")]
    public class StartupProgramWrapper : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public StartupProgram StartupProgram { get; }
        public PreToggledCheckDelegate PreToggledCheck { get; }
        public bool IsChangingState { get; set; }

        public StartupProgramWrapper(StartupProgram startupProgram, Func<StartupProgramWrapper, bool> preToggledCheck)
        {
            StartupProgram = startupProgram;
            // The lambda ignores the requested new state, passes this wrapper to the caller's
            // function and returns its answer as an already completed task.
            PreToggledCheck = (newStateToAllow) => Task.FromResult(preToggledCheck(this));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
