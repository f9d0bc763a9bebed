/*
 * Supplies the store listing for the web shield extension: cached display data, a QR code read
 * from the account state, and an install command. The hosting UI is expected to call BeforeUiShown
 * and BeforeUiRemoved in pairs. Between those calls the view model listens for account updates and
 * raises QrCode change notifications on the dispatcher. A locale change handler re-notifies the
 * text properties and refreshes the cached translatable items in place. The install command opens
 * a dashboard link and records a metric.
 */
using System;
using System.Collections.Generic;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.Browser;
using metric_geezer;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Store
{
    public class WebShieldViewModel : ParentViewModel, IWebShieldViewModel, IStoreListingViewModel
    {
        public WebShieldFlyoutMenuViewModel FlyoutMenuViewModel { get; }
        private ShowcaseItem _showcaseItem;
        public ShowcaseItem ShowcaseItem
        {
            get
            {
                // Built on first read and then reused, so a locale change refreshes this same item
                // through InvalidateLocale. The button runs DoInstall.
                if (_showcaseItem == null)
                {
                    _showcaseItem = new ShowcaseItem
                    {
                        Header = Brand.Config.Instance.WebShieldBrandDisplayName.WrapAsTranslatable(),
                        Message = tr.S11193(args: () => L.Args(Brand.Config.Instance.WebShieldBrandDisplayName)),
                        Picture = pu.dsearchprotect_wide,
                        Icon = pu.dsearchprotect_icon,
                        ButtonType = ShowcaseButton.InstallExtension,
                        ButtonCommand = new RelayCommand(DoInstall),
                    };
                }
                return _showcaseItem;
            }
        }

        private ITranslatable _titleText;
        public ITranslatable TitleText
        {
            get
            {
                if (_titleText == null)
                {
                    _titleText = tr.S11194();
                }
                return _titleText;
            }
        }

        private ITranslatable _messageText;
        public ITranslatable MessageText
        {
            get
            {
                if (_messageText == null)
                {
                    _messageText = tr.S11195();
                }
                return _messageText;
            }
        }

        private List<BulletPointInfo> _bulletPoints;
        public List<BulletPointInfo> BulletPoints
        {
            get
            {
                if (_bulletPoints == null)
                {
                    // Built once, like the other lists here. On a locale change each entry is
                    // refreshed in place rather than rebuilt.
                    _bulletPoints =
                    [
                        new BulletPointInfo(pu.secure_ocean, tr.S11196(), tr.S11194()),
                        new BulletPointInfo(pu.tips_icon, tr.S11259(), tr.S11260()),
                        new BulletPointInfo(pu.everest_icon, tr.S11197(), tr.S11195()),
                        new BulletPointInfo(pu.secure_bargaining, tr.S11198(), tr.S11261()),
                    ];
                }
                return _bulletPoints;
            }
        }

        private List<Browser> _supportedBrowsers;
        public List<Browser> SupportedBrowsers
        {
            get
            {
                // The same list instance is returned on every read, so any change a caller makes
                // to it is seen by later readers.
                _supportedBrowsers ??=
                [
                    Browser.Chrome,
                    Browser.Firefox,
                    Browser.Edge,
                ];
                return _supportedBrowsers;
            }
        }

        private ITranslatable _supportedBrowsersLabel;
        public ITranslatable SupportedBrowsersLabel
        {
            get
            {
                if (_supportedBrowsersLabel == null)
                {
                    _supportedBrowsersLabel = tr.S861();
                }
                return _supportedBrowsersLabel;
            }
        }

        private List<StorePlatformSupportItem> _supportedPlatforms;
        public List<StorePlatformSupportItem> SupportedPlatforms
        {
            get
            {
                _supportedPlatforms ??=
                [
                    StorePlatformSupportItem.Browser,
                    StorePlatformSupportItem.Windows,
                    StorePlatformSupportItem.MacOS,
                    StorePlatformSupportItem.AppleAppStore,
                    StorePlatformSupportItem.GooglePlayStore,
                ];
                return _supportedPlatforms;
            }
        }

        /// <summary>
        /// Both values are fixed: the QR code is always shown and no alternative UI is supplied.
        /// </summary>
        public bool ShowQrCode { get; } = true;
        /// <summary>
        /// Not cached, so every read returns the current account value. That is why UpdateQrImage
        /// only has to raise a change notification.
        /// </summary>
        public string QrCode => ServiceState.Account.MobileAppDownloadQrCodeAntivirus;
        public LazyUI AlternativeQrCodeUI => null;

        bool _resetScrollViewerToTop;
        public bool ResetScrollViewerToTop
        {
            get => _resetScrollViewerToTop;
            set
            {
                // The guard raises the notification only on a real change. Because BeforeUiRemoved
                // sets the flag back to false, each later BeforeUiShown is a false-to-true change
                // that notifies again.
                if (_resetScrollViewerToTop == value)
                {
                    return;
                }
                _resetScrollViewerToTop = value;
                OnPropertyChanged(nameof(ResetScrollViewerToTop));
            }
        }

        public WebShieldViewModel(WebShieldFlyoutMenuViewModel flyoutMenuViewModel)
        {
            FlyoutMenuViewModel = flyoutMenuViewModel;
            Utilizr.Globalisation.L.LocaleChanged += (s, e) =>
            {
                // The cached text fields are not recreated here; the notifications make bindings
                // read them again.
                OnPropertyChanged(
                    nameof(MessageText),
                    nameof(TitleText),
                    "QrCodeDescriptionText");

                // Null-conditional because these items are only built once their properties have
                // been read.
                _showcaseItem?.InvalidateLocale();
                _bulletPoints?.ForEach(p => p.InvalidateLocale());
            };
        }

        public void BeforeUiShown()
        {
            // Refreshes the QR code in case the account changed while no handler was attached.
            ResetScrollViewerToTop = true;
            UpdateQrImage();

            // Each call adds the handler once more. It must be matched by BeforeUiRemoved, which
            // removes the same method group.
            ServiceState.AccountUpdated += ServiceState_AccountUpdated;
        }

        public void BeforeUiRemoved()
        {
            ResetScrollViewerToTop = false;

            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
        }

        void ServiceState_AccountUpdated(Ipc.Protos.SSApp.Account account)
        {
            UpdateQrImage();
        }

        private void UpdateQrImage()
        {
            try
            {
                // The notification is posted to the application dispatcher at Normal priority, so
                // it is raised on the UI thread. Any exception while posting, such as when there
                // is no current application, goes to Log.Exception and is not rethrown.
                System.Windows.Application.Current.Dispatcher.SafeBeginInvoke(() =>
                {
                    OnPropertyChanged(nameof(QrCode));
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "HF");
            }
        }

        void DoInstall(object parameter = null)
        {
            // The parameter is ignored. The analytics view name is taken from the flyout entry.
            // The async call is not awaited, so the metric below is sent straight away whatever
            // the login outcome.
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALWEBSHIELD_DASHBOARD, view: FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName),
                SS_URL_ORIGIN.STORE_WEBSHIELD,
                SS_URL_ACTION.NONE);

            MetricGeezer.Send(p => p.OnBehaviourInteract("store_website_antivirus", "install", "click"));
        }
    }
}
