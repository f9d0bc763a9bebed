/*
 * Supplies the VPN upsell screen: the brand title, a description, two bullet points and an upgrade
 * call to action. The discount it shows comes from the account addon whose key matches the parent
 * VpnViewModel's AddonKey, found once at construction. If that addon has no discount, the
 * account's VPN discount percentage is used instead. Upgrade records a metric, then refreshes the
 * parent views, shows the in-app upgrade, or opens the website upgrade page, depending on whether
 * the account is paid and already has the addon.
 */
using GUI.Localisation;
using GUI.Localisation.GeezerMetric;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.SSApp;
using metric_geezer;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Home;

public class VpnSplashViewModel : ParentViewModel
{
    private readonly VpnViewModel _vpnViewModel;

    public ITranslatable SplashTitle { get; } = Loadable<Brand.Config>.Instance.VpnBrandDisplayName.WrapAsTranslatable();

    public ITranslatable SplashDescription { get; } = L._I(nameof(Localisation.Views.VPN.Splash.Description));

    public List<BulletPointInfo> BulletPoints { get; } = new List<BulletPointInfo>
    {
        new BulletPointInfo(nameof(Icons.icons.verified_shield_icon), L._I(nameof(Localisation.Views.VPN.Splash.Point1Title)), L._I(nameof(Localisation.Views.VPN.Splash.Point1Description))),
        new BulletPointInfo(nameof(Icons.Dll.ssapp_upgrade_speed), L._I(nameof(Localisation.Views.VPN.Splash.Point2Title)), L._I(nameof(Localisation.Views.VPN.Splash.Point2Description)))
    };

    public ITranslatable UpgradeDescription
    {
        get
        {
            // A positive addon discount takes precedence over the account-wide percentage. Both
            // are percentages turned into fractions, e.g. 25 becomes 0.25.
            var discount = Addon != null && Addon.Discount > 0 ? Addon.Discount / 100d : ServiceState.Account.VpnDiscountPercentage / 100d;
            // Only a fraction in (0, 1] selects the discount text, so 0 or anything above 100
            // percent falls back to the plain upgrade text.
            return discount > 0 && discount <= 1
                ? L._I(nameof(Localisation.Views.VPN.Splash.DiscountDescription), () => L.Args(discount, Loadable<Brand.Config>.Instance.VpnBrandDisplayName))
                : L._I(nameof(Localisation.Views.VPN.Splash.UpgradeDescription), () => L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName));
        }
    }

    public ITranslatable UpgradeTitle { get; } = L._I(nameof(Localisation.Views.VPN.Splash.Title), () => L.Args(Loadable<Brand.Config>.Instance.VpnBrandDisplayName));
    public ITranslatable UpgradeButtonText { get; } = L._I(nameof(Localisation.System.Shared.Button.Upgrade));

    public VpnSplashViewModel(VpnViewModel vpnViewModel)
    {
        _vpnViewModel = vpnViewModel;
        UpgradeCommand = new RelayCommand(Upgrade);
        L.LocaleChanged += (s, e) =>
        {
            OnPropertyChanged(nameof(SplashTitle), nameof(UpgradeTitle), nameof(SplashDescription), nameof(UpgradeDescription), nameof(UpgradeButtonText));
            // Each bullet point holds its own translatables, so each one is told separately to
            // refresh them.
            BulletPoints.ForEach(p => p.InvalidateLocale());
        };

        // Looked up only here, and no matching key leaves Addon null. UpgradeDescription then
        // falls back to the account percentage.
        Addon = ServiceState.Account.Addons.FirstOrDefault(p => p.AddonKey == _vpnViewModel.AddonKey);
    }

    public ICommand UpgradeCommand { get; }

    public Addon? Addon { get; }

    private void Upgrade(object? parameter = null)
    {
        MetricGeezer.Send(p => p.OnBehaviourInteract(IDE.Home_Vpn_WriteReview, EventGroup.Vpn, EventAction.Change, EventValue.Plan));

        // Paid accounts stay in the app: if they already hold the addon the parent views are
        // refreshed, otherwise the in-app upgrade is shown. Unpaid accounts are sent to the
        // website upgrade page, with analytics naming the flyout entry and SplashView as the
        // origin.
        if (ServiceState.Account.IsPaid)
        {
            if (_vpnViewModel.HasAddon)
            {
                _vpnViewModel.RefreshViews(false);
            }
            else
            {
                _vpnViewModel.ShowInAppUpgrade();
            }
        }
        else
        {
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, _vpnViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, nameof(SplashView)), SS_URL_ORIGIN.VPN_SPLASH_VIEW);
        }

    }

}
