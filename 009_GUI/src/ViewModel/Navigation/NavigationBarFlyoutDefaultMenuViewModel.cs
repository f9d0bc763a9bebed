/*
 * Backs the default navigation flyout: a translatable title, its item list, a lazily built
 * NavigationBarDefaultFlyoutMenu bound to this object, and the active item. Every change of
 * ActiveMenuItem raises a property change, then raises ActiveMenuItemChanged with the old and new
 * items, and remembers the new item if it is a view entry. SetActiveMenuItem uses that memory so
 * that choosing a web entry restores the last view entry instead, once one exists.
 */
using System.Collections.Generic;
using System.Linq;
using GUI.Controls;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation;

public class NavigationBarFlyoutDefaultMenuViewModel : ParentViewModel, INavigationBarFlyoutDefaultMenu, INavigationBarFlyoutMenu<INavigationBarFlyoutDefaultMenuItem>
{
	private IEnumerable<INavigationBarFlyoutDefaultMenuItem> _flyoutMenuItems;

	private INavigationBarFlyoutDefaultMenuItem _activeMenuItem;

	/// <summary>
	/// The most recent view entry assigned to ActiveMenuItem. It is null until one is assigned and
	/// is never a web entry or a group.
	/// </summary>
	private INavigationBarDefaultFlyoutMenuItemViewEntry? _lastActiveViewMenuItem;

	public event NavigationFlyoutMenuItemChangedDelegate? ActiveMenuItemChanged;

	public ITranslatable FlyoutMenuTitle { get; }

	public IEnumerable<INavigationBarFlyoutDefaultMenuItem> FlyoutMenuItems
	{
		get
		{
			return _flyoutMenuItems;
		}
		set
		{
			if (!object.Equals(_flyoutMenuItems, value))
			{
				_flyoutMenuItems = value;
				OnPropertyChanged("FlyoutMenuItems");
				// The padding flag is computed from the first item, so it is raised along with the
				// list.
				OnPropertyChanged("HasExtraFlyoutMenuTitlePadding");
			}
		}
	}

	public LazyUI FlyoutMenuUI { get; }

	public INavigationBarFlyoutDefaultMenuItem ActiveMenuItem
	{
		get
		{
			return _activeMenuItem;
		}
		set
		{
			if (!object.Equals(_activeMenuItem, value))
			{
				INavigationBarFlyoutDefaultMenuItem activeMenuItem = _activeMenuItem;
				_activeMenuItem = value;
				if (value is INavigationBarDefaultFlyoutMenuItemViewEntry navigationBarDefaultFlyoutMenuItemViewEntry)
				{
					_lastActiveViewMenuItem = navigationBarDefaultFlyoutMenuItemViewEntry;
				}
				OnPropertyChanged("ActiveMenuItem");
				// userInitiated is always true from this setter, including the first assignment
				// made by the constructor.
				OnActiveMenuItemChanged(userInitiated: true, activeMenuItem, value);
			}
		}
	}

	/// <summary>
	/// True for an empty list too, since FirstOrDefault then yields null, which is not a group.
	/// </summary>
	public bool HasExtraFlyoutMenuTitlePadding => FlyoutMenuItems.FirstOrDefault() is not INavigationBarDefaultFlyoutMenuItemGroup;

	public NavigationBarFlyoutDefaultMenuViewModel(ITranslatable flyoutMenuTitle, List<INavigationBarFlyoutDefaultMenuItem> flyoutMenuItems, INavigationBarFlyoutDefaultMenuItem activeMenuItem)
	{
		FlyoutMenuTitle = flyoutMenuTitle;
		FlyoutMenuItems = flyoutMenuItems;
		FlyoutMenuUI = new LazyUI(() => new NavigationBarDefaultFlyoutMenu
		{
			DataContext = this
		});
		ActiveMenuItem = activeMenuItem;
		L.LocaleChanged += delegate
		{
			OnPropertyChanged("FlyoutMenuTitle");
		};
	}

	public void BeforeFlyoutMenuChanging()
	{
	}

	public void SetActiveMenuItem(INavigationBarFlyoutMenuItem menuItem)
	{
		if (menuItem is INavigationBarFlyoutDefaultMenuItem navigationBarFlyoutDefaultMenuItem)
		{
			// A web entry does not stay active when a view entry was active before, because that
			// view entry is restored. With no earlier view entry, the web entry itself becomes
			// active.
			if (navigationBarFlyoutDefaultMenuItem is INavigationBarDefaultFlyoutMenuItemWebEntry && _lastActiveViewMenuItem != null)
			{
				ActiveMenuItem = _lastActiveViewMenuItem;
				// The setter leaves IsActive alone, so the flag is set here. If that entry is
				// already active, the setter sees no change and raises nothing.
				_lastActiveViewMenuItem.IsActive = true;
			}
			else
			{
				ActiveMenuItem = navigationBarFlyoutDefaultMenuItem;
			}
		}
	}

	protected virtual void OnActiveMenuItemChanged(bool userInitiated, INavigationBarFlyoutMenuItem? oldMenuItem, INavigationBarFlyoutMenuItem? newMenuItem)
	{
		this.ActiveMenuItemChanged?.Invoke(userInitiated, oldMenuItem, newMenuItem);
	}
}
