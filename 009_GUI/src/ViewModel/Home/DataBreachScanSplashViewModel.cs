/*
 * Backs the data breach scan start screen: it holds the localised texts, the typed email and the
 * list of monitored emails, and turns check requests into a scan on the parent
 * DataBreachViewModel. A typed address must pass the email validator. A monitored address skips
 * validation and first fires an IPC request asking the app service to trigger a verify-link email
 * notification. Either path switches the parent to its scanning view, starts the scan and sends a
 * metric tagged with where the address came from. The link commands open the privacy policy, terms
 * and alert management pages, tagged with the flyout's analytics view name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GUI.Util;
using GUI.ViewModel.Account;
using Ipc.Protos.DataBreach;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using Utilizr.WPF.Validation;

namespace GUI.ViewModel.Home;

public class DataBreachScanSplashViewModel : ParentViewModel
{
    public ITranslatable HeaderText { get; } = L._I("Data breach scan");

    public string DisclaimerText => L._(
        "Scan if a website data breach has exposed your email to potential hackers.\n\n" +
        "We safely send data to {0} to make sure it is protected. We then use {1} to instantly check against millions of data breach records.\n\n" +
        "Your email address will not be added to any lists. It can be removed from the system at any time by request via {2} or in the Settings section of your account within {3}. By using {3} you agree to these {4}.",
        HapiConstants.VENDOR_NAME(),
        HapiConstants.BREACH_SCAN_ENGINE_NAME(),
        HapiConstants.FREE_EMAIL_SERVICE_NAME(),
        LImmutable.CC.TELVODOR_APP_NAME,
        LImmutable.CC.PRIVACY_POLICY
    );

    public ITranslatable Message1Text { get; } = L._I(
        "It is free to check your email with"
    );

    public ITranslatable Message2Text { get; } = L._I(
        "Unsure if your email was in a breach? Check by entering your email with the privacy security measures below."
    );

    public ITranslatable ButtonCheckText { get; } = L._I("Check");

    private string _email;
    public string Email
    {
        get => _email;
        set
        {
            // This is an ordinal comparison, so only an actual text change raises PropertyChanged.
            if (string.Equals(_email, value))
                return;

            _email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    public Validater EmailValidater { get; }

    public ITranslatable EmailWatermarkText { get; } = L._I("Enter your email");

    public ITranslatable MonitoringHeaderText { get; } = L._I(
        "The following emails are monitoring for breaches:"
    );

    public ITranslatable ManageEmailButtonText { get; } = L._I("To manage your email alerts, please visit the website.");

    private List<DataBreachSubscribedEmail>? _monitoredEmails;
    public List<DataBreachSubscribedEmail>? MonitoredEmails
    {
        get => _monitoredEmails;
        set
        {
            // For lists, Equals compares references. UpdateMonitoredEmails always assigns a new
            // list from ToList, so every update notifies even when the contents are the same.
            if (Equals(_monitoredEmails, value))
                return;

            _monitoredEmails = value;
            OnPropertyChanged(nameof(MonitoredEmails));
            // The two derived flags are computed from MonitoredEmails, so they are re-raised with
            // it to keep their bindings current.
            OnPropertyChanged(nameof(ShowingMonitoredEmails));
            OnPropertyChanged(nameof(IsMoreThanOneEmail));
        }
    }

    /// <summary>
    /// Gives false for both a null list and an empty list.
    /// </summary>
    public bool ShowingMonitoredEmails => MonitoredEmails?.Any() == true;

    /// <summary>
    /// With a null list the lifted comparison is null &gt; 1, which is false. A list with 2 entries
    /// gives true.
    /// </summary>
    public bool IsMoreThanOneEmail => MonitoredEmails?.Count() > 1;

    public ICommand CheckNowCommand { get; }

    public ICommand CheckNowSubscribedCommand { get; }

    public ICommand PrivacyPolicyCommand { get; }

    public ICommand TermsOfUseCommand { get; }

    public ICommand ManageEmailAlertsCommand { get; }

    private readonly DataBreachViewModel _breachScanViewModel;

    public DataBreachScanSplashViewModel(DataBreachViewModel breachScanViewModel)
    {
        _breachScanViewModel = breachScanViewModel;

        CheckNowCommand = new RelayCommand(DoCheckNow);
        CheckNowSubscribedCommand = new RelayCommand(DoCheckNowSubscribed);
        PrivacyPolicyCommand = new RelayCommand(DoPrivacyPolicy);
        TermsOfUseCommand = new RelayCommand(DoTermsOfUse);
        ManageEmailAlertsCommand = new RelayCommand(DoManageAlerts);

        // The lambda trims the input and passes null through unchanged.
        EmailValidater =
            Validater.CreateEmailValidater(input => input?.Trim());

        // DisclaimerText is rebuilt on every get, so re-raising these names makes bindings read
        // every text again in the new locale.
        L.LocaleChanged += delegate
        {
            OnPropertyChanged(
                nameof(HeaderText),
                nameof(Message1Text),
                nameof(Message2Text),
                nameof(ButtonCheckText),
                nameof(EmailWatermarkText),
                nameof(MonitoringHeaderText),
                nameof(DisclaimerText),
                nameof(ManageEmailButtonText)
            );
        };
    }

    public void UpdateMonitoredEmails()
    {
        // Runs on the application dispatcher at Normal priority, so the bound list is replaced on
        // the UI thread.
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            // A null account list becomes an empty list, so MonitoredEmails is never null after an
            // update.
            MonitoredEmails = ServiceState.Account.DataBreachSubscribedEmails?.ToList() ?? new List<DataBreachSubscribedEmail>();

            MonitoredEmails.ForEach(email =>
            {
                // Refreshes each entry's locale-dependent text so the list matches the current
                // language.
                email.InvalidateLocale();
            });
        }, DispatcherPriority.Normal);
    }

    public void ValidateAndCheck(string? email)
    {
        // An invalid address stops here, and no scan or metric happens.
        if (!EmailValidater.Validate(email).IsValid)
            return;

        // The null-forgiving operator relies on a valid result meaning the email is not null.
        CheckEmail(email!, false);
    }

    public void DoCheckNow(object? parameter = null)
    {
        ValidateAndCheck(Email);
    }

    private void DoCheckNowSubscribed(object? parameter = null)
    {
        // Only a monitored-email entry passed as the command parameter is acted on; any other
        // parameter is ignored.
        if (parameter is not DataBreachSubscribedEmail subscribedEmail)
            return;

        // The IPC call is not awaited, so the scan below starts without waiting for the
        // notification request.
        IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
        {
            await ssAppClient.TriggerVerifyLinkEmailNotificationAsync(new Google.Protobuf.WellKnownTypes.Empty());
        });
        
        CheckEmail(subscribedEmail.Email, true);
    }

    private void CheckEmail(string email, bool isViaMonitorList)
    {
        // The view switches to scanning before the scan starts.
        _breachScanViewModel.UpdateView(BreachUiView.Scanning);
        _breachScanViewModel.StartScan(email);

        // Sends MONITOR for entries picked from the list and INPUT for typed addresses.
        string source = isViaMonitorList ? HapiConstants.DataBreachScanSource.MONITOR : HapiConstants.DataBreachScanSource.INPUT;
        metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(
            feature_type: HapiConstants.DATA_BEACH_SCAN_BREACH_AREA,
            action: HapiConstants.DataBreachScanAction.ACTIONS,
            feature_name: HapiConstants.DataBreachScanAction.OBJECT_ID,
            source: source));
    }

    private void DoPrivacyPolicy(object? parameter = null)
    {
        WebLinks.GoToWebsite(
            new WebAnalyticsInfo(
                userInitiated: true,
            SS_URL.PRIVACY_POLICY,
                _breachScanViewModel.FlyoutViewModel.NavigationBarMenuItem.AnalyticsViewName
            ),
            SS_URL_ORIGIN.DATA_BREACH_START_SCAN_VIEW
        );
    }

    private void DoTermsOfUse(object? parameter = null)
    {
        WebLinks.GoToWebsite(
            new WebAnalyticsInfo(
                userInitiated: true,
                SS_URL.TERMS,
                _breachScanViewModel.FlyoutViewModel.NavigationBarMenuItem.AnalyticsViewName
            ),
            SS_URL_ORIGIN.DATA_BREACH_START_SCAN_VIEW
        );
    }

    /// <summary>
    /// This uses the login-to-website call, not the plain GoToWebsite used by the privacy and terms
    /// links.
    /// </summary>
    private void DoManageAlerts(object? parameter = null)
    {
        WebLinks.LoginToWebsiteAsync(
            new WebAnalyticsInfo(
                userInitiated: true,
                SS_URL.DATA_BREACH_MANAGE_EMAIL_ALERTS,
                _breachScanViewModel.FlyoutViewModel.NavigationBarMenuItem.AnalyticsViewName
            ),
            SS_URL_ORIGIN.DATA_BREACH_START_SCAN_VIEW
        );
    }
}
