/*
 * Presents an antivirus engine install failure as a dialog view model. The QualeRaInstallError
 * given at construction, together with the repair-mode and cached-setup flags, selects every
 * localized title, message and button caption through switch expressions that are evaluated on
 * each read. The primary command hands this instance to the caller's retry action. The secondary
 * command opens either a knowledge-base article or the contact-support page and sends a behaviour
 * metric. The buttons are built lazily as SdkErrorStandardButtons bound to this instance, and
 * InitText raises notifications so that bindings re-read the computed texts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ipc.Protos.Antivirus;
using metric_geezer;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Brand;
using GUI.Controls;
using GUI.Shapes;
using GUI.Util;
using HelperClient;

namespace GUI.ViewModel;

public class AvEngineErrorViewModel : ParentViewModel, IAvEngineErrorViewModel
{
    /// <summary>
    /// True when the dialog is shown from repair mode. It switches the self-protection title and
    /// several messages to their repair-mode variants.
    /// </summary>
    private readonly bool _isViaRepairMode;
    /// <summary>
    /// Affects only the message text. For ExternalSelfProtection and Other it overrides repair mode
    /// back to the standard wording, and for ExtractionCancelled it selects the engine-fail-now
    /// text instead of the new-extraction text.
    /// </summary>
    private readonly bool _isCachedInitialSetupError;

    /// <summary>
    /// This value is fixed for the life of the instance, so every derived text and flag below stays
    /// the same for one view model.
    /// </summary>
    public QualeRaInstallError CurrentError
    {
        get;
    }

    /// <summary>
    /// Only the two ConflictingAv values have an article. Every other error yields null, which
    /// hides the help button and makes the secondary command fall back to the contact-support page.
    /// </summary>
    public SS_URL? KnowledgeBaseHelpLink => CurrentError switch
    {
        QualeRaInstallError.ConflictingAvDalrotia or QualeRaInstallError.ConflictingAvUnknown => SS_URL.KB_EPP_SDK_CONFLICTING_ANTIVIRUS,
        _ => null
    };

    /// <summary>
    /// These three errors switch the primary button caption from Retry to Restart, and that caption
    /// is also quoted in some messages.
    /// </summary>
    public bool IsRestartError => CurrentError is QualeRaInstallError.ExternalSelfProtection or QualeRaInstallError.FailureAndRebootNeeded or QualeRaInstallError.SuccessButRebootNeeded;

    /// <summary>
    /// ExternalSelfProtection is the only title that depends on repair mode. ExtractionCancelled
    /// and any value not listed share the engine-fail title.
    /// </summary>
    public ITranslatable TitleText => CurrentError switch
    {
        QualeRaInstallError.ExternalSelfProtection => _isViaRepairMode
                                                       ? L._I(Translation.Base.Errors_AntiVirusStillRunResetSelfProtection, () => L.Args(SwishTextShape.DefaultSwitchCharacter))
                                                       : L._I(Translation.Base.Errors_AntiVirusStillRun),
        QualeRaInstallError.FailureAndRebootNeeded => L._I(Translation.Base.Errors_AntiVirusStillRun),
        QualeRaInstallError.ExtractionCancelled => L._I(Translation.Base.Errors_AntiVirusEngineFail),
        QualeRaInstallError.SuccessButRebootNeeded => L._I(Translation.Base.Errors_AntiVirusInstallPendingReboot),
        QualeRaInstallError.Other => L._I(Translation.Base.Errors_AntiVirusGenericError),
        QualeRaInstallError.ConflictingAvDalrotia or QualeRaInstallError.ConflictingAvUnknown => L._I(Translation.Base.Errors_AntivirusSdkConflictAntivirus),
        _ => L._I(Translation.Base.Errors_AntiVirusEngineFail)
    };

    /// <summary>
    /// Several messages embed PrimaryButtonText's translation so that the wording names the actual
    /// button. For example, FailureAndRebootNeeded is a restart error, so its message is formatted
    /// with the Restart caption. ExtractionCancelled shows the new-extraction text only when both
    /// flags are false.
    /// </summary>
    public ITranslatable MessageText => CurrentError switch
    {
        QualeRaInstallError.ExternalSelfProtection => _isViaRepairMode && !_isCachedInitialSetupError
                                                       ? L._I(Translation.Base.Errors_RepairModeAntiVirusStillRunResetSelfProtection, () => L.Args(Loadable<Config>.Instance.BrandDisplayName))
                                                       : L._I(Translation.Base.Errors_AntiVirusStillRunResetSelfProtection, () => L.Args(Loadable<Config>.Instance.BrandDisplayName)),
        QualeRaInstallError.FailureAndRebootNeeded => L._I(Translation.Base.Errors_AntiVirusStillRunRetryAgain, () => L.Args(Loadable<Config>.Instance.BrandDisplayName, PrimaryButtonText.Translation)),
        QualeRaInstallError.SuccessButRebootNeeded => L._I(Translation.Base.Errors_AntiVirusInstallPendingRebootRetryAgain, () => L.Args(PrimaryButtonText.Translation)),
        QualeRaInstallError.ExtractionCancelled => !_isViaRepairMode && !_isCachedInitialSetupError
                                                    ? L._I(Translation.Base.Errors_AntiVirusNewExtractionCancelled)
                                                    : L._I(Translation.Base.Errors_AntiVirusEngineFailNow),
        QualeRaInstallError.Other => _isViaRepairMode && !_isCachedInitialSetupError
                                             ? L._I(Translation.Base.Errors_RepairModeAntiVirusInstallError, () => L.Args(Loadable<Config>.Instance.BrandDisplayName))
                                             : L._I(Translation.Base.Errors_AntiVirusInstallError, () => L.Args(Loadable<Config>.Instance.BrandDisplayName)),
        QualeRaInstallError.ConflictingAvDalrotia => L._I(Translation.Base.Errors_AntivirusSdkWindowsAvWarning, () => L.Args(Loadable<Config>.Instance.BrandDisplayName)),
        QualeRaInstallError.ConflictingAvUnknown => L._I(Translation.Base.Errors_AntivirusSdkThirdPartyWarning, () => L.Args(Loadable<Config>.Instance.BrandDisplayName)),
        _ => L._I(Translation.Base.Errors_AntiVirusEngineFailRetryAgain)
    };

    /// <summary>
    /// Recomputed on each read from the fixed CurrentError, so it never changes for one instance.
    /// </summary>
    public ITranslatable PrimaryButtonText => IsRestartError ? L._I(Translation.Base.PerformingTasks_Restart) : L._I(Translation.Base.PerformingTasks_Retry);

    /// <summary>
    /// This and the following settable properties keep their value in the compiler-generated
    /// backing field and raise a change notification only when the value actually differs. Icon
    /// strings are compared ordinally.
    /// </summary>
    public ITranslatable SecondaryButtonText
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(SecondaryButtonText));
        }
    } = L._I(Translation.Base.Article_BodyNotFoundNoMatches);

    public double ButtonIconWidth
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(ButtonIconWidth));
        }
    } = 24;

    public double ButtonIconHeight
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(ButtonIconHeight));
        }
    } = 18;

    public string ButtonIcon
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(ButtonIcon));
        }
    } = AppCSS.I4_IconRefresh;

    public double ButtonHelpInfoIconWidth
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(ButtonHelpInfoIconWidth));
        }
    } = 24;

    public double ButtonHelpInfoIconHeight
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(ButtonHelpInfoIconHeight));
        }
    } = 24;

    public string ButtonHelpInfoIcon
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(ButtonHelpInfoIcon));
        }
    } = AppCSS.I_InfoCircleOutline;

    /// <summary>
    /// Created on demand with this instance as DataContext, so the buttons bind to the commands,
    /// captions and icons defined here.
    /// </summary>
    public LazyUI ButtonsUI { get; }

    /// <summary>
    /// Tied to KnowledgeBaseHelpLink, so the button appears only for the ConflictingAv errors.
    /// </summary>
    public bool ShowHelpButton => KnowledgeBaseHelpLink != null;

    public ICommand PrimaryButtonClickCommand { get; }

    public ICommand SecondaryButtonClickCommand { get; }

    /// <summary>
    /// retryAction receives this instance when the primary button is pressed. The view model does
    /// not retry anything itself.
    /// </summary>
    public AvEngineErrorViewModel(QualeRaInstallError currentError, bool isViaRepairMode, bool isCachedInitialSetupError, Action<AvEngineErrorViewModel> retryAction)
    {
        CurrentError = currentError;
        _isViaRepairMode = isViaRepairMode;
        _isCachedInitialSetupError = isCachedInitialSetupError;

        PrimaryButtonClickCommand = new RelayCommand(_ => retryAction(this));

        SecondaryButtonClickCommand = new RelayCommand(_ =>
                                                       {
                                                           // When there is no article, the link falls back to
                                                           // the contact-support page.
                                                           var kbLink = KnowledgeBaseHelpLink ?? SS_URL.CONTACT_SUPPORT;
                                                           WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, kbLink, AppAnalytics.WHATS_GOING_ON_KEY, AppAnalytics.PLEASE_VISIT_KNOWLEDGE_BASE_LABEL));
                                                           // Records whether an article was opened: true for
                                                           // the ConflictingAv errors, and false when the
                                                           // support page was used instead.
                                                           Dictionary<string, object> props = new()
                                                                                              {
                                                                                                  { AppAnalyticsConstants.Props.OPENED_KNOWLEDGE_BASE, KnowledgeBaseHelpLink != null }
                                                                                              };

                                                           MetricGeezer.Send((EventFactory p) => p.OnBehaviourSupport(AppAnalyticsConstants.Trigger.EPP_INSTALL_ERROR_WHATS_GOING_ON, AppAnalyticsConstants.Usage.EPP_INSTALL_ERROR_WHATS_GOING_ON, props));
                                                       });

        ButtonsUI = new LazyUI(() => new SdkErrorStandardButtons { DataContext = this });
    }

    public void ErrorStillOccurring()
    {
    }

    public void InitText()
    {
        // The text properties hold no stored state, so raising these notifications is what makes
        // bound views evaluate them again.
        OnPropertyChanged(nameof(TitleText), nameof(MessageText), nameof(PrimaryButtonText), nameof(SecondaryButtonText));
    }
}
