using System.Windows;
using GUI.ViewModel.Windows;

namespace GUI.Windows
{
    public partial class ThreatCallbackWindow
    {
        /// <summary>
        /// The window's content comes from its markup; it closes when its view model asks to.
        /// </summary>
        public ThreatCallbackWindow()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is ThreatCallbackWindowViewModel vm)
                    vm.CloseWindowRequest += (sender, args) => Close();
            };
        }
    }
}
