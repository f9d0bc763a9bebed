/*
 * Drives a paywall window that asks the user to re-enable auto-renewal at a discounted price. It
 * moves through the AutoRenewalUiState values: Agree, Enabling and two failure states. Every text,
 * pill and flag the view binds is computed from UiState, the disclaimer checkbox and the renewal
 * quote passed in, and each setter raises change notifications for the properties that depend on
 * it. The Reenable command sends the stored hash and the agreed-terms record over IPC. A rejected
 * hash is saved, and the user is offered a retry that first refreshes the quote. The locale
 * subscription made in the constructor is removed when the window starts closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using HelperClient;

using GUI.Controls;
using GUI.Requests;
using GUI.Shapes;
using GUI.Util;
using GUI.Windows;

using Ipc.Protos.SSApp;

using DorveNia.Api.Requests;

using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel.Windows;

public class AutoRenewalEnablePaywallViewModel : ParentViewModel
{
  #region props and fields

  /// <summary>
  /// Agree waits for consent and Enabling covers the IPC call. The two failure states show the
  /// error view. FailureInvalidHash means the server replied with a newer hash, so the next button
  /// press refreshes the quote instead of enabling.
  /// </summary>
  public enum AutoRenewalUiState {
    Agree,
    Enabling,
    FailureGeneric,
    FailureInvalidHash
  }

  private readonly AutoRenewEnablePaywallWindow _window;
  private readonly MainWindowViewModel _mainWindowViewModel;
  private readonly AgreedTerms _agreedTerms;
  /// <summary>
  /// Not readonly, because it is replaced with freshly fetched renewal info when retrying after
  /// FailureInvalidHash.
  /// </summary>
  private AutoRenewalHashResponseDto _renewalInfo;

  public PillType Pill 
  {
    get
    {
      PillType pill;
      // Both failure states share the failure pill, while Agree and Enabling keep the re-enable
      // pill.
      if (UiState is AutoRenewalUiState.FailureGeneric or AutoRenewalUiState.FailureInvalidHash)
      {
        pill = PillType.ProcessFailed;
      }
      else
      {
        pill = PillType.ReenableAutoRenew;
      }

      return pill;
    }
  }

  public ITranslatable TitleText
  {
    get
    {
      ITranslatable title;
      if (UiState is AutoRenewalUiState.FailureGeneric or AutoRenewalUiState.FailureInvalidHash)
      {
        title = L._I(12927, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
      }
      else
      {
        title = L._I(15421, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
      }

      return title;
    }
  }

  public ITranslatable MessageText
  {
    get
    {
      ITranslatable message;
      switch (UiState)
      {
        case AutoRenewalUiState.FailureGeneric:
          message = L._I(21915);
          break;
        case AutoRenewalUiState.FailureInvalidHash:
          message = L._I(29144);
          break;
        // The default branch also serves Enabling. The discount percentage is divided by 100
        // before formatting, so a value of 20 becomes 0.2.
        default: // AutoRenewalUiState.Agree
          message = L._I(33157, () => L.Args(ServiceState.Account.DiscountPercentage / 100d));
          break;
      }

      return message;
    }
  }

  /// <summary>
  /// Markup version of the disclaimer, with bold tags and, when the checkbox is shown, the prompt
  /// to tick it. Reading it also sets IsDisclaimerChecked for non-USA accounts (see
  /// GenerateDisclaimerText).
  /// </summary>
  public string DisclaimerText => GenerateDisclaimerText(false);
  public string NormalPrice => _renewalInfo.Rate.ToCurrencyString(_renewalInfo.CurrencyCode, 0);
  public string DiscountPrice => _renewalInfo.Amount.ToCurrencyString(_renewalInfo.CurrencyCode, 0);

  private bool _isDisclaimerChecked;
  public bool IsDisclaimerChecked
  {
    get => _isDisclaimerChecked;
    set
    {
      if (_isDisclaimerChecked == value)
      {
        return;
      }

      _isDisclaimerChecked = value;
      OnPropertyChanged(nameof(IsDisclaimerChecked));
      // The enroll button and the highlight both depend on this flag, so they are re-notified with
      // it.
      OnPropertyChanged(nameof(AgreeEnrollButtonEnabled));
      OnPropertyChanged(nameof(HighlightDisclaimer));
    }
  }

  private bool _agreeEnrollButtonHasMouseDown;
  public bool AgreeEnrollButtonHasMouseDown
  {
    get => _agreeEnrollButtonHasMouseDown;
    set
    {
      if (_agreeEnrollButtonHasMouseDown == value)
      {
        return;
      }

      _agreeEnrollButtonHasMouseDown = value;
      OnPropertyChanged(nameof(IsDisclaimerChecked));
      OnPropertyChanged(nameof(HighlightDisclaimer));
    }
  }
  
  /// <summary>
  /// True only while the enroll button is held down with the disclaimer unticked, so the missing
  /// consent can be drawn attention to.
  /// </summary>
  public bool HighlightDisclaimer => !IsDisclaimerChecked && AgreeEnrollButtonHasMouseDown;
  /// <summary>
  /// Requires consent, and stays false while a request is in flight so the same enable cannot be
  /// submitted twice.
  /// </summary>
  public bool AgreeEnrollButtonEnabled => IsDisclaimerChecked && !IsAttemptingToEnable;

  private readonly ITranslatable _agreeButtonText = L._I(34880);

  public ITranslatable ReenableButtonText
  {
    get
    {
      ITranslatable agreeEnrollButtonText;
      switch(UiState)
      {
        case AutoRenewalUiState.FailureGeneric:
          agreeEnrollButtonText = L._I(21328);
          break;
        case AutoRenewalUiState.FailureInvalidHash:
          agreeEnrollButtonText = L._I(28116);
          break;
        case AutoRenewalUiState.Enabling:
          agreeEnrollButtonText = L._I(32893);
          break;
        default: // AutoRenewalUiState.Agree
          // Agree uses the cached translatable, because the same text is quoted inside the non-USA
          // disclaimer.
          agreeEnrollButtonText = _agreeButtonText;
          break;
      }

      return agreeEnrollButtonText;
    }
  }

  /// <summary>
  /// Only USA accounts get a tickable checkbox. Other accounts are treated as consenting when the
  /// disclaimer is generated.
  /// </summary>
  private bool _includeCheckBox = MenuHelper.IsUsaAccount;
  public bool IncludeCheckBox
  {
    get => _includeCheckBox;
    set
    {
      if(_includeCheckBox == value)
      {
        return;
      }

      _includeCheckBox = value;
      OnPropertyChanged(nameof(DisclaimerText));
      OnPropertyChanged(nameof(MessageText));
    }
  }
  public ITranslatable SupportButtonText { get; } = L._I(4622);
  public ITranslatable SupportLabelText { get; } = L._I(4975);

  private AutoRenewalUiState _uiState;
  public AutoRenewalUiState UiState
  {
    get => _uiState;
    set
    {
      if (_uiState == value)
      {
        return;
      }

      _uiState = value;
      OnPropertyChanged(nameof(AgreeEnrollButtonEnabled));
      OnPropertyChanged(nameof(Pill));
      OnPropertyChanged(nameof(TitleText));
      OnPropertyChanged(nameof(IncludeCheckBox));
      OnPropertyChanged(nameof(IsDisclaimerChecked));
      OnPropertyChanged(nameof(IsShowingErrorView));
      OnPropertyChanged(nameof(IsAttemptingToEnable));
      OnPropertyChanged(nameof(MessageText));
    }
  }

  /// <summary>
  /// True for the two failure states only.
  /// </summary>
  public bool IsShowingErrorView => UiState is not AutoRenewalUiState.Agree and not AutoRenewalUiState.Enabling;
  public bool IsAttemptingToEnable => UiState is AutoRenewalUiState.Enabling;
  #endregion

  #region commands

  public ICommand ToggleDisclaimerTextAgreedCommand { get; }

  public ICommand ReenableCommand { get; }

  public ICommand SupportCommand { get; }
  #endregion

  public AutoRenewalEnablePaywallViewModel(
    MainWindowViewModel mainWindowViewModel,
    AutoRenewEnablePaywallWindow window,
    AutoRenewalHashResponseDto renewalInfo)
  {
    _mainWindowViewModel = mainWindowViewModel;
    _window = window;
    // Paired with Window_Closing, which unhooks this handler and the locale handler.
    _window.Closing += Window_Closing;
    _renewalInfo = renewalInfo;
    // The agreed-terms record stores the plain-text disclaimer, with no markup and no tick prompt,
    // under the enable-window agreement key. For non-USA accounts this call already sets
    // IsDisclaimerChecked to true.
    _agreedTerms = AgreedTerms.CreateWinStandardTerms(AutoRenewal.AgreementKeys.AutoRenewalEnableWindow, GenerateDisclaimerText(true));

    ToggleDisclaimerTextAgreedCommand = new RelayCommand(obj =>
    {
      // Consent cannot change while enabling is in progress.
      if (IsAttemptingToEnable)
      {
        return;
      }

      if (IncludeCheckBox)
      {
        IsDisclaimerChecked = !IsDisclaimerChecked;
      }

      // Records the checkbox state even when no checkbox is shown; in that case the current value
      // is recorded unchanged.
      _agreedTerms.SetCheckTimestamp(IsDisclaimerChecked);
    });

    ReenableCommand = new RelayCommand(obj => Reenable(obj));

    SupportCommand = new RelayCommand(OpenSupport);

    L.LocaleChanged += InvalidateText;

    // Sends an internal UI error metric when a non-empty currency symbol arrives with the expected
    // currency code but not the expected symbol. The received symbol is included in the metric.
    if (!string.IsNullOrEmpty(_renewalInfo.CurrencySymbol)
        && _renewalInfo.CurrencySymbol != "EXPECTED_CURRENCY_SYMBOL"
        && _renewalInfo.CurrencyCode == "EXPECTED_CURRENCY_CODE")
    {
      var props = new Dictionary<string, object> { { "currency_symbol", _renewalInfo.CurrencySymbol } };
      metric_geezer.MetricGeezer.Send(p =>
        p.OnInternalUiError("auto_renewal_enable_paywall", "unexpected_currency_symbol", props));
    }

    EscapeKeyBehaviour.SetEnableEscapeKey(_window, true);
    // Escape is ignored during the enable request, so the window cannot close mid-call.
    EscapeKeyBehaviour.SetEscapeKeyAction(_window, _ =>
    {
      if (IsAttemptingToEnable)
      {
        return;
      }

      _window.Close();
    });
  }

  /// <summary>
  /// Re-raises the state-driven texts, plus the disclaimer and support text, which
  /// InvalidateProperties does not cover.
  /// </summary>
  private void InvalidateText(object sender, EventArgs e)
  {
    InvalidateProperties();
    OnPropertyChanged(nameof(DisclaimerText),
      nameof(SupportButtonText));
  }

  /// <summary>
  /// Builds the disclaimer from the renewal quote. With isHumanReadableNotInlines true, the bold
  /// tags and the tick prompt become empty strings; this gives the text stored in the agreed terms.
  /// With false, the result carries bold tags for inline formatting. USA accounts choose between
  /// two templates depending on whether Term equals 1. Other accounts use a third template that
  /// also names the button, payment method and term text. Requires _renewalInfo.Date to have a
  /// value.
  /// </summary>
  private string GenerateDisclaimerText(bool isHumanReadableNotInlines)
  {
    var pleaseCheckInline = isHumanReadableNotInlines || !IncludeCheckBox
      ? string.Empty
      : L._(19395);
    var beginningEmboldenInline = isHumanReadableNotInlines ? string.Empty : "<b>";
    var endEmboldenInline = isHumanReadableNotInlines ? string.Empty : "</b>";
    if(MenuHelper.IsUsaAccount)
    {
      return _renewalInfo.Term == 1
        ? L._(7702, pleaseCheckInline, beginningEmboldenInline, ServiceState.Account.ChildDomainDisplayName, DiscountPrice, _renewalInfo.Date.Value.ToString("d", L.CurrentLanguageCulture), NormalPrice, endEmboldenInline)
        : L._(7124, pleaseCheckInline, beginningEmboldenInline, ServiceState.Account.ChildDomainDisplayName, DiscountPrice, _renewalInfo.Date.Value.ToString("d", L.CurrentLanguageCulture), NormalPrice, endEmboldenInline);
    }

    // Side effect: non-USA accounts have no checkbox, so consent is set here, which enables the
    // enroll button.
    IsDisclaimerChecked = true;
    return L._(7508, pleaseCheckInline, beginningEmboldenInline, _agreeButtonText.Translation, DiscountPrice, _renewalInfo.Date.Value.ToString("d", L.CurrentLanguageCulture), _renewalInfo.PaymentMethod, _renewalInfo.TermText.Translation, NormalPrice, endEmboldenInline);
  }

  /// <summary>
  /// Unsubscribes both handlers as soon as closing starts, so locale changes stop reaching this
  /// view model.
  /// </summary>
  private void Window_Closing(object sender, CancelEventArgs e)
  {
    _window.Closing -= Window_Closing;
    L.LocaleChanged -= InvalidateText;
  }

  /// <summary>
  /// Handles the main button. After FailureInvalidHash it only refreshes the quote and returns to
  /// Agree, or to FailureGeneric if the refreshed info is invalid; the user must press again to
  /// enable. Otherwise it switches to Enabling and awaits the IPC call. It then closes on success
  /// and moves to FailureInvalidHash when the reply carries a different non-empty hash. Any other
  /// failure, or an exception, leads to FailureGeneric.
  /// </summary>
  private async Task Reenable(object parameter)
  {
    if (UiState == AutoRenewalUiState.FailureInvalidHash)
    {
      var updatedRenewalInfo = ServiceState.Account.GetAutoRenewalInfoWithOtherBrandChecks();
      if (updatedRenewalInfo?.HasValidData() != true)
      {
        Log.Info(LogCat, "Updated auto renewal info is not valid");
        UiState = AutoRenewalUiState.FailureGeneric;
      }
      else
      {
        _renewalInfo = updatedRenewalInfo;
        UiState = AutoRenewalUiState.Agree;
      }

      // Re-raises the state- and quote-dependent texts, since both UiState and _renewalInfo may
      // have changed.
      InvalidateProperties();
      return;
    }

    // Set before the call so the button disables and the checkbox and Escape are locked.
    UiState = AutoRenewalUiState.Enabling;

    try
    {
        var response = await IpcClients.InvokeAsync<SSApp.SSAppClient, EnableAutoRenewalResponse>(async ssApp =>
      {
        // Called inside the IPC callback, immediately before the request is built.
        _agreedTerms.SetDeltas();
        return await ssApp.EnableAutoRenewalAsync(new EnableAutoRenewalRequest
        {
          Hash = _renewalInfo.SourceHash,
          AgreedTerms = _agreedTerms
        });
      });

      // if we got a new hash in the response (regardless of success)
      // set it so next attempt will actually work
      if(!response.Success
         && !string.IsNullOrEmpty(response.UpdatedHash)
         && !response.UpdatedHash.Equals(_renewalInfo.SourceHash))
      {
        Log.Info(LogCat, "Auto renewal hash was updated");
        // Stores the new hash on the account before the invalid-hash state is shown.
        ServiceState.Account.AutoRenewalHash = response.UpdatedHash;

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
          UiState = AutoRenewalUiState.FailureInvalidHash;
          InvalidateProperties();
        });
      }
      else if(response.Success)
      {
        Log.Info(LogCat, "Auto renewal enabled");

        Application.Current.Dispatcher.SafeInvoke(() =>
        {
          // Clears the disabled timestamp and turns protection on for the account, then closes the
          // window.
          ServiceState.Account.AutoRenewalDisabledTimestamp = 0;
          _mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel.StatusViewModel.EnableProtectionForAccount();
          _window.Close();
        });
      }
      else
      {
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
          UiState = AutoRenewalUiState.FailureGeneric;
          InvalidateProperties();
        });
      }
    }
    catch (Exception e)
    {
      Log.Exception(LogCat, e, "Failed to enable auto renewal");
      Application.Current.Dispatcher.SafeInvoke(() =>
      {
        UiState = AutoRenewalUiState.FailureGeneric;
        InvalidateProperties();
      });
    }
  }

  private void OpenSupport(object parameter)
  {
    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(
      true,
      SS_URL.CONTACT_SUPPORT,
      "auto-renew-form-screen",
      "link-contact-support"), origin: SS_URL_ORIGIN.ENABLE_AUTO_RENEWAL);
  }

  /// <summary>
  /// Re-raises the properties that depend on UiState. DisclaimerText and the two prices are not in
  /// this list.
  /// </summary>
  private void InvalidateProperties()
  {
    OnPropertyChanged(
      nameof(Pill),
      nameof(TitleText),
      nameof(MessageText),
      nameof(IncludeCheckBox),
      nameof(IsDisclaimerChecked),
      nameof(IsShowingErrorView));
  }
}
