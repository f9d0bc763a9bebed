/*
 * Holds the store listing for the VPN product: a showcase whose button switches between connecting
 * and upgrading, four feature bullet points, four supported platforms, and empty browser and QR
 * code members. Text objects are built lazily and cached, and the LocaleChanged handler refreshes
 * only the ones already built. While the listing is on screen, BeforeUiShown subscribes to
 * ServiceState.AccountUpdated so the button follows account changes, and BeforeUiRemoved removes
 * that subscription. ButtonClicked tests the same HasVpnAndNotExpired flag as UpdateView, so the
 * action taken matches the button shown.
 */
using Utilizr.Util;
using GUI.Util;
using Utilizr.WPF.Util;
using GUI.Model;
using GUI.ViewModel;
using Utilizr.Logging;
using System;
using System.Collections.Generic;
using System.Windows;
using Utilizr.Globalisation;
using Utilizr.WPF;
using GUI.Controls;
using Ipc.Protos.Browser;
using localise = Loc.Localise.Localiser_c599b083a6e942f7a5850340f2603ce2;
using AppMetricSdk.Model;
using GUI.View.Store;
using HelperClient;
using Ipc.Protos.SSApp;
using System.Net.Security;
using metric_geezer;
using System.Linq.Expressions;
using GUI.View;
using GUI.ViewModel.Navigation;
using Loc.Localise;
using System.Runtime.CompilerServices;
using Utilizr.WPF.Extension;


namespace GUI.ViewModel.Store
{
    using Account = Ipc.Protos.SSApp.Account;
    public class VpnViewModel : ParentViewModel, IVpnViewModel, IStoreListingViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;

        private ShowcaseItem _showcaseItem;
        /// <summary>
        /// ButtonType is left unset here; UpdateView sets it from the account each time the listing
        /// is shown or the account changes.
        /// </summary>
        public ShowcaseItem ShowcaseItem => _showcaseItem ?? (_showcaseItem = new ShowcaseItem()
            {
                Header = Loadable<Brand.Config>.Instance.VpnBrandDisplayName.WrapAsTranslatable(),
                Message = L._I(localise.NavMenuProductOptionsMessage),
                Picture = localise.SubscriptionHeaderImg,
                Icon = Icons.SubscriptionHeader,
                ButtonCommand = new RelayCommand(ButtonClicked)
            });

        private ITranslatable _titleText;
        public ITranslatable TitleText => _titleText ?? (_titleText = L._I(localise.NavMenuProductOptionsTitle));

        private ITranslatable _messageText;
        public ITranslatable MessageText => _messageText ?? (_messageText = L._I(localise._11B_0301_Win_));

        private List<BulletPointInfo> _bulletPoints = null;
        public List<BulletPointInfo> BulletPoints
        {
            get
            {
                if (_bulletPoints is null)
                {
                    _bulletPoints = new List<BulletPointInfo>()
                    {
                        new BulletPointInfo(Icons.BlockAds, L._I(localise.NavMenuProductOptionsBlockAdsTitle), L._I(localise.NavMenuProductOptionsBlockAdsBullet)),
                        new BulletPointInfo(Icons.Lock, L._I(localise.StoreNavMenuItemAdvancedSettings), L._I(localise.NavMenuProductOptionsPrivacySettingsBullet)),
                        new BulletPointInfo(Icons.GoldenLock, L._I(localise.AdvancedSettingsSectionHeaderNavigationPrivacy), L._I(localise.NavMenuProductOptionsEncryption)),
                        new BulletPointInfo(Icons.SettingsOutline, L._I(localise.NavMenuProductOptionsViewOptionsTitle), L._I(localise.NavMenuProductOptionsViewOptionsBullet))
                    };
                }

                return _bulletPoints;
            }
        }

        /// <summary>
        /// The VPN listing has no browser list, browser label or QR code, so these listing members
        /// return null or false.
        /// </summary>
        public List<Browser> SupportedBrowsers => null;
        public ITranslatable SupportedBrowsersLabel => null;

        private List<StorePlatformSupportItem> _supportedPlatforms;
        public List<StorePlatformSupportItem> SupportedPlatforms => _supportedPlatforms ?? (_supportedPlatforms =
        [
            StorePlatformSupportItem.Windows,
            StorePlatformSupportItem.MacOS,
            StorePlatformSupportItem.AppleAppStore,
            StorePlatformSupportItem.GooglePlayStore
        ]);

        public string QrCode => null;
        public bool ShowQrCode => false;
        public LazyUI AlternativeQrCodeUI => null;

        private bool _resetScrollViewerToTop = false;
        public bool ResetScrollViewerToTop
        {
            get => _resetScrollViewerToTop;
            set
            {
                // Ignoring equal values means BeforeUiRemoved must reset to false for the next
                // BeforeUiShown to raise a change and scroll back to the top.
                if (_resetScrollViewerToTop == value)
                    return;

                _resetScrollViewerToTop = value;
                OnPropertyChanged(nameof(ResetScrollViewerToTop));
            }
        }

        public VpnViewModel(MainWindowViewModel mainVm)
        {
            _mainWindowViewModel = mainVm;

            // Null-conditionals because the showcase item and bullet points exist only after their
            // properties have been read.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(TitleText), nameof(MessageText));
                _showcaseItem?.InvalidateLocale();
                _bulletPoints?.ForEach(p => p.InvalidateLocale());
            };
        }

        public void BeforeUiShown()
        {
            ResetScrollViewerToTop = true;
            UpdateView();
            // Each BeforeUiShown needs a matching BeforeUiRemoved; a second subscription without
            // removal would make UpdateView run once per attached handler.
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

        private void UpdateView()
        {
            try
            {
                // ButtonType is set through the application dispatcher because the showcase is
                // bound to the view; an exception thrown by the call is logged instead of
                // propagated.
                Application.Current.Dispatcher.SafeBeginInvoke(() =>
                {
                    // An unexpired VPN gives ConnectVpn; no VPN or an expired one gives
                    // AddUpgrade.
                    ShowcaseItem.ButtonType = ServiceState.Account.HasVpnAndNotExpired ? ShowcaseButton.ConnectVpn : ShowcaseButton.AddUpgrade;
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
        }

        private void ButtonClicked(object parameter = null)
        {
            if (ServiceState.Account.HasVpnAndNotExpired)
            {
                // Connect path: navigates to the home page's VPN flyout, then records the launch
                // metric.
                _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.VpnFlyoutMenuViewModel);

                MetricGeezer.Send(p => p.OnBehaviourInteract(localise.StoreMenuName, localise.StoreQuitMessage, localise.VpnStoreEnableInApp, localise.StoreLaunchVpnLink));
            }
            else
            {
                // Upgrade path: opens the purchase window for the home page's VPN view model, not
                // this instance, with the STORE_VPN origin.
                _mainWindowViewModel.ShowInAppPurchaseWindow(_mainWindowViewModel.HomeViewModel.VpnFlyoutMenuViewModel.VpnViewModel, SS_URL_ORIGIN.STORE_VPN);
                MetricGeezer.Send(p => p.OnBehaviourInteract(localise.StoreMenuName, localise.StoreQuitMessage, localise.VpnStoreBuy, localise.StoreLaunchVpnLink));
            }
        }

    }
}
