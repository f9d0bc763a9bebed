/*
 * Backs the store listing page for identity protection. The showcase item, texts, bullet points
 * and platform list are built on first read and cached. On a locale change, the code raises
 * property notifications and invalidates the cached items rather than rebuilding them. The
 * showcase button offers account management when the account has identity protection that has not
 * expired, and an upgrade otherwise. BeforeUiShown and BeforeUiRemoved must be called in pairs:
 * the first subscribes to account updates so the button follows the account, and the second
 * unsubscribes.
 */
using Ipc.Protos.SSApp;
using GUI.Controls;
using GUI.Model;
using GUI.ViewModel.Navigation;
using System;
using System.Collections.Generic;
using GUI.Util;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using System.Windows;
using System.Windows.Threading;
using Brand;
using Utilizr.Util;
using Ipc.Protos.Browser;
using GUI.View.Store;
using metric_geezer;
using HelperClient;

namespace GUI.ViewModel.Store
{
    using Account = Ipc.Protos.SSApp.Account;
    public class IdentityProtectionViewModel : ParentViewModel, IIdentityProtectionViewModel, IStoreListingViewModel
    {
        private ShowcaseItem? _showcaseItem;
        private ITranslatable? _titleText;
        private ITranslatable? _messageText;
        private List<BulletPointInfo>? _bulletPoints;
        private List<StorePlatformSupportItem>? _supportedPlatforms;
        private LazyUI? _alternativeQrCodeUI;
        private readonly MainWindowViewModel _mainWindowViewModel;

        #region IIdentityProtectionViewModel

        /// <summary>
        /// Built once on first read. ButtonType is not set here; UpdateView assigns it each time
        /// the page is shown or the account changes.
        /// </summary>
        public ShowcaseItem? ShowcaseItem => _showcaseItem ??= new ShowcaseItem
        {
            Header = Loadable<Config>.Instance.IdentityBrandDisplayName.WrapAsTranslatable(),
            Message = L._I(ami.bol.agY()),
            Picture = ami.bol.agy(),
            Icon = ami.bol.agZ(),
            ButtonCommand = new RelayCommand(ButtonClicked)
        };

        public ITranslatable? TitleText => _titleText ??= L._I(ami.bol.agz());

        public ITranslatable? MessageText => _messageText ??= L._I(ami.bol.aHA());

        public List<BulletPointInfo>? BulletPoints
        {
            get
            {
                if (_bulletPoints is null)
                {
                    // The three items are created only on the first read and then reused, so the
                    // locale handler can invalidate the same instances the view is bound to.
                    _bulletPoints = [
                        new BulletPointInfo(ami.bol.ER(), L._I(ami.bol.Er()), L._I(ami.bol.aHa())),
                        new BulletPointInfo(ami.bol.ES(), L._I(ami.bol.Es()), L._I(ami.bol.aHB())),
                        new BulletPointInfo(ami.bol.ET(), L._I(ami.bol.Et()), L._I(ami.bol.aHb()))
                    ];
                }

                return _bulletPoints;
            }
        }

        /// <summary>
        /// This listing offers no browser list, so both browser members return null.
        /// </summary>
        public List<Browser>? SupportedBrowsers => null;

        public ITranslatable? SupportedBrowsersLabel => null;

        public List<StorePlatformSupportItem>? SupportedPlatforms
        {
            get
            {
                _supportedPlatforms ??= [
                    StorePlatformSupportItem.Browser,
                    StorePlatformSupportItem.AppleAppStore,
                    StorePlatformSupportItem.GooglePlayStore
                    ];

                return _supportedPlatforms;
            }
        }

        /// <summary>
        /// Created once, on first read, and cached; QrCode is null and ShowQrCode is false, so no
        /// QR code is offered here.
        /// </summary>
        public LazyUI? AlternativeQrCodeUI => _alternativeQrCodeUI ??= new LazyUI(() => new PoweredByAuraVertical());

        /// <summary>
        /// Uses the C# field keyword and notifies only on an actual change. Two true assignments in
        /// a row would raise only one notification, which is why BeforeUiRemoved sets it back to
        /// false before the next BeforeUiShown.
        /// </summary>
        public bool ResetScrollViewerToTop
        {
            get => field;
            set
            {
                if (field != value)
                {
                    field = value;
                    OnPropertyChanged(ami.bol.fv());
                }
            }
        }

        public string? QrCode => null;

        public bool ShowQrCode => false;

        #endregion

        #region Locale

        public ITranslatable PoweredByHeader { get; } = L._I(ami.bol.aHC());

        #endregion

        #region Nav Bar VMs

        public IdentityProtectionFlyoutMenuViewModel FlyoutMenuViewModel { get; }

        #endregion


        public IdentityProtectionViewModel(MainWindowViewModel mainVm, IdentityProtectionFlyoutMenuViewModel flyoutMenuViewModel)
        {
            _mainWindowViewModel = mainVm;
            FlyoutMenuViewModel = flyoutMenuViewModel;
            // The null-conditional calls skip the showcase item and bullet points if they have not
            // been read yet, since there is nothing to refresh.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(ami.bol.T(), ami.bol.t(), ami.bol.aHD());
                _showcaseItem?.InvalidateLocale();
                _bulletPoints?.ForEach(p => p.InvalidateLocale());
            };
        }

        /// <summary>
        /// Each call adds an account-updated handler, so every BeforeUiShown needs a matching
        /// BeforeUiRemoved or the handler would run more than once per update.
        /// </summary>
        public void BeforeUiShown()
        {
            ResetScrollViewerToTop = true;
            UpdateView();
            ServiceState.AccountUpdated += ServiceState_AccountUpdated;
        }

        public void BeforeUiRemoved()
        {
            ResetScrollViewerToTop = false;
            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
        }

        /// <summary>
        /// The account argument is not used; UpdateView reads ServiceState.Account directly.
        /// </summary>
        private void ServiceState_AccountUpdated(Account account)
        {
            UpdateView();
        }

        private void UpdateView()
        {
            try
            {
                // The assignment is queued on the application dispatcher at Normal priority. The
                // catch covers the scheduling call, and its failure is logged rather than
                // rethrown.
                Application.Current.Dispatcher.SafeBeginInvoke(() =>
                {
                    // The ShowcaseItem getter creates the item if needed, so it is not null here.
                    // For example, an account with unexpired identity protection gets
                    // ManageAccount, and any other account gets AddUpgrade.
                    ShowcaseItem!.ButtonType = ServiceState.Account.HasIdProtectAndNotExpired
                        ? ShowcaseButton.ManageAccount
                        : ShowcaseButton.AddUpgrade;
                }, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, ami.bol.g());
            }
        }


        private void ButtonClicked(object? parameter = null)
        {
            // Repeats the check from UpdateView at click time, so the action follows the current
            // account even if ButtonType has not been refreshed yet.
            if (ServiceState.Account.HasIdProtectAndNotExpired)
            {
                // The login call is not awaited, so the metric below is sent without waiting for
                // the website to open.
                WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.IDENTITY_PROTECTION_MANAGE,
                    FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                    ami.bol.aHc(), null),
                    SS_URL_ORIGIN.STORE_IDENTITY);
                MetricGeezer.Send(p => p.OnBehaviourInteract(
                    ami.bol.Ii(),
                    ami.bol.abs(),
                    ami.bol.aLe(),
                    ami.bol.aLF()
                ));
            }
            else
            {
                _mainWindowViewModel.ShowInAppPurchaseWindow(_mainWindowViewModel.HomeViewModel.IdentityProtectionFlyoutMenuViewModel.IdentityProtectionViewModel, SS_URL_ORIGIN.STORE_IDENTITY);
                MetricGeezer.Send(p => p.OnBehaviourInteract(
                    ami.bol.Ii(),
                    ami.bol.abs(),
                    ami.bol.abT(),
                    ami.bol.aLF()
                ));
            }

        }
    }
}
