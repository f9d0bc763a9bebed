/*
 * Backs the general settings page. The selected language and theme are read from ServiceState and
 * changed through unawaited IPC requests plus setting-change metrics. Antivirus engine and
 * definition details are copied into change-notifying strings. BeforeUiShown subscribes to theme
 * and version events, fills the values and requests fresh version info, and BeforeUiRemoved
 * removes those subscriptions, so the two calls must stay paired. Locale changes re-notify every
 * translatable label and invalidate cached translations on the language and theme entries. Three
 * commands open legal pages with analytics details taken from the owning flyout menu.
 */
using System;
using Brand;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.Antivirus;
using metric_geezer;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using static Utilizr.Globalisation.L;

namespace GUI.ViewModel.Settings;

using static Utilizr.Globalisation.L;

public class GeneralViewModel : ParentViewModel
{
    #region properties

    //this is a hack to get the _() tool to pick up these strings as something being translated
    public string Footer =>
        Strings.Footer(
            Strings.GS_GENERAL_PAGE_FOOTER_PRIVACY(),
            BrandConfigHelper.BrandDisplayName,
            Strings.GS_GENERAL_PAGE_FOOTER_TERMS(),
            Strings.GS_GENERAL_PAGE_FOOTER_AND(),
            Strings.GS_GENERAL_PAGE_FOOTER_EULA());

    private string _eppVersion;

    /// <summary>
    /// The version and date properties share one pattern: an ordinal comparison skips the
    /// assignment and notification when the value is unchanged, so repeated UpdateUiValues calls
    /// raise events only for real changes.
    /// </summary>
    public string EppVersion
    {
        get { return _eppVersion; }
        set
        {
            if (String.Equals(_eppVersion, value, StringComparison.Ordinal))
                return;

            _eppVersion = value;
            OnPropertyChanged(nameof(EppVersion));
        }
    }

    private string _virusDefinitionsVersionValue;

    public string VirusDefinitionsVersionValue
    {
        get { return _virusDefinitionsVersionValue; }
        set
        {
            if (String.Equals(_virusDefinitionsVersionValue, value, StringComparison.Ordinal))
                return;

            _virusDefinitionsVersionValue = value;
            OnPropertyChanged(nameof(VirusDefinitionsVersionValue));
        }
    }

    private string _definitionsPublishedValue;

    public string DefinitionsPublishedValue
    {
        get { return _definitionsPublishedValue; }
        set
        {
            if (String.Equals(_definitionsPublishedValue, value, StringComparison.Ordinal))
                return;

            _definitionsPublishedValue = value;
            OnPropertyChanged(nameof(DefinitionsPublishedValue));
        }
    }

    private string _definitionsCheckedValue;

    public string DefinitionsCheckedValue
    {
        get { return _definitionsCheckedValue; }
        set
        {
            if (String.Equals(_definitionsCheckedValue, value, StringComparison.Ordinal))
                return;

            _definitionsCheckedValue = value;
            OnPropertyChanged(nameof(DefinitionsCheckedValue));
        }
    }

    /// <summary>
    /// Wraps the language list; a new assignment also notifies SelectedLanguage and
    /// SupportedLanguages, because both are computed from this list.
    /// </summary>
    private ICollection<SupportedLanguageWrapper> _supportedLanguages
    {
        get { return _privateSupportedLanguages; }
        set
        {
            if (Equals(_privateSupportedLanguages, value))
                return;

            _privateSupportedLanguages = value;
            OnPropertyChanged(nameof(_supportedLanguages));
            OnPropertyChanged(nameof(SelectedLanguage));
            OnPropertyChanged(nameof(SupportedLanguages));
        }
    }

    public IReadOnlyCollection<SupportedLanguageWrapper> SupportedLanguages
    {
        // Returns a fresh List copy on each read, so changes to the returned list do not reach the
        // backing collection.
        get { return _supportedLanguages.ToList(); }
    }

    public SupportedLanguageWrapper SelectedLanguage
    {
        get
        {
            // Resolved in three steps against ServiceState.IetfLanguage, all case-insensitive: the
            // exact tag, then its first two characters, then the English entry. For example, a
            // stored tag of pt-BR with no pt-BR entry falls back to pt. A null tag skips the
            // prefix step. If English is also absent, the result is null.
            string tag = ServiceState.IetfLanguage;

            var match = SupportedLanguages.FirstOrDefault(p => p.IetfLanguageTag.Equals(tag, StringComparison.OrdinalIgnoreCase));
            if (match != null)
                return match;

            //some tightening
            //wranring - we are just taking the first two characters for false equivalence of tag and language.(
            if (tag?.Length >= 2)
            {
                tag = tag.Substring(0, 2);
                match = SupportedLanguages.FirstOrDefault(p => p.IetfLanguageTag.Equals(tag, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    return match;
                }
            }

            return SupportedLanguages.FirstOrDefault(p => p.IetfLanguageTag.Equals(WebAnalyticsHelper.LanguageEnglish, StringComparison.OrdinalIgnoreCase));
        }
        set
        {
            // Assigning the current selection does nothing, so no request or metric is sent.
            if (Equals(SelectedLanguage, value))
                return;
            
            try
            {
                // A null selection is sent as the English tag.
                var ieftTag = value?.IetfLanguageTag ?? WebAnalyticsHelper.LanguageEnglish;

                // The IPC call is started and not awaited. The inner catch logs failures of the
                // request or the metric, and the outer catch covers errors raised while starting
                // it.
                IpcClients.InvokeAsync<global::Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
                {
                    try
                    {
                        // The previous language is read before the request is sent, so the metric
                        // can report both the old and the new tag.
                        var currentLang = CurrentLanguage;
                        await ssAppClient.SetUserLanguageAsync(
                            new global::Ipc.Protos.SSApp.SetUserLanguageRequest()
                            {
                                IetfLanguage = ieftTag
                            });
                        
                        //ga
                        MetricGeezer.Send(p => p.OnSettingChange(
                            WebAnalyticsHelper.SettingNameUserLanguage__e,
                            WebAnalyticsHelper.InteractionSettingUpdated__e,
                            WebAnalyticsHelper.SourceSettingsModal__e,
                            ieftTag, 
                            currentLang));
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }

            // Notifies immediately; the getter re-reads ServiceState, so the bound selection shows
            // whatever the service state holds at that moment.
            OnPropertyChanged(nameof(SelectedLanguage));
        }
    }
    
    public ThemeEntry SelectedTheme
    {
        get
        {
            var theme = ServiceState.UserPreferences.UiTheme;
            // When the stored theme matches no entry, the first entry, Light, is shown.
            return Themes.FirstOrDefault(p => p.UITheme == theme) ?? Themes.First();
        }
        set
        {
            if (Equals(SelectedTheme, value))
                return;

            try
            {
                // Follows the same unawaited pattern as SelectedLanguage: the old theme is
                // captured inside the callback, the new one is sent, and both are reported in
                // lower case to the metric.
                IpcClients.InvokeAsync<global::Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
                {
                    try
                    {
                        var currentTheme = SelectedTheme;
                        await ssAppClient.SetUserUiThemeAsync(
                            new global::Ipc.Protos.SSApp.SetUserUiThemeRequest() {Theme = value.UITheme});
                        
                        //ga
                        MetricGeezer.Send(p => p.OnSettingChange(
                            WebAnalyticsHelper.SettingNameUserLanguage__e,
                            WebAnalyticsHelper.InteractionSettingUpdated__e,
                            WebAnalyticsHelper.SourceSettingsModal__e,
                            $"{value.UITheme}".ToLowerInvariant(), 
                            $"{currentTheme.UITheme}".ToLowerInvariant()));
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }

            OnPropertyChanged(nameof(SelectedTheme));
        }
    }

    /// <summary>
    /// Order matters, because the first entry is the fallback used by SelectedTheme.
    /// </summary>
    public List<ThemeEntry> Themes { get; } = new()
    {
        new ThemeEntry(
            _I(Strings.GS_GENERAL_PAGE_COLOR_SCHEME_LIGHT),
            global::Ipc.Protos.SSApp.UITheme.Light),
        new ThemeEntry(
            _I(Strings.GS_GENERAL_PAGE_COLOR_SCHEME_DARK),
            global::Ipc.Protos.SSApp.UITheme.Dark),
        new ThemeEntry(
            _I(Strings.GS_GENERAL_PAGE_COLOR_SCHEME_DEFAULT),
            global::Ipc.Protos.SSApp.UITheme.Automatic)
    };

    public GeneralFlyoutMenuViewModel FlyoutMenuViewModel { get; }

    #endregion

    #region commands

    public ICommand PrivacyPolicyCommand { get; }
    public ICommand TermsOfUseCommand { get; }
    public ICommand EulaCommand { get; }

    #endregion

    #region ITranslatable

    private ICollection<SupportedLanguageWrapper> _privateSupportedLanguages;
    
    public ITranslatable General { get; } = _I(Strings.GS_GENERAL_PAGE_MENU_ITEM_DISPLAYNAME);
    public ITranslatable About { get; } = _I(Strings.GS_GENERAL_PAGE_ABOUT);
    
    public ITranslatable Language { get; } = _I(Strings.GS_GENERAL_PAGE_LANGUAGE);
    public ITranslatable Theme { get; } = _I(Strings.GS_GENERAL_PAGE_COLOR_SCHEME);
    
    public ITranslatable AppVersion { get; } = _I(Strings.GS_GENERAL_PAGE_VERSION_APP);
    public string AppVersionValue { get; } = SSAppVersion.VERSION_STRING;
    public ITranslatable EngineVersion { get; } = _I(Strings.GS_GENERAL_PAGE_VERSION_EPP);
    public ITranslatable VirusDefinitionsVersion { get; } = _I(Strings.GS_GENERAL_PAGE_VERSION_VDF);
    public ITranslatable DefinitionsPublished { get; } = _I(Strings.GS_GENERAL_PAGE_VDF_PUBLISHED);
    public ITranslatable DefinitionsChecked { get; } = _I(Strings.GS_GENERAL_PAGE_VDF_CHECKED);

    #endregion

    /// <summary>
    /// Loads the language list from L.SupportedLanguages and sets up locale handling and commands;
    /// no IPC calls or event subscriptions happen until BeforeUiShown.
    /// </summary>
    public GeneralViewModel(GeneralFlyoutMenuViewModel flyoutMenuViewModel)
    {
        _supportedLanguages = SupportedLanguageWrapper.FromSupportedLanguageCollection(L.SupportedLanguages).ToList();
        FlyoutMenuViewModel = flyoutMenuViewModel;

        LocaleChanged += (s, e) =>
        {
            OnPropertyChanged(nameof(General)); 
            OnPropertyChanged(nameof(About)); 
            OnPropertyChanged(nameof(Language)); 
            OnPropertyChanged(nameof(AppVersion)); 
            OnPropertyChanged(nameof(EngineVersion));  
            OnPropertyChanged(nameof(VirusDefinitionsVersion));  
            OnPropertyChanged(nameof(DefinitionsPublished));  
            OnPropertyChanged(nameof(DefinitionsChecked));  
            OnPropertyChanged(nameof(Theme)); 
            OnPropertyChanged(nameof(SelectedLanguage));

            // Besides raising notifications, each language and theme entry is told to invalidate
            // its locale so its own bound text refreshes.
            _supportedLanguages.ForEach(p => p.InvalidateLocale());
            Themes.ForEach(p => p.InvalidateLocale());
        };

        PrivacyPolicyCommand = new RelayCommand(DoPrivacyPolicy);
        TermsOfUseCommand = new RelayCommand(DoTermsOfUse);
        EulaCommand = new RelayCommand(DoEula);
        FlyoutMenuViewModel = flyoutMenuViewModel;
    }

    //callback for the lazy ui component init
    private void MainWindowViewModel_ThemeUpdated()
    {
        // Re-raises SelectedTheme so the bound selection re-reads ServiceState after a theme
        // update.
        OnPropertyChanged(nameof(SelectedTheme));
    }

    /// <summary>
    /// Subscribes first, then shows the cached values, then requests fresh version info. The reply
    /// is not read here but reaches the page through the AntivirusVersionInfoInvalidated handler,
    /// which is why that handler must already be attached.
    /// </summary>
    public void BeforeUiShown()
    {
        MainWindowViewModel.ThemeUpdated += MainWindowViewModel_ThemeUpdated;
        ServiceState.AntivirusVersionInfoInvalidated += ServiceState_AntivirusVersionInfoInvalidated;

        UpdateUiValues();
        GetSdkValues();
    }

    /// <summary>
    /// Removes exactly the subscriptions made in BeforeUiShown; without this call, this view model
    /// stays attached to those events after the view is released.
    /// </summary>
    public void BeforeUiRemoved()
    {
        MainWindowViewModel.ThemeUpdated -= MainWindowViewModel_ThemeUpdated;
        ServiceState.AntivirusVersionInfoInvalidated -= ServiceState_AntivirusVersionInfoInvalidated;
    }

    private void ServiceState_AntivirusVersionInfoInvalidated(AntivirusVersionInfo state)
    {
        UpdateUiValues();
    }

    private void GetSdkValues()
    {
        try
        {
            IpcClients.InvokeAsync<global::Ipc.Protos.Antivirus.Antivirus.AntivirusClient>(async av =>
            {
                // A missing user SID is sent as an empty string rather than null.
                await av.GetAntivirusVersionInfoAsync(new()
                {
                    //since we are using the callback method, no need to get the state
                    UserSid = UserEnvironment.UserSID ?? string.Empty
                });
            });
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }
    }

    /// <summary>
    /// Copies version data from ServiceState.Antivirus into the display properties, using a dash
    /// for anything missing. When Versions is null, the warning is logged and every field still
    /// gets a dash, because a null-conditional comparison with 0 evaluates to false.
    /// </summary>
    private void UpdateUiValues()
    {
        var avVersions = ServiceState.Antivirus?.Versions;
        if (avVersions == null)
        {
            Log.Warning(LogCat, $"No antivirus version info available");
        }
            
        EppVersion = !string.IsNullOrEmpty(avVersions?.EngineVersion) ? avVersions.EngineVersion : $"-";
        VirusDefinitionsVersionValue = !string.IsNullOrEmpty(avVersions?.VirusDefinitionsVersion) ? avVersions.VirusDefinitionsVersion : $"-";
            
        // Only positive timestamps are converted: each is read as UTC, shifted to local time, and
        // formatted as date, hours, minutes and UTC offset in the current language culture. Zero
        // or a negative value gives a dash.
        var creationDate = avVersions?.DefinitionReleasedTimestamp > 0 ? avVersions.DefinitionReleasedTimestamp.ToDateTime(DateTimeKind.Utc).ToLocalTime().ToString($"yyyy-MM-dd HH:mm zzz", CurrentLanguageCulture) : $"-";
        DefinitionsPublishedValue = creationDate;
            
        var checkedDate = avVersions?.DefinitionCheckedTimestamp > 0 ? avVersions.DefinitionCheckedTimestamp.ToDateTime(DateTimeKind.Utc).ToLocalTime().ToString($"yyyy-MM-dd HH:mm zzz", CurrentLanguageCulture) : $"-";
        DefinitionsCheckedValue = checkedDate;
            
        // Also refreshes the language and theme selections, which are read from ServiceState
        // rather than stored here.
        OnPropertyChanged(nameof(SelectedLanguage));
        OnPropertyChanged(nameof(SelectedTheme));
    }
        
    /// <summary>
    /// The three link commands ignore their parameter. Each opens its target page with analytics
    /// info naming the flyout's view and a per-link analytics name, with the origin set to the
    /// general settings page.
    /// </summary>
    private void DoPrivacyPolicy(object parameter = null)
    {
        WebLinks.GoToWebsite(
            new WebAnalyticsInfo(true,
                SS_URL.PRIVACY_POLICY,
                FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                Strings.GS_GENERAL_PAGE_PRIVACY_POLICY_ANALYTICS_NAME()),
            origin: SS_URL_ORIGIN.SETTINGS_GENERAL
        );
    }

    private void DoTermsOfUse(object parameter = null)
    {
        WebLinks.GoToWebsite(
            new WebAnalyticsInfo(true,
                SS_URL.TERMS,
                FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                Strings.GS_GENERAL_PAGE_TERMS_OF_USE_ANALYTICS_NAME()),
            origin: SS_URL_ORIGIN.SETTINGS_GENERAL
        );
    }

    private void DoEula(object parameter = null)
    {
        WebLinks.GoToWebsite(
            new WebAnalyticsInfo(true,
                SS_URL.EULA,
                FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
                Strings.GS_GENERAL_PAGE_EULA_ANALYTICS_NAME()),
            origin: SS_URL_ORIGIN.SETTINGS_GENERAL
        );
    }
}
