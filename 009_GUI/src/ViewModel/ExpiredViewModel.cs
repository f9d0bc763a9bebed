/*
 * Drives the window shown when a subscription or evaluation is ending or has expired, with its
 * text chosen from the ExpiredWindowState. IsPaid and HasExpired derive from that state and select
 * the header, messages and button caption, while the remaining days are read from ServiceState on
 * every access. The button opens the renewal page for paid states or the upgrade page otherwise,
 * sets WasActioned and closes the window. Escape closes the window without setting that flag. The
 * constructor subscribes to the static locale event, so Dispose must be called to release the
 * instance.
 */
using System;
using System.Windows.Input;
using GUI.Shapes;
using GUI.Util;
using GUI.Windows;
using Brand;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using Utilizr.Util;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel;

public class ExpiredViewModel : ParentViewModel, IDisposable
{
    private ExpiredWindowState _viewState;
    private bool _wasActioned;
    private readonly ExpiredWindow _window;

    /// <summary>
    /// Every text and flag below is computed from this state on read, so a state change must
    /// re-raise all of them.
    /// </summary>
    public ExpiredWindowState ViewState
    {
        get => _viewState;
        set
        {
            if (_viewState == value)
            {
                return;
            }

            _viewState = value;
            OnPropertyChanged(nameof(ViewState));
            OnPropertyChanged(nameof(Message1));
            OnPropertyChanged(nameof(ButtonText));
            OnPropertyChanged(nameof(Header));
            OnPropertyChanged(nameof(Message2));
            OnPropertyChanged(nameof(IsPaid));
            OnPropertyChanged(nameof(HasExpired));
        }
    }

    /// <summary>
    /// Of the four states, the Paid ones count as paid and the Expired ones as expired, so the
    /// Ending states are never expired.
    /// </summary>
    public bool IsPaid => ViewState is ExpiredWindowState.PaidEnding or ExpiredWindowState.PaidExpired;

    public bool HasExpired => ViewState is ExpiredWindowState.PaidExpired or ExpiredWindowState.EvaluationExpired;

    public ITranslatable Header
    {
        get
        {
            if (HasExpired)
            {
                return L._I(Translation.Base.jbaAccountExpired_Expireddescription, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
            }

            // A missing day count is formatted as 0 and also used as 0 to choose between the
            // singular and plural text.
            int? days = ServiceState.Account.DaysUntilExpiry;

            return L._IP(Translation.Base.jbaAccountExpired_Expiringindays, Translation.Base.jbaAccountExpired_Expiringindays_Plural, () => days ?? 0, () => L.Args(SwishTextShape.DefaultSwitchCharacter, days ?? 0));
        }
    }

    public ITranslatable Message1
    {
        get
        {
            // Only the two Ending states show a day count. Any other state gets the expired
            // description.
            int? days = ServiceState.Account.DaysUntilExpiry;
            switch (ViewState)
            {
                case ExpiredWindowState.EvaluationEnding:
                    return L._IP(Translation.Base.jbaAccountExpired_EvaluationEnd1, Translation.Base.jbaAccountExpired_EvaluationEnd1_Plural, () => days ?? 0, () => L.Args(Loadable<Config>.Instance.BrandDisplayName, days ?? 0));
                case ExpiredWindowState.PaidEnding:
                    return L._IP(Translation.Base.jbaAccountExpired_EvaluationEnd1, Translation.Base.jbaAccountExpired_EvaluationEnd1_Plural, () => days ?? 0, () => L.Args(Loadable<Config>.Instance.BrandDisplayName, days ?? 0));
                default:
                    return L._I(Translation.Base.jbaAccountExpired_Expireddescription1);
            }
        }
    }

    public ITranslatable Message2
    {
        get
        {
            if (HasExpired)
            {
                return L._I(Translation.Base.jbaAccountExpired_Expireddescription2, () => L.Args(Loadable<Config>.Instance.BrandDisplayName));
            }

            return L._I(Translation.Base.jbaAccountExpired_Expiringdescription2);
        }
    }

    public ICommand ButtonCommand { get; }

    public ITranslatable ButtonText
    {
        get
        {
            // Accounts that have not yet expired are offered an upgrade, and expired ones a
            // renewal.
            if (!HasExpired)
            {
                return L._I(Translation.Base.jbaAccountExpired_UpgradeNow);
            }

            return L._I(Translation.Base.jbaAccountExpired_RenewSubscription);
        }
    }

    /// <summary>
    /// Becomes true only through the button command, so closing by Escape or any other way leaves
    /// it false and the caller can tell the two apart.
    /// </summary>
    public bool WasActioned
    {
        get => _wasActioned;
        private set
        {
            if (_wasActioned == value)
            {
                return;
            }

            _wasActioned = value;
            OnPropertyChanged(nameof(WasActioned));
        }
    }

    public ExpiredViewModel(ExpiredWindowState state, ExpiredWindow window)
    {
        _window = window;
        ViewState = state;
        ButtonCommand = new RelayCommand(Reactivate);
        // This handler is attached to a static event and is removed only in Dispose.
        L.LocaleChanged += InvalidateLocale;
        EscapeKeyBehaviour.SetEnableEscapeKey(_window, true);
        // Escape closes the window directly and bypasses Reactivate.
        EscapeKeyBehaviour.SetEscapeKeyAction(_window, _ => _window.Close());
    }

    private void InvalidateLocale(object? sender, EventArgs e)
    {
        OnPropertyChanged(nameof(Header), nameof(ButtonText), nameof(Message2), nameof(Message1));
    }

    /// <summary>
    /// The paid or evaluation split decides both the target page and the origin and action reported
    /// with the link.
    /// </summary>
    private void Reactivate(object? parameter = null)
    {
        WasActioned = true;
        if (IsPaid)
        {
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.RENEWAL, AppAnalytics.CLICKED_EXPIRED_RENEW_KEY, AppAnalytics.CLICKED_EXPIRED_RENEW_LABEL), SS_URL_ORIGIN.EXPIRED_WINDOW, SS_URL_ACTION.RENEWAL);
        }
        else
        {
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.UPGRADE, AppAnalytics.CLICKED_EXPIRED_UPGRADE_KEY, AppAnalytics.CLICKED_EXPIRED_UPGRADE_LABEL), SS_URL_ORIGIN.EVALUATION_ENDING_WINDOW, SS_URL_ACTION.NONE);
        }

        // The window closes as soon as the link request has been started, because
        // LoginToWebsiteAsync is not awaited.
        _window.Close();
    }

    public void Dispose()
    {
        L.LocaleChanged -= InvalidateLocale;
    }
}
