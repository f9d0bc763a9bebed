/*
 * Code-behind that refreshes the trustPilot control's theme whenever the main window view model
 * reports a theme change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GUI.ViewModel;
using GUI.ViewModel.Windows;

namespace GUI.Windows
{
    public partial class RateUsWindow : IDisposable
    {
        public RateUsWindow()
        {
            InitializeComponent();
            // The handler is on a static event, so the window stays referenced until Dispose
            // removes it.
            MainWindowViewModel.ThemeUpdated += MainWindowViewModel_ThemeUpdated;
        }

        private void MainWindowViewModel_ThemeUpdated()
        {
            trustPilot.InvalidateTheme();
        }

        public void Dispose()
        {
            MainWindowViewModel.ThemeUpdated -= MainWindowViewModel_ThemeUpdated;
        }
    }
}
