/*
 * Drives a window that steps through detected files one at a time. CurrentIndex picks the threat
 * whose flags and paths feed the header, colours, icon, file name and count text. Next advances
 * the index, and on the last entry it switches the main window to the virus vault and raises
 * CloseWindowRequest. AddMoreThreats appends to the same list the caller passed in, so later
 * detections join the sequence without resetting the index. The constructor subscribes to the
 * static locale and theme events, and Dispose must be called to unsubscribe them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ipc.Protos.SSApp;
using SecurityService.Util;
using Brand;
using GUI.Controls;
using GUI.Util;
using GUI.ViewModel;
using SystemTools;
using Utilizr.Async;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Utilizr.Logging;
using Utilizr.Win.FileSystem;

namespace GUI.ViewModel.Windows
{
    public class ThreatCallbackWindowViewModel : ParentViewModel, IDisposable
    {
        public event EventHandler CloseWindowRequest;

        /// <summary>
        /// This is the caller's list object itself, not a copy, and AddMoreThreats mutates it. The
        /// per-threat properties index it directly, so an empty list makes them throw.
        /// </summary>
        private readonly List<DetectedFile> _threats;
        private readonly MainWindowViewModel _mainWindowViewModel;

        public ITranslatable BannerButtonText { get; } = L._I(GUI.Language.Strings.UPGRADE_NOW);
        public ITranslatable HeaderText
        {
            get
            {
                // With several threats, the cookie header is used only when every one is a
                // tracking cookie. For example, 2 cookies plus 1 virus gives THREATS_FOUND. With a
                // single threat, the header follows the current entry.
                if (_threats.Count >= 2)
                {
                    if (_threats.All(p => p.IsTrackingCookie))
                        return L._I(GUI.Language.Strings.TRACKING_COOKIES_FOUND);

                    return L._I(GUI.Language.Strings.THREATS_FOUND);
                }
                else
                {
                    if (!IsCurrentTrackingCookie)
                        return L._I(GUI.Language.Strings.VIRUS_FOUND);

                    return L._I(GUI.Language.Strings.TRACKING_COOKIES_FOUND);
                }
            }
        }
        public ITranslatable MessageText
        {
            get { return L._I(GUI.Language.Strings.WILL_BE_TRIED_AGAIN, () => L.Args(Config.Instance.BrandDisplayName) ); }
        }

        public ITranslatable BannerText
        {
            get
            {
                // Accounts that cannot enable realtime get the plain offer text with no arguments.
                if (!ServiceState.Account.CanEnableRealtime)
                    return L._I(GUI.Language.Strings.REALTIME_OFFER_PROTECT);

                // The discount is a percentage. Values outside (0, 100] fall back to the
                // undiscounted offer. Otherwise it is passed as a fraction, so 25 becomes 0.25.
                double disc = ServiceState.Account.DiscountPercentage;
                if (disc <= 0 || disc > 100)
                    return L._I(GUI.Language.Strings.REALTIME_OFFER_PROTECT, () => L.Args(Config.Instance.BrandDisplayName));

                return L._I(GUI.Language.Strings.REALTIME_OFFER_DISCOUNTED_PROTECT_TEMP,
                            () => L.Args(disc / 100, Config.Instance.BrandDisplayName));

            }
        }

        public BannerButtonColour BannerButtonColour
        {
            get { return IsCurrentTrackingCookie ? BannerButtonColour.Green : BannerButtonColour.Red; }
        }

        public ProgressCircleColour ThreatColour
        {
            get { return IsCurrentTrackingCookie ? ProgressCircleColour.Blue : ProgressCircleColour.Red; }
        }

        public string ThreatIcon
        {
            get { return IsCurrentTrackingCookie ? "cookies_png" : "THREAT_ALERT_METRO_png"; }
        }

        public bool IsCurrentTrackingCookie
        {
            get { return _threats[CurrentIndex].IsTrackingCookie; }
        }

        public bool IsCurrentDetectionFromRealTime
        {
            get { return _threats[CurrentIndex].IsRealTimeDetection; }
        }

        public string CurrentFileName
        {
            get
            {
                return PathHelper.GetFileName(_threats[CurrentIndex].NiceName);
            }
        }

        public string TootltipFullPath
        {
            get
            {
                return _threats[CurrentIndex].FilePath;
            }
        }

        public ITranslatable FileCountText
        {
            // The position is 1-based for display: index 0 of 3 threats passes the arguments 1 and
            // 3.
            get { return L._I(GUI.Language.Strings.FILE_COUNT, () => L.Args(CurrentIndex + 1, _threats.Count) ); }
        }

        public ITranslatable NextButtonText => L._I("Next");

        public string Logo { get; } = Language.Images.BRAND_LOGO;

        private int _currentIndex;
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                if (_currentIndex == value) return;
                _currentIndex = value;

                // Every property derived from the current threat is re-announced here so bindings
                // refresh together. MessageText is not in this list.
                OnPropertyChanged(nameof(CurrentIndex));
                OnPropertyChanged(nameof(HeaderText));
                OnPropertyChanged(nameof(IsCurrentTrackingCookie));
                OnPropertyChanged(nameof(BannerButtonColour));
                OnPropertyChanged(nameof(ThreatIcon));
                OnPropertyChanged(nameof(ThreatColour));
                OnPropertyChanged(nameof(CurrentFileName));
                OnPropertyChanged(nameof(TootltipFullPath));
                OnPropertyChanged(nameof(FileCountText));
                OnPropertyChanged(nameof(IsLast));
                OnPropertyChanged(nameof(IsShowingMultipleThreats));
            }
        }

        public bool IsShowingMultipleThreats
        {
            get { return _threats.Count > 1; }
        }

        public bool IsLast
        {
            // This uses >= rather than ==, so it stays true if the index ever passes the end.
            // After AddMoreThreats grows the list, it can turn false again.
            get { return CurrentIndex >= _threats.Count - 1; }
        }

        public bool IsFreeOrTrialAccount
        {
            get { return ServiceState.Account.IsFreeOrEvaluation; }
        }

        


        public ICommand NextCommand { get; }
        public ICommand ActivateCommand { get; }

        public ThreatCallbackWindowViewModel(MainWindowViewModel mainWindowViewModel, List<DetectedFile> files)
        {
            _threats = files;
            _mainWindowViewModel = mainWindowViewModel;

            NextCommand = new RelayCommand(Next);
            ActivateCommand = new RelayCommand(Activate);

            // Both events are static, so they keep this instance referenced until Dispose removes
            // the handlers.
            L.LocaleChanged += InitText;
            MainWindowViewModel.ThemeUpdated += MainWindowViewModel_ThemeUpdated;

            
        }

        private void InitText(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(BannerText), nameof(BannerButtonText), nameof(FileCountText));
        }

        public void InvalidateAccount()
        {
            // This invalidates the IsEval stuff if we e.g. buy upgrade
            Application.Current.Dispatcher.SafeInvoke(() => OnPropertyChanged(nameof(IsFreeOrTrialAccount)));
        }

        void MainWindowViewModel_ThemeUpdated()
        {
            OnPropertyChanged(nameof(Logo));
        }

        public void AddMoreThreats(List<DetectedFile> files)
        {
            _threats.AddRange(files);
            // The index is kept, so the user continues from the current threat. IsLast is
            // re-announced because the added entries can make more Next steps available.
            OnPropertyChanged(nameof(HeaderText), nameof(FileCountText), "NextButtonText", nameof(IsLast));
        }

        private void ViewInQuarantine(object parameter = null)
        {
            // Shows the home view with the virus vault flyout selected and brings the main window
            // forward before asking this window to close.
            _mainWindowViewModel.UpdateView<Navigation.INavigationBarDefaultFlyoutMenuItemViewEntry>(updateNavigationBar: true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.VirusVaultFlyoutMenuViewModel);
            _mainWindowViewModel.OpenWindowAndBringIntoFocus();
            OnCloseWindowRequest();
        }

        private void Next(object parameter = null)
        {
            //If it's the last threat, then show the virus vault window instead
            if (IsLast)
            {
                // On the last threat, Next does not advance. It hands off to the quarantine view
                // and closes this window.
                ViewInQuarantine(parameter);
                return;
            }

            // The CurrentIndex setter raises the per-threat notifications.
            CurrentIndex++;
            OnPropertyChanged(nameof(MessageText), nameof(FileCountText)); //Need to manually update
        }

        private void Activate(object obj)
        {
            var an = new WebAnalyticsInfo(true, SS_URL.UPGRADE, "threat_callback_upgrade_button", "");
            // The returned task is not awaited, so the command returns before the upgrade page
            // opens.
            WebLinks.LoginToWebsiteAsync(an, SS_URL_ORIGIN.THREAT_CALLBACK_WINDOW, SS_URL_ACTION.NONE); 
        }

        public void Dispose()
        {
            L.LocaleChanged -= InitText;
            MainWindowViewModel.ThemeUpdated -= MainWindowViewModel_ThemeUpdated;
        }

        protected virtual void OnCloseWindowRequest()
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = CloseWindowRequest;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
