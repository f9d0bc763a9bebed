/*
 * Overview page across all scanners: a swish-coloured header and message, dismiss and resolve
 * buttons with visibility and enable flags, the per-scanner result view models, a settable
 * selection, and a command that opens one result.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GUI.Model;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public interface IMultiScannerOverviewViewModel
{
    ITranslatable HeaderText { get; }

    ITranslatable MessageText { get; }

    SwishTextColour SwishColour { get; }

    ITranslatable DismissButtonText { get; }

    ICommand DismissButtonCommand { get; }

    bool ShowingDismissButton { get; }

    ITranslatable ResolveButtonText { get; }

    ICommand ResolveButtonCommand { get; }

    bool IsResolveButtonEnabled { get; }

    List<IMultiScannerResultsViewModel> ResultViewModels { get; }

    IMultiScannerResultsViewModel SelectedResultViewModel { get; set; }

    ICommand ViewSpecificResultsCommand { get; }

    LazyUI ResultsUi { get; }
}
