/*
 * Builds the account button for the navigation bar and its flyout menu. The menu holds a
 * login-access entry, a subscription-plan entry, web links for support, devices and licence
 * sharing, and a group header. The login-access entry comes first and has the view-entry type, so
 * it becomes the menu's default view. The share-licence link is shown only for paid accounts. That
 * flag is set once at construction and again on every account update, always on the UI thread.
 */
using Ipc.Protos.SSApp;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using GUI.Util;
using GUI.View.Account;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Account
{
    public class AccountViewModel : ParentViewModel, IAccountViewModel, INavigationBarButtonProvider
    {
        public INavigationBarButton NavigationBarButton { get; }
        public SubscriptionPlanFlyoutMenuViewModel SubscriptionPlanFlyoutMenuViewModel { get; }
        public LoginAccessFlyoutMenuViewModel LoginAccessFlyoutMenuViewModel { get; }
        /// <summary>
        /// Kept in a field, unlike the other web entries, because its visibility changes after
        /// construction.
        /// </summary>
        private NavigationBarFlyoutMenuItemWebEntryViewModel _shareALicenceLink;

        public AccountViewModel(MainWindowViewModel mainVm)
        {
            SubscriptionPlanFlyoutMenuViewModel = new SubscriptionPlanFlyoutMenuViewModel();
            LoginAccessFlyoutMenuViewModel = new LoginAccessFlyoutMenuViewModel(mainVm);

            _shareALicenceLink = new NavigationBarFlyoutMenuItemWebEntryViewModel(D13.J18(75563), L._I(D13.J18(9976)),
                new WebAnalyticsInfo(true, SS_URL.SHARE_LICENCE, D13.J18(75597), D13.J18(75598)),
                SS_URL_ORIGIN.NAVIGATION_BAR_SUB_MENU_ACCOUNT_SHARE_LICENCE, D13.J18(75599));

            var items = new List<INavigationBarFlyoutDefaultMenuItem>
            {
                LoginAccessFlyoutMenuViewModel.NavigationBarMenuItem,
                SubscriptionPlanFlyoutMenuViewModel.NavigationBarMenuItem,
                new NavigationBarFlyoutMenuItemWebEntryViewModel(D13.J18(75600), L._I(D13.J18(14647)),
                    new WebAnalyticsInfo(true, SS_URL.HELP_LOGIN_REDIRECT, D13.J18(75597), D13.J18(75601)),
                    SS_URL_ORIGIN.NAVIGATION_BAR_SUB_MENU_ACCOUNT_SUPPORT, D13.J18(75599), () =>
                    {
                        // Besides opening the support link, this entry sends a support behaviour
                        // metric when it is used.
                        metric_geezer.MetricGeezer.Send((p) => p.OnBehaviourSupport(D13.J18(1218), D13.J18(75601)));
                    }),
                new NavigationBarFlyoutDefaultMenuItemGroupViewModel(L._I(D13.J18(75602))),
                new NavigationBarFlyoutMenuItemWebEntryViewModel(D13.J18(734), L._I(D13.J18(75603)),
                    new WebAnalyticsInfo(true, SS_URL.MANAGE_DEVICES, D13.J18(75597), D13.J18(75604)),
                    SS_URL_ORIGIN.NAVIGATION_BAR_SUB_MENU_ACCOUNT_DEVICES, D13.J18(75599)),
                _shareALicenceLink
            };

            // OfType skips the web entries and the group header, so the first match is the
            // login-access entry. First() would throw InvalidOperationException if no item had
            // this type.
            var itemWithView = items.OfType<INavigationBarDefaultFlyoutMenuItemViewEntry>().First();

            NavigationBarButton =
                new NavigationBarButtonViewModel(
                    D13.J18(75605),
                    L._I(D13.J18(14648)),
                    this,
                    new NavigationBarFlyoutDefaultMenuViewModel(L._I(D13.J18(14648)),
                        items,
                        itemWithView));

            // The account passed to the handler is ignored; the visibility check reads
            // ServiceState.Account again.
            ServiceState.AccountUpdated += account => { UpdateLicenceSharingVisibility(); };

            // Sets the starting state so the link is right before any account update arrives.
            UpdateLicenceSharingVisibility();
        }

        public void UpdateLicenceSharingVisibility()
        {
            // Runs on the application dispatcher, so the bound flag is changed on the UI thread
            // whatever thread raised the account event.
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                _shareALicenceLink.ShowInFlyoutMenu = ServiceState.Account.IsPaid;
            }, DispatcherPriority.Normal);
        }
    }
}
