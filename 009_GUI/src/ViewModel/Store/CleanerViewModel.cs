/*
 * Backs the cleaner store page, a Windows-only listing with no browser list and no QR code. Texts
 * and bullet points are built lazily and refreshed in place on a locale change. While the page is
 * shown, each account update re-evaluates whether the cleaner is owned and unexpired and switches
 * the showcase button between an owned state and an install-the-Windows-app action. The install
 * command opens the cleaner dashboard through a logged-in web link and then sends a click metric.
 */
using Brand;
using GUI.Model;
using GUI.ViewModel.Navigation;
using Ipc.Protos.SSApp;
using System.Windows;
using System.Windows.Threading;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using GUI.Controls;
using GUI.LocalizedResources;
using GUI.Util;
using HelperClient;
using metric_geezer;
using Utilizr.Util;
using AL = GUI.LocalizedResources.LocalizationKeysLib.GUI_Store_CleanerViewtModel_cs;

namespace GUI.ViewModel.Store
{
    using Account = Ipc.Protos.SSApp.Account;
    public class CleanerViewModel : ParentViewModel, ICleanerViewModel
    {
        private ShowcaseItem _showcaseItem;
        private ITranslatable _titleText;
        private ITranslatable _messageText;
        private List<BulletPointInfo> _bulletPoints;
        private List<StorePlatformSupportItem> _supportedPlatforms;

        /// <summary>
        /// No ButtonType is set here; UpdateView assigns it once the page is shown.
        /// </summary>
        public ShowcaseItem ShowcaseItem => _showcaseItem ??= new ShowcaseItem
        {
            Header = LoadableConfig.Instance.CleanerBrandDisplayName.WrapAsTranslatable(),
            Message = L._I((AL.ShowcaseItemMessage)),
            Picture = AL.ShowcaseItemPicture,
            Icon = AL.ShowcaseItemIcon,
            ButtonCommand = new RelayCommand(DoInstall)
        };

        public ITranslatable TitleText => _titleText ??= L._I(AL.TitleText, () => L.Args(LoadableConfig.Instance.CleanerBrandDisplayName));

        public ITranslatable MessageText => _messageText ??= L._I(AL.MessageText, () => L.Args(LoadableConfig.Instance.CleanerBrandDisplayName));

        public List<BulletPointInfo> BulletPoints => _bulletPoints ??= new()
        {
            new(
                AL.BulletPoint1Icon,
                L._I(AL.BulletPoint1Title),
                L._I(AL.BulletPoint1Message)
            ),
            new(
                AL.BulletPoint2Icon,
                L._I(AL.BulletPoint2Title),
                L._I(AL.BulletPoint2Message, () => L.Args(LoadableConfig.Instance.CleanerBrandDisplayName))
            ),
            new(
                AL.BulletPoint3Icon,
                L._I(AL.BulletPoint3Title),
                L._I(AL.BulletPoint3Message)
            ),
            new(
                AL.BulletPoint4Icon,
                L._I(AL.BulletPoint4Title),
                L._I(AL.BulletPoint4Message)
            ),
        };

        /// <summary>
        /// Null rather than an empty list, as for the label, QR code and alternative QR view below;
        /// this page lists no browsers.
        /// </summary>
        public List<Ipc.Protos.Browser.Browser> SupportedBrowsers => null;

        public ITranslatable SupportedBrowsersLabel => null;

        /// <summary>
        /// A single Windows entry, matching the Windows app install action.
        /// </summary>
        public List<StorePlatformSupportItem> SupportedPlatforms => _supportedPlatforms ??= new List<StorePlatformSupportItem>
        {
            StorePlatformSupportItem.Windows
        };

        public string QrCode => null;

        public bool ShowQrCode => false;

        public LazyUI AlternativeQrCodeUI => null;


        private bool _resetScrollViewerToTop;
        /// <summary>
        /// Because equal values are ignored, BeforeUiRemoved resets this to false so the next show
        /// raises the change again.
        /// </summary>
        public bool ResetScrollViewerToTop
        {
            get => _resetScrollViewerToTop;
            set
            {
                if (_resetScrollViewerToTop == value)
                    return;
                _resetScrollViewerToTop = value;
                OnPropertyChanged(nameof(ResetScrollViewerToTop));
            }
        }

        public CleanerFlyoutMenuViewModel FlyoutMenuViewModel { get; }

        public CleanerViewModel(CleanerFlyoutMenuViewModel flyoutMenuViewModel)
        {
            FlyoutMenuViewModel = flyoutMenuViewModel;

            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(BulletPoints), nameof(SupportedBrowsers), nameof(MessageText));
                _showcaseItem?.InvalidateLocale();
                _bulletPoints?.ForEach(p => p.InvalidateLocale());
            };
        }

        public void BeforeUiShown()
        {
            // Scroll reset comes first, then the button state is computed for the current account
            // before the handler is attached for later updates.
            ResetScrollViewerToTop = true;

            UpdateView();
            ServiceState.AccountUpdated += ServiceState_AccountUpdated;
        }

        public void BeforeUiRemoved()
        {
            ResetScrollViewerToTop = false;

            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
        }

        private void ServiceState_AccountUpdated(Account account)
        {
            UpdateView();
        }

        /// <summary>
        /// Reading ShowcaseItem inside the dispatched action builds it if it does not exist yet.
        /// For example, an account with an unexpired cleaner gets Owned, and one without, or with
        /// an expired cleaner, gets InstallWinApp; posting to the dispatcher keeps the change on
        /// the UI thread and any failure is logged, not thrown.
        /// </summary>
        private void UpdateView()
        {
            try
            {
                Application.Current.Dispatcher.SafeBeginInvoke(() =>
                {
                    ShowcaseItem.ButtonType = ServiceState.Account.HasCleanerAndNotExpired
                        ? ShowcaseButton.Owned
                        : ShowcaseButton.InstallWinApp;
                }, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, AG.FUNCTION_FAILED);
            }
        }

        /// <summary>
        /// Uses the flyout menu item's analytics view name to tag the web link; the parameter
        /// exists only for RelayCommand and is not read.
        /// </summary>
        private void DoInstall(object parameter = null)
        {
            WebLinks.LoginToWebsiteAsync(
                new WebAnalyticsInfo(
                    userInitiated: true,
                    url: SS_URL.TOTALCLEANER_DASHBOARD,
                    view: FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                    source: AnalyticsHelper.SuiteCodeInstallExtension
                ),
                origin: SS_URL_ORIGIN.STORE_CLEANER,
                action: SS_URL_ACTION.NONE
            );

            // Metric Geezer
            MetricGeezer.Send(p => p.OnBehaviourInteract(
                feature_type: AK.CLICKED,
                feature_name: AK.INSTALL_BUTTON,
                action: AK.COUPON,
                source: AK.SHOWCASE
            ));
        }
    }
}
