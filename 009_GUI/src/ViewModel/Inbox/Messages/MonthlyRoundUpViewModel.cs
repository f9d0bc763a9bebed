/*
 * Presents the monthly round-up inbox message. It reads MonthlyRoundUpData from the message and
 * treats web shield, real-time protection and scheduled scans as enabled when their estimated
 * values reach a threshold. From those flags it builds three summary data points and picks a
 * closing paragraph type. The message's ViewId gives the licence variant, which selects the
 * opening, closing and banner texts. Commands move to settings pages through the shared
 * MainWindowViewModel or open referral and upgrade pages on the website. A locale change re-raises
 * the computed texts so bound views read them again.
 */
using GUI.Model;
using GUI.Util;
using GUI.View.Inbox.Messages;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Inbox;
using Ipc.Protos.Inbox.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Inbox.Messages
{
    public class MonthlyRoundUpViewModel : NavigationBarFlyoutMenuItemInboxEntryViewModel, IInboxMessageBanner
    {
        public ITranslatable OpeningParagraph
        {
            get
            {
                // Free, trial-expired and paid-expired messages share one text. Trial-expired-now
                // messages get a second text, and every other ViewId, including paid, falls to the
                // last one.
                if (IsFreeVersion || IsTrialExpiredVersion || IsPaidExpiredVersion)
                {
                    return L._I(ami.bol.aMa(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
                }
                if (IsTrialExpiredNowVersion)
                {
                    return L._I(ami.bol.aMB(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
                }
                return L._I(ami.bol.aMb(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
            }

        }

        private MonthlyRoundupClosingParagraph _closingParagraphType;
        /// <summary>
        /// Setting the same value twice raises no notifications.
        /// </summary>
        public MonthlyRoundupClosingParagraph ClosingParagraphType
        {
            get => _closingParagraphType;
            set
            {
                if (_closingParagraphType == value) return;

                _closingParagraphType = value;
                OnPropertyChanged(nameof(ClosingParagraphType));
                // ClosingParagraph is computed from this type, so its binding must be told to
                // re-read as well.
                OnPropertyChanged(nameof(ClosingParagraph));
            }
        }

        /// <summary>
        /// Dispatches on ClosingParagraphType. The TwoOrMoreOff and majority cases further depend
        /// on the licence variant, and the TwoOrMoreOff case also depends on which feature was
        /// enabled. An unknown type or None falls through to an empty wrapped translatable.
        /// </summary>
        public ITranslatable? ClosingParagraph
        {
            get
            {
                if (ClosingParagraphType == MonthlyRoundupClosingParagraph.TwoOrMoreOff)
                {
                    // sentenceOne is built before the variant checks, but only the four
                    // feature-based branches below use it, passing its Translation as their first
                    // argument.
                    var sentenceOne = L._I(ami.bol.aMe(), () => L.Args(ami.bol.aM()));
                    if (IsFreeVersion)
                    {
                        return L._I(ami.bol.aMD());
                    }
                    if (IsTrialExpiredVersion || IsTrialExpiredNowVersion)
                    {
                        return L._I(ami.bol.aMd());
                    }
                    if (IsPaidExpiredVersion)
                    {
                        return L._I(ami.bol.aME());
                    }
                    // These branches choose a text by which feature, if any, was enabled. If the
                    // type came from GetClosingParagraph, at most one feature is enabled, so the
                    // final else covers the case where only scheduled scans were on. That branch
                    // passes one link tag instead of two.
                    if (!WasWebShieldEnabled && !WasRealTimeEnabled && !WasScheduledScansEnabled)
                    {
                        return L._I(ami.bol.aMF(), () => L.Args(
                            sentenceOne.Translation,
                            LinkOpeningTag(ami.bol.amh()), ami.bol.am(), LinkOpeningTag(ami.bol.amI()), ami.bol.am(), ami.bol.an()
                        ));
                    }
                    else if (!WasWebShieldEnabled && WasRealTimeEnabled && !WasScheduledScansEnabled)
                    {
                        return L._I(ami.bol.aMf(), () => L.Args(
                            sentenceOne.Translation,
                            LinkOpeningTag(ami.bol.amh()), ami.bol.am(), LinkOpeningTag(ami.bol.amI()), ami.bol.am(), ami.bol.an()
                        ));
                    }
                    else if (WasWebShieldEnabled && !WasRealTimeEnabled && !WasScheduledScansEnabled)
                    {
                        return L._I(ami.bol.aMG(), () => L.Args(
                            sentenceOne.Translation,
                            LinkOpeningTag(ami.bol.amh()), ami.bol.am(), LinkOpeningTag(ami.bol.amI()), ami.bol.am(), ami.bol.an()
                        ));
                    }
                    else
                    {
                        return L._I(ami.bol.aMg(), () => L.Args(
                            sentenceOne.Translation,
                            LinkOpeningTag(ami.bol.amh()), ami.bol.am(), ami.bol.an()
                        ));
                    }
                }
                if (ClosingParagraphType == MonthlyRoundupClosingParagraph.RealTimeOffMajority)
                {
                    // Every variant except paid, and any unlisted ViewId, gets the first text.
                    if (IsFreeVersion || IsTrialExpiredVersion || IsPaidExpiredVersion || IsTrialExpiredNowVersion)
                    {
                        return L._I(ami.bol.aMh());
                    }
                    return L._I(ami.bol.aMH());
                }
                if (ClosingParagraphType == MonthlyRoundupClosingParagraph.WebShieldOffMajority)
                {
                    if (IsFreeVersion || IsTrialExpiredVersion || IsPaidExpiredVersion || IsTrialExpiredNowVersion)
                    {
                        return L._I(ami.bol.aMi());
                    }
                    return L._I(ami.bol.aMI());
                }
                if (ClosingParagraphType == MonthlyRoundupClosingParagraph.ScheduledScanOffMajority)
                {
                    return L._I(ami.bol.aMJ());
                }
                if (ClosingParagraphType == MonthlyRoundupClosingParagraph.ShareLicence)
                {
                    // RemainingLicences is read from ServiceState.Account through lambdas, not
                    // captured at construction.
                    return L._IP(ami.bol.aMj(), ami.bol.aMK(), () => GUI.Util.ServiceState.Account.RemainingLicences, () => L.Args(GUI.Util.ServiceState.Account.RemainingLicences));
                }
                if (ClosingParagraphType == MonthlyRoundupClosingParagraph.InviteFriends)
                {
                    return L._I(ami.bol.aMk(), () => L.Args(ami.bol.aM(), Loadable<Brand.Config>.Instance.BrandDisplayName, LinkOpeningTag(ami.bol.amH()), ami.bol.am(), ami.bol.an()));
                }
                return TranslatableStringExtensions.WrapAsTranslatable(string.Empty);
            }
        }

        public MonthlyRoundUpData ViewData { get; }
        public List<InboxDataPoint> Data { get; }

        private ICommand? _advancedSettingsCommand;
        /// <summary>
        /// Each command is created on first access and then cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand AdvancedSettingsCommand => _advancedSettingsCommand ??= new RelayCommand(GoToAdvancedSettings);

        private ICommand? _scheduledScanSettingsCommand;
        public ICommand ScheduledScanSettingsCommand => _scheduledScanSettingsCommand ??= new RelayCommand(GoToScheduledScanSettings);

        private ICommand? _referFriendCommand;
        public ICommand ReferFriendCommand => _referFriendCommand ??= new RelayCommand(InviteFriend);

        private readonly MainWindowViewModel _mainWindowViewModel;
        /// <summary>
        /// These flags each compare the single ViewId, so at most one can be true. A ViewId not
        /// listed here makes them all false, and the text selection then takes the paid paths.
        /// </summary>
        public bool IsFreeVersion => _message.ViewId == InboxMessageType.MonthlyRoundupFree;

        public bool IsTrialExpiredVersion => _message.ViewId == InboxMessageType.MonthlyRoundupTrialExpired;

        public bool IsPaidVersion => _message.ViewId == InboxMessageType.MonthlyRoundupPaid;

        public bool IsPaidExpiredVersion => _message.ViewId == InboxMessageType.MonthlyRoundupPaidExpired;

        public bool IsTrialExpiredNowVersion => _message.ViewId == InboxMessageType.TrialExpiredNowRoundup;

        /// <summary>
        /// The comparison is inclusive: an estimate of exactly 0.5 counts as enabled, while 0.49
        /// does not.
        /// </summary>
        private readonly double _thresholdEnabled = 0.5;
        public bool WasWebShieldEnabled => ViewData.EstimatedWebShieldEnabledPercentage >= _thresholdEnabled;
        public bool WasRealTimeEnabled => ViewData.EstimatedRealTimeEnabledPercentage >= _thresholdEnabled;
        public bool WasScheduledScansEnabled => ViewData.EstimatedScheduledScanEnabledPercentage >= _thresholdEnabled;

        /// <summary>
        /// The banner appears for every listed variant except paid.
        /// </summary>
        public bool ShowBanner => IsFreeVersion || IsTrialExpiredVersion || IsTrialExpiredNowVersion || IsPaidExpiredVersion;

        public string BannerIcon => IsFreeVersion ? ami.bol.dA() : ami.bol.aML();

        /// <summary>
        /// The first text is used only for a non-free message when the account's IsExpired is
        /// false. Free messages, and any other IsExpired state, get the second text.
        /// </summary>
        public ITranslatable BannerText => !IsFreeVersion && ServiceState.Account.IsExpired is false ? L._I(ami.bol.aMl()) : L._I(ami.bol.aMM());

        public ITranslatable BannerButtonText { get; } = L._I(ami.bol.DW());
        private ICommand? _bannerCommand;
        public ICommand BannerCommand => _bannerCommand ??= new RelayCommand(BannerClick);

        public MonthlyRoundUpViewModel(InboxMessage message, Action<InboxMessage>? markAsReadCallback, MainWindowViewModel mainWindowViewModel) : base(message, markAsReadCallback, ami.bol.ff())
        {
            _mainWindowViewModel = mainWindowViewModel;
            View = new LazyUI(() => new MonthlyRoundUp
            {
                DataContext = this
            });
            // ViewData must be set before Data and GetClosingParagraph, because the Was*
            // properties they use read it.
            ViewData = message.GetViewData<MonthlyRoundUpData>();
            MessageColour = InboxMessageColour.Red;
            // Each row shows the count when it is above zero, and otherwise says whether the
            // feature was enabled. For example, WebShieldBlocks 0 with an estimate of 0.7 gives
            // the middle text, while an estimate of 0.2 gives the last.
            Data = new List<InboxDataPoint>
            {
                new InboxDataPoint(L._I(ami.bol.ZO()), ViewData.WebShieldBlocks > 0 ?
                    L._IP(ami.bol.aMn(), ami.bol.aMO(), () => ViewData.WebShieldBlocks, () => L.Args(ViewData.WebShieldBlocks))
                    : WasWebShieldEnabled ?
                        L._I(ami.bol.aMN())
                        : L._I(ami.bol.aMm())
                ),
                new InboxDataPoint(L._I(ami.bol.aMo()), ViewData.ScheduledScanTotalCount > 0 ?
                    L._IP(ami.bol.aMQ(), ami.bol.aMq(), () => ViewData.ScheduledScanTotalCount, () => L.Args(ViewData.ScheduledScanTotalCount))
                    : WasScheduledScansEnabled ?
                        L._I(ami.bol.aMp())
                        : L._I(ami.bol.aMP())
                ),
                new InboxDataPoint(L._I(ami.bol.aMR()), ViewData.MalwareBlocks > 0 ?
                    L._IP(ami.bol.aMs(), ami.bol.aMT(), () => ViewData.MalwareBlocks, () => L.Args(ViewData.MalwareBlocks))
                    : WasRealTimeEnabled ?
                        L._I(ami.bol.aMS())
                        : L._I(ami.bol.aMr())
                ),
            };

            // This runs last because it needs ViewData. Going through the property setter also
            // raises change notifications for both closing properties.
            ClosingParagraphType = GetClosingParagraph();
        }

        private MonthlyRoundupClosingParagraph GetClosingParagraph()
        {
            // Counts the features whose estimate reached the threshold. For example, real-time
            // 0.3, web shield 0.8 and scheduled 0.6 give a count of 2.
            var numberOfOffs = new List<bool>
            {
                WasRealTimeEnabled,
                WasWebShieldEnabled,
                WasScheduledScansEnabled
            }.Count(p => p == true);

            // A count of at most one means two or more features were below the threshold.
            // Otherwise at least two were enabled, and the first disabled one in the order
            // real-time, web shield, scheduled decides the type. For example, counts 2 with
            // real-time at 0.3 gives RealTimeOffMajority. With all three enabled, the licence
            // checks below decide.
            if (numberOfOffs <= 1) return MonthlyRoundupClosingParagraph.TwoOrMoreOff;
            if (!WasRealTimeEnabled) return MonthlyRoundupClosingParagraph.RealTimeOffMajority;
            if (!WasWebShieldEnabled) return MonthlyRoundupClosingParagraph.WebShieldOffMajority;
            if (!WasScheduledScansEnabled) return MonthlyRoundupClosingParagraph.ScheduledScanOffMajority;
            // Licence sharing takes priority over inviting friends. Invites are offered only to
            // the paid variant of the TorlaDor brand with no licences left.
            if (GUI.Util.ServiceState.Account.RemainingLicences > 0) return MonthlyRoundupClosingParagraph.ShareLicence;
            if (IsPaidVersion && Loadable<Brand.Config>.Instance.BrandID == Brand.BrandID.TorlaDor) return MonthlyRoundupClosingParagraph.InviteFriends;

            return MonthlyRoundupClosingParagraph.None;
        }

        public override void InvalidateLocale()
        {
            base.InvalidateLocale();
            Data.ForEach(p => p.InvalidateLocale());
            // OpeningParagraph, ClosingParagraph and the banner properties are computed getters
            // without backing fields, so only these notifications make bound views re-evaluate
            // them.
            OnPropertyChanged(nameof(OpeningParagraph), nameof(ClosingParagraph), nameof(BannerIcon), nameof(BannerText));
        }

        private void GoToAdvancedSettings(object? parameter = null)
        {
            // Switches the main window to the settings view with the advanced flyout selected.
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.SettingsViewModel,
            _mainWindowViewModel.SettingsViewModel.AdvancedFlyoutMenuViewModel);
        }

        private void GoToScheduledScanSettings(object? parameter = null)
        {
            // Switches the main window to the settings view with the scan schedule flyout
            // selected.
            _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.SettingsViewModel,
            _mainWindowViewModel.SettingsViewModel.ScanScheduleFlyoutMenuViewModel);
        }

        private void InviteFriend(object? parameter = null)
        {
            // Opens the refer-a-friend page with this view's analytics name and the paid monthly
            // round-up origin. The returned call is not awaited.
            WebLinks.LoginToWebsiteAsync(
                analytics: new WebAnalyticsInfo(
                    userInitiated: true,
                    url: SS_URL.REFER_FRIEND,
                    view: AnalyticsViewName,
                    source: ami.bol.aMU()),
                origin: SS_URL_ORIGIN.INBOX_MONTHLY_ROUNDUP_PAID,
                action: SS_URL_ACTION.NONE);
        }

        private void BannerClick(object? parameter = null)
        {
            // Opens the upgrade page with no specific origin. This is used by every banner
            // variant, since the banner is hidden only for paid messages.
            WebLinks.LoginToWebsiteAsync(
                analytics: new WebAnalyticsInfo(
                    userInitiated: true,
                    url: SS_URL.UPGRADE,
                    view: AnalyticsViewName,
                    source: ami.bol.aMu()),
                origin: SS_URL_ORIGIN.NOT_SPECIFIED,
                action: SS_URL_ACTION.NONE);
        }

        /// <summary>
        /// Places the given property name between two fixed strings. The result is passed into the
        /// closing paragraph arguments next to the separate closing strings.
        /// </summary>
        internal static string LinkOpeningTag(string propertyName)
        {
            return ami.bol.aMV() + propertyName + ami.bol.aMv();
        }
    }
}
