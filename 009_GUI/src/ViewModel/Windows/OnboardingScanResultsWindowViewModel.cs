/*
 * Backs the window that shows onboarding scan results as four category cards, with a headline, a
 * subtitle and a footer. Every count is read live from the OnboardingScanResult passed to the
 * constructor, and the headline and item texts are built from those counts. The constructor fixes
 * the card list, hooks the global locale event and makes Escape close the window. Dispose must be
 * called to unhook that event. Upgrade and Close both end in closing the window, and OnClosing
 * forwards to the optional completion object's close command.
 */
using Brand;
using GUI.Model;
using GUI.Shapes;
using GUI.View.Notifications;
using GUI.Util;
using GUI.Windows;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;
using Utilizr.WPF;
using Utilizr.WPF.Attached;

namespace GUI.ViewModel.Windows
{
    public class OnboardingScanResultsWindowViewModel : ParentViewModel, IDisposable, IClosing
    {
        /// <summary>
        /// Image and shadow geometry keys for the four cards are read once, when the type is first
        /// used, and every instance shares them.
        /// </summary>
        private static readonly string _CategoryAvImage = ami.bol.dA();
        private static readonly string _CategoryOptImage = ami.bol.dG();
        private static readonly string _CategoryIntPrvImage  = ami.bol.ER();
        private static readonly string _CategoryDiskImage    = ami.bol.jb();
        private static readonly string _CategoryAvShadowGeometry  = ami.bol.ye();
        private static readonly string _CategoryOptShadowGeometry = ami.bol.yF();
        private static readonly string _CategoryIntPrvShadowGeometry = ami.bol.yf();
        private static readonly string _CategoryDiskShadowGeometry = ami.bol.yG();

        /// <summary>
        /// Picks one of three headline texts, and malware takes precedence: with 2 malware and 5
        /// PUAs the malware text is used with count 2. The PUA text is used only when no malware
        /// was found, and the third text when both counts are zero. The counts are handed over as
        /// delegates, not as values.
        /// </summary>
        public ITranslatable Title =>
            IsMalware ?
                L._IP(ami.bol.YD(), ami.bol.Yd(), () => MalwareCount, () => L.Args(SwishTextShape.DefaultSwitchCharacter)) :
                IsPua ?
                    L._IP(ami.bol.YC(), ami.bol.Yc(), () => PuaCount, () => L.Args(SwishTextShape.DefaultSwitchCharacter)) :
                    L._I(ami.bol.Yb(), () => L.Args(SwishTextShape.DefaultSwitchCharacter));

        public ITranslatable CategoryAv { get; } = L._I(ami.bol.nE());
        public ITranslatable CategoryOpt { get; } = L._I(ami.bol.YO());
        public ITranslatable CategoryIntPrv { get; } = L._I(ami.bol.Yo());
        public ITranslatable CategoryDisk { get; } = L._I(ami.bol.YP());
        public ITranslatable FooterNote { get; } = L._I(ami.bol.Yp());
        /// <summary>
        /// Takes the first text only when DiscountPercentage lies between 1 and 100 inclusive,
        /// passing it divided by 100. Zero, negative or larger values select the second text with
        /// the raw number.
        /// </summary>
        public ITranslatable FooterPillTitle =>
            ServiceState.Account.DiscountPercentage > 0 && ServiceState.Account.DiscountPercentage <= 100 ?
                L._I(ami.bol.Ye(), () => L.Args(ServiceState.Account.DiscountPercentage / 100)) :
                L._I(ami.bol.YE(), () => L.Args(ServiceState.Account.DiscountPercentage));
        public ITranslatable FooterPillBody { get; } = L._I(ami.bol.YQ());

        public ITranslatable FooterPillButton { get; } = L._I(ami.bol.Yq());

        /// <summary>
        /// These three flags are recomputed from the counts on each read, so they always match
        /// ScanResults. IsPuaOnly holds, for example, with 0 malware and 3 PUAs.
        /// </summary>
        public bool IsMalware => MalwareCount > 0;
        public bool IsPua => PuaCount > 0;
        public bool IsPuaOnly => IsPua && !IsMalware;

        public ITranslatable AvItemMalware =>
           L._IP(ami.bol.YF(), ami.bol.Yf(), () => MalwareCount, () => L.Args(MalwareCount));
        public ITranslatable AvItemPuas =>
            L._IP(ami.bol.YG(), ami.bol.Yg(), () => PuaCount, () => L.Args(PuaCount));
        public ITranslatable AvAction { get; } = L._I(ami.bol.Yr());

        public ITranslatable IpItemCookies =>
           L._IP(ami.bol.YH(), ami.bol.Yh(), () => TrackingCookieCount, () => L.Args(TrackingCookieCount));
        /// <summary>
        /// Reads the web shield state at each evaluation, so this wording follows the antivirus
        /// service state rather than the scan results.
        /// </summary>
        public ITranslatable IpItemWebShield =>
            ServiceState.Antivirus.State.IsWebshieldEnabled ?
                L._I(ami.bol.Yi()) :
                L._I(ami.bol.YI());
        public ITranslatable IpAction { get; } = L._I(ami.bol.YR());

        public ITranslatable OptItemAutoRun =>
            L._IP(ami.bol.YJ(), ami.bol.Yj(), () => StartupProgramCount, () => L.Args(StartupProgramCount));
        public ITranslatable OptItemHistory =>
            L._IP(ami.bol.YK(), ami.bol.Yk(), () => HistoryCount, () => L.Args(HistoryCount));
        public ITranslatable OptItemCookies =>
            L._IP(ami.bol.YL(), ami.bol.Yl(), () => CookieCount, () => L.Args(CookieCount));

        public ITranslatable DiskItemJunk =>
            L._IP(ami.bol.YM(), ami.bol.Ym(), () => JunkFileCount, () => L.Args(JunkFileCount));
        /// <summary>
        /// The byte total is turned into display text with ToBytesString before it reaches the
        /// translation arguments.
        /// </summary>
        public ITranslatable DiskItemSpace =>
            L._I(ami.bol.YN(), () => L.Args(JunkFileBytes.ToBytesString()));

        public long MalwareCount => ScanResults.MalwareScan.MalwareCount;
        public long PuaCount => ScanResults.MalwareScan.PuaCount;
        /// <summary>
        /// A missing list or summary counts as zero. A scan that produced no browser summary
        /// therefore shows 0 history items and 0 cookies instead of failing.
        /// </summary>
        public int TrackingCookieCount => ScanResults.CleanUpResults.TrackingCookies?.Count ?? 0;
        public int StartupProgramCount => ScanResults.CleanUpResults.StartupProgramsFound?.Count ?? 0;
        public long HistoryCount => ScanResults.CleanUpResults.BrowserSummary?.TotalHistoryItems ?? 0;
        public long CookieCount => ScanResults.CleanUpResults.BrowserSummary?.TotalCookies ?? 0;
        public long JunkFileCount => ScanResults.CleanUpResults.JunkCleanerSummary?.FoundCount ?? 0;
        public long JunkFileBytes => ScanResults.CleanUpResults.JunkCleanerSummary?.FoundBytes ?? 0;
        public CategoryItemData Categories { get; }
        public OnboardingScanResult ScanResults { get; }

        /// <summary>
        /// Becomes true only through Upgrade. The setter raises change notification only on an
        /// actual change, and because the setter is private, outside code cannot set it.
        /// </summary>
        private bool took;
        public bool WasActioned
        {
            get => took;
            private set
            {
                if (took == value) { return; }
                took = value;
                OnPropertyChanged(ami.bol.Cr());
            }
        }

        public ITranslatable Subtitle { get; } = L._I(ami.bol.Yn(), () => L.Args(Config.Instance.BrandDisplayName));

        public ICommand CloseCommand { get; }
        public ICommand UpgradeCommand { get; }

        private readonly OnboardingScanResultsWindow _window;
        private OnboardingScanComplete _onboardingScanComplete;
        /// <summary>
        /// onboardingScanComplete may be null, in which case OnClosing has nothing to forward to.
        /// </summary>
        public OnboardingScanResultsWindowViewModel(OnboardingScanResultsWindow window, MainWindowViewModel mainWindowViewModel, OnboardingScanResult scanResults, OnboardingScanComplete onboardingScanComplete = null)
        {
            _window = window;
            _onboardingScanComplete = onboardingScanComplete;
            CloseCommand = new RelayCommand(Close);
            UpgradeCommand = new RelayCommand(Upgrade);
            ScanResults = scanResults;
            // The card texts are captured here. Later count changes do not rebuild the cards; only
            // LocaleChanged refreshes their wording. The first card is clean when IsMalware is
            // false at this point.
            Categories = new CategoryItemData
            {
                new CategoryItem(CategoryAv, AvItemMalware, AvItemPuas, AvAction, _CategoryAvImage, _CategoryAvShadowGeometry, isIncluded: !IsMalware),
                new CategoryItem(CategoryIntPrv, IpItemCookies, IpItemWebShield, IpAction, _CategoryIntPrvImage, _CategoryIntPrvShadowGeometry, isIncluded: false),
                new CategoryItem(CategoryOpt, OptItemAutoRun, OptItemHistory, OptItemCookies, _CategoryOptImage, _CategoryOptShadowGeometry, isIncluded: false),
                new CategoryItem(CategoryDisk, DiskItemJunk, DiskItemSpace, TranslatableStringExtensions.WrapAsTranslatable(string.Empty), _CategoryDiskImage, _CategoryDiskShadowGeometry, isIncluded:false)
            };

            // L.LocaleChanged is a static event, so the handler keeps this instance reachable
            // until Dispose removes it.
            L.LocaleChanged += LocaleChange;

            // Escape goes through the window's own Close, the same call the close command makes.
            EscapeKeyBehaviour.SetEnableEscapeKey(_window, true);
            EscapeKeyBehaviour.SetEscapeKeyAction(_window, el =>
            {
                _window.Close();
            });
        }

        private void Close(object parameter = null)
        {
            _window.Close();
        }

        /// <summary>
        /// Runs the optional completion object's close command when both the object and its command
        /// are present, and returns true in every case.
        /// </summary>
        public bool OnClosing()
        {
            _onboardingScanComplete?.CloseCommand?.Execute(null);
            return true;
        }

        private void Upgrade(object parameter = null)
        {
            // WasActioned is set before the browser call and before closing, so anything that
            // reads it during closing already sees true. The login task is started but not
            // awaited, so closing does not wait for it.
            WasActioned = true;
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, ami.bol.YS(), ami.bol.Ys()), SS_URL_ORIGIN.ONBOARDING_GETPROTECTED);
            Close(parameter);
        }

        private void LocaleChange(object sender, EventArgs e)
        {
            // Raises change notification for all the listed property names in one call, so
            // bindings re-read the texts built from L._I and L._IP in the current locale.
            OnPropertyChanged(
                ami.bol.aJ(),
                ami.bol.YT(),
                ami.bol.Yt(),
                ami.bol.YU(),
                ami.bol.Yu(),
                ami.bol.YV(),
                ami.bol.Yv(),
                ami.bol.YW(),
                ami.bol.Yw(),
                ami.bol.YX(),
                ami.bol.Yx(),
                ami.bol.YY(),
                ami.bol.Yy(),
                ami.bol.YZ(),
                ami.bol.Yz(),
                ami.bol.yA(),
                ami.bol.ya(),
                ami.bol.yB(),
                ami.bol.yb(),
                ami.bol.yC(),
                ami.bol.yc(),
                ami.bol.yD(),
                ami.bol.yd(),
                ami.bol.yE()
                );
            // The cards hold their own copies of the texts, so each card must be told separately
            // to refresh.
            Categories.ForEach(p => p.LocaleChanged());
        }

        public void Dispose()
        {
            // Removing the handler is the only cleanup. Without this call the static event keeps
            // the view model alive.
            L.LocaleChanged -= LocaleChange;
        }
    }
}
