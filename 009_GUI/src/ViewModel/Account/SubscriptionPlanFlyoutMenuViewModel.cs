/*
 * Supplies the navigation bar entry for the subscription plan panel. The entry's LazyUI builds a
 * SubscriptionPlan view bound to a SubscriptionPlanViewModel and forwards the show and remove
 * hooks to that view model.
 */
using GUI.View.Account;
using GUI.ViewModel.Navigation;
using System.Windows;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Account
{
    public class SubscriptionPlanFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        #region properties

        private SubscriptionPlanViewModel _subscriptionPlanViewModel;

        /// <summary>
        /// Created on first access and reused afterwards, so the view, the show hook and the remove
        /// hook all work on the same instance.
        /// </summary>
        private SubscriptionPlanViewModel SubscriptionPlanViewModel => _subscriptionPlanViewModel ?? (_subscriptionPlanViewModel = new SubscriptionPlanViewModel(this));
        #endregion properties

        #region constructor/init

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

        public SubscriptionPlanFlyoutMenuViewModel()
        {
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(ami.bol.mz(), ami.bol.ff(), ami.bol.NA(), L._I(ami.bol.Na()), new LazyUI(() =>
                new SubscriptionPlan { DataContext = SubscriptionPlanViewModel },
                null,
                (ui) => { SubscriptionPlanViewModel.BeforeUiShown(); },
                () => { SubscriptionPlanViewModel.BeforeUiRemoved(); }),
                null
            );
        }
        #endregion constructor/init
    }
}
