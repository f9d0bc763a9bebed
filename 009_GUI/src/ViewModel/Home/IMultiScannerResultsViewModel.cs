/*
 * Base for per-scanner results: an overview item and a locale refresh.
 */
using Ipc.Protos;

namespace GUI.ViewModel.Home;

public interface IMultiScannerResultsViewModel
{
    IMultiScannerOverviewItem OverviewItem { get; }

    void InvalidateLocale();
}
