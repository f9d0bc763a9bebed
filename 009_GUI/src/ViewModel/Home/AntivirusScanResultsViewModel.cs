/*
 * Shows the outcome of an on-demand antivirus scan as a short sequence of screens. ViewState is
 * derived from the scan summary and a viewed-malware flag. Malware comes first, then potentially
 * unwanted applications (PUA), then clean. All header, message and button texts follow from that
 * state. The two commands move the user on, either to the PUA screen by setting the flag or back
 * to the scan splash. The main action button also opens the virus vault and, for free or trial
 * accounts, an upgrade page.
 */
namespace GUI.ViewModel.Home
{
    using GUI.Shapes;
    using GUI.Util;
    using Ipc.Protos.Antivirus;
    using System;
    using System.Linq;
    using System.Windows.Input;
    using Utilizr;
    using Utilizr.Globalisation;
    using Utilizr.Util;
    using Utilizr.WPF;

    using API = ami.bol;

    public class AntivirusScanResultsViewModel : ParentViewModel
    {
        private bool _hasViewedMalware;

        private readonly MainWindowViewModel _mainWindowViewModel;

        private readonly AntivirusScanViewModel _antivirusScanViewModel;

        public AvResultsUiState ViewState
        {
            // Order sets priority. For example, a result with both malware and PUA shows Malware
            // first, and PUA once HasViewedMalware is true. A malware-only result goes to Clean
            // after viewing.
            get
            {
                if (this.Results.HasMalware && !this.HasViewedMalware)
                    return AvResultsUiState.Malware;
                if (this.Results.HasPua)
                    return AvResultsUiState.PUA;
                return AvResultsUiState.Clean;
            }
        }

        public bool IsInPuaUiState => this.ViewState == AvResultsUiState.PUA;

        public bool IsInCleanUiState => this.ViewState == AvResultsUiState.Clean;

        /// <summary>
        /// True only when the scanner's detection action was quarantine.
        /// </summary>
        public bool HasQuarantined => this.ViewState != AvResultsUiState.Overview && this.Results.ScannerDetectionAction == VirusDetectedAction.Quarantine;

        public ITranslatable HeaderText
        {
            get
            {
                // The count and arguments are passed as lambdas, so they are read from Results
                // when the text is produced rather than when the property is read.
                if (this.ViewState == AvResultsUiState.Overview)
                    return L._IP(API.iY(), API.iy(), () => this.Results.Detections.LongCount(), () => L.Args(this.Results.Detections.Count(), SwishTextShape.DefaultSwitchCharacter));
                return this.ViewState == AvResultsUiState.Malware ? L._IP(API.iZ(), API.iz(), () => this.Results.MalwareCount, () => L.Args(this.Results.MalwareCount, SwishTextShape.DefaultSwitchCharacter)) : L._IP(API.JA(), API.Ja(), () => this.Results.PuaCount, () => L.Args(this.Results.PuaCount, SwishTextShape.DefaultSwitchCharacter));
            }
        }

        public ITranslatable MessageText
        {
            get
            {
                if (this.ViewState == AvResultsUiState.Overview)
                {
                    // Overview text varies by scan type, with System and CustomUi handled and any
                    // other type sharing a default; each inserts the brand display name.
                    switch (this.Results.ScanType)
                    {
                        case OnDemandScanType.System:
                            return L._I(API.JB(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
                        case OnDemandScanType.CustomUi:
                            return L._I(API.Jb(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
                        default:
                            return L._I(API.JC(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
                    }
                }
                else
                    return this.ViewState == AvResultsUiState.PUA ? L._I(API.Jc()) : L._I(API.JD());
            }
        }

        public ITranslatable ButtonText
        {
            get
            {
                return this.ViewState == AvResultsUiState.Overview 
                    ? L._I(API.Jd()) 
                    : L._I(API.JE());
            }
        }

        public ITranslatable NextButtonText
        {
            get
            {
                return this.HasPuaToView 
                    ? L._I(API.Je()) 
                    : L._I(API.CH());
            }
        }

        public ICommand ButtonCommand { get; }

        public ICommand NextCommand { get; }

        /// <summary>
        /// True only while the malware screen is shown and the same scan also found PUA, so Next
        /// has another screen to move to.
        /// </summary>
        public bool HasPuaToView => this.ViewState == AvResultsUiState.Malware && this.Results.HasPua;

        public bool HasViewedMalware
        {
            get => this._hasViewedMalware;
            private set
            {
                // Changing this flag moves ViewState, so ten notifications are raised for the
                // properties derived from it; an unchanged value raises none.
                if (this._hasViewedMalware == value)
                    return;

                this._hasViewedMalware = value;
                this.OnPropertyChanged(API.CM());
                this.OnPropertyChanged(API.JF());
                this.OnPropertyChanged(API.Jf());
                this.OnPropertyChanged(API.JG());
                this.OnPropertyChanged(API.dl());
                this.OnPropertyChanged(API.t());
                this.OnPropertyChanged(API.U());
                this.OnPropertyChanged(API.Jg());
                this.OnPropertyChanged(API.JH());
                this.OnPropertyChanged(API.Jh());
            }
        }

        public Ipc.Protos.Antivirus.OnDemandScanProgressSummary Results { get; }

        public ITranslatable NoDetectionsHeaderText => L._IP(API.JI(), API.Ji(), () => this.Results.Detections.Count, () => L.Args(this.Results.Detections.Count));

        public ITranslatable NoDetectionsMessageText { get; } = L._I(API.JJ());

        public AntivirusScanResultsViewModel(MainWindowViewModel mainWindowViewModel, AntivirusScanViewModel antivirusScanViewModel, Ipc.Protos.Antivirus.OnDemandScanProgressSummary results)
        {
            this._mainWindowViewModel = mainWindowViewModel;
            this._antivirusScanViewModel = antivirusScanViewModel;
            this.Results = results;
            this.ButtonCommand = new RelayCommand(this.ButtonAction);
            this.NextCommand = new RelayCommand(this.Next);
        }

        public void InvalidateLocale()
        {
            // Raises one batched notification for six property names so bound text is fetched
            // again.
            this.OnPropertyChanged([API.dl(), API.t(), API.Jj(), API.JK(), API.U(), API.JH()]);
        }

        private void ButtonAction(object parameter = null)
        {
            // Marks the virus vault as opened after a scan before navigating to its flyout, so it
            // is set when the vault becomes visible.
            this._mainWindowViewModel.HomeViewModel.VirusVaultFlyoutMenuViewModel.VirusVaultViewModel.IsAfterScan = true;
            this._mainWindowViewModel.UpdateView<ViewModel.Navigation.INavigationBarDefaultFlyoutMenuItemViewEntry>(true, this._mainWindowViewModel.HomeViewModel, this._mainWindowViewModel.HomeViewModel.VirusVaultFlyoutMenuViewModel);
            // Free, evaluation and free-scan-trial accounts also get an upgrade page through a
            // fire-and-forget website login.
            if (ServiceState.Account.IsFreeOrEvaluation || ServiceState.Account.IsFreeScanTrial)
            {
                string analyticsViewName = this._antivirusScanViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName;
                _ = WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(false, SS_URL.UPGRADE, analyticsViewName, API.Jk()), SS_URL_ORIGIN.ANTIVIRUS_SCAN_RESULTS_MALWARE_FOUND);
            }

            // Ends by advancing the same way as the Next command.
            this.Next();
        }

        private void Next(object parameter = null)
        {
            // With malware and PUA, the first Next switches to the PUA screen. A second Next, or a
            // first with nothing more to show, returns to the scan splash view.
            if (this.HasPuaToView)
                this.HasViewedMalware = true;
            else
                this._antivirusScanViewModel.ShowSplashView();
        }
    }
}
