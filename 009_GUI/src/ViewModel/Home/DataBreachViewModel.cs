/*
 * Coordinates the data breach screen. It holds one lazily built view for each stage (splash,
 * scanning, results with or without breaches, single breach detail) and swaps CurrentView between
 * them through UpdateView. StartScan runs the scan through the scanning view model, stores the
 * returned monitor state, hands the breaches to the matching results view model and switches view.
 * RPC or other failures raise an error light box that either retries or falls back to the splash.
 * The subscribe toggle goes through HandleSubscribeToggled, which subscribes or unsubscribes the
 * scanned email over IPC and writes the returned state back on the UI dispatcher.
 */
namespace GUI.ViewModel.Home;

using GUI.Controls;
using GUI.View;
using GUI.View.Home;
using GUI.View.LightBox;
using GUI.ViewModel;
using GUI.ViewModel.Windows;
using GUI.Util;
using Ipc.Protos.DataBreach;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using System.Diagnostics.CodeAnalysis;
using Ipc;
using Google.Protobuf.Collections;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.WPF.Controls.Toggle;
using Utilizr.WPF.Model;

public class DataBreachViewModel : ParentViewModel
{
    /// <summary>
    /// Child view models are created on first access through their properties. The fields stay null
    /// until then, so code such as the locale handler and UpdateView can use them with ?. without
    /// forcing creation.
    /// </summary>
    DataBreachScanSplashViewModel? _splashViewModel;
    DataBreachScanningViewModel? _scanningViewModel;
    DataBreachResultsViewModel? _resultsViewModel;
    BreachResultsNoneViewModel? _resultsNoneViewModel;
    DataBreachResultDetailViewModel? _specificBreachDetailViewModel;

    /// <summary>
    /// Backing field for CurrentView. The constructor fills it through UpdateView.
    /// </summary>
    LazyUI currentView;
    MonitorState subscriptionState;
    /// <summary>
    /// Starts true, so the toggle is usable until a subscribe or unsubscribe request is in flight.
    /// </summary>
    bool isSubscribeToggleEnabled = true;

    /// <summary>
    /// Each LazyUI wraps a factory that builds the control and binds its DataContext to the
    /// matching view model property. The view model is therefore created no later than its control.
    /// </summary>
    readonly LazyUI _splashView;
    readonly LazyUI _scanView;
    readonly LazyUI _resultsView;
    readonly LazyUI _resultsNoneView;
    readonly LazyUI _specificBreachView;

    readonly MainWindowViewModel _mainViewModel;

    public DataBreachViewModel(
        MainWindowViewModel mainViewModel,
        DataBreachFlyoutMenuViewModel flyoutViewModel)
    {
        _mainViewModel = mainViewModel;

        FlyoutViewModel = flyoutViewModel;

        // Returning to the splash also clears the entered email, reloads monitored emails and
        // resets scan progress, all inside UpdateView.
        FinishedCommand = new RelayCommand(obj => this.UpdateView(BreachUiView.Splash));
        UpgradeBannerCommand = new RelayCommand(o =>
        {
            SS_URL_ORIGIN origin = SS_URL_ORIGIN.NOT_SPECIFIED;
            // The command parameter is used only when it is an SS_URL_ORIGIN. Any other value,
            // including null, keeps NOT_SPECIFIED.
            if (o is SS_URL_ORIGIN @enum)
            {
                origin = @enum;
            }

            // Expired paid users are sent with the renewal action, and everyone else with the
            // upgrade action.
            Util.WebLinks.LoginToWebsiteAsync(
                new Util.WebAnalyticsInfo(
                    true,
                    Util.SS_URL.UPGRADE,
                    FlyoutViewModel.NavigationBarMenuItem.AnalyticsViewName,
                    "Fd-GetServicePage-DataBreach"),
                origin,
                Util.ServiceState.Account.IsExpiredPaidUser ? Util.SS_URL_ACTION.RENEWAL : Util.SS_URL_ACTION.UPGRADE);
        });

        this._splashView = new LazyUI(() => new BreachScanSplash
        {
            DataContext = this.SplashViewModel
        });
        this._scanView = new LazyUI(() => new Progress()
        {
            DataContext = this.ScanningViewModel
        });
        this._resultsView = new LazyUI(() => new BreachResult
        {
            DataContext = this.ResultsViewModel
        });
        this._resultsNoneView = new LazyUI(() => new BreachNotFound
        {
            DataContext = this.ResultsNoneViewModel
        });
        this._specificBreachView = new LazyUI(() => new BreachResultDetail
        {
            DataContext = this.SpecificBreachDetailViewModel
        });

        // Must run before the constructor ends so CurrentView is not null, which the MemberNotNull
        // attribute on UpdateView records. Taking the Splash branch here creates SplashViewModel
        // and loads its monitored emails.
        UpdateView(BreachUiView.Splash);

        this.SubscribedPreToggledCheckDelegate = HandleSubscribeToggled;

        // On a language change, bindings re-read every localized text property. The detail view
        // model is refreshed only if it has already been created.
        L.LocaleChanged += (s, e) =>
        {
            this.OnPropertyChanged(nameof(SubscriptionBannerTitle),
                                    nameof(SubscriptionBannerMessage),
                                    nameof(UpgradeBannerTitle),
                                    nameof(UpgradeBannerMessage),
                                    nameof(UpgradeBannerButtonText),
                                    nameof(FinishButtonText));

            _specificBreachDetailViewModel?.InvalidateLocale();

            this.RefreshSubscribeBanner();
        };
    }

    public DataBreachScanSplashViewModel SplashViewModel
    {
        get => this._splashViewModel ??= new DataBreachScanSplashViewModel(this);
    }

    public DataBreachScanningViewModel ScanningViewModel
    {
        get => this._scanningViewModel ??= new DataBreachScanningViewModel();
    }

    public DataBreachResultsViewModel ResultsViewModel
    {
        get => this._resultsViewModel ??= new DataBreachResultsViewModel(this);
    }

    public BreachResultsNoneViewModel ResultsNoneViewModel
    {
        get => this._resultsNoneViewModel ??= new BreachResultsNoneViewModel(this);
    }

    public DataBreachResultDetailViewModel SpecificBreachDetailViewModel
    {
        get => this._specificBreachDetailViewModel ??= new DataBreachResultDetailViewModel(this);
    }

    public Utilizr.WPF.Util.LazyUI CurrentView
    {
        get => currentView;
        set
        {
            // Skips the assignment and notification when the same LazyUI is set again.
            if (Equals(this.currentView, value)) return;
            this.currentView = value;
            OnPropertyChanged(nameof(ViewModel.Home.DataBreachViewModel.CurrentView));
        }
    }

    /// <summary>
    /// Computed from account state on each read, so it is re-raised in BeforeUiShown and whenever
    /// the account is updated.
    /// </summary>
    public bool ShowingSubscribedNotUpgradeBanner => Util.ServiceState.Account.IsPaid;

    /// <summary>
    /// Throttled counts as toggled on as well as Subscribed. Every state other than Unsubscribed
    /// does.
    /// </summary>
    public bool IsSubscribeToggled => SubscriptionState != MonitorState.Unsubscribed;

    public MonitorState SubscriptionState
    {
        get => subscriptionState;
        set
        {
            // The banner title, message and IsSubscribeToggled are all derived from this value, so
            // each gets its own change notification.
            if (subscriptionState == value) return;
            subscriptionState = value;
            OnPropertyChanged(nameof(SubscriptionState));
            OnPropertyChanged(nameof(SubscriptionBannerTitle));
            OnPropertyChanged(nameof(SubscriptionBannerMessage));
            OnPropertyChanged(nameof(IsSubscribeToggled));
        }
    }

    public bool IsSubscribeToggleEnabled
    {
        get => isSubscribeToggleEnabled;
        set
        {
            if (isSubscribeToggleEnabled == value) return;
            isSubscribeToggleEnabled = value;
            OnPropertyChanged(nameof(IsSubscribeToggleEnabled));
        }
    }

    /// <summary>
    /// Assigned to HandleSubscribeToggled in the constructor. The toggle receives the bool that
    /// method returns.
    /// </summary>
    public PreToggledCheckDelegate SubscribedPreToggledCheckDelegate { get; }

    /// <summary>
    /// Subscribed and Throttled use separate text keys. Every other state, Unsubscribed included,
    /// falls to the unlock text.
    /// </summary>
    public Utilizr.Globalisation.ITranslatable SubscriptionBannerTitle => SubscriptionState switch
    {
        MonitorState.Subscribed => L._I(GUI.T.Jm5jzJICoUi), // - Email Address Monitored
        MonitorState.Throttled => L._I(GUI.T.Gqj6tBctUC4), // - Email Address Monitored
        _ => L._I(GUI.T.J9gvKGcAJmA) // - Unlock Subscription
    };
 
    public Utilizr.Globalisation.ITranslatable SubscriptionBannerMessage => SubscriptionState switch
    {
        MonitorState.Subscribed => L._I(GUI.T.yYuvnsg5Ahg), // Your email inbox is being monitored for new Data Breaches.
        MonitorState.Throttled => L._I(GUI.T.s3XJYRfHd4Q), // Your email inbox is being monitored for new Data Breaches.
        _ => L._I(GUI.T.DneRSVMwc7w), // Start receiving instant alerts when your email address appears in a new Data Breach.
    };

    public Utilizr.Globalisation.ITranslatable UpgradeBannerTitle { get; } = L._I(GUI.T.J9gvKGcAJmA); // - Unlock Subscription

    public Utilizr.Globalisation.ITranslatable UpgradeBannerMessage { get; } = L._I(GUI.T.xjc9n28nTmA); // Start monitoring your email to be instantly alerted when your address is found in a new Data Breach.

    public System.Windows.Input.ICommand UpgradeBannerCommand { get; }

    public Utilizr.Globalisation.ITranslatable UpgradeBannerButtonText { get; } = L._I(GUI.T.nPSTXXSMHwo); // Upgrade

    public System.Windows.Input.ICommand FinishedCommand { get; }

    public Utilizr.Globalisation.ITranslatable FinishButtonText { get; } = L._I(GUI.T.PggyyhHocDE); // Finish

    public DataBreachFlyoutMenuViewModel FlyoutViewModel { get; }

    public string BannerIcon { get; } = T._p0Bbkj4sJmR.kA;

    /// <summary>
    /// Adds the AccountUpdated handler that BeforeUiRemoved takes off, so calls should be paired.
    /// Two calls without a removal attach the handler twice. It also clears the splash email
    /// validation errors and reloads monitored emails.
    /// </summary>
    public void BeforeUiShown()
    {
        this.OnPropertyChanged(nameof(ShowingSubscribedNotUpgradeBanner));

        Util.ServiceState.AccountUpdated += ServiceState_AccountUpdated;

        this.SplashViewModel.EmailValidater.ClearErrors();
        this.SplashViewModel.UpdateMonitoredEmails();
    }

    public void BeforeUiRemoved()
    {
        Util.ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
    }

    void RefreshSubscribeBanner()
    {
        this.OnPropertyChanged(nameof(SubscriptionBannerTitle), nameof(SubscriptionBannerMessage));
    }

    void ServiceState_AccountUpdated(Account account)
    {
        this.OnPropertyChanged(nameof(ShowingSubscribedNotUpgradeBanner));
    }

    /// <summary>
    /// For Splash, the email is cleared and the monitored emails are reloaded before the switch.
    /// The scan progress is reset after the switch, and only if the scanning view model exists.
    /// Enum values with no case show the splash view but skip both Splash-only steps.
    /// </summary>
    [MemberNotNull(nameof(CurrentView))]
    internal void UpdateView(BreachUiView view)
    {
        if (view is BreachUiView.Splash)
        {
            SplashViewModel.Email = null;
            SplashViewModel.UpdateMonitoredEmails();
        }

        this.CurrentView = view switch
        {
            BreachUiView.ResultsWithNoBreaches => this._resultsNoneView,
            BreachUiView.ResultsWithBreaches => this._resultsView,
            BreachUiView.Scanning => this._scanView,
            BreachUiView.SpecificBreach => this._specificBreachView,
            _ => this._splashView
        };

        if (view is BreachUiView.Splash)
        {
            this._scanningViewModel?.ProgressViewModel.Reset();
        }
    }

    /// <summary>
    /// Performs a full scan flow: calls CheckEmail and shows the results or an error.
    /// </summary>
    public async void StartScan(string email)
    {
        // StartScan is async void, so an exception escaping here would not reach the caller. Every
        // failure is caught below and turned into an error light box.
        try
        {
            var response = await ScanningViewModel.StartScan(email);
            SubscriptionState = response.MonitorState;

            List<DataBreachInfo> breaches = response.Breaches.ToList();

            if (breaches.Count > 0)
            {
                // Assigning false first means the true assignment is a change from false on every
                // scan with breaches.
                ResultsViewModel.ResetScrollViewerToTop = false;
                ResultsViewModel.ResetScrollViewerToTop = true;

                // The results are loaded before the view switches, so the results screen shows
                // them as soon as it appears.
                ResultsViewModel.ProcessBreaches(email, breaches, response.LastScanTimestamp);
                this.UpdateView(BreachUiView.ResultsWithBreaches);

                // The rate-us prompt is raised only when breaches were found.
                _mainViewModel.ShowRateUsWindow(false, false, ReviewAppSource.DataBreach);
            }
            else
            {
                ResultsNoneViewModel.ProcessNoBreaches(email);
                this.UpdateView(BreachUiView.ResultsWithNoBreaches);
            }
        }
        catch (Grpc.Core.RpcException ex)
        {
            Log.Exception(LogCat, ex);

            // A "grpc-status-details-bin" trailer selects the network-unavailable wording. Without
            // it, the "grpc-message" trailer value is shown, or the exception message if that
            // trailer is absent.
            if (ex.Trailers.Any(p => p.Key == "grpc-status-details-bin"))
            {
                HandleScanningError(email, true);
            }
            else
            {
                // FirstOrDefault yields null when no trailer matches, which is why the value is
                // read with ?. and ??.
                Grpc.Core.Metadata.Entry? errorMessage = ex.Trailers.FirstOrDefault(p => p.Key == "grpc-message");
                HandleScanningError(email, false, errorMessage?.Value ?? ex.Message);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            HandleScanningError(email, false, ex.Message);
        }
    }

    /// <summary>
    /// The retry command sets scanningAgain before closing the light box, so the close callback
    /// does not reset to the splash and the rescan can show its own view. Closing the box any other
    /// way returns to the splash.
    /// </summary>
    private void HandleScanningError(string email, bool isNoInternet, string? errorMessage = null)
    {
        bool scanningAgain = false;
        var errorLightBox = new ErrorLightBox
        {
            Title = isNoInternet
                ? L._I(GUI.T.vqBag2FhLUc) // Network Unavailable
                : L._I(GUI.T.jkUtrVqIGyo), // Something went wrong
            Message = isNoInternet
                ? L._I(GUI.T.bPRhibeXU7s) // Please check your internet connection and try again.
                : (errorMessage ?? string.Empty).WrapAsTranslatable(),
            ButtonText = L._I(GUI.T.G7wOSjglay0), // Try Again
            ButtonIcon = T._p0Bbkj4sJmR.ag,
            Command = new RelayCommand(o =>
            {
                scanningAgain = true;
                _mainViewModel.CloseLightBox(null);
                this.StartScan(email);
            })
        };
        _mainViewModel.CurrentLightBox = new LightBoxInfo(errorLightBox, true, true, false, onLightBoxClose: () =>
        {
            if (!scanningAgain)
            {
                this.UpdateView(BreachUiView.Splash);
            }
        });
    }

    /// <summary>
    /// Called by the PreToggledCheckDelegate when the user taps the subscribe toggle.
    /// </summary>
    private async Task<bool> HandleSubscribeToggled(bool newToggledState)
    {
        bool success = false;
        // The toggle is disabled while the request runs and re-enabled in finally, whether the
        // call completes or throws.
        IsSubscribeToggleEnabled = false;

        try
        {
            // Subscribed or Throttled leads to an unsubscribe request, and Unsubscribed leads to a
            // subscribe request. Any other state sends nothing.
            if (SubscriptionState == MonitorState.Subscribed || SubscriptionState == MonitorState.Throttled)
            {
                await Util.IpcClients.InvokeAsync<Ipc.Protos.DataBreach.DataBreach.DataBreachClient>(async dataBreachClient =>
                {
                    var unSubResponse = await dataBreachClient.UnsubscribeEmailAsync(new UnsubscribeEmailRequest
                    {
                        Email = ScanningViewModel.ScannedEmail
                    });

                    // The returned state is applied through the application dispatcher, because
                    // SubscriptionState raises property-change notifications that the bound UI
                    // reads.
                    Utilizr.WPF.Extension.DispatcherEx.SafeInvoke(System.Windows.Application.Current.Dispatcher, () =>
                    {
                        SubscriptionState = unSubResponse.State;
                        RefreshSubscribeBanner();
                    });
                });
            }
            else if (SubscriptionState == MonitorState.Unsubscribed)
            {
                // Sends the newest timestamp among the result items, or 0 when
                // BreachCollectionView is null. For example, items stamped 100 and 250 send 250.
                long mostRecentBreachUtc = ResultsViewModel.BreachCollectionView?
                                                .OfType<IDataBreachResultItem>()
                                                .Max(p => p.Timestamp) ?? 0;

                await Util.IpcClients.InvokeAsync<Ipc.Protos.DataBreach.DataBreach.DataBreachClient>(async dataBreachClient =>
                {
                    var subResponse = await dataBreachClient.SubscribeEmailAsync(new SubscribeEmailRequest
                    {
                        Email = ScanningViewModel.ScannedEmail,
                        MostRecentBreachTimestampUtc = mostRecentBreachUtc
                    });

                    Utilizr.WPF.Extension.DispatcherEx.SafeInvoke(System.Windows.Application.Current.Dispatcher, () =>
                    {
                        SubscriptionState = subResponse.State;
                        RefreshSubscribeBanner();
                    });

                });
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
            success = false;
        }
        finally
        {
            IsSubscribeToggleEnabled = true;
        }


        return success;
    }
}
