/*
 * Builds the store's suite home page: a fixed catalogue of eight suite products split into those
 * in the user's suite (MyProducts) and those that are not (AvailableProducts), plus a
 * complete-setup showcase and a licence-sharing banner. The constructor wires each product tile to
 * this class's Open and Dismiss methods, and some tiles to a launch action. It also subscribes
 * RefreshTiles to SuiteState.SuiteOverallStateChanged. RefreshTiles rebuilds both lists when the
 * suite state changes or the page is about to be shown, so a confirmed dismissal reorders the
 * page. Locale changes re-raise the text properties and invalidate the cached items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AppMetricSdk.Model;
using GUI.Model;
using GUI.Util;
using GUI.ViewModel.Navigation;
using HelperClient;
using Ipc.Protos.SSApp;
using metric_geezer;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using localise = Loc.Localise.Localiser_c599b083a6e942f7a5850340f2603ce2;
using AdblockFlyoutMenuViewModel = GUI.ViewModel.Store.AdblockFlyoutMenuViewModel;
using MobileAntivirusAppFlyoutMenuViewModel = GUI.ViewModel.Store.MobileAntivirusAppFlyoutMenuViewModel;
using PasswordFlyoutMenuViewModel = GUI.ViewModel.Store.PasswordFlyoutMenuViewModel;
using VpnFlyoutMenuViewModel = GUI.ViewModel.Store.VpnFlyoutMenuViewModel;
using GUI.View;


namespace GUI.ViewModel.Store
{
    public class SuiteHomeViewModel : ParentViewModel
    {
        public ICommand SharingBannerCommand { get; }
        public ShowcaseItem _completeSetupShowCaseItem;

        /// <summary>
        /// The item is built on first read and then reused, so its button always calls
        /// CompleteSetup on this instance; the LocaleChanged handler refreshes it only once it
        /// exists.
        /// </summary>
        public ShowcaseItem CompleteSetupShowCaseItem => _completeSetupShowCaseItem ?? (_completeSetupShowCaseItem = new ShowcaseItem()
            {
                Header = L._I(localise.CompleteYourSetupTitle),
                Message = L._I(localise.CompleteYourSetupMessage),
                Picture = localise.SubscriptionHeaderImg,
                Icon = Icons.SubscriptionHeader,
                ButtonType = ShowcaseButton.CompleteSetup,
                ButtonCommand = new RelayCommand(CompleteSetup)
            });

        public bool HasCompletedSetup => SuiteState.HasInstalledAll;

        /// <summary>
        /// The null-conditional matters: before the first RefreshTiles AvailableProducts is null,
        /// null == false is false, and the banner stays hidden. It shows only when every product is
        /// installed and the available list is non-null and empty.
        /// </summary>
        public bool ShowSharingLicenceBanner => HasCompletedSetup && AvailableProducts?.Any() == false;

        private bool _resetScrollViewerToTop = false;
        public bool ResetScrollViewerToTop
        {
            get => _resetScrollViewerToTop;
            // The guard suppresses repeated notifications, which is why BeforeUiRemoved puts the
            // flag back to false: otherwise the next BeforeUiShown would set true again and raise
            // nothing.
            set
            {
                if (_resetScrollViewerToTop == value)
                    return;

                _resetScrollViewerToTop = value;
                OnPropertyChanged(nameof(ResetScrollViewerToTop));
            }
        }

        private List<CompleteSetupSuiteItem> _myProducts;
        public List<CompleteSetupSuiteItem> MyProducts
        {
            get => _myProducts;
            private set
            {
                // List does not override Equals, so this compares references; each new list built
                // by RefreshTiles passes the guard, and only reassigning the same instance is
                // skipped.
                if (Equals(_myProducts, value))
                    return;

                _myProducts = value;
                OnPropertyChanged(nameof(MyProducts));
            }
        }

        private List<CompleteSetupSuiteItem> _availableProducts;
        public List<CompleteSetupSuiteItem> AvailableProducts
        {
            get => _availableProducts;
            private set
            {
                if (Equals(_availableProducts, value))
                    return;

                _availableProducts = value;
                OnPropertyChanged(nameof(AvailableProducts));
                // The banner is computed from AvailableProducts, so it is re-raised together with
                // it.
                OnPropertyChanged(nameof(ShowSharingLicenceBanner));
            }
        }

        /// <summary>
        /// Fixed at construction: RefreshTiles filters and sorts this array, and the locale handler
        /// walks it, so a product absent from it never reaches either list.
        /// </summary>
        public CompleteSetupSuiteItem[] AllProducts { get; }

        public ITranslatable InstalledTitle { get; } = L._I(localise.MyAvailableSuiteTitle);
        public ITranslatable MySuiteTitle { get; } = L._I(localise.MyAvailableSuiteTitle);
        public ITranslatable AvailableTitle { get; } = L._I(localise.NotPartOfYourSuiteTitle);
        public ITranslatable AvailableMessage { get; } = L._I(localise.NotPartOfYourSuiteMessage);

        public ITranslatable SharingBannerTitle { get; } = L._I(localise.SharingBannerTitle);
        public ITranslatable SharingBannerText { get; } = L._I(localise.SharingBannerText);
        public ITranslatable SharingBannerButtonText { get; } = L._I(localise.SharingBannerButtonText);

        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly SuiteHomeFlyoutMenuViewModel _flyoutMenuItemViewModel;

        public SuiteHomeViewModel(MainWindowViewModel mainWindowViewModel, SuiteHomeFlyoutMenuViewModel flyoutMenuItemViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _flyoutMenuItemViewModel = flyoutMenuItemViewModel;

            // Opens the share-licence page through the website login, tagged with this flyout's
            // analytics view name and the store-home origin.
            SharingBannerCommand = new RelayCommand((obj) =>
            {
                WebLinks.LoginToWebsiteAsync(
                    new WebAnalyticsInfo(
                        userInitiated: true,
                        SS_URL.SHARE_LICENCE,
                        _flyoutMenuItemViewModel.NavigationBarMenuItem.AnalyticsViewName,
                        localise.ShareLicenceLink),
                    origin: SS_URL_ORIGIN.STORE_HOME_MYSUITE);
            });

            // Read once here and passed to every tile below.
            var analyticsMenuName = _flyoutMenuItemViewModel.NavigationBarMenuItem.AnalyticsViewName;

            // Array order is not display order; RefreshTiles sorts by each flyout's PriorityIndex.
            // Tiles with a trailing lambda or method group get a launch action, the others only
            // Open and Dismiss.
            AllProducts = new CompleteSetupSuiteItem[]
            {
                new(analyticsMenuName, SuiteProduct.MobileAntivirusApp, _mainWindowViewModel.StoreViewModel.MobileAntivirusAppFlyoutMenuViewModel, Open, Dismiss),
                new(analyticsMenuName, SuiteProduct.AdblockBrowserExtension, _mainWindowViewModel.StoreViewModel.AdblockFlyoutMenuViewModel, Open, Dismiss),
                new(analyticsMenuName, SuiteProduct.PasswordBrowserExtension, _mainWindowViewModel.StoreViewModel.PasswordFlyoutMenuViewModel, Open, Dismiss),
                new(analyticsMenuName, SuiteProduct.VpnWinApp, _mainWindowViewModel.StoreViewModel.VpnFlyoutMenuViewModel, Open, Dismiss, () =>
                {
                    // Original-brand VPN accounts launch the installed app; any other account is
                    // sent to the home page's VPN flyout instead.
                    if (ServiceState.Account.IsOriginalBrandVpn)
                        SuiteState.VpnWinApp.TryLaunch();
                    else
                        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.VpnFlyoutMenuViewModel);
                }),
                new(analyticsMenuName, SuiteProduct.IdentityWebApp, _mainWindowViewModel.StoreViewModel.IdentityProtectionFlyoutMenuViewModel, Open, Dismiss, () =>
                {
                    // Identity protection has no local app here, so launching opens its manage
                    // page on the website.
                    WebLinks.LoginToWebsiteAsync(
                        new WebAnalyticsInfo(
                            userInitiated: true,
                            SS_URL.IDENTITY_PROTECTION_MANAGE,
                            _flyoutMenuItemViewModel.NavigationBarMenuItem.AnalyticsViewName,
                            localise.OpenIdentityProtectionLink),
                        origin: SS_URL_ORIGIN.STORE_HOME_MYSUITE);
                }),
                new(analyticsMenuName, SuiteProduct.WebShieldBrowserExtension, _mainWindowViewModel.StoreViewModel.WebShieldFlyoutMenuViewModel, Open, Dismiss),
                new(analyticsMenuName, SuiteProduct.CleanerWinApp, _mainWindowViewModel.StoreViewModel.CleanerFlyoutMenuViewModel, Open, Dismiss, SuiteState.CleanerWinApp.TryLaunch), 
                new(analyticsMenuName, SuiteProduct.DriveWinApp, _mainWindowViewModel.StoreViewModel.DriveFlyoutMenuViewModel, Open, Dismiss, SuiteState.DriveWinApp.TryLaunch)
            };

            // The titles are created once, so their bindings are refreshed by raising change
            // notifications rather than by replacing the objects.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(InstalledTitle),
                    nameof(MySuiteTitle),
                    nameof(AvailableTitle),
                    nameof(AvailableMessage),
                    nameof(SharingBannerTitle),
                    nameof(SharingBannerText),
                    nameof(SharingBannerButtonText));

                // Null-conditional because the showcase item exists only after
                // CompleteSetupShowCaseItem has been read.
                _completeSetupShowCaseItem?.InvalidateLocale();
                AllProducts.ForEach(p => p.InvalidateLocale());
            };

            // This subscription is what makes Dismiss's call to
            // SuiteState.OnSuiteOverallStateChanged rebuild the tiles.
            SuiteState.SuiteOverallStateChanged += RefreshTiles;

            _flyoutMenuItemViewModel = flyoutMenuItemViewModel;
        }

        public void BeforeUiShown()
        {
            // Sets the scroll reset before the tiles are rebuilt so the page opens at the top with
            // fresh lists.
            ResetScrollViewerToTop = true;
            RefreshTiles();
        }

        public void BeforeUiRemoved()
        {
            ResetScrollViewerToTop = false;
        }

        private void RefreshTiles()
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                // CanShow false keeps a product out of both lists. For example, if neither web
                // shield nor VPN is in the suite, both land in AvailableProducts, with web shield
                // (PriorityIndex 3) ahead of VPN (7).
                MyProducts = AllProducts.Where(p => p.CanShow && p.IncludedInUsersSuite).OrderBy(p => p.PriorityIndex).ToList();
                AvailableProducts = AllProducts.Where(p => p.CanShow && p.IncludedInUsersSuite == false).OrderBy(p => p.PriorityIndex).ToList();
                foreach (var p in AllProducts)
                {
                    // Every tile refreshes its installed and dismissed state, including tiles that
                    // are not currently listed.
                    p.InvalidateInstalled();
                    p.InvalidateHasBeenDismissed();
                }

                // HasCompletedSetup reads SuiteState directly and has no setter, so its change has
                // to be raised here.
                OnPropertyChanged(nameof(HasCompletedSetup), nameof(ShowSharingLicenceBanner), nameof(AvailableProducts));
            });
        }

        private void Open(CompleteSetupSuiteItem item)
        {
            // Switches to the store view with the product's own flyout view model selected.
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.StoreViewModel, item.ViewModel);
        }

        private void Dismiss(CompleteSetupSuiteItem item)
        {
            // Sends the metric with false when the dismiss prompt opens and again with true after
            // it succeeds; both are skipped when the tile has no analytics name.
            if (!String.IsNullOrEmpty(item.AnalyticsFeatureName))
                MetricGeezer.Send(p => p.OnFeatureSetup(localise.StoreMenuName, localise.DismissPrefix + item.AnalyticsFeatureName, false));

            _mainWindowViewModel.ShowCompleteSuiteSetupDismissLightbox(item, () =>
            {
                // Records the dismissal in UI state first, then raises the suite event so
                // RefreshTiles runs with the product already marked dismissed.
                ServiceState.UIState.DismissedCompletedSetupProducts.Add(item.Product);
                SuiteState.OnSuiteOverallStateChanged();

                if (!String.IsNullOrEmpty(item.AnalyticsFeatureName))
                    MetricGeezer.Send(p => p.OnFeatureSetup(localise.StoreMenuName, localise.DismissPrefix + item.AnalyticsFeatureName, true));
            }, () =>
            {
                // Failure callback: shows an error lightbox whose message is formatted with the
                // product's title.
                _mainWindowViewModel.ShowAdhocErrorLightbox(L._I(localise._PlansView_lbl_removeProduct_error, () => L.Args(item.Title)), L._I(localise.RecommendedProductsTabErrorContentUpdatingHidden));
            });
        }

        private void CompleteSetup(object parameter = null)
        {
            // Opens the complete-setup flow without preselecting a flyout item.
            _mainWindowViewModel.ShowCompleteSuiteSetup<INavigationBarFlyoutMenuItem>(true, null, null);
        }
    }
}
