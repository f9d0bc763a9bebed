/*
 * Lets the user choose which scanner categories (junk, startup, web browser) a clean-up scan
 * includes, and supplies a flyout menu entry that opens a custom scan view. Each toggle reads and
 * writes the shared ServiceState.UserPreferences.CleanUpScan object. Each real change sends a
 * setting-change metric with old and new values, stores the flag, pushes the whole preferences
 * object to the service over IPC, and raises change notification. Localized labels are
 * re-announced when the locale changes. The flyout class creates its CustomScanViewModel once, on
 * first access, and binds it to a view that is built on demand.
 */
using AppMetricSdk.Model;
using Brand;
using GUI.Util;
using GUI.ViewModel.Navigation;
using HelperClient;
using Ipc.Protos.SSApp;
using metric_geezer;
using System;
using System.Windows;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using IpcClients = GUI.Util.IpcClients;
using L = Utilizr.Globalisation.L;

namespace GUI.ViewModel.Settings
{
    public class CleanUpScansViewModel : ParentViewModel
    {
        public bool IsJunkScannerEnabled
        {
            get => ServiceState.UserPreferences.CleanUpScan.IncludeJunkScanner;
            set
            {
                // Writing the value the property already holds does nothing, so no metric, save or
                // notification happens; setting true when the flag is already true returns here.
                if (IsJunkScannerEnabled == value)
                {
                    return;
                }

                // The old value must be read before the assignment below overwrites the
                // preference, or old and new would always match in the metric.
                var oldValue = ServiceState.UserPreferences.CleanUpScan.IncludeJunkScanner
                    ? Tracking.Enabled
                    : Tracking.Disabled;

                MetricGeezer.Send(p => p.OnSettingChange(
                    type: Tracking.Page_Settings_CleanUpScans.Name,
                    action: value
                        ? Tracking.Element_CategoryEnable.Name
                        : Tracking.Element_CategoryDisable.Name,
                    setting_name: Tracking.Element_JunkScanCategory.Name,
                    new_value: value ? Tracking.Enabled : Tracking.Disabled,
                    old_value: oldValue
                ));

                ServiceState.UserPreferences.CleanUpScan.IncludeJunkScanner = value;
                // Runs after the assignment because SaveSettings sends the current ServiceState
                // preferences; swapping the two lines would save the previous flag.
                SaveSettings();
                OnPropertyChanged(nameof(IsJunkScannerEnabled));
            }
        }

        public bool IsStartupScannerEnabled
        {
            get => ServiceState.UserPreferences.CleanUpScan.IncludeStartupScanner;
            set
            {
                // Same sequence as the junk toggle, reported under the startup scan category.
                if (IsStartupScannerEnabled == value)
                {
                    return;
                }

                var oldValue = ServiceState.UserPreferences.CleanUpScan.IncludeStartupScanner
                    ? Tracking.Enabled
                    : Tracking.Disabled;

                MetricGeezer.Send(p => p.OnSettingChange(
                    type: Tracking.Page_Settings_CleanUpScans.Name,
                    action: value
                        ? Tracking.Element_CategoryEnable.Name
                        : Tracking.Element_CategoryDisable.Name,
                    setting_name: Tracking.Element_StartupScanCategory.Name,
                    new_value: value ? Tracking.Enabled : Tracking.Disabled,
                    old_value: oldValue
                ));

                ServiceState.UserPreferences.CleanUpScan.IncludeStartupScanner = value;
                SaveSettings();
                OnPropertyChanged(nameof(IsStartupScannerEnabled));
            }
        }

        public bool IsWebBrowserScannerEnabled
        {
            get => ServiceState.UserPreferences.CleanUpScan.IncludeWebBrowserScanner;
            set
            {
                // Same sequence again, reported under the web browser scan category.
                if (IsWebBrowserScannerEnabled == value)
                {
                    return;
                }

                var oldValue = ServiceState.UserPreferences.CleanUpScan.IncludeWebBrowserScanner
                    ? Tracking.Enabled
                    : Tracking.Disabled;

                MetricGeezer.Send(p => p.OnSettingChange(
                    type: Tracking.Page_Settings_CleanUpScans.Name,
                    action: value
                        ? Tracking.Element_CategoryEnable.Name
                        : Tracking.Element_CategoryDisable.Name,
                    setting_name: Tracking.Element_WebBrowserScanCategory.Name,
                    new_value: value ? Tracking.Enabled : Tracking.Disabled,
                    old_value: oldValue
                ));

                ServiceState.UserPreferences.CleanUpScan.IncludeWebBrowserScanner = value;
                SaveSettings();
                OnPropertyChanged(nameof(IsWebBrowserScannerEnabled));
            }
        }

        public ITranslatable TitleText { get; } = L.I(LKeys.Settings_CleanUpScans_TitleLabel);
        public ITranslatable ScanCategoryTitleText { get; } = L.I(LKeys.Settings_CleanUpScans_ScanCategoryTitle);
        /// <summary>
        /// The brand display name is passed through a delegate rather than as a fixed value.
        /// </summary>
        public ITranslatable ScanCategoryDescriptionText { get; } = L.I(LKeys.Settings_CleanUpScans_ScanCategoryDescription, 
            ()=> L.Args(Loadable<Config>.Instance.BrandDisplayName));
        public ITranslatable JunkScanTitleText { get; } = L.I(LKeys.Settings_CleanUpScans_JunkScanTitle);
        public ITranslatable JunkScanDescriptionText { get; } = L.I(LKeys.Settings_CleanUpScans_JunkScanDescription);
        public ITranslatable StartupScanTitleText { get; } = L.I(LKeys.Settings_CleanUpScans_StartupScanTitle);
        public ITranslatable StartupScanDescriptionText { get; } = L.I(LKeys.Settings_CleanUpScans_StartupScanDescription);
        public ITranslatable WebBrowserScanTitleText { get; } = L.I(LKeys.Settings_CleanUpScans_WebBrowserScanTitle);
        public ITranslatable WebBrowserScanDescriptionText { get; } = L.I(LKeys.Settings_CleanUpScans_WebBrowserScanDescription);

        public CleanUpScansViewModel()
        {
            L.LocaleChanged += (s, e) =>
            { 
                // Raising change for all nine label properties makes bindings read them again in
                // the new language; the three toggles are left out because their values do not
                // depend on locale.
                OnPropertyChanged(
                    nameof(TitleText), 
                    nameof(ScanCategoryTitleText), 
                    nameof(ScanCategoryDescriptionText), 
                    nameof(JunkScanTitleText), 
                    nameof(JunkScanDescriptionText), 
                    nameof(StartupScanTitleText), 
                    nameof(StartupScanDescriptionText), 
                    nameof(WebBrowserScanTitleText), 
                    nameof(WebBrowserScanDescriptionText));
            };
        }

        /// <summary>
        /// Sends the whole CleanUpScan preferences object, not only the flag that changed, so each
        /// save carries all three flags. The returned call is not awaited, so the setters return
        /// before the save finishes.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                IpcClients.InvokeAsync<SSApp.SSAppClient>(async (ssAppClient) =>
                {
                    try
                    {
                        // The inner try is needed because this call runs inside the async
                        // delegate, and its failures would not reach the outer catch; the outer
                        // one covers failures raised while starting the invocation.
                        await ssAppClient.SaveCleanUpScanSettingsAsync(new SaveCleanUpScanSettingsRequest()
                        {
                            Preferences = ServiceState.UserPreferences.CleanUpScan,
                        });
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LogCat, e, LKeys.Error_FailedToComplete);
                    }
                });
            }
            catch (Exception e)
            {
                // A failed save is only logged; the in-memory preference keeps the new value and
                // the toggle is not reverted.
                Log.Exception(LogCat, e, LKeys.Error_FailedToComplete);
            }
        }
    }

    public class CustomScanFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
    {
        /// <summary>
        /// Stays null until CustomScanViewModel is first read.
        /// </summary>
        private CustomScanViewModel? _customScanViewModel;
        private readonly MainWindowViewModel _mainWindowViewModel;

        public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }
        
        public CustomScanViewModel CustomScanViewModel
        {
            // The ??= builds the view model once, passing this flyout as the second argument;
            // later reads return the same instance.
            get { return _customScanViewModel ??= new CustomScanViewModel(_mainWindowViewModel, this); }
        }

        public CustomScanFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
        {
            // Stored before the menu item is built because the view factory reads
            // CustomScanViewModel, which needs this field to construct the view model.
            _mainWindowViewModel = mainWindowViewModel;
            // LazyUI receives a factory, so the CustomScan view, and through its DataContext the
            // view model, are not created in this constructor.
            NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(
                analyticsViewName: "\uF440",
                analyticsViewFeatureType: "icons_v5_font_v1.ttf",
                icon: "0",
                text: L.I(LKeys.Navigation_Scan_CustomScan),
                view: new LazyUI(() => new GUI.View.Settings.CustomScan { DataContext = CustomScanViewModel }, null, ui =>
                {
                    // The callback given the ui calls BeforeUiShown, and the final delegate calls
                    // BeforeUiRemoved, so the view model is told about both ends of the view's
                    // display.
                    CustomScanViewModel.BeforeUiShown();
                }, () => CustomScanViewModel.BeforeUiRemoved()),
                secondaryIcon: null);
        }
    }
}
