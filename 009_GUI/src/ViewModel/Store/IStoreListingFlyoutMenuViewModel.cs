/*
 * Store listing that supplies a view-entry flyout item, plus suite inclusion, a show flag and a
 * priority index.
 */
using GUI.ViewModel.Navigation;

namespace GUI.ViewModel.Store;

public interface IStoreListingFlyoutMenuViewModel : INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    bool IncludedInUsersSuite { get; }

    bool CanShow { get; }

    int PriorityIndex { get; }
}
