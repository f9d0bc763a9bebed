/*
 * Represents a flyout entry that shows an in-app view and can mark itself as having unsaved
 * changes. Replacing View raises ViewChanged with this entry, so listeners can pick up the new
 * content. Both HasUnsavedChanged and locale changes refresh Text. The factory constructor calls
 * the factory once and hands its result to the main constructor.
 */
using System;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation;

public class NavigationBarFlyoutMenuItemViewEntryViewModel : ParentViewModel, INavigationBarDefaultFlyoutMenuItemViewEntry, INavigationBarFlyoutDefaultMenuItem, INavigationBarFlyoutMenuItem, IAnalyticsTrackView
{
	private readonly ITranslatable _text;

	private LazyUI _view;

	private bool _isActive;

	private bool _isEnabled = true;

	private bool _showInFlyoutMenu = true;

	private bool _hasUnsavedChanged;

	public event INavigationBarDefaultFlyoutMenuItemViewEntry.DefaultFlyoutMenuItemViewChangedDelegate? ViewChanged;

	public string IconPrimary { get; }

	public ITranslatable Text
	{
		get
		{
			if (!HasUnsavedChanged)
			{
				return _text;
			}
			// Appends the unsaved-change indicator to the current translation and wraps the result
			// as a fixed string. For example, a translation "Settings" gets the indicator added at
			// its end.
			return (_text.Translation + Resources.FLYOUT_MENU_UNSAVED_CHANGE_INDICATOR).WrapAsTranslatable();
		}
	}

	public string IconSecondary { get; }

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

	public ICommand EnterKeyPressedCommand { get; }

	public bool HasUnsavedChanged
	{
		get
		{
			return _hasUnsavedChanged;
		}
		set
		{
			if (_hasUnsavedChanged != value)
			{
				_hasUnsavedChanged = value;
				// Text depends on this flag, so its binding must be told.
				OnPropertyChanged("Text");
				OnPropertyChanged("HasUnsavedChanged");
			}
		}
	}

	public LazyUI View
	{
		get
		{
			return _view;
		}
		set
		{
			if (!object.Equals(_view, value))
			{
				_view = value;
				OnPropertyChanged("View");
				// Raised after the property change, and only when the view actually differs.
				this.ViewChanged?.Invoke(this);
			}
		}
	}

	public string AnalyticsViewName { get; }

	public string AnalyticsViewFeatureType { get; }

	/// <summary>
	/// The form the drive and identity store pages use: name is the metric UI element (kept as the
	/// feature type) and the view comes from a factory, called once here.
	/// </summary>
	public NavigationBarFlyoutMenuItemViewEntryViewModel(string name, string analyticsViewName, string icon, ITranslatable text, Func<LazyUI> view)
		: this(analyticsViewName, name, icon, text, view?.Invoke())
	{
	}

	public NavigationBarFlyoutMenuItemViewEntryViewModel(string analyticsViewName, string analyticsViewFeatureType, string icon, ITranslatable text, LazyUI? view = null, string? secondaryIcon = null)
	{
		AnalyticsViewName = analyticsViewName;
		AnalyticsViewFeatureType = analyticsViewFeatureType;
		IconPrimary = icon;
		_text = text;
		IconSecondary = secondaryIcon;
		// Goes through the setter. A null view compares equal to the initially null field, so
		// nothing is raised, and no ViewChanged handler can be attached yet.
		View = view;
		L.LocaleChanged += delegate
		{
			OnPropertyChanged("Text");
		};
	}
}
