/*
 * Results page for one scanner in a multi-scanner run, where findings can be resolved.
 * ReturnToOverviewList and GoToNextScannerResults pass the view model itself, so a host subscribed
 * to many pages knows which one is asking to move. Besides header, button and upsell banner
 * bindings, it tracks removal through the settable IsRemoving and HasFinishedRemoving and the
 * read-only combined flags.
 */
using System.Windows.Input;
using GUI.Model;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public interface IMultiScannerActionableResultsViewModel : IMultiScannerResultsViewModel, IRestrictedViewModel
{
    /// <summary>
    /// Declared inside the interface, so outside code names it
    /// IMultiScannerActionableResultsViewModel.MultiScannerStateChangeDelegate.
    /// </summary>
    delegate void MultiScannerStateChangeDelegate(IMultiScannerActionableResultsViewModel vm);

    event MultiScannerStateChangeDelegate ReturnToOverviewList;
    event MultiScannerStateChangeDelegate GoToNextScannerResults;

    ITranslatable HeaderText { get; }

    ITranslatable MessageText { get; }

    bool ShowingReturnButton { get; set; }

    ITranslatable ResolveButtonText { get; }

    ICommand ResolveButtonCommand { get; }

    ITranslatable NextText { get; set; }

    ITranslatable NextTextSource { get; }

    ICommand NextCommand { get; }

    ITranslatable BackText { get; }

    ICommand ReturnButtonCommand { get; }

    double CleanProgress { get; }

    ITranslatable CompletedProgressText { get; }
    ITranslatable CompletedProgressUpsellText { get; }
    ITranslatable UpsellBannerPromptTitle { get; }

    ITranslatable UpsellBannerPromptMessage { get; }

    ITranslatable UpsellBannerButtonText { get; }

    ITranslatable UpsellBannerNextText { get; }

    string UpsellBannerIcon { get; }
    ICommand UpsellBannerCommand { get; }

    bool ShowUpsellWindow();

    LazyUI ResultsUi { get; }

    bool IsRemoving { get; set; }

    bool HasFinishedRemoving { get; set; }

    bool HasFinishedRemovingOrNoResults { get; }

    bool IsRemovingOrRemovedFinished { get; }

    string AnalyticsUniqueName { get; }
    bool WasUpsellWindowActioned { get; }
}
