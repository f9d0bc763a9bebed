using System;
using System.Windows.Input;

namespace Utilizr.WPF
{
    /// <summary>
    /// An ICommand that runs a delegate; it can always execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            // A null delegate is rejected here, so Execute never has to check for it.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        /// <summary>
        /// CanExecute is always true, so there is never a change to report. Handlers are dropped
        /// and never kept.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
