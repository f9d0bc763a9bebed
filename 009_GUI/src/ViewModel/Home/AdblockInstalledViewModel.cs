/*
 * Supplies the texts and browser list for the state where the ad-block browser extension is
 * installed, reading SuiteState.AdblockExtension each time a property is read. When no installed
 * browser is known, it falls back to the extension's default browser. RefreshState and a
 * LocaleChanged handler raise change notifications so bindings re-read the state-dependent and
 * translated properties. GetInfoCommand opens a knowledge-base page through the logged-in website
 * link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GUI.Shapes;
using GUI.Util;
using Ipc.Protos.Browser;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Home;

public class AdblockInstalledViewModel : ParentViewModel
{
    private readonly AdblockViewModel _adblockViewModel;
    
    public ITranslatable HeaderText { get; } = L._I("You can use {0} to turn off ad-blocking in any browser.", () => L.Args(SwishTextShape.DefaultSwitchCharacter));

    public ITranslatable MessageText
    {
        get
        {
            // Uses the installed browser's name, falling back to the default browser's name if
            // InstalledBrowser or its BrowserName is null; computed on every read, so it follows
            // extension state changes.
            string installed = SuiteState.AdblockExtension.InstalledBrowser?.BrowserName?.Translation ?? SuiteState.AdblockExtension.DefaultBrowser.BrowserName.Translation;
            return L._I("{0} is installed in {1}.{2}",
                () => L.Args(Loadable<Brand.Config>.Instance.AdblockBrandDisplayName, installed, Environment.NewLine));
        }
    }
    public ITranslatable MessageInfo { get; } = L._I("To manage which websites are ad-blocked, you can visit that browser's settings.");
    public ITranslatable AlsoAvailableFor { get; } = L._I("Also available for:");
    public List<Browser> AvailableBrowsers
    {
        get
        {
            // Excludes the installed browser, or the default browser if none is installed, by
            // comparing Browser values. For example, with supported browsers A, B and C and B
            // installed, the list is A and C. A new list is built on each read.
            Browser? installedBrowser = SuiteState.AdblockExtension.InstalledBrowser?.Browser ?? SuiteState.AdblockExtension.DefaultBrowser.Browser;
            return SuiteState.AdblockExtension.SupportedBrowsers.Where(p => p.Browser != installedBrowser).Select(p => p.Browser).ToList();
        }
    }
    
    public ICommand GetInfoCommand { get; }

    public AdblockInstalledViewModel(AdblockViewModel adblockViewModel)
    {
        _adblockViewModel = adblockViewModel;
        
        GetInfoCommand = new RelayCommand(GetInfo);

        L.LocaleChanged += (_, _) =>
        {
            OnPropertyChanged(new[]
            {
                nameof(HeaderText),
                nameof(AlsoAvailableFor),
                nameof(MessageText),
                nameof(MessageInfo)
            });
        };
    }

    private void GetInfo(object parameter = null)
    {
        // The analytics view name comes from the flyout entry, so the click is attributed to the
        // ad-block view.
        string? analyticsViewName = _adblockViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName;
        
        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.KB_HOW_TO_CONTROL_ADBLOCKING, analyticsViewName, "Clicked *How to control adblocking*", null), SS_URL_ORIGIN.ADBLOCK_INSTALLED_VIEW, SS_URL_ACTION.NONE);
    }

    /// <summary>
    /// Raises notifications for MessageText and AlsoAvailableFor so their bindings read the current
    /// SuiteState again.
    /// </summary>
    public void RefreshState()
    {
        OnPropertyChanged(new[]
        {
            nameof(MessageText),
            nameof(AlsoAvailableFor)
        });
    }
}
