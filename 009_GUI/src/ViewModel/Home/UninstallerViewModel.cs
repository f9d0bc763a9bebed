/*
 * Hosts the uninstaller as three lazily built views: splash, scan progress and results list.
 * CurrentView holds whichever is shown, and UpdateView selects it. Each sub view model is created
 * on first access and then cached. When the scan view model raises ScanCompleted, its results go
 * to the list view model and the list view is shown, both on the dispatcher. The constructor
 * starts on the splash view. StartScan hands off to the scan view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using GUI.Controls;
using Ipc.Protos.Applications;
using Microsoft.Win32;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using GUI.View.Home;

using System.Diagnostics.CodeAnalysis;

namespace GUI.ViewModel.Home
{
    /// <summary>
    /// View model representing the uninstaller window.
    /// </summary>
    public class UninstallerViewModel : ParentViewModel
    {
        private UninstallerSplashViewModelViewModel? _splashViewModel;
        /// <summary>
        /// Built on first read with this window view model as its parent, and reused afterwards.
        /// </summary>
        public UninstallerSplashViewModelViewModel SplashViewModel => _splashViewModel ?? (_splashViewModel = new UninstallerSplashViewModelViewModel(this));

        private UninstallerScanViewModel? _scanningViewModel;
        public UninstallerScanViewModel ScanningViewModel
        {
            get
            {
                if (_scanningViewModel == null)
                {
                    // Reading ListViewModel here also creates the list view model if it does not
                    // exist yet.
                    _scanningViewModel = new UninstallerScanViewModel(this, ListViewModel);
                    // The handler is attached only when the scan view model is created, so it is
                    // subscribed once per scan view model. Its work goes through the application
                    // dispatcher so the bound properties change on the UI thread.
                    _scanningViewModel.ScanCompleted += (List<AppScanProgressItem> results) =>
                    {
                        Application.Current.Dispatcher.SafeInvoke(() =>
                        {
                            ListViewModel.InstalledApplications = results;
                            // Sets the list view directly, which has the same result as
                            // UpdateView(ScanUiView.Results).
                            CurrentView = _listView;
                        }, DispatcherPriority.Normal);
                    };
                }
                return _scanningViewModel;
            }
        }

        private UninstallerListViewModel? _listViewModel;
        public UninstallerListViewModel ListViewModel => _listViewModel ?? (_listViewModel = new UninstallerListViewModel(_mainWindowViewModel, this));

        private readonly LazyUI _splashView;
        private readonly LazyUI _scanView;
        private readonly LazyUI _listView;

        private LazyUI _currentView;
        public LazyUI CurrentView
        {
            get => _currentView;
            set
            {
                // Assigning the view already shown returns early and raises no PropertyChanged.
                if (Equals(_currentView, value))
                {
                    return;
                }

                _currentView = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set before any sub view model exists, because ListViewModel passes it on when first
        /// created.
        /// </summary>
        public MainWindowViewModel _mainWindowViewModel;

        public UninstallerViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            // Each factory only captures a property getter. No view or sub view model is built
            // until its LazyUI first creates its UI.
            _splashView = new LazyUI(lazyUiInit: () => new UninstallerSplash { DataContext = SplashViewModel });
            _scanView = new LazyUI(lazyUiInit: () => new Progress { DataContext = ScanningViewModel });
            _listView = new LazyUI(lazyUiInit: () => new UninstallerList { DataContext = ListViewModel });

            // Selecting a view here satisfies the MemberNotNull contract, so CurrentView is never
            // null after construction.
            UpdateView(ScanUiView.Splash);
        }

        /// <summary>
        /// Select which view is to be displayed in this window.
        /// </summary>
        /// <param name="view">Which view to display.</param>
        [MemberNotNull(nameof(CurrentView))]
        public void UpdateView(ScanUiView view)
        {
            // Any value other than Scanning or Results falls to the splash view. For example,
            // ScanUiView.Splash selects _splashView.
            CurrentView = view switch
            {
                ScanUiView.Scanning => _scanView,
                ScanUiView.Results => _listView,
                _ => _splashView,
            };
        }

        /// <summary>
        /// Creates the scan view model if needed, then awaits its scan. This method does not switch
        /// views itself; the ScanCompleted handler shows the list when the scan finishes.
        /// </summary>
        public async void StartScan() => await ScanningViewModel.StartScan();

    }
}
