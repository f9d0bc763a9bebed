/*
 * Builds the navigation-bar flyout entry for the ad-block feature and owns the AdblockViewModel
 * behind it. The entry's LazyUI creates the Adblock view on demand with AdblockViewModel as its
 * data context. It calls BeforeUiShown when that UI is initialised and BeforeUiRemoved when it is
 * released.
 */
using System.Windows;
using GUI.Util;
using GUI.View.Home;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Home;

public class AdblockFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
    private AdblockViewModel _adblockViewModel;
    private readonly MainWindowViewModel _mainWindowViewModel;
    public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

    /// <summary>
    /// Created on first read rather than in the constructor, and given this flyout, so the splash
    /// and installed view models can reach NavigationBarMenuItem through their AdblockViewModel.
    /// </summary>
    public AdblockViewModel AdblockViewModel => _adblockViewModel ??= new AdblockViewModel(_mainWindowViewModel, this);

    public AdblockFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
        
        // The LazyUI lambdas read AdblockViewModel only when they run, so the view model is not
        // built until the view is first needed.
        NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(analyticsViewName: "Adblock", analyticsViewFeatureType: "Adblock", icon: "Block (Warning)", text: Loadable<Brand.Config>.Instance.AdblockBrandDisplayName.WrapAsTranslatable(),
                new LazyUI(() => new Adblock { DataContext = AdblockViewModel }, onUiInit: _ => AdblockViewModel.BeforeUiShown(), onUiRelease: () => AdblockViewModel.BeforeUiRemoved()));
    }
}
