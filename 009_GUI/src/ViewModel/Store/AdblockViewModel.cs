/*
 * Backs the store page for the ad-blocking extension: lazily built localized texts, bullet points,
 * browser and platform lists and a QR code are exposed for binding. The page hooks BeforeUiShown
 * and BeforeUiRemoved into its lifecycle, and between those calls the QR code binding is refreshed
 * whenever account data changes. A locale change re-raises some property notifications and tells
 * the already-built showcase item and bullet points to refresh their text. The install command
 * opens the extension dashboard through a logged-in web link and then sends a click metric.
 */
using Brand;
using GUI.Model;
using GUI.View.Store;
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
using Browser = Ipc.Protos.Browser.Browser;
using AL = GUI.LocalizedResources.LocalizationKeysLib.GUI_Store_AdblockViewModel_cs;

namespace GUI.ViewModel.Store
{
    using Account = Ipc.Protos.SSApp.Account;
    public class AdblockViewModel : ParentViewModel, IAdblockViewModel
    {
        /// <summary>
        /// Backing fields for the lazily built values below; each stays null until its property is
        /// first read and is then reused for the life of the instance.
        /// </summary>
        private ShowcaseItem _showcaseItem;
        private ITranslatable _titleText;
        private ITranslatable _messageText;
        private List<BulletPointInfo> _bulletPoints;
        private List<Browser> _supportedBrowsers;
        private ITranslatable _supportedBrowsersLabel;
        private List<StorePlatformSupportItem> _supportedPlatforms;

        /// <summary>
        /// The command is bound to DoInstall; the button type is fixed here, unlike the cleaner
        /// page, which switches it from account state.
        /// </summary>
        public ShowcaseItem ShowcaseItem => _showcaseItem ??= new ShowcaseItem
        {
            Header = LoadableConfig.Instance.AdblockBrandDisplayName.WrapAsTranslatable(),
            Message = L._I((AL.ShowcaseItemMessage)),
            Picture = AL.ShowcaseItemPicture,
            Icon = AL.ShowcaseItemIcon,
            ButtonType = ShowcaseButton.InstallExtension,
            ButtonCommand = new RelayCommand(DoInstall)
        };

        public ITranslatable TitleText => _titleText ??= L._I((AL.TitleText));

        /// <summary>
        /// The brand name is passed through a delegate rather than as a computed value, so the
        /// argument is taken when the text is produced.
        /// </summary>
        public ITranslatable MessageText => _messageText ??= L._I(AL.MessageText, () => L.Args(LoadableConfig.Instance.AdblockBrandDisplayName));

        public List<BulletPointInfo> BulletPoints => _bulletPoints ??= new List<BulletPointInfo>
        {
            new(
                AL.BulletPoint1Icon,
                L._I(AL.BulletPoint1Title),
                L._I(AL.BulletPoint1Message)
            ),
            new(
                AL.BulletPoint2Icon,
                L._I(AL.BulletPoint2Title),
                L._I(AL.BulletPoint2Message)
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

        public List<Browser> SupportedBrowsers => _supportedBrowsers ??= new List<Browser>
        {
            Browser.Chrome,
            Browser.Firefox,
            Browser.Edge,
            Browser.Safari
        };

        public ITranslatable SupportedBrowsersLabel => _supportedBrowsersLabel ??= L._I((AL.SupportedBrowsersLabel));

        public List<StorePlatformSupportItem> SupportedPlatforms => _supportedPlatforms ??= new List<StorePlatformSupportItem>
        {
            StorePlatformSupportItem.Browser,
            StorePlatformSupportItem.AppleAppStore,
            StorePlatformSupportItem.GooglePlayStore,
            StorePlatformSupportItem.MacOS
        };

        /// <summary>
        /// A QR code is shown on this page, and no alternative view replaces it.
        /// </summary>
        public bool ShowQrCode { get; } = true;

        /// <summary>
        /// Read from the current account on every access, so binding only picks up a new value
        /// after UpdateQrImage raises the change notification.
        /// </summary>
        public string QrCode => ServiceState.Account.MobileAppDownloadQrCodeAdblock;

        public LazyUI AlternativeQrCodeUI => null;

        private bool _resetScrollViewerToTop;
        /// <summary>
        /// Because equal values are ignored, BeforeUiRemoved must set this back to false; otherwise
        /// the next BeforeUiShown would set true again, raise nothing, and the scroll position
        /// would not reset.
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

        public AdblockFlyoutMenuViewModel FlyoutMenuViewModel { get; }

        public AdblockViewModel(AdblockFlyoutMenuViewModel flyoutMenuViewModel)
        {
            FlyoutMenuViewModel = flyoutMenuViewModel;

            // The handler is attached once per instance; the cached texts are kept and refreshed
            // in place instead of being rebuilt.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(BulletPoints), nameof(SupportedBrowsers), nameof(MessageText));
                _showcaseItem?.InvalidateLocale();
                _bulletPoints?.ForEach(p => p.InvalidateLocale());
            };
        }

        public void BeforeUiShown()
        {
            // Refreshes the QR binding once on show, since account changes that occurred while the
            // page was hidden raised no notification.
            UpdateQrImage();

            ServiceState.AccountUpdated += ServiceState_AccountUpdated;

            ResetScrollViewerToTop = true;
        }

        public void BeforeUiRemoved()
        {
            // Detaching here pairs with the attach in BeforeUiShown, so a page shown several times
            // has at most one live handler while visible.
            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;

            ResetScrollViewerToTop = false;
        }

        private void ServiceState_AccountUpdated(Account account)
        {
            UpdateQrImage();
        }

        /// <summary>
        /// Posts the notification to the WPF dispatcher so the binding update runs on the UI
        /// thread, whichever thread the account event came from; a failure, such as no current
        /// Application, is logged and not rethrown.
        /// </summary>
        private void UpdateQrImage()
        {
            try
            {
                Application.Current.Dispatcher.SafeBeginInvoke(() => OnPropertyChanged(nameof(QrCode)), DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, AG.FUNCTION_FAILED);
            }
        }

        /// <summary>
        /// The parameter is only there to fit RelayCommand and is not read; the analytics view name
        /// comes from the owning flyout menu item.
        /// </summary>
        private void DoInstall(object parameter = null)
        {
            WebLinks.LoginToWebsiteAsync(
                new WebAnalyticsInfo(
                    userInitiated: true,
                    url: SS_URL.TOTALADBLOCK_DASHBOARD,
                    view: FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                    source: AnalyticsHelper.SuiteCodeInstallExtension
                ),
                origin: SS_URL_ORIGIN.STORE_ADBLOCK,
                action: SS_URL_ACTION.NONE
            );

            // Metric Geezer
            MetricGeezer.Send(p => p.OnBehaviourInteract(
                feature_type: AK.CLICKED,
                feature_name: AK.INSTALL_BUTTON,
                action: AK.ADBLOCK,
                source: AK.SHOWCASE
            ));
        }
    }
}
