/*
 * Backs the plan-management page. It maps the current account to one of three display modes and
 * derives the plan text, icon, button label and sorted add-on list from that mode. Most values are
 * read live from ServiceState.Account, so the view is refreshed by raising property-change
 * notifications. BeforeUiShown subscribes to account updates and refreshes, and BeforeUiRemoved
 * unsubscribes, so the two calls are meant to come in pairs. The commands send the plan button and
 * add-on clicks to in-app purchase windows or website logins carrying analytics details, and the
 * refresh command asks for fresh service state in the background.
 */
using Brand;
using GUI.Util;
using Ipc.Protos.SSApp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel.Account;

/// <summary>
/// Display mode of the plan page; Upgrade covers every account that is neither expired nor paid.
/// </summary>
public enum SubscriptionPlanStatus
{
    Paid,
    Upgrade,
    Expired
}

public class SubscriptionPlanViewModel : ParentViewModel
{
    public SubscriptionPlanStatus SubscriptionViewMode
    {
        get
        {
            // Expired is checked first, so an account that is both expired and paid shows as
            // Expired.
            if (ServiceState.Account.IsExpired)
            {
                return SubscriptionPlanStatus.Expired;
            }

            if (ServiceState.Account.IsPaid)
            {
                return SubscriptionPlanStatus.Paid;
            }

            return SubscriptionPlanStatus.Upgrade;
        }
    }

    /// <summary>
    /// A null plan name shows as empty text.
    /// </summary>
    public ITranslatable PlanType => (ServiceState.Account.PlanName ?? "").WrapAsTranslatable();

    public ITranslatable PlanDescription
    {
        get
        {
            // Expired and the fallback Upgrade mode share the same renew text. Only Paid gets its
            // own message, with the brand display name passed as an argument through a callback.
            return SubscriptionViewMode switch
            {
                SubscriptionPlanStatus.Paid => L._I("planmgr.paid", () => L.Args(Loadable<Config>.Instance.BrandDisplayName)),
                SubscriptionPlanStatus.Expired => L._I("planmgr.renew"),
                _ => L._I("planmgr.renew")
            };
        }
    }

    public string PlanIcon
    {
        get
        {
            // Each mode picks a fixed name string. Upgrade, the fallback arm, uses the trial icon
            // name.
            return SubscriptionViewMode switch
            {
                SubscriptionPlanStatus.Paid => "IconTotalBlue",
                SubscriptionPlanStatus.Expired => "TextureSS",
                _ => "IconBasicTrial"
            };
        }
    }

    public ITranslatable PlanBlockButtonText
    {
        get
        {
            return SubscriptionViewMode switch
            {
                SubscriptionPlanStatus.Paid => L._I("planmgr.manage_btn"),
                SubscriptionPlanStatus.Expired => L._I("planmgr.renew_btn"),
                _ => L._I("planmgr.upgrade_btn")
            };
        }
    }

    /// <summary>
    /// Backing field for the busy flag that RefreshPlan raises while a refresh runs.
    /// </summary>
    private bool _isRefreshBusy;

    public bool IsRefreshBusy
    {
        get => _isRefreshBusy;
        set
        {
            // The setter returns early when the value is unchanged, so repeated writes raise no
            // notification.
            if (_isRefreshBusy == value) return;
            _isRefreshBusy = value;
            OnPropertyChanged(nameof(IsRefreshBusy));
        }
    }

    public ITranslatable Title { get; } = L._I("message.plan_management");

    public ITranslatable AddonsText { get; } = L._I("message.addons");

    public ITranslatable UpdatePlanTitle { get; } = L._I("planmgr.update_plan_title");

    public ITranslatable UpdatePlanDescription { get; } = L._I("planmgr.update_plan_description");

    public ITranslatable UpdatePlanRefresh { get; } = L._I("planmgr.update_plan_refresh");

    public ICommand RefreshPlanCommand { get; }
    public ICommand PlanCommand { get; }

    public ICommand ClickedCommand { get; }

    /// <summary>
    /// True for Expired and Upgrade; a paid account hides the plan button.
    /// </summary>
    public bool ShowingPlanButton => SubscriptionViewMode == SubscriptionPlanStatus.Expired || SubscriptionViewMode == SubscriptionPlanStatus.Upgrade;

    public ITranslatable RefreshPlanNarration { get; } = L._I("planmgr.refresh_plan.narration");

    private List<Addon>? _addons;

    public List<Addon>? Addons
    {
        get => _addons;
        set
        {
            // List<T> compares by reference here, so each newly built list notifies. HasAddons is
            // raised as well because it is derived from this list.
            if (Equals(_addons, value)) return;
            _addons = value;
            OnPropertyChanged(nameof(Addons));
            OnPropertyChanged(nameof(HasAddons));
        }
    }

    /// <summary>
    /// False for a null list or an empty one.
    /// </summary>
    public bool HasAddons => Addons?.Any() == true;

    private readonly SubscriptionPlanFlyoutMenuViewModel _flyoutMenuViewModel;

    public SubscriptionPlanViewModel(SubscriptionPlanFlyoutMenuViewModel flyoutMenuViewModel)
    {
        _flyoutMenuViewModel = flyoutMenuViewModel;
        RefreshPlanCommand = new RelayCommand(RefreshPlan);
        PlanCommand = new RelayCommand(PlanAction);
        ClickedCommand = new RelayCommand(ClickedAction);
        
        // The locale handler re-raises every translated property, tells each add-on to refresh its
        // translations, then rebuilds the list.
        L.LocaleChanged += (s, e) =>
        {
            OnPropertyChanged(nameof(PlanType),
                              nameof(PlanDescription),
                              nameof(PlanIcon),
                              nameof(PlanBlockButtonText),
                              nameof(UpdatePlanTitle),
                              nameof(UpdatePlanDescription),
                              nameof(UpdatePlanRefresh),
                              nameof(RefreshPlanNarration));
            // Translations are invalidated before re-sorting because ThenBy orders by each
            // add-on's translated UI name; stale text would keep the old order.
            Addons?.ForEach(p => p.InvalidateLocale());
            SetAddonsOrdered();
        };
    }

    /// <summary>
    /// Set to true when the page is shown and to false when it is removed. Since the setter ignores
    /// unchanged values, the reset is what lets the next show raise a change again.
    /// </summary>
    private bool _resetScrollViewerToTop;

    public bool ResetScrollViewerToTop
    {
        get => _resetScrollViewerToTop;
        set
        {
            if (_resetScrollViewerToTop == value) return;
            _resetScrollViewerToTop = value;
            OnPropertyChanged(nameof(ResetScrollViewerToTop));
        }
    }

    public void BeforeUiShown()
    {
        ResetScrollViewerToTop = true;
        // Subscribing here is balanced by the removal in BeforeUiRemoved. Calling BeforeUiShown
        // twice without that removal adds the handler twice.
        ServiceState.AccountUpdated += ServiceState_AccountUpdated;
        RefreshProperties();
    }
    
    public void BeforeUiRemoved()
    {
        ResetScrollViewerToTop = false;
        ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
    }

    private void RefreshProperties()
    {
        // Runs through the UI dispatcher so that the list rebuild and the notifications happen on
        // the UI thread, whichever thread calls this.
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            SetAddonsOrdered();
            OnPropertyChanged("IsTrialOrFree",
                              nameof(PlanIcon),
                              "PlanName",
                              nameof(PlanDescription),
                              nameof(AddonsText),
                              nameof(HasAddons),
                              nameof(Addons));
        });
    }

    private void SetAddonsOrdered()
    {
        // Filters with CanShowAddon, puts add-ons the user owns first (descending puts true before
        // false), then sorts by translated name. For example, owned C, unowned A and owned B
        // become B, C, A.
        Addons = ServiceState.Account.Addons
                             .Where(addon => CanShowAddon(addon))
                             .OrderByDescending(p => p.UserHasAddon)
                             .ThenBy(p => p.UIName.Translation)
                             .ToList();

        OnPropertyChanged(nameof(Addons));
    }

    private void ServiceState_AccountUpdated(Ipc.Protos.SSApp.Account account)
    {
        RefreshProperties();
    }

    private async void RefreshPlan(object param = null)
    {
        try
        {
            IsRefreshBusy = true;
            // RefreshState(true) runs on a worker thread. The analytics event is sent only when it
            // returns without throwing.
            await Task.Run(() => { ServiceState.RefreshState(true); });
            metric_geezer.MetricGeezer.Send(p => p.OnBehaviourSupport(AnalyticsActions.PLAN_MANAGEMENT_REFRESH_PLAN, "Refresh plan"));
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }
        finally
        {
            // The busy flag is cleared on the dispatcher inside finally, so it resets after both
            // success and failure.
            Application.Current.Dispatcher.SafeInvoke(() =>
            {
                IsRefreshBusy = false;
            });
        }
    }

    private void ClickedAction(object param = null)
    {
        try
        {
            // A parameter that is not an Addon becomes null, matches no case in the switch and
            // does nothing.
            Addon? addon = param as Addon;
            // Add-ons whose type is invalid or unavailable are ignored entirely.
            if (addon is { ActiveState: AddonActiveState.AddonInvalidTypeOrUnavailable })
                return;

            string analyticsViewName = _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName + AnalyticsActions.PLAN_MANAGEMENT_MANAGE_ADDONS;
            // Available add-ons are reported and linked as an activation; every other state is
            // reported as manage.
            string analyticsActionName = addon is { ActiveState: AddonActiveState.AddonAvailable } ? AnalyticsActions.PLAN_MANAGEMENT_ACTIVATE : AnalyticsActions.PLAN_MANAGEMENT_MANAGE;
            var analyticsActionType = addon is { ActiveState: AddonActiveState.AddonAvailable } ? SS_URL_ACTION.ACTIVATE : SS_URL_ACTION.NONE;

            // VPN and identity codes, including their ghost variants, open the in-app purchase
            // window for paid accounts and the website otherwise. The other listed codes always go
            // to their website page, and unlisted codes do nothing.
            switch (addon?.RealPlanCode)
            {
                case PlanCodes.GHOST_ADDON_VPN:
                case PlanCodes.ADDON_VPN:
                    if (ServiceState.Account.IsPaid)
                        MainWindowViewModel.Instance.ShowInAppPurchaseWindow(MainWindowViewModel.Instance.HomeViewModel.VpnFlyoutMenuViewModel.VpnViewModel, SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_VPN);
                    else
                        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALVPN_DASHBOARD, analyticsViewName, analyticsActionName), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_VPN, analyticsActionType);
                    break;
                case PlanCodes.ADDON_ADBLOCK:
                    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALADBLOCK_DASHBOARD, analyticsViewName, analyticsActionName), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_ADBLOCK, analyticsActionType);
                    break;
                case PlanCodes.ADDON_PASSWORD:
                    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.ELSATO, analyticsViewName, analyticsActionName), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_PASSWORD, analyticsActionType);
                    break;
                case PlanCodes.GHOST_ADDON_IDENTITY:
                case PlanCodes.ADDON_IDENTITY:
                    if (ServiceState.Account.IsPaid)
                        MainWindowViewModel.Instance.ShowInAppPurchaseWindow(MainWindowViewModel.Instance.HomeViewModel.IdentityProtectionFlyoutMenuViewModel.IdentityProtectionViewModel, SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_IDENTITY);
                    else
                        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALIDENTITY, analyticsViewName, analyticsActionName), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_IDENTITY, analyticsActionType);
                    break;
                case PlanCodes.ADDON_LICENCE_ADDITIONAL:
                    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.EXTRA_LICENCE_ADDITIONAL, analyticsViewName, analyticsActionName), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_LICENCES, analyticsActionType);
                    break;
                case PlanCodes.ADDON_CLEANER:
                    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALCLEANER_DASHBOARD, analyticsViewName, analyticsActionName), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_CLEANER, analyticsActionType);
                    break;
                case PlanCodes.ADDON_DRIVE:
                    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALDRIVE_DASHBOARD, analyticsViewName, analyticsActionName), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_ADDON_DRIVE, analyticsActionType);
                    break;
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }
    }

    private void PlanAction(object param = null)
    {
        // The mode is recomputed from live account state for each check. Expired opens the upgrade
        // page as a renewal, Paid opens auto-renewal management, and Upgrade opens the upgrade
        // page with the manage action.
        if (SubscriptionViewMode == SubscriptionPlanStatus.Expired)
        {
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, AnalyticsActions.PLAN_MANAGEMENT_ACTIVATE), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_EXPIRED, SS_URL_ACTION.RENEWAL);
            return;
        }

        if (SubscriptionViewMode == SubscriptionPlanStatus.Paid)
        {
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.MANAGE_AUTO_RENEWAL, _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, AnalyticsActions.PLAN_MANAGEMENT_MANAGE_AUTO_RENEWAL), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_PAID);
            return;
        }

        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, _flyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, AnalyticsActions.PLAN_MANAGEMENT_MANAGE), SS_URL_ORIGIN.SUBSCRIPTION_PLAN_VIEW_UPGRADE);
    }

    /// <summary>
    /// An add-on must first be allowed in My Services. For free or evaluation accounts, the drive
    /// and ghost identity add-ons also depend on MenuHelper checks and every other code is shown.
    /// For other accounts only add-ons the user already has are shown, so a paid account without
    /// the cleaner add-on does not list it.
    /// </summary>
    internal static bool CanShowAddon(Addon addon)
    {
        if (!addon.CanShowInMyServices)
        {
            return false;
        }

        if (ServiceState.Account.IsFreeOrEvaluation)
        {
            return addon.RealPlanCode switch
            {
                PlanCodes.ADDON_DRIVE => MenuHelper.CanShowTotalDrive(),
                PlanCodes.GHOST_ADDON_IDENTITY => MenuHelper.CanShowIdentityProtection(),
                _ => true,
            };
        }

        if (addon.UserHasAddon)
        {
            return true;
        }

        return false;
    }
}
