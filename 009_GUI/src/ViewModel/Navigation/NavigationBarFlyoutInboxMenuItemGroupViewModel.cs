/*
 * Models a date heading in the inbox flyout. Its CreatedLocal is the local threshold time that
 * InboxTimestampHelper derives from GroupTitle. The constructor computes it once,
 * InvalidateCreated recomputes it, and InvalidateLocale re-raises the displayed title. Headings
 * are not keyboard navigable, unlike inbox entries.
 */
using System;
using System.Diagnostics;
using GUI.Model;
using GUI.Util;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Navigation;

[DebuggerDisplay("CreatedUtc={CreatedUtc}, SortValue={SortValue}, GroupTitle={GroupTitle}, Showing={ShowInFlyoutMenu}")]
public class NavigationBarFlyoutInboxMenuItemGroupViewModel : ParentViewModel, INavigationBarFlyoutInboxMenuItemGroup, INavigationBarFlyoutInboxMenuItem, INavigationBarFlyoutMenuItem
{
	private DateTime _created;

	private bool _isActive;

	private bool _isEnabled = true;

	private bool _showInFlyoutMenu = true;

	public static bool IsNavigableByKeyboard { get; } = false;

	public DateTime CreatedLocal
	{
		get
		{
			return _created;
		}
		set
		{
			if (!DateTime.Equals(_created, value))
			{
				_created = value;
				// GroupTitleTranslated embeds CreatedLocal in debug mode, so it is refreshed with
				// it.
				OnPropertyChanged("GroupTitleTranslated");
				OnPropertyChanged("CreatedLocal");
			}
		}
	}

	public InboxGroupTitle GroupTitle { get; }

	public ITranslatable GroupTitleTranslated
	{
		get
		{
			// In debug mode the heading shows the title plus CreatedLocal and its UTC equivalent,
			// each on its own line, as a fixed untranslated string.
			if (InboxTimestampHelper.SHOW_DEBUG_VALUES)
			{
				return $"{GroupTitle}{Environment.NewLine}CreatedLocal: {CreatedLocal.ToString(Resources.SETTINGS_DEBUGGING_NOTIFICATIONS_CREATED_DATE_FORMAT)}{Environment.NewLine}CreatedUtc: {CreatedLocal.ToUniversalTime().ToString(Resources.SETTINGS_DEBUGGING_NOTIFICATIONS_CREATED_DATE_FORMAT)}".WrapAsTranslatable();
			}
			return GroupTitle.ToITranslatable();
		}
	}

	public bool IsActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			if (_isActive != value)
			{
				_isActive = value;
				OnPropertyChanged("IsActive");
			}
		}
	}

	public bool IsEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			if (_isEnabled != value)
			{
				_isEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}
	}

	public bool ShowInFlyoutMenu
	{
		get
		{
			return _showInFlyoutMenu;
		}
		set
		{
			if (_showInFlyoutMenu != value)
			{
				_showInFlyoutMenu = value;
				OnPropertyChanged("ShowInFlyoutMenu");
			}
		}
	}

	public NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle groupTitle)
	{
		GroupTitle = groupTitle;
		// Runs through the CreatedLocal setter, which raises notifications for the computed value.
		InvalidateCreated();
	}

	public void InvalidateCreated()
	{
		CreatedLocal = InboxTimestampHelper.GenerateThresholdLocal(GroupTitle);
	}

	public void InvalidateLocale()
	{
		OnPropertyChanged("GroupTitleTranslated");
	}
}
