/*
 * Backs the confirmation window shown during uninstall. ValidateCanShow fetches the app state over
 * IPC. For logged-out or paid accounts it requests ContinueUninstall (or shows the window when
 * debugging). Otherwise it picks the trial or one-dollar offer, sets Offer and IsWindowVisible on
 * the dispatcher, and reports the offer as shown. Title, Message, OfferButtonText and KeyName all
 * derive from Offer. Both commands end in ExitToUninstaller, which sends billing and uninstall
 * metrics and then ends the process with an ExitCodes value.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using System.Threading.Tasks;

using Brand;

using GUI.Util;
using GUI.Shapes;

using Grpc.Net.Client;

using Utilizr;
using Utilizr.Info;
using Utilizr.Async;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;

using Ipc.Protos.SSApp;

using metric_geezer;

using SecurityService.Util;

namespace GUI.ViewModel.Windows
{
    public class UninstallConfirmViewModel : ParentViewModel
    {        
        /// <summary>
        /// Null until ValidateCanShow's IPC call returns, which is why CurrencyCode and
        /// EvaluationLength fall back to defaults. AcceptOffer's one-dollar branch reads it without
        /// a null check, so it relies on that call having succeeded.
        /// </summary>
        private AppStateResponse _serviceState;
        /// <summary>
        /// Set in ValidateCanShow after the account check. ExitToUninstaller reads it to decide
        /// whether to send a click or dismiss billing-offer metric.
        /// </summary>
        private bool _anyOfferShown;

        private const string _offerType = "uninstall";
        private const string _dollarOfferAnalyticsName = "one_dollar";
        private const string _trialOfferAnalyticsName = "trial";

        private bool _isWindowVisible;

        public bool IsWindowVisible
        {
            get { return _isWindowVisible; }
            set
            {
                if (_isWindowVisible == value) return;
                _isWindowVisible = value;
                OnPropertyChanged(nameof(IsWindowVisible));
            }
        }

        /// <summary>
        /// Stays at the one-dollar default until ValidateCanShow assigns the offer on the
        /// dispatcher.
        /// </summary>
        private UninstallOfferType _offer = UninstallOfferType.EvaluationUserOneDollarDiscount;
        /// <summary>
        /// Only matters once we know if the user is eval or not, so it is only applied after identification!
        /// </summary>
        public UninstallOfferType Offer
        {
            get { return _offer; }
            set
            {
                if (_offer == value) return;
                _offer = value;
                OnPropertyChanged(nameof(Offer));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(Message));
                OnPropertyChanged(nameof(OfferButtonText));
                OnPropertyChanged(nameof(KeyName));
            }
        }

        /// <summary>
        /// Only the trial offer uses the trial key image; every other offer value gets the
        /// one-dollar key.
        /// </summary>
        public string KeyName
        {
            get
            {
                switch (Offer)
                {
                    case UninstallOfferType.FreeUserEvaluationTrial:
                        return Language.Images.TRIAL_KEY;
                    default:
                        return Language.Images.ONE_DOLLAR_KEY;
                }
            }
        }

        public ITranslatable UninstallButtonText { get; } = L._I(GUI.Language.Strings.UNINSTALL);

        /// <summary>
        /// Passed as the argument of the first bullet string.
        /// </summary>
        public static double Discount { get { return 0.85d; } }
        public static double Price { get { return 1; } }

        /// <summary>
        /// Takes the currency of the first add-on on the account. It uses the default currency
        /// string when the state is missing or the account has no add-ons.
        /// </summary>
        public string CurrencyCode => _serviceState?.Account.Addons.FirstOrDefault()?.Currency ?? GUI.Language.Strings.DEFAULT_CURRENCY;
        public int EvaluationLength => _serviceState?.Account.EvaluationLength ?? 7; // 7 is chosen as default visual length in case we can't retrieve user account status.

        public string PriceWithCurrencySymbol
        {
            get
            {
                // Formats Price (1) in CurrencyCode with zero decimal places.
                return Price.ToCurrencyString(CurrencyCode, 0);
            }
        }

        private bool _isConversionAccountAttempt;
        public bool IsConversionAccountAttempt
        {
            get { return _isConversionAccountAttempt; }
            set
            {
                if (_isConversionAccountAttempt == value) return;
                _isConversionAccountAttempt = value;
                OnPropertyChanged(nameof(IsConversionAccountAttempt));
            }
        }

        public ITranslatable Title
        {
            get
            {
                switch (Offer)
                {
                    case UninstallOfferType.EvaluationUserOneDollarDiscount:
                        // The one-dollar title gets the swish switch character and the formatted
                        // price. The trial title picks its plural form from EvaluationLength, for
                        // example 7 days when the state is unavailable.
                        return L._I(GUI.Language.Strings.SHARE_EXPERIENCE, () => L.Args(SwishTextShape.DefaultSwitchCharacter, PriceWithCurrencySymbol) );

                    default:
                        return L._IP(GUI.Language.Strings.TRIAL_OFFER_TITLE, GUI.Language.Strings.TRIAL_OFFER_TITLE, () => EvaluationLength, () => L.Args(SwishTextShape.DefaultSwitchCharacter, EvaluationLength));
                }
            }
        }

        public ITranslatable Message
        {
            get
            {
                switch (Offer)
                {
                    case UninstallOfferType.FreeUserEvaluationTrial:
                        return L._I(GUI.Language.Strings.SHARE_EVAL_OFFER, () => L.Args(Config.Instance.BrandDisplayName));

                    default:
                        // The one-dollar offer has no message, so the bound view receives null.
                        return null;
                }
            }
        }

        public ITranslatable[] Bullets
        {
            get
            {
                return new ITranslatable[]
                {
                    L._I(GUI.Language.Strings.SHARE_EVAL_OFFER_ITEM_1, () => L.Args(Discount)),
                    L._I(GUI.Language.Strings.SHARE_EVAL_OFFER_ITEM_2),
                    L._I(GUI.Language.Strings.SHARE_EVAL_OFFER_ITEM_3),
                    L._I(GUI.Language.Strings.SHARE_EVAL_OFFER_ITEM_4),
                    L._I(GUI.Language.Strings.SHARE_EVAL_OFFER_ITEM_5),
                    L._I(GUI.Language.Strings.SHARE_EVAL_OFFER_ITEM_6)
                };
            }
        }

        public ITranslatable OfferButtonText
        {
            get
            {
                switch (Offer)
                {
                    case UninstallOfferType.EvaluationUserOneDollarDiscount:
                        return L._I(GUI.Language.Strings.GIVE_FEEDBACK);

                    default:
                        return L._I(GUI.Language.Strings.START_TRIAL);
                }
            }
        }

        public ICommand UninstallCommand { get; }
        public ICommand OfferCommand { get; }

        public UninstallConfirmViewModel()
        {
            UninstallCommand = new RelayCommand(Uninstall);
            OfferCommand = new RelayCommand(AcceptOffer);

            // This anonymous handler is never removed, so the static event keeps this instance
            // referenced for the life of the process.
            L.LocaleChanged += (s,e) => OnPropertyChanged(
                nameof(Title), nameof(Message), nameof(OfferButtonText),
                nameof(Bullets), nameof(UninstallButtonText));


        }

        private void Uninstall(object parameter = null)
        {
            // Code 0 tells the caller to carry on with removal.
            ExitToUninstaller(ExitCodes.ContinueUninstall); //User has decided to continue, so we don't show and stay on the current status. 
        }


        private void AcceptOffer(object parameter = null)
        {
            if (Offer == UninstallOfferType.EvaluationUserOneDollarDiscount)
            {
                Log.Info(LogCat, "Opening user feedback and aborting uninstall.");
                // The upgrade URL carries the account's Sso value.
                var url = WebLinks.CreateUrl(SS_URL.UPGRADE, SS_URL_ORIGIN.UNINSTALL_OFFER, SS_URL_ACTION.NONE, _serviceState.Account.Sso);

                try
                {
                    // The URL is opened through a temporary batch file in the app root directory.
                    // The code waits one second so cmd can read the file before it is deleted. Any
                    // failure in this block is swallowed, and ExitToUninstaller still runs
                    // afterwards.
                    var tempBatFile = Path.Combine(AppInfo.DirectoryRootPath, "tmp_uninstall_feedback.bat");
                    File.WriteAllText(tempBatFile, "@echo off\nstart \"\" \"" + url);
                    Shell.Exec("cmd", "/c", "/u", "/q", tempBatFile);
                    Sleeper.Sleep(1000);
                    File.Delete(tempBatFile);
                }
                catch (Exception) { }

                // Requests AbortUninstall. Because ExitToUninstaller is async void, it returns to
                // this method at its first await, and execution then continues into the trial
                // block below.
                ExitToUninstaller(ExitCodes.AbortUninstall);
            }

            try
            {
                Log.Info(LogCat, "Aborting uninstall and launching a trial.");

                // If the zero-timeout wait on AppRunning does not succeed, StartTrial is set and
                // AbortUninstall is requested. Otherwise the exit code is
                // ReopenWithAutoUpgradeAndThenAbort.
                if (!Mutexes.AppRunning.SafeWaitOne(0, false))
                {
                    Log.Info(LogCat, "No app running. Will launch app with trial flag.");
                    Mutexes.StartTrial.Set();
                    ExitToUninstaller(ExitCodes.AbortUninstall);
                }

                ExitToUninstaller(ExitCodes.ReopenWithAutoUpgradeAndThenAbort);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Uninstall");
            }
        }

        /// <summary>
        /// Will eventually set IsWindowVisible if we do not find a user account / non-paid-up one.
        /// </summary>
        /// <param name="forceOfferType">Overrides eval / 1$ choice</param>
        public async Task ValidateCanShow(bool keepOpenForDebug = false, UninstallOfferType? forceOfferType = null)
        {
            // Based on this we will figure out if we should show or not
            try
            {
                // Skips the service-running check, so the call goes straight to the service, and
                // any failure is handled by the catch below.
                await IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(avoidServiceRunningCheck: true, async ssAppClient =>
                {
                    _serviceState = await ssAppClient.GetAppStateAsync(new AppStateRequest());
                    Log.Info(LogCat, $"IsPaid: {_serviceState.Account.IsPaid} Is Logged in: {_serviceState.IsLoggedIn}");

                    // Send out analytics info
                    AnalyticsHelper.SetUserStatus(_serviceState.IsLoggedIn, _serviceState.Account);

                    // No offer applies to logged-out or paid accounts. In debug mode the window is
                    // shown anyway; otherwise ContinueUninstall is requested.
                    if (!_serviceState.IsLoggedIn || _serviceState.Account.IsPaid)
                    {
                        if (keepOpenForDebug)
                            Application.Current.Dispatcher.SafeInvoke(() => { IsWindowVisible = true; });
                        else
                            ExitToUninstaller(ExitCodes.ContinueUninstall); //Continue on with the uninstall
                    }

                    _anyOfferShown = true;

                    //Now we know if we's say suitable for a trial conversion offer
                    var canShowTrialOffer = _serviceState.Account.IsFreeScanTrial &&
                                           !_serviceState.UiState.TrialRevertedOnce &&
                                           _serviceState.Account.EvaluationLength > 0;

                    // Offer and visibility are set on the application dispatcher because they
                    // raise change notifications for bound properties. The extra notifications
                    // refresh values that depend on the newly arrived _serviceState.
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        // A non-null forceOfferType overrides the computed choice.
                        Offer = forceOfferType != null ? (UninstallOfferType)forceOfferType :
                            (canShowTrialOffer
                            ? UninstallOfferType.FreeUserEvaluationTrial
                            : UninstallOfferType.EvaluationUserOneDollarDiscount);
                        IsWindowVisible = true;
                        OnPropertyChanged(nameof(CurrencyCode), nameof(EvaluationLength), nameof(PriceWithCurrencySymbol), nameof(KeyName),
                            nameof(Title), nameof(Message), nameof(OfferButtonText), nameof(IsWindowVisible), nameof(IsConversionAccountAttempt));
                    });
                    // Offer analytics
                    var offerName = Offer == UninstallOfferType.FreeUserEvaluationTrial ? Analytics.OFFER_NAME_TRIAL : Analytics.OFFER_NAME_PAID_USER_DISCOUNTED;
                    // Reports the offer as shown, using the trial name or the paid-user-discount
                    // name depending on Offer.
                    MetricGeezer.Send(p => p.OnBillingOffer(Analytics.OFFER_ACTION_SHOWN, Analytics.OFFER_PLACEMENT_UNINSTALL, Analytics.OFFER_TYPE_UNINSTALL, offerName));
                });
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Error retrieving the app state");

                // Without the app state no offer can be chosen, so outside debug mode the
                // uninstall proceeds.
                if (!keepOpenForDebug)
                    ExitToUninstaller(ExitCodes.ContinueUninstall); //We have issues... Abort the exit window if we can't get the info at hand
            }
        }

        /// <param name="ec">What did the user do?</param>
        public async void ExitToUninstaller(ExitCodes ec)
        {
            Log.Info(LogCat, $"Exiting with {ec}");

            // Fire analytics, but only after at least one of them have been sent successfully. We don't want to leave
            // the user with the app half installed and no executable
            int analytics = 0;

            // The handler is attached before any metric is sent and reads the captured counter, so
            // later increments count. For example, a dismissed offer plus an uninstall gives
            // analytics = 2, and the process exits once SentCount reaches 2.
            MetricGeezer.EventsSent += (s, e) =>
            {
                Log.Info(LogCat, $"Events have been successfully sent: {MetricGeezer.SentCount}");
                if (MetricGeezer.SentCount >= analytics)
                {
                    Environment.Exit((int)ec);
                }
            };

            if (_anyOfferShown)
            {
                var offerAction = ec == ExitCodes.ContinueUninstall ? Analytics.OFFER_ACTION_DISMISS : Analytics.OFFER_ACTION_CLICK;
                var offerName = Offer == UninstallOfferType.EvaluationUserOneDollarDiscount ? Analytics.OFFER_NAME_PAID_USER_DISCOUNTED : Analytics.OFFER_NAME_TRIAL;
                MetricGeezer.Send(p => p.OnBillingOffer(offerAction, Analytics.OFFER_PLACEMENT_UNINSTALL, Analytics.OFFER_TYPE_UNINSTALL, offerName));
                analytics++;
            }
            
            if (ec == ExitCodes.ContinueUninstall)
            {
                MetricGeezer.Send(p => p.OnLifeUninstall(Analytics.LIFE_UNINSTALL_ACTION_UNKNOWN));
                analytics++;
            }

            // Waits at most 5 seconds for the EventsSent handler to exit first. If no metric was
            // queued, the process exits right away.
            if (analytics > 0)
                await Task.Delay(TimeSpan.FromSeconds(5));
            
            Environment.Exit((int)ec);
        }

        /// <summary>
        /// These values become the process exit code through Environment.Exit.
        /// </summary>
        public enum ExitCodes
        {
            ContinueUninstall = 0,
            AbortUninstall = 1001,
            ReopenWithAutoUpgradeAndThenAbort = 1002,
            AbortAndLaunchOffer = 1003
        }
    }
}
