/*
 * Backs the password splash screen. It exposes localized marketing text, a browser icon and
 * browser list read from SuiteState.PasswordExtension, and two commands that open website pages
 * through WebLinks and send a behaviour metric. The Addon that matches PasswordViewModel.AddonKey
 * is looked up once at construction and supplies the discount shown in SubTitle. A LocaleChanged
 * handler re-raises notifications for a set of the text properties. RefreshState does the same for
 * the properties that read live extension state, so the owner must call it whenever that state
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Brand;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using HelperClient;
using Grpc.Core;
using GUI.Util;
using Ipc.Protos.Browser;
using Ipc.Protos.SSApp;
using Google.Protobuf.WellKnownTypes;
using GUI.Model;
using metric_geezer;

namespace GUI.ViewModel.Home;

public class PasswordSplashViewModel : ParentViewModel
{
    /// <summary>
    /// Icon key is the vault button icon plus the default browser name, lowercased; with no default
    /// browser it falls back to Browser.UndefinedBrowser.
    /// </summary>
    public string Icon => $"{BrowserUtil.VaultButtonIcon}_{SuiteState.PasswordExtension.DefaultBrowser?.Browser ?? Browser.UndefinedBrowser}".ToLowerInvariant();
    
    /// <summary>
    /// Every arm of the switch yields the full supported browser list, so the default browser has
    /// no effect on the result.
    /// </summary>
    public List<Browser> AvailableBrowsers => SuiteState.PasswordExtension.DefaultBrowser?.Browser switch
    {
        _ => SuiteState.PasswordExtension.SupportedBrowsers.Select(p => p.Browser).ToList()
    };
    
    public PasswordViewModel PasswordViewModel { get; }
    public string HeaderText { get; } = Loadable<Config>.Instance.PasswordBrandDisplayName;
    public ITranslatable MessageText { get; } = L._("Securely save and autofill passwords. You don't need \"{0}\" app to sync your passwords, but its encrypted vault does work with it.", Loadable<Config>.Instance.PasswordBrandDisplayName);
    
    public ITranslatable SubTitle {
        get
        {
            // Uses the addon's own discount when the addon exists and that discount is positive,
            // otherwise the account-wide vault discount; both are whole percentages scaled by 100,
            // e.g. 25 becomes 0.25.
            var discount = Addon is { Discount: > 0 } ? Addon.Discount/100.0 : ServiceState.Account.PwdVaultDiscountPercentage/100.0;
            // Only a value in (0, 1] selects the discount wording; zero, negative or over-100
            // percentages fall back to the plain upgrade text below.
            if (discount > 0 && discount <= 1)
                return L._("You can enjoy {0}% off {1} along with MelriNix premium support.", discount, Loadable<Config>.Instance.PasswordBrandDisplayName);
            
            return L._("Upgrade your {0} included with MelriNix. Increase usability with upgraded security, performance and with premium support.", Loadable<Config>.Instance.PasswordBrandDisplayName);
        }
    }
    
    public ITranslatable SmallButtonText  {
        get
        {
            // Computed on each read, so it reflects the brand name at the time the binding reads
            // it.
            return L._("Upgrade {0}", Loadable<Config>.Instance.PasswordBrandDisplayName);
        }
    }
    
    public ITranslatable SmallHeader1Text { get;} = L._("Zero knowledge, client-side encryption");
    public ITranslatable SmallMessage1Text { get; } = L._("Your data is securely encrypted in your browser and only you with your vault password can read it.");
    
    public ITranslatable SmallHeader2Text { get; } = L._("Plenty of settings to suit your need");
    public ITranslatable SmallMessage2Text { get; } = L._("Doesn't matter how young or old your website is, we have you sorted out. Use auto generated passwords or override how it's done. Custom security questions, spam emails? We got you covered.");
    
    public ITranslatable ButtonText { get; } = L._("Upgrade now");
    
    public ICommand UpgradeCommand { get; }
    public ICommand InstallCommand { get; }
    
    public bool OwnPasswordExtension => PasswordViewModel.IsExtensionOwned;
    public ITranslatable AlsoAvailableForText { get; } = L._("Also available for ");
    public ITranslatable Title { get; } = L._("Password editor and vault from {0}", Loadable<Config>.Instance.PasswordBrandDisplayName);

    public Addon Addon { get; }

    public PasswordSplashViewModel(PasswordViewModel passwordViewModel)
    {
        PasswordViewModel = passwordViewModel;
        UpgradeCommand = new RelayCommand(UpgradeClicked);
        InstallCommand = new RelayCommand(InstallClicked);
        L.LocaleChanged += (s, e) =>
        {
            // SubTitle is in this list even though it is recomputed on each read, so the view
            // re-reads it after a language change.
            OnPropertyChanged(nameof(Title), nameof(SubTitle), nameof(SmallHeader1Text), nameof(SmallMessage1Text), nameof(SmallHeader2Text), nameof(SmallMessage2Text), nameof(ButtonText));
        };
        // Null when the account has no addon with this key; the pattern match in SubTitle then
        // falls through to the account-wide discount.
        Addon = ServiceState.Account.Addons.FirstOrDefault(p => p.AddonKey == PasswordViewModel.AddonKey);
    }
    
    public void RefreshState()
    {
        // All three read live extension state, so the view only shows changes after this is
        // called.
        OnPropertyChanged(nameof(OwnPasswordExtension), nameof(AvailableBrowsers), nameof(Icon));
    }

    private void UpgradeClicked(object parameter = null)
    {
        // Opens the upgrade page through the login flow, tagging analytics with the flyout entry's
        // view name and a click id; the returned task is not awaited.
        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, PasswordViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, "password_splash_view_upgrade_now_click",null), SS_URL_ORIGIN.PASSWORD_SPLASH_VIEW);
        MetricGeezer.Send(p => p.OnBehaviourInteract("password", "password_splash", "click_upgrade"));

    }
    
    private void InstallClicked(object parameter = null)
    {
        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.ELSATO, PasswordViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, "password_splash_view_install_click",null), SS_URL_ORIGIN.PASSWORD_SPLASH_VIEW);
        // Also asks the helper app over IPC to trigger the verify-link email notification; this
        // task is not awaited either.
        IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient => await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Empty()));
        MetricGeezer.Send(p => p.OnBehaviourInteract("password", "password_splash", "click_install"));
    }
}
