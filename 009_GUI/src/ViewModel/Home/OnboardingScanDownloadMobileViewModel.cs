/*
 * Backs an onboarding recommendation step that shows a QR code for downloading the mobile app. Its
 * Next command raises GoToNextRecommendation with this instance as sender, and its WPF view is
 * built lazily with this object as DataContext. The constructor subscribes to
 * MainWindowViewModel.ThemeUpdated, and Dispose removes that handler.
 */
using System;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Globalisation = Utilizr.Globalisation;

namespace GUI.ViewModel.Home
{
    public class OnboardingScanDownloadMobileViewModel : ParentViewModel, IOnboardingScanRecommendationsViewModel, IDisposable
    {
        public event IOnboardingScanRecommendationsViewModel.OnboardingScanRecommendationChangedDelegate Return;
        public event IOnboardingScanRecommendationsViewModel.OnboardingScanRecommendationChangedDelegate GoToNextRecommendation;

        /// <summary>
        /// The plain Next text is used unless both the suite menu and the adblock option are
        /// enabled; only then does the text name the adblock brand.
        /// </summary>
        public Globalisation.ITranslatable NextText => !Brand.Config.Instance.IncludeSuiteMenu || !Brand.Config.IncludeAdblockForZensaRel
            ? L._I($"Onboarding.Scan.MobileApp.Next")
            : L._I($"Onboarding.Scan.MobileApp.NextWithAdblock", () => L.Args(Brand.Config.Instance.AdblockBrandDisplayName));
        /// <summary>
        /// Read from the account state on every access rather than cached.
        /// </summary>
        public string QrCode => GUI.Util.ServiceState.Account.MobileAppDownloadQrCodeAntivirus;
        public ICommand NextCommand { get; }
        public LazyUI View { get; }

        public string AnalyticsUniqueName { get; } = $"OnboardingDownloadMobileApp";
        public string Image { get; } = $"OnboardingDownloadMobileApp";
        public Globalisation.ITranslatable TitleText { get; } = L._I($"Onboarding.Scan.MobileAppTitle", () => L.Args(Brand.Config.Instance.BrandDisplayName));
        public Globalisation.ITranslatable MessageText { get; } = L._I($"Onboarding.Scan.MobileAppMessage", () => L.Args(Brand.Config.Instance.BrandDisplayName, Environment.NewLine));

        public OnboardingScanDownloadMobileViewModel()
        {
            NextCommand = new RelayCommand((obj) =>
            {
                GoToNextRecommendation?.Invoke(this);
            });
            View = new LazyUI(() => new GUI.View.Home.OnboardingDownloadMobileApp { DataContext = this});
            // Stays registered until Dispose runs.
            MainWindowViewModel.ThemeUpdated += MainWindowViewModel_ThemeUpdated;
        }

        private void MainWindowViewModel_ThemeUpdated()
        {
            // Image never changes value; the notification only makes bindings on it evaluate again
            // after a theme change.
            OnPropertyChanged(nameof(Image));
        }

        public void InvalidateLocale()
        {
            // Bindings re-read the listed texts so they show the new language.
            OnPropertyChanged(nameof(TitleText), nameof(MessageText), nameof(NextText));
        }

        public void Dispose()
        {
            MainWindowViewModel.ThemeUpdated -= MainWindowViewModel_ThemeUpdated;
        }
    }
}
