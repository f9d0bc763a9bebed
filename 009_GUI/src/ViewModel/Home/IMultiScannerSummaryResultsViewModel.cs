/*
 * Summary results row that adds one action: its command, its button and completed texts, a
 * tooltip, and whether the action has completed.
 */
using System.Windows.Input;
using Utilizr.Globalisation;

namespace GUI.ViewModel.Home;

public interface IMultiScannerSummaryResultsViewModel : IMultiScannerResultsViewModel
{
    ICommand ActionCommand { get; }

    ITranslatable ActionButtonText { get; }

    ITranslatable ActionCompletedText { get; }

    ITranslatable ToolTipText { get; }

    bool ActionCompleted { get; }
}
