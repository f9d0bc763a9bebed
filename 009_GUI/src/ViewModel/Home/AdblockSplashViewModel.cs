/*
 * Supplies the splash texts that promote the ad-block browser extension before it is installed,
 * inserting the brand display name from Brand.Config. InstallCommand opens the extension dashboard
 * through the logged-in website link. It also asks the SSApp service over IPC to trigger the
 * verify-link email notification and sends a behaviour metric. The background SVG is read through
 * from the parent AdblockViewModel, and a LocaleChanged handler raises notifications for the
 * translated properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GUI.Util;
using Ipc.Protos.Browser;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Home;

public class AdblockSplashViewModel : ParentViewModel
{
    private readonly AdblockViewModel _adblockViewModel;

    /// <summary>
    /// Expression-bodied, so a new translatable with the current brand name is built on every read,
    /// unlike the initialised properties below.
    /// </summary>
    public ITranslatable ButtonText => L._I("Download {0}", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName));
    /// <summary>
    /// Lists every supported browser, with nothing excluded, because no browser has the extension
    /// yet in this state.
    /// </summary>
    public List<Browser> AvailableBrowsers => SuiteState.AdblockExtension.SupportedBrowsers.Select(p => p.Browser).ToList();
    public ICommand InstallCommand { get; }
    /// <summary>
    /// A plain string read once at construction and not translated, so the locale handler does not
    /// notify it.
    /// </summary>
    public string HeaderText { get; } = Loadable<Brand.Config>.Instance.AdblockBrandDisplayName;
    public ITranslatable Message1Text { get; } = L._I("{0} helps you avoid aggressive ads, site trackers, and social button trackers. Browse the web faster and with peace of mind.", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName));
    /// <summary>
    /// Read through to the parent on each access rather than copied.
    /// </summary>
    public string SplashBackgroundSvg => _adblockViewModel.InAppPurchaseBackgroundSvg;

    public ITranslatable SmallHeader1Text { get; } = L._I("Immune to from annoying popups");
    /// <summary>
    /// The {0} placeholder here is given the brand name, like Message1Text.
    /// </summary>
    public ITranslatable SmallMessage1Text { get; } = L._I("{0} removes ads, site trackers, and social button trackers while you browse - so web pages load faster and scrolling is smooth. That means you laugh at popup ads, not wait for them.", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName));
    public ITranslatable SmallHeader2Text { get; } = L._I("Seamlessly integrates with desktop applications");
    public ITranslatable SmallMessage2Text { get; } = L._I("Looking around and videos on platforms such as YouTube will no longer be interrupted if you have {0} running in your browser.", () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName));
    public ITranslatable AlsoAvailableForText { get; } = L._I("Also available for:");
    
    public AdblockSplashViewModel(AdblockViewModel adblockViewModel)
    {
        _adblockViewModel = adblockViewModel;
        
        InstallCommand = new RelayCommand(Install);

        // Raises a notification for each translated property so bindings show the new language
        // after a locale switch.
        L.LocaleChanged += (_, _) =>
        {
            OnPropertyChanged(nameof(ButtonText));
            OnPropertyChanged(nameof(Message1Text));
            OnPropertyChanged(nameof(SmallHeader1Text));
            OnPropertyChanged(nameof(SmallMessage1Text));
            OnPropertyChanged(nameof(SmallHeader2Text));
            OnPropertyChanged(nameof(SmallMessage2Text));
            OnPropertyChanged("StateText");
            OnPropertyChanged(nameof(AlsoAvailableForText));
        };
    }
    
    /// <summary>
    /// Re-notifies ButtonText so bindings pick up the current brand name.
    /// </summary>
    public void RefreshState()
    {
        OnPropertyChanged(new[]
        {
            nameof(ButtonText),
            "StateText"
        });
    }

    /// <summary>
    /// Runs three independent steps. LoginToWebsiteAsync and InvokeAsync are not awaited, so
    /// Install returns before either finishes and their completion order is not fixed.
    /// </summary>
    private void Install(object parameter = null)
    {
        string? analyticsViewName = _adblockViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName;

        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALADBLOCK_DASHBOARD, analyticsViewName, "Clicked Download", null), SS_URL_ORIGIN.ADBLOCK_SPLASH_VIEW, SS_URL_ACTION.NONE);
            
        // The RPC takes no arguments, so the protobuf Empty message is sent as its request.
        IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
        {
            await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Google.Protobuf.WellKnownTypes.Empty());
        });
        
        // Records the download click as a behaviour interaction, separately from the web analytics
        // info sent with the link.
        metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(
            feature_type: "Interact: Firstrun: What's new Adblock: Download button",
            feature_name: "Download Button Clicked",
            action: "Firstrun: What's new Adblock",
            source: "Clicked Download button"));
    }
}
