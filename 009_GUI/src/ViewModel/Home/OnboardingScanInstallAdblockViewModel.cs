/*
 * Backs the onboarding step that recommends installing the browser ad blocker. InstallCommand
 * opens the ad blocker's app-auth page through WebLinks.LoginToWebsiteAsync, passing analytics
 * details and an onboarding origin. NextCommand raises GoToNextRecommendation with this instance
 * as sender. The view is created lazily with this object as DataContext. As in the mobile-app
 * step, the constructor subscribes to MainWindowViewModel.ThemeUpdated and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GUI.Shapes;
using GUI.Util;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Globalisation = Utilizr.Globalisation;

namespace GUI.ViewModel.Home
{
    public class OnboardingScanInstallAdblockViewModel : ParentViewModel, IOnboardingScanRecommendationsViewModel, IDisposable
    {
        private readonly MainWindowViewModel _mainWindowViewModel;

        public event IOnboardingScanRecommendationsViewModel.OnboardingScanRecommendationChangedDelegate Return;
        public event IOnboardingScanRecommendationsViewModel.OnboardingScanRecommendationChangedDelegate GoToNextRecommendation;

        /// <summary>
        /// The text is built on each read, so it takes the current Textstring values whenever a
        /// binding re-reads it.
        /// </summary>
        public Globalisation.ITranslatable AdblockText => L._I($"Onboarding.Scan.Thorn.Adblock", () =>
            L.Args(Textstring.AdblockSingularBrand, Textstring.AdblockSingularLocative, Textstring.Total, Textstring.ThreatInfo, Textstring.Get));
        public ICommand NextCommand { get; }
        public ICommand InstallCommand { get; }
        /// <summary>
        /// A new list is projected from SuiteState on every get, so it follows the current
        /// SupportedBrowsers.
        /// </summary>
        public List<Ipc.Protos.Browser.Browser> AvailableBrowsers => SuiteState.AdblockExtension.SupportedBrowsers.Select(p => p.Browser).ToList();
        public LazyUI View { get; }

        public string AnalyticsUniqueName { get; } = $"OnboardingScanInstallAdblock";
        public string Image { get; } = $"OnboardingAdBlockProPlus";
        public Globalisation.ITranslatable TitleText { get; } = L._I($"Onboarding.Thorn.AdblockTitle", () =>
            L.Args(SwishTextShape.DefaultSwitchCharacter));
        public Globalisation.ITranslatable MessageText { get; } = L._I($"Onboarding.Thorn.AdblockMessage", () =>
            L.Args(Brand.Config.Instance.AdblockBrandDisplayName, Environment.NewLine));
        /// <summary>
        /// Reuses the mobile-app step's plain Next key and has no adblock variant.
        /// </summary>
        public Globalisation.ITranslatable NextText { get; } = L._I($"Onboarding.Scan.MobileApp.Next");
        public Globalisation.ITranslatable ButtonText { get; } = L._I($"Onboarding.Thorn.AdblockButtonText", () => L.Args(Brand.Config.Instance.AdblockBrandDisplayName));
        /// <summary>
        /// A plain string resolved once when the instance is created, unlike the ITranslatable
        /// texts.
        /// </summary>
        public string AlsoAvailableForText { get; } = L._("Onboarding.Thorn.AlsoAvailableFor");

        public OnboardingScanInstallAdblockViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;

            NextCommand = new RelayCommand(Next);
            InstallCommand = new RelayCommand(Install);
            View = new LazyUI(() => new GUI.View.Home.OnboardingInstallAdblock { DataContext = this});
            // Paired with the unsubscribe in Dispose; the handler stays registered until then.
            MainWindowViewModel.ThemeUpdated += MainWindowViewModel_ThemeUpdated;
        }

        private void MainWindowViewModel_ThemeUpdated()
        {
            // Only forces bindings on the unchanged Image name to evaluate again for the new
            // theme.
            OnPropertyChanged(nameof(Image));
        }

        private void Install(object parameter = null)
        {
            // The analytics name joins the button prefix and AnalyticsUniqueName, giving
            // OnboardingScanInstallAdblockButton-OnboardingScanInstallAdblock.
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.TOTALADBLOCK_APPAUTH, $"OnboardingScanInstallAdblockButton-{AnalyticsUniqueName}", $"Onboarding.Thorn.AdblockButtonText", null),
                SS_URL_ORIGIN.ONBOARDING_SCAN_ADBLOCK_INSTALL, SS_URL_ACTION.NONE);
        }
        private void Next(object parameter = null)
        {
            // Has no effect if nothing is subscribed.
            GoToNextRecommendation?.Invoke(this);
        }

        public void InvalidateLocale()
        {
            // Notifies the four translatable texts that the UI binds.
            OnPropertyChanged(nameof(TitleText), nameof(MessageText), nameof(NextText), nameof(ButtonText));
        }

        public void Dispose()
        {
            MainWindowViewModel.ThemeUpdated -= MainWindowViewModel_ThemeUpdated;
        }
    }
}
